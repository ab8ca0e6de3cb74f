using Velteto.BodeAnalyzer.Measurement.Sweep;

namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// Interface to the user interface of a test. This includes the test and also the preview!
    /// </summary>
    public interface ITestForm
    {
        /// <summary>
        /// Gets the name  of the test which is being shown to the user as translated string.
        /// </summary>
        string TestName { get; }

        /// <summary>
        /// The untranslated key behind TestName, safe to use for lookups across languages.
        /// </summary>
        string TestNameKey { get; }

        #region Properties-Grid
        /// <summary>
        /// Updates the PropertyEditor.
        /// </summary>
        void UpdatePropertyGrid();
        #endregion

        #region Optimizer

        /// <summary>
        /// Inits the optimizer
        /// </summary>
        void InitOptimizer();

        /// <summary>
        /// Runs the optimizer for one trace only; the overload without a number covers the whole
        /// test.
        /// </summary>
        void InitOptimizer(int traceNumber);

        #endregion Optimizer
        
        /// <summary>
        /// Updates the UI (only gets executed if there is no other running test)
        /// </summary>
        void UpdateUI(bool bInit);

        /// <summary>
        /// Updates the UI for a measurement
        /// </summary>
        void ImmediatelyUpdateUI(bool bInit);

        /// <summary>
        /// checks if a measurement can be startet (allowed e.g. if no other measurement is running or data is still available offline).
        /// </summary>
        /// <returns></returns>
        bool MeasuringAllowed();

        /// <summary>
        /// gets/sets the index of the tab with corresponds to the calibration type which shows the selected calibration type in the UI.
        /// </summary>
        int CalIdx { get; }

        /// <summary>
        /// the ID of the test which is associated with the UI  to be able to placethe measurement results in the do of the 
        /// UI
        /// </summary>
        int TestID { get;} 

        /// <summary>
        /// change the measurement mode for the corresponding trace at runtime
        /// </summary>
        void ChangeMeasurementMode(int traceNumber, BaseTest.MeasurementMode mode);
    }
}
