/*
 * Judges a result by whether one chosen double property of it, read by reflection, lies within
 * MaxDeviation of a fixed TargetValue that is the same at every frequency. The property, target
 * and tolerance are set by a constructor or replaced by LoadConfig, which parses numbers with '.'
 * as the decimal separator.
 */
using System;

using System.Xml.Linq;
using System.Globalization;
using System.Reflection;

using Velteto.BodeAnalyzer.Automation.Interfaces;
using Velteto.BodeAnalyzer.BodeLibrary;
using System.Runtime.InteropServices;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [Guid("8dc353ef-8fd6-4ef2-934f-6aaf5f22489e")]
    public class LinearDeviation : IDeviation
    {
        public PropertyInfo TargetProperty { get; private set; }

        public double TargetValue { get; private set; }
        
        public double MaxDeviation { get; private set; }

        /// <summary>
        /// Defaults to Abs with a target of 0 and a tolerance of 0, so only an Abs of exactly 0
        /// passes.
        /// </summary>
        public LinearDeviation()
            : this(typeof(IAutoResult).GetProperty("Abs"), 0.0, 0.0)
        {
        }

        public LinearDeviation(string targetProperty, double targetValue, double deviation)
            : this(typeof(IAutoResult).GetProperty(targetProperty), targetValue, deviation)
        {
        }

        public LinearDeviation(PropertyInfo targetProperty, double targetValue, double deviation)
        {
            this.TargetProperty = targetProperty;
            this.TargetValue = targetValue;
            this.MaxDeviation = deviation;
        }

        #region IDeviation Members

        /// <summary>
        /// The bound is inclusive: with a target of 10 and a tolerance of 0.5, a value of 10.5
        /// passes and 10.6 fails.
        /// </summary>
        public bool IsResultValid(IAutoResult value)
        {
            return Math.Abs(this.GetValue(value) - this.TargetValue) <= this.MaxDeviation;
        }

        public double GetValue(IAutoResult value)
        {
            return (double)this.TargetProperty.GetValue(value, null);
        }

        /// <summary>
        /// Ignores the result's frequency, so AutoResultChecker reports the same expected value for
        /// every failure.
        /// </summary>
        public double ExcpectedValue(IAutoResult value)
        {
            return this.TargetValue;
        }

        public void LoadConfig(System.Xml.Linq.XElement configXml)
        {
            IFormatProvider provider = new NumberFormatInfo(){NumberDecimalSeparator = "."};

            // Elements with other names are skipped, and settings absent from the XML keep their
            // values.
            foreach (var element in configXml.Elements())
            {
                switch (element.Name.LocalName)
                {
                    case "TargetProperty":
                        this.TargetProperty = typeof(IAutoResult).GetProperty(element.Attribute("value").Value);
                        break;
                    case "TargetValue":
                        this.TargetValue = Convert.ToDouble(element.Attribute("value").Value, provider);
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
