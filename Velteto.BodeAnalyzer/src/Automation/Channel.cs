/*
 * Gives COM clients per-channel receiver settings, namely AC/DC coupling, external probe and
 * 50-ohm termination, for one of two channels of a device setup. Each accessor first runs a check
 * that throws if the setup has been detached. The check then passes the accessor's MethodBase to
 * the current test's IsPropertyAccessible, which can use the AccessForbidden attributes declared
 * here. The channel number then selects between the CH1 and CH2 members of the setup. Setting the
 * probe adds rules that block changes while channel 1 is switched to the source voltage, or during
 * a sweep impedance measurement.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Device;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D971E1B1-5A8C-4DC0-8EF7-CCAA3F0083F2")]
    public class Channel : AutoBase, IAutoChannel
    {
        /// <summary>
        /// The shared device setup that every accessor reads and writes; CheckExistance guards
        /// against it being null.
        /// </summary>
        IDeviceSetup mSettingsManager = null;
        /// <summary>
        /// Only 1 and 2 are handled. Any other number makes each getter and setter throw "Wrong
        /// Channel number." after the access checks.
        /// </summary>
        int mChannelNumber;

        public Channel(IDeviceSetup manager, int channelNumber)
        {
            mSettingsManager = manager;
            mChannelNumber = channelNumber;
        }

        /// <summary>
        /// Internal function and forbidden for sweep, single-frequency and sweep continuous impedance tests.
        /// </summary>
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.SingleFrequency.SingleFreqTest), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        public CouplingSwitch ACDCCoupling
        {
            get
            {
                // GetCurrentMethod here yields the getter accessor, which is the member handed to
                // the test's accessibility check.
                CheckACDCoupling(MethodBase.GetCurrentMethod(), false);
                switch (mChannelNumber)
                {
                    case 1:
                        return this.mSettingsManager.CouplingSwitchCH1;
                    case 2:
                        return this.mSettingsManager.CouplingSwitchCH2;
                    default:
                        Exception e = new Exception("Wrong Channel number.");
                        throw e;
                }
            }
            set
            {
                // Passes true for checkSpecialCases, but CheckACDCoupling does not read that
                // argument.
                CheckACDCoupling(MethodBase.GetCurrentMethod(), true);
                switch (mChannelNumber)
                {
                    case 1:
                        this.mSettingsManager.CouplingSwitchCH1 = value;
                        break;
                    case 2:
                        this.mSettingsManager.CouplingSwitchCH2 = value;
                        break;
                    default:
                        Exception e = new Exception("Wrong Channel number.");
                        throw e;
                }
            }
        }

        /// <summary>
        /// Internal function and forbidden for sweep, single-frequency and sweep impedance tests.
        /// </summary>
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        public ExternalProbe Probe
        {
            get
            {
                // The getter skips the special-case probe rules and only checks existence and
                // accessibility.
                CheckExternalProbe(MethodBase.GetCurrentMethod(), false);
                switch (mChannelNumber)
                {
                    case 1:
                        return this.mSettingsManager.ProbeCH1;
                    case 2:
                        return this.mSettingsManager.ProbeCH2;
                    default:
                        Exception e = new Exception("Wrong Channel number.");
                        throw e;
                }
            }
            set
            {
                // Setting runs the special-case rules in CheckExternalProbe, so a write can fail
                // even where a read succeeds.
                CheckExternalProbe(MethodBase.GetCurrentMethod(), true);
                switch (mChannelNumber)
                {
                    case 1:
                        this.mSettingsManager.ProbeCH1 = value;
                        break;
                    case 2:
                        this.mSettingsManager.ProbeCH2 = value;
                        break;
                    default:
                        Exception e = new Exception("Wrong Channel number.");
                        throw e;
                }
            }
        }

        /// <summary>
        /// Forbidden for sweep adapters test.
        /// </summary>
        [AccessForbidden(typeof(Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest), AccessForbiddenAttribute.ForbiddenFor.BodeSweepTest)]
        public bool Termination50Ohm
        {
            get
            {
                CheckTermination50Ohm(MethodBase.GetCurrentMethod(), false);
                switch (mChannelNumber)
                {
                    case 1:
                        // Reports true only for the 50-ohm position; any other switch position
                        // reads as false.
                        return this.mSettingsManager.ImpedanceSwitchCH1 == ImpedanceSwitch.Ohm50;
                    case 2:
                        return this.mSettingsManager.ImpedanceSwitchCH2 == ImpedanceSwitch.Ohm50;
                    default:
                        Exception e = new Exception("Wrong Channel number.");
                        throw e;
                }
            }
            set
            {
                // Both accessors pass false, and CheckTermination50Ohm ignores the flag in any
                // case.
                CheckTermination50Ohm(MethodBase.GetCurrentMethod(), false);
                switch (mChannelNumber)
                {
                    case 1:
                        // true selects 50 ohm and false selects 1 megohm, so setting false always
                        // results in the 1-megohm position.
                        this.mSettingsManager.ImpedanceSwitchCH1 = value ? ImpedanceSwitch.Ohm50 : ImpedanceSwitch.Meg1;
                        break;
                    case 2:
                        this.mSettingsManager.ImpedanceSwitchCH2 = value ? ImpedanceSwitch.Ohm50 : ImpedanceSwitch.Meg1;
                        break;
                    default:
                        Exception e = new Exception("Wrong Channel number.");
                        throw e;
                }
            }
        }
        
        private void CheckTermination50Ohm(MethodBase property, bool checkSpecialCases = false)
        {
            CheckExistance(mSettingsManager);
            // The accessor's MethodBase and true are passed to the current test. What the test
            // does with them, including whether it throws, is decided there.
            mSettingsManager.Test.IsPropertyAccessible(property, true);            
        }

        private void CheckExternalProbe(MethodBase property, bool checkSpecialCases = false)
        {
            CheckExistance(mSettingsManager);
            mSettingsManager.Test.IsPropertyAccessible(property, true);
            // These rules apply only when the probe setter calls with true.
            if (checkSpecialCases)
            {
                // In a single-frequency test, channel 1 cannot change its probe factor while its
                // receiver switch is set to SourceVoltage; channel 2 is not affected.
                if (mSettingsManager.Test is BodeAnalyzer.Measurement.SingleFrequency.SingleFreqTest && mChannelNumber == 1 && mSettingsManager.SwitchCH1 == ReceiverSwitch1.SourceVoltage)
                {
                    throw new Exception("Cannot change probe factor for channel " + mChannelNumber + " because the receiver input switch is switched to " + mSettingsManager.SwitchCH1.ToString());
                }
                else if (mSettingsManager.Test is BodeAnalyzer.Measurement.Sweep.SweepTest)
                {
                    // Any sweep test in impedance mode rejects the change for both channels. The
                    // settings manager is reached through an as-cast to BodeDeviceSettingsManager.
                    if ((mSettingsManager as BodeDeviceSettingsManager).IsImpedance)
                    {
                        throw new Exception("Cannot change probe factor for channel " + mChannelNumber + " in sweep impedance measurement");
                    }
                    else if ((mSettingsManager as BodeDeviceSettingsManager).IsGain && mChannelNumber == 1 && mSettingsManager.SwitchCH1 == ReceiverSwitch1.SourceVoltage)
                    {
                        throw new Exception("Cannot change probe factor for channel " + mChannelNumber + " because the receiver input switch is switched to " + mSettingsManager.SwitchCH1.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as CheckTermination50Ohm; checkSpecialCases has no effect here.
        /// </summary>
        private void CheckACDCoupling(MethodBase property, bool checkSpecialCases = false)
        {
            CheckExistance(mSettingsManager);
            mSettingsManager.Test.IsPropertyAccessible(property, true);
        }
    }
}
