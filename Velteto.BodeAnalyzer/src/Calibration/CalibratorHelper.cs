/*
 * Classifies CalibratorCalType values for the calibrator and works out how long StartCalibration
 * waits for a run. The predicates group types into broadband, internal gain, internal impedance
 * and the 1k, 2k and 6k Z-frequency families. StartCalibration, ThreadWork and WorkCalibration use
 * them to choose the device setup, result storage and Z-frequency. getSweepMeasType maps external
 * and broadband impedance types to a sweep measurement type. CalcCalibrationTimeout reads mType
 * and mInternal, so it must run after StartCalibration has set them.
 */
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Calibration
{
    public partial class Calibrator
    {
        /// <summary>
        /// Wait limits in milliseconds for StartCalibration: one for a single point, per-point
        /// allowances for low, mixed and high frequency lists, and a fixed limit for very low
        /// single points and internal runs.
        /// </summary>
        private static int TimeoutExtension = 5000;
        private static int TimeoutExtensionAverageLowFreq = 6000;
        private static int TimeoutExtensionAverageLowToHighFreq = 5000;
        private static int TimeoutExtensionAverageHighFreq = 4500;
        private static int TimeoutExtensionMax = 30000;

        /// <summary>
        /// Returns false for the ten Broadband types listed and true for every other type,
        /// including the Internal and External ones.
        /// </summary>
        private bool IsNoBroadbandCorrection(CalibratorCalType type)
        {
            switch (type)
            {
                case CalibratorCalType.BroadbandGain:
                case CalibratorCalType.BroadbandImpedanceLoad:
                case CalibratorCalType.BroadbandImpedanceOpen:
                case CalibratorCalType.BroadbandImpedanceShort:
                case CalibratorCalType.BroadbandExternalCouplerImpedanceLoad:
                case CalibratorCalType.BroadbandExternalCouplerImpedanceOpen:
                case CalibratorCalType.BroadbandExternalCouplerImpedanceShort:
                case CalibratorCalType.BroadbandImpAdapterImpedanceLoad:
                case CalibratorCalType.BroadbandImpAdapterImpedanceShort:
                case CalibratorCalType.BroadbandImpAdapterImpedanceOpen:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True for any internal gain or internal impedance type; the Z-frequency checks add no
        /// further types because each lists only internal ones.
        /// </summary>
        private bool IsInternal(CalibratorCalType type)
        {
            return IsInternalGain(type)
                || IsInternalImpedance(type)
                || IsInternal1kZF(type)
                || IsInternal2kZF(type)
                || IsInternal6kZF(type);
        }

        private bool IsInternalGain(CalibratorCalType type)
        {
            return ((type == CalibratorCalType.InternalGainZF2k)   ||
                    type == CalibratorCalType.InternalGainZF1k ||
                     (type == CalibratorCalType.InternalGainZF6k));
        }


        private bool IsInternalImpedance(CalibratorCalType type)
        {
            return type == CalibratorCalType.InternalImpedanceLoadZF2k
                    || (type == CalibratorCalType.InternalImpedanceLoadZF6k)
                        || (type == CalibratorCalType.InternalImpedanceOpenZF2k)
                           || (type == CalibratorCalType.InternalImpedanceOpenZF1k)
                            || (type == CalibratorCalType.InternalImpedanceOpenZF6k)
                                || (type == CalibratorCalType.InternalImpedanceShortZF2k)
                                  || (type == CalibratorCalType.InternalImpedanceShortZF1k)
                                   || (type == CalibratorCalType.InternalImpedanceShortZF6k)
                                        || (type == CalibratorCalType.InternalImpedanceLoadZF1k);
        }

        private bool IsInternal1kZF(CalibratorCalType type)
        {
            switch (type)
            {
                case CalibratorCalType.InternalGainZF1k:
                case CalibratorCalType.InternalImpedanceShortZF1k:
                case CalibratorCalType.InternalImpedanceOpenZF1k:
                case CalibratorCalType.InternalImpedanceLoadZF1k:
                    return true;
            }
            return false;
        }

        private bool IsInternal2kZF(CalibratorCalType type)
        {
            switch (type)
            {
                case CalibratorCalType.InternalGainZF2k:
                case CalibratorCalType.InternalImpedanceShortZF2k:
                case CalibratorCalType.InternalImpedanceOpenZF2k:
                case CalibratorCalType.InternalImpedanceLoadZF2k:
                    return true;
            }
            return false;
        }

        private bool IsInternal6kZF(CalibratorCalType type)
        {
            switch (type)
            {
                case CalibratorCalType.InternalGainZF6k:
                case CalibratorCalType.InternalImpedanceShortZF6k:
                case CalibratorCalType.InternalImpedanceOpenZF6k:
                case CalibratorCalType.InternalImpedanceLoadZF6k:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps mType to a sweep kind: external-coupler impedance types to SweepExternalCoupler,
        /// plain impedance types to Sweep and impedance-adapter types to SweepImpAdapters; gain and
        /// internal types give Undefined.
        /// </summary>
        private MeasurementType getSweepMeasType()
        {
            if (mType == CalibratorCalType.ExternalExternalCouplerImpedanceLoad ||
                mType == CalibratorCalType.ExternalExternalCouplerImpedanceShort ||
                mType == CalibratorCalType.ExternalExternalCouplerImpedanceOpen)
            {
                return MeasurementType.SweepExternalCoupler;
            }
            if (mType == CalibratorCalType.BroadbandExternalCouplerImpedanceLoad ||
                mType == CalibratorCalType.BroadbandExternalCouplerImpedanceShort ||
                mType == CalibratorCalType.BroadbandExternalCouplerImpedanceOpen)
            {
                return MeasurementType.SweepExternalCoupler;
            }
            if (mType == CalibratorCalType.ExternalImpedanceLoad ||
                mType == CalibratorCalType.ExternalImpedanceShort ||
                mType == CalibratorCalType.ExternalImpedanceOpen)
            {
                return MeasurementType.Sweep;
            }
            if (mType == CalibratorCalType.BroadbandImpedanceLoad ||
                mType == CalibratorCalType.BroadbandImpedanceShort ||
                mType == CalibratorCalType.BroadbandImpedanceOpen)
            {
                return MeasurementType.Sweep;
            }
            //with imp adapter
            if (mType == CalibratorCalType.ExternalImpAdapterImpedanceLoad ||
                mType == CalibratorCalType.ExternalImpAdapterImpedanceShort ||
                mType == CalibratorCalType.ExternalImpAdapterImpedanceOpen)
            {
                return MeasurementType.SweepImpAdapters;
            }
            if (mType == CalibratorCalType.BroadbandImpAdapterImpedanceLoad ||
                mType == CalibratorCalType.BroadbandImpAdapterImpedanceShort ||
                mType == CalibratorCalType.BroadbandImpAdapterImpedanceOpen)
            {
                return MeasurementType.SweepImpAdapters;
            }
            return MeasurementType.Undefined;
        }



        /// <summary>
        /// Chooses the wait in milliseconds. A single frequency gets 5000 ms, or 30000 ms below 10
        /// Hz. For longer lists an internal, non-broadband run gets a flat 30000 ms; otherwise the
        /// list is classed by its first and last entries and the per-point allowance is multiplied
        /// by the count. Example: 50 points from 1 Hz to 1 MHz fall in the mixed class and get 5000
        /// * 50 = 250000 ms. The list must not be empty.
        /// </summary>
        private double CalcCalibrationTimeout(double[] frequencies, CalibratorCalType type)
        {
            double timeout;
            if (frequencies.Length == 1)
            {
                timeout = Calibrator.TimeoutExtension;
                if (frequencies[0] < 10.0)
                    timeout = Calibrator.TimeoutExtensionMax;
            }
            else
            {
                if ((IsNoBroadbandCorrection(mType)) && (mInternal))
                {
                    timeout = Calibrator.TimeoutExtensionMax;
                }
                else
                {
                    // First entry at most 10 Hz and last at most 100 Hz: low class at 6000 ms per
                    // point.
                    if ((frequencies[0] <= 10.0) && (frequencies[frequencies.Length - 1] <= 100.0))
                    {
                        timeout = Calibrator.TimeoutExtensionAverageLowFreq * frequencies.Length;
                    }
                    else if (((frequencies[0] <= 10.0) && (frequencies[frequencies.Length - 1] > 100.0)) ||
                            ((frequencies[frequencies.Length - 1] <= 100.0) && (frequencies[0] > 100)))
                    {
                        // First at most 10 Hz with last above 100 Hz, or a falling list from above
                        // 100 Hz down to 100 Hz or less: 5000 ms per point.
                        timeout = Calibrator.TimeoutExtensionAverageLowToHighFreq * frequencies.Length;
                    }
                    else
                    {
                        // All remaining lists, such as 1 kHz to 10 MHz, get 4500 ms per point.
                        timeout = Calibrator.TimeoutExtensionAverageHighFreq * frequencies.Length;
                    }
                }
            }
            return timeout;
        }
    }
}
