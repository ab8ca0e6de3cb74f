/*
 * Exposes the source frequency and reference resistance of an impedance test's settings to COM
 * automation clients. The constructor finds the two settings properties by name among the settings
 * object's property descriptors. The accessors read and write only through those descriptors,
 * never through typed members of the settings class. A value is stored by formatting the double as
 * text and converting it back with the property's own TypeConverter before SetValue.
 */
using System;
using System.Windows.Forms;

using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using TestSettings = Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest.TestSettings;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.Automation;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach members only through the implemented
    /// interfaces, and the fixed GUID gives the class a stable CLSID.
    /// </summary>
    [Guid("5887F770-E595-4168-8017-DA8D4B5DFAFA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SingleFrequencyImpedanceSettings : AutoBase, IAutoSingleFreqImpedanceSetting, IAutomationObject
    {
        /// <summary>
        /// Stays null when the form is not a formImpedance or when its test settings are not a
        /// TestSettings; every accessor hands it to CheckExistance before using a descriptor.
        /// </summary>
        private TestSettings mSettings;
        /// <summary>
        /// Found by the name "SourceFrequency"; it stays null if the settings expose no property of
        /// that name.
        /// </summary>
        private PropertyDescriptor mSourceFreqPropDescriptor;
        private PropertyDescriptor mReferenceResistancePropDescriptor;

        public SingleFrequencyImpedanceSettings(BaseTestForm baseForm)
        {
            // Only impedance forms carry settings these properties apply to; for any other form
            // every field keeps its default null.
            if (baseForm is formImpedance)
            {
                mSettings = baseForm.Test.Settings as TestSettings;
                if (mSettings != null)
                {
                    // Both searches walk the same descriptor collection and stop at the first name
                    // match, so a duplicate name resolves to the earlier descriptor.
                    PropertyDescriptorCollection properties = mSettings.GetProperties();
                    // Get source frequency
                    foreach (PropertyDescriptor p in properties)
                    {
                        if (p.Name == "SourceFrequency")
                        {
                            mSourceFreqPropDescriptor = p;
                            break;
                        }
                    }
                    foreach (PropertyDescriptor p in properties)
                    {
                        if (p.Name == "ReferenceResistance")
                        {
                            mReferenceResistancePropDescriptor = p;
                            break;
                        }
                    }
                    if (mSourceFreqPropDescriptor == null)
                    {
                        return;
                    }
                    if (mReferenceResistancePropDescriptor == null)
                    {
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
                // The unboxing cast requires the property value to be a boxed double; any other
                // type throws InvalidCastException.
                return (double)mSourceFreqPropDescriptor.GetValue(mSettings);
            }
            set
            {
                CheckExistance(mSettings);
                TypeConverter propTypeCvt = mSourceFreqPropDescriptor.Converter;

                TypeDescriptorContext context = null;
                // The context names this descriptor, so a converter that inspects its context can
                // tell which property it is converting for.
                context = new TypeDescriptorContext(mSourceFreqPropDescriptor);

                try
                {
                    // The double goes through text and back so that it passes through the same
                    // converter the property declares, not a direct assignment.
                    object convertedValue = propTypeCvt.ConvertFromString(context, value.ToString());
                    mSourceFreqPropDescriptor.SetValue(mSettings, convertedValue);
                }
                catch (FormatException ex)
                {
                    // A FormatException from the converter reaches the automation caller; other
                    // exceptions from the converter or SetValue are not caught here either.
                    throw ex;
                }
            }
        }

        public double ReferenceResistance
        {
            get
            {
                CheckExistance(mSettings);
                return (double)mReferenceResistancePropDescriptor.GetValue(mSettings);
            }
            set
            {
                CheckExistance(mSettings);
                // Same pattern as SourceFrequency, applied to the ReferenceResistance descriptor.
                TypeConverter propTypeCvt = mReferenceResistancePropDescriptor.Converter;

                TypeDescriptorContext context = null;
                context = new TypeDescriptorContext(mReferenceResistancePropDescriptor);

                try
                {
                    object convertedValue = propTypeCvt.ConvertFromString(context, value.ToString());
                    mReferenceResistancePropDescriptor.SetValue(mSettings, convertedValue);
                }
                catch (FormatException ex)
                {
                    throw ex;
                }
            }
        }

        #region IAutomationObject Implementation

        /// <summary>
        /// Always returns null; this settings object has no automated object behind it.
        /// </summary>
        public IAutomatedObject AutomatedObject
        {
            get 
            {
                return null;
            }
        }

        public void Detach()
        {           
        }

        #endregion


    }
}
