using System;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;

namespace Velteto.Chart
{
    /// <summary>
    /// What one trace shows (measurement, display, format, styles) and the chart it is shown on.
    /// </summary>
    public class SweepTraceSettings : ICloneable
    {
        public SweepTraceSettings(int traceNumber, ChartSweep chartSweep)
        {
            TraceNumber = traceNumber;
            BaseSweep = chartSweep;
            TraceIsEnabled = true;
            Measurement = ChartConstantsEnums.MeasurementMode.Gain;
            Display = ChartConstantsEnums.DisplayMode.Data;
            // as the test's TraceResults start (Mag): the form converts the data by that format before it reaches the chart
            Format = ChartConstantsEnums.FormatMode.Mag;
            // The style handler counts traces from 0; each trace starts with the default styles of
            // both cursors.
            StyleHandler = new TraceStyleHandler(traceNumber - 1);
            StyleHandler.CursorStyles.Add(CursorStyleSettings.GetDefaultStyle(0));
            StyleHandler.CursorStyles.Add(CursorStyleSettings.GetDefaultStyle(1));

            // The trace's signals (its data signal for the Data display) are registered with the
            // panel's mapper from the start.
            if (chartSweep != null && chartSweep.ChartPanel != null)
                chartSweep.ChartPanel.ChartMapper.PrepareSignals(traceNumber, TraceIsEnabled, Display);
        }

        /// <summary>1-based trace number.</summary>
        public int TraceNumber { get; private set; }

        /// <summary>The chart the trace is shown on (Bode, polar, Smith or Nyquist).</summary>
        public BaseSweep BaseSweep { get; set; }

        public bool TraceIsEnabled { get; set; }
        public ChartConstantsEnums.MeasurementMode Measurement { get; set; }
        public ChartConstantsEnums.DisplayMode Display { get; set; }
        public ChartConstantsEnums.FormatMode Format { get; set; }
        public TraceStyleHandler StyleHandler { get; set; }
        public double YMin { get; set; }
        public double YMax { get; set; }
        /// <summary>Radius of the polar diagram.</summary>
        public double R { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>Takes over the values of other (not the chart); true if any value changed.</summary>
        public bool Update(SweepTraceSettings other)
        {
            if (other == null || Equals(other))
                return false;
            bool signalsChange = other.Display != Display || other.TraceIsEnabled != TraceIsEnabled;
            ChartConstantsEnums.DisplayMode oldDisplay = Display;
            TraceIsEnabled = other.TraceIsEnabled;
            Measurement = other.Measurement;
            Display = other.Display;
            Format = other.Format;
            StyleHandler = other.StyleHandler;
            YMin = other.YMin;
            YMax = other.YMax;
            R = other.R;
            // A new display mode or switching the trace on/off changes the trace's signals.
            if (signalsChange && BaseSweep != null && BaseSweep.ChartPanel != null)
                BaseSweep.ChartPanel.UpdateDisplayMode(TraceNumber, oldDisplay, Display);
            return true;
        }

        public override bool Equals(object obj)
        {
            var o = obj as SweepTraceSettings;
            return o != null && o.TraceNumber == TraceNumber && o.TraceIsEnabled == TraceIsEnabled && o.Measurement == Measurement
                && o.Display == Display && o.Format == Format && ReferenceEquals(o.StyleHandler, StyleHandler)
                && o.YMin == YMin && o.YMax == YMax && o.R == R;
        }

        public override int GetHashCode()
        {
            return TraceNumber ^ (int)Format ^ ((int)Display << 4);
        }
    }
}
