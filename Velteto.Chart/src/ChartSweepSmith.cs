/*
 * Draws a frequency sweep as an impedance Smith chart on a ProEssentials Pepso control, together
 * with its cursor markers, cursor labels and cursor tables. DrawCursor moves a hotspot annotation
 * to a cursor's chart coordinates, and DrawCursorCenterPoint places a resistance/reactance label
 * and a frequency label at the same point. Shown or hidden state lives in each annotation's
 * InFront slot, and IsCursorDisabled reads it back. Tables, labels and grid numbers multiply the
 * normalized chart values by the reference resistance to show ohms. The converter overrides tell
 * the base class how points move between chart, data, interpolation and reflection-plane form.
 */
namespace Velteto.Chart
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using Gigasoft.ProEssentials;
    using Gigasoft.ProEssentials.Enums;
    using Gigasoft.ProEssentials.EventArg;
    using Velteto.BodeAnalyzer.BodeCommon;
    using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
    using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart;
    using Velteto.BodeAnalyzer.Helper;
    using Velteto.BodeAnalyzer.UI.Converter;

    /// <summary>
    /// Smith-chart specialisation of BaseSweepPolar; the annotation slots it writes come from the
    /// Smith-type ChartAnnotationManager created in DefineAnnotationManager.
    /// </summary>
    public class ChartSweepSmith : BaseSweepPolar
    {
        /// <summary>
        /// A cursor counts as disabled only when every cursor-relevant signal has its hotspot
        /// annotation set to Behind_BothAxis, the value DrawCursor writes when show is false. An
        /// empty signal list skips the loop and returns true.
        /// </summary>
        public override bool IsCursorDisabled(int cursor)
        {
            List<ChartSignal> relevantBaseSweepSignals = GetCursorRelevantBaseSweepSignals();
            int index;

            foreach (ChartSignal signal in relevantBaseSweepSignals)
            {
                index = this.mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, signal.Subset);

                // Any one visible hotspot, whatever its InFront value apart from Behind_BothAxis,
                // is enough to report the cursor as enabled.
                if (this.pepso1.PeAnnotation.Graph.InFront[index] != AnnotationInFront.Behind_BothAxis)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Two rows by MaxNumberOfSubsets columns, so the second index runs over subsets.
        /// </summary>
        private int[,] mCursorAnnotRRing =
            new int[2, ChartAnnotationManager.MaxNumberOfSubsets];

        /// <summary>
        /// Same shape as mCursorAnnotRRing: two rows, one column per possible subset.
        /// </summary>
        private int[,] mCursorAnnotXRing =
            new int[2, ChartAnnotationManager.MaxNumberOfSubsets];

        /// <summary>
        /// Override without the font flag; it forwards to the full overload with
        /// useFontScalingFactor false, so the labels get the fixed on-screen text size.
        /// </summary>
        protected override void DrawCursor(
            int cursor, int subset, double frequency, double xii, double yii, bool show, bool refresh)
        {
            this.DrawCursor(cursor, subset, frequency, xii, yii, show, refresh, false);
        }

        /// <summary>
        /// Runs the base drawing first, then writes the Smith-specific hotspot and labels for one
        /// cursor on one subset. xii and yii are normalized chart coordinates, and they become ohms
        /// only when multiplied by the reference resistance. useFontScalingFactor is passed on to
        /// DrawCursorCenterPoint and decides the label text size there.
        /// </summary>
        protected void DrawCursor(
            int cursor,
            int subset,
            double frequency,
            double xii,
            double yii,
            bool show,
            bool refresh,
            bool useFontScalingFactor = false)
        {
            base.DrawCursor(cursor, subset, frequency, xii, yii, show, refresh);

            SweepTraceSettings traceSettings;

            // Smithchart: if both signals are shown only show cursor points for one signal (TR1)
            if (this.chartPanel.Settings.DiagramCount == 1
                && this.chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both)
            {
                SweepTraceSettings traceSettings1 = this.chartPanel.GetTraceSettings(1);
                SweepTraceSettings traceSettings2 = this.chartPanel.GetTraceSettings(2);

                // Trace 2 is suppressed only when both trace settings exist and agree on Display,
                // Measurement and Format. If any of these differ, both traces get their own cursor
                // marker and labels.
                if (traceSettings1 != null
                    && traceSettings2 != null
                    && traceSettings1.Display == traceSettings2.Display
                    && traceSettings1.Measurement == traceSettings2.Measurement
                    && traceSettings1.Format == traceSettings2.Format)
                {
                    // The subset index is narrowed to short for the mapper, which returns the
                    // trace number that owns this subset.
                    int traceNumberToSet = this.chartPanel.ChartMapper.GetTraceNumber((short)subset);

                    // dont draw curves for r2-trace to keep them hidden together (they have to be identical anyway)
                    if (traceNumberToSet == 2)
                    {
                        // Returning here skips the hotspot, the labels and the update request for
                        // this subset. Only what base.DrawCursor already drew remains.
                        return;
                    }
                }
            }

            // SteelBlue stays the colour when trace 1 has no cursor style list or no entry with
            // this cursor id.
            Color color = Color.SteelBlue;

            // The colour always comes from trace 1's styles, even when the subset belongs to trace
            // 2, so both traces show the same cursor colour.
            traceSettings = this.chartPanel.GetTraceSettings(1);
            if (traceSettings.StyleHandler.CursorStyles != null)
            {
                CursorStyleSettings style =
                    traceSettings.StyleHandler.CursorStyles.Find(s => s.CursorId == cursor);
                if (style != null)
                {
                    color = style.Color;
                }
            }

            // This is the same slot that IsCursorDisabled inspects, so the visibility written
            // below is what that method later reports.
            int index = this.mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, subset);

            this.pepso1.PeAnnotation.Graph.X[index] = xii;
            this.pepso1.PeAnnotation.Graph.Y[index] = yii;
            this.pepso1.PeAnnotation.Graph.Color[index] = color;
            this.pepso1.PeAnnotation.Graph.Type[index] = 5;
            this.pepso1.PeAnnotation.Graph.HotSpot[index] = true;

            var r0 = this.sweepSettings.ReferenceResistance;

            // Example: with a reference resistance of 50 and a normalized point (0.5, -0.2), rii
            // is 25 and xiii is -10.
            var rii = xii * r0;
            var xiii = yii * r0;

            var convertExponent = true;
            const string UnitSuffix = "";
            var impDisplay = new SpecialDoubleConverter(
                "0.0000 ",
                UnitSuffix,
                convertExponent,
                true);

            string xImpText = impDisplay.ConvertToString(rii);
            string yImpText = impDisplay.ConvertToString(xiii);

            // The hotspot itself carries no text; the readable values go into the two label
            // annotations written by DrawCursorCenterPoint.
            this.pepso1.PeAnnotation.Graph.Text[index] = string.Empty;

            // The hotspot is brought in front of the x axis when shown and sent behind both axes
            // when hidden. The hidden value is what IsCursorDisabled tests for.
            if (show)
            {
                this.pepso1.PeAnnotation.Graph.InFront[index] = AnnotationInFront.InFront_XAxis;
            }
            else
            {
                this.pepso1.PeAnnotation.Graph.InFront[index] = AnnotationInFront.Behind_BothAxis;
            }

            // The labels reuse the same show flag, so the marker and its text appear and disappear
            // together.
            this.DrawCursorCenterPoint(cursor, subset, frequency, xii, yii, show, useFontScalingFactor);

            if (refresh)
            {
                // IsTraceNumber is one-based here, and the updater is addressed with the
                // zero-based value.
                this.chartPanel.ChartUpdater.RequestUpdate(this.IsTraceNumber - 1, true);
            }
        }

        /// <summary>
        /// Override without a refresh flag; it always requests a chart update and uses the fixed
        /// label size.
        /// </summary>
        protected override void DrawCursor(int cursor, int subset, double frequency, double xii, double yii, bool show)
        {
            this.DrawCursor(cursor, subset, frequency, xii, yii, show, true, false);
        }

        /// <summary>
        /// Builds two header rows. Column 1 holds the frequency, columns 3 and 5 hold real and
        /// imaginary ohms for the first signal, and columns 7 and 9 hold them for a second signal.
        /// Even columns get width 1 and act as spacers. chartData must hold at least one signal;
        /// any signal after the second is ignored.
        /// </summary>
        protected override void PrepareCursorTableColumns(
            TableAnnotationItems table, List<ChartSignal> chartData)
        {
            table.HeaderColumn = true;
            table.HeaderRows = 2;
            table.Text[1, 1] = "f/Hz";
            table.Justification[1, 1] = TAJustification.Center;
            table.ColumnWidth[2] = 1;
            // Row 0 carries the trace name tinted in that trace's line colour above both of its
            // columns, and row 1 carries the unit captions.
            SweepTraceSettings traceSettingsTR1 = this.chartPanel.GetTraceSettings(chartData[0].TraceNumber);
            table.Text[0, 3] = string.Format("TR{0}", chartData[0].TraceNumber);
            table.Justification[0, 3] = TAJustification.Center;
            table.Color[0, 3] = traceSettingsTR1.StyleHandler.TraceStyle.Color;
            table.Text[0, 5] = string.Format("TR{0}", chartData[0].TraceNumber);
            table.Justification[0, 5] = TAJustification.Center;
            table.Color[0, 5] = traceSettingsTR1.StyleHandler.TraceStyle.Color;
            table.Text[1, 3] = LocalizedStrings.Real + "/Ohm";
            table.Justification[1, 3] = TAJustification.Center;
            table.ColumnWidth[4] = 1;
            table.Text[1, 5] = LocalizedStrings.Imag + "/Ohm";
            table.Justification[1, 5] = TAJustification.Center;

            // The second trace's columns are laid out only when a second signal exists, keeping
            // the table as narrow as the data.
            if (chartData.Count > 1)
            {
                table.ColumnWidth[6] = 1;
                SweepTraceSettings traceSettingsTR2 = this.chartPanel.GetTraceSettings(chartData[1].TraceNumber);
                table.Text[0, 7] = string.Format("TR{0}", chartData[1].TraceNumber);
                table.Justification[0, 7] = TAJustification.Center;
                table.Color[0, 7] = traceSettingsTR2.StyleHandler.TraceStyle.Color;
                table.Text[0, 9] = string.Format("TR{0}", chartData[1].TraceNumber);
                table.Justification[0, 9] = TAJustification.Center;
                table.Color[0, 9] = traceSettingsTR2.StyleHandler.TraceStyle.Color;
                table.Text[1, 7] = LocalizedStrings.Real + "/Ohm";
                table.Justification[1, 7] = TAJustification.Center;
                table.ColumnWidth[8] = 1;
                table.Text[1, 9] = LocalizedStrings.Imag + "/Ohm";
                table.Justification[1, 9] = TAJustification.Center;
            }
        }

        /// <summary>
        /// Writes one cursor row whose column layout matches PrepareCursorTableColumns. The
        /// frequency is read from the cursor grid line, and each signal's complex value at that
        /// frequency is scaled by ReferenceResistance. Example: a real part of 0.5 with 50 Ohm
        /// shows as 25.
        /// </summary>
        protected override void FillCursorTableRow(TableAnnotationItems table, List<ChartSignal> chartData, int gridLine,
            int row)
        {
            double frequency = this.chartPanel.GetFrequencyFromCursorGrid(gridLine);

            table.Text[row, 1] = cursorTableDisplayConverter.ConvertToString(frequency);
            table.Justification[row, 1] = TAJustification.Right;
            table.Text[row, 3] =
                cursorTableDisplayConverter.ConvertToString(this.GetComplexValue(chartData[0].Subset, frequency).Real
                                                            * this.ReferenceResistance);
            table.Justification[row, 3] = TAJustification.Right;
            table.Text[row, 5] =
                cursorTableDisplayConverter.ConvertToString(this.GetComplexValue(chartData[0].Subset, frequency).Imag
                                                            * this.ReferenceResistance);
            table.Justification[row, 5] = TAJustification.Right;

            // Columns 7 and 9 are filled only when a second signal exists, matching the header
            // layout.
            if (chartData.Count > 1)
            {
                table.Text[row, 7] =
                    cursorTableDisplayConverter.ConvertToString(this.GetComplexValue(chartData[1].Subset, frequency).Real
                                                                * this.ReferenceResistance);
                table.Justification[row, 7] = TAJustification.Right;
                table.Text[row, 9] =
                    cursorTableDisplayConverter.ConvertToString(this.GetComplexValue(chartData[1].Subset, frequency).Imag
                                                                * this.ReferenceResistance);
                table.Justification[row, 9] = TAJustification.Right;
            }
        }

        /// <summary>
        /// Writes the difference row: frequency2 minus frequency1, and for each signal the complex
        /// value at frequency2 minus the one at frequency1, with both parts scaled to ohms.
        /// Example: values (1.0, 0.2) and (0.6, -0.1) at 50 Ohm give -20 and -15.
        /// </summary>
        protected override void FillDeltaTableRow(TableAnnotationItems table, List<ChartSignal> chartData, double frequency1,
            double frequency2, int row)
        {
            table.Text[row, 1] = cursorTableDisplayConverter.ConvertToString(frequency2 - frequency1);
            table.Justification[row, 1] = TAJustification.Right;
            table.Text[row, 3] = cursorTableDisplayConverter.ConvertToString(
                (this.GetComplexValue(chartData[0].Subset, frequency2)
                 - this.GetComplexValue(chartData[0].Subset, frequency1)).Real * this.ReferenceResistance);
            table.Justification[row, 3] = TAJustification.Right;
            table.Text[row, 5] = cursorTableDisplayConverter.ConvertToString(
                (this.GetComplexValue(chartData[0].Subset, frequency2)
                 - this.GetComplexValue(chartData[0].Subset, frequency1)).Imag * this.ReferenceResistance);
            table.Justification[row, 5] = TAJustification.Right;

            if (chartData.Count > 1)
            {
                table.Text[row, 7] = cursorTableDisplayConverter.ConvertToString(
                    (this.GetComplexValue(chartData[1].Subset, frequency2)
                     - this.GetComplexValue(chartData[1].Subset, frequency1)).Real * this.ReferenceResistance);
                table.Justification[row, 7] = TAJustification.Right;
                table.Text[row, 9] = cursorTableDisplayConverter.ConvertToString(
                    (this.GetComplexValue(chartData[1].Subset, frequency2)
                     - this.GetComplexValue(chartData[1].Subset, frequency1)).Imag * this.ReferenceResistance);
                table.Justification[row, 9] = TAJustification.Right;
            }
        }

        /// <summary>
        /// indexes[0] holds the "(R; X)" label and indexes[1] holds the frequency label. Both sit
        /// at the cursor point. If trace 1 has no style for this cursor, the colour stays
        /// SteelBlue, as in DrawCursor.
        /// </summary>
        private void DrawCursorCenterPoint(
            int cursor, int subset, double frequency, double xii, double yii, bool show, bool useFontScalingFactor)
        {
            string xLabelString = this.Labels.XLabelString;

            // The manager supplies two annotation slots for this cursor and subset, used below for
            // the resistance/reactance label and the frequency label.
            int[] indexes =
                this.mChartAnnotationManager.SmithSettings.GetCursorTextIndexes(cursor, subset);

            double r0 = this.sweepSettings.ReferenceResistance;

            // Both labels show ohms, so the normalized coordinates are scaled the same way as in
            // DrawCursor.
            double rii = xii * r0;

            double xiii = yii * r0;

            // The impedance values get an Ohm suffix and four decimals; the frequency gets Hz and
            // three decimals.
            var spdc = new SpecialDoubleConverter("0.0000 ", "Ohm", true, true);
            var sdc = new ScaleableDoubleConverter("0.000 ", "Hz", true);

            string resText = spdc.ConvertToString(rii);
            string reactText = spdc.ConvertToString(xiii);
            string frequencyText = sdc.ConvertToString(frequency);

            // This sets the text size for all graph annotations on the control, not just these
            // labels. With the flag set, a clipboard factor of 1.25 gives 125; without it, the
            // size is always 98.
            this.pepso1.PeFont.GraphAnnotationTextSize = useFontScalingFactor
                ? Convert.ToInt32(
                    100d
                    * CommonSettings.Instance.ChartClipboardFontScalingFactor)
                : 98;

            Color labelColor = Color.SteelBlue;
            List<CursorStyleSettings> cursorStyles = this.chartPanel.GetTraceSettings(1).StyleHandler.CursorStyles;
            CursorStyleSettings labelStyle = cursorStyles?.Find(s => s.CursorId == cursor);
            if (labelStyle != null)
            {
                labelColor = labelStyle.Color;
            }

            // r and x text
            this.pepso1.PeAnnotation.Graph.X[indexes[0]] = xii;
            this.pepso1.PeAnnotation.Graph.Y[indexes[0]] = yii;
            this.pepso1.PeAnnotation.Graph.Color[indexes[0]] = labelColor;
            // The frequency label copies this type code below, so changing it here changes both
            // labels.
            this.pepso1.PeAnnotation.Graph.Type[indexes[0]] = 25;
            this.pepso1.PeAnnotation.Graph.Text[indexes[0]] = "|c(" + resText + "; " + reactText + ")";

            // frequency text
            this.pepso1.PeAnnotation.Graph.X[indexes[1]] = xii;
            this.pepso1.PeAnnotation.Graph.Y[indexes[1]] = yii;
            this.pepso1.PeAnnotation.Graph.Color[indexes[1]] = labelColor;

            this.pepso1.PeAnnotation.Graph.Type[indexes[1]] = this.pepso1.PeAnnotation.Graph.Type[indexes[0]];
            this.pepso1.PeAnnotation.Graph.Text[indexes[1]] = "|C" + frequencyText;

            // Labels go in front of the y axis when shown, while the hotspot uses the x-axis
            // value. Hidden labels use the same Behind_BothAxis value as a hidden hotspot.
            AnnotationInFront order = AnnotationInFront.InFront_YAxis;
            if (!show)
            {
                order = AnnotationInFront.Behind_BothAxis;
            }

            // Applies the same ordering to every slot the manager returned, so a manager that
            // returns more slots still hides or shows all of them.
            for (var i = 0; i < indexes.Length; i++)
            {
                this.pepso1.PeAnnotation.Graph.InFront[indexes[i]] = order;
            }
        }

        /// <summary>
        /// After the base restyles the chart for the clipboard, cursors 0 and 1 are redrawn for
        /// each relevant signal. Each point is interpolated at the cursor's grid frequency and
        /// turned into chart coordinates. showCursorTable is passed as the font flag, so label size
        /// follows the clipboard scaling factor only when the table is shown.
        /// </summary>
        protected override void ChangeChartStyleForClipboard(
            bool clipping,
            bool useUnicode,
            Color deskColor,
            float fontScalingFactor,
            float dpiFontScalingFactor,
            bool subsetLineTypesForClipboard,
            Color gridlineColor,
            Color tickColor,
            bool showCursorTable)
        {
            base.ChangeChartStyleForClipboard(
                clipping,
                useUnicode,
                deskColor,
                fontScalingFactor,
                dpiFontScalingFactor,
                subsetLineTypesForClipboard,
                gridlineColor,
                tickColor,
                showCursorTable);

            List<ChartSignal> baseSweepSignals = this.GetCursorRelevantBaseSweepSignals();

            // The disabled check runs before redrawing. Because DrawCursor is called with show
            // true, skipping it is what keeps a hidden cursor hidden in the copy.
            if (!this.IsCursorDisabled(0))
            {
                foreach (ChartSignal s in baseSweepSignals)
                {
                    // Both are passed by reference to InterpolValues and start at -1 for each
                    // signal.
                    int index = -1, hotspotIndex = -1;
                    ComplexUI interpolatedValues = this.InterpolValues(
                        s.Subset, this.chartPanel.GetFrequencyFromCursorGrid(0), ref index, ref hotspotIndex);

                    double[] chartCoordinates = this.DataToChartConverter(interpolatedValues);

                    // Refresh is true, so an update is requested once per signal for each drawn
                    // cursor.
                    this.DrawCursor(
                        0,
                        s.Subset,
                        this.chartPanel.GetFrequencyFromCursorGrid(0),
                        chartCoordinates[0],
                        chartCoordinates[1],
                        true,
                        true,
                        showCursorTable);
                }
            }

            if (!this.IsCursorDisabled(1))
            {
                foreach (ChartSignal s in baseSweepSignals)
                {
                    int index = -1, hotspotIndex = -1;
                    ComplexUI interpolatedValues = this.InterpolValues(
                        s.Subset, this.chartPanel.GetFrequencyFromCursorGrid(1), ref index, ref hotspotIndex);

                    double[] chartCoordinates = this.DataToChartConverter(interpolatedValues);

                    this.DrawCursor(
                        1,
                        s.Subset,
                        this.chartPanel.GetFrequencyFromCursorGrid(1),
                        chartCoordinates[0],
                        chartCoordinates[1],
                        true,
                        true,
                        showCursorTable);
                }
            }
        }

        /// <summary>
        /// Builds a run of points with the real part fixed at x and the imaginary part stepping
        /// through each segment. For segment i, the points start at startXRing[i] and advance by
        /// |start - end| / pointsXRing[i]. Example: start 0, end 1, 4 points gives 0, 0.25, 0.5,
        /// 0.75, without the end value. The step is absolute, so values always rise from start. All
        /// three arrays must be at least as long as pointsXRing.
        /// </summary>
        private ComplexUI[] CalculateRCursor(
                double x, double y, float[] startXRing, float[] endXRing, int[] pointsXRing)
        {
            var xcoord = (float)x;
            // Despite its name, ycoord holds the x value and becomes the real part of every point.
            float ycoord = xcoord;

            var retQ = new Queue<ComplexUI>();
            for (var i = 0; i < pointsXRing.Length; i++)
            {
                int nPoints = pointsXRing[i];
                float start = startXRing[i];
                float end = endXRing[i];

                float stepsize = Math.Abs(start - end) / nPoints;
                float xStart = start;
                // A segment with zero points adds nothing, because the loop body never runs.
                for (var j = 0; j < nPoints; j++)
                {
                    var point = new ComplexUI(ycoord, xStart);

                    retQ.Enqueue(point);

                    xStart += stepsize;
                }
            }

            return retQ.ToArray();
        }

        /// <summary>
        /// Mirror of CalculateRCursor: the imaginary part is fixed at y and the real part steps
        /// through each segment. The steps and end values follow the same rules, with |start - end|
        /// / count as the step and the end not included.
        /// </summary>
        private ComplexUI[] CalculateXCursor(double x, double y, float[] startRRing, float[] endRRing, int[] pointsRRing)
        {
            var ycoord = (float)y;

            var retQ = new Queue<ComplexUI>();
            for (var i = 0; i < pointsRRing.Length; i++)
            {
                int nPoints = pointsRRing[i];
                float start = startRRing[i];
                float end = endRRing[i];

                float stepsize = Math.Abs(start - end) / nPoints;
                float xStart = start;
                for (var j = 0; j < nPoints; j++)
                {
                    var point = new ComplexUI(xStart, ycoord);

                    retQ.Enqueue(point);

                    xStart += stepsize;
                }
            }

            return retQ.ToArray();
        }

        public override Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart.XAxisType XAxisType
        {
            // Reports the Smith axis type regardless of zoom or data.
            get { return XAxisType.Smith; }
        }

        /// <summary>
        /// One name per subset currently on the control, made from the subset label combined with
        /// the Real and Imp captions.
        /// </summary>
        public override IList<string> XNames
        {
            get
            {
                var retList = new List<string>();
                for (var i = 0; i < this.pepso1.PeData.Subsets; i++)
                {
                    retList.Add(this.pepso1.PeString.SubsetLabels[i].EncapsulateType(
                                    LocalizedStrings.Real, LocalizedStrings.Imp));
                }

                return retList;
            }
        }

        /// <summary>
        /// Same as XNames, but uses the Imag caption for the vertical component.
        /// </summary>
        public override IList<string> YNames
        {
            get
            {
                var retList = new List<string>();
                for (var i = 0; i < this.pepso1.PeData.Subsets; i++)
                {
                    retList.Add(this.pepso1.PeString.SubsetLabels[i].EncapsulateType(
                                    LocalizedStrings.Imag, LocalizedStrings.Imp));
                }

                return retList;
            }
        }

        /// <summary>
        /// Turns on the base class's impedance transformation and fixes the manual y range to 0..1,
        /// matching ReadAxisRange's constant 1.
        /// </summary>
        public ChartSweepSmith(
            int isTraceNumber, SweepSettings sweepSettings, ChartLabels chartLabels, GChartPanel chartPanel)
            : base(isTraceNumber, sweepSettings, chartLabels, chartPanel)
        {
            mImpedanceTransformation = true;

            this.pepso1.PeGrid.Configure.ManualMinY = 0d;
            this.pepso1.PeGrid.Configure.ManualMaxY = 1d;
        }

        ~ChartSweepSmith()
        {
            // Detaches the custom grid number handler from pepso1 when this object is finalized.
            this.pepso1.PeCustomGridNumber -= this.pepso1_PeCustomGridNumber;
        }

        public override ChartConstantsEnums.BodeChartTypes ChartType
        {
            get
            {
                // Always reports the Smith sweep chart type.
                return ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith;
            }
        }

        /// <summary>
        /// Each axis value goes through ConvertChartToDoubleValue for its own axis, and the pair
        /// becomes a complex value with no reflection transform applied.
        /// </summary>
        protected override ComplexUI ChartToDataConverter(double xii, double yii)
        {
            xii = this.ConvertChartToDoubleValue(xii, ChartConstantsEnums.ChartAxis.X);
            yii = this.ConvertChartToDoubleValue(yii, ChartConstantsEnums.ChartAxis.Y);

            var complex = new ComplexUI(xii, yii);

            return complex;
        }

        protected override double[] DataToChartConverter(ComplexUI data)
        {
            // Data and chart coordinates are the same here: real becomes x and imaginary becomes
            // y.
            ComplexUI c = data;

            return new[] { c.Real, c.Imag };
        }

        public override double[] UpdateDataToChart(ComplexUI data)
        {
            // Unlike DataToChartConverter, this passes the value through ImpedanceFromReflection
            // before splitting it into x and y.
            ComplexUI cTransformed = BaseSweepPolar.ImpedanceFromReflection(data);

            return new[] { cTransformed.Real, cTransformed.Imag };
        }

        protected override ComplexUI DataToInterpolationFormat(ComplexUI data)
        {
            // Interpolation runs in the form produced by ReflectionFromImpedance.
            // InterpolationFormatToData must remain its inverse, or interpolated cursor values
            // would drift.
            return BaseSweepPolar.ReflectionFromImpedance(data);
        }

        protected override ComplexUI InterpolationFormatToData(ComplexUI interpolationFormat)
        {
            // Reverses DataToInterpolationFormat so that interpolated points come back in data
            // form.
            return BaseSweepPolar.ImpedanceFromReflection(interpolationFormat);
        }

        protected override void TransformZoomWindowToCartesianCoordinates(
            ref double dMinX, ref double dMinY, ref double dMaxX, ref double dMaxY)
        {
            // The base transform runs first. Each corner is then treated as a normalized impedance
            // z and mapped with (z - 1) / (z + 1). Examples: (1, 0) maps to (0, 0), (3, 0) maps to
            // (0.5, 0), and (0, 1) maps to (0, 1).
            base.TransformZoomWindowToCartesianCoordinates(ref dMinX, ref dMinY, ref dMaxX, ref dMaxY);

            // for diagonal zoom
            var convA = new ComplexUI(dMinX, dMinY);
            ComplexUI gammaA = (convA - new ComplexUI(1, 0d)) / (convA + new ComplexUI(1, 0d));
            var convB = new ComplexUI(dMaxX, dMaxY);
            ComplexUI gammaB = (convB - new ComplexUI(1, 0d)) / (convB + new ComplexUI(1, 0d));

            // The mapping can swap which corner is smaller on either axis, so minima and maxima
            // are taken again from both mapped corners.
            dMinX = Math.Min(gammaB.Real, gammaA.Real);
            dMaxX = Math.Max(gammaB.Real, gammaA.Real);
            dMinY = Math.Min(gammaB.Imag, gammaA.Imag);
            dMaxY = Math.Max(gammaB.Imag, gammaA.Imag);
        }

        /// <summary>
        /// Converts both axis values the same way as ChartToDataConverter, then moves the point
        /// into the gamma plane with TransformToGammaPlane.
        /// </summary>
        protected override double[] ChartToGammaPlaneConverter(double xii, double yii)
        {
            xii = this.ConvertChartToDoubleValue(xii, ChartConstantsEnums.ChartAxis.X);
            yii = this.ConvertChartToDoubleValue(yii, ChartConstantsEnums.ChartAxis.Y);

            var u = new ComplexUI(xii, yii);
            ComplexUI v = this.TransformToGammaPlane(u);

            return new[] { v.Real, v.Imag };
        }

        protected override double[] ChartToGammaPlaneConverter(double xii, double yii, double dummy)
        {
            // The third value plays no part; the call forwards to the two-argument overload.
            return this.ChartToGammaPlaneConverter(xii, yii);
        }

        protected override double[] DataToGammaPlaneConverter(double x, double y)
        {
            // Data values are already gamma-plane coordinates here, so they are returned
            // unchanged.
            return new[] { x, y };
        }

        protected override double[] DataToGammaPlaneConverter(double x, double y, double radius)
        {
            // The radius plays no part; the call forwards to the two-argument overload.
            return this.DataToGammaPlaneConverter(x, y);
        }

        protected override double[] GammaPlaneToDataConverter(double xGamma, double yGamma)
        {
            // Identity mapping, the counterpart of DataToGammaPlaneConverter.
            return new[] { xGamma, yGamma };
        }

        protected override bool IsDataInValidRange(double x, double y)
        {
            // Only the real part limits validity: any x of zero or more passes, and y is never
            // checked.
            return x >= 0d;
        }

        public override double ReadAxisRange()
        {
            // The range is always 1, matching the fixed manual y range set in the constructor.
            return 1;
        }

        #region ChartRelevantMethods

        protected override void InitChartType()
        {
            // Puts the control into impedance Smith-chart mode, which the rest of this class draws
            // on.
            this.pepso1.PePlot.SmithChart = SmithChart.Impedance;
        }

        /// <summary>
        /// The base fills e.NumberString first. The text up to the first '\0' is parsed in the
        /// current culture and multiplied by the reference resistance. Example: "0.5" with 50 Ohm
        /// becomes "25", and "2" with 1000 becomes "2,000" in an English culture. Any exception is
        /// logged and leaves the string as the base set it.
        /// </summary>
        protected override void CalculateCustomGridNumber(CustomGridNumberEventArgs e)
        {
            try
            {
                // PEgo wants the full scaled values e.g. 10 k instead of 10... and output as string without any unit;
                base.CalculateCustomGridNumber(e);

                double referenceResistance = this.sweepSettings.ReferenceResistance;

                // If no '\0' is present, IndexOf returns -1 and Substring throws, which the catch
                // below turns into a log entry.
                int index = e.NumberString.IndexOf('\0');
                string rightText = e.NumberString.Substring(0, index);

                double value = 0.0d;

                if (!double.TryParse(rightText, out value))
                {
                    // A leading minus is stripped and the rest parsed separately, then the sign is
                    // restored. An empty string throws at rightText[0] and is caught below.
                    if ((rightText[0] == '-') && (rightText.Length > 1))
                    {
                        rightText = rightText.Substring(1);
                        if (!double.TryParse(rightText, out value))
                        {
                            throw new FormatException("Cannot convert string -" + rightText + " to double");
                        }

                        value = -value;
                    }
                    else
                    {
                        throw new FormatException("Cannot convert string " + rightText + " to double");
                    }
                }

                var newValue = (double)(value * referenceResistance);
                // The pattern shows grouping separators and up to nine decimals, and it drops
                // trailing zeros.
                e.NumberString = newValue.ToString("#,##0.#########", CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(
                    "CalculateCustomGridNumber: Exception occured: " + ex.Message + Environment.NewLine + ex.StackTrace);

                return;
            }
        }

        protected override void DefineAnnotationManager()
        {
            // IsCursorDisabled, DrawCursor and DrawCursorCenterPoint all read annotation slots
            // from this Smith-type manager, so it must exist before any cursor is drawn.
            this.mChartAnnotationManager = new ChartAnnotationManager();
            this.mChartAnnotationManager.Charttype = ChartAnnotationManager.ChartType.Smith;
        }

        #endregion ChartRelevantMethods

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose and only if they were
            // created; the base is disposed in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pepso1 = new Gigasoft.ProEssentials.Pepso();
            this.SuspendLayout();
            // 
            // pepso1
            // 
            this.pepso1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pepso1.Location = new System.Drawing.Point(0, 0);
            this.pepso1.Name = "pepso1";
            this.pepso1.Size = new System.Drawing.Size(150, 150);
            this.pepso1.TabIndex = 0;
            this.pepso1.Text = "pepso1";
            // 
            // ChartSweepSmith
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pepso1);
            this.Name = "ChartSweepSmith";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
