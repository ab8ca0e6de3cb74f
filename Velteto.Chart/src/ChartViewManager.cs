/*
 * Keeps the view state for four Bode chart types (sweep, polar, Smith and Nyquist): X and Y axis
 * ranges, zoom flags and radii, plus a separate inner-frame range pair that has no zoom logic.
 * Callers push ranges through SetXYRange or SetXYRangeInnerFrame. These copy the values into
 * RangeMinMax objects the manager already owns, and the chart-type setters also recompute zoom
 * flags as they go. GetXRange and GetYRange hand out those same stored objects, so an update
 * appears at once through any reference taken earlier. GetChartZoomingState reads the flags back,
 * and ResetAllChartZoomingStates clears most of them.
 */
using System;
using System.Linq;
using Velteto.BodeAnalyzer.BodeLibrary;
namespace Velteto.Chart
{
    /// <summary>
    /// Holds axis ranges, zoom flags and radii for each chart type, with two slots per type indexed
    /// by idx (0 or 1); any other idx throws from the setters and zoom accessors.
    /// </summary>
    internal class ChartViewManager
    {
        #region private_variables

        /// <summary>
        /// The single X zoom flag for the sweep chart, shared by both slots; SetXRange writes it
        /// and it is the only flag GetChartZoomingState reports for sweep.
        /// </summary>
        private Boolean chartZoomingStateX =false;

        /// <summary>
        /// Sweep X ranges; SetXRange keeps both slots equal because the sweep X axis is shared.
        /// </summary>
        private RangeMinMax[] xRange = new RangeMinMax[ 2 ];

        /// <summary>
        /// Polar X ranges, one per slot; SetXRange overwrites these objects in place and recomputes
        /// the polar X flag from the stored values.
        /// </summary>
        private RangeMinMax[] xRangePolar = new RangeMinMax[2];

        private RangeMinMax[] xRangeSmith = new RangeMinMax[2];

        private RangeMinMax[] xRangeNyquist = new RangeMinMax[2];

        /// <summary>
        /// Sweep Y ranges; unlike sweep X, SetYRange updates each slot on its own and computes no
        /// zoom flag for sweep.
        /// </summary>
        private RangeMinMax[] yRange = new RangeMinMax[ 2 ];

        private RangeMinMax[] yRangePolar = new RangeMinMax[2];

        private RangeMinMax[] yRangeSmith = new RangeMinMax[2];

        private RangeMinMax[] yRangeNyquist = new RangeMinMax[2];

        /// <summary>
        /// The inner-frame Y ranges are reached only through GetYRangeInnerFrame and
        /// SetXYRangeInnerFrame and carry no zoom flags.
        /// </summary>
        private RangeMinMax[] yRangeInnerFrame = new RangeMinMax[2];

        private RangeMinMax[] xRangeInnerFrame = new RangeMinMax[2];

        /// <summary>
        /// Sweep Y flags, written only through SetChartZoomingStateY with SweepFrequency and
        /// cleared by ResetAllChartZoomingStates.
        /// </summary>
        private Boolean[] chartZoomingStateY = new Boolean[2];

        /// <summary>
        /// GetChartZoomingState reports this polar Y flag for polar charts; SetYRange sets it when
        /// the polar Y range changes.
        /// </summary>
        private Boolean[] chartPolarZoomingStateY = new Boolean[2];

        private Boolean[] chartSmithZoomingStateY = new Boolean[2];

        private Boolean[] chartNyquistZoomingStateY = new Boolean[2];

        /// <summary>
        /// Per-slot polar X flag, written by SetXRange through SetChartZoomingStateX;
        /// GetChartZoomingState does not read it.
        /// </summary>
        private Boolean[] chartPolarZoomingStateX = new Boolean[2];

        private Boolean[] chartSmithZoomingStateX = new Boolean[2];

        private Boolean[] chartNyquistZoomingStateX = new Boolean[2];

        /// <summary>
        /// Per-slot radii for the polar chart; like the Smith and Nyquist arrays below, they start
        /// at 1.0 in the constructor.
        /// </summary>
        private Double[] radiusPolar = new Double[2];

        private Double[] radiusSmith = new Double[2];

        private Double[] radiusNyquist = new Double[2];

