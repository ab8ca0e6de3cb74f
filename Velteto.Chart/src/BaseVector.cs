using System;
using Velteto.BodeAnalyzer.BodeCommon.Vector;
using System.Drawing;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Structs;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Controls;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.Chart
{
    /// <summary>
    /// Base of the single-frequency vector charts (cartesian on Pesgo, polar on Pepso): the shared
    /// axis model, the chart options and the events towards the measurement form.
    /// </summary>
    public abstract class BaseVector : UserControl, Velteto.BodeAnalyzer.ICustomXMLSerializable
    {
        /// <summary>What caused a change of the axis model.</summary>
        public enum Action
        {
            Undefined,
            Serialization,
            ResetAxis,
            Optimize,
            ZoomIn,
            ZoomOut
        }

        public delegate void DiagramChangedEventHandler(object sender, DiagramChangedEventArgs e);
        public delegate void CopyToClipboardAdvancedHandler(object sender, EventArgs e);

        public event DiagramChangedEventHandler OnDiagramChangedEvent;
        public event CopyToClipboardAdvancedHandler OnCopyToClipboardAdvancedEvent;

        /// <summary>Half width of the axes after a reset (both axes run -DefaultRange..DefaultRange): the larger end of the chart's scale.</summary>
        protected double DefaultRange;
        protected ChartAxis mChartAxis;
        protected int subset;
        protected string overloadText = string.Empty;
        protected Color mGridLineColor = Color.LightGray;
        protected Color mTickColor = Color.Black;
        protected Cursor mZoomCursor = Cursors.Cross;
        protected Cursor mDefaultCursor = Cursors.Default;
        protected Size mChartSize = new Size(140, 140);
        protected bool UseUnicodeAlternativeChars;

        protected BaseVector(IDiagScale diagScale, string diagName)
        {
            mChartAxis = new ChartAxis(diagScale);
            DefaultRange = Math.Max(Math.Abs(diagScale.Start), Math.Abs(diagScale.End));
        }

        /// <summary>Maps a render engine name ("GDI", "Hybrid", "GDIPlus", case-insensitive) to the engine; GDI for anything else.</summary>
        public static ChartConstantsEnums.ChartRenderEngine StringToRenderEngine(string engine)
        {
            ChartConstantsEnums.ChartRenderEngine result;
            if (!string.IsNullOrEmpty(engine) && Enum.TryParse(engine.Trim(), true, out result) && Enum.IsDefined(typeof(ChartConstantsEnums.ChartRenderEngine), result))
                return result;
            return ChartConstantsEnums.ChartRenderEngine.GDI;
        }

        #region properties

        /// <summary>Shows the extended context menu entries.</summary>
        public bool EnhancedChartOptions { get; set; }

        /// <summary>Copies to the clipboard with the clipboard line types.</summary>
        public bool ChartClipboardChangeLineType { get; set; }

        public Size ChartSize
        {
            get { return mChartSize; }
            set { mChartSize = value; }
        }

        /// <summary>
        /// The chart is saved as its axes (two DiagScale entries), as the forms write them.
        /// </summary>
        void Velteto.BodeAnalyzer.ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
        {
            ((Velteto.BodeAnalyzer.ICustomXMLSerializable)mChartAxis).WriteToXML(writer);
        }

        void Velteto.BodeAnalyzer.ICustomXMLSerializable.LoadFromXML(System.Xml.XmlReader reader)
        {
            ((Velteto.BodeAnalyzer.ICustomXMLSerializable)mChartAxis).LoadFromXML(reader);
        }

        public ChartAxis Axis
        {
            get { return mChartAxis; }
        }

        public abstract ChartConstantsEnums.ChartRenderEngine RenderingEngine { get; set; }
        public abstract ChartConstantsEnums.LabelFontSize LabelFontSize { get; set; }
        public abstract bool ShowTickGridlines { get; set; }
        public abstract ChartConstantsEnums.BodeChartTypes ChartType { get; }
        public virtual Color GridLineColor
        {
            get { return mGridLineColor; }
            set { mGridLineColor = value; }
        }

        public virtual Color TickLineColor
        {
            get { return mTickColor; }
            set { mTickColor = value; }
        }
        public abstract bool AllowZooming { get; set; }
        public abstract bool DiagramChanged { get; set; }

        #endregion

        #region chart operations

        public abstract void InitChartFirstTime();
        public abstract void InitChart();
        protected abstract void InitMenu();
        public abstract void UpdateValue(ComplexUI result);
        protected abstract void UpdateCurrentValue();
        public abstract int DrawOverload(int startIndex);
        public abstract Recangle GetZoomWindow();
        protected abstract void SetZoomWindow(bool reinitImage);
        protected abstract void SetZoomWindow();
        public abstract void UpdateChart();
        public abstract void Copy2Clipboard(int width, int height);
        protected abstract void CalculateYAxis();

        protected virtual void UpdateViewport()
        {
        }

        /// <summary>True while the axes show a zoom window.</summary>
        public bool Zoomed
        {
            get { return mChartAxis.Zoomed; }
        }

        /// <summary>Zoom of the cartesian axes: the scale (as Optimize or Reset axes set it) over the zoom window (1 when not zoomed).</summary>
        protected double CalculateZoomFactor()
        {
            double halfWidth = Math.Abs(mChartAxis.XViewPort.End - mChartAxis.XViewPort.Start) / 2.0;
            return halfWidth > 0 ? Math.Abs(mChartAxis.XAxis.EndOrdered - mChartAxis.XAxis.StartOrdered) / 2.0 / halfWidth : 1.0;
        }

        /// <summary>
        /// Spacing of the Y grid: axisLine is a 1-2-5 step that divides the axis (the polar radius,
        /// or the Y span) into about <paramref name="divisions"/> parts; ticks (optimalRange) fall at
        /// half a line step. Example: radius 10 with 4 divisions gives lines every 2 and ticks every 1.
        /// </summary>
        protected void CalculateYAxis(bool polar, int divisions, out double axisLine, out double optimalRange)
        {
            double range = polar ? Math.Abs(mChartAxis.XAxis.EndOrdered) : Math.Abs(mChartAxis.YAxis.EndOrdered - mChartAxis.YAxis.StartOrdered);
            if (range <= 0 || double.IsNaN(range) || double.IsInfinity(range))
                range = DefaultRange;
            double raw = range / Math.Max(1, divisions);
            double decade = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double lead = raw / decade;
            double step = lead <= 1 ? 1 : lead <= 2 ? 2 : lead <= 5 ? 5 : 10;
            axisLine = step * decade;
            optimalRange = axisLine / 2.0;
        }

        /// <summary>Handles the chart's own context menu entries (the charts use their own menus).</summary>
        protected virtual void PeCustomMenu(object sender, Gigasoft.ProEssentials.EventArg.CustomMenuEventArgs e)
        {
        }

        /// <summary>Back to the default axes; the charts add their own axis reset.</summary>
        public virtual void ResetAxis()
        {
            DiagramChanged = true;
        }

        /// <summary>Shows (or with null/empty hides) the overload warning.</summary>
        public void UpdateOverload(string text)
        {
            overloadText = text ?? string.Empty;
            UpdateChart();
        }

        protected virtual void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float dpiFontScalingFactor, bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor)
        {
        }

        protected virtual HotSpotData HotSpot()
        {
            return new HotSpotData();
        }

        #endregion

        #region menu handlers

        /// <summary>Switches between the cartesian and the polar chart (context menu).</summary>
        protected void OnDiagramChanged(object sender, EventArgs e)
        {
            ChartConstantsEnums.BodeChartTypes newType = ChartType == ChartConstantsEnums.BodeChartTypes.SingleFrequencyCartesian
                ? ChartConstantsEnums.BodeChartTypes.SingleFrequencyPolar
                : ChartConstantsEnums.BodeChartTypes.SingleFrequencyCartesian;
            OnDiagramChangedEvent?.Invoke(this, new DiagramChangedEventArgs(ChartType, newType, 1));
        }

        protected virtual void OnCopyToClipboard(object sender, EventArgs e)
        {
            Copy2Clipboard(mChartSize.Width * 100, mChartSize.Height * 100);
        }

        protected virtual void OnCopyToClipboardAdvanced(object sender, EventArgs e)
        {
            OnCopyToClipboardAdvancedEvent?.Invoke(this, e);
        }

        protected virtual void OnCustomizeDialog(object sender, EventArgs e)
        {
        }

        protected virtual void OnZoomMode(object sender, EventArgs e)
        {
            AllowZooming = !AllowZooming;
        }

        protected virtual void OnOptimize(object sender, EventArgs e)
        {
            CalculateYAxis();
            UpdateChart();
        }

        protected virtual void OnResetAxes(object sender, EventArgs e)
        {
            ResetAxis();
        }

        #endregion

        #region helpers

        protected static ChartConstantsEnums.ChartRenderEngine RenderEngineConverter(Gigasoft.ProEssentials.Enums.RenderEngine engine)
        {
            return BaseSweep.RenderEngineConverter(engine);
        }

        protected static Gigasoft.ProEssentials.Enums.RenderEngine RenderEngineConverter(ChartConstantsEnums.ChartRenderEngine engine)
        {
            return BaseSweep.RenderEngineConverter(engine);
        }

        /// <summary>Grid line colour as Win32 COLORREF for the flat chart API.</summary>
        protected int GridLineColorDWord
        {
            get { return ColorTranslator.ToWin32(mGridLineColor); }
        }

        protected static ChartConstantsEnums.LabelFontSize ConvertLabelFontSize(Gigasoft.ProEssentials.Enums.FontSize size)
        {
            switch (size)
            {
                case Gigasoft.ProEssentials.Enums.FontSize.Small:
                    return ChartConstantsEnums.LabelFontSize.Small;
                case Gigasoft.ProEssentials.Enums.FontSize.Large:
                    return ChartConstantsEnums.LabelFontSize.Large;
                default:
                    return ChartConstantsEnums.LabelFontSize.Medium;
            }
        }

        protected static Gigasoft.ProEssentials.Enums.FontSize ConvertLabelFontSize(ChartConstantsEnums.LabelFontSize size)
        {
            switch (size)
            {
                case ChartConstantsEnums.LabelFontSize.Small:
                    return Gigasoft.ProEssentials.Enums.FontSize.Small;
                case ChartConstantsEnums.LabelFontSize.Large:
                    return Gigasoft.ProEssentials.Enums.FontSize.Large;
                default:
                    return Gigasoft.ProEssentials.Enums.FontSize.Medium;
            }
        }

        /// <summary>Swaps the texts to the unicode symbols (toUnicode) or to their plain-text stand-ins (for clipboard fonts).</summary>
        protected void TransFormTextTo(bool toUnicode, ref string[] texts)
        {
            UnicodeLabels.Swap(toUnicode, texts);
        }

        #endregion
    }
}
