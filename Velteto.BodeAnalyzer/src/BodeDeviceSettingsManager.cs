/*
 * Keeps one MeasurementDeviceSettings object, made of gain, impedance and common settings, for a
 * single test. It exposes those settings as flat properties and pushes each change into the
 * selected device's DeviceSetup. When the object is built, init creates the settings object and
 * subscribes one handler per watched setting. Each subscription handle is pushed onto a stack, and
 * the stack is popped and disposed on teardown. Every handler does nothing unless its test is the
 * document's selected test. GUIVisibility chooses which of the gain or impedance paths backs the
 * attenuator properties, and the order in which ActualizeDeviceSetup copies them.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Velteto.BodeAnalyzer.Measurement;
using System.Linq;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.SweepImpedanceAdapter;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
using Velteto.BodeAnalyzer.UI.Globalization;
using System.Reflection;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Also forwards every PropertyChanged of the settings object to its own subscribers, and
    /// offers a lazily created automation wrapper.
    /// </summary>
    public class BodeDeviceSettingsManager : GlobalizedObject, INotifyPropertyChanged, IDisposable, Velteto.BodeAnalyzer.Automation.IAutomatedObject, Velteto.BodeAnalyzer.Measurement.IDeviceSetup
    {

		#region Members

        /// <summary>
        /// Chooses which path guiSettings returns (gain or impedance), and which paths
        /// MeasurementDeviceSettings is built with in init.
        /// </summary>
        public enum GUIVisibility { Gain, Impedance }

        /// <summary>
        /// When true, init asks MeasurementDeviceSettings for both the gain and the impedance path,
        /// whatever the visibility is.
        /// </summary>
        private bool mSupportGainAndImpedance=false;
        private MeasurementDeviceSettings mMeasurementSettings;
        private Velteto.BodeAnalyzer.Measurement.ITest mTest;
        private GUIVisibility mGuiVisiblity;
        /// <summary>
        /// Holds the handles returned by registerSettingForEvent; unregisterHandles disposes them
        /// newest first, and Dispose(true) sets the field to null.
        /// </summary>
        private Stack<IDisposable> mHandles;
        /// <summary>
        /// Created on first read of AutomationObject and cleared by DetachAutomation.
        /// </summary>
        private Velteto.BodeAnalyzer.Automation.IAutomationObject mAutomationSetup;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Members


        #region constructors/destructors

        /// <summary>
        /// supportBoth is always false here, so only the path that matches guiVisibility is
        /// requested from MeasurementDeviceSettings.
        /// </summary>
        public BodeDeviceSettingsManager(ITest test, GUIVisibility guiVisibility )
            : base(null,"Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            init(test, guiVisibility, false);
        }

        /// <summary>
        /// Accepts only a BaseTest, but lets the caller ask for both the gain and the impedance
        /// path.
        /// </summary>
        public BodeDeviceSettingsManager(BaseTest test, GUIVisibility guiVisibility,bool supportGainAndImp)
            : base(null, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            init(test, guiVisibility, supportGainAndImp);
        }

        /// <summary>
        /// Runs the same teardown as an explicit Dispose call.
        /// </summary>
        ~BodeDeviceSettingsManager()
        {
            Dispose();
        }

        /// <summary>
        /// Pops and disposes each subscription handle, newest first, then detaches the forwarding
        /// handler. After Dispose, mHandles is null, so only the detach step runs.
        /// </summary>
        private void unregisterHandles()
        {
            if (mHandles != null)
            {
                while (mHandles.Count > 0)
                {
                    IDisposable disposable = mHandles.Pop();
                    disposable.Dispose();
                    disposable=null;
                }
            }
            // Removing a delegate that is not attached has no effect on a C# event, so calling
            // this more than once does not throw here.
            this.mMeasurementSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(measurementSettings_PropertyChanged);
            
        }

        /// <summary>
        /// Standard dispose pattern: after managed cleanup, the finalizer is suppressed so teardown
        /// does not run a second time from the finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Copies the delegate into a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #region properties

        public ITest Test
        {
            get { return mTest; }
        }

        /// <summary>
        /// Maps a property to its device-setup name. That name is the attribute's DeviceSetupName,
        /// or the property's own name when DeviceSetupName is empty. For example, a property
        /// Bandwidth whose attribute has an empty DeviceSetupName yields "Bandwidth". Returns
        /// String.Empty when there is no DeviceSetupRepresentationAttribute or when reading the
        /// attributes throws. It is passed as the name filter to every CopyPoperties call in this
        /// class.
        /// </summary>
        public static string filterProperiesByDeviceSetupRepresentationAttribute(PropertyInfo prop)
        {
            try
            {
                // Passing true also returns attributes inherited from base declarations.
                object[] attrs = prop.GetCustomAttributes(true);
                if ((attrs != null) && (attrs.Length > 0))
                {
                    for (int i = 0; i < attrs.Length; i++)
                    {
                        if (attrs[i] is Velteto.BodeAnalyzer.DeviceSetupRepresentationAttribute)
                        {
                            // The first DeviceSetupRepresentationAttribute found decides the name;
                            // any later ones are ignored.
                            string name = ((attrs[i] as DeviceSetupRepresentationAttribute).DeviceSetupName.Equals(String.Empty)) ? prop.Name : (attrs[i] as DeviceSetupRepresentationAttribute).DeviceSetupName;
                            return name;
                        }
                    }
                }
                return String.Empty;
            }
            catch (Exception)
            {
                return String.Empty;
            }

        }

        public MeasurementDeviceSettings DeviceSettings
        {
            get
            {
                return this.mMeasurementSettings;
            }
        }

        /// <summary>
        /// Goes through guiSettings, so this reads and writes the gain or the impedance attenuator
        /// depending on GUIVisibility, with no hasGainSettings check.
        /// </summary>
        public Attenuator AttenuatorCH1
        {
            get
            {
                return this.guiSettings().AttenuatorCH1;
            }
            set
            {
                // Assigns only when the value really differs, so setting the same value triggers
                // no setter side effects on the settings object.
                if (this.guiSettings().AttenuatorCH1 != value)
                {
                    this.guiSettings().AttenuatorCH1 = value;
                }
            }
        }

        public Attenuator AttenuatorCH2
        {
            get
            {
                return this.guiSettings().AttenuatorCH2;
            }
            set
            {
                if (this.guiSettings().AttenuatorCH2 != value)
                {
                    this.guiSettings().AttenuatorCH2 = value;
                }
            }
        }

        /// <summary>
        /// The getter reads GainSettings directly, while the setter first checks hasGainSettings
        /// and throws when the gain path was not requested in init.
        /// </summary>
        public ReceiverSwitch1 SwitchCH1
        {
            get
            {
                return this.DeviceSettings.GainSettings.SwitchCH1;
            }
            set
            {
                // hasGainSettings reflects the first flag given to MeasurementDeviceSettings in
                // init: true for Gain visibility or when supportBoth is true.
                if (this.DeviceSettings.hasGainSettings)
                {
                    if (this.DeviceSettings.GainSettings.SwitchCH1 != value)
                    {
                        this.DeviceSettings.GainSettings.SwitchCH1=value;
                    }
                }
                else
                {
                    // The message names the runtime type of the test, which shows which kind of
                    // test lacks a gain path.
                    Exception e = new Exception("No gain settings available for Tests of type "+Test.GetType().ToString());
                    throw e;
                }
            }
        }

        public ReceiverSwitch2 SwitchCH2
        {
            get
            {
                return this.DeviceSettings.GainSettings.SwitchCH2;
            }
            set
            {
                if (this.DeviceSettings.hasGainSettings)
                {
                    if (this.DeviceSettings.GainSettings.SwitchCH2 != value)
                    {
                        this.DeviceSettings.GainSettings.SwitchCH2 = value;
                    }
                }
                else
                {
                    Exception e = new Exception("No gain settings available for Tests of type " + Test.GetType().ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// Same pattern as SwitchCH1: an unguarded getter and a setter that throws when there is no
        /// gain path.
        /// </summary>
        public CouplingSwitch CouplingSwitchCH1
        {
            get
            {
                return this.DeviceSettings.GainSettings.CouplingSwitchCH1;
            }
            set
            {
                if (this.DeviceSettings.hasGainSettings)
                {
                    if (this.DeviceSettings.GainSettings.CouplingSwitchCH1 != value)
                    {
                        this.DeviceSettings.GainSettings.CouplingSwitchCH1 = value;
                    }
                }
                else
                {
                    Exception e = new Exception("No gain settings available for Tests of type " + Test.GetType().ToString());
                    throw e;
                }
            }
        }

        public CouplingSwitch CouplingSwitchCH2
        {
            get
            {
                return this.DeviceSettings.GainSettings.CouplingSwitchCH2;
            }
            set
            {
                if (this.DeviceSettings.hasGainSettings)
                {
                    if (this.DeviceSettings.GainSettings.CouplingSwitchCH2 != value)
                    {
                        this.DeviceSettings.GainSettings.CouplingSwitchCH2 = value;
                    }
                }
                else
                {
                    Exception e = new Exception("No gain settings available for Tests of type " + Test.GetType().ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// The setter compares through mMeasurementSettings and writes through DeviceSettings; both
        /// refer to the same field.
        /// </summary>
        public ExternalProbe ProbeCH1
        {
            get
            {
                return this.DeviceSettings.GainSettings.ProbeCH1;
            }
            set
            {
                if (this.DeviceSettings.hasGainSettings)
                {
                    if (this.mMeasurementSettings.GainSettings.ProbeCH1 != value)
                    {
                        this.DeviceSettings.GainSettings.ProbeCH1 = value;
                    }
                }
                else
                {
                    Exception e = new Exception("No gain settings available for Tests of type " + Test.GetType().ToString());
                    throw e;
                }

            }
        }

        public ExternalProbe ProbeCH2
        {
            get
            {
                return this.DeviceSettings.GainSettings.ProbeCH2;
            }
            set
            {
                if(this.DeviceSettings.hasGainSettings)
                {
                    if (this.mMeasurementSettings.GainSettings.ProbeCH2 != value)
                    {
                        this.DeviceSettings.GainSettings.ProbeCH2 = value;
                    }
                }
                else
                {
                    Exception e = new Exception("No gain settings available for Tests of type " + Test.GetType().ToString());
                    throw e;
                }

            }
        }

        /// <summary>
        /// The impedance switches are stored on GainSettings, and unlike the receiver switches they
        /// have no hasGainSettings check.
        /// </summary>
        public ImpedanceSwitch ImpedanceSwitchCH1
        {
            get
            {
                return this.mMeasurementSettings.GainSettings.ImpedanceSwitchCH1;
            }
            set
            {
                if (this.mMeasurementSettings.GainSettings.ImpedanceSwitchCH1 != value)
                {
                    this.mMeasurementSettings.GainSettings.ImpedanceSwitchCH1 = value;
                }
            }
        }

        public ImpedanceSwitch ImpedanceSwitchCH2
        {
            get
            {
                return this.mMeasurementSettings.GainSettings.ImpedanceSwitchCH2;
            }
            set
            {
                if (this.mMeasurementSettings.GainSettings.ImpedanceSwitchCH2 != value)
                {
                    this.mMeasurementSettings.GainSettings.ImpedanceSwitchCH2 = value;
                }
            }
        }

        /// <summary>
        /// Stored in CommonSettings; a change reaches the device through the OnBandwidthChanged
        /// subscription.
        /// </summary>
        public Bandwidth ReceiverBandwidth
        {
            get
            {
                return this.mMeasurementSettings.CommonSettings.Bandwidth;
            }
            set
            {
                if (this.mMeasurementSettings.CommonSettings.Bandwidth != value)
                {
                    this.mMeasurementSettings.CommonSettings.Bandwidth = value;
                }
            }
        }

        /// <summary>
        /// A change reaches the device through OnDUTDelayChanged, which only copies the value and
        /// does not reinitialise the device.
        /// </summary>
        public double DUTDelay
        {
            get
            {
                return this.mMeasurementSettings.CommonSettings.DUTDelay;
            }
            set
            {
                if (this.mMeasurementSettings.CommonSettings.DUTDelay != value)
                {
                    this.mMeasurementSettings.CommonSettings.DUTDelay = value;
                }
            }
        }

        /// <summary>
        /// Defined as the negation of IsImpedance, so it throws in the same cases.
        /// </summary>
        public bool IsGain
        {
            get
            {
                return ! IsImpedance;
            }
        }

        /// <summary>
        /// Decided by the type of the test's Form, not by GUIVisibility. Test must be a BaseTest
        /// with a Form of one of the types listed below. Single frequency counts as gain;
        /// impedance, external coupler and impedance adapter count as impedance.
        /// </summary>
        public bool IsImpedance
        {
            get
            {
                if ((Test as BaseTest).Form is Velteto.BodeAnalyzer.Measurement.SingleFrequency.formSingleFrequency)
                {
                    return false;
                }
                else if ((Test as BaseTest).Form is Velteto.BodeAnalyzer.Measurement.Impedance.formImpedance)
                {
                    return true;
                }
                else if ((Test as BaseTest).Form is Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.formSweepExternalCoupler)
                {
                    return true;
                }
                else if ((Test as BaseTest).Form is Velteto.BodeAnalyzer.Measurement.SweepImpedanceAdapter.formSweepImpedanceAdapters)
                {
                    return true;
                }
                else if ((Test as BaseTest).Form is Velteto.BodeAnalyzer.Measurement.Sweep.formSweep)
                {
                    // For a sweep, the measurement mode of the first trace decides: Gain gives
                    // false and any other mode gives true. This needs at least one trace in the
                    // results.
                    if ((((Test as BaseTest).Form as Velteto.BodeAnalyzer.Measurement.Sweep.formSweep).Test.Results as Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults).Trace[0].MeasurementMode == BaseTest.MeasurementMode.Gain)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    // Any other form type is an error, not a default.
                    throw new Exception("The measurement is neither of type gain nor of type impedance");
                }
            }
        }
        #endregion


        /// <summary>
        /// Copies the gain, impedance and common settings in settings to the DeviceSettings
        /// </summary>
        public void SetSettings(MeasurementDeviceSettings settings)
        {
            // A null argument leaves the settings unchanged. Each of the three paths is copied
            // separately through the device-setup name filter.
            if (settings!=null)
            {
                this.CopyPoperties(settings.GainSettings, this.mMeasurementSettings.GainSettings, filterProperiesByDeviceSetupRepresentationAttribute, false);
                this.CopyPoperties(settings.ImpedanceSettings, this.mMeasurementSettings.ImpedanceSettings, filterProperiesByDeviceSetupRepresentationAttribute, false);
                this.CopyPoperties(settings.CommonSettings, this.mMeasurementSettings.CommonSettings, filterProperiesByDeviceSetupRepresentationAttribute, false);
            }
        }

        public bool SupportingGainAndImpedance
        {
            get
            {
                return mSupportGainAndImpedance;
            }
        }

        public GUIVisibility GUIVisiblity
        {
            get
            {
                return mGuiVisiblity;
            }
        }

        /// <summary>
        /// Updates the SwitchSettings, Source, Bandwidth and Receiver and Attenuator Device setup from this dialog.
        /// </summary>
        public void ActualizeDeviceSetup()
        {
            // The non-gui path is copied first, then the gui path, then the common settings. For
            // any device-setup property that both paths map to, the gui path's value is written
            // last.
            this.CopyPoperties(this.nonGuiSettings(), this.mTest.Document.SelectedDevice.DeviceSetup, filterProperiesByDeviceSetupRepresentationAttribute,true);
            this.CopyPoperties(this.guiSettings(),    this.mTest.Document.SelectedDevice.DeviceSetup, filterProperiesByDeviceSetupRepresentationAttribute,true);
            this.CopyPoperties(this.mMeasurementSettings.CommonSettings, this.mTest.Document.SelectedDevice.DeviceSetup, filterProperiesByDeviceSetupRepresentationAttribute, true);
        }


        /// <summary>
        /// True only when the test and its document exist and the test's ID equals the document's
        /// selected test index. Every change handler checks this, so edits to a test that is not
        /// selected stay in the settings and are not written to DeviceSetup.
        /// </summary>
        private bool IsTestSelected
        {
            get
            {
                if ((this.mTest != null) && (this.mTest.Document!=null) && (this.mTest.TestID == this.mTest.Document.SelectedTestIdx))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Both the subscription handles and the forwarding handler are removed through
        /// unregisterHandles.
        /// </summary>
        private void unregisterSettingForEvent()
        {
           unregisterHandles();
        }

        /// <summary>
        /// Subscribes 18 property watchers: 8 common, 2 impedance and 8 gain. Each watcher links a
        /// property selector to a handler, and its handle goes on mHandles.
        /// </summary>
        private void registerSettingForEvent()
        {
            // Clearing first means a repeated call does not stack duplicate subscriptions. Note
            // that this also detaches the forwarding handler, which is re-attached at the end.
            unregisterSettingForEvent();

            // common
            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.Bandwidth, OnBandwidthChanged));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.DUTDelay, OnDUTDelayChanged));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.Source1Frequency, OnSourceFrequencyChanged));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.LeveldBm, OnSourceLevelChanged));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.Source1On, OnSource1Changed));

            // Changes to both Source1On and Source1State go to the same handler, because that
            // handler copies both values together.
            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.Source1State, OnSource1Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.Source2On, OnSource2Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.CommonSettings,
                 setting => setting.Source2State, OnSource2Changed));

            // impedance
            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.ImpedanceSettings,
                 setting => setting.AttenuatorCH1, OnImpAttenuator1Changed));
            
            // Only the attenuators are watched on the impedance path. The impedance switches are
            // watched on the gain path further below.
            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.ImpedanceSettings,
                 setting => setting.AttenuatorCH2, OnImpAttenuator2Changed));

            // gain

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.AttenuatorCH1, OnGainAttenuator1Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.AttenuatorCH2, OnGainAttenuator2Changed));

            // The impedance switches live on GainSettings, so they are watched there.
            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.ImpedanceSwitchCH1, OnImpedanceSwitchCH1Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.ImpedanceSwitchCH2, OnImpedanceSwitchCH2Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.ProbeCH1, OnExtProbeCH1Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.ProbeCH2, OnExtProbeCH2Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.SwitchCH1, OnReceiverSwitchCH1Changed));

            mHandles.Push(this.SubscribeToPropertyChanged(DeviceSettings.GainSettings,
                 setting => setting.SwitchCH2, OnReceiverSwitchCH2Changed));


            // Attached once for each registration, which matches the single detach in
            // unregisterHandles.
            this.mMeasurementSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(measurementSettings_PropertyChanged);

            
        }

        /// <summary>
        /// The stack must exist before registerSettingForEvent pushes into it. The gain flag is
        /// (visibility is Gain) or supportBoth, and the impedance flag is (visibility is Impedance)
        /// or supportBoth. For example, Impedance with supportBoth false gives (false, true), and
        /// Gain with true gives (true, true).
        /// </summary>
        private void init(ITest test, GUIVisibility guiVisibility,bool supportBoth)
        {
            mHandles=new Stack<IDisposable>();
            mSupportGainAndImpedance = supportBoth;
            mTest = test;
            mGuiVisiblity = guiVisibility;

            mMeasurementSettings = new MeasurementDeviceSettings(((guiVisibility==GUIVisibility.Gain)?true:supportBoth), ((guiVisibility == GUIVisibility.Impedance) ? true : supportBoth),mTest);
            registerSettingForEvent();
        }

        /// <summary>
        /// Returns the path that matches GUIVisibility; nonGuiSettings returns the other path.
        /// </summary>
        private BodeDeviceSettingsCommonPath guiSettings()
        {

            if (this.mGuiVisiblity == GUIVisibility.Gain)
            {
                return this.mMeasurementSettings.GainSettings;
            }
            return this.mMeasurementSettings.ImpedanceSettings;
        }

        private BodeDeviceSettingsCommonPath nonGuiSettings()
        {
            if (this.mGuiVisiblity == GUIVisibility.Gain)
            {
                return this.mMeasurementSettings.ImpedanceSettings;
            }
            return this.mMeasurementSettings.GainSettings;
        }

        /// <summary>
        /// The level goes into the BaseTest's LevelSetup rather than into DeviceSetup, and then the
        /// device command is reinitialised. This requires mTest to be a BaseTest.
        /// </summary>
        private void OnSourceLevelChanged()
        {
            if (IsTestSelected)
            {
                (mTest as BaseTest).LevelSetup.LeveldBm = DeviceSettings.CommonSettings.LeveldBm;
                mTest.ReInitDeviceCommand();
            }
        }

        /// <summary>
        /// Returns the first attribute of the given type on propName, obtained through
        /// GlobalizedObject.GetPropertyAttributes. Returns null when obj is not a GlobalizedObject
        /// or when no such attribute is found.
        /// </summary>
        private Attribute hasAttribute(object obj, string propName, Type attribute)
        {
            if (obj is GlobalizedObject)
            {
                object[] attrs = (obj as GlobalizedObject).GetPropertyAttributes(propName, new Type[] { attribute });
                if ((attrs != null) && (attrs.GetLength(0) > 0))
                {
                    return ((System.Attribute)attrs[0]);
                }
            }
            return ((System.Attribute)null);
        }
        
        /// <summary>
        /// Looks up a non-public instance method by name and invokes it with no arguments. If no
        /// such method is found, nothing happens. GetMethod throws AmbiguousMatchException when the
        /// name is overloaded.
        /// </summary>
        private void InvokeMethod(object instance,string methodName)
        {
            MethodInfo mi = instance.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo[] mia = instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
            if (mi != null)
            {
                mi.Invoke(instance, null);
            }
        }

        /// <summary>
        /// Re-raises the event with the original sender, so subscribers see the settings object as
        /// the sender, not this manager.
        /// </summary>
        private void measurementSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Only managed cleanup exists, so a call with disposing false does nothing. Setting
        /// mHandles to null makes later calls to unregisterHandles skip the loop.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                unregisterHandles();
                mHandles = null;
            }
        }

        #region Gain, Impedance, DUTDelay and Bandwidth
        /// <summary>
        /// Bandwidth is written to DeviceSetup before UpdateFstopMax runs, so the new maximum stop
        /// frequency is based on the new bandwidth. After that the device command is reinitialised
        /// and the calibration and correction factors are updated.
        /// </summary>
        private void OnBandwidthChanged()
        {
            if (IsTestSelected)
            {
                this.mTest.Document.SelectedDevice.DeviceSetup.Bandwidth = this.DeviceSettings.CommonSettings.Bandwidth;
                this.mTest.Document.SelectedDevice.UpdateFstopMax();
                mTest.ReInitDeviceCommand();
                mTest.UpdateCalibrationAndCorrectionFactors();
            }
        }

        /// <summary>
        /// Only copies the delay; no device reinitialisation follows.
        /// </summary>
        private void OnDUTDelayChanged()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.DUTDelay = DeviceSettings.CommonSettings.DUTDelay;
            }
        }
        #endregion

        #region Source
        /// <summary>
        /// After the frequency is written, the device command is reinitialised and the test is
        /// notified through OnSettingsChanged.
        /// </summary>
        private void OnSourceFrequencyChanged()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.Source1Frequency = DeviceSettings.CommonSettings.Source1Frequency;
                mTest.ReInitDeviceCommand();
                mTest.OnSettingsChanged();
            }
        }

        /// <summary>
        /// Copies both the state and the on flag. While a test is running, the Auto state forces
        /// the source on. For example, with Auto, Source1On false and a running test,
        /// DeviceSetup.Source1On ends up true. When no test runs, UpdateSourcesState recomputes the
        /// source state from the copied values.
        /// </summary>
        private void OnSource1Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.Source1State = DeviceSettings.CommonSettings.Source1State;
                mTest.Document.SelectedDevice.DeviceSetup.Source1On = DeviceSettings.CommonSettings.Source1On;
                if ((DeviceSettings.CommonSettings.Source1State == SourceState.Auto) && mTest.Document.BodeApp.TestRunning)
                {
                    mTest.Document.SelectedDevice.DeviceSetup.Source1On = true;
                }
                if (!mTest.Document.BodeApp.TestRunning)
                {
                    mTest.Document.SelectedDevice.DeviceSetup.UpdateSourcesState();
                }
                mTest.ReInitDeviceCommand();
            }
        }

        /// <summary>
        /// Mirrors OnSource1Changed for source 2, even though the Source2 properties of this class
        /// throw.
        /// </summary>
        private void OnSource2Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.Source2State = DeviceSettings.CommonSettings.Source2State;
                mTest.Document.SelectedDevice.DeviceSetup.Source2On = DeviceSettings.CommonSettings.Source2On;
                if ((DeviceSettings.CommonSettings.Source2State == SourceState.Auto) && mTest.Document.BodeApp.TestRunning)
                {
                    mTest.Document.SelectedDevice.DeviceSetup.Source2On = true;
                }
                if (!mTest.Document.BodeApp.TestRunning)
                {
                    mTest.Document.SelectedDevice.DeviceSetup.UpdateSourcesState();
                }
                mTest.ReInitDeviceCommand();
            }
        }

        /// <summary>
        /// Source1Frequency reads and writes this same CommonSettings value.
        /// </summary>
        public double SourceFrequency
        {
            get
            {
                return DeviceSettings.CommonSettings.Source1Frequency;
            }
            set
            {
                if (DeviceSettings.CommonSettings.Source1Frequency != value)
                {
                    DeviceSettings.CommonSettings.Source1Frequency = value;
                }
            }            
        }

        public double Source1Frequency
        {
            get
            {
                return SourceFrequency; 
            }
            set
            {
                SourceFrequency = value; 
            }
        }

        /// <summary>
        /// Source 2 frequency cannot be read or set through this class; both accessors throw
        /// NotImplementedException.
        /// </summary>
        public double Source2Frequency
        {
            get
            {
                throw new System.NotImplementedException("Source 2 is currently not accessible");
            }
            set
            {
                throw new System.NotImplementedException("Source 2 is currently not accessible");
            }
        }

        public bool Source1On
        {
            get
            {
                return DeviceSettings.CommonSettings.Source1On;
            }
            set
            {
                if (DeviceSettings.CommonSettings.Source1On != value)
                {
                    DeviceSettings.CommonSettings.Source1On = value;
                }
            }
        }

        /// <summary>
        /// Also throws on read and write. Changes made to Source2On directly on CommonSettings
        /// still reach OnSource2Changed.
        /// </summary>
        public bool Source2On
        {
            get
            {
                throw new System.NotImplementedException("Source 2 is currently not accessible");
            }
            set
            {
                throw new System.NotImplementedException("Source 2 is currently not accessible");
            }
        }

        /// <summary>
        /// Writes CommonSettings.LeveldBm; OnSourceLevelChanged then copies it into the test's
        /// LevelSetup.
        /// </summary>
        public double LeveldBm
        {
            get
            {                
                return DeviceSettings.CommonSettings.LeveldBm;
            }
            set
            {
                if (DeviceSettings.CommonSettings.LeveldBm != value)
                {
                    DeviceSettings.CommonSettings.LeveldBm = value;
                }
            }
        }

        /// <summary>
        /// The impedance and gain attenuator handlers both write the same
        /// DeviceSetup.AttenuatorCH1, so the path that changes last sets the device value.
        /// </summary>
        private void OnImpAttenuator1Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH1 = DeviceSettings.ImpedanceSettings.AttenuatorCH1;
                mTest.ReInitDeviceCommand();
            }
        }

        private void OnImpAttenuator2Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH2 = DeviceSettings.ImpedanceSettings.AttenuatorCH2;
                mTest.ReInitDeviceCommand();
            }
        }

        private void OnGainAttenuator1Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH1 = DeviceSettings.GainSettings.AttenuatorCH1;
                mTest.ReInitDeviceCommand();
            }
        }

        private void OnGainAttenuator2Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.AttenuatorCH2 = DeviceSettings.GainSettings.AttenuatorCH2;
                mTest.ReInitDeviceCommand();
            }
        }

        /// <summary>
        /// Copies from GainSettings, where the impedance switches are kept, and then reinitialises
        /// the device command.
        /// </summary>
        private void OnImpedanceSwitchCH1Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.ImpedanceSwitchCH1 = DeviceSettings.GainSettings.ImpedanceSwitchCH1;
                mTest.ReInitDeviceCommand();
            }
        }

        private void OnImpedanceSwitchCH2Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.ImpedanceSwitchCH2 = DeviceSettings.GainSettings.ImpedanceSwitchCH2;
                mTest.ReInitDeviceCommand();
            }
        }

        #endregion //Source

        #region Receiver
        /// <summary>
        /// Like a bandwidth change, a receiver switch change also updates the calibration and
        /// correction factors after reinitialisation.
        /// </summary>
        private void OnReceiverSwitchCH1Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.SwitchCH1 = DeviceSettings.GainSettings.SwitchCH1;
                mTest.ReInitDeviceCommand();
                mTest.UpdateCalibrationAndCorrectionFactors();
            }
        }

        private void OnReceiverSwitchCH2Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.SwitchCH2 = DeviceSettings.GainSettings.SwitchCH2;
                mTest.ReInitDeviceCommand();
                mTest.UpdateCalibrationAndCorrectionFactors();
            }
        }

        /// <summary>
        /// A probe change only reinitialises the device command; the calibration factors are not
        /// updated.
        /// </summary>
        private void OnExtProbeCH1Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.ProbeCH1 = DeviceSettings.GainSettings.ProbeCH1;
                mTest.ReInitDeviceCommand();
            }
        }

        private void OnExtProbeCH2Changed()
        {
            if (IsTestSelected)
            {
                mTest.Document.SelectedDevice.DeviceSetup.ProbeCH2 = DeviceSettings.GainSettings.ProbeCH2;
                mTest.ReInitDeviceCommand();
            }
        }

        #endregion // Receiver

        #region Automation

        /// <summary>
        /// XmlIgnore keeps the automation wrapper out of XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Velteto.BodeAnalyzer.Automation.IAutomationObject AutomationObject
        {
            get
            {
                // Created on first access and reused until DetachAutomation clears it.
                if (mAutomationSetup == null)
                {
                    mAutomationSetup = new Velteto.BodeAnalyzer.Automation.DeviceSettings(this);
                }
                return mAutomationSetup;
            }
        }

        /// <summary>
        /// Detaches the wrapper and then drops it, so the next read of AutomationObject builds a
        /// new one.
        /// </summary>
        public void DetachAutomation()
        {
            if (this.mAutomationSetup != null)
            {
                this.mAutomationSetup.Detach();
                this.mAutomationSetup = null;
            }
        }
        #endregion
    }
}
