/*
 * Exposes the device's two receiver channels to automation clients as COM-visible objects. Each
 * Receiver holds the shared IDeviceSetup and a channel number. It maps its Attenuator and Input
 * properties onto that channel's attenuator and switch fields in the setup. Before any Input
 * access, CheckInput asks the active test whether the accessor is allowed. On writes, CheckInput
 * also rejects switch changes that the current measurement mode forbids. ReceiverCollection builds
 * receivers for channels 1 and 2 at construction and indexes them starting from 1.
 */
using System;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using System.Reflection;
using Velteto.BodeAnalyzer.Measurement.SweepImpAdapters;

namespace Velteto.BodeAnalyzer.Automation
{
	[System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.Guid("AE6AB158-4055-4278-B3E2-59F4B565F0E4")]
	public class Receiver : AutoBase, IAutoReceiver
	{
		private IDeviceSetup mSettingsManager;
		/// <summary>
		/// Selects which setup fields this receiver reads and writes. Only 1 and 2 are handled, and
		/// any other value makes every property access throw.
		/// </summary>
		private int mChannelNumber;

		public Receiver(IDeviceSetup manager, int channelNumber)
		{
			mSettingsManager = manager;
			mChannelNumber = channelNumber;
		}

		/// <summary>
		/// Reads and writes the matching channel's attenuator directly on the shared setup, so
		/// other objects holding the same setup see the change.
		/// </summary>
		public Attenuator Attenuator
		{
			get 
			{
				CheckExistance(mSettingsManager);
				switch (mChannelNumber)
				{
					case 1:
						return mSettingsManager.AttenuatorCH1;						
					case 2:
						return mSettingsManager.AttenuatorCH2;						
					default:
						throw new Exception("Wrong Receiver number.");
				}
			}
			set
			{
                CheckExistance(mSettingsManager);
				switch (mChannelNumber)
				{
					case 1:
						mSettingsManager.AttenuatorCH1 = value;
						break;
					case 2:
						mSettingsManager.AttenuatorCH2 = value;
						break;
					default:
						throw new Exception("Wrong Receiver number.");
				}
			}
		}

        [AccessForbidden(typeof(ImpedanceTest))]
        [AccessForbidden(typeof(SweepImpAdaptersTest))]
        [AccessForbidden(typeof(SweepTestExternalCoupler))]
		public ReceiverInput Input
		{
			get 
			{
                CheckInput(MethodBase.GetCurrentMethod());

				switch (mChannelNumber)
				{
					case 1:
                        // Channel 1 reports Source only when its switch is at SourceVoltage. Every
                        // other switch position is reported as Channel.
                        if (mSettingsManager.SwitchCH1 == ReceiverSwitch1.SourceVoltage)
                            return ReceiverInput.Source;
                        return ReceiverInput.Channel;
					case 2:
                        // For channel 2 the source position is OutputVoltage.
                        if (mSettingsManager.SwitchCH2 == ReceiverSwitch2.OutputVoltage)
                            return ReceiverInput.Source;
                        return ReceiverInput.Channel;
					default:
						throw new Exception("Wrong Receiver number.");
				}
			}
			set
			{
                // Passing true makes CheckInput enforce the mode-specific restrictions before the
                // switch is written.
                CheckInput(MethodBase.GetCurrentMethod(), true);

				switch (mChannelNumber)
				{
					case 1:
                        mSettingsManager.SwitchCH1 = value == ReceiverInput.Source ? ReceiverSwitch1.SourceVoltage : ReceiverSwitch1.CH1;
						break;
					case 2:
                        mSettingsManager.SwitchCH2 = value == ReceiverInput.Source ? ReceiverSwitch2.OutputVoltage : ReceiverSwitch2.CH2;
						break;
					default:
						throw new Exception("Wrong Receiver number.");
				}
			}
		}

        private void CheckInput(MethodBase property, bool checkSpecialCases = false)
        {
            CheckExistance(mSettingsManager);
            // Hands the calling accessor to the active test, which decides whether it may be used.
            mSettingsManager.Test.IsPropertyAccessible(property, true);
            if (checkSpecialCases)
			{
                // In single-frequency tests, only channel 1's input switch may be changed.
                if (mSettingsManager.Test is SingleFreqTest && mChannelNumber == 2)
                    throw new Exception("Cannot change receiver input switch for channel " + mChannelNumber + " in single gain mode");
                if (mSettingsManager.Test is SweepTest)
                {
                    // This cast assumes the setup is a BodeDeviceSettingsManager whenever a sweep
                    // test is active. Impedance sweeps block both channels, while gain sweeps
                    // block only channel 2.
                    if ((mSettingsManager as BodeDeviceSettingsManager).IsImpedance)
                        throw new Exception("Cannot change receiver input switch for channel " + mChannelNumber + " in sweep impedance measurement");
                    if ((mSettingsManager as BodeDeviceSettingsManager).IsGain && mChannelNumber == 2)
                        throw new Exception("Cannot change receiver input switch for channel " + mChannelNumber + " in sweep gain mode");
                }
			}
        }
	}

	/// <summary>
	///		Container class for IAutoReceivers settings.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.Runtime.InteropServices.Guid("827737E0-11BD-4f50-A7B8-F433A6DB3DFE")]
	public class ReceiverCollection : AutoCollectionBase, IAutoReceivers
	{
		public ReceiverCollection(IDeviceSetup manager) : base()
		{
			// Channel numbers follow list order, so the receiver at position 0 is channel 1.
			List.Add(new Receiver(manager, 1));
			List.Add(new Receiver(manager, 2));
		}

		/// <summary>
		///     Gets the receiver for a certain channel.
		/// </summary>
		public IAutoReceiver this[int Index]
		{
			get
			{
				// The index is 1-based, so Index 1 returns the channel 1 receiver stored at
				// position 0. Index 0 or 3 falls outside the list.
				return (IAutoReceiver)List[Index-1];
			}
		}

		/// <summary>
		///     Gets the position of a certain object within the Receivers array
		/// </summary>
		public new int IndexOf(object item)
		{
			// Converts to 1-based positions to match the indexer, so an item not in the list
			// yields 0 instead of -1.
			return List.IndexOf(item)+1;
		}

		/// <summary>
		///     Checks whether a certain object is contained in the Receivers array or not
		/// </summary>
		public new bool Contains(object item)
		{
			return List.Contains(item);
		}
	}
}
