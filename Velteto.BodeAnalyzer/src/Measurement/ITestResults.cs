namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// Interface to provide common read/write Operations on Test results within application
    /// </summary>
    public interface ITestResults :  ICustomXMLSerializable
    {
        /// <summary>
        /// Resizes the result arrays to the new frequency grid when one is given.
        /// </summary>
        void OnSettingsChanged();
        void OnSettingsChanged(double[] frequencies);
        /// <summary>
        /// This function copies the results from the engine to the context, e.g. for AVG it copies
        /// the result in the Average array and recalculates the format array to hold the average
        /// values in the good format.
        /// </summary>
        /// <param name="obj">object containing the results from the measurement engine, normally a Bode100Result</param>
        void CopyValues(object obj);
    }
}
