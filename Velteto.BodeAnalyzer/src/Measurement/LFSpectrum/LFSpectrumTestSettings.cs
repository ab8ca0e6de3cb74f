using System;
using System.Xml;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;

namespace Velteto.BodeAnalyzer.Measurement.LFSpectrum
{
    /// <summary>LF Spectrum Test Settings</summary>
    public abstract class LFSpectrumTestSettings : BaseTestSettings, ITestSettings, ICustomXMLSerializable, ICalibrationXMLSerializable
    {
        /// <summary>Min Frequency</summary>
        internal double minFreq;

        /// <summary>Max Frequency</summary>
        internal double maxFreq;

        /// <summary>Min Span</summary>
        internal double minSpan;

        /// <summary>Max Span</summary>
        internal double maxSpan;

        /// <summary>LF Stop Frequency</summary>
        internal double m_lfStopFrequency;

        /// <summary>Get Frequency</summary>
        /// <param name="ind">Index</param>
        /// <returns>double</returns>
        public abstract double GetFrequency(int ind);

        /// <summary>Frequency Count</summary>
        public abstract int FrequencyCount { get; set; }

        /// <summary>Write to XML</summary>
        /// <param name="writer">XmlWriter</param>
        public abstract void WriteToXML(XmlWriter writer);

        /// <summary>Load from XML</summary>
        /// <param name="reader">XmlReader</param>
        public abstract void LoadFromXML(XmlReader reader);

        /// <summary>Initializes a new instance of the LFSpectrumTestSettings class.</summary>
        public LFSpectrumTestSettings() : base(null, false, "Velteto.BodeAnalyzer.Measurement.Measurement") { }

        /// <summary>Initializes a new instance of the LFSpectrumTestSettings class.</summary>
        /// <param name="test">Test</param>
        public LFSpectrumTestSettings(ITest test)
            : base(test, false, "Velteto.BodeAnalyzer.Measurement.Measurement")
        {
            // Bounds are read from the RangeAttribute metadata of StartFrequency and
            // FrequencySpan, so each property must carry one or the constructor throws a
            // NullReferenceException.
            minFreq = (double)((GetProperties()["StartFrequency"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Minimum);
            maxFreq = (double)((GetProperties()["StartFrequency"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Maximum);
            minSpan = (double)((GetProperties()["FrequencySpan"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Minimum);
            maxSpan = (double)((GetProperties()["FrequencySpan"].Attributes[typeof(RangeAttribute)] as RangeAttribute).Maximum);
            // The stop frequency starts at the upper StartFrequency bound, so it holds the widest
            // allowed value until something sets it otherwise; the parameterless constructor
            // leaves it at zero.
            m_lfStopFrequency = maxFreq;
        }

        /// <summary>Update Properties Min and Max</summary>
        /// <param name="calData">Calibration Data</param>
        public virtual void UpdatePropertiesMinMax(CalibrationData calData)
        {
            // Only forwards to the base class; derived settings override this to change limits
            // from calibration data.
            base.UpdatePropertiesMinMax(calData);
        }

        /// <summary>Write calibration to XML</summary>
        /// <param name="writer">XmlWriter</param>
        public void WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
        }

        /// <summary>Load calibration from XML</summary>
        /// <param name="reader">XmlReader</param>
        public void LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
        }
    }
}
