/*
 * Judges a result by comparing one chosen double property of it against an expected value that
 * depends on frequency and is taken from a sorted table of reference points. The expected value is
 * read directly at a listed frequency, clamped to the end values outside the table and
 * interpolated between the two neighbouring points otherwise. A result passes when it lies within
 * MaxDeviation of that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;
using System.Globalization;
using System.Reflection;

using Velteto.BodeAnalyzer.Automation.Interfaces;
using Velteto.BodeAnalyzer.BodeLibrary;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    [Guid("433cbf9b-29bb-4c1b-a649-5aeb3440602d")]
    [ComVisible(true)]
    public class InterpolatedDeviation : IDeviation
    {
        public PropertyInfo TargetProperty { get; private set; }

        public SortedDictionary<double, double> ReferencePoints { get; private set; }

        public double MaxDeviation { get; set;}

        /// <summary>
        /// Targets Abs with a single point (0, 0), so the expected value is 0 at every frequency
        /// and, with a tolerance of 0, only an Abs of exactly 0 passes.
        /// </summary>
        public InterpolatedDeviation()
            : this(typeof(IAutoResult).GetProperty("Abs"), null, 0.0)
        {
            this.ReferencePoints = new SortedDictionary<double, double>() {{0.0,0.0}};
        }

        public InterpolatedDeviation(string targetProperty, SortedDictionary<double, double> referencePoints, double deviation)
            : this(typeof(IAutoResult).GetProperty(targetProperty), referencePoints, deviation)
        {
        }

        public InterpolatedDeviation(PropertyInfo targetProperty, SortedDictionary<double, double> referencePoints, double deviation)
        {
            this.TargetProperty = targetProperty;
            this.ReferencePoints = referencePoints;
            this.MaxDeviation = deviation;
        }

        #region IDeviation Members

        public bool IsResultValid(IAutoResult value)
        {
            return Math.Abs(this.GetValue(value) - this.ExcpectedValue(value)) <= this.MaxDeviation;
        }

        public double GetValue(IAutoResult value)
        {
            return (double)this.TargetProperty.GetValue(value, null);
        }

        /// <summary>
        /// Example with points {100: 1, 1000: 3}: frequency 100 gives 1, frequency 50 gives 1 and
        /// frequency 5000 gives 3 by clamping, and frequency 400 passes 100, 1000, 1, 3 and 400 to
        /// BodeMath.LinInterpol. An empty table makes Keys.Min() throw InvalidOperationException.
        /// </summary>
        public double ExcpectedValue(IAutoResult value)
        {
            double el;

            if (ReferencePoints.ContainsKey(value.Frequency))
            {
                el = ReferencePoints[value.Frequency];
            }
            else if (value.Frequency <= ReferencePoints.Keys.Min())
            {
                el = ReferencePoints[ReferencePoints.Keys.Min()];
            }
            else if (value.Frequency >= ReferencePoints.Keys.Max())
            {
                el = ReferencePoints[ReferencePoints.Keys.Max()];
            }
            else
            {
                // Here the frequency is not a key and lies strictly between the smallest and
                // largest keys, so both filtered sets are non-empty and yield its nearest lower
                // and upper keys.
                double lowFreq = ReferencePoints.Keys.AsParallel().Where((f) => f < value.Frequency).Max();
                double highFreq = ReferencePoints.Keys.AsParallel().Where((f) => f > value.Frequency).Min();

                el = BodeMath.LinInterpol(lowFreq, highFreq, ReferencePoints[lowFreq], ReferencePoints[highFreq], value.Frequency);
            }

            return el;
        }

        public void LoadConfig(System.Xml.Linq.XElement configXml)
        {
            // Numbers are parsed with '.' as the decimal separator, whatever the current culture.
            IFormatProvider provider = new NumberFormatInfo(){NumberDecimalSeparator = "."};

            // Elements with other names are ignored and absent ones keep their current values. An
            // unknown property name makes GetProperty return null.
            foreach (var element in configXml.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "TargetProperty":
                        this.TargetProperty = typeof(IAutoResult).GetProperty(element.Attribute("value").Value);
                        break;
                    case "ReferencePoints":
                        this.ReferencePoints = new SortedDictionary<double, double>();
                        foreach (var reference in element.Elements())
                        {
                            // The table is rebuilt from scratch, and a repeated key makes Add
                            // throw ArgumentException.
                            this.ReferencePoints.Add(Convert.ToDouble(reference.Attribute("key").Value, provider), Convert.ToDouble(reference.Attribute("value").Value, provider));
                        }
                        break;
                    case "MaxDeviation":
                        this.MaxDeviation = Convert.ToDouble(element.Attribute("value").Value, provider);
                        break;
                }
            }
        }

        #endregion
    }
}
