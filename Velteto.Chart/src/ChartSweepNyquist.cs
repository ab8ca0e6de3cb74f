/*
 * Converts between a sweep's complex values and a ProEssentials polar chart drawn as a Nyquist
 * plot. Each point is stored on the chart as an angle in degrees and a magnitude, and is turned
 * back into real and imaginary parts when read from the chart. The unit-circle plane used for
 * positions is the complex plane divided by the radius of the magnitude axis. DefineAxisRange sets
 * that radius, and ReadAxisRange and all the unit-plane conversions read it back, so those
 * conversions depend on the axis range already being defined.
 */
using System;
using System.Drawing;
using Velteto.BodeAnalyzer.BodeLibrary;
using Helper = Velteto.BodeAnalyzer.Helper;

namespace Velteto.Chart
{
    /// <summary>
    /// Nyquist diagram of a sweep: the complex response drawn in the complex plane (real to the
    /// right, imaginary up), one point per frequency. On the polar graph the data are kept as angle
    /// and magnitude, like the polar chart; the axes are labelled with real and imaginary values.
    /// </summary>
    public class ChartSweepNyquist : BaseSweepPolar
    {
        public ChartSweepNyquist(int isTraceNumber, SweepSettings sweepSettings, ChartLabels chartLabels, GChartPanel chartPanel)
            : base(isTraceNumber, sweepSettings, chartLabels, chartPanel)
        {
            mImpedanceTransformation = false;
        }

        public override ChartConstantsEnums.BodeChartTypes ChartType
        {
            get { return ChartConstantsEnums.BodeChartTypes.SweepFrequencyNyquist; }
        }

        protected override void DefineAnnotationManager()
        {
            this.mChartAnnotationManager = new ChartAnnotationManager();
            this.mChartAnnotationManager.Charttype = ChartAnnotationManager.ChartType.Nyquist;
        }

        protected override void InitChartType()
        {
            // Switching the Smith chart off leaves a plain polar grid, so the radius is the
            // magnitude itself.
            pepso1.PePlot.SmithChart = Gigasoft.ProEssentials.Enums.SmithChart.None;
        }

        protected override double[] DataToChartConverter(Helper.ComplexUI data)
        {
            // Order is angle, then magnitude; for example 1 + 1j becomes { 45, 1.414 }.
            return new double[] { data.ArgDeg, data.Abs };
        }

        public override double[] UpdateDataToChart(Helper.ComplexUI data)
        {
            return DataToChartConverter(data);
        }

        protected override Helper.ComplexUI ChartToDataConverter(double xii, double yii)
        {
            double angle = ConvertChartToDoubleValue(xii, ChartConstantsEnums.ChartAxis.X);
            double magnitude = ConvertChartToDoubleValue(yii, ChartConstantsEnums.ChartAxis.Y);
            // Polar back to rectangular: 45° with magnitude 1.414 gives about 1 + 1j.
            return new Helper.ComplexUI(magnitude * Math.Cos(BodeMath.DegToRad(angle)), magnitude * Math.Sin(BodeMath.DegToRad(angle)));
        }

        protected override double[] ChartToGammaPlaneConverter(double xii, double yii)
        {
            return ChartToGammaPlaneConverter(xii, yii, this.ReadAxisRange());
        }

        protected override double[] ChartToGammaPlaneConverter(double xii, double yii, double radius)
        {
            Helper.ComplexUI c = ChartToDataConverter(xii, yii);
            // Dividing by the axis radius maps the outer circle to 1; with radius 2, the value 1 +
            // 1j lands at (0.5, 0.5).
            return new double[] { c.Real / radius, c.Imag / radius };
        }

        protected override double[] DataToGammaPlaneConverter(double x, double y)
        {
            return DataToGammaPlaneConverter(x, y, this.ReadAxisRange());
        }

        protected override double[] DataToGammaPlaneConverter(double x, double y, double radius)
        {
            // Here x and y are already the real and imaginary parts, so only the scaling by the
            // radius is applied.
            return new double[] { x / radius, y / radius };
        }

        protected override double[] GammaPlaneToDataConverter(double xGamma, double yGamma)
        {
            double r = ReadAxisRange();
            return new double[] { xGamma * r, yGamma * r };
        }

        protected override bool IsDataInValidRange(double x, double y)
        {
            // Only y is compared with the radius; x is not checked.
            return Math.Abs(y) <= ReadAxisRange();
        }

        public override double ReadAxisRange()
        {
            return pepso1.PeGrid.Configure.ManualMaxY;
        }

        protected override void DefineAxisRange()
        {
            pepso1.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;
            pepso1.PeGrid.Configure.ManualMinY = 0;
            // The magnitude axis is pinned to 0..radius. The radius comes from the chart panel for
            // the zero-based trace index (trace number minus one).
            pepso1.PeGrid.Configure.ManualMaxY = ChartPanel.GetYRange(isTraceNumber - 1, ChartType).Radius;
        }

        /// <summary>Radial grid numbers are the magnitude; angle numbers run -180..180°.</summary>
        protected override void CalculateCustomGridNumber(Gigasoft.ProEssentials.EventArg.CustomGridNumberEventArgs e)
        {
            if (e.AxisType == 2 || e.AxisType == 3)
            {
                // Angles above 180 are shifted down by a full turn, so 270 is labelled -90°.
                double value = e.NumberValue > 180 ? e.NumberValue - 360.0 : e.NumberValue;
                e.NumberString = value.ToString() + "°";
            }
            else
            {
                e.NumberString = new Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter("0", "", true, true).ConvertToString(e.NumberValue);
            }
        }
    }
}
