/*
 * Extension methods that adapt application-side values to the Gigasoft ProEssentials chart
 * controls Pesgo and Pepso, and that do small geometry and rounding jobs. Conversions turn chart
 * data arrays into nested lists, DashStyle and weight pairs into ProEssentials line and
 * line-annotation types, and legend positions into table-annotation locations. The chart wrappers
 * run hit tests, convert between pixel and graph coordinates, and expose each chart's annotation
 * arrays. DrawAnnotationRectangle builds a rectangle from three annotation slots through those
 * accessors. Range rounding, table-annotation reset, label-string edits and RectangleF helpers
 * make up the rest.
 */
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options;
using LegendLocation = Velteto.BodeAnalyzer.BodeLibrary.Enumerations.Options.LegendLocation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;

namespace Velteto.Chart
{
    public static class Extensions
    {
        /// <summary>
        /// Converts a Gigasoft <see cref="TwoDimensionalDoubleArray"/> to a list of lists.
        /// The outer list represents each of the curves in the chart data. The inner list contains the curve's values.
        /// The list is ordered by the curves' index.
        /// </summary>
        /// <param name="source">The Gigasoft array.</param>
        /// <returns>A list of lists.</returns>
        public static IList<IList<double>> ToList(this TwoDimensionalDoubleArray source)
        {
            List<IList<double>> rtnVal = new List<IList<double>>();

            // The first dimension is taken as the curve and the second as that curve's points, so
            // every inner list has the same length, GetLength(1). An array with no rows gives an
            // empty outer list.
            for (int i = 0; i < source.GetLength(0); i++)
            {
                List<double> tmpList = new List<double>();
                for (int j = 0; j < source.GetLength(1); j++)
                {
                    // The doubles are copied into a new list, so later edits to the chart array do
                    // not show up in the returned lists.
                    tmpList.Add(source[i, j]);

                }
                rtnVal.Add(tmpList);
            }

            return rtnVal;
        }

        /// <summary>
        /// Splits a "label: type" string on the first ": " and wraps the type part. For example,
        /// "Gain: dB" with encapsulation "log" becomes "Gain: log(dB)", and with typeReplacement
        /// "V" it becomes "Gain: log(V)". Only the first two pieces are kept, so any text after a
        /// second ": " is dropped. Without ": " in source, splitString has one element and reading
        /// splitString[1] throws, unless a non-blank typeReplacement means that element is never
        /// read.
        /// </summary>
        internal static string EncapsulateType(this string source, string encapsulation, string typeReplacement = null)
        {
            var splitString = source.Split(new string[] { ": " }, StringSplitOptions.None);
            return string.Format("{0}: {1}({2})", splitString[0], encapsulation, (string.IsNullOrWhiteSpace(typeReplacement)) ? splitString[1] : typeReplacement);
        }

        /// <summary>
        /// Encapsulates <paramref name="toClutch"/> in <paramref name="source"/>.
        /// </summary>
        internal static string Parenthesize(this string source, string toClutch, string paranthesisLeft = "(", string paranthesisRight = ")")
        {
            try
            {
                string rtnVal = source;
                // toClutch is trimmed and used as a regular expression inside one capture group.
                // Every case-insensitive match is replaced by left + match + right. For example,
                // "Phase deg" with toClutch "DEG" becomes "Phase (deg)", keeping the source's
                // casing. Regex metacharacters in toClutch are interpreted, not taken literally.
                rtnVal = Regex.Replace(rtnVal, "(" + toClutch.Trim() + ")", string.Format("{0}$1{1}", paranthesisLeft, paranthesisRight), RegexOptions.IgnoreCase);
                return rtnVal;
            }
            catch
            {
                // Any exception is swallowed here, for example an invalid pattern or a null
                // toClutch, and the unchanged source is returned.
                return source;
            }
        }

        public static HotSpotData GetHotSpotData(this Pesgo chart, Point point)
        {
            // The hit test at the pixel point must run first, because GetHotSpotData takes no
            // coordinates and reads back the result of that test. The int that GetHotSpot returns
            // is discarded.
            chart.PeFunction.GetHotSpot(point.X, point.Y);
            return chart.PeFunction.GetHotSpotData();
        }

