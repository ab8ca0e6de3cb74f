using System;
using System.Xml;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
namespace Velteto.BodeAnalyzer.Measurement.Sweep
{
    /// <summary>Base Sweep Test Settings</summary>
    public abstract class BaseSweepModesTestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        /// <summary>Min Frequency</summary>
        internal double minFreq;
        /// <summary>Max Frequency</summary>
        internal double maxFreq;
        /// <summary>Min Span</summary>
        internal double minSpan;
        /// <summary>Max Span</summary>
        internal double maxSpan;

        /// <summary>Get Frequency</summary>
        /// <param name="ind">Index</param>
        public abstract double GetFrequency(int ind);

        /// <summary>Frequency Count</summary>
        public abstract int FrequencyCount { get; set; }

        /// <summary>Write to XML</summary>
        /// <param name="writer">XmlWriter</param>
        public abstract void WriteToXML(XmlWriter writer);

        /// <summary>Load from XML</summary>
        /// <param name="reader">XmlReader</param>
        public abstract void LoadFromXML(XmlReader reader);

        /// <summary>Write calibration to XML</summary>
        /// <param name="writer">XmlWriter</param>
        public abstract void WriteCalibrationToXML(XmlWriter writer, CalibrationType type);

        /// <summary>Load calibration from XML</summary>
        /// <param name="reader">XmlReader</param>
        public abstract void LoadCalibrationFromXML(XmlReader reader, CalibrationType type);

        /// <summary>Initializes a new instance of the BaseSweepModesTestSettings class.</summary>
        public BaseSweepModesTestSettings() : base(null, false, "Velteto.BodeAnalyzer.Measurement.Measurement") { }

        /// <summary>Initializes a new instance of the BaseSweepModesTestSettings class.</summary>
        /// <param name="test">Test</param>
        public BaseSweepModesTestSettings(ITest test)
            : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            // Limits come from the RangeAttribute on the StartFrequency and FrequencySpan
            // properties, so changing those attributes changes these bounds; a missing attribute
            // makes the cast fail with a NullReferenceException during construction.
            minFreq = (double)((GetProperties()["StartFrequency"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Minimum);
            maxFreq = (double)((GetProperties()["StartFrequency"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Maximum);
            // Span limits are taken separately from frequency limits, since the two properties can
            // declare different ranges.
            minSpan = (double)((GetProperties()["FrequencySpan"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Minimum);
            maxSpan = (double)((GetProperties()["FrequencySpan"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Maximum);
        }

        /// <summary>Update Properties Min and Max</summary>
        /// <param name="calData">Calibration Data</param>
        public virtual void UpdatePropertiesMinMax(CalibrationData calData)
        {
            // No behaviour is added here; derived settings override this to adjust limits after
            // calibration data changes.
            base.UpdatePropertiesMinMax(calData);
        }
    }
}
