/*
 * Builds and maintains one DeviceConfiguration command from a measurement setup and calibration
 * data. InitCommandSetup fills the command from the setup: source enables, DDS frequency words,
 * input switches, receiver ranges through SetRangeCH1 and SetRangeCH2, and generator attenuators
 * and DDS levels from calibration helpers. ReInitCommandSetupLevel recalculates only the generator
 * attenuator bits and DDS levels, working out the attenuator step itself. The setup and
 * calibration objects are read on each call, not only in the constructor.
 */
using System;



using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.CommonDefs;

using Velteto.BodeAnalyzer.Calibration;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    public class DeviceCommandSetup
    {
        /// <summary>
        /// Created once in the constructor and never replaced; Command returns this same instance,
        /// so callers change the live command.
        /// </summary>
        private DeviceConfiguration mCommand;
        private DeviceSetup mMeasurementSetup;
        private CalibrationData mCalData;

        public DeviceCommandSetup(DeviceSetup setup, CalibrationData calData)
        {
            mCommand = new DeviceConfiguration();

            mMeasurementSetup = setup;
            mCalData = calData;
        }

        /// <summary>
        /// Delegates to DeviceConfiguration.CopyValues on the held instance, so references already
        /// taken from Command remain valid.
        /// </summary>
        public void CopyValues(DeviceCommandSetup sourceSetup)
        {
            mCommand.CopyValues(sourceSetup.Command);
        }

        public DeviceConfiguration Command
        {
            get
            {
                return mCommand;
            }
        }

        public UInt16 CommandNumber
        {
            get
            {
                return mCommand.CommandNumber;
            }
            set
            {
                mCommand.CommandNumber = value;
            }
        }

        // reinitializes Source attenuators and levels

        public void ReInitCommandSetupLevel()
        {
            ReInitCommandSetupLevel(mCommand.Source1On);
        }

        /// <summary>
        /// The argument overwrites Source1On before the levels are worked out; Source2On is left as
        /// it is.
        /// </summary>
        public void ReInitCommandSetupLevel(bool source1On)
        {
            mCommand.Source1On = source1On;
            
            int sourceAttnLevel;

            double levelDBm = mMeasurementSetup.LeveldBm;

            // Counts 5 dB attenuator steps from the average DDS power minus the requested level.
            // Example: powers 10 and 6 average 8, level -12 gives 20/5 = 4 steps. Math.Round uses
            // banker's rounding by default, so 2.5 becomes 2.
            sourceAttnLevel = Convert.ToInt32(Math.Round((((mCalData.DDS1Power + mCalData.DDS2Power) / 2d - levelDBm) / 5d), 0));

            // Clamped to 0..7 so the value splits into the three attenuator bits below.
            if (sourceAttnLevel < 0) sourceAttnLevel = 0;
            if (sourceAttnLevel > 7) sourceAttnLevel = 7;

            double sourceAttValueDB = 0;

            // The step count is split like a binary number: 4 selects 20 dB, 2 selects 10 dB, 1
            // selects 5 dB. Example: 7 sets all three; 5 sets 20 dB and 5 dB. The calibrated
            // attenuation values, not the nominal ones, are summed.
            mCommand.G20dbGen = sourceAttnLevel > 3;

            if (mCommand.G20dbGen)
            {
                sourceAttnLevel -= 4;
                sourceAttValueDB += mCalData.SourceAttn20dB;
            }

            mCommand.G10dbGen = sourceAttnLevel > 1;
            if (mCommand.G10dbGen)
            {
                sourceAttnLevel -= 2;
                sourceAttValueDB += mCalData.SourceAttn10dB;
            }

            mCommand.G5dbGen = sourceAttnLevel > 0;

            if (mCommand.G5dbGen)
            {
                sourceAttValueDB += mCalData.SourceAttn5dB;
            }

            // Scales reference plus UsNom by the amplitude ratio of (level + attenuation - DDS
            // power) dB, then subtracts the reference. When level plus attenuation equals
            // DDS1Power the ratio is 1 and the result is UsNom; each extra 20 dB multiplies the
            // scaled term by 10.
            double voltageDDS1 = (mCalData.DDS1ReferenceVoltage + MidLayerCommonDefs.UsNom) * Math.Pow(10, (levelDBm + sourceAttValueDB - mCalData.DDS1Power) / 20.0) - mCalData.DDS1ReferenceVoltage;

            // Limits the voltage to 0..UsMax.
            if (voltageDDS1 < 0)
                voltageDDS1 = 0;
            else if (voltageDDS1 > MidLayerCommonDefs.UsMax) 
                voltageDDS1 = MidLayerCommonDefs.UsMax;

            mCommand.SignalLevelDDS1 = voltageDDS1;

            double voltageDDS2 = (mCalData.DDS2ReferenceVoltage + MidLayerCommonDefs.UsNom) * Math.Pow(10, (levelDBm + sourceAttValueDB - mCalData.DDS2Power) / 20.0) - mCalData.DDS2ReferenceVoltage;

            if (voltageDDS2 < 0)
                voltageDDS2 = 0;
            else if (voltageDDS2 > MidLayerCommonDefs.UsMax) 
                voltageDDS2 = MidLayerCommonDefs.UsMax;

            mCommand.SignalLevelDDS2 = voltageDDS2;

            // Disabled sources are forced to zero after the calculation, overriding the computed
            // levels.
            if (!mCommand.Source1On) mCommand.SignalLevelDDS1 = 0;
            if (!mCommand.Source2On) mCommand.SignalLevelDDS2 = 0;
        }

        /// <summary>
        /// Resets phase shift, immediate sending and all calibration switches before applying the
        /// setup.
        /// </summary>
        public void InitCommandSetup()
        {
            mCommand.PhaseShift = 0;

            mCommand.SendImmediate = false;

            mCommand.Source1On = mMeasurementSetup.Source1On;
            mCommand.Source2On = mMeasurementSetup.Source2On;

            mCommand.FrequencyDDS1word = mCalData.GetDDSWord(mMeasurementSetup.Source1Frequency);
            mCommand.FrequencyDDS2word = mCalData.GetDDSWord(mMeasurementSetup.Source2Frequency);

            mCommand.Cal50 = false;
            mCommand.CalOpen = false;
            mCommand.CalShort = false;
            mCommand.CommonIn = false;
            mCommand.DCal = false;

            mCommand.Ch150 = (mMeasurementSetup.ImpedanceSwitchCH1 == ImpedanceSwitch.Ohm50);

            mCommand.Ch1DC = mMeasurementSetup.CouplingSwitchCH1==CouplingSwitch.DC;
            mCommand.Ch1On = (mMeasurementSetup.SwitchCH1 == ReceiverSwitch1.CH1);
            // The impedance bridge is selected whenever the channel input switch is not on the
            // channel.
            mCommand.ImpedanceBridgeCh1 = !mCommand.Ch1On;
            mCommand.Ch250 = (mMeasurementSetup.ImpedanceSwitchCH2 == ImpedanceSwitch.Ohm50);
            mCommand.Ch2DC = (mMeasurementSetup.CouplingSwitchCH2 == CouplingSwitch.DC);
            mCommand.Ch2On = (mMeasurementSetup.SwitchCH2 == ReceiverSwitch2.CH2);
            mCommand.ImpedanceBridgeCh2 = !mCommand.Ch2On;

            mCommand.MeasureDetectorSignals = false;

            SetRangeCH1(mMeasurementSetup.AttenuatorCH1);
            SetRangeCH2(mMeasurementSetup.AttenuatorCH2);

            double levelDBm = mMeasurementSetup.LeveldBm;

            // Here the attenuator bits and DDS levels come from CalibrationData helpers, unlike
            // the local calculation in ReInitCommandSetupLevel.
            mCommand.G20dbGen = mCalData.G20dbGen(levelDBm);
            mCommand.G10dbGen = mCalData.G10dbGen(levelDBm);
            mCommand.G5dbGen = mCalData.G5dbGen(levelDBm);

            mCommand.SignalLevelDDS1 = mCalData.CalculateDDSValue(1, levelDBm);
            mCommand.SignalLevelDDS2 = mCalData.CalculateDDSValue(2, levelDBm);

            if (!mCommand.Source1On) mCommand.SignalLevelDDS1 = 0;
            if (!mCommand.Source2On) mCommand.SignalLevelDDS2 = 0;
        }

        /// <summary>
        /// Ch1Att is set for 30 and 40 dB, G1Ch1 for 20 and 40 dB, G2Ch1 for every range except 0
        /// dB. Any other value leaves all three bits unchanged.
        /// </summary>
        public void SetRangeCH1(Attenuator attn)
        {
            switch (attn)
            {
                case Attenuator.dB0:
                    mCommand.Ch1Att = false;
                    mCommand.G1Ch1 = false;
                    mCommand.G2Ch1 = false;
                    break;
                case Attenuator.dB10:
                    mCommand.Ch1Att = false;
                    mCommand.G1Ch1 = false;
                    mCommand.G2Ch1 = true;
                    break;
                case Attenuator.dB20:
                    mCommand.Ch1Att = false;
                    mCommand.G1Ch1 = true;
                    mCommand.G2Ch1 = true;
                    break;
                case Attenuator.dB30:
                    mCommand.Ch1Att = true;
                    mCommand.G1Ch1 = false;
                    mCommand.G2Ch1 = true;
                    break;
                case Attenuator.dB40:
                    mCommand.Ch1Att = true;
                    mCommand.G1Ch1 = true;
                    mCommand.G2Ch1 = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same mapping as SetRangeCH1, applied to the channel 2 bits.
        /// </summary>
        public void SetRangeCH2(Attenuator attn)
        {
            switch (attn)
            {
                case Attenuator.dB0:
                    mCommand.Ch2Att = false;
                    mCommand.G1Ch2 = false;
                    mCommand.G2Ch2 = false;
                    break;
                case Attenuator.dB10:
                    mCommand.Ch2Att = false;
                    mCommand.G1Ch2 = false;
                    mCommand.G2Ch2 = true;
                    break;
                case Attenuator.dB20:
                    mCommand.Ch2Att = false;
                    mCommand.G1Ch2 = true;
                    mCommand.G2Ch2 = true;
                    break;
                case Attenuator.dB30:
                    mCommand.Ch2Att = true;
                    mCommand.G1Ch2 = false;
                    mCommand.G2Ch2 = true;
                    break;
                case Attenuator.dB40:
                    mCommand.Ch2Att = true;
                    mCommand.G1Ch2 = true;
                    mCommand.G2Ch2 = true;
                    break;
                default:
                    break;
            }
        }
    }
}