        public static HotSpotData GetHotSpotData(this Pepso chart, Point point)
        {
            // Same two-step hit test as the Pesgo overload above: test at the point first, then
            // read the data.
            chart.PeFunction.GetHotSpot(point.X, point.Y);
            return chart.PeFunction.GetHotSpotData();
        }

        public static HotSpotData GetHotSpot(this Pesgo chart)
        {
            // Unlike the overloads above, this runs no new hit test at a point. It returns
            // whatever the parameterless GetHotSpot reports.
            return chart.PeFunction.GetHotSpot();
        }

        public static int GetHotSpot(this Pesgo chart, int x, int y)
        {
            // Returns the raw int result of the hit test, with no hot-spot data.
            return chart.PeFunction.GetHotSpot(x, y);
        }

        public static LineType ToPeLineType(this DashStyle source, int weight = 1)
        {
            // Weights above 6 are clamped to 6. Weights of 0 or below match no case and fall to
            // the default arm, giving the thinnest variant. For example, Dash with weight 9 gives
            // ExtraThickDash, and with weight 0 gives Dash.
            if (weight > 6)
            {
                weight = 6;
            }

            switch (source)
            {
                case DashStyle.Dash:
                    switch (weight)
                    {
                        case 6:
                            return LineType.ExtraThickDash;
                        case 5:
                            return LineType.ThickDash;
                        case 4:
                            return LineType.MediumThickDash;
                        case 3:
                            return LineType.MediumDash;
                        case 2:
                            return LineType.MediumThinDash;
                        case 1:
                        default:
                            return LineType.Dash;
                    }
                case DashStyle.DashDot:
                    switch (weight)
                    {
                        case 6:
                            return LineType.ExtraThickDashDot;
                        case 5:
                            return LineType.ThickDashDot;
                        case 4:
                            return LineType.MediumThickDashDot;
                        case 3:
                            return LineType.MediumDashDot;
                        case 2:
                            return LineType.MediumThinDashDot;
                        case 1:
                        default:
                            return LineType.DashDot;
                    }
                case DashStyle.DashDotDot:
                    switch (weight)
                    {
                        case 6:
                            return LineType.ExtraThickDashDotDot;
                        case 5:
                            return LineType.ThickDashDotDot;
                        case 4:
                            return LineType.MediumThickDashDotDot;
                        case 3:
                            return LineType.MediumDashDotDot;
                        case 2:
                            return LineType.MediumThinDashDotDot;
                        case 1:
                        default:
                            return LineType.DashDotDot;
                    }
                case DashStyle.Dot:
                    switch (weight)
                    {
                        case 6:
                            return LineType.ExtraThickDot;
                        case 5:
                            return LineType.ThickDot;
                        case 4:
                            return LineType.MediumThickDot;
                        case 3:
                            return LineType.MediumDot;
                        case 2:
                            return LineType.MediumThinDot;
                        case 1:
                        default:
                            return LineType.Dot;
                    }
                // Any DashStyle not listed above, such as Custom, is drawn as solid. Solid with
                // weight 1 maps to ThinSolid, not to a plain "Solid" member.
                case DashStyle.Solid:
                default:
                    switch (weight)
                    {
                        case 6:
                            return LineType.ExtraThickSolid;
                        case 5:
                            return LineType.ThickSolid;
                        case 4:
                            return LineType.MediumThickSolid;
                        case 3:
                            return LineType.MediumSolid;
                        case 2:
                            return LineType.MediumThinSolid;
                        case 1:
                        default:
                            return LineType.ThinSolid;
                    }
            }
        }

        /// <summary>
        /// Wrapper function for Pro-Essentials ConvPixelToGraph function.
        /// Converts a UI pixel coordinate to a diagram's coordinate.
        /// </summary>
        public static PointF TransformPixelsToGraph(this Pesgo chart, Point Pixels, bool isRightAxis)
        {
            int curveIndex = 0;
            double xValue = 0;
            double yValue = 0;

            int x = Pixels.X;
            int y = Pixels.Y;

            // The pixel x and y go in, and xValue and yValue come back as graph values. The final
            // argument is false here and true in TransformGraphToPixels; apart from which ref
            // values are filled in beforehand, that is the only difference between the two calls.
            // isRightAxis selects the axis the values refer to, and curveIndex is always 0.
            chart.PeFunction.ConvPixelToGraph(ref curveIndex, ref x, ref y, ref xValue, ref yValue, isRightAxis, false, false);

            // The double results are narrowed to float, so very large values or very fine steps
            // lose precision.
            return new PointF(Convert.ToSingle(xValue), Convert.ToSingle(yValue));
        }

