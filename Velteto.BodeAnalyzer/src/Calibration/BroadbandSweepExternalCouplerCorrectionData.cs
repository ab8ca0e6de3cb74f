/*
 * Holds correction data for broadband sweeps through an external coupler; it keeps the base
 * frequency range setup and changes only the reported type name.
 */
using Velteto.BFC;

using System.Xml.Serialization;

using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Properties;
using System.Security.Permissions;
using BodeFileConverter;

namespace Velteto.BodeAnalyzer.Calibration
{
    public class BroadbandSweepExternalCouplerCorrectionData : BroadbandCorrectionData, ICustomXMLSerializable
    {
        public BroadbandSweepExternalCouplerCorrectionData(double fmin, double fmax)
            : base(fmin, fmax)
        {
        }

        /// <summary>
        /// Reports the probe calibration type name constant rather than one of its own.
        /// </summary>
        protected override void InitCalibrationTypeName()
        {
            mCalibrationTypeName = Constants.xmlProbeCalibrationData;
        }
    }
}