        #endregion

        #region public_methods

        /// <summary>
        /// Fills every range slot with an object, so the getters never return null for a known
        /// chart type with idx 0 or 1. The setters also rely on this, because they call Equals on
        /// the stored object and then write into it.
        /// </summary>
        public ChartViewManager()
        {
            // The sweep, polar, Smith and Nyquist X ranges and both inner-frame ranges use the
            // parameterless RangeMinMax constructor.
            this.xRange[0] = new RangeMinMax();
            this.xRange[1] = new RangeMinMax();
            this.xRangePolar[0] = new RangeMinMax();
            this.xRangePolar[1] = new RangeMinMax();
            this.xRangeSmith[0] = new RangeMinMax();
            this.xRangeSmith[1] = new RangeMinMax();
            this.xRangeNyquist[0] = new RangeMinMax();
            this.xRangeNyquist[1] = new RangeMinMax();

            this.yRangeInnerFrame[0] = new RangeMinMax();
            this.yRangeInnerFrame[1] = new RangeMinMax();

            this.xRangeInnerFrame[0] = new RangeMinMax();
            this.xRangeInnerFrame[1] = new RangeMinMax();

            // Y ranges start at -10..10 for Begin, Min, End and Max; X ranges keep the RangeMinMax
            // defaults.
            this.yRange[0] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRange[1] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRangePolar[0] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRangePolar[1] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRangeSmith[0] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRangeSmith[1] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRangeNyquist[0] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);
            this.yRangeNyquist[1] = new RangeMinMax(-10.0, -10.0, 10.0, 10.0);

            // Boolean arrays already start false, so these lines only spell out the initial state;
            // the per-slot X flags for polar, Smith and Nyquist keep their default false.
            this.chartZoomingStateY[0] = false;
            this.chartZoomingStateY[1] = false;
            this.chartZoomingStateX = false;
            this.chartPolarZoomingStateY[0] = false;
            this.chartPolarZoomingStateY[1] = false;
            this.chartSmithZoomingStateY[0] = false;
            this.chartSmithZoomingStateY[1] = false;
            this.chartNyquistZoomingStateY[0] = false;
            this.chartNyquistZoomingStateY[1] = false;

            // Every radius slot starts at 1.0.
            this.radiusPolar[0] =1.0;
            this.radiusPolar[1] = 1.0;
            this.radiusSmith[0] =1.0;
            this.radiusSmith[1] = 1.0;
            this.radiusNyquist[0] =1.0;
            this.radiusNyquist[1] = 1.0;
        }

        /// <summary>
        /// Sweep ignores idx and the Y flags and reports only the shared X zoom flag; polar, Smith
        /// and Nyquist report their per-slot Y flag.
        /// </summary>
        public Boolean GetChartZoomingState(int idx, ChartConstantsEnums.BodeChartTypes chartType)
        {
            // The circular chart types index into per-slot Y flag arrays without a try/catch, so
            // an idx outside 0..1 throws here, whereas GetXRange and GetYRange return a detached
            // object instead.
            if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
                return chartPolarZoomingStateY[idx];
            else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
                return chartSmithZoomingStateY[idx];
            else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
                return chartNyquistZoomingStateY[idx];
            else
            {
                // Any chart type not matched above also lands here and reports the sweep X flag.
                if (this.chartZoomingStateX == true)
                    return true;
                else
                    return false;

            }
            
        }

        /// <summary>
        /// Sweep has one X flag shared by both slots, so idx is ignored for it; unknown chart types
        /// are silently ignored.
        /// </summary>
        public void SetChartZoomingStateX(int idx, Boolean state, ChartConstantsEnums.BodeChartTypes chartType)
        {
            // For SweepFrequency idx is never used, but for the three circular types it indexes a
            // two-element array and must be 0 or 1.
            if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
                chartZoomingStateX = state;
            else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
                chartPolarZoomingStateX[idx] = state;
            else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
                chartSmithZoomingStateX[idx] = state;
            else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
                chartNyquistZoomingStateX[idx] = state;
        }

