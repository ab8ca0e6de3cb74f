using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO.Ports;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.CommonDefs;
using Velteto.BodeAnalyzer.UI.Globalization;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Base for calibration sets. It holds per-frequency gain values and open/short/load (k1, k2,
    /// k3) values with their derived alpha, Rr and Rf for each ZFrequency. Only the gain and
    /// impedance on/off, availability and warning flags raise CalibrationDataUpdate.
    /// </summary>
    public abstract class BaseCalibrationData : GlobalizedObject, ICloneable
    {
        /// <summary>
        /// Subscribers receive the data instance that changed. The args are always the public field
        /// e, which this class never assigns.
        /// </summary>
        public delegate void CalibrationDataUpdateHandler(BaseCalibrationData data, EventArgs e);

        /// <summary>
        /// Gets or sets calibration type name.
        /// </summary>
        protected string mCalibrationTypeName;
        /// <summary>
        /// Gets or sets the complete frequency file path and name.
        /// </summary>
        protected string mFrequencyFileName;
        /// <summary>
        /// Gets or sets the frequency values of the actual calibration.
        /// </summary>
        protected double[] mFrequencies;
        /// <summary>
        /// Gets or sets the number of frequencies in mFrequencies array
        /// </summary>
        protected int mFrequencyCount;
        /// <summary>
        /// Gain calibration on/off.
        /// </summary>
        protected bool mUseGainCalibration;
        /// <summary>
        /// <c>true</c> if a valid gain calibration is available.
        /// </summary>
        protected bool mGainCalibrationAvailable;
        /// <summary>
        /// Gets or sets gain cal impedance warning active state
        /// </summary>
        protected bool mGainWarningActive;
        /// <summary>
        /// Gets or sets impedance cal impedance warning active state
        /// </summary>
        protected bool mImpWarningActive;
        /// <summary>
        /// object that holds all gain calibration complex values for each zf and each frequency
        /// </summary>
        protected GainCalibrationValuesContainer mGainCalValues;
        /// <summary>
        /// Impedance calibration on/off.
        /// </summary>
        protected bool mUseImpedanceCalibration;
        /// <summary>
        /// <c>true</c> if a valid impedance calibration is available.
        /// </summary>
        protected bool mImpedanceCalibrationAvailable;
        /// <summary>
        /// <c>true</c> if open calibration values are available.
        /// </summary>
        protected bool mOpenAvailable;
        /// <summary>
        /// <c>true</c> if short calibration values are available.
        /// </summary>
        protected bool mShortAvailable;
        /// <summary>
        /// <c>true</c> if load calibration values are available.
        /// </summary>
        protected bool mLoadAvailable;
        /// <summary>
        /// Gets or sets the frequency mode concerning the gain calibration type from Frequencies or Measurement device
        /// </summary>
        protected CalibrationFrequencyMode mGainCalFrequencyMode;
        /// <summary>
        /// Gets or sets the frequency mode concerning the impedance calibration type from Frequencies or Measurement device
        /// </summary>
        protected CalibrationFrequencyMode mImpCalFrequencyMode;
        /// <summary>
        /// object that holds all impedance calibration complex values for each zf and each frequency
        /// </summary>
        protected ImpedanceCalibrationValuesContainer mImpCalValues;
        /// <summary>
        /// stores resistor value defined in GUI for calculation
        /// </summary>
        protected double mRLoadGUI;
        /// <summary>
        /// stores Tshort value defined in GUI for calculation
        /// </summary>
        protected double mTshortGUI = 5e-11;

        /// <summary>
        /// Occurs on each property value change.
        /// </summary>
        public event CalibrationDataUpdateHandler CalibrationDataUpdate;
        /// <summary>
        /// Passed unchanged as the event args of every CalibrationDataUpdate raised by this class.
        /// </summary>
        public EventArgs e;
        
        /// <summary>
        /// InitCalibrationTypeName is virtual and runs here, so a derived override executes before
        /// the derived constructor body has set any of its own fields.
        /// </summary>
        public BaseCalibrationData()
            : base (null, "BodeMidLayer.Measurement.Measurement")
        {
            InitCalibrationTypeName();
        }

        /// <summary>
        /// Returns the internal array itself, so a caller writing into it changes this calibration
        /// without raising any event.
        /// </summary>
        public double[] Frequencies
        {
            get { return mFrequencies; }
        }

        /// <summary>
        /// Switch the seen gain calibration on and off
        /// </summary>
        public bool UseGainCalibration
        {
            get { return mUseGainCalibration; }
            set { 
                // The event fires only on a real change, so assigning the current value again is
                // silent.
                if (mUseGainCalibration != value) {
                    mUseGainCalibration = value;
                    if (CalibrationDataUpdate != null) {
                        CalibrationDataUpdate(this, e); 
                    }
                }
            }
        }

        /// <summary>
        /// Switch the seen impedance calibration on and off
        /// </summary>
        public bool UseImpedanceCalibration
        {
            get { return mUseImpedanceCalibration; }
            set {
                if (mUseImpedanceCalibration != value) {
                    mUseImpedanceCalibration = value;
                    if (CalibrationDataUpdate != null) {
                        CalibrationDataUpdate(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// True if a valid gain calibration is available.
        /// </summary>
        public bool GainCalibrationAvailable
        {
            get { return mGainCalibrationAvailable; }
            set {
                if (mGainCalibrationAvailable != value) {
                    // update this class
                    mGainCalibrationAvailable = value; 
                    if (CalibrationDataUpdate != null) {
                        CalibrationDataUpdate(this, e); 
                    }
                }
            }
        }

        /// <summary>
        /// True if valid open, short and load calibration is available.
        /// </summary>
        public bool ImpedanceCalibrationAvailable
        {
            get { return mImpedanceCalibrationAvailable; }
            set {
                if (mImpedanceCalibrationAvailable != value) {
                    // update this class
                    mImpedanceCalibrationAvailable = value; 
                    if (CalibrationDataUpdate != null) {
                        CalibrationDataUpdate(this, e); 
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets gain cal impedance warning state
        /// </summary>
        public bool GainWarningActive
        {
            get { return mGainWarningActive; }
            set {
                if (mGainWarningActive != value) {
                    mGainWarningActive = value;
                    if (CalibrationDataUpdate != null) {
                        CalibrationDataUpdate(this, e); 
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets impedance cal impedance warning state
        /// </summary>
        public bool ImpWarningActive
        {
            get { return mImpWarningActive; }
            set {
                if (mImpWarningActive != value) {
                    mImpWarningActive = value;
                    if (CalibrationDataUpdate != null) {
                        CalibrationDataUpdate(this, e); ;
                    }
                }
            }
        }

        /// <summary>
        /// Setting this raises no event and does not touch ImpedanceCalibrationAvailable. Call
        /// CalculateImpedanceCalibration to derive the factors.
        /// </summary>
        public bool OpenAvailable
        {
            get { return mOpenAvailable; }
            set { mOpenAvailable = value; }
        }

        public bool ShortAvailable
        {
            get { return mShortAvailable; }
            set { mShortAvailable = value; }
        }

        public bool LoadAvailable
        {
            get { return mLoadAvailable; }
            set { mLoadAvailable = value; }
        }

        public CalibrationFrequencyMode GainCalFrequencyMode 
        {
            get { return mGainCalFrequencyMode; }
            set { mGainCalFrequencyMode = value; }
        }

        public CalibrationFrequencyMode ImpCalFrequencyMode 
        {
            get { return mImpCalFrequencyMode; }
            set { mImpCalFrequencyMode = value; }
        }

        /// <summary>
        /// The range and format attributes only describe the value for the UI. The setter itself
        /// accepts any double.
        /// </summary>
        [UI.Attributes.Range(1.0, 1000.0)]
        [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
        [UI.Attributes.DoubleFormat("0.00 ", "Ω", true)]
        public double RLoadGUI
        {
            get { 
                return mRLoadGUI; 
            }
            set {
                // A different load resistance makes the stored load measurement stale. The load
                // flag and both impedance flags are cleared first, which can raise up to two
                // update events before the new value is stored. Assigning the same value keeps all
                // state.
                if (mRLoadGUI != value) {
                    // set availability state to false since obviously another rLoad value was set  
                    mLoadAvailable = false;
                    ImpedanceCalibrationAvailable = false;
                    UseImpedanceCalibration = false;
                }
                mRLoadGUI = value;
            }
        }


        /// <summary>
        /// Limited in the UI to 0 to 5 ns. The value is the short's delay used to rotate the ideal
        /// short in CalculateImpedanceCalibration.
        /// </summary>
        [UI.Attributes.Range(0.0, 5.0e-9)]
        [UI.Attributes.DoubleFormat("0.00 ", "s", true)]
        [System.ComponentModel.TypeConverter(typeof(UI.Converter.DoubleAttConverter))]
        public double TShortGUI
        {
            get { 
                return mTshortGUI; 
            }
            set {
                // A different short delay invalidates the short measurement in the same way that
                // RLoadGUI invalidates the load measurement.
                if (mTshortGUI != value) {
                    // set availability state to false since obviously another tShort value was set  
                    mShortAvailable = false;
                    ImpedanceCalibrationAvailable = false;
                    UseImpedanceCalibration = false;
                }
                mTshortGUI = value;
            }
        }

        /// <summary>
        /// Set k1 calibration value for frequency index
        /// for Up, Medium or Full Range ZF setting
        /// </summary>
        public void SetK1(Complex k1Cal, int index, ZFrequency zf)
        {
            // The index is a frequency index into the container. Setting a raw k value does not
            // recompute alpha, Rr or Rf and does not change any availability flag.
            mImpCalValues.SetK1(index, zf, k1Cal);
        }

        /// <summary>
        /// Set k2 calibration value for frequency index
        /// for Up, Medium or Full Range ZF setting
        /// </summary>
        public void SetK2(Complex k2Cal, int index, ZFrequency zf)
        {
            mImpCalValues.SetK2(index, zf, k2Cal);
        }

        /// <summary>
        /// Set k3 calibration value for frequency index
        /// for Up, Medium or Full Range ZF setting
        /// </summary>
        public void SetK3(Complex k3Cal, int index, ZFrequency zf)
        {
            mImpCalValues.SetK3(index, zf, k3Cal);
        }

        /// <summary>
        /// Set calibration value for frequency index
        /// for Up, Medium or Full Range ZF setting
        /// </summary>
        public void SetGainCalibration(Complex gainCal, int index, ZFrequency zf)
        {
            mGainCalValues.SetGain(index, zf, gainCal);
        }

        /// <summary>
        /// Return the frequency for an sweep index.
        /// </summary>
        /// <param name="index">Index of the sweep, e.g. 3 for 
        /// the fourth value (base 0 index) of the calibration.</param>
        /// <returns>Frequency value (Hz).</returns>
        public double GetFrequency(int index)
        {
            // Throws if mFrequencies is null or the index lies outside the array.
            return mFrequencies[index];
        }

        /// <summary>
        /// Return the gain calibration the passed setup.
        /// Gain calibration is only available if the instrument uses gain calibration.
        /// </summary>
        /// <param name="index">Frequency index</param>
        /// <param name="zf">Zf for Up, Medium or Full Range ZF</param>
        /// <returns>Calibration value for frequency index.</returns>
        public Complex GetGainCalibration(int index, ZFrequency zf)
        {
            return mGainCalValues.GetGain(index, zf);
        }

        /// <summary>
        /// Return the gain calibration the passed setup.
        /// Gain calibration is only available if the instrument uses gain calibration.
        /// </summary>
        /// <param name="zf">Zf for Up, Medium or Full Range ZF</param>
        /// <returns>Gain calibration array with complex values.</returns>
        public Complex[] GetGainCalibration(ZFrequency zf)
        {
            return mGainCalValues.GetGain(zf);
        }

        /// <summary>
        /// Returns the impedance calibration value alpha for
        /// impedance calibration.
        /// Impedance calibration value is only available if the instrument
        /// uses impedance calibration.
        /// </summary>
        /// <param name="index">Frequency index</param>
        /// <param name="zf">Select ZF Up, Medium od Full Range ZF</param>
        /// <returns>Impedance calibration value alpha.</returns>
        public Complex GetAlpha(int index, ZFrequency zf)
        {
            return mImpCalValues.GetAlpha(index, zf);
        }

        /// <summary>
        /// Returns the impedance calibration value Rr for
        /// impedance calibration.
        /// Impedance calibration value is only available if the instrument
        /// uses impedance calibration.
        /// </summary>
        /// <param name="index">Frequency index</param>
        /// <param name="zf">Select ZF Up, Medium od Full Range ZF</param>
        /// <returns>Impedance calibration value Rr.</returns>
        public Complex GetRr(int index, ZFrequency zf)
        {
            return mImpCalValues.GetRr(index, zf);
        }

        /// <summary>
        /// Returns the impedance calibration value Rf for
        /// impedance calibration.
        /// Impedance calibration value is only available if the instrument
        /// uses impedance calibration.
        /// </summary>
        /// <param name="index">Frequency index</param>
        /// <param name="zf">Select ZF Up, Medium od Full Range ZF</param>
        /// <returns>Impedance calibration value Rf.</returns>
        public Complex GetRf(int index, ZFrequency zf)
        {
            return mImpCalValues.GetRf(index, zf);
        }

        /// <summary>
        /// Returns an array with impedance calibration value alpha for
        /// impedance calibration.
        /// Impedance calibration value is only available if the instrument
        /// uses impedance calibration.
        /// </summary>
        /// <param name="zf">Select ZF Up, Medium od Full Range ZF</param>
        /// <returns>Impedance calibration value alpha.</returns>
        public Complex[] GetAlpha(ZFrequency zf)
        {
           return mImpCalValues.GetAlpha(zf);
        }

        /// <summary>
        /// Returns an array with impedance calibration value Rr for
        /// impedance calibration.
        /// Impedance calibration value is only available if the instrument
        /// uses impedance calibration.
        /// </summary>
        /// <param name="zf">Select ZF Up, Medium od Full Range ZF</param>
        /// <returns>Impedance calibration value Rr.</returns>
        public Complex[] GetRr(ZFrequency zf)
        {
           return mImpCalValues.GetRr(zf);
        }
        /// <summary>
        /// Returns an array with impedance calibration value Rf for
        /// impedance calibration.
        /// Impedance calibration value is only available if the instrument
        /// uses impedance calibration.
        /// </summary>
        /// <param name="zf">Select ZF Up, Medium od Full Range ZF</param>
        /// <returns>Impedance calibration value Rf.</returns>
        public Complex[] GetRf(ZFrequency zf)
        {
           return mImpCalValues.GetRf(zf);
        }

        // set calibration state to false to request a new gain calibration
        public void ResetGainState()
        {
            GainCalibrationAvailable = false;
            UseGainCalibration = false;
            GainWarningActive = false;
        }

        // set calibration state to false to request a new impedance calibration
        public void ResetImpedanceState()
        {
            // The three measurement flags are cleared through their fields without events. Only
            // the flag setters that follow raise updates.
            mOpenAvailable = false;
            mShortAvailable = false;
            mLoadAvailable = false;
            UseImpedanceCalibration = false;
            ImpedanceCalibrationAvailable = false;
            ImpWarningActive = false;
        }

        public void SetGainWarning(bool active)
        {
            // A warning can only be switched on when the gain calibration uses the measurement
            // device's frequencies. Switching it off is always accepted. A true request in any
            // other mode is ignored and leaves the current state unchanged.
            if ((true == active) && (CalibrationFrequencyMode.FrequenciescOfMeasurementDevice == GainCalFrequencyMode)) {
                GainWarningActive = active;
            } else {
                if (false == active) {
                    GainWarningActive = active;
                }
            }
        }

        public void SetImpWarning(bool active)
        {
            // Same rule as SetGainWarning, applied to the impedance warning and
            // ImpCalFrequencyMode.
            if ((true == active) && (CalibrationFrequencyMode.FrequenciescOfMeasurementDevice == ImpCalFrequencyMode)) {
                ImpWarningActive = active;
            } else {
                if (false == active) {
                    ImpWarningActive = active;
                }
            }
        }

        /// <summary>
        /// calculate complex impedance calibration values alpha, Rr and Rf for each frequency from measured open, short and load calibration values
        /// </summary>
        public void CalculateImpedanceCalibration()
        {
            // All three measurements must be present. Otherwise nothing is computed and
            // ImpedanceCalibrationAvailable keeps its previous value.
            if (true == mOpenAvailable && true == mShortAvailable && true == mLoadAvailable) {
                double LShortValue;
                Complex GammaRtNom;
                Complex GammaShortNom;
                Complex k1Cal;
                Complex k2Cal;
                Complex k3Cal;
                Complex alphaNorm;
                Complex Rr_complete;
                Complex Rf_complete;
                // Factors are derived for every ZFrequency value and every frequency index below
                // mFrequencyCount. The container must therefore hold k values for all of them.
                foreach (ZFrequency currZf in Enum.GetValues(typeof(ZFrequency))) {
                    for (int i = 0; i < mFrequencyCount; i++) {
                        // This is the phase of the short's delay. For example, at 1 MHz with the
                        // default 5e-11 s: -2π·1e6·5e-11 ≈ -3.14e-4 rad.
                        LShortValue = -2.0 * Math.PI * mFrequencies[i] * mTshortGUI;
                        // generate ideal (unitary) short
                        GammaShortNom = CommonDefs.MidLayerCommonDefs.RShortNom * new Complex(Math.Cos(LShortValue), Math.Sin(LShortValue));
                        // test object
                        GammaRtNom = new Complex((mRLoadGUI - 50) / (mRLoadGUI + 50), 0);

                        // Get current calibration values
                        k1Cal = mImpCalValues.GetK1(i, currZf);
                        k2Cal = mImpCalValues.GetK2(i, currZf);
                        k3Cal = mImpCalValues.GetK3(i, currZf);
                        // These three reads are replaced by the out parameters of the call below.
                        alphaNorm = mImpCalValues.GetAlpha(i, currZf);
                        Rr_complete = mImpCalValues.GetRr(i, currZf);
                        Rf_complete = mImpCalValues.GetRf(i, currZf);

                        // Arguments are the measured k1..k3 followed by the nominal open (1+0j),
                        // short and load reflections. For example, RLoadGUI = 100 gives a load
                        // reflection of (100-50)/(100+50) ≈ 0.333, and 50 gives 0.
                        CalibrationData.CalculateImpedanceCalibrationFactors(
                            k1Cal, k2Cal, k3Cal, // Cal data
                            new Complex(1, 0), GammaShortNom, GammaRtNom, // Cal resistances 
                            out alphaNorm, out Rr_complete, out Rf_complete);// function inputs

                        mImpCalValues.SetRr(i, currZf, Rr_complete);
                        mImpCalValues.SetRf(i, currZf, Rf_complete);
                        mImpCalValues.SetAlpha(i, currZf, alphaNorm);
                    }
                }
                // Set only after every frequency and every ZFrequency has been written, so
                // listeners see complete factors.
                ImpedanceCalibrationAvailable = true;
            }
        }

        /// <summary>
        /// Init calibration values from Up Range with new ZF setting
        /// </summary>
        /// <param name="initFromZF">init new ZF calibration values from other(Up Range) ZF</param>
        /// <param name="calType">calType for initial calibration from another ZF Gain, Open, Short or Load calibration values</param>
        /// <returns>true, if initialization has been successful, false otherwise</returns>
        public bool InitCalibrationValues(ZFrequency initFromZF, CalibratorCalType calType)
        {
            // The branch is chosen from the suffix of the enum member's name. Renaming
            // CalibratorCalType members changes which container is used. A name with none of the
            // four suffixes returns false.
            if (calType.ToString().EndsWith("Gain")) 
            {
                return mGainCalValues.InitCalibrationValuesFrom(initFromZF);
            } 
            else if (calType.ToString().EndsWith("Open") || calType.ToString().EndsWith("Short") || calType.ToString().EndsWith("Load"))
            {
                return mImpCalValues.InitCalibrationValuesFrom(initFromZF, calType);
            }
            
            return false;
        }

        /// <summary>
        /// Write complete impedance calibration containing open, short, and load measurement to csv file
        /// </summary>
        /// <param name="filePath">complete file path concerning OpenCalibrationFile</param>
        public void WriteImpCalData(string filePath)
        {
            mImpCalValues.WriteToCsv(filePath);
        }

        /// <summary>
        /// Make a copy of this data instance.
        /// Needed for calibrations saved in the instrument,
        /// for sweeps to keep a local copy.
        /// </summary>
        /// <returns>A copy of this data instance.</returns>
        virtual public Object Clone()
        {
            BaseCalibrationData retData = null;

            // Only these types are known here. User types use their parameterless constructor,
            // while the broadband type is built from the first and last frequency. Any other type
            // throws.
            if (this is UserCalibrationData || this is UserSweepCalibrationData)
            {
                retData = Activator.CreateInstance(this.GetType()) as BaseCalibrationData;
            }
            else if (this is BroadbandCorrectionData)
            {
                // Needs at least one frequency. A null or empty mFrequencies throws here before
                // any copying starts.
                retData = Activator.CreateInstance(this.GetType(), 
                    this.mFrequencies[0], this.mFrequencies[this.mFrequencies.Length - 1])
                    as BaseCalibrationData;
            }
            else
            {
                throw new InvalidOperationException("Could not clone object of type " + this.GetType().ToString());
            }
            if (retData != null)
            {
                // The null check guards against CreateInstance returning null for the cast. In
                // that case Clone returns null.
                CopyFromTo(this, retData);
            }
            return retData;
        }

        /// <summary>
        /// Initializes the mCalibrationTypeName readonly label value
        /// with a specific type name identifier.
        /// </summary>
        protected virtual void InitCalibrationTypeName()
        {
            mCalibrationTypeName = "not defined";
        }

        /// <summary>
        /// Load from stored calibration into an existing instance.
        /// </summary>
        /// <param name="calibration">Stored calibration with values to load.</param>
        virtual public void LoadFrom(Object calibration)
        {
            // Any other argument throws, and a null argument throws NullReferenceException when
            // the message is built.
            if (calibration is BaseCalibrationData)
            {
                CopyFromTo(calibration as BaseCalibrationData, this);
            }
            else
            {
                throw new InvalidOperationException("LoadFrom: " + calibration.GetType().ToString());
            }
        }

        /// <summary>
        /// Element-wise copy, so the result shares no array with the source. Null maps to null.
        /// </summary>
        private Complex[] CopyComplexArray(Complex[] toCopy)
        {
            if (toCopy == null)
            {
                return null;
            }
            var retVal = new Complex[toCopy.GetLength(0)];
            for (int i = 0; i < toCopy.GetLength(0); i++)
            {
                retVal[i] = new Complex(toCopy[i]);
            }
            return retVal;
        }

        /// <summary>
        /// Copy from -> to, needed for data transport and copy.
        /// </summary>
        /// <param name="from">Source, object will not be modified.</param>
        /// <param name="to">Target, object will be modified.</param>
        private void CopyFromTo(BaseCalibrationData from, BaseCalibrationData to)
        {
            // Performs a deep copy of the arrays and containers. The flags on the target are set
            // through properties, so the target raises update events while its values are still
            // half copied.
            to.mCalibrationTypeName = from.mCalibrationTypeName;
            to.mFrequencyFileName = from.mFrequencyFileName;
            double[] frequencies = null;
            if (from.mFrequencies != null)
            {
                frequencies = new double[from.mFrequencies.GetLength(0)];
                for (int i = 0; i < from.mFrequencies.GetLength(0); i++)
                {
                    frequencies[i] = from.mFrequencies[i];
                }
            }
            // The target always gets its own array. If the source has none, the target's array
            // becomes null.
            to.mFrequencies = frequencies;
            to.mFrequencyCount = from.mFrequencyCount;

            // Flags are copied through the property setters, so each one that differs raises an
            // event on the target.
            to.UseGainCalibration = from.UseGainCalibration;
            to.GainCalibrationAvailable = from.GainCalibrationAvailable;
            to.GainWarningActive = from.GainWarningActive;
            to.GainCalFrequencyMode = from.GainCalFrequencyMode;
            
            if (from.mGainCalValues == null)
            {
                to.mGainCalValues = null;
            }
            else
            {
                // The new container is sized from the source length, then filled per ZFrequency
                // with copied arrays.
                to.mGainCalValues = new GainCalibrationValuesContainer(from.mGainCalValues.Length);
                foreach (ZFrequency currZf in Enum.GetValues(typeof(ZFrequency)))
                {
                    to.mGainCalValues.SetGain(currZf, CopyComplexArray(from.mGainCalValues.GetGain(currZf)));
                }
            }

            // Copied through the field rather than TShortGUI, so the copy does not clear
            // mShortAvailable or the impedance flags.
            to.mTshortGUI = from.mTshortGUI;

            to.UseImpedanceCalibration = from.UseImpedanceCalibration;
            to.ImpedanceCalibrationAvailable = from.ImpedanceCalibrationAvailable;
            // These are copied after the property assignments above. Those assignments never touch
            // these flags, so the order only affects what event handlers observe.
            to.mOpenAvailable = from.mOpenAvailable;
            to.mShortAvailable = from.mShortAvailable;
            to.mLoadAvailable = from.mLoadAvailable;
            to.ImpWarningActive = from.ImpWarningActive;
            to.ImpCalFrequencyMode = from.ImpCalFrequencyMode;
            if (from.mImpCalValues == null)
            {
                to.mImpCalValues = null;
            }
            else
            {
                to.mImpCalValues = new ImpedanceCalibrationValuesContainer(from.mImpCalValues.Length);
                foreach (ZFrequency currZf in Enum.GetValues(typeof(ZFrequency)))
                {
                    to.mImpCalValues.SetAlpha(currZf, CopyComplexArray(from.mImpCalValues.GetAlpha(currZf)));
                    to.mImpCalValues.SetRr(currZf, CopyComplexArray(from.mImpCalValues.GetRr(currZf)));
                    to.mImpCalValues.SetRf(currZf, CopyComplexArray(from.mImpCalValues.GetRf(currZf)));
                    to.mImpCalValues.SetK1(currZf, CopyComplexArray(from.mImpCalValues.GetK1(currZf)));
                    to.mImpCalValues.SetK2(currZf, CopyComplexArray(from.mImpCalValues.GetK2(currZf)));
                    to.mImpCalValues.SetK3(currZf, CopyComplexArray(from.mImpCalValues.GetK3(currZf)));
                } 
            }     
            // Copied last and through the field. Going through RLoadGUI would clear the load and
            // impedance flags that were just copied whenever the value differs.
            to.mRLoadGUI = from.mRLoadGUI;
        }
    }
}
