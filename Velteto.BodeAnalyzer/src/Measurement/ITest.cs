using System;
using System.Drawing;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.BodeCommon.FIFO;
using Velteto.BodeAnalyzer.BodeCommon.PhaseMargin;
using Velteto.BodeAnalyzer.Calibration;
using static Velteto.BodeAnalyzer.Engine.Bode100Engine;
using Velteto.BodeAnalyzer.UI.Globalization;

namespace Velteto.BodeAnalyzer.Measurement
{
    /// <summary>
    /// Interface holding the interface to a Test object. Any new implemented measurements or future UI thowign up
    /// need to comply with this interface.
    /// </summary>
    public interface ITest : ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        #region COM visible method(s)
        /// <summary>
        /// Sets the test parameters needed to be processed by the Work() method.
        /// This method is not allowed to be executed while the test is still running by the TestForm thread.
        /// </summary>
        void SetTestParameters();
        #endregion

        #region COM visible methods
        /// <summary>
        /// Start the test with the conrrent test settigs.
        /// Also rsets the measurements queue.
        ///  Nothing is done if the test is already running.
        /// </summary>
        void StartTest();

        /// <summary>
        /// Stops the actual running test
        /// </summary>
        /// <param name="resetEngine">If true this also resets the engine, this is needed because only the
        /// reset command stops a measurement on the device.</param>
        void StopTest(bool resetEngine);

        /// <summary>
        /// Sets the task doer to the pause state, TestMustWork is not modified.
        /// </summary>
        void PauseTest();

        /// <summary>
        /// Sets the task doer to running and lets the Task doer continune working in the same state as before the pause,
        /// Test mustwork is not modified.
        /// </summary>
        void AwakeTest();

        /// <summary>
        /// resumes a stopped test. Restarts the Test loop and continues with the measurement.
        /// </summary>
        void ResumeTest(bool resetMeasTaskHandler=false);

        /// <summary>
        /// resumes a stopped test. Restarts the Test loop and continues with the measurement at the
        /// last point after stopping. Necessary for transmission linearity test and to continue a TestIter point in harmonics.
        /// </summary>
        void ResumeTestFromLastPoint();
        #endregion

        #region COM visible events
        /// <summary>
        /// These events fire from the test's worker, so UI handlers must marshal to the UI thread.
        /// </summary>
        event OnNewResultsDelegate OnNewResultsEvent;
        /// <summary>
        /// The double argument carries the overload value of the affected channel.
        /// </summary>
        event OnOverloadDelegate OnCH1Overload;
        event OnOverloadDelegate OnCH2Overload;
        event OnTestErrorDelegate OnTestError;
        event OnTestSettingsChangedDelegate OnTestSettingsChangedEvent;
        /// <summary>
        /// Passes the WorkState in effect when a single measurement is resumed.
        /// </summary>
        event OnResumeSingleMeasurementDelegate OnResumeSingleMeasurementEvent;
        #endregion

        #region internal methods
        /// <summary>
        /// Main work loop. This is the actual measurement. 
        /// </summary>
        void Work();

        /// <summary>
        /// The overload that takes frequencies also replaces the frequency grid.
        /// </summary>
        void OnSettingsChanged();

        void OnSettingsChanged(double[] frequencies);

        /// <summary>
        /// obj is the engine result passed on to ITestResults.CopyValues.
        /// </summary>
        void OnNewResults(object obj);
        #endregion

        #region internal propertys

        /// <summary>
        /// true if the test is running else false
        /// </summary>
        bool Running { get; }

        /// <summary>
        /// object holding the settings of the test
        /// </summary>
        GlobalizedObject Settings { get;}

        /// <summary>
        /// object holding the test results
        /// </summary>
        GlobalizedObject Results { get;}

        /// <summary>
        /// object holding the comments of the tets
        /// </summary>
        GlobalizedObject Comments { get; }
        /// <summary>
        /// The document that holds this test's results.
        /// </summary>
        BodeDoc Document { get; }

        MeasurementType MeasType {get;}

        /// <summary>
        /// When true, the test runs one measurement and then raises OnSingleMeasurementFinished.
        /// </summary>
        bool SingleMeasurement { get; set; }

        event OnSingleMeasurementFinishedDelegate OnSingleMeasurementFinished;

        #endregion

        /// <summary>
        /// Pass null to use the test's own device settings.
        /// </summary>
        Bitmap ExternalSetupImage(MeasurementDeviceSettings deviceSettings = null);

        /// <summary>
        /// Rebuilds the device command after settings have changed.
        /// </summary>
        void ReInitDeviceCommand();

        /// <summary>
        /// Propagates the external probe connections from the test-specific TestSettings to the common DeviceSettings, which contain labeling and other UI related properties.
        /// </summary>
        void UpdateDevicSetupWithTestSettings();

        /// <summary>
        /// Saves the existing test settings for the use in other applications. E.g. farme test can save mult-test sets
        /// </summary>
        void SaveFixedSettings();

        /// <summary>
        /// Propagates the external probe connections from the test-specific TestDeviceSettings to the common DeviceSettings, which contain labeling and other UI related properties.
        /// </summary>
        void TestDeviceSettingsToDeviceSettings();

        /// <summary>
        /// Updates the test-specific TestDeviceSettings with the external probe connections from the common DeviceSettings, which contain labeling and other UI related properties.
        /// </summary>
        void DeviceSettingsToTestDeviceSettings();

