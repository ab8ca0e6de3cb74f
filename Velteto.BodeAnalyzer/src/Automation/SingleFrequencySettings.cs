/*
 * Exposes an impedance or single-frequency test form's settings to automation clients as three
 * double properties. The constructor binds to the form only when it is one of those two form
 * types, takes its test settings and caches the PropertyDescriptors for SourceFrequency,
 * ReferenceResistance and Level. SourceFrequency and ReferenceResistance read through their
 * descriptors and write by converting the double to text and back through the descriptor's
 * TypeConverter, and ReferenceResistance also requires an impedance test. Level reads and writes
 * the test's LevelSetup.LeveldBm directly and uses the Level descriptor only for the
 * RangeAttribute bounds that clamp written values. Every property depends on the fields the
 * constructor fills, so nothing works on an object whose form was rejected.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;

using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.UI.Attributes;

using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Automation view of single-frequency settings; it is only bound for impedance and
    /// single-frequency forms, otherwise its fields stay null.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("305112EE-81D2-42FC-BFAB-02BB29AECDAC")]
    public class SingleFrequencySettings : AutoBase, IAutoSingleFreqSetting, IAutomationObject
    {
        /// <summary>
        /// Set only when the constructor accepts the form. Level and the impedance-test check read
        /// the form's live Test through it.
        /// </summary>
        private BaseTestForm mFormSingleFrequency = null;
        /// <summary>
        /// Assigned with 'as', so it stays null when the test's settings are not
        /// BaseSingleFreqTestSettings, and then no descriptor is looked up.
        /// </summary>
        private BaseSingleFreqTest.BaseSingleFreqTestSettings mSettings = null;
        private PropertyDescriptor mSourceFreqPropDescriptor = null;
        private PropertyDescriptor mReferenceResistancePropDescriptor = null;
        private PropertyDescriptor mLevelPropDescriptor = null;
        
        public SingleFrequencySettings(BaseTestForm baseForm)
        {
            // Any other form type leaves every field null.
            if ((baseForm is BodeAnalyzer.Measurement.Impedance.formImpedance) || (baseForm is BodeAnalyzer.Measurement.SingleFrequency.formSingleFrequency))
            {
                mFormSingleFrequency = baseForm;
                mSettings = baseForm.Test.Settings as BaseSingleFreqTest.BaseSingleFreqTestSettings;

                if (mSettings != null)
                {
                    // The descriptors are looked up by name once here. If any is missing,
                    // construction stops with a trace message, and later accessors fail on the
                    // null descriptor.
                    PropertyDescriptorCollection properties = mSettings.GetProperties();

                    // Each of the three passes stops at its first match, so if two properties
                    // shared a name, the first in collection order would be used.
                    foreach (PropertyDescriptor prop in properties)
                    {
                        if (prop.Name == "SourceFrequency")
                        {
                            mSourceFreqPropDescriptor = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in properties)
                    {
                        if (prop.Name == "ReferenceResistance")
                        {
                            mReferenceResistancePropDescriptor = prop;
                            break;
                        }
                    }

                    foreach (PropertyDescriptor prop in properties)
                    {
                        if (prop.Name == "Level")
                        {
                            mLevelPropDescriptor = prop;
                            break;
                        }
                    }

                    // All three loops have already run, so every descriptor that exists is
                    // assigned. The early returns only suppress the trace messages for descriptors
                    // checked later.
                    if (mSourceFreqPropDescriptor == null)
                    {
                        Trace.WriteLine("AutoSingleFreqImpedanceSetting: The Property SourceFrequency could not be found !");
                        return;
                    }

                    if (mReferenceResistancePropDescriptor == null)
                    {
                        Trace.WriteLine("AutoSingleFreqImpedanceSetting: The Property ReferenceResistance could not be found !");
                        return;
                    }

                    if (mLevelPropDescriptor == null)
                    {
                        Trace.WriteLine("AutoSingleFreqGainPhaseSetting: The Property Level could not be found !");
                        return;
                    }
                }
            }
        }

        public double SourceFrequency
        {
            get
            {
                CheckExistance(mSettings);
                // The unboxing cast needs the property value to be a boxed double, or it throws
                // InvalidCastException.
                return (double)mSourceFreqPropDescriptor.GetValue(mSettings);
            }
            set
            {
                CheckExistance(mSettings);
                TypeDescriptorContext context = new TypeDescriptorContext(mSourceFreqPropDescriptor);
                try
                {
                    // Conversion goes through the property's TypeConverter so its validation
                    // applies; the round trip through ToString uses the current culture.
                    object retval = mSourceFreqPropDescriptor.Converter.ConvertFromString(context, value.ToString());
                    mSourceFreqPropDescriptor.SetValue(mSettings, retval);
                }
                catch (FormatException)
                {
                    throw;
                }
            }
        }

        public double ReferenceResistance
        {
            get
            {
                CheckExistance(mSettings);
                // Reading or writing the reference resistance is rejected unless the form's test
                // is an impedance test.
                if (!(mFormSingleFrequency.Test is BodeAnalyzer.Measurement.Impedance.ImpedanceTest))
                {
                    var exc = new Exception("This property is only available for a single impedance test.");
                    throw exc;
                }
                return (double)mReferenceResistancePropDescriptor.GetValue(mSettings);
            }
            set
            {
                CheckExistance(mSettings);
                TypeDescriptorContext context = new TypeDescriptorContext(mReferenceResistancePropDescriptor);
                try
                {
                    // The check sits inside the try, but its plain Exception is not a
                    // FormatException, so it propagates past the catch to the caller.
                    if (!(mFormSingleFrequency.Test is BodeAnalyzer.Measurement.Impedance.ImpedanceTest))
                    {
                        var exc = new Exception("This property is only available for a single impedance test.");
                        throw exc;
                    }
                    // Example: a value of 50 becomes the string "50", and the converter turns it
                    // back into the property's type before SetValue stores it.
                    object retval = mReferenceResistancePropDescriptor.Converter.ConvertFromString(context, value.ToString());
                    mReferenceResistancePropDescriptor.SetValue(mSettings, retval);
                }
                catch (FormatException)
                {
                    throw;
                }
            }
        }

        public double Level
        {
            get
            {
                CheckExistance(mFormSingleFrequency);
                
                // The cast throws InvalidCastException when the form's Test is not a BaseTest. The
                // value comes from the test's LevelSetup, not from the settings object behind the
                // descriptors.
                BaseTest test = (BaseTest)mFormSingleFrequency.Test;

                return test.LevelSetup.LeveldBm;
            }
            set
            {
                CheckExistance(mFormSingleFrequency);
                // Out-of-range levels are clamped, not rejected: with the defaults, 20 becomes 13
                // and -40 becomes -27.
                double checkLevel = CalcLevel(value);

                BaseTest test = (BaseTest)mFormSingleFrequency.Test;

                // The clamped value, not the requested one, is stored, so reading Level right
                // after setting it can return a different number.
                test.LevelSetup.LeveldBm = checkLevel;
            }
        }

        /// <summary>
        /// Falls back to -27 when Level carries no RangeAttribute; if several are present, the last
        /// one wins.
        /// </summary>
        private double GetMinimumLevel()
        {
            // The fallback applies only when no attribute on the Level descriptor is a
            // RangeAttribute.
            double ret = -27.0;

            AttributeCollection coll = mLevelPropDescriptor.Attributes;
            for (int i = 0; i < coll.Count; i++)
            {
                Attribute attr = coll[i];
                attr.ToString();

                    if (attr is RangeAttribute)
                    {
                        RangeAttribute range = (RangeAttribute)attr;
                        // The double-through-object cast requires Minimum to be boxed as a double,
                        // otherwise it throws InvalidCastException.
                        ret = (double)(object)range.Minimum;
                    }
            }

            return ret;
        }

        /// <summary>
        /// Falls back to 13 when no RangeAttribute is present; the last RangeAttribute found wins.
        /// </summary>
        private double GetMaximumLevel()
        {
            // Both bounds are read from the descriptor again on each call, so a change to its
            // attributes takes effect on the next set.
            double ret = 13.0;

            AttributeCollection coll = mLevelPropDescriptor.Attributes;
            for (int i = 0; i < coll.Count; i++)
            {
                Attribute attr = coll[i];
                attr.ToString();

                    if (attr is RangeAttribute)
                    {
                        RangeAttribute range = (RangeAttribute)attr;
                        ret = (double)(object)range.Maximum;
                    }
            }

            return ret;
        }
        /// <summary>
        /// Clamps into [min, max] by testing the minimum first. NaN passes through unchanged
        /// because both comparisons are false. If a range had min 5 and max 3, an input of 4 would
        /// return 5.
        /// </summary>
        private double CalcLevel(double checkLevel)
        {
            double maxLevel = GetMaximumLevel();
            double minLevel = GetMinimumLevel();

            if (checkLevel < minLevel)
                return minLevel;
            else if (checkLevel > maxLevel)
                return maxLevel;
            else return checkLevel;
        }

        #region IAutomationObject Members

        public IAutomatedObject AutomatedObject
        {
            // No automated object is exposed, so callers always get null here.
            get { return null; }
        }

        /// <summary>
        /// Detach does nothing, and the references to the form, the settings and the descriptors
        /// stay held afterwards.
        /// </summary>
        public void Detach()
        {
        }

        #endregion
    }
}
