/*
 * Wraps the user or probe calibration data of one test form for COM automation, so a client can
 * run gain/phase and impedance short, open and load calibrations, turn those corrections on or
 * off, and read or write the load resistance and short delay time. The constructor binds the
 * calibration data object and its frequency list from the test. It also looks up the RLoadGUI and
 * TShortGUI property descriptors that the RLoad and ShortDelayTime accessors go through. Each
 * Execute method refuses while an automation test is registered, picks a calibrator calibration
 * type, refreshes the frequencies from the device and calls PerformCalibration, which runs the
 * calibrator over the ZFrequency values and then switches the source off. Equality compares the
 * flags, GUI values and per-ZFrequency arrays of the underlying calibration data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Permissions;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Calibration;
using System.Diagnostics;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Automation
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("C3187C11-145E-4a3c-ADEF-789FA7ACA61F")]

    public partial class Calibration : AutoBase, IAutoCalibration, IAutomationObject, IEquatable<Calibration>
    {
        #region Equility

        /// <summary>
        /// object.Equals returns true for the same reference or two nulls, false if only one side
        /// is null, and otherwise calls the sealed Equals(object) override, so either operand may
        /// be null.
        /// </summary>
        public static bool operator==(Calibration cal1, Calibration cal2)
        {
            return object.Equals(cal1, cal2) ;
        }

        public static bool operator!=(Calibration cal1, Calibration cal2)
        {
            return !(cal1 == cal2);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Casts both data objects to BaseCalibrationData and compares, in order, the availability
        /// and use flags, RLoadGUI and TShortGUI, then the gain, Alpha, Rf and Rr arrays for each
        /// ZFrequency, and finally the frequency list. The first difference is traced and returns
        /// false. other is read directly, so the null check lives in Equals(object) and the
        /// operators.
        /// </summary>
        public bool Equals(Calibration other)
        {
            if((this.mCalData as BaseCalibrationData).ImpedanceCalibrationAvailable != (other.mCalData as BaseCalibrationData).ImpedanceCalibrationAvailable) 
            {
                Trace.WriteLine("Calibration.Equals failed: Different ImpedanceCalibrationAvailable values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).UseImpedanceCalibration != (other.mCalData as BaseCalibrationData).UseImpedanceCalibration)
            {
                Trace.WriteLine("Calibration.Equals failed: Different UseImpedanceCalibration values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).LoadAvailable != (other.mCalData as BaseCalibrationData).LoadAvailable)
            {
                Trace.WriteLine("Calibration.Equals failed: Different LoadAvailable values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).OpenAvailable != (other.mCalData as BaseCalibrationData).OpenAvailable)
            {
                Trace.WriteLine("Calibration.Equals failed: Different OpenAvailable values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).ShortAvailable != (other.mCalData as BaseCalibrationData).ShortAvailable)
            {
                Trace.WriteLine("Calibration.Equals failed: Different ShortAvailable values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).RLoadGUI != (other.mCalData as BaseCalibrationData).RLoadGUI)
            {
                Trace.WriteLine("Calibration.Equals failed: Different RLoad values");
                return false;
            }

            if ((this.mCalData as BaseCalibrationData).TShortGUI != (other.mCalData as BaseCalibrationData).TShortGUI)
            {
                Trace.WriteLine("Calibration.Equals failed: Different Tshort values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).GainCalibrationAvailable != (other.mCalData as BaseCalibrationData).GainCalibrationAvailable)
            {
                Trace.WriteLine("Calibration.Equals failed: Different GainCalibrationAvailable values");
                return false;
            }

            if((this.mCalData as BaseCalibrationData).UseGainCalibration != (other.mCalData as BaseCalibrationData).UseGainCalibration)
            {
                Trace.WriteLine("Calibration.Equals failed: Different UseGainCalibration values");
                return false;
            }

            // Enum.GetValues yields every defined ZFrequency value, so the arrays of each
            // frequency range are compared, not only those of the active one.
            foreach(ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
            {
                Complex[] thisData = (this.mCalData as BaseCalibrationData).GetGainCalibration(zf);
                Complex[] otherData = (other.mCalData as BaseCalibrationData).GetGainCalibration(zf);

                if(!AreArraysEqual(thisData, otherData))
                {
                    Trace.WriteLine("Calibration.Equals failed: Different GainCalibration values @ zf = " + zf.ToString());
                    return false;
                }


                Complex[] thisData2 = (this.mCalData as BaseCalibrationData).GetAlpha(zf);
                Complex[] otherData2 = (other.mCalData as BaseCalibrationData).GetAlpha(zf);

                if (!AreArraysEqual(thisData2, otherData2))
                {
                    Trace.WriteLine("Calibration.Equals failed: Different Alpha values @ zf = " + zf.ToString());
                    return false;
                }


                Complex[] thisData3 = (this.mCalData as BaseCalibrationData).GetRf(zf);
                Complex[] otherData3 = (other.mCalData as BaseCalibrationData).GetRf(zf);

                if (!AreArraysEqual(thisData3, otherData3))
                {
                    Trace.WriteLine("Calibration.Equals failed: Different Rf values @ zf = " + zf.ToString());
                    return false;
                }
                
                
                Complex[] thisData4 = (this.mCalData as BaseCalibrationData).GetRr(zf);
                Complex[] otherData4 = (other.mCalData as BaseCalibrationData).GetRr(zf);

                if (!AreArraysEqual(thisData4, otherData4))
                {
                    Trace.WriteLine("Calibration.Equals failed: Different Rr values @ zf = " + zf.ToString());
                    return false;
                }
            }


            double[] thisCalFreq = (this.mCalData as BaseCalibrationData).Frequencies;
            double[] otherCalFreq = (other.mCalData as BaseCalibrationData).Frequencies;

            if (!AreArraysEqual(thisCalFreq, otherCalFreq))
            {
                Trace.WriteLine("Calibration.Equals failed: Different Frequency values");
                return false;
            }

            return true;
        }

        public sealed override bool Equals(object obj)
        {
            // A non-Calibration argument becomes null through the as cast and so compares unequal,
            // just like a null argument.
            Calibration otherCal = obj as Calibration;
            if (object.ReferenceEquals(otherCal, null))
                return false;

            return this.Equals(otherCal);
        }


        #endregion Equility

        #region Construction

        /// <summary>
        /// Delegates to the full constructor with ConnectionSetup.Standard.
        /// </summary>
        public Calibration(BodeAnalyzer.Measurement.BaseTestForm testForm, Calibrator cal, CalibrationType type, MeasurementType measurementType): this(testForm, cal, type, measurementType, ConnectionSetup.Standard)
        {
        }

        public Calibration(BodeAnalyzer.Measurement.BaseTestForm testForm, Calibrator cal, CalibrationType type, MeasurementType measurementType, ConnectionSetup connectionSetupType)
        {
            mMeasurementType = measurementType;
            mConnectionSetup = connectionSetupType;
            mTestForm = testForm;

            mCalibrationType = type;
            mCalibrator = cal;

            // Only UserCalibration and ProbeCalibration bind data; for any other type mCalData and
            // mFrequencies stay null and the descriptor lookup below is skipped.
            if (this.mCalibrationType == CalibrationType.UserCalibration)
            {
                mCalData = (ICalDataUI)this.mTestForm.Test.UserCalibration;
                //calibration will be performed with the frequency values stored for the calibration data, not with the current test frequencies
                mFrequencies = new double[this.mTestForm.Test.UserCalibrationData.FrequencyCount];
                // Fills the array point by point from the stored user calibration data, so its
                // length equals FrequencyCount.
                for (int index = 0; index < this.mTestForm.Test.UserCalibrationData.FrequencyCount; index++)
                {
                    mFrequencies[index] = this.mTestForm.Test.UserCalibrationData.GetFrequency(index);
                }

            }
            else if (this.mCalibrationType == CalibrationType.ProbeCalibration)
            {
                mCalData = (ICalDataUI)this.mTestForm.Test.ProbeCalibration;
                mFrequencies = this.mTestForm.Test.ProbeCalibrationData.CorrectionFrequencies;
            }

            if (mCalData != null)
            {
                // The descriptors come from the data object's ICustomTypeDescriptor, so RLoad and
                // ShortDelayTime later read and write through these descriptors and their type
                // converters instead of typed members of mCalData.
                PropertyDescriptorCollection auiCol = ((ICustomTypeDescriptor)mCalData).GetProperties();
                foreach (PropertyDescriptor auiProp in auiCol)
                {
                    if (auiProp.Name == "RLoadGUI")
                        mRloadPropDescriptor = auiProp;
                    if (auiProp.Name == "TShortGUI")
                        mShortDelayTimePropDescriptor = auiProp;
                }
                // The early return only skips the TShortGUI message; both descriptors were already
                // searched in the loop, and a missing one stays null.
                if (mRloadPropDescriptor == null)
                {
                    Trace.WriteLine("The Property RLoadGUI could not be found !");
                    return;
                }
                if (mShortDelayTimePropDescriptor == null)
                {
                    Trace.WriteLine("The Property TShortGUI could not be found !");
                }
            }
        }

        #endregion Construction




        #region Helper methods

        /// <summary>
        /// Fetches the frequency values from the Device
        /// </summary>
        private void UpdateFrequencies()
        {
            // Copies the device setup into the calibrator's measurement setup first, so
            // Source1Frequency below reflects the device's current setting.
            mCalibrator.MeasurementSetup.CopyValues(mCalibrator.Document.SelectedDevice.DeviceSetup);
            if (this.mCalibrationType == CalibrationType.UserCalibration)
            {
                IUserCalibrationData userCalData = this.mCalData as IUserCalibrationData;
                mFrequencies = new double[userCalData.FrequencyCount];
                // A single-point user calibration is measured at the current source frequency
                // instead of its stored one: with FrequencyCount 1 and the source at frequency f,
                // mFrequencies becomes {f}. With more points the stored frequencies are used as
                // they are.
                if (userCalData.FrequencyCount == 1)
                {
                    this.mFrequencies[0] = this.mCalibrator.MeasurementSetup.Source1Frequency;
                }
                else
                {


                    for (int index = 0; index < userCalData.FrequencyCount; index++)
                    {
                        this.mFrequencies[index] = userCalData.GetFrequency(index);
                    }

                }
            }
            else if (this.mCalibrationType == CalibrationType.ProbeCalibration)
            {
                IBroadbandCalibrationData broadbandCalData = this.mCalData as IBroadbandCalibrationData;
                // The selected test's probe calibration frequencies are reinitialized before
                // Frequencies is read, so the calibration runs over the refreshed list.
                this.mCalibrator.Document.SelectedTest.ReinitProbeCalibrationFrequencies();
                mFrequencies = broadbandCalData.Frequencies;
            }
        }

        public IAutomatedObject AutomatedObject
        {
            get { return mCalibrator; }
        }

        /// <summary>
        /// Drops the calibrator reference; AutomatedObject returns null afterwards, and the Execute
        /// methods and CheckForRunningTest rely on mCalibrator being set.
        /// </summary>
        public void Detach()
        {
            mCalibrator = null;
        }
        #endregion Helper-methods

        #region Member variables
        /// <summary>
        /// Element-wise comparison used by Equals; two null arrays are equal.
        /// </summary>
        private static bool AreArraysEqual<T>(T[] left, T[] right)
        {
            // A null array against a non-null one is unequal. Otherwise the lengths must match and
            // each pair is compared with object.Equals, which boxes value types and uses their own
            // Equals. For example, {1.0, 2.0} against {1.0, 2.0, 3.0} fails on length before any
            // element is read.
            if (left == null || right == null)
            {
                return left == null && right == null;
            }
            if (left.Length != right.Length)
            {
                return false;
            }
            for (int i = 0; i < left.Length; i++)
            {
                if (!object.Equals(left[i], right[i]))
                {
                    return false;
                }
            }
            return true;
        }

        CalibrationType mCalibrationType;
        Calibrator mCalibrator = null;
        /// <summary>
        /// Frequencies passed to PerformCalibration; set by the constructor and refreshed by
        /// UpdateFrequencies before each calibration run.
        /// </summary>
        double[] mFrequencies;
        /// <summary>
        /// Either the test's user calibration or its probe calibration, depending on
        /// mCalibrationType; every flag and property accessor of the automation interface reads and
        /// writes this object.
        /// </summary>
        ICalDataUI mCalData;
        /// <summary>
        /// Descriptor for RLoadGUI found in the constructor; stays null when the data object has no
        /// such property, as does the TShortGUI descriptor below.
        /// </summary>
        PropertyDescriptor mRloadPropDescriptor = null;
        PropertyDescriptor mShortDelayTimePropDescriptor = null;
        /// <summary>
        /// Together with mConnectionSetup, used by CheckIfCalAllowed to count the test forms that
        /// share this measurement type and connection setup.
        /// </summary>
        Velteto.BodeAnalyzer.Measurement.MeasurementType mMeasurementType;
        private ConnectionSetup mConnectionSetup;
        Velteto.BodeAnalyzer.Measurement.BaseTestForm mTestForm;

        #endregion Member variables



        #region IAutoCalibration
        /// <summary>
        /// True when either the gain warning flag or the impedance warning flag is set on the
        /// calibration data.
        /// </summary>
        bool IAutoCalibration.ExtrapolationActive
        {
            get { return this.mCalData.GainWarningActive || this.mCalData.ImpWarningActive; }
        }


        #region Gain
        bool IAutoCalibration.GainPhaseAvailable
        {
            get { return this.mCalData.GainCalibrationAvailable; }
        }

        bool IAutoCalibration.GainPhaseEnabled
        {
            get { return this.mCalData.UseGainCalibration; }
            // Enabling only succeeds when a gain calibration is available. Setting true stores
            // GainCalibrationAvailable, so true with no calibration stores false. Setting false
            // always stores false.
            set { this.mCalData.UseGainCalibration = (value == true ? this.mCalData.GainCalibrationAvailable : value); }
        }

        bool IAutoCalibration.ExecuteGainPhase()
        {
            // Only gain calibration checks that the test supports it; the impedance Execute
            // methods skip this check.
            if (!this.mTestForm.Test.SupportsGainMeasurement)
            {
                Trace.WriteLine("AutoCalibration: Cannot perform calibration because test doesn't support this calibration type");
                return false;
            }

            if(CheckForRunningTest())
            {
                Trace.WriteLine("AutoCalibration: Cannot perform calibration because test is still running");
                return false;
            }

            
            // Any type other than UserCalibration, including ProbeCalibration, selects the
            // broadband gain type.
            CalibratorCalType calType;
            if(this.mCalibrationType == CalibrationType.UserCalibration)
            {
                calType = CalibratorCalType.ExternalGain;
            }
            else // this.mCalibrationType == CalibrationType.Broadband
            {
                calType = CalibratorCalType.BroadbandGain;
            }
            
            UpdateFrequencies();
            // On success the gain correction is switched on and its warning cleared. On failure it
            // is marked unavailable and off, so the GainPhaseEnabled setter keeps storing false
            // until a later run succeeds.
            if(PerformCalibration(mFrequencies, calType))
            {
                this.mCalData.UseGainCalibration = true;
                mCalData.GainWarningActive = false;
                return true;
            }
            else
            {
                this.mCalData.GainCalibrationAvailable = false;
                this.mCalData.UseGainCalibration = false;
                return false;
            }
        }
        #endregion Gain

        #region Impedance


        bool IAutoCalibration.ImpedanceAvailable
        {
            get { return this.mCalData.ImpedanceCalibrationAvailable; }
        }

        bool IAutoCalibration.ImpedanceEnabled
        {
            get { return this.mCalData.UseImpedanceCalibration; }
            // Same rule as GainPhaseEnabled: setting true stores ImpedanceCalibrationAvailable,
            // and setting false stores false.
            set { this.mCalData.UseImpedanceCalibration = (value == true ? this.mCalData.ImpedanceCalibrationAvailable : value); }
        }

        bool IAutoCalibration.ShortAvailable
        {
            get { return this.mCalData.ShortAvailable; }
        }

        bool IAutoCalibration.ExecuteImpShort()
        {
            if ( CheckForRunningTest()) 
            {
                Trace.WriteLine("AutoCalibration: Cannot perform calibration because test is still running");
                return false;
            }

            CalibratorCalType calType;
            // The concrete data class picks the variant. External coupler data is tested before
            // impedance adapter data, and any other class gets the plain short type; open and load
            // use the same order.
            if (this.mCalibrationType == CalibrationType.UserCalibration)
            {
                if (this.mCalData is UserSweepExternalCouplerCalibrationData)
                {
                    calType = CalibratorCalType.ExternalExternalCouplerImpedanceShort;
                }
                else if (this.mCalData is UserSweepImpAdapterCalibrationData)
                {
                    calType = CalibratorCalType.ExternalImpAdapterImpedanceShort;
                }
                else
                {
                    calType = CalibratorCalType.ExternalImpedanceShort;
                }
            }
            else // this.mCalibrationType == CalibrationType.Broadband
            {
                if (this.mCalData is BroadbandSweepExternalCouplerCorrectionData)
                {
                    calType = CalibratorCalType.BroadbandExternalCouplerImpedanceShort;
                }
                else if (this.mCalData is BroadbandSweepImpAdapterCorrectionData)
                {
                    calType = CalibratorCalType.BroadbandImpAdapterImpedanceShort;
                }
                else
                {
                    calType = CalibratorCalType.BroadbandImpedanceShort;
                }
            }
            
            UpdateFrequencies();
            // Success hands over to AutoSelectImpedanceCal. Failure clears only ShortAvailable and
            // leaves earlier open and load results as they were.
            if(PerformCalibration(mFrequencies, calType))
            {
                AutoSelectImpedanceCal();
                return true;
            }
            else
            {
                mCalData.ShortAvailable = false;
                return false;
            }
        }

        bool IAutoCalibration.OpenAvailable
        {
            get { return this.mCalData.OpenAvailable; }
        }

        bool IAutoCalibration.ExecuteImpOpen()
        {
            if (CheckForRunningTest())
            {
                Trace.WriteLine("AutoCalibration: Cannot perform calibration because test is still running");
                return false;
            }

            CalibratorCalType calType;
            if (this.mCalibrationType == CalibrationType.UserCalibration)
            {
                if (this.mCalData is UserSweepExternalCouplerCalibrationData)
                {
                    calType = CalibratorCalType.ExternalExternalCouplerImpedanceOpen;
                }
                else if (this.mCalData is UserSweepImpAdapterCalibrationData)
                {
                    calType = CalibratorCalType.ExternalImpAdapterImpedanceOpen;
                }
                else
                {
                    calType = CalibratorCalType.ExternalImpedanceOpen;
                }
            }
            else // this.mCalibrationType == CalibrationType.Broadband
            {
                if (this.mCalData is BroadbandSweepExternalCouplerCorrectionData)
                {
                    calType = CalibratorCalType.BroadbandExternalCouplerImpedanceOpen;
                }
                else if (this.mCalData is BroadbandSweepImpAdapterCorrectionData)
                {
                    calType = CalibratorCalType.BroadbandImpAdapterImpedanceOpen;
                }
                else
                {
                    calType = CalibratorCalType.BroadbandImpedanceOpen;
                }
            }
            
            UpdateFrequencies();
            // On failure only OpenAvailable is cleared.
            if (PerformCalibration(mFrequencies, calType))
            {
                AutoSelectImpedanceCal();
                return true;
            }
            else
            {
                mCalData.OpenAvailable = false;
                return false;
            }
        }

        bool IAutoCalibration.LoadAvailable
        {
            get { return this.mCalData.LoadAvailable; }
        }

        bool IAutoCalibration.ExecuteImpLoad()
        {
            if (CheckForRunningTest())
            {
                Trace.WriteLine("AutoCalibration: Cannot perform calibration because test is still running");
                return false;
            }

            CalibratorCalType calType;
            if (this.mCalibrationType == CalibrationType.UserCalibration)
            {
                if (this.mCalData is UserSweepExternalCouplerCalibrationData)
                {
                    calType = CalibratorCalType.ExternalExternalCouplerImpedanceLoad;
                }
                else if (this.mCalData is UserSweepImpAdapterCalibrationData)
                {
                    calType = CalibratorCalType.ExternalImpAdapterImpedanceLoad;
                }
                else
                {
                    calType = CalibratorCalType.ExternalImpedanceLoad;
                }
            }
            else // this.mCalibrationType == CalibrationType.Broadband
            {
                if (this.mCalData is BroadbandSweepExternalCouplerCorrectionData)
                {
                    calType = CalibratorCalType.BroadbandExternalCouplerImpedanceLoad;
                }
                else if (this.mCalData is BroadbandSweepImpAdapterCorrectionData)
                {
                    calType = CalibratorCalType.BroadbandImpAdapterImpedanceLoad;
                }
                else
                {
                    calType = CalibratorCalType.BroadbandImpedanceLoad;
                }
            }
            
            UpdateFrequencies();
            // On failure only LoadAvailable is cleared.
            if (PerformCalibration(mFrequencies, calType))
            {
                AutoSelectImpedanceCal();
                return true;
            }
            else
            {
                this.mCalData.LoadAvailable = false;
                return false;
            }
        }
        #endregion Impedance
        #endregion IAutoCalibration

        #region private methods

        /// <summary>
        /// Counts the document's test forms whose test has this measurement type and whose settings
        /// use this connection setup. More than one match returns false, otherwise true. For
        /// example, two matching forms give a count of 2 and false, while a single match gives
        /// true.
        /// </summary>
        private bool CheckIfCalAllowed(CalibratorCalType calType)
        {
            bool returnVal = true;

            int differentTestsWithSameConnectionSetup = 0;
            BaseTestFormCollection testForms = mCalibrator.Document.TestForms;

            for (int i = 0; i < testForms.Count; i++)
            {
                // Settings is cast to BaseTestSettings to read ConnectionSetupSwitch.
                if (this.mCalibrator.Document.TestForms[i].Test.MeasType == this.mMeasurementType &&
                    this.mConnectionSetup == (this.mCalibrator.Document.TestForms[i].Test.Settings as BaseTestSettings).ConnectionSetupSwitch)
                {
                    differentTestsWithSameConnectionSetup++;
                }
            }

            if (differentTestsWithSameConnectionSetup > 1)
                return false;

            return returnVal;
        }

        private bool PerformCalibration(double[] freqs, CalibratorCalType calType)
        {
            try
            {
                bool returnVal = false;
                // With the source off the run is refused unless the document is under automation;
                // the finally block still switches the source off.
                if (this.mCalibrator.Document.SelectedDevice.DeviceSetup.Source1On == false && !this.mCalibrator.Document.Automation)
                {
                    System.Diagnostics.Trace.WriteLine("Could NOT perform calibration because the source is switched to off. Switch on the source and try again!");
                    return returnVal;
                }
                ZFrequency zCurrent = mCalibrator.Document.SelectedDevice.FrequencySetup.ActualZFreq;

                // Builds the order of runs: the active ZFrequency first, then the other enum
                // values in declaration order without repeats. For values A, B, C with B active,
                // the list is B, A, C.
                List<ZFrequency> zFrequencyList = new List<ZFrequency>();
                zFrequencyList.Add(zCurrent);

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    if (!zFrequencyList.Contains(zf))
                    {
                        zFrequencyList.Add(zf);
                    }
                }

                // The first run uses the active ZFrequency with trailing arguments 1 and 50e9, and
                // its result is copied with CopyCalFrom. The next two entries are then calibrated
                // with 5000 and 22700. Each later run happens only if all earlier ones succeeded,
                // and reading entries 1 and 2 needs ZFrequency to define at least three values.
                returnVal = this.mCalibrator.StartCalibration(freqs, calType, zFrequencyList[0], 1, 50e9);

                if (returnVal == true)
                {
                    this.mCalibrator.CopyCalFrom(zFrequencyList[0], calType);

                    returnVal &= this.mCalibrator.StartCalibration(freqs, calType, zFrequencyList[1], 5000, 22700);
                    if (returnVal == true)
                    {
                        returnVal &= this.mCalibrator.StartCalibration(freqs, calType, zFrequencyList[2], 5000, 22700);
                    }
                }
                return returnVal;
            }
            finally
            {
                // Runs on every exit path, including the early return and exceptions, so the
                // source is switched off after each attempt.
                FinishCalibration();
            }
        }

        #endregion private methods

        #region Properties

        double IAutoCalibration.RLoad
        {
            get
            {
                // The value is read through the RLoadGUI descriptor and unboxed as double, so the
                // property must hold a double.
                CheckExistance(mCalData);
                return (double)mRloadPropDescriptor.GetValue(mCalData);
            }
            set
            {
                CheckExistance(mCalData);
                TypeDescriptorContext ctx = new TypeDescriptorContext(mRloadPropDescriptor);
                try
                {
                    // The double is formatted with ToString and parsed by the descriptor's type
                    // converter, both in the current culture, so the converter's own parsing
                    // applies before SetValue. A FormatException from it reaches the caller
                    // unchanged.
                    object oValue = mRloadPropDescriptor.Converter.ConvertFromString(ctx, value.ToString());
                    mRloadPropDescriptor.SetValue(mCalData, oValue);
                }
                catch (System.FormatException)
                {
                    throw;
                }
            }
        }

        double IAutoCalibration.ShortDelayTime
        {
            get
            {
                CheckExistance(mCalData);
                // Same pattern as RLoad, going through the TShortGUI descriptor.
                return (double)mShortDelayTimePropDescriptor.GetValue(mCalData);
            }
            set
            {
                CheckExistance(mCalData);
                TypeDescriptorContext ctx = new TypeDescriptorContext(mShortDelayTimePropDescriptor);
                try
                {
                    object oValue = mShortDelayTimePropDescriptor.Converter.ConvertFromString(ctx, value.ToString());
                    mShortDelayTimePropDescriptor.SetValue(mCalData, oValue);
                }
                catch (System.FormatException)
                {
                    throw;
                }
            }
        }

        private void FinishCalibration()
        {
            Trace.WriteLine("Switching off the source after finishing the measurement.");

            // The source is switched off only when a test form is attached and a device is
            // selected, judged by a non-negative DeviceID.
            if (this.mTestForm != null && this.mTestForm.Application.Document.SelectedDevice.DeviceID >= 0)
            {
                (this.mTestForm.Application.Document.SelectedDevice.AutomationObject as IAutoBodeDevice).SwitchSourceOff();
            }
        }

        private void AutoSelectImpedanceCal()
        {
            // Impedance correction is switched on only once the data reports the impedance
            // calibration as available. Until then a successful short, open or load step leaves
            // the enable flag unchanged.
            if (this.mCalData.ImpedanceCalibrationAvailable)
            {
                this.mCalData.UseImpedanceCalibration = true;
                mCalData.ImpWarningActive = false;
            }
        }

        private bool CheckForRunningTest()
        {
            // A non-negative registered test index means an automation test is running, and that
            // blocks every Execute method.
            return this.mCalibrator.Document.AutomationInterfaceRegisteredTest >= 0;
        }


        #endregion
    }
}