        /// <summary>
        /// Wrapper function for Pro-Essentials ConvPixelToGraph function.
        /// Converts a diagram's coordinate into a UI pixel coordinate.
        /// </summary>
        public static Point TransformGraphToPixels(this Pesgo chart, PointF GraphCoords, bool isRightAxis)
        {
            int curveIndex = 0;
            double xValue = GraphCoords.X;
            double yValue = GraphCoords.Y;
            int x = 0;
            int y = 0;
            // Here the graph values are the inputs and x and y are the outputs read back. The two
            // pixel fields start at 0 and hold the result after the call.
            chart.PeFunction.ConvPixelToGraph(ref curveIndex, ref x, ref y, ref xValue, ref yValue, isRightAxis, false, true);

            return new Point(x, y);
        }

        public static PointF TransformPixelsToGraph(this Pepso chart, Point Pixels, bool isRightAxis)
        {
            int curveIndex = 0;
            double xValue = 0;
            double yValue = 0;

            int x = Pixels.X;
            int y = Pixels.Y;

            // Same conversion as the Pesgo overload, for a Pepso chart.
            chart.PeFunction.ConvPixelToGraph(ref curveIndex, ref x, ref y, ref xValue, ref yValue, isRightAxis, false, false);
            return new PointF(Convert.ToSingle(xValue), Convert.ToSingle(yValue));
        }

        /// <summary>
        /// Wrapper function for Pro-Essentials ConvPixelToGraph function.
        /// Converts a diagram's coordinate into a UI pixel coordinate.
        /// </summary>
        public static Point TransformGraphToPixels(this Pepso chart, PointF GraphCoords, bool isRightAxis)
        {
            int curveIndex = 0;
            double xValue = GraphCoords.X;
            double yValue = GraphCoords.Y;
            int x = 0;
            int y = 0;
            // Same graph-to-pixel call as the Pesgo overload; x and y hold the result after the
            // call.
            chart.PeFunction.ConvPixelToGraph(ref curveIndex, ref x, ref y, ref xValue, ref yValue, isRightAxis, false, true);
            return new Point(x, y);
        }


        public static OneDimensionalStringArray GraphAnnotationsText(this Pepso chart)
        {
            // Callers index the returned array by annotation slot. DrawAnnotationRectangle writes
            // annotation fields through accessors like this one.
            return chart.PeAnnotation.Graph.Text;
        }
        public static OneDimensionalStringArray GraphAnnotationsText(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.Text;
        }

        public static OneDimensionalIntegerArray GraphAnnotationsType(this Pepso chart)
        {
            return chart.PeAnnotation.Graph.Type;
        }
        public static OneDimensionalIntegerArray GraphAnnotationsType(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.Type;
        }
        /// <summary>
        /// On a Pepso chart, the right-axis flag always adds 1000 to the type code. So a type of
        /// 1197 with isRightAxis becomes 2197, whereas the Pesgo overload below would keep 1197.
        /// </summary>
        public static void SetGraphAnnotationsType(this Pepso chart, int index, int type, bool isRightAxis)
        {
            int annotInt = type;
            if (isRightAxis)
            {
                annotInt = annotInt + 1000;
            }
            chart.PeAnnotation.Graph.Type[index] = annotInt;

        }
        public static int GetGraphAnnotationsType(this Pepso chart, int index)
        {
            // Returns the stored code as it is, including any +1000 right-axis offset; callers
            // must remove that offset to compare against a base type.
            return chart.PeAnnotation.Graph.Type[index];
        }

