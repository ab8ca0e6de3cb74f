using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// The UI-facing view of broadband calibration; CorrectionFrequencies lists the points at which
    /// corrections were taken.
    /// </summary>
    public interface IBoradbandCalDataUI : ICalDataUI
    {
        double[] CorrectionFrequencies { get;}
    }

    /// <summary>
    /// Broadband probe calibration, interpolated between correction points and limited by fmax.
    /// </summary>
    public interface IBroadbandCalibrationData : IBoradbandCalDataUI
    {
        /// <summary>
        /// reset the fields of the gain calibration and sets the opened field of the gain calibration to false
        /// </summary>
        void ResetGainState();

        /// <summary>
        /// reset the fields of the impedance calibration and sets the measured field of the impedance calibration to false
        /// </summary>
        void ResetImpedanceState();

        /// <summary>
        /// activates the wanring in the user interface, since the technician has applied deviations to the calibration values
        /// </summary>
        /// <param name="active"></param>
        void SetGainWarning(bool active);

        /// <summary>
        /// activates the wanring in the user interface, since the technician has applied deviations to the calibration values
        /// </summary>
        /// <param name="active"></param>
        void SetImpWarning(bool active);

        /// <summary>
        /// calculates values needed for further calibration inferences, like the current source correction factors
        /// </summary>
        void CalculateImpedanceCalibration();

        /// <summary>
        /// passes the gain calibration value to the calibration object
        /// </summary>
        /// <param name="gainCor">gain correction factor</param>
        /// <param name="index">index of the frequency at which index gainCal is taken from the gain calibration</param>
        /// <param name="zf"></param>
        void SetGainCalibration(Complex gainCor, int index, ZFrequency zf);

        /// <summary>
        /// Inits the calibration class for later calcualtions
        /// values might result in an uncalibrated state for certain frequency ranges.
        /// </summary>
        /// <param name="fmin"></param>
        /// <param name="fmax"></param>
        void Init(double fmin, double fmax);

        /// <summary>
        /// Builds only the frequency grid from fmin and fmax; Init prepares the whole calibration
        /// object.
        /// </summary>
        void InitFrequencies(double fmin, double fmax);

        /// <summary>
        /// K1 to K3 are per-frequency impedance factors indexed like SetGainCalibration;
        /// CalculateImpedanceCalibration derives from them.
        /// </summary>
        void SetK1(Complex k1Cal, int index, ZFrequency zf);
        void SetK2(Complex k2Cal, int index, ZFrequency zf);
        void SetK3(Complex k3Cal, int index, ZFrequency zf);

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

        /// <summary>
        /// gets the gain correction for the current calibration
        /// </summary>
        Complex GetGainCorrection(double frequency, double fmax, ZFrequency zfFreq);

        /// <summary>
        /// gets the impedance correction factors for the current calibration
        /// </summary>
        void GetImpedanceCorrectionFactors(double frequency, double fmax, ZFrequency zfFreq,
            out Complex alpha, out Complex rr, out Complex rf);

        /// <summary>
        /// Produces the probe calibration grid for fMin to fMax; Frequencies exposes the grid
        /// currently in use.
        /// </summary>
        double[] CalculateProbeFrequencyPoints(double fMin, double fMax);
        double[] Frequencies { get; }
    }
}
