using System;
namespace Velteto.BodeAnalyzer.BodeLibrary
{
    /// <summary>
    /// This class contains common used mathematical calculations.
    /// </summary>
    public static class BodeMath
    {
        /// <summary>
        /// Calculates the argument of the point (X,Y).
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static double Arg(double x, double y)
        {
            // Math.Sign throws ArithmeticException when y is NaN and x is 0; the catch turns that
            // into NaN.
            try
            {
                double ret = 0;

                // The result lies in (-π, π]. The negative x-axis gives +π, and the origin has no
                // angle, so it gives NaN.
                if( y == 0 )
                {
                    if(x > 0)
                        ret = 0;
                    else
                        if(x < 0)
                            ret = Math.PI;
                        else
                            ret = double.NaN;
                }
                else
                {
                    double phi = 0;

                    if( x == 0 )
                        ret = (Math.PI/2) * Math.Sign(y);
                    else
                        if( x > 0 )
                        {
                            phi = Math.Atan( Math.Abs(y/x) );
                            ret = phi * Math.Sign(y);
                        }

                    // In the left half-plane the first-quadrant angle is mirrored. Example: (-1,
                    // 1) gives π - π/4 = 3π/4, and (-1, -1) gives -3π/4.
                    if( x < 0 )
                    {
                        phi = Math.Atan( Math.Abs(y/x) );
                        ret = (Math.PI - phi) * Math.Sign(y);
                    }
                }
                return ret;
            }
            catch(Exception)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Calculates the argument of the point (X,Y).
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static double ArgDeg(double x, double y)
        {
            // Same range as Arg but in degrees, (-180, 180], with NaN at the origin.
            return BodeMath.Arg(x,y) * 180 / Math.PI;
        }

        /// <summary>
        /// Converts the argument form rad to deg.
        /// </summary>
        /// <param name="rad"></param>
        /// <returns></returns>
        public static double RadToDeg(double rad)
        {
            return rad * 180 / Math.PI;
        }

        /// <summary>
        /// Converts the argument form deg to rad.
        /// </summary>
        /// <param name="deg"></param>
        /// <returns></returns>
        public static double DegToRad(double deg)
        {
            return deg * Math.PI / 180;
        }

        /// <summary>
        /// Calculates the y value of an interpolated line through 
        /// (x1,y1)=(xStart,yStart) and (x2,y2)=(xStop,yStop). 
        /// </summary>
        /// <param name="xStart"></param>
        /// <param name="xStop"></param>
        /// <param name="yStart"></param>
        /// <param name="yStop"></param>
        /// <param name="xSearch"></param>
        /// <returns></returns>
        public static double LinInterpol(double xStart, double xStop, double yStart, double yStop, double xSearch)
        {
            if(xStart == xStop)
                return yStart;

            if(xStart == xSearch)
                return yStart;

            if(xStop == xSearch)
                return yStop;

            double x = 0,
                y = 0;
            double startX,
                stopX,
                startY,
                stopY;

            startX = xStop;
            stopX = xStart;
            stopY = yStop;
            startY = yStart;

            // Double.Equals, unlike ==, treats two NaNs as equal, so NaN x bounds that passed the
            // checks above end here.
            if(stopX.Equals(startX))
                if(stopY.Equals(startY))
                    return startY;
                else
                    throw new ArgumentException("LinInterpol: xStart and xStop must be different");

            // Reorders the points so the slope's denominator is always the larger x minus the
            // smaller, and either point order gives the same line. Example: (1,2),(3,6) with
            // xSearch 2 gives K = 2, d = 0, y = 4. Values outside the x range are extrapolated.
            if(stopX > startX)
            {
                stopX = xStop;
                startX = xStart;
                startY = yStop;
                stopY = yStart;
            }

            double K;   // steigung der gerade
            double d;   // dist von g am Punkt 0
            K = (stopY - startY) / (startX - stopX);
            d = startY - K * stopX;
            y = K * xSearch + d;

            return y;
        }


        /// <summary>
        /// Calculates the y value of an interpolated line through 
        /// (x1,y1)=(xStart,yStart) and (x2,y2)=(xStop,yStop) in a semi log plot 
        /// with logarithmic y-Axes.
        /// </summary>
        public static double LinInterpolInSemiLogPlotYLog(
            double xStart, double xStop, 
            double yStart, double yStop, 
            double x)
        {
            if (xStart == xStop) 
                return yStart;
            // Both y values must be positive, or Log10 yields NaN or -Infinity. The line is
            // straight in log10(y), so y changes geometrically: (0,1),(2,100) at x = 1 gives 10.
            double y1 = Math.Log10(yStart);
            double y2 = Math.Log10(yStop);
            double k = (y2-y1)/((xStop)-(xStart));
            double d = ( ( xStop*y1 ) - ( xStart*y2 ) ) / ( ( xStop ) - (xStart ) );

            double y = k*x+d;
            y = Math.Pow(10.0,y);
            return y;
        }


        /// <summary>
        /// Calculates the y value of an interpolated line through 
        /// (x1,y1)=(xStart,yStart) and (x2,y2)=(xStop,yStop) in a semi log plot 
        /// with logarithmic x-Axes.
        /// </summary>
        public static double LinInterpolInSemiLogPlotXLog(
            double xStart, double xStop, 
            double yStart, double yStop,
            double x)
        {
            if (xStart == xStop)
                return yStart;
            // The x bounds and x must be positive. The line is straight in log10(x): (1,0),(100,2)
            // at x = 10 gives 1.
            double x1 = Math.Log10(xStart);
            double x2 = Math.Log10(xStop);
            double k = ((yStop) - (yStart)) / (x2 - x1);
            double d = ((x2) * (yStart) - (x1) * (yStop)) / (x2 - x1);
            return k * Math.Log10(x) + d;
        }

        /// <summary>
        /// Calculates the y value of an interpolated line through 
        /// (x1,y1)=(xStart,yStart) and (x2,y2)=(xStop,yStop) in a log log plot.
        /// </summary>
        public static double LinInterpolInLogLogPlot(
            double xStart, double xStop, 
            double yStart, double yStop,
            double x)
        {
            if (xStart == xStop)
                return yStart;

            // All x and y values must be positive, and the result follows a power law. Example:
            // (1,1),(100,10000) at x = 10 gives k = 2 and y = 100.
            double y1 = Math.Log10(yStart);
            double y2 = Math.Log10(yStop);
            double x1 = Math.Log10(xStart);
            double x2 = Math.Log10(xStop);

            double k = (y2 - y1) / (x2 - x1);
            double d = ( (x2) * (y1) - (x1) * (y2) ) / ( (x2) - (x1) );
            double y = 0;

            y = k * Math.Log10(x) + d;
            y = Math.Pow(10,y);

            return y;
        }


        /// <summary>
        /// Phase is in degrees, and z is always 0. Example: magnitude 2 with phase 90 gives about
        /// (0, 2, 0).
        /// </summary>
        public static Velteto.BodeAnalyzer.BodeCommon.Vector.Vector3 CalcVector(double magnitude, double phaseDeg)
        {
            double re = 0,
                im = 0;


            re = magnitude * Math.Cos(BodeMath.DegToRad(phaseDeg));
            im = magnitude * Math.Sin(BodeMath.DegToRad(phaseDeg));

            return new Velteto.BodeAnalyzer.BodeCommon.Vector.Vector3(re, im, 0);

        }
    }



}