        public static void SetGraphAnnotationsType(this Pesgo chart, int index, int type, bool isRightAxis)
        {
            int annotInt = type;
            // The offset is added only to codes below 1000, so a Pesgo code that already carries
            // it is not shifted twice. For example, 197 becomes 1197, and 1197 stays 1197.
            if (isRightAxis && annotInt < 1000)
            {
                annotInt = annotInt + 1000;
            }
            chart.PeAnnotation.Graph.Type[index] = annotInt;

        }
        public static int GetGraphAnnotationsType(this Pesgo chart, int index)
        {
            return chart.PeAnnotation.Graph.Type[index];
        }
        public static OneDimensionalBoolArray GraphAnnotationsHotspot(this Pepso chart)
        {
            return chart.PeAnnotation.Graph.HotSpot;
        }
        public static OneDimensionalAnnotationHotSpotArray GraphAnnotationsHotspot(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.HotSpot;
        }
        public static void SetGraphAnnotationsHotspot(this Pesgo chart, int index, bool value)
        {
            // Pesgo stores a hot-spot kind, not a bool. true is written as SingleLine and false as
            // None.
            chart.PeAnnotation.Graph.HotSpot[index] = (value == false ? AnnotationHotSpot.None : AnnotationHotSpot.SingleLine);
        }
        public static bool GetGraphAnnotationsHotspot(this Pesgo chart, int index)
        {
            // Every kind other than None reads as true. A slot that held some other kind and is
            // read and then written back through these helpers becomes SingleLine.
            return (chart.PeAnnotation.Graph.HotSpot[index] != AnnotationHotSpot.None);
        }
        public static void SetGraphAnnotationsHotspot(this Pepso chart, int index, bool value)
        {
            // Pepso's hot-spot array holds bools, so the value is stored directly.
            chart.PeAnnotation.Graph.HotSpot[index] = value;
        }
        public static bool GetGraphAnnotationsHotspot(this Pepso chart, int index)
        {
            return chart.PeAnnotation.Graph.HotSpot[index];
        }


        public static OneDimensionalDoubleArray GraphAnnotationsX(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.X;
        }
        public static OneDimensionalDoubleArray GraphAnnotationsY(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.Y;
        }


        /// <summary>
        /// Pesgo charts only.
        /// </summary>
        public static void DrawAnnotationRectangle(this Pesgo chart, int[] annotIDs, PointF top, PointF bottom, Color color, GraphAnnotationType type, bool hide, bool isRightAxis)
        {

            // A rectangle needs exactly three annotation slots. A null array or any other length
            // throws ArgumentOutOfRangeException naming annotIDs. The slot indexes themselves are
            // not checked here.
            if (annotIDs == null || annotIDs.Length != 3)
            {
                throw new ArgumentOutOfRangeException("annotIDs");
            }

            int[] ids = annotIDs;
            int annotationType = (int)type;
            // The same in-front setting goes to all three slots: Front when visible, or
            // OpaqueBackRectAboveAndBelowSides when hide is set.
            AnnotationInFront hidden = AnnotationInFront.Front;
            if (hide)
            {
                hidden = AnnotationInFront.OpaqueBackRectAboveAndBelowSides;
            }


            // The first slot holds the top corner with the fixed type code 197. Its type passes
            // through SetGraphAnnotationsType, so the Pesgo right-axis offset rule applies.
            GraphAnnotationsX(chart)[ids[0]] = top.X;
            GraphAnnotationsY(chart)[ids[0]] = top.Y;
            SetGraphAnnotationsType(chart, ids[0], 197, isRightAxis);
            GraphAnnotationsInFront(chart)[ids[0]] = hidden;

            // The second slot holds the bottom corner with the fixed type code 198. If ids[1]
            // equals ids[0], these writes overwrite the first slot.
            GraphAnnotationsX(chart)[ids[1]] = bottom.X;
            GraphAnnotationsY(chart)[ids[1]] = bottom.Y;
            SetGraphAnnotationsType(chart, ids[1], 198, isRightAxis);
            GraphAnnotationsInFront(chart)[ids[1]] = hidden;

            // The third slot carries the caller's type, colour and empty text. Its X and Y are set
            // to the fixed value 850, not to the caller's points, which only go into the first two
            // slots.
            GraphAnnotationsX(chart)[ids[2]] = 850;
            GraphAnnotationsY(chart)[ids[2]] = 850;
            SetGraphAnnotationsType(chart, ids[2], annotationType, isRightAxis);
            GraphAnnotationsColor(chart)[ids[2]] = color;
            GraphAnnotationsText(chart)[ids[2]] = "";
            GraphAnnotationsInFront(chart)[ids[2]] = hidden;
        }

