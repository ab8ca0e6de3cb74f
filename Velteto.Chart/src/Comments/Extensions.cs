/*
 * Computes sizing factors for ProEssentials Pesgo and Pepso charts. One is a scale for annotation
 * text relative to the chart's own font controls; the other is a DPI factor from the control's
 * horizontal resolution. Each public method has one overload per chart type, and the DPI overloads
 * share one private mapping from DpiX to a fixed step.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Velteto.Chart.Comments
{
    public static class Extensions
    {
        /// <summary>
        /// Unlike the Pepso overload, the extra factor here is not range-checked.
        /// </summary>
        public static float GetPrefferedChartAnnotationTextSize(this Gigasoft.ProEssentials.Pesgo chart, float additionalSizeFactor = 1.0f)
        {
            float scalingfactor = 1.0f;

            // evaluate factor between chart internal annotation grid sizing
            int annotationSize = chart.PeFont.GraphAnnotationTextSize;
            float axisLabelCntl = chart.PeFont.SizeAxisLabelCntl;
            // Dividing 100 by the annotation size relates it to the axis label control: annotation
            // size 100 and label control 1.2 give 1.2. The int is promoted to float, so an
            // annotation size of 0 gives infinity rather than an exception.
            scalingfactor = (100f / annotationSize) * axisLabelCntl;

            scalingfactor *= additionalSizeFactor;

            return scalingfactor;
        }

        public static float GetPrefferedChartAnnotationTextSize(this Gigasoft.ProEssentials.Pepso chart, float additionalSizeFactor = 1.0f)
        {
            // The bounds are inclusive; this overload validates the factor and applies it to the
            // result.
            if(!additionalSizeFactor.IsBetween(0.5f, 1.5f, true))
                throw new ArgumentException("additionalSizeFactor must be in the range from 0.5 to 1.5");

            float scalingfactor = 1.0f;

            
            // evaluate factor between chart internal annotation grid sizing
            float gridNumberSizeCntl     = chart.PeFont.SizeGridNumberCntl;
            float HARDCODED_sizeOfAxesLabelRelativeToGridNumbers = 1.3f;
            float HARDCODED_sizeOfAxesLabelRelativeTesting = 0.75f;

            // The two constants multiply to 0.975, so the expected label size is just under the
            // grid number size control.
            float expectetAxesLabelFontsize = gridNumberSizeCntl * HARDCODED_sizeOfAxesLabelRelativeToGridNumbers * HARDCODED_sizeOfAxesLabelRelativeTesting;
            int   annotationSize            = chart.PeFont.GraphAnnotationTextSize;
            // With grid size control 1.0 and annotation size 100 the result is 0.975; a factor of
            // 1.2 then gives 1.17.
            scalingfactor = (100f / annotationSize) * expectetAxesLabelFontsize;

            scalingfactor *= additionalSizeFactor;

            return scalingfactor;
        }




        /// <summary>
        /// Returns the DpiX scaling factor in relation to 100% windows scaling
        /// </summary>
        public static float GetDpiXScalingFactor(this Gigasoft.ProEssentials.Pesgo chart)
        {
            float scalingFactor = 1.0f;

            // The Graphics object is only needed to read DpiX and is disposed right after.
            Graphics graphics = chart.CreateGraphics();
            scalingFactor *= Extensions.DpiXFactor(graphics);
            graphics.Dispose();

            return scalingFactor;
            
        }

        /// <summary>
        /// Returns the DpiX scaling factor in relation to 100% windows scaling
        /// </summary>
        public static float GetDpiXScalingFactor(this Gigasoft.ProEssentials.Pepso chart)
        {
            float _scalingFactor = 1.0f;

            Graphics graphics    = chart.CreateGraphics();
            _scalingFactor      *= Extensions.DpiXFactor(graphics);
            graphics.Dispose();

            return _scalingFactor;
        }

        /// <summary>
        /// Ignores the chart and returns the fixed base factor of 1.0.
        /// </summary>
        public static float GetDpiXFactor100Percent(this Gigasoft.ProEssentials.Pepso chart)
        {
           return Extensions.DpiXFactor100Percent();
        }

        public static float GetDpiXFactor100Percent(this Gigasoft.ProEssentials.Pesgo chart)
        {
            return Extensions.DpiXFactor100Percent();
        }

        /// <summary>
        /// Maps DpiX to one of three steps: below 120 gives 1.0, from 120 to below 144 gives 1.5,
        /// and 144 or above gives 2.0. So 96 yields 1.0 and 192 yields 2.0.
        /// </summary>
        private static float DpiXFactor(Graphics g)
        {
            float scalingFactor = g.DpiX;
            float retVal = Extensions.DpiXFactor100Percent();

            if (scalingFactor >= 120)
            {
                retVal = 1.50f;
            }
            // This check runs after the previous one, so for 144 or more it replaces 1.5 with 2.0.
            if (scalingFactor >= 144)
            {
                retVal = 2.0f;
            }
            return retVal;
            
        }

        private static float DpiXFactor100Percent()
        {
            return 1.0f;
        }


    }
}