        /// <summary>
        /// Every known type has per-slot Y flags, sweep included, so idx is always used here; an
        /// unknown chart type writes nothing.
        /// </summary>
        public void SetChartZoomingStateY(int idx, Boolean state, ChartConstantsEnums.BodeChartTypes chartType)
        {
            if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
                chartZoomingStateY[idx] = state;
            else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
                chartPolarZoomingStateY[idx] = state;
            else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
                chartSmithZoomingStateY[idx] = state;
            else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
                chartNyquistZoomingStateY[idx] = state;
        }

        /// <summary>
        /// The per-slot X flags for polar, Smith and Nyquist are left untouched here.
        /// </summary>
        public void ResetAllChartZoomingStates()
        {
            // The bound of 2 matches the length of every flag array.
            for (int i = 0; i < 2; i++)
            {
                chartPolarZoomingStateY[i] = false;
                chartSmithZoomingStateY[i] = false;
                chartZoomingStateY[i] = false;
                chartNyquistZoomingStateY[i] = false;
            }
            // The shared sweep X flag is cleared once, outside the loop.
            chartZoomingStateX = false;
        }

        /// <summary>
        /// Zoomed when either edge lies inside the full extent, e.g. Begin 10, Min 1 gives true; a
        /// Begin or End of 0 counts as not zoomed on that side.
        /// </summary>
        public Boolean CalculateSweepXZoomingState(RangeMinMax xRange)
        {
            // Each side starts out zoomed and is cleared when its edge reaches or passes the full
            // extent. For example, Begin 1, Min 1, End 100, Max 100 gives false, while the same
            // with End 50 gives true. SetXRange calls this only after its own null check.
            Boolean beginZoomingState = true;
            Boolean endZoomingState = true;

            if (xRange.Begin == 0 || xRange.Begin <= xRange.Min)
                beginZoomingState = false;

            if (xRange.End == 0 || xRange.End >= xRange.Max)
                endZoomingState = false;

            if (beginZoomingState || endZoomingState)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Copies range into the stored instance field by field instead of replacing it, so
        /// references handed out by GetXRange stay live; returns true only when something changed.
        /// </summary>
        private Boolean SetXRange(RangeMinMax range, int idx, ChartConstantsEnums.BodeChartTypes chartType)
        {
            // A null range leaves both the stored range and the zoom flags untouched and reports
            // no change.
            if (null == range)
                return false;

            Boolean update = false;

            if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
            {
                // Both sweep slots receive the same X range, whatever idx is.
                for (int i = 0; i < 2; i++)
                {
                    // GetXRange returns the stored object, so these assignments change the
                    // manager's own state; the copy happens only when RangeMinMax.Equals reports a
                    // difference.
                    var xRange = GetXRange(i, chartType);
                    if (!xRange.Equals(range))
                    {
                        xRange.Begin = range.Begin;
                        xRange.End = range.End;
                        xRange.Min = range.Min;
                        xRange.Max = range.Max;
                        xRange.Radius = range.Radius;
                        update = true;
                    }
                }
                // The sweep zoom flag is recomputed even when nothing changed.
                Boolean zoomingState = CalculateSweepXZoomingState(range);
                // idx is passed along, but SetChartZoomingStateX ignores it for sweep and writes
                // the single shared flag.
                SetChartZoomingStateX(idx, zoomingState, chartType);
            }
            else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
            {
                // Unlike sweep, only the addressed polar slot is updated.
                var xRange = GetXRange(idx, chartType);
                if (!xRange.Equals(range))
                {
                    xRange.Begin = range.Begin;
                    xRange.End = range.End;
                    xRange.Min = range.Min;
                    xRange.Max = range.Max;
                    xRange.Radius = range.Radius;
                    update = true;
                }
                // The flag is computed from the stored object after the copy, so an unchanged
                // range still refreshes it.
                Boolean zoomingState = false;
                // The circular charts count as unzoomed only when |Begin|, |End| and |Radius| all
                // match, e.g. -1, 1, 1 gives false and -0.5, 1, 1 gives true.
                if (Math.Abs(xRange.Begin) != Math.Abs(xRange.End) || Math.Abs(xRange.Begin) != Math.Abs(xRange.Radius))
                    zoomingState = true;
                SetChartZoomingStateX(idx, zoomingState, chartType);
            }
            else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
            {
                // Smith follows the same copy-then-flag steps as polar, on its own slot arrays.
                var xRange = GetXRange(idx, chartType);
                if (!xRange.Equals(range))
                {
                    xRange.Begin = range.Begin;
                    xRange.End = range.End;
                    xRange.Min = range.Min;
                    xRange.Max = range.Max;
                    xRange.Radius = range.Radius;
                    update = true;
                }
                // This uses the same symmetric-extent test as polar: Begin -1, End 1, Radius 1
                // gives false and Begin -1, End 2, Radius 1 gives true.
                Boolean zoomingState = false;
                if (Math.Abs(xRange.Begin) != Math.Abs(xRange.End) || Math.Abs(xRange.Begin) != Math.Abs(xRange.Radius))
                    zoomingState = true;
                SetChartZoomingStateX(idx, zoomingState, chartType);
            }
            else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
            {
                // Nyquist repeats the polar steps on the Nyquist arrays.
                var xRange = GetXRange(idx, chartType);
                if (!xRange.Equals(range))
                {
                    xRange.Begin = range.Begin;
                    xRange.End = range.End;
                    xRange.Min = range.Min;
                    xRange.Max = range.Max;
                    xRange.Radius = range.Radius;
                    update = true;
                }
                Boolean zoomingState = false;
                if (Math.Abs(xRange.Begin) != Math.Abs(xRange.End) || Math.Abs(xRange.Begin) != Math.Abs(xRange.Radius))
                    zoomingState = true;
                SetChartZoomingStateX(idx, zoomingState, chartType);

            }

            // A chart type matching no branch falls through here with update still false and no
            // state touched.
            return update;
           
        }

        /// <summary>
        /// Unlike SetXRange, the zoom flag is recomputed only when the range changed, and it is
        /// written to the Y flag.
        /// </summary>
        private Boolean SetYRange(RangeMinMax range, int idx, ChartConstantsEnums.BodeChartTypes chartType)
        {
            if (null == range)
                return false;

            Boolean update = false;
            // For an unknown chart type this returns a fresh RangeMinMax, so the copy goes to a
            // throwaway object yet still reports an update.
            var yRange = GetYRange(idx, chartType);
            // When the stored range equals the incoming one, the Y zoom flag keeps its earlier
            // value.
            if (!yRange.Equals(range))
            {
                yRange.Begin = range.Begin;
                yRange.End = range.End;
                yRange.Min = range.Min;
                yRange.Max = range.Max;
                yRange.Radius = range.Radius;
                update = true;
                // The sweep type takes no branch below, so a sweep Y change updates the range but
                // no flag.
                if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
                {
                    Boolean zoomingState = false;
                    // Worked case: Begin -2, End 2, Radius 2 gives false; Begin -2, End 3, Radius
                    // 2 gives true because |Begin| differs from |End|.
                    if (Math.Abs(yRange.Begin) != Math.Abs(yRange.End) || Math.Abs(yRange.Begin) != Math.Abs(yRange.Radius))
                        zoomingState = true;
                    SetChartZoomingStateY(idx, zoomingState, chartType);
                }
                else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
                {
                    Boolean zoomingState = false;
                    if (Math.Abs(yRange.Begin) != Math.Abs(yRange.End) || Math.Abs(yRange.Begin) != Math.Abs(yRange.Radius))
                        zoomingState = true;
                    SetChartZoomingStateY(idx, zoomingState, chartType);
                }
                else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
                {
                    Boolean zoomingState = false;
                    if (Math.Abs(yRange.Begin) != Math.Abs(yRange.End) || Math.Abs(yRange.Begin) != Math.Abs(yRange.Radius))
                        zoomingState = true;
                    SetChartZoomingStateY(idx, zoomingState, chartType);
                }
            }

            return update;
           
        }

        /// <summary>
        /// Both setters always run (no short-circuit), so the Y range is applied even when X
        /// changed.
        /// </summary>
        public Boolean SetXYRange(RangeMinMax xRange, RangeMinMax yRange, int idx, ChartConstantsEnums.BodeChartTypes chartType)
        {
            // Each setter returns false on its own for a null range, so a caller can pass null for
            // one axis to leave it as it is.
            Boolean  xUpdate = SetXRange(xRange, idx, chartType);
            Boolean  yUpdate = SetYRange(yRange, idx, chartType);


            // Reports true when either axis changed.
            if (xUpdate || yUpdate)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Returns the stored instance without a try/catch, so a caller that edits it changes the
        /// manager's state, and an idx outside 0..1 throws.
        /// </summary>
        public RangeMinMax GetYRangeInnerFrame( int idx )
        {
            return this.yRangeInnerFrame[ idx ];
        }

        /// <summary>
        /// Inner-frame updates copy values like SetXYRange but compute no zoom flags and take no
        /// chart type; both setters run before their results are combined.
        /// </summary>
        public Boolean SetXYRangeInnerFrame(RangeMinMax xRange, RangeMinMax yRange, int idx)
        {
            Boolean xUpdate = SetXRangeInnerFrame(xRange, idx);
            Boolean yUpdate = SetYRangeInnerFrame(yRange, idx);

            if (xUpdate || yUpdate)
                return true;
            else
                return false;

        }

        /// <summary>
        /// This follows the same copy-in-place steps as SetYRange, applied to the inner-frame Y
        /// slot.
        /// </summary>
        private Boolean SetYRangeInnerFrame(RangeMinMax range, int idx)
        {
            if (null == range)
                return false;

            Boolean update = false;
            // Since the getter returns the stored object, the property writes below go straight
            // into yRangeInnerFrame.
            RangeMinMax yRange = GetYRangeInnerFrame(idx);
            if (!yRange.Equals(range))
            {
                yRange.Begin = range.Begin;
                yRange.End = range.End;
                yRange.Min = range.Min;
                yRange.Max = range.Max;
                yRange.Radius = range.Radius;
                update = true;
            }

            return update;

        }

        public RangeMinMax GetXRangeInnerFrame(int idx)
        {
            return this.xRangeInnerFrame[idx];
        }

        /// <summary>
        /// This is the X counterpart of SetYRangeInnerFrame and has the same null and copy rules.
        /// </summary>
        private Boolean SetXRangeInnerFrame(RangeMinMax range, int idx)
        {
            if (null == range)
                return false;

            Boolean update = false;
            RangeMinMax xRange = GetXRangeInnerFrame(idx);
            if (!xRange.Equals(range))
            {
                xRange.Begin = range.Begin;
                xRange.End = range.End;
                xRange.Min = range.Min;
                xRange.Max = range.Max;
                xRange.Radius = range.Radius;
                update = true;
            }

            return update;

        }

        /// <summary>
        /// An unknown chart type or an idx outside 0..1 yields a new detached RangeMinMax, so
        /// writes to it are lost.
        /// </summary>
        public RangeMinMax GetXRange( int idx , ChartConstantsEnums.BodeChartTypes chartType )
        {
            // Known chart types return the stored object itself, which SetXRange then overwrites
            // field by field.
            try
            {
                if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
                {
                    return this.xRange[idx];
                }
                else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
                {
                    return this.xRangePolar[idx];
                }
                else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
                {
                    return this.xRangeSmith[idx];
                }
                else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
                {
                    return this.xRangeNyquist[idx];
                }
                else
                {
                    return new RangeMinMax();
                }
            }
            catch (IndexOutOfRangeException)
            {
                // A bad idx is caught here and turned into a default object, so a caller cannot
                // tell it apart from a real unset range.
                return new RangeMinMax();
            }
        }

        /// <summary>
        /// GetYRange mirrors GetXRange over the Y arrays; the result is the live stored object for
        /// known types and a detached default otherwise.
        /// </summary>
        public RangeMinMax GetYRange( int idx, ChartConstantsEnums.BodeChartTypes chartType )
        {
            try
            {
                if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequency)
                {
                    return this.yRange[idx];
                }
                else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar)
                {
                    return this.yRangePolar[idx];
                }
                else if (chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencySmith)
                {
                    return this.yRangeSmith[idx];
                }
                else if(chartType == ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist)
                {
                    return this.yRangeNyquist[idx];
                }
                else
                {
                    return new RangeMinMax();
                }
            }
            catch (IndexOutOfRangeException)
            {
                // This catch makes SetYRange copy into a throwaway object and report an update
                // when idx is outside 0..1.
                return new RangeMinMax();
            }
        }

        #endregion public_methods
    }
}