        public static OneDimensionalDoubleArray GraphAnnotationsX(this Pepso chart)
        {
            return chart.PeAnnotation.Graph.X;
        }
        public static OneDimensionalDoubleArray GraphAnnotationsY(this Pepso chart)
        {
            return chart.PeAnnotation.Graph.Y;
        }


        public static OneDimensionalAnnotationInFrontArray GraphAnnotationsInFront(this Pepso chart)
        {
            // Returns the in-front array that DrawAnnotationRectangle uses to put the rectangle in
            // front of the chart or hide it.
            return chart.PeAnnotation.Graph.InFront;
        }

        public static OneDimensionalAnnotationInFrontArray GraphAnnotationsInFront(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.InFront;
        }

        public static OneDimensionalFloatArray GraphAnnotationsFontSize(this Pepso chart)
        {
            // Per-slot annotation font sizes, indexed by annotation slot like the other accessors.
            return chart.PeAnnotation.Graph.FontSize;
        }

        public static OneDimensionalFloatArray GraphAnnotationsFontSize(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.FontSize;
        }

        public static OneDimensionalColorArray GraphAnnotationsColor(this Pepso chart)
        {
            return chart.PeAnnotation.Graph.Color;
        }
        public static OneDimensionalColorArray GraphAnnotationsColor(this Pesgo chart)
        {
            return chart.PeAnnotation.Graph.Color;
        }

        /// <summary>
        /// Rounds the <paramref name="source"/> to the nearest value with one significant digit.
        /// </summary>
        public static Range Round(this Range source, RoundMode mode = RoundMode.ToNearest, bool newInstance = false)
        {
            // With newInstance set, the result is a new Range and source is left as it is.
            // Otherwise source is rounded in place and returned, and a null source gives null
            // back.
            Range rtnVal = (newInstance) ? new Range() : source;
            if (rtnVal != null)
            {
                // The span is scaled into the range [1, 10) while exp counts the powers of ten
                // removed, so exp ends as the span's decimal exponent. For example, a span of 4250
                // gives 4.25 with exp 3, and a span of 0.034 gives 3.4 with exp -2. A zero span
                // skips both loops and keeps exp at 0.
                double byBase = Math.Abs(source.End - source.Begin);
                int? exp = 0;

                if (!byBase.Equals(0.0d))
                {
                    while (byBase >= 10.0d)
                    {
                        byBase /= 10;
                        exp++;
                    }
                    while ((byBase * 10) < 10.0d)
                    {
                        byBase *= 10;
                        exp--;
                    }
                }
                // exp is passed by ref, so MathExtensions.Round may change it, and the End call
                // then sees whatever the Begin call left.
                double begin = MathExtensions.Round(source.Begin, ref exp, RoundDirection.Begin, mode);
                double end = MathExtensions.Round(source.End, ref exp, RoundDirection.End, mode);

                // When nearest-rounding widens the range to more than 1.4 times its original span,
                // both ends are rounded again one power of ten finer. For example, an original
                // span of 4250 triggers the retry once the rounded span exceeds 5950. Other modes
                // never retry.
                if (mode == RoundMode.ToNearest && Math.Abs(end - begin) > Math.Abs(source.End - source.Begin) * 1.4)
                {
                    exp--;
                    begin = MathExtensions.Round(source.Begin, ref exp, RoundDirection.Begin, mode);
                    end = MathExtensions.Round(source.End, ref exp, RoundDirection.End, mode);
                }

                rtnVal.Begin = begin;
                rtnVal.End = end;
                // Radius is rounded apart from exp: it gets the argument 2 when its magnitude is
                // at least 100 and 1 otherwise, always in the End direction.
                rtnVal.Radius = MathExtensions.Round(source.Radius, Math.Abs(source.Radius) >= 100 ? 2 : 1, RoundDirection.End, mode);
            }

            return rtnVal;
        }

        public static Range[] RoundAll(this Range[] source, RoundMode mode = RoundMode.ToNearest, bool newInstance = false)
        {
            // With newInstance set, a new array of new Ranges is built and the source array and
            // its elements stay unchanged.
            if (newInstance)
            {
                Range[] rtnVal = new Range[source.Length];
                for (int i = 0; i < source.Length; i++)
                {
                    rtnVal[i] = Round(source[i], mode, true);
                }
                return rtnVal;
            }
            else
            {
                // Otherwise each element is rounded in place through ForEach, and ForEach's result
                // is returned.
                return source.ForEach(r => Round(r, mode, false));
            }
        }


