/*
 * Stands for one signal source of the analyzer, identified by a channel number, within the
 * automation interface. Both of its properties are retired, so every get and set throws an
 * Exception whose message points the caller to where switching and frequency are now handled.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;
using System.Runtime.InteropServices;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("EDC3AC06-FAD3-4659-BF55-01F1235C2CEF")]
    public class Source : AutoBase, IAutoSource
    {
        private IDeviceSetup mSettingsManager;
        /// <summary>
        /// SourceCollection creates sources with channel numbers 1 and 2.
        /// </summary>
        private int mChannelNumber;

        public Source(IDeviceSetup manager, int channelNumber)
        {
            mSettingsManager = manager;
            mChannelNumber = channelNumber;
        }

        #region IAutoSource Members

        /// <summary>
        /// [Obsolete] only warns at compile time. The throw is what stops callers, including COM
        /// clients that never see the attribute.
        /// </summary>
        [Obsolete]
        public bool On
        {
            get
            {
                throw new Exception("This property is obsolete! The source will be switched on automatically when measurement starts.");
            }
            set
            {
                throw new Exception("This property is obsolete! The source will be switched on automatically when measurement starts.");
            }
        }

        [Obsolete]
        public double Frequency
        {
            get
            {
                throw new Exception("This property is obsolete! The frequency will be set using the corresponding settings 'FrequencySweepSettings' in case of frequency sweep measurements or 'SingleFrequencySettings' when single measurements will be performed.");
            }
            set
            {
                throw new Exception("This property is obsolete! The frequency will be set using the corresponding settings 'FrequencySweepSettings' in case of frequency sweeps or 'SingleFrequencySettings'.");
            }
        }

        #endregion
    }
}
