/*
 * Implements a frequency-axis sweep chart on a ProEssentials Pesgo control, mainly driving
 * measurement cursors, data-cursor markers and cursor headings through the control's line and
 * graph annotations. Annotation slots for each cursor and subset come from
 * mChartAnnotationManager, and each cursor draws a vertical line plus a horizontal line on the
 * subset's working axis. DefineCursor sets a cursor's style and colour with the lines hidden,
 * ShowCursor and DrawCursor then place them at a frequency and the value read there, and
 * DisableCursor hides them again. Redraws go through chartPanel.ChartUpdater, which is passed the
 * trace number minus one, and callers can turn off the refresh so that one update covers several
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart;
using Velteto.BodeAnalyzer.Helper;
using Velteto.Chart.Properties;

namespace Velteto.Chart
{
    public partial class ChartSweep : BaseSweep, IChart
    {
        #region controls

        /// <summary>
        /// Same value as int.MinValue, the y that ClearDataCursor passes when it parks a measure
        /// pointer.
        /// </summary>
        private const int NullDataValueY = -2147483648;
        private const int NullDataValueX = 0;
        private int moveSpeedX = 5;
        private double moveSpeedY = 2.0;

        #region private members
        private bool enableGraphicalInteraction = false;
        private bool pDragging = false;        // true if slider is being dragged
        BaseSweep.YAxisScaleControl mYScale = BaseSweep.YAxisScaleControl.Lin;
        BaseSweep.YAxisScaleControl mRYScale = BaseSweep.YAxisScaleControl.Lin;
        /// <summary>
        /// Subset and point index of the data point being dragged, kept together with pDragging.
        /// </summary>
        private int pDraggingSubIndex;
        private int pDraggingPointIndex;
        double xBeginBeforeScroll;
        private Point curpos = new Point();
        private int hotspotAnnotation = -1;
        private int addAnnoItemID = -1;
        private int deleteAnnoItemID = -1;
        System.ComponentModel.TypeConverter mFreqFormatter;
        System.ComponentModel.TypeConverter mLevelFormatter;
        TypeDescriptorContext mFreqContext;
        TypeDescriptorContext mLevelContext;
        /// <summary>
        /// Sized to the annotation manager's subset limit, so it can be indexed directly by subset
        /// number, as can mNegativeValueCounter.
        /// </summary>
        bool[] mNegLogValuesInitialized = new bool[ChartAnnotationManager.MaxNumberOfSubsets];
        /// <summary>
        /// Highest graph-annotation index written by ShowCursorHeadings; the hide branch clears up
        /// to and including it.
        /// </summary>
        int maxMarkedId = 0;
        int[] mNegativeValueCounter;
        ContextMenu mContextMenu = null;
        protected int tickTypeRadDenominator;
        protected int tickTypeRadDenominatorR;
        private System.ComponentModel.IContainer components;
        private Gigasoft.ProEssentials.Pesgo pesgo1;
        #endregion

        public ChartSweep(int isTraceNumber, SweepSettings sweepSettings, ChartLabels chartLabels, GChartPanel chartPanel)
            : base(isTraceNumber, sweepSettings, chartLabels, chartPanel)
        {
            // Must run first, because it creates pesgo1, which every later setting here writes to.
            InitializeComponent();

            this.isTraceNumber = isTraceNumber;
            this.chartLabels = chartLabels;
            this.sweepSettings = sweepSettings;
            this.chartPanel = chartPanel;
            this.mYScale = BaseSweep.YAxisScaleControl.Lin;

            mDefaultCursor = Cursors.Arrow;
            // Each custom cursor is built from an embedded resource byte array wrapped in a
            // MemoryStream.
            mZoomCursor = new Cursor(new MemoryStream(Resource.cursor1));
            mNegativeValueCounter = new int[ChartAnnotationManager.MaxNumberOfSubsets];
            mSizeLeftRightCursor = new Cursor(new MemoryStream(Resource.SizeLeftRight));
            mSizeUpDownCursor = new Cursor(new MemoryStream(Resource.SizeUpDown));

            mChartSize.Width = 150;
            mChartSize.Height = 70;

            // Stores the start of the x range of axis 0 for this chart type, as it stood when the
            // chart was built.
            this.xBeginBeforeScroll = this.ChartPanel.GetXRange(0, ChartType).Begin;

            this.pesgo1.PeAnnotation.Graph.TextDodge = 0;
            // a comment is moved with the mouse (BaseSweep.MovingComment), as on the polar charts
            this.pesgo1.PeAnnotation.Graph.Moveable = true;

            // With ExactMatch, a graph annotation becomes a hot spot only when the pointer is
            // exactly on it.
            this.pesgo1.PeUserInterface.HotSpot.GraphAnnotation = AnnotationHotSpot.ExactMatch;

            this.InitChartFirstTime();
        }


        /// <summary>
        ///     Gets or sets whether graphical data values can be changed with the mouse or not.
        /// </summary>
        public bool EnableGraphicalInteraction
        {
            get { return enableGraphicalInteraction; }
            set { enableGraphicalInteraction = value; }
        }

        public override int Subsets
        {
            get { return pesgo1.PeData.Subsets; }
        }

        private ScaleControl GetXAxisScaleControl()
        {
            return pesgo1.PeGrid.Configure.XAxisScaleControl;
        }

        /// <summary>
        /// Returns the right y axis scale only when one diagram shows both traces and the subset
        /// maps to working axis 1. In every other case the left y axis scale applies.
        /// </summary>
        private ScaleControl GetYAxisScaleControl(short subset)
        {
            if (chartPanel.Settings.DiagramCount == 1 && chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both)
            {
                int workingAxis = chartPanel.ChartMapper.GetWorkingAxis(subset);
                if (workingAxis == 0)
                    return pesgo1.PeGrid.Configure.YAxisScaleControl;
                else
                    return pesgo1.PeGrid.Configure.RYAxisScaleControl;
            }
            else
                return pesgo1.PeGrid.Configure.YAxisScaleControl;

        }

        #endregion

        #region methods

        #region interface implemntation

        /// <summary>
        /// For each cursor-relevant signal, reads the subset's value at the frequency and places
        /// the crosshair there with refresh off, then requests at most one update at the end.
        /// </summary>
        public override void ShowCursor(int cursor, double frequency, bool refresh)
        {
            base.ShowCursor(cursor, frequency, refresh);

            double value = 0;

            List<ChartSignal> cursorRelevantBaseSweepSignals = base.GetCursorRelevantBaseSweepSignals();
            foreach (ChartSignal sig in cursorRelevantBaseSweepSignals)
            {
                value = GetValue(sig.Subset, frequency);
                DrawCursor(cursor, sig, frequency, value, true, false);
            }

            if (refresh)
            {
                chartPanel.ChartUpdater.RequestUpdate(isTraceNumber - 1, true);
            }
        }

        /// <summary>
        /// Always reports false, whatever cursor or frequency is passed.
        /// </summary>
        public override bool IsCursorLocatedAt(int cursor, double frequency)
        {
            return false;
        }

        /// <summary>
        /// A cursor counts as disabled when none of the relevant signals has a vertical line that
        /// can be drawn (InFront other than Never). With no relevant signals it also returns true.
        /// </summary>
        public override bool IsCursorDisabled(int cursor)
        {
            List<ChartSignal> cursorRelevantBaseSweepSignals = base.GetCursorRelevantBaseSweepSignals();
            foreach (ChartSignal sig in cursorRelevantBaseSweepSignals)
            {
                int index = mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, sig.Subset);
                // Any single visible vertical line is enough to treat the cursor as enabled.
                if (pesgo1.PeAnnotation.Line.XAxisInFront[index] != AnnotationInFront.Never)
                {
                    return false;
                }
            }

            return true;
        }

        //DisableCursor in one trace frequency chart
        //made for when we have variable number of subsets in one pesgoA
        public override void DisableCursor(int cursor, List<ChartSignal> signals, bool refresh)
        {
            base.DisableCursor(cursor, signals, refresh);

            //disable cursor on all subsets
            int index = 0;
            int hSignalIndex;
            foreach (ChartSignal sig in signals)
            {
                index = 0;
                index = mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, sig.Subset);
                pesgo1.PeAnnotation.Line.XAxisInFront[index] = Gigasoft.ProEssentials.Enums.AnnotationInFront.Never;
                pesgo1.PeAnnotation.Line.XAxis[index] = double.NaN;

                hSignalIndex = 0;
                hSignalIndex = mChartAnnotationManager.SweepSettings.GetHorizAnnotationIndex(cursor, sig.Subset);
                pesgo1.PeAnnotation.Line.YAxisInFront[hSignalIndex] = Gigasoft.ProEssentials.Enums.AnnotationInFront.Never;
                pesgo1.PeAnnotation.Line.YAxis[hSignalIndex] = double.NaN;
            }
            if (refresh)
            {
                chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber-1, true);
            }
        }

        /// <summary>
        /// Convenience overload that applies the disable to the signals the base class reports as
        /// cursor-relevant.
        /// </summary>
        public override void DisableCursor(int cursor, bool refresh)
        {
            List<ChartSignal> cursorRelevantBaseSweepSignals = base.GetCursorRelevantBaseSweepSignals();
            DisableCursor(cursor, cursorRelevantBaseSweepSignals, refresh);
        }

        /// <summary>
        /// Prepares the line annotations of each relevant subset with the cursor's style, weight
        /// and colour, but leaves them hidden with NaN positions. ShowCursor or DrawCursor later
        /// makes them visible.
        /// </summary>
        public override void DefineCursor(int cursor, Color color)
        {
            base.DefineCursor(cursor, color);

            List<ChartSignal> cursorRelevantBaseSweepSignals = base.GetCursorRelevantBaseSweepSignals();

            foreach (ChartSignal sig in cursorRelevantBaseSweepSignals)
            {
                short subsetForHAnnotation = sig.Subset;
                int workingAxis = chartPanel.ChartMapper.GetWorkingAxis(subsetForHAnnotation);
                // Selects the subset's axis on the control before its horizontal line annotation
                // is configured.
                pesgo1.PeGrid.WorkingAxis = workingAxis;
                int curIndex = 0;
                curIndex = mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, subsetForHAnnotation);

                //draw moving crosshair cursor
                pesgo1.PeAnnotation.Line.XAxis[curIndex] = double.NaN;
                pesgo1.PeAnnotation.Line.XAxisType[curIndex] = GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor));
                pesgo1.PeAnnotation.Line.XAxisColor[curIndex] = color;
                pesgo1.PeAnnotation.Line.XAxisInFront[curIndex] = Gigasoft.ProEssentials.Enums.AnnotationInFront.Never;

                //draw moving horizontal line cursor
                int curIndex2 = 0;
                curIndex2 = mChartAnnotationManager.SweepSettings.GetHorizAnnotationIndex(cursor, subsetForHAnnotation);
                pesgo1.PeAnnotation.Line.YAxis[curIndex2] = double.NaN;
                pesgo1.PeAnnotation.Line.YAxisType[curIndex2] = GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor));

                //make the halfway through curve on other line format
                if (workingAxis == 1)
                {
                    // For subsets on working axis 1, 1000 is added to the line type.
                    // ClearDataCursor tests for the same offset (Type >= 1000) on graph
                    // annotations.
                    pesgo1.PeAnnotation.Line.YAxisType[curIndex2] = (LineAnnotationType)(1000 + GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor)));
                }
                pesgo1.PeAnnotation.Line.YAxisColor[curIndex2] = color;
                pesgo1.PeAnnotation.Line.YAxisInFront[curIndex2] = AnnotationInFront.Never;
            }

            // Passes false as the second argument, unlike the show and clear paths, which pass
            // true.
            chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber-1, false);

        }

        /// <summary>
        /// Gives true only in zoom mode with the pointer hot-spotting an x or y grid line.
        /// IsOverZoomYGridLine accepts y grid lines only.
        /// </summary>
        private bool IsOverZoomGridLine(MouseEventArgs e)
        {
            if (ZoomMode)
            {
                HotSpotType hst = GetHotSpotType(e);
                if (hst == HotSpotType.XGridLine || hst == HotSpotType.YGridLine)
                    return true;
            }
            return false;
        }

        private bool IsOverZoomYGridLine(MouseEventArgs e)
        {
            if (ZoomMode)
            {
                HotSpotType hst = GetHotSpotType(e);
                if (hst == HotSpotType.YGridLine)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only stores the flag when showing. Hiding also parks every data-cursor marker of that
        /// base sweep straight away.
        /// </summary>
        public override void ShowDataCursor(int baseSweepIndex, bool showDataCursor)
        {
            this.mShowDataCursor = showDataCursor;

            if (!showDataCursor)
                this.ClearDataCursor(baseSweepIndex);

        }

        /// <summary>
        /// Every subset of the base sweep gets its measure-pointer annotation moved to x 0, y
        /// int.MinValue and set to Never. It keeps the annotation's current colour and whether its
        /// type carries the 1000 offset.
        /// </summary>
        public override void ClearDataCursor(int baseSweepIndex)
        {
            short[] subsets;
            ChartPanel.ChartMapper.GetSignals(baseSweepIndex, out subsets);

            bool needRepaint = false;
            for (int i = 0; i < subsets.Length; i++)
            {
                int index = mChartAnnotationManager.GetMeasurePointerAnnotationIndex(subsets[i]);
                // DrawCursorMarker reports whether something changed, so an update is requested
                // only when at least one marker needed repainting.
                needRepaint |= DrawCursorMarker(
                    index, 
                    0, 
                    int.MinValue, 
                    pesgo1.PeAnnotation.Graph.Color[index], 
                    GraphAnnotationType.ExtInstantaneousPointer, 
                    AnnotationInFront.Never, 
                    pesgo1.PeAnnotation.Graph.Type[index] >= 1000);

            }

            if (needRepaint)
            {
                chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
            }



        }

        protected override void FocusingSliderCursor(int cursor)
        {
            base.FocusingSliderCursor(cursor);
        }

        #endregion

        #region private methods


        /// <summary>
        /// Places one cursor's crosshair for one subset at (x, y). The vertical line is at the
        /// frequency x, and the horizontal line is at the value y on the subset's axis.
        /// </summary>
        private void DrawCursor(int cursor, ChartSignal signal, double x, double y, bool show, bool refresh)
        {
            short subset = signal.Subset;
            // Local that hides the field of the same name; only this slot index is used here.
            int hotspotAnnotation = mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, subset);

            double[] coords = new double[] { x, y };
            //determine only whether the signal is from left 
            //or right axis
            int workingAxis = chartPanel.ChartMapper.GetWorkingAxis(subset);
            pesgo1.PeGrid.WorkingAxis = workingAxis;

            pesgo1.PeAnnotation.Line.XAxis[hotspotAnnotation] = coords[0];
            pesgo1.PeAnnotation.Line.XAxisType[hotspotAnnotation] = GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor));
            pesgo1.PeAnnotation.Line.XAxisColor[hotspotAnnotation] = GetCursorColor(cursor);

            if (show)
            {
                // The cursor captured by the cursor bar is forced to the front. Other cursors are
                // drawn in front only while they are not hot-spotted.
                if (chartPanel.CursorBar.CapturedCursor == cursor)
                {
                    pesgo1.PeAnnotation.Line.XAxisInFront[hotspotAnnotation] = AnnotationInFront.Always;
                }
                else
                {
                    pesgo1.PeAnnotation.Line.XAxisInFront[hotspotAnnotation] = Gigasoft.ProEssentials.Enums.AnnotationInFront.IfNotHotSpotted;
                }
            }
            else
            {
                pesgo1.PeAnnotation.Line.XAxisInFront[hotspotAnnotation] = Gigasoft.ProEssentials.Enums.AnnotationInFront.Never;
            }


            int hSignalIndex = mChartAnnotationManager.SweepSettings.GetHorizAnnotationIndex(cursor, subset);
            // The horizontal line is always shown, even when show is false and the vertical line
            // is hidden.
            pesgo1.PeAnnotation.Line.YAxisInFront[hSignalIndex] = AnnotationInFront.Always;
            pesgo1.PeAnnotation.Line.YAxis[hSignalIndex] = coords[1];
            pesgo1.PeAnnotation.Line.YAxisType[hSignalIndex] = GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor));
            pesgo1.PeAnnotation.Line.YAxisColor[hSignalIndex] = GetCursorColor(cursor);
            pesgo1.PeAnnotation.Line.YAxisType[hSignalIndex] = GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor));

            //make the halfway through curve on other line format
            if (workingAxis == 1)
            {
                pesgo1.PeAnnotation.Line.YAxisType[hSignalIndex] = (LineAnnotationType)(1000 + GetCursorStyle(cursor).ToPeLineAnnotationType(GetCursorWeight(cursor)));
            }



            pesgo1.PeAnnotation.Line.YAxisInFront[hSignalIndex] = AnnotationInFront.Always;

            if (refresh)
            {
                chartPanel.ChartUpdater.RequestUpdate(IsTraceNumber - 1, true);
            }
        }

        /// <summary>
        /// Writes heading labels for cursors 0 and 1, starting at graph annotation 100. Each
        /// visible cursor takes two consecutive slots: one carries the cursor number as text at (0,
        /// 0), and the next sits beside the cursor line at the top of the axis rectangle with empty
        /// text.
        /// </summary>
        private void ShowCursorHeadings(bool show, bool useFontScalingFactor)
        {
            // Heading slots start at 100, and i moves past every slot written so that the next
            // cursor uses the following pair.
            int i = 100;
            if (show)
            {
                Rectangle rect = GetRectAxis();

                //if cursor is within graph area
                double minX = pesgo1.PeGrid.Zoom.Mode ? ConvertXLinLog(pesgo1.PeGrid.Zoom.MinX, false) : pesgo1.PeGrid.Configure.ManualMinX;
                double maxX = pesgo1.PeGrid.Zoom.Mode ? ConvertXLinLog(pesgo1.PeGrid.Zoom.MaxX, false) : pesgo1.PeGrid.Configure.ManualMaxX;

                //render cursor labels
                double cursor1Freq = chartPanel.GetFrequencyFromCursorGrid(0);
                if (!IsCursorDisabled(0) && cursor1Freq >= minX && cursor1Freq <= maxX)
                {
                    int freqCursorPixel = GetPixelXCoordinate(cursor1Freq) + rect.Left;

                    // The label offset grows with the clipboard font scaling factor. A factor of
                    // 1.8 gives 8 pixels, and 3.0 gives 8 + 1.2 * 1.5 = 9.8, which rounds to 10.
                    int shift = Convert.ToInt32(8 + (CommonSettings.Instance.ChartClipboardFontScalingFactor - 1.8) * 1.5);
                    // The label sits 2 pixels right of the line if the space to the right edge is
                    // more than shift + 2 pixels, and shift pixels to the left otherwise. With
                    // Left 50, Width 400, pixel 445 and shift 8, the space is 5, so the offset is
                    // -8.
                    int shift2 = (((rect.Width + rect.Left) - freqCursorPixel) > (shift + 2)) ? 2 : -shift;

                    pesgo1.PeAnnotation.Graph.X[i] = 0;
                    pesgo1.PeAnnotation.Graph.Y[i] = 0;
                    pesgo1.PeAnnotation.Graph.Type[i] = 84;
                    pesgo1.PeAnnotation.Graph.Text[i++] = "1";
                    pesgo1.PeAnnotation.Graph.FontSize[i] = useFontScalingFactor ? (float)CommonSettings.Instance.ChartClipboardFontScalingFactor : 2.0F;
                    pesgo1.PeAnnotation.Graph.X[i] = GetXFromPoint(new Point(freqCursorPixel + shift2, 0));
                    pesgo1.PeAnnotation.Graph.Y[i] = GetMouseXYFromPoint(new Point(freqCursorPixel, rect.Top))[1];
                    pesgo1.PeAnnotation.Graph.Type[i] = 86;
                    pesgo1.PeAnnotation.Graph.Color[i] = GetCursorColor(0);
                    pesgo1.PeAnnotation.Graph.Bold[i] = false;
                    pesgo1.PeAnnotation.Graph.Text[i++] = "";
                }

                double cursor2Freq = chartPanel.GetFrequencyFromCursorGrid(1);
                if (!IsCursorDisabled(1) && cursor2Freq >= minX && cursor2Freq <= maxX)
                {
                    // Same placement as cursor 1, using cursor 2's frequency and colour.
                    int freqCursorPixel = GetPixelXCoordinate(cursor2Freq) + GetRectAxis().Left;

                    int shift = Convert.ToInt32(8 + (CommonSettings.Instance.ChartClipboardFontScalingFactor - 1.8) * 1.5);
                    int shift2 = (((rect.Width + rect.Left) - freqCursorPixel) > (shift + 2)) ? 2 : -shift;

                    pesgo1.PeAnnotation.Graph.X[i] = 0;
                    pesgo1.PeAnnotation.Graph.Y[i] = 0;
                    pesgo1.PeAnnotation.Graph.Type[i] = 84;
                    pesgo1.PeAnnotation.Graph.Text[i++] = "2";
                    pesgo1.PeAnnotation.Graph.FontSize[i] = useFontScalingFactor ? (float)CommonSettings.Instance.ChartClipboardFontScalingFactor : 2.0F;
                    int lineLength = Convert.ToInt32(System.Math.Round(1.2 * CommonSettings.Instance.ChartClipboardFontScalingFactor));
                    pesgo1.PeAnnotation.Graph.X[i] = GetXFromPoint(new Point(freqCursorPixel + shift2, 0));
                    pesgo1.PeAnnotation.Graph.Y[i] = GetMouseXYFromPoint(new Point(freqCursorPixel, rect.Top))[1];
                    pesgo1.PeAnnotation.Graph.Type[i] = 86;
                    pesgo1.PeAnnotation.Graph.Color[i] = GetCursorColor(1);
                    pesgo1.PeAnnotation.Graph.Bold[i] = false;
                    pesgo1.PeAnnotation.Graph.Text[i++] = "";
                }

                // Reinitialises the control so the new annotations take effect, then remembers the
                // last slot index for the hide branch.
                pesgo1.PeFunction.ReinitializeResetImage();
                maxMarkedId = i;
            }
            else
            {
                // The do-while runs at least once, so index 100 is hidden even if no headings were
                // ever written and maxMarkedId is still 0.
                do
                {
                    //hide heading annotations
                    pesgo1.PeAnnotation.Graph.Type[i] = -1;
                }
                while (++i <= maxMarkedId);
            }
        }

        #endregion
        #region IChart Members

        public override XAxisType XAxisType
        {
            get
            {
                return Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Chart.XAxisType.Frequency;
            }
        }

        /// <summary>
        /// Builds one name per subset from its label. If the panel has chart labels with a
        /// non-blank YUnit, the unit is appended after a slash, so a label "Gain" with unit "dB"
        /// gives "Gain/dB".
        /// </summary>
        public override IList<string> YNames
        {
            get
            {
                List<string> nameList = new List<string>();
                for (int i = 0; i < pesgo1.PeData.Subsets; i++)
                {
                    ChartLabels labels = chartPanel.getChartLabels(pesgo1.PeString.SubsetLabels[i]);
                    nameList.Add((labels == null || String.IsNullOrWhiteSpace(labels.YUnit)) ?
                        pesgo1.PeString.SubsetLabels[i] :
                        string.Format("{0}/{1}", pesgo1.PeString.SubsetLabels[i], labels.YUnit));
                }

                return nameList;
            }
        }

        public override IList<IList<double>> XValues
        {
            get
            {
                return pesgo1.PeData.Xii.ToList();
            }
        }

        public override IList<IList<double>> YValues
        {
            get
            {
                return pesgo1.PeData.Yii.ToList();
            }
        }

        #endregion

        /// <summary>
        /// Gets the frequencies from array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns></returns>
        public double[] GetFrequenciesFromArray(Array array)
        {
            if (array == null)
                return null;

            double[] doubleArray = new double[array.GetLength(0)];
            for (int i = 0; i < array.GetLength(0); i++)
            {
                doubleArray[i] = Convert.ToDouble(array.GetValue(i, 0));
            }

            return doubleArray;
        }
        #endregion
    }
}