        /// <summary>
        /// Sets every cell's content to empty string and it's properties to default values.
        /// </summary>
        /// <param name="source">The source.</param>
        public static void Reset(this TableAnnotationItems source)
        {
            // Only cells inside the current Rows by Columns grid are reset. Each gets empty text,
            // no bold or underline, black colour and centre justification; any other cell property
            // keeps its value.
            for (int i = 0; i < source.Rows; i++)
            {
                for (int j = 0; j < source.Columns; j++)
                {
                    source.Text[i, j] = string.Empty;
                    source.Bold[i, j] = false;
                    source.Underline[i, j] = false;
                    source.Color[i, j] = Color.Black;
                    source.Justification[i, j] = TAJustification.Center;
                }
            }
        }

        public static TALocation ToPeLocation(this LegendLocation source, ChartConstantsEnums.FormatMode mode = ChartConstantsEnums.FormatMode.MagDB)
        {
            // The first six locations map the same way in every format mode. The rest depend on
            // the mode: Polar and Smith charts get corner or side locations, and the other modes
            // get Bottom, BottomLeft or an AxisMax location. For example, BelowLeft gives
            // AxisMax_X2 in MagDB and Left in Smith.
            switch (source)
            {
                case LegendLocation.TopLeft:
                    return TALocation.Left_Top;
                case LegendLocation.TopRight:
                    return TALocation.Right_Top;
                case LegendLocation.BottomRight:
                    return TALocation.Right_Bottom;
                case LegendLocation.AboveLeft:
                    return TALocation.Left;
                case LegendLocation.AboveRight:
                    return TALocation.Right;
                case LegendLocation.TopCenter:
                    return TALocation.Top;
                case LegendLocation.BottomCenter:
                    return (mode == ChartConstantsEnums.FormatMode.Polar || mode == ChartConstantsEnums.FormatMode.Smith) ? TALocation.Left_Top : TALocation.Bottom;
                case LegendLocation.BottomLeft:
                    return (mode == ChartConstantsEnums.FormatMode.Polar || mode == ChartConstantsEnums.FormatMode.Smith) ? TALocation.Right_Top : TALocation.BottomLeft;
                case LegendLocation.BelowCenter:
                    return (mode == ChartConstantsEnums.FormatMode.Polar || mode == ChartConstantsEnums.FormatMode.Smith) ? TALocation.Right_Bottom : TALocation.AxisMax_X;
                case LegendLocation.BelowLeft:
                    return (mode == ChartConstantsEnums.FormatMode.Polar || mode == ChartConstantsEnums.FormatMode.Smith) ? TALocation.Left : TALocation.AxisMax_X2;
                case LegendLocation.BelowRight:
                    return (mode == ChartConstantsEnums.FormatMode.Polar || mode == ChartConstantsEnums.FormatMode.Smith) ? TALocation.Right : TALocation.AxisMax_Y;
                case LegendLocation.AboveCenter:
                // AboveCenter and any location not listed share this arm: Top for Polar or Smith,
                // AxisMax_Y2 otherwise.
                default:
                    return (mode == ChartConstantsEnums.FormatMode.Polar || mode == ChartConstantsEnums.FormatMode.Smith) ? TALocation.Top : TALocation.AxisMax_Y2;
            }
        }

