/*
 * Sets up how a sweep chart draws its data: how many subsets it has, which of them use the right Y
 * axis, and each subset's colour, line, legend and points, along with the look for clipboard
 * export and the Y-axis grid for phase formats. SetSubsets sizes the subsets from the chart mapper
 * and then calls SetSubsetLineTypes, which styles each signal and calls SetLineTypes per subset.
 * UpdateViewRange copies the panel's zoom and manual ranges into the chart. For a radian-phase
 * axis it also computes the tickTypeRadDenominator fields and attaches pesgo1_PeCustomGridNumber,
 * which reads those fields to print π-fraction labels. UseUnicodeAlternativeChars is set during
 * clipboard styling and read by that handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Velteto.Chart;
using Bode100 = Velteto.BodeAnalyzer.BodeLibrary;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;

namespace Velteto.Chart
{
    public partial class ChartSweep : BaseSweep, Velteto.Chart.IChart
    {
        #region methods
        /// <summary>
        /// Restyles the chart before it is copied to the clipboard: desk colour, clipping, font
        /// sizes, grid and tick colours, axis label text and the cursor tables. When
        /// subsetLineTypesForClipboard is set, non-memory traces are drawn one weight step thicker.
        /// </summary>
        protected override void ChangeChartStyleForClipboard(bool clipping, bool useUnicode, Color deskColor, float fontScalingFactor, float dpiFontScalingFactor,
            bool subsetLineTypesForClipboard, Color gridlineColor, Color tickColor, bool showExtendedCursor, bool hideCursorPosition = false)
        {
            // The desk colour is passed in by the caller, so the copied image can use a different
            // background from the one on screen.
            pesgo1.PeColor.Desk = deskColor;
            pesgo1.PePlot.Option.Clipping = clipping;
            // The handler that formats π grid numbers reads this flag, so it must be set before
            // ReinitializeResetImage redraws the grid labels below.
            UseUnicodeAlternativeChars = useUnicode;
            // Signals are listed in subset order for this chart's base sweep, so index i of this
            // list addresses subset i of the chart.
            List<ChartSignal> signals = ChartPanel.ChartMapper.GetSignalsOfChart(ChartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));
            for (int i = 0; i < signals.Count; i++)
            {
                if (pesgo1.PeData.Subsets >= i)
                {
                    TraceStyleSettings settings = ChartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.TraceStyle;
                    // Memory subsets keep their memory-specific line style, which
                    // SetSubsetLineTypes applies; only live traces get the optional extra weight.
                    if (signals[i].Type != ChartConstantsEnums.SignalType.Memory)
                        pesgo1.PePlot.SubsetLineTypes[i] = settings.Style.ToPeLineType(subsetLineTypesForClipboard ? settings.Weight + 1 : settings.Weight);
                }
            }
            // The three factors multiply. For example, a user factor of 1.0, a DPI factor of 1.5
            // and a default factor of 0.8 give a size of 1.2 for grid numbers and the legend.
            float fontsize = fontScalingFactor * dpiFontScalingFactor * this.defaultFontScalingFactor;
            pesgo1.PeFont.SizeGridNumberCntl = fontsize;
            // Bottom titles follow the grid-number size just set, so the two always match.
            pesgo1.PeFont.SizeMultiBottomTitleCntl = pesgo1.PeFont.SizeGridNumberCntl;
            pesgo1.PeFont.SizeLegendCntl = fontsize;
            // Axis labels get an extra scaling on top of the common size.
            pesgo1.PeFont.SizeAxisLabelCntl = fontsize * defaultFontAxisLabelScalingFactor;
            // Annotation text is resized from the new chart fonts, so this has to come after the
            // font sizes above.
            SetChartAnnotationFontSizes(Velteto.Chart.Comments.Extensions.GetPrefferedChartAnnotationTextSize(pesgo1, 1f), false);

            pesgo1.PeColor.GridLineColor = gridlineColor;
            // The graph foreground uses the same colour as the grid lines, so axes and grid match
            // in the copied image.
            pesgo1.PeColor.GraphForeground = gridlineColor;
            pesgo1.PeColor.TickColor = tickColor;
            // The three axis labels are packed into one array so TransFormTextTo can rewrite them
            // in a single call. They are written back in the same order: left Y, X, right Y.
            string[] labels = new string[3] { pesgo1.PeString.YAxisLabel, pesgo1.PeString.XAxisLabel, pesgo1.PeString.RYAxisLabel };
            TransFormTextTo(!useUnicode, ref labels);
            pesgo1.PeString.YAxisLabel = labels[0];
            pesgo1.PeString.XAxisLabel = labels[1];
            pesgo1.PeString.RYAxisLabel = labels[2];

            // Rebuilds the chart image so the colour, font and label changes above appear in what
            // is copied.
            pesgo1.PeFunction.ReinitializeResetImage();

            UpdateCursorTable(pesgo1.PeAnnotation.Table, showExtendedCursor);
            // The cursor position table is switched off for the clipboard image whatever
            // showExtendedCursor is, while the cursor table itself follows that flag.
            UpdateCursorPositionTable(pesgo1.PeAnnotation.Table, false);
            ShowCursorHeadings(showExtendedCursor, true);
        }

        /// <summary>
        /// Sets the subset count to the number of signals the mapper reports for this trace and
        /// returns that count. When the chart has two working axes, the signals of trace 2 are
        /// assigned to the right Y axis. It ends by styling every subset.
        /// </summary>
        protected override int SetSubsets()
        {
            short index = ChartPanel.ChartMapper.GetBaseSweepIndex(IsTraceNumber);
            short[] subsets;
            // The mapper takes a zero-based trace index here, hence isTraceNumber - 1.
            ChartPanel.ChartMapper.GetSignals(isTraceNumber - 1, out subsets);
            short workingAxis = ChartPanel.ChartMapper.NumberOfWorkingAxis(index);
            int length = subsets.Length;
            pesgo1.PeData.Subsets = length;
            // Each subset starts in the legend at its own position. SetSubsetLineTypes later sets
            // hidden memory subsets to -1 to remove them from the legend.
            for (int x = 0; x < subsets.Length; x++)
                pesgo1.PeLegend.SubsetsToLegend[x] = x;
            if (workingAxis == 2)
            {
                short[] subsetsY2;
                // The number of signals on trace 2 decides how many subsets ProEssentials draws
                // against the right Y axis.
                ChartPanel.ChartMapper.GetSignalsOfTrace(2, out subsetsY2);
                pesgo1.PePlot.RYAxisComparisonSubsets = subsetsY2.Length;

                // The right axis takes its min and max from the manual settings, which
                // UpdateViewRange keeps in line with the panel's range for trace 2.
                pesgo1.PeGrid.Configure.ManualScaleControlRY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
                pesgo1.PeString.RYAxisLabel = chartPanel.getChartLabels(1).YLabelString;
            }
            else
            {
                // With a single working axis no subset uses the right Y axis.
                pesgo1.PePlot.RYAxisComparisonSubsets = 0;
            }
            // Styling runs after the subset count is set, so the per-subset arrays are indexed
            // within the new count. The false argument gives screen weights, not clipboard
            // weights.
            SetSubsetLineTypes(false);
            return length;
        }

        /// <summary>
        /// Applies colour, line type, legend label and point style to each subset, based on its
        /// signal. Memory signals take their style from the matching memory entry of their trace;
        /// live signals use the trace's general style.
        /// </summary>
        void SetSubsetLineTypes(bool forClipboard)
        {
            List<ChartSignal> signals = ChartPanel.ChartMapper.GetSignalsOfChart(ChartPanel.ChartMapper.GetBaseSweepIndex(isTraceNumber));

            for (int i = 0; i < signals.Count; i++)
            {
                if (pesgo1.PeData.Subsets >= i)
                {
                    TraceStyleSettings generaltracesettings = ChartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.TraceStyle;

                    // The trace colour is set first for every subset; memory subsets then override
                    // it with their memory colour below.
                    pesgo1.PeColor.SubsetColors[i] = generaltracesettings.Color;
                    int memoryId = 0;
                    if (signals[i].Type == ChartConstantsEnums.SignalType.Memory)
                    {
                        // The memory id selects which of the trace's memory styles applies.
                        // Several memory subsets of one trace can therefore each have their own
                        // colour, weight and title.
                        memoryId = GetMemoryIdFromSignal(signals[i]);
                        int memorycount = ChartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.MemoryStyles.Count;
                        List<MemoryTraceStyleSettings> memorystyles = ChartPanel.GetTraceSettings(signals[i].TraceNumber).StyleHandler.MemoryStyles;
                        MemoryTraceStyleSettings settings = memorystyles.Where(m => m.MemoryId == memoryId).FirstOrDefault();
                        pesgo1.PePlot.SubsetLineTypes[i] = settings.Style.ToPeLineType(settings.Weight);
                        pesgo1.PePlot.SubsetColors[i] = settings.Color;
                        // Memory labels combine the memory title with the signal's format mode,
                        // separated by " : ".
                        pesgo1.PeString.SubsetLabels[i] = string.Format("{0} : {1}", settings.Title, GetFormatModeForMemorySignal(signals[i]));
                        if (!settings.IsVisible)
                        {
                            // A hidden memory is taken out of the legend. The continue skips
                            // SetLineTypes, so no point type is set for this subset.
                            pesgo1.PeLegend.SubsetsToLegend[i] = -1;
                            continue;
                        }
                    }
                    else
                    {
                        pesgo1.PeString.SubsetLabels[i] = chartPanel.GetChartLegend(signals[i].TraceNumber - 1, signals[i].Type); ;
                        // forClipboard adds one to the weight. For example, weight 2 is drawn with
                        // weight 3 in the copied image.
                        pesgo1.PePlot.SubsetLineTypes[i] = generaltracesettings.Style.ToPeLineType(forClipboard ? generaltracesettings.Weight + 1 : generaltracesettings.Weight);                        
                    }
                    // Runs for live subsets and for visible memory subsets.
                    SetLineTypes(i);
                }
            }
        }

        /// <summary>
        /// Sets the legend point type for one subset from the global measurement point settings and
        /// picks the chart-wide plotting method. Point size and method apply to the whole chart, so
        /// each call sets them again with the same values.
        /// </summary>
        private void SetLineTypes(int subset)
        {
            pesgo1.PeLegend.SubsetPointTypes[subset] = (Gigasoft.ProEssentials.Enums.PointType)CommonSettings.Instance.MeasurementPointStyle;
            pesgo1.PePlot.PointSize = (Gigasoft.ProEssentials.Enums.PointSize)CommonSettings.Instance.MeasurementPointSize;
            // When measurement points are shown, the chart draws points joined by lines.
            if (CommonSettings.Instance.ShowMeasurementPoints)
            {
                pesgo1.PePlot.MethodII = Gigasoft.ProEssentials.Enums.SGraphPlottingMethodII.ScatterPlot;
                pesgo1.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.PointsPlusLine;
                pesgo1.PePlot.PointSize = (Gigasoft.ProEssentials.Enums.PointSize)CommonSettings.Instance.MeasurementPointSize;
            }
            else
            {
                // With graphical interaction enabled, points plus line is kept even when points
                // are not shown. MethodII is left as it was in this branch.
                if (this.EnableGraphicalInteraction)
                    pesgo1.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.PointsPlusLine;
                else
                {
                    // Otherwise the chart uses plain lines with the FastLine variant.
                    pesgo1.PePlot.MethodII = Gigasoft.ProEssentials.Enums.SGraphPlottingMethodII.FastLine;
                    pesgo1.PePlot.Method = Gigasoft.ProEssentials.Enums.SGraphPlottingMethod.Line;
                }
            }
        }

        /// <summary>
        /// Formats radian grid numbers as multiples of π, rounded to the axis denominator. For
        /// example, with denominator 4, a value of 2.356 gives 2.356/π*4 = 3, and 3/4 is printed as
        /// "3π/4". A value of -0.785 prints as "-π/4" because a numerator of 1 is left out, and a
        /// value of π prints as "π" because a denominator of 1 is left out.
        /// </summary>
        protected void pesgo1_PeCustomGridNumber(object sender, Gigasoft.ProEssentials.EventArg.CustomGridNumberEventArgs e)
        {
            // Zero is handled first because the general path would print a zero numerator in front
            // of π instead of a plain "0".
            if(e.NumberValue==0)
            {
                e.NumberString = "0";
                return;
            }
            string pi;
            // The symbol follows the Unicode setting used for clipboard styling, so copied images
            // use the same character set as their axis labels.
            if (UseUnicodeAlternativeChars)
                pi = Bode100.UnicodeCharacters.PiAlternative;
            else
                pi = Bode100.UnicodeCharacters.Pi;
            
            // Labels on the left plot axis use the left denominator; any other axis type uses the
            // right-axis denominator. UpdateViewRange sets both.
            int denominator = e.AxisType == Gigasoft.ProEssentials.Enums.GraphAxisType.Plot ? tickTypeRadDenominator : this.tickTypeRadDenominatorR;
            
            // The absolute value is used so the sign can be added separately in front. Rounding to
            // the nearest 1/denominator of π keeps labels on the grid steps.
            Mehroz.Fraction frac = new Mehroz.Fraction(Math.Round(Math.Abs(e.NumberValue) / Math.PI * denominator) / denominator);
            e.NumberString = String.Format("{0}{1}{2}{3}", e.NumberValue < 0 ? "-" : String.Empty,
                frac.Numerator == 1 ? String.Empty : frac.Numerator.ToString(),
                pi,
                frac.Denominator == 1 ? String.Empty : "/" + frac.Denominator.ToString());
        }
        
        /// <summary>
        /// Brings the chart's zoom and manual axis ranges in line with the chart panel and sets Y
        /// tick spacing for phase formats. The right axis is included when this chart shows trace
        /// 1. A redraw is requested when anything changed and both cursors are disabled; the base
        /// implementation then runs in every case.
        /// </summary>
        public override void UpdateViewRange()
        {
            bool isUpdateRequired = false;
            // The handler is unsubscribed first and resubscribed only where a pi axis is
            // configured. The left and right axes can each request it, but it is attached at
            // most once per pass.
            pesgo1.PeCustomGridNumber -= pesgo1_PeCustomGridNumber;
            // If there are no settings for this trace, the Y tick setup is skipped and the tick
            // and grid-number options stay as they were.
            SweepTraceSettings tempSettingsChart = this.chartPanel.GetTraceSettings(IsTraceNumber);

            if (tempSettingsChart != null)
            {
                // Manual ticks and custom grid numbers are reset on every pass, so a change away
                // from a phase format falls back to the library's automatic grid.
                pesgo1.PeGrid.Configure.ManualYAxisTicknLine = false;
                pesgo1.PeGrid.Option.CustomGridNumbersY = false;
                if (tempSettingsChart.Format == ChartConstantsEnums.FormatMode.Phase)
                {
                    // The two nested conditions ask for a visible span of more than 90 degrees.
                    // When zoomed, the span is the zoom range; when not, it is the manual range.
                    // On a narrower span the automatic ticks are kept.
                    if (!pesgo1.PeGrid.Zoom.Mode || pesgo1.PeGrid.Zoom.MaxY - pesgo1.PeGrid.Zoom.MinY > 90)
                        if (pesgo1.PeGrid.Zoom.Mode || pesgo1.PeGrid.Configure.ManualMaxY - pesgo1.PeGrid.Configure.ManualMinY > 90)
                        {
                            switch (this.chartPanel.TickTypeDegree)
                            {
                                case TickTypeDegree.Default:
                                    break;
                                case TickTypeDegree.Thirty:
                                    // Major lines every 30 degrees with minor ticks every 10, so
                                    // there are three tick steps per line.
                                    pesgo1.PeGrid.Configure.ManualYAxisTicknLine = true;
                                    pesgo1.PeGrid.Configure.ManualYAxisLine = 30;
                                    pesgo1.PeGrid.Configure.ManualYAxisTick = 10;
                                    break;
                                case TickTypeDegree.FourtyFive:
                                    pesgo1.PeGrid.Configure.ManualYAxisTicknLine = true;
                                    pesgo1.PeGrid.Configure.ManualYAxisLine = 45;
                                    pesgo1.PeGrid.Configure.ManualYAxisTick = 15;
                                    break;
                                default:
                                    break;
                            }
                        }
                }
                else
                    if (tempSettingsChart.Format == ChartConstantsEnums.FormatMode.PhaseRad)
                    {
                        switch (this.chartPanel.TickTypeRad)
                        {
                            case TickTypeRad.Default:
                                break;
                            case TickTypeRad.π:
                                this.tickTypeRadDenominator = 4;
                                // The span is taken from the zoom range when zooming is on and
                                // from the manual range otherwise.
                                double dist = pesgo1.PeGrid.Zoom.Mode ? pesgo1.PeGrid.Zoom.MaxY - pesgo1.PeGrid.Zoom.MinY : pesgo1.PeGrid.Configure.ManualMaxY - pesgo1.PeGrid.Configure.ManualMinY;
                                // On a span below π the denominator doubles until at least four
                                // major lines fit. For a span of 1.0: with 4, π/4*4 = 3.14 > 1;
                                // with 8, 1.57 > 1; with 16, 0.785 fits, so lines fall every π/16.
                                // A span of π or more keeps lines every π/4.
                                if (dist < Math.PI)
                                    while (Math.PI / tickTypeRadDenominator * 4 > dist)
                                        tickTypeRadDenominator *= 2;
                                // Above 16, for example a span of 0.5 that needs 32, π labels are
                                // dropped and the automatic grid is used.
                                if (tickTypeRadDenominator <= 16)
                                {
                                    pesgo1.PeGrid.Configure.ManualYAxisTicknLine = true;
                                    pesgo1.PeGrid.Configure.ManualYAxisLine = Math.PI / tickTypeRadDenominator;
                                    // Each major line spacing is split into three minor ticks.
                                    pesgo1.PeGrid.Configure.ManualYAxisTick = Math.PI / tickTypeRadDenominator / 3;
                                    pesgo1.PeGrid.Option.CustomGridNumbersY = true;
                                    pesgo1.PeCustomGridNumber += pesgo1_PeCustomGridNumber;
                                }
                                break;
                            default:
                                break;
                        }
                    }
            }
            // Only the chart for trace 1 sets up the right axis, which carries trace 2 and reads
            // trace 2's settings. The steps below mirror the left-axis setup with the right-axis
            // fields and tickTypeRadDenominatorR.
            if (IsTraceNumber == 1)
            {
                SweepTraceSettings tempSettingsChart2 = this.chartPanel.GetTraceSettings(2);
                if (tempSettingsChart2 != null)
                {
                    pesgo1.PeGrid.Configure.ManualRYAxisTicknLine = false;
                    pesgo1.PeGrid.Option.CustomGridNumbersRY = false;
                    if (tempSettingsChart2.Format == ChartConstantsEnums.FormatMode.Phase)
                    {
                        if (!pesgo1.PeGrid.Zoom.Mode || pesgo1.PeGrid.Zoom.MaxRY - pesgo1.PeGrid.Zoom.MinRY > 90)
                            if (pesgo1.PeGrid.Zoom.Mode || pesgo1.PeGrid.Configure.ManualMaxRY - pesgo1.PeGrid.Configure.ManualMinRY > 90)
                            {
                                switch (this.chartPanel.TickTypeDegree)
                                {
                                    case TickTypeDegree.Default:
                                        break;
                                    case TickTypeDegree.Thirty:
                                        pesgo1.PeGrid.Configure.ManualRYAxisTicknLine = true;
                                        pesgo1.PeGrid.Configure.ManualRYAxisLine = 30;
                                        pesgo1.PeGrid.Configure.ManualRYAxisTick = 10;
                                        break;
                                    case TickTypeDegree.FourtyFive:
                                        pesgo1.PeGrid.Configure.ManualRYAxisTicknLine = true;
                                        pesgo1.PeGrid.Configure.ManualRYAxisLine = 45;
                                        pesgo1.PeGrid.Configure.ManualRYAxisTick = 15;
                                        break;
                                    default:
                                        break;
                                }
                            }
                    }
                    else
                        if (tempSettingsChart2.Format == ChartConstantsEnums.FormatMode.PhaseRad)
                        {
                            switch (this.chartPanel.TickTypeRad)
                            {
                                case TickTypeRad.Default:
                                    break;
                                case TickTypeRad.π:
                                    this.tickTypeRadDenominatorR = 4;
                                    double dist = pesgo1.PeGrid.Zoom.Mode ? pesgo1.PeGrid.Zoom.MaxRY - pesgo1.PeGrid.Zoom.MinRY : pesgo1.PeGrid.Configure.ManualMaxRY - pesgo1.PeGrid.Configure.ManualMinRY;
                                    if (dist < Math.PI)
                                        while (Math.PI / tickTypeRadDenominatorR * 4 > dist)
                                            tickTypeRadDenominatorR *= 2;
                                    if (tickTypeRadDenominatorR <= 16)
                                    {
                                        pesgo1.PeGrid.Configure.ManualRYAxisTicknLine = true;
                                        pesgo1.PeGrid.Configure.ManualRYAxisLine = Math.PI / tickTypeRadDenominatorR;
                                        pesgo1.PeGrid.Configure.ManualRYAxisTick = Math.PI / tickTypeRadDenominatorR / 3;
                                        pesgo1.PeGrid.Option.CustomGridNumbersRY = true;
                                        pesgo1.PeCustomGridNumber -= pesgo1_PeCustomGridNumber;
                                        pesgo1.PeCustomGridNumber += pesgo1_PeCustomGridNumber;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                }
            }
            // The panel's zoom state decides which branch runs. Zoom values are stored in the
            // chart's scaled form through ConvertYLinLog and ConvertXLinLog, while manual values
            // stay in the panel's own units.
            if (chartPanel.GetChartZoomingState(isTraceNumber - 1, this.ChartType))
            {
                if (!(pesgo1.PeGrid.Zoom.Mode))
                {
                    pesgo1.PeGrid.Zoom.Mode = true;
                    isUpdateRequired = true;
                }
                // Values are checked before they are written, so isUpdateRequired becomes true
                // only when the chart actually differs from the panel. object.Equals on doubles
                // needs an exact match, so any difference in the converted value counts.
                if (!(object.Equals(pesgo1.PeGrid.Zoom.MinY, ConvertYLinLog(chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).Begin, true, false))))
                {
                    double minY = chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).Begin;
                    pesgo1.PeGrid.Zoom.MinY = ConvertYLinLog(minY, true, false);
                    // The manual minimum is set as well, so the phase span check and the π
                    // denominator above see the same range on the next pass.
                    pesgo1.PeGrid.Configure.ManualMinY = minY;
                    isUpdateRequired = true;
                }

                if (!(object.Equals(pesgo1.PeGrid.Zoom.MaxY, ConvertYLinLog(chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).End, true, false))))
                {
                    double maxY = chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).End;
                    pesgo1.PeGrid.Zoom.MaxY = ConvertYLinLog(maxY, true, false);
                    pesgo1.PeGrid.Configure.ManualMaxY = maxY;
                    isUpdateRequired = true;
                }

                // The right-axis zoom only applies to trace 1's chart when subsets are assigned to
                // the right axis. It reads the range of the next trace, index isTraceNumber, and
                // the last argument of ConvertYLinLog is true for the right axis.
                if (pesgo1.PePlot.RYAxisComparisonSubsets > 0 && isTraceNumber == 1)
                {
                    if (!(object.Equals(pesgo1.PeGrid.Zoom.MinRY, ConvertYLinLog(chartPanel.GetYRange(isTraceNumber, this.ChartType).Begin, true, true))))
                    {
                        double minRY = chartPanel.GetYRange(isTraceNumber, this.ChartType).Begin;
                        pesgo1.PeGrid.Zoom.MinRY = ConvertYLinLog(minRY, true, true);
                        pesgo1.PeGrid.Configure.ManualMinRY = minRY;
                        isUpdateRequired = true;
                    }
                    if (!(object.Equals(pesgo1.PeGrid.Zoom.MaxRY, ConvertYLinLog(chartPanel.GetYRange(isTraceNumber, this.ChartType).End, true, true))))
                    {
                        double maxRY = chartPanel.GetYRange(isTraceNumber, this.ChartType).End;
                        pesgo1.PeGrid.Zoom.MaxRY = ConvertYLinLog(maxRY, true, true);
                        pesgo1.PeGrid.Configure.ManualMaxRY = maxRY;
                        isUpdateRequired = true;
                    }
                }
                
                // The X axis always reads the range at index 0. Its manual limits are the full
                // Min/Max, and the zoom window is Begin/End.
                if (pesgo1.PeGrid.Configure.ManualMinX != chartPanel.GetXRange(0, this.ChartType).Min
                    || pesgo1.PeGrid.Configure.ManualMaxX != chartPanel.GetXRange(0, this.ChartType).Max)
                {
                    pesgo1.PeGrid.Configure.ManualMinX = chartPanel.GetXRange(0, this.ChartType).Min;
                    pesgo1.PeGrid.Configure.ManualMaxX = chartPanel.GetXRange(0, this.ChartType).Max;
                    isUpdateRequired = true;
                }
                if (!(object.Equals(pesgo1.PeGrid.Zoom.MinX, ConvertXLinLog(chartPanel.GetXRange(0, this.ChartType).Begin, true))))
                {
                    pesgo1.PeGrid.Zoom.MinX = ConvertXLinLog(chartPanel.GetXRange(0, this.ChartType).Begin, true);
                    isUpdateRequired = true;
                }
                if (!(object.Equals(pesgo1.PeGrid.Zoom.MaxX, ConvertXLinLog(chartPanel.GetXRange(0, this.ChartType).End, true))))
                {
                    pesgo1.PeGrid.Zoom.MaxX = ConvertXLinLog(chartPanel.GetXRange(0, this.ChartType).End, true);
                    isUpdateRequired = true;
                }
            }
            else
            {
                // When the panel is not zoomed, zoom mode is turned off and the Y ranges go
                // straight into the manual limits.
                if (pesgo1.PeGrid.Zoom.Mode)
                {
                    pesgo1.PeGrid.Zoom.Mode = false;
                    isUpdateRequired = true;
                }
                if (pesgo1.PeGrid.Configure.ManualMinY != chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).Begin
                    || pesgo1.PeGrid.Configure.ManualMaxY != chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).End)
                {
                    pesgo1.PeGrid.Configure.ManualMinY = chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).Begin;
                    pesgo1.PeGrid.Configure.ManualMaxY = chartPanel.GetYRange(isTraceNumber - 1, this.ChartType).End;
                    isUpdateRequired = true;
                }
                if (pesgo1.PePlot.RYAxisComparisonSubsets > 0 && isTraceNumber == 1)
                {
                    if (pesgo1.PeGrid.Configure.ManualMinRY != chartPanel.GetYRange(isTraceNumber, this.ChartType).Begin
                        || pesgo1.PeGrid.Configure.ManualMaxRY != chartPanel.GetYRange(isTraceNumber, this.ChartType).End)
                    {
                        pesgo1.PeGrid.Configure.ManualMinRY = chartPanel.GetYRange(isTraceNumber, this.ChartType).Begin;
                        pesgo1.PeGrid.Configure.ManualMaxRY = chartPanel.GetYRange(isTraceNumber, this.ChartType).End;
                        isUpdateRequired = true;
                    }
                }
                // Outside zoom the manual X limits become the full Min/Max. The check also looks
                // at Begin and End, so the limits are written again whenever either pair differs
                // from them.
                if (pesgo1.PeGrid.Configure.ManualMinX != chartPanel.GetXRange(0, this.ChartType).Begin
                    || pesgo1.PeGrid.Configure.ManualMinX != chartPanel.GetXRange(0, this.ChartType).Min
                    || pesgo1.PeGrid.Configure.ManualMaxX != chartPanel.GetXRange(0, this.ChartType).End
                    || pesgo1.PeGrid.Configure.ManualMaxX != chartPanel.GetXRange(0, this.ChartType).Max)
                {
                    pesgo1.PeGrid.Configure.ManualMinX = chartPanel.GetXRange(0, this.ChartType).Min;
                    pesgo1.PeGrid.Configure.ManualMaxX = chartPanel.GetXRange(0, this.ChartType).Max;
                    isUpdateRequired = true;
                }
            }
            // The redraw request is held back while either cursor is active.
            if (isUpdateRequired && IsCursorDisabled(0) && IsCursorDisabled(1))
            {
                chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
            }
            // Runs whether or not anything changed, after all the chart properties above have been
            // set.
            base.UpdateViewRange();
        }
        #endregion methods
    }
}
