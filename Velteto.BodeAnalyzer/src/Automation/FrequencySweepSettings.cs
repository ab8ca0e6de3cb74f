/*
 * Exposes the sweep settings of a sweep test form to COM automation. The constructor looks up
 * property descriptors by name on the form's settings object and method infos by reflection on
 * SweepTest.TestSettings. If a required one is missing, it traces a message and stops, so later
 * fields stay null. Start, stop, point-count and resistance setters pass their values through each
 * descriptor's type converter. Other members work directly on the form's test: its LevelSetup
 * holds shaped level points, and the first result trace holds the unwrapped-phase window. That
 * window lives in three places that the setters keep in step: the trace frequency, the trace index
 * and a private cache.
 */
namespace Velteto.BodeAnalyzer.Automation 
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Reflection;
    using System.Diagnostics;

    using Velteto.BodeAnalyzer.Helper;
    using Velteto.BodeAnalyzer.Measurement;
    using Velteto.BodeAnalyzer.Device.Setup;
    using Velteto.BodeAnalyzer.Measurement.Sweep;
    using Velteto.BodeAnalyzer.UI.Attributes;

    /// <summary>
    /// Automation object to access the sweep settings of a sweep form.
    /// </summary>
    [Guid("246C4EA8-E783-4c52-8C09-FA91588B3DC9")]
    [ClassInterface( ClassInterfaceType.None ),
	ComVisible( true )]
	public class FrequencySweepSettings : AutoBase, IAutoFreqSweepSetting, IAutomationObject
    {
        /// <summary>
        /// The SweepForm, normally the form that provides the InterfaceMethods of this Object.
        /// </summary>
        private BaseSweepForm mSweepForm;

        /// <summary>
        /// References to the Testsettings.
        /// </summary>
        private BaseSweepTest.BaseSweepTestSettings mSettings;

        /// <summary>
        /// References to the PropertyDescritoprs of the StartFrequency.
        /// </summary>
        private PropertyDescriptor mStartFreqPropDescriptor;

        /// <summary>
        /// References to the PropertyDescritoprs of the StopFrequency.
        /// </summary>
        private PropertyDescriptor mStopFreqPropDescriptor;

        /// <summary>
        /// References to the PropertyDescritoprs of the ReferenceResistance.
        /// </summary>
        private PropertyDescriptor mReferenceResistancePropDescriptor;

        /// <summary>
        /// References to the PropertyDescritoprs of the NumberofPoints
        /// </summary>
        private PropertyDescriptor mNumberOfPointsPropDescriptor;
        
        /// <summary>
        /// Reference to the property of the FrequencyRange.
        /// </summary>
        private PropertyDescriptor mFrequencyRange;

        /// <summary>
        /// Reference to the Method GetFrequencyRangeValue
        /// </summary>
        private MethodInfo mGetFrequencyRangeValueMethodInfo;

        /// <summary>
        /// Reference to the Method GetFrequencyRangeValues
        /// </summary>
        private MethodInfo mGetFrequencyRangeValuesMethodInfo;

        /// <summary>
        /// Reference to the Method SetFrequencyRangeValue
        /// </summary>
        private MethodInfo mSetFrequencyRangeValueMethodInfo;

        /// <summary>
        /// Reference to the Method ClearFrequencyRange
        /// </summary>
        private MethodInfo mClearFrequencyRangeMethodInfo;

        /// <summary>
        /// Reference to the Method RemoveFrequencyRangeValues
        /// </summary>
        private MethodInfo mRemoveFrequencyRangeValuesMethodInfo;

        /// <summary>
        /// References to the PropertyDescritoprs of the Level
        /// </summary>
        private PropertyDescriptor mLevelPropDescriptor;

        /// <summary>
        /// Last requested unwrapped-phase start frequency. It is kept while the use flag is off, so
        /// switching the flag back on restores it. StartFrequency and StopFrequency clamp it only
        /// when it is above 0, so the default 0 is never moved.
        /// </summary>
        private double mUnwrappedPhaseStartFrequency;
        /// <summary>
        /// Stop counterpart of mUnwrappedPhaseStartFrequency, with the same rules for caching and
        /// clamping.
        /// </summary>
        private double mUnwrappedPhaseStopFrequency;

        /// <summary>
        /// Only the three listed form types are accepted; for any other form every field stays
        /// null. Reflection failures are traced rather than thrown, so a partly initialised object
        /// can still be created.
        /// </summary>
        public FrequencySweepSettings ( BaseTestForm baseForm )
		{
            // The test settings come from baseForm.Test, while mSweepForm is taken with "as" and
            // may be null if the form is not a BaseSweepForm.
            if (baseForm is formSweep 
                || baseForm is BodeAnalyzer.Measurement.SweepExternalCoupler.formSweepExternalCoupler 
                || baseForm is BodeAnalyzer.Measurement.SweepImpedanceAdapter.formSweepImpedanceAdapters)
            {
                this.mSweepForm = baseForm as BaseSweepForm;
                this.mSettings = 
                    baseForm.Test.Settings as 
                    BaseSweepTest.BaseSweepTestSettings;

                // A settings object of another type leaves all descriptors and method infos null.
                if (this.mSettings != null)
                {

                    // Each of the following loops scans the same collection for one exact,
                    // case-sensitive property name and keeps the first match.
                    PropertyDescriptorCollection coll = this.mSettings.GetProperties();

                    foreach (PropertyDescriptor prop in coll)
                    {
                        if (prop.Name == "StartFrequency")
                        {
                            this.mStartFreqPropDescriptor = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in coll)
                    {
                        if (prop.Name == "StopFrequency")
                        {
                            this.mStopFreqPropDescriptor = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in coll)
                    {
                        if (prop.Name == "ReferenceResistance")
                        {
                            this.mReferenceResistancePropDescriptor = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in coll)
                    {
                        if (prop.Name == "FrequencyCount")
                        {
                            this.mNumberOfPointsPropDescriptor = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in coll)
                    {
                        if (prop.Name == "FrequencyRange")
                        {
                            this.mFrequencyRange = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in coll)
                    {
                        if (prop.Name == "Level")
                        {
                            this.mLevelPropDescriptor = prop;
                            break;
                        }
                    }

                    // The checks run in this order and each returns early, so for example a
                    // missing StopFrequency leaves the ReferenceResistance descriptor set but
                    // skips the method-info lookups. FrequencyRange is not checked and may stay
                    // null.
                    if (this.mStartFreqPropDescriptor == null)
                    {
                        Trace.WriteLine("AutoFreqSweepSetting: The Property StartFrequency could not be found !");

                        return;
                    }

                    if (this.mStopFreqPropDescriptor == null)
                    {
                        Trace.WriteLine("AutoFreqSweepSetting: The Property StopFrequency could not be found !");

                        return;
                    }

                    if (this.mReferenceResistancePropDescriptor == null)
                    {
                        Trace.WriteLine("AutoFreqSweepSetting: The Property ReferenceResistance could not be found !");

                        return;
                    }

                    if (this.mNumberOfPointsPropDescriptor == null)
                    {
                        Trace.WriteLine("AutoFreqSweepSetting: The Property FrequencyCount could not be found !");

                        return;
                    }

                    if (this.mLevelPropDescriptor == null)
                    {
                        Trace.WriteLine("AutoFreqSweepSetting: The Property Level could not be found !");

                        return;
                    }
                    
                    // The methods are resolved on SweepTest.TestSettings, not on the runtime type
                    // of mSettings, and are later invoked on mSettings through reflection.
                    try
                    {
                        // GetMethod(string) throws AmbiguousMatchException if the name is
                        // overloaded; the catch below turns that into a trace message.
                        this.mGetFrequencyRangeValueMethodInfo =
                            typeof(SweepTest.TestSettings).GetMethod("GetFrequencyRangeValue");
                        typeof(SweepTest.TestSettings).GetMethods();
                        if (this.mGetFrequencyRangeValueMethodInfo == null)
                        {
                            Trace.WriteLine("AutoFreqSweepSetting: The Method GetFrequencyRangeValue could not be found !");

                            return;
                        }

                        this.mSetFrequencyRangeValueMethodInfo =
                            typeof(SweepTest.TestSettings).GetMethod("SetFrequencyRangeValue");
                        if (this.mSetFrequencyRangeValueMethodInfo == null)
                        {
                            Trace.WriteLine("AutoFreqSweepSetting: The Method SetFrequencyRangeValue could not be found !");

                            return;
                        }

                        this.mGetFrequencyRangeValuesMethodInfo =
                            typeof(SweepTest.TestSettings).GetMethod("GetFrequencyRangeValues");
                        if (this.mGetFrequencyRangeValuesMethodInfo == null)
                        {
                            Trace.WriteLine("AutoFreqSweepSetting: The Method GetFrequencyRangeValues could not be found !");

                            return;
                        }

                        this.mClearFrequencyRangeMethodInfo =
                            typeof(SweepTest.TestSettings).GetMethod("ClearFrequencyRange");
                        if (this.mClearFrequencyRangeMethodInfo == null)
                        {
                            Trace.WriteLine("AutoFreqSweepSetting: The Method ClearFrequencyRange could not be found !");

                            return;
                        }

                        this.mRemoveFrequencyRangeValuesMethodInfo =
                            typeof(SweepTest.TestSettings).GetMethod("RemoveFrequencyRangeValues");
                        if (this.mRemoveFrequencyRangeValuesMethodInfo == null)
                        {
                            Trace.WriteLine("AutoFreqSweepSetting: The Method RemoveFrequencyRangeValues could not be found !");

                            return;
                        }
                    }
                    catch (Exception e)
                    {
			            // Any method info not yet assigned stays null, and the reflection-based
			            // members later fail on it.
			            Trace.WriteLine("AutoFreqSweepSetting: The FieldInfo could not be found. Error Message: " + e.Message);
                    }

                }
            }	
		}

        /// <summary>
        /// The selected Measurement Type. Valid Types can be any of the enum MeasurementMode.
        /// Any access to the MeasurementType setting must be checked agains invalid values. An
        /// exception should be throwed if user tries to set an unsupported MeasurementMode.
        /// </summary>
        public BaseTest.MeasurementMode MeasurementType
        {
            // Reports the mode of the first result trace, not a value held in the settings object.
            get
            {
                this.CheckExistance( this.mSettings );

                // Requires Results to be a BaseSweepTest.TestResults with at least one trace;
                // otherwise this throws NullReferenceException or an index error.
                return (this.mSweepForm.Test.Results as BaseSweepTest.TestResults).Trace[0].MeasurementMode;
            }
            set
            {
                // Only these four modes are handled; any other enum value falls through and leaves
                // the form unchanged without an error.
                switch (value)
                {
                    case BaseTest.MeasurementMode.Gain:
                        // Gain needs gain support in the device settings, while the three
                        // impedance-style modes below need impedance support.
                        if (this.mSweepForm.Test.DeviceSettingsManager.DeviceSettings.hasGainSettings)
                        {
                            this.mSweepForm.SelectGainOnly();
                            return;
                        }
                        else
                        {
                            throw new NotSupportedException("Gain mode not available in impedance measurement modes.");
                        }

                    case BaseTest.MeasurementMode.Impedance:
                        if (this.mSweepForm.Test.DeviceSettingsManager.DeviceSettings.hasImpedanceSettings)
                        {
                            this.mSweepForm.SelectImpedanceOnly();
                            return;
                        }
                        else
                        {
                            throw new NotSupportedException("Impedance mode not available in gain measurement modes.");
                        }
                        
                    // Admittance is gated by the same impedance capability and reuses its message.
                    case BaseTest.MeasurementMode.Admittance:
                        if (this.mSweepForm.Test.DeviceSettingsManager.DeviceSettings.hasImpedanceSettings)
                        {
                            this.mSweepForm.SelectAdmittanceOnly();
                            return;
                        }
                        else
                        {
                            throw new NotSupportedException("Impedance mode not available in gain measurement modes.");
                        }

                    case BaseTest.MeasurementMode.Reflection:
                        if (this.mSweepForm.Test.DeviceSettingsManager.DeviceSettings.hasImpedanceSettings)
                        {
                            this.mSweepForm.SelectReflectionOnly();
                            return;
                        }
                        else
                        {
                            throw new NotSupportedException("Impedance mode not available in gain measurement modes.");
                        }
                }		
            }
		}

        /// <summary>
        /// Set Type Gain Only
        /// </summary>
        public void SetMeasurementTypeGain()
        {
            // Same gain capability check as the MeasurementType setter.
            if ((this.mSweepForm.Test as BaseSweepTest).DeviceSettingsManager.DeviceSettings.hasGainSettings)
            {
                this.mSweepForm.SelectGainOnly();
            }
            else
            {
                throw new NotSupportedException("Gain mode not available in impedance measurement modes.");
            }
        }

        /// <summary>
        /// Set Type Impedance Only
        /// </summary>
        public void SetMeasurementTypeImpedance()
        {
            // Calls the form directly, without the hasImpedanceSettings check that the
            // MeasurementType setter makes.
            this.mSweepForm.SelectImpedanceOnly();
        }

        /// <summary>
        /// Set Type Admittance Only
        /// </summary>
        public void SetMeasurementTypeAdmittance()
        {
            this.mSweepForm.SelectAdmittanceOnly();
        }

        /// <summary>
        /// Set Type Reflection Only
        /// </summary>
        public void SetMeasurementTypeReflection()
        {
            this.mSweepForm.SelectReflectionOnly();
        }

        /// <summary>
        /// The Start Frequency of the Measurement in hertz.
        /// </summary>
        public double StartFrequency
        {
            get
            {
                this.CheckExistance( this.mSettings );

                // The descriptor reads the value from mSettings and unboxes it as double, so the
                // property must be of type double.
                return (double)this.mStartFreqPropDescriptor.GetValue( this.mSettings );
            }
            set
            {
                this.CheckExistance( this.mSettings );
				
                // The context carries the descriptor to the converter so that it can take the
                // property's attributes into account.
                TypeDescriptorContext context = 
                    new TypeDescriptorContext( this.mStartFreqPropDescriptor );

                try
                {
                    // The double is turned into text and parsed back through the property's
                    // converter, so the text must be in a format that converter accepts.
                    object obj = this.mStartFreqPropDescriptor.Converter.ConvertFromString( context , value.ToString() );
                    // The new start is stored before the unwrapped-phase values are adjusted, so
                    // checkFrequency, reached through the property setters below, clamps against
                    // the new limits.
                    this.mStartFreqPropDescriptor.SetValue( this.mSettings, obj );
                    // A cached start below the new sweep start is pulled up to it. Example: cached
                    // 50 Hz and new start 200 Hz give 200 Hz. When the flag is on, the setter also
                    // recomputes the trace frequency and index; otherwise only the cache changes.
                    if (this.mUnwrappedPhaseStartFrequency > 0 && mUnwrappedPhaseStartFrequency < value)
                    {
                        if (this.UseUnwrappedPhaseStartFrequency)
                        {
                            UnwrappedPhaseStartFrequency = value;
                        }
                        else
                        {
                            this.mUnwrappedPhaseStartFrequency = value;
                        }
                    }

                    // The stop cache is pulled up in the same way, so with a cached stop of 150 Hz
                    // and a new start of 200 Hz it becomes 200 Hz.
                    if (this.mUnwrappedPhaseStopFrequency > 0 && mUnwrappedPhaseStopFrequency < value)
                    {
                        if (this.UseUnwrappedPhaseStopFrequency)
                        {
                            UnwrappedPhaseStopFrequency = value;
                        }
                        else
                        {
                            this.mUnwrappedPhaseStopFrequency = value;
                        }
                    }
                }
                catch ( FormatException )
                {
                    // Conversion errors reach the caller unchanged; the settings keep their old
                    // value because SetValue was not reached.
                    throw;
                }
            }
        }

        /// <summary>
        /// The Stop Frequency of the Measurement in hertz.
        /// </summary>
        public double StopFrequency
        {
            get
			{
                this.CheckExistance( this.mSettings );

                return (double)this.mStopFreqPropDescriptor.GetValue( this.mSettings );
            }
            set
            {
                this.CheckExistance( this.mSettings );
				
                TypeDescriptorContext context = 
                    new TypeDescriptorContext( this.mStopFreqPropDescriptor );

                try
                {
                    // Same conversion path as StartFrequency; the stop value is stored first so
                    // that the clamping below uses it.
                    object obj = this.mStopFreqPropDescriptor.Converter.ConvertFromString( context , value.ToString() );
                    this.mStopFreqPropDescriptor.SetValue( this.mSettings, obj );

                    // A cached start above the new sweep stop is pulled down to it. Example:
                    // cached 5000 Hz and new stop 1000 Hz give 1000 Hz.
                    if (this.mUnwrappedPhaseStartFrequency > 0 && mUnwrappedPhaseStartFrequency > value)
                    {
                        if (this.UseUnwrappedPhaseStartFrequency)
                        {
                            UnwrappedPhaseStartFrequency = value;
                        }
                        else
                        {
                            this.mUnwrappedPhaseStartFrequency = value;
                        }
                    }

                    // A cached stop above the new sweep stop is clamped to it in the same way,
                    // through the property when the flag is on and through the field otherwise.
                    if (this.mUnwrappedPhaseStopFrequency > 0 && mUnwrappedPhaseStopFrequency > value)
                    {
                        if (this.UseUnwrappedPhaseStopFrequency)
                        {
                            UnwrappedPhaseStopFrequency = value;
                        }
                        else
                        {
                            this.mUnwrappedPhaseStopFrequency = value;
                        }
                    }
                }
                catch ( FormatException )
                {
                    throw;
                }

            }
		}

        /// <summary>
        /// FrequencyRange => Try to call the Method GetFrequencyRangeValues of the TestSettings.
        /// </summary>
        /// <returns>Array with all frequencies.</returns>
        public double[] GetFrequencyRangeValues()
        {
            try
            {
                this.CheckExistance(this.mSettings);
                // Any failure, including a null method info left by the constructor, is swallowed,
                // and the caller gets null.
                return (double[])this.mGetFrequencyRangeValuesMethodInfo.Invoke(this.mSettings, null);
            }
            catch
            {
                // Null here means failure and cannot be told apart from a null returned by the
                // invoked method.
                return null;
            }
        }

        public double GetFrequencyRangeValue(int index)
        {
            try
            {
                this.CheckExistance(this.mSettings);
                // The index is passed through unchanged, so its range check belongs to the invoked
                // method; any failure gives NaN.
                return (double)this.mGetFrequencyRangeValueMethodInfo.Invoke(this.mSettings, new object[] { index });
            }
            catch
            {
                return Double.NaN;
            }
        }

        public double SetFrequencyRangeValue(int index, double value)
        {
            try
            {
                this.CheckExistance(this.mSettings);
                // The value is converted with the StartFrequency converter, so range values are
                // parsed the same way as the sweep start.
                TypeDescriptorContext context = new TypeDescriptorContext(this.mStartFreqPropDescriptor);
                object obj = this.mStartFreqPropDescriptor.Converter.ConvertFromString(context, value.ToString());
                // The return value is whatever the reflected method returns, unboxed as double; on
                // any exception, including a conversion error, NaN is returned.
                return (double)this.mSetFrequencyRangeValueMethodInfo.Invoke(this.mSettings, new object[] { index, obj });
            }
            catch
            {
                return Double.NaN;
            }
        }

        public void ClearFrequencyRange()
        {
            // Always throws, whatever the state of the object.
            throw new Exception("Don't use me because I am a Buggy Buggy Baby!");
        }

        public bool RemoveFrequencyRangeValues(int startIndex, int count)
        {
            this.CheckExistance(this.mSettings);
            // There is no catch here, unlike the other range members, so reflection errors reach
            // the caller; exceptions from inside the method arrive wrapped in
            // TargetInvocationException.
            return (bool)this.mRemoveFrequencyRangeValuesMethodInfo.Invoke(this.mSettings, new object[] { startIndex, count });
        }

        /// <summary>
        /// The SweepMode of the Measurement. Use enum SweepMode for access.
        /// </summary>
        public SweepMode SweepMode
        {
            get
            {
                this.CheckExistance( this.mSettings );
				
                // Read and written directly on the settings object, with no descriptor or
                // converter involved.
                return this.mSettings.SweepMode;
			}
            set
            {
                this.CheckExistance( this.mSettings );
                this.mSettings.SweepMode = value;
            }
        }

        /// <summary>
        /// The NumberOfPoints of the Measurement.
        /// </summary>
        public int NumberOfPoints
        {
            get
            {
                this.CheckExistance( this.mSettings );
				
                return (int)this.mNumberOfPointsPropDescriptor.GetValue( this.mSettings );
            }
            set
            {
                this.CheckExistance( this.mSettings );
				
                TypeDescriptorContext context = 
                    new TypeDescriptorContext( this.mNumberOfPointsPropDescriptor );

				
                try
                {
                    // Same converter round trip as the frequency setters, but the text is the
                    // integer's string form.
                    object obj = this.mNumberOfPointsPropDescriptor.Converter.ConvertFromString( context , value.ToString() );
                    this.mNumberOfPointsPropDescriptor.SetValue( this.mSettings, obj );

                    this.CheckExistance( this.mSweepForm );
                    this.CheckExistance( this.mSettings );
                    // The unwrapped-phase stop index is reset to the point count read back through
                    // the getter, which is the converted, stored value. Example: setting 401
                    // points gives a stop index of 401.
                    BaseTest test = (BaseTest)this.mSweepForm.Test;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopIndex = NumberOfPoints;

                }
                catch ( FormatException )
                {
                    throw;
                }
			}
		}

        /// <summary>
        /// The Reference Resistance used for the deembedding.
        /// </summary>
        public double ReferenceResistance
        {
            get
            {
                this.CheckExistance( this.mSettings );
				
                return (double)this.mReferenceResistancePropDescriptor.GetValue( this.mSettings );
            }
            set
            {
                this.CheckExistance( this.mSettings );
				
                TypeDescriptorContext context = 
                    new TypeDescriptorContext( this.mReferenceResistancePropDescriptor );

                try
                {
                    // Same converter path as the other setters, with no follow-up adjustment.
                    object obj = this.mReferenceResistancePropDescriptor.Converter.ConvertFromString( context , value.ToString() );
                    this.mReferenceResistancePropDescriptor.SetValue( this.mSettings, obj );
                }
                catch ( FormatException )
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// The use shaped level setting.
        /// </summary>
        public bool UseShapedLevel
        {
            get
            {
                this.CheckExistance(this.mSettings);
                // Reads and writes the settings property directly.
                return this.mSettings.UseShapedLevel;
            }
            set
            {
                this.CheckExistance(this.mSettings);
                this.mSettings.UseShapedLevel = value;
            }
        }

        /// <summary>
        /// Add a new shaped level point
        /// </summary>
        /// <param name="freq">The frequency in Hz</param>
        /// <param name="outputLeveldBm">The output level in dBm</param>
        public bool AddShapedLevel( double freq, double outputLeveldBm )
        {
            this.CheckExistance(this.mSweepForm);

            // get max level from attributes
            double maxLevel = GetMaximumLevel();
            // Both limits come from the Level property's RangeAttribute, or from the defaults in
            // the helpers below.
            double minLevel = GetMinimumLevel();

            BaseTest test = (BaseTest)this.mSweepForm.Test;
            LevelSetup levelSetup = test.LevelSetup;

            // The point is built before validation but is added only if both checks pass.
            Velteto.BodeAnalyzer.Device.Setup.Level levelItem = new Velteto.BodeAnalyzer.Device.Setup.Level();
            levelItem.Frequency = freq;
            levelItem.LeveldB = outputLeveldBm; 

            // Level and frequency limits are both inclusive. Example: with the default limits of
            // -27 and 13, a value of 13 is accepted and 13.1 is rejected.
            if( outputLeveldBm <= maxLevel &&
                outputLeveldBm >= minLevel )
            {
                // The frequency limits come from the calibration data, not from the sweep start
                // and stop.
                if( freq <= this.MaxFrequency &&
                    freq >= this.MinFrequency )
                {
                    levelSetup.Levels.Add( levelItem );
                    // StepIndex is 1-based and equals the new count. Example: a list holding 2
                    // points gets StepIndex 3 for the added point.
                    levelSetup.Levels[ levelSetup.Levels.Count - 1].StepIndex = levelSetup.Levels.Count;

                    return true;
                }
            } 
            // Rejected input leaves the list unchanged and is reported only through the false
            // return.
            return false;
        }

        // helper method to get the minimum level
        private double GetMinimumLevel()
        {
            // Used when the Level property has no RangeAttribute.
            double minLevel = -27;
            AttributeCollection coll = this.mLevelPropDescriptor.Attributes;
            for (int i = 0; i < coll.Count; i++)
            {
                Attribute attr = coll[i];
                string tmp = attr.ToString();
                // If several RangeAttributes are present, the last one in the collection wins.
                if (attr is RangeAttribute)
                {
                    RangeAttribute rg = (RangeAttribute)attr;
                    // Minimum is unboxed as double, so the attribute must store it as a double.
                    minLevel = (double)rg.Minimum;
                }
            }
            return minLevel;
        }

        // helper method to get the maximum level
        private double GetMaximumLevel()
        {
            // Used when the Level property has no RangeAttribute.
            double maxLevel = 13.0;
            AttributeCollection coll = this.mLevelPropDescriptor.Attributes;
            for (int i = 0; i < coll.Count; i++)
            {
                Attribute attr = coll[i];
                string tmp = attr.ToString();
                if (attr is RangeAttribute)
                {
                    RangeAttribute rg = (RangeAttribute)attr;
                    // Same unboxing rule and last-one-wins behaviour as GetMinimumLevel.
                    maxLevel = (double)rg.Maximum;
                }
            }
            return maxLevel;
        }

        /// <summary>
        /// Helper method to limit a level to the allowed range
        /// </summary>
        /// <param name="checkLevel">The level in dBm to check</param>
        public double CalcShapedLevel(double checkLevel)
        {
            double maxLevel = GetMaximumLevel();
            double minLevel = GetMinimumLevel();

            // Clamps into [min, max]. Example with the defaults: -40 gives -27, 20 gives 13, and 5
            // stays 5.
            if (checkLevel < minLevel)
            {
                return minLevel;
            }
            else if (checkLevel > maxLevel) 
            {
                return maxLevel;
            }

            return checkLevel;
        }

        /// <summary>
        /// Get all the frequency values for the shaped level trace
        /// </summary>
        /// <returns>Array with all frequency points</returns>
        public double[] GetShapedFrequencyValues()
        {
            // Gives the frequencies in list order; index i matches index i of
            // GetShapedLevelValues.
            BaseTest test = (BaseTest)this.mSweepForm.Test;
            LevelSetup levelSetup = test.LevelSetup;
            LevelList cList = levelSetup.Levels;

            // An empty level list gives an empty array, not null.
            double[] result = new double[cList.Count];
            for (int i = 0; i < cList.Count; i++)
            {
                result[i] = cList[i].Frequency;
            }
            return result;
        }

        /// <summary>
        /// Get all the level values for the shaped level trace
        /// </summary>
        /// <returns>Array with all level points</returns>
        public double[] GetShapedLevelValues()
        {
            BaseTest test = (BaseTest)this.mSweepForm.Test;
            LevelSetup levelSetup = test.LevelSetup;
            LevelList cList = levelSetup.Levels;

            double[] result = new double[cList.Count];
            for (int i = 0; i < cList.Count; i++)
            {
                // Reads CalcLeveldBm, not the LeveldB that AddShapedLevel sets, so the values can
                // differ from those passed in.
                result[i] = cList[i].CalcLeveldBm;
            }
            return result;
        }

        /// <summary>
        /// Get the Size of the shaped level object
        /// </summary>
        /// <returns>size of level object</returns>
        public int GetShapedLevelSize()
        {
            BaseTest test = (BaseTest)this.mSweepForm.Test;
            LevelSetup levelSetup = test.LevelSetup;
            LevelList cList = levelSetup.Levels;

            // Same count as the length of both shaped arrays.
            return cList.Count;
        }

        /// <summary>
        /// Get the minimum frequency
        /// </summary>
        /// <returns>valid frequency</returns>
        public double MinFrequency
        {
            get
            {
                // This lower limit from the calibration data is the one AddShapedLevel enforces.
                return this.mSweepForm.Application.Calibrator.CalibrationData.Fmin;
            }
        }

        /// <summary>
        /// Get the maximum frequency
        /// </summary>
        /// <returns>valid frequency</returns>
        public double MaxFrequency
        {
            get
            {
                // This upper limit from the calibration data is the one AddShapedLevel enforces.
                return this.mSweepForm.Application.Calibrator.CalibrationData.Fmax;
            }
        }

        /// <summary>
        /// Clear all level points from the list
        /// </summary>
        public void ClearShapedLevels()
        {
            BaseTest test = (BaseTest)this.mSweepForm.Test;
            // Removes every shaped point; the single non-shaped LeveldBm is left unchanged.
            test.LevelSetup.Levels.Clear();
        }

        /// <summary>
        /// Level member of the Measurement. ATTENTION: This value is only valid for NonShaped Measurements.
        /// </summary>
        public double Level
        {
            get
            {
                this.CheckExistance(this.mSweepForm);

                BaseTest test = (BaseTest)this.mSweepForm.Test;
                return test.LevelSetup.LeveldBm;
            }
            set
            {
                this.CheckExistance(this.mSweepForm);

                // Out-of-range values are clamped rather than rejected, unlike AddShapedLevel.
                // Example with the default limits: 20 dBm is stored as 13.
                double checkedLevel = CalcShapedLevel(value);

                BaseTest test = (BaseTest)this.mSweepForm.Test;
                test.LevelSetup.LeveldBm = checkedLevel;
            }
        }

        /// <summary>
        /// The unwrapped phase start frequency
        /// </summary>
        public double UnwrappedPhaseStartFrequency
        {
            get
            {
                this.CheckExistance(this.mSweepForm);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                // Reads the first trace, where the setter also writes.
                return (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartFrequency;
            }
            set
            {
                this.CheckExistance(this.mSweepForm);
                this.CheckExistance(this.mSettings);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                // The value is clamped into the sweep range before it is stored. Its index is
                // computed from the point count, start, stop and log flag, so it has to be
                // recomputed whenever these change.
                double freq = checkFrequency(value); 
                (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartFrequency = freq;
                (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartIndex =
                    BodeHelper.GetFrequencyIndex(freq, NumberOfPoints, mSettings.StartFrequency,
                    mSettings.StopFrequency, mSettings.SweepMode == SweepMode.Logarithmic);

                // The cache is written before the flag because the flag's setter reads it. On true
                // it recomputes from the cache; on false it overwrites the cache from the trace.
                this.mUnwrappedPhaseStartFrequency = freq;
                // The raw value, not the clamped one, decides the flag. Example: value 0 with
                // start 10 Hz stores 10 Hz, then the flag turns off, which resets the index to 0
                // and the frequency to min(start, stop).
                if (value > 1)
                {
                    this.UseUnwrappedPhaseStartFrequency = true;
                }
                else
                {
                    this.UseUnwrappedPhaseStartFrequency = false;
                }
            }
        }

        /// <summary>
        /// The unwrapped phase stop frequency
        /// </summary>
        public double UnwrappedPhaseStopFrequency
        {
            get
            {
                this.CheckExistance(this.mSweepForm);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                return (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopFrequency;
            }
            set
            {
                this.CheckExistance(this.mSweepForm);
                this.CheckExistance(this.mSettings);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                double freq = checkFrequency(value);
                (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopFrequency = freq;
                (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopIndex =
                    BodeHelper.GetFrequencyIndex(freq, NumberOfPoints, mSettings.StartFrequency,
                    mSettings.StopFrequency, mSettings.SweepMode == SweepMode.Logarithmic);

                this.mUnwrappedPhaseStopFrequency = freq;
                // As for the start value, a raw value of 1 or less turns the flag off, which
                // resets the index to Count - 1 and the frequency to max(start, stop).
                if (value > 1)
                {
                    this.UseUnwrappedPhaseStopFrequency = true;
                }
                else
                {
                    this.UseUnwrappedPhaseStopFrequency = false;
                }
            }
         }

        /// <summary>
        /// The unwrapped phase use start frequency member
        /// </summary>
        public bool UseUnwrappedPhaseStartFrequency
        {
            get
            {
                this.CheckExistance(this.mSweepForm);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                return (test.Results as BaseSweepTest.TestResults).Trace[0].UseUnwrappedPhaseStartIndex;
            }
            set
            {
                this.CheckExistance(this.mSweepForm);
                this.CheckExistance(this.mSettings);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                (test.Results as BaseSweepTest.TestResults).Trace[0].UseUnwrappedPhaseStartIndex = value;
                if (!value)
                {
                    // Turning the flag off saves the current trace frequency into the cache so
                    // that turning it on later restores it, then widens the start to the beginning
                    // of the sweep.
                    mUnwrappedPhaseStartFrequency = (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartFrequency;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartIndex = 0;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartFrequency =
                        Math.Min(mSettings.StartFrequency, mSettings.StopFrequency);
                }
                else
                {
                    // Turning the flag on restores the cached value, clamped to the current sweep
                    // range, and recomputes its index.
                    double freq = checkFrequency(mUnwrappedPhaseStartFrequency);
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartFrequency = freq;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStartIndex =
                    BodeHelper.GetFrequencyIndex(freq, NumberOfPoints, mSettings.StartFrequency,
                    mSettings.StopFrequency, mSettings.SweepMode == SweepMode.Logarithmic);
                }
            }
        }

        /// <summary>
        /// The unwrapped phase use stop frequency member
        /// </summary>
        public bool UseUnwrappedPhaseStopFrequency
        {
            get
            {
                this.CheckExistance(this.mSweepForm);
                BaseTest test = (BaseTest)this.mSweepForm.Test;
                return (test.Results as BaseSweepTest.TestResults).Trace[0].UseUnwrappedPhaseStopIndex;
            }
            set
            {
                this.CheckExistance(this.mSweepForm);
                this.CheckExistance(this.mSettings);
                BaseTest test = (BaseTest)this.mSweepForm.Test;

                // Unlike the start setter, the flag is written after the index and frequency are
                // updated.
                if (!value)
                {
                    // The cached stop is saved, then the window is widened to the last trace point
                    // and the larger sweep limit.
                    mUnwrappedPhaseStopFrequency = (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopFrequency;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopIndex = 
                        (test.Results as BaseSweepTest.TestResults).Trace[0].Count - 1;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopFrequency =
                            Math.Max(mSettings.StartFrequency, mSettings.StopFrequency);
                }
                else
                {
                    // Restores the cached stop, clamped to the current sweep range, and recomputes
                    // its index.
                    double freq = checkFrequency(mUnwrappedPhaseStopFrequency);
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopFrequency = freq;
                    (test.Results as BaseSweepTest.TestResults).Trace[0].UnwrappedPhaseStopIndex =
                    BodeHelper.GetFrequencyIndex(freq, NumberOfPoints, mSettings.StartFrequency,
                    mSettings.StopFrequency, mSettings.SweepMode == SweepMode.Logarithmic);
                }
                (test.Results as BaseSweepTest.TestResults).Trace[0].UseUnwrappedPhaseStopIndex = value;

            }
        }

        /// <summary>
        /// Clamps into [StartFrequency, StopFrequency] of the settings. Example: with a start of 10
        /// and a stop of 1000, an input of 5 gives 10, 2000 gives 1000, and 500 stays 500.
        /// </summary>
        private double checkFrequency(double freq)
        {
            this.CheckExistance(this.mSweepForm);
            this.CheckExistance(this.mSettings);

            BaseTest test = (BaseTest)this.mSweepForm.Test;

            // The lower bound is checked first, so a value below the start never reaches the upper
            // check.
            if (freq < mSettings.StartFrequency)
            {
                return mSettings.StartFrequency;
            }
            else if (freq > mSettings.StopFrequency)
            {
                return mSettings.StopFrequency;
            }
            else
            {
                return freq;
            }
        }

        #region IAutomationObject Members

        public IAutomatedObject AutomatedObject
        {
            // No automated object is exposed; the getter returns null.
            get { return null; }
        }

        /// <summary>
        /// Detaching has nothing to release; the method does nothing.
        /// </summary>
        public void Detach()
        {

        }

        #endregion
    }
}
