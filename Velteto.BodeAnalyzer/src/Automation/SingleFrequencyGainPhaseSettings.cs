/*
 * Exposes the source frequency of a single-frequency gain-phase test to COM automation. The
 * constructor accepts any BaseTestForm but acts only on a formSingleFrequency. It takes that
 * test's settings object and looks up the descriptor of its SourceFrequency property once.
 * SourceFrequency then reads and writes the value through that descriptor rather than through a
 * typed property. Writes therefore go through the descriptor's TypeConverter before SetValue
 * stores them.
 */
using System;
using System.ComponentModel;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.ModulationDepth;
using Velteto.BodeAnalyzer.Measurement.DutyCycle;
using Velteto.BodeAnalyzer.Measurement.InputImpedanceAnalysis;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement.AudioCorrelator;
using Velteto.BodeAnalyzer.Measurement.LFCorrelator;


namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// SingleFrequencyGainPhase automation settings class which implements all automation functions for
    /// the Gain-Phase (Single Frequency) Measurement.
    /// </summary>
    /// 
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    [Guid("8C8B1EDF-9069-4398-899B-4EC2DC17BB7D")]
    public class SingleFrequencyGainPhaseSettings : AutoBase, IAutoSingleFreqGainPhaseSetting, IAutomationObject
    {
        /// <summary>
        /// Stays null when the form is not a formSingleFrequency or when its test's settings are
        /// not a SingleFreqTest.TestSettings; CheckExistance receives it on every access.
        /// </summary>
        SingleFreqTest.TestSettings mSettings;

        public SingleFrequencyGainPhaseSettings(BaseTestForm baseForm)
        {
            if (baseForm is formSingleFrequency)
            {
                mSettings = baseForm.Test.Settings as SingleFreqTest.TestSettings;

                // if settings have not been initialized, we have to get the variables needed like this
                if (mSettings != null)
                {
                    // Get Source Freq Property
                    PropertyDescriptorCollection props = mSettings.GetProperties();
                    // Scans the settings' property collection by name and stops at the first
                    // match; if no property is named SourceFrequency, mSourceFreqPropDescriptor
                    // stays null.
                    foreach (PropertyDescriptor propDesc in props)
                    {
                        if (propDesc.Name == "SourceFrequency")
                        {
                            mSourceFreqPropDescriptor = propDesc;
                            break;
                        }
                    }
                }
            }
        }

        private System.ComponentModel.PropertyDescriptor mSourceFreqPropDescriptor;

        public double SourceFrequency
        {
            get
            {
                CheckExistance(mSettings);
                // The unboxing cast needs the stored value to be a boxed double.
                return (double)mSourceFreqPropDescriptor.GetValue(mSettings);
            }
            set
            {
                CheckExistance(mSettings);
                TypeDescriptorContext context = new TypeDescriptorContext(mSourceFreqPropDescriptor);
                try
                {
                    // The double is turned into text and parsed back by the property's own
                    // converter, with a context built from the descriptor, so the value takes the
                    // same conversion path as text typed into a property grid.
                    object obj = mSourceFreqPropDescriptor.Converter.ConvertFromString(context, value.ToString());
                    mSourceFreqPropDescriptor.SetValue(mSettings, obj);
                }
                catch (FormatException e)
                {
                    throw e;
                }
            }
        }

        public new IAutomatedObject AutomatedObject
        {
            get { return null; } // return null since it is not exposed to scripting through VeltetoLab.CTS
        }

        public void Detach()
        {
        }
    }

}