        public static LineAnnotationType ToPeLineAnnotationType(this DashStyle source, int weight = 1)
        {
            // The same mapping as ToPeLineType but to line-annotation types, and without the clamp
            // at 6. A weight above 6 falls to the default arm, so Dash with weight 8 gives
            // ExtraThickDash there but Dash here.
            switch (source)
            {
                case DashStyle.Dash:
                    switch (weight)
                    {
                        case 6:
                            return LineAnnotationType.ExtraThickDash;
                        case 5:
                            return LineAnnotationType.ThickDash;
                        case 4:
                            return LineAnnotationType.MediumThickDash;
                        case 3:
                            return LineAnnotationType.MediumDash;
                        case 2:
                            return LineAnnotationType.MediumThinDash;
                        case 1:
                        default:
                            return LineAnnotationType.Dash;
                    }
                case DashStyle.DashDot:
                    switch (weight)
                    {
                        case 6:
                            return LineAnnotationType.ExtraThickDashDot;
                        case 5:
                            return LineAnnotationType.ThickDashDot;
                        case 4:
                            return LineAnnotationType.MediumThickDashDot;
                        case 3:
                            return LineAnnotationType.MediumDashDot;
                        case 2:
                            return LineAnnotationType.MediumThinDashDot;
                        case 1:
                        default:
                            return LineAnnotationType.DashDot;
                    }
                case DashStyle.DashDotDot:
                    switch (weight)
                    {
                        case 6:
                            return LineAnnotationType.ExtraThickDashDotDot;
                        case 5:
                            return LineAnnotationType.ThickDashDotDot;
                        case 4:
                            return LineAnnotationType.MediumThickDashDotDot;
                        case 3:
                            return LineAnnotationType.MediumDashDotDot;
                        case 2:
                            return LineAnnotationType.MediumThinDashDotDot;
                        case 1:
                        default:
                            return LineAnnotationType.DashDotDot;
                    }
                case DashStyle.Dot:
                    switch (weight)
                    {
                        case 6:
                            return LineAnnotationType.ExtraThickDot;
                        case 5:
                            return LineAnnotationType.ThickDot;
                        case 4:
                            return LineAnnotationType.MediumThickDot;
                        case 3:
                            return LineAnnotationType.MediumDot;
                        case 2:
                            return LineAnnotationType.MediumThinDot;
                        case 1:
                        default:
                            return LineAnnotationType.Dot;
                    }
                // Unlisted DashStyles are treated as solid, and weight 1 or any unmatched weight
                // maps to ThinSolid.
                case DashStyle.Solid:
                default:
                    switch (weight)
                    {
                        case 6:
                            return LineAnnotationType.ExtraThickSolid;
                        case 5:
                            return LineAnnotationType.ThickSolid;
                        case 4:
                            return LineAnnotationType.MediumThickSolid;
                        case 3:
                            return LineAnnotationType.MediumSolid;
                        case 2:
                            return LineAnnotationType.MediumThinSolid;
                        case 1:
                        default:
                            return LineAnnotationType.ThinSolid;
                    }
            }
        }

        public static PointF[] BorderPoints(this RectangleF rectangle)
        {
            // The corners come in the order (X,Y), (X,Y+H), (X+W,Y), (X+W,Y+H). Joining
            // consecutive points draws a crossed shape, not the outline.
            return new PointF[]
            {
                new PointF(rectangle.X, rectangle.Y),
                new PointF(rectangle.X, rectangle.Y + rectangle.Height),
                new PointF(rectangle.X + rectangle.Width, rectangle.Y),
                new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height)
            };
        }

        public static float Area(this RectangleF rectangle)
        {
            // Taking the absolute value makes the area positive even when the width or height is
            // negative.
            return Math.Abs(rectangle.Width * rectangle.Height);
        }

        public static bool HasArea(this RectangleF rectangle)
        {
            // False whenever the width or the height is zero, such as for a rectangle that has
            // collapsed to a line or a point.
            return Math.Abs(rectangle.Width * rectangle.Height) > 0f;
        }

        public static RectangleF Union(this RectangleF rec, PointF point)
        {
            // RectangleF.Contains excludes the right and bottom edges, so a point on those edges
            // is not returned early. The union below leaves such a rectangle unchanged, because
            // the edge already bounds it.
            if (rec.Contains(point))
            {
                return rec;
            }
            else
            {
                // Merges with a zero-size rectangle at the point, so the bounds grow just enough
                // to reach it. For example, (0,0,10,10) with the point (15,5) gives (0,0,15,10).
                // An empty rectangle at the origin with the point (5,5) gives (0,0,5,5), because
                // its origin still counts as a corner.
                RectangleF empty = new RectangleF(point, new SizeF(0, 0));
                return rec.Union(empty);
            }
        }

        public static RectangleF Union(this RectangleF rec, float x, float y)
        {
            // Wraps the coordinates in a PointF and applies the point rule above.
            PointF point = new PointF(x, y);
            return rec.Union(point);
        }

        public static RectangleF Union(this RectangleF a, RectangleF b)
        {
            // Returns the smallest rectangle that holds both, taken from the minimum and maximum
            // of their edges. An empty rectangle still adds its location to the result.
            return RectangleF.Union(a, b);
        }
    }
}
