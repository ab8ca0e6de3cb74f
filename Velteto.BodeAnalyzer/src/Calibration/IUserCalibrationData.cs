using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// User calibration stored by index, with the frequency set separately for each point.
    /// </summary>
    public interface IUserCalibrationData : ICalDataUI
    {
        /// <summary>
        /// Sets the measurement type whose calibration data is used.
        /// </summary>
        void SetCurrentType(MeasurementType type);

        /// <summary>
        /// reset the fields of the gain calibration and sets the opened field of the gain calibration to false
        /// </summary>
        void ResetGainState();

        /// <summary>
        /// reset the fields of the impedance calibration and sets the measured field of the impedance calibration to false
        /// </summary>
        void ResetImpedanceState();

        /// <summary>
        /// calculates values needed for further calibration inferences, like the current source correction factors
        /// </summary>
        void CalculateImpedanceCalibration();

        /// <summary>
        /// Holds the  number of frequencies for the scalab calibration object
        /// </summary>
        int FrequencyCount { get; set; }

        /// <summary>
        /// passes the frequency to the calibration object
        /// </summary>
        /// <param name="freqvalue">frequency value of the index</param>
        /// <param name="index">index of the frequency</param>
        void SetFrequency(double freqvalue, int index);

        /// <summary>
        /// gets the frequency according to the index
        /// </summary>
        /// <param name="index">index of the frequency</param>
        /// <returns></returns>
        double GetFrequency(int index);

        /// <summary>
        /// passes the gain calibration value to the calibration object
        /// </summary>
        /// <param name="gainCal">calibrated gain value</param>
        /// <param name="index">index of the frequency at which index gainCal is taken from the gain calibration</param>
        /// <param name="zf"></param>
        void SetGainCalibration(Complex gainCal, int index, ZFrequency zf);

        /// <summary>
        /// gets the calibrated gain value according to the given index (Note: this is not the probe curve (model!))
        /// </summary>
        /// <returns></returns>
        Complex GetGainCalibration(int index, ZFrequency zf);

        /// <summary>
        /// Indexed like SetFrequency and stored separately for each ZFrequency.
        /// </summary>
        void SetK1(Complex k1Cal, int index, ZFrequency zf);
        void SetK2(Complex k2Cal, int index, ZFrequency zf);
        void SetK3(Complex k3Cal, int index, ZFrequency zf);

        /// <summary>
        /// The results computed by CalculateImpedanceCalibration, which must run first.
        /// </summary>
        Complex GetAlpha(int index, ZFrequency zf);
        Complex GetRr(int index, ZFrequency zf);
        Complex GetRf(int index, ZFrequency zf);

        /// <summary>
        /// Initializes the calibration values for the device type based on the properties of another probe calibration values
        /// </summary>
        /// <param name="zfInitFrom">device type to initialize from</param>
        /// <param name="calType">Calibration type to initialize</param>
        /// <returns></returns>
        bool InitCalibrationValues(ZFrequency zfInitFrom, CalibratorCalType calType);
        

        /// <summary>
        /// writes the impedance correction factors (first creating the impedance correction factors!) to the given path.
        /// </summary>
        /// <param name="filePath">complete file path</param>
        void WriteImpCalData(string filePath);
    }
}