        /// <summary>
        /// Sets the settings for the AVG values and re-inits the
        /// AVG array if the resetAVGArray flag is set to true.
        /// </summary>
        /// <param name="depth"></param>
        /// <param name="depthIsInfinity"></param>
        /// <param name="typeTR1"></param>
        /// <param name="typeTR2"></param>
        /// <param name="resetAVGArray"></param>
        void SetAVGSettings(int depth, bool depthIsInfinity, AVGType typeTR1, AVGType typeTR2, Boolean resetAVGArray);

        /// <summary>
        /// Turns averaging on or off for trace 1 and trace 2 independently.
        /// </summary>
        void SetAVGSettingsAverageMode(bool tr1On, bool tr2On);

        bool GetAVGInUse();

        /// <summary>
        /// Get the used minimum and maximum frequencies of the test
        /// </summary>
        /// <param name="fMin"></param>
        /// <param name="fMax"></param>
        void GetMinMaxFrequency(ref double fMin, ref double fMax);

        /// <summary>
        /// Call this after the frequency range changes so probe calibration points follow it.
        /// </summary>
        void ReinitProbeCalibrationFrequencies();

        /// <summary>
        /// contains the ID of the test (used for routing the answer of the Bode100Engine to this Test object)
        /// </summary>
        /// <returns></returns>
       int TestID { get; }

        /// <summary>
        /// Gets the AVG depth settings (0 if AVG is off).
        /// </summary>
        /// <returns></returns>
        int AVGSettingsDepth { get; }

        /// <summary>
        /// Gets or sets the actual AVG depth for TR1
        /// </summary>
        /// <returns></returns>
        int AVGSettingsActDepthTr1 { get; set; }

        /// <summary>
        /// Gets or sets the actual AVG depth for TR2
        /// </summary>
        /// <returns></returns>
        int AVGSettingsActDepthTr2 { get; set; }

        /// <summary>
        /// Gets true if the the avg depth is infinite (0 if avg is off)
        /// </summary>
        /// <returns></returns>
        bool AVGSettingsDepthIsInfinite { get; }

        /// <summary>
        /// Gets the AVG averaging type for TR1
        /// </summary>
        /// <returns></returns>
        AVGType AVGSettingsTypeTR1 { get; }

        /// <summary>
        /// Gets the AVG averaging type for TR2
        /// </summary>
        /// <returns></returns>
        AVGType AVGSettingsTypeTR2 { get; }

        /// <summary>
        /// Gets the AVG averaging mode for TR1
        /// </summary>
        /// <returns></returns>
        bool AVGSettingsModeTR1 { get; }

        /// <summary>
        /// Gets the AVG averaging mode for TR2
        /// </summary>
        /// <returns></returns>
        bool AVGSettingsModeTR2 { get; }
        
        /// <summary>
        /// Gets the property if the test supports Averaging or not.
        /// </summary>
        bool AveragingSupported { get; }

        /// <summary>
        /// gets or sets the measurement mode of the test. Allows changing of measurement modes (only COM interface)
        /// </summary>
        BaseTest.MeasurementMode MeasurementModeTR1 { get; }
        /// <summary>
        /// Read-only here; ITestForm.ChangeMeasurementMode changes the mode at runtime.
        /// </summary>
        BaseTest.MeasurementMode MeasurementModeTR2 { get; }

        /// <summary>
        /// Copies the actual AVG result to the Results array.
        /// </summary>
        void CopyAVGToResultset();

        /// <summary>
        /// Update the calibration and correction factors even for an already running measurement.
        /// This is necessary for e.g. smith chart and vswr measurements with offline available data.
        /// </summary>
        void UpdateCalibrationAndCorrectionFactors();

        /// <summary>
        /// The frequency points of the current test in Hz, which GetMinMaxFrequency bounds.
        /// </summary>
        double[] Frequencies { get; }

        #region Device Setup Manager
        BodeDeviceSettingsManager DeviceSettingsManager { get; }
        #endregion Device Setup Manager

        #region CalibrationManager
        BodeCalibrationManager CalibrationManager { get; }
        #endregion Calibration Manager

        IUserCalibrationData UserCalibrationData { get; }
        IBroadbandCalibrationData ProbeCalibrationData { get; }

        /// <summary>
        /// to support older code
        /// </summary>
        BaseCalibrationData UserCalibration { get; }
        BaseCalibrationData ProbeCalibration { get; }

        /// <summary>
        /// Queued log commands kept for offline use.
        /// </summary>
        FifoBuffer<LogCommand> OfflineCommandList { get; }

        /// <summary>
        /// These capability flags let the UI decide which views and cursor math to offer.
        /// </summary>
        bool SupportsGainMeasurement { get; }
        bool SupportsImpedanceMeasurement { get; }
        bool SupportsCursorCalcualtions { get; }

        /// <summary>
        /// Returns the level of the routine at certain test point
        /// </summary>
        /// <param name="testPoint"></param>
        /// <returns>double Level in dBM</returns>
        double CalculateLevel(int testPoint);
        /// <summary>
        /// Same level calculation as the overload above, taken by frequency instead of test point.
        /// </summary>
        double CalculateLevel(double frequency); 
        /// <summary>
        /// The phase margin variant that applies to this test.
        /// </summary>
        PhaseMargin PhaseMarginType { get; }

        /// <summary>
        /// according to the settings this function returns true or false if the measurement really must run with calibration
        /// or not. This is for example the case for vswr or smith chart measurements (must!) and for all other measurements where 
        /// we only speak about a recommendation (can!)
        /// </summary>
        bool MustRunCalibrated { get; }
    }
}
