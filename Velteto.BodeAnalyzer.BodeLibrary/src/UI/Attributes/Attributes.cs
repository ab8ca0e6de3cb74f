using System;

namespace Velteto.BodeAnalyzer.UI.Attributes
{
    /// <summary>
    /// This Attribute marks the allowed range of values
    /// </summary>
    [Serializable, AttributeUsage(System.AttributeTargets.All)]
    public class RangeAttribute : System.Attribute
    {
        /// <summary>
        /// Private member that holds the minimum value
        /// </summary>
        private object m_Minimum;
        /// <summary>
        /// Public constructor 
        /// </summary>
        /// <param name="minimum">Minimum allowed value</param>
        /// <param name="maximum">Maximum allowed value</param>
        public RangeAttribute(object minimum, object maximum)
        {
            // Both bounds are stored as the boxed constants given, with no check of order or type.
            // [Range(0, 10)] keeps two Int32 values, while [Range(0.0, 10.0)] keeps two Double
            // values. AllowMultiple defaults to false, so a target carries at most one range.
            this.m_Minimum = minimum;
            this.m_Maximum = maximum;
        }
        /// <summary>
        /// Gets/Sets the minimum value
        /// </summary>
        public object Minimum
        {
            get { return m_Minimum; }
            // Public setters also allow the named form, e.g. [Range(0, 1, Minimum = 5)]. A value
            // set at run time on a fetched instance is not kept, because each reflection lookup
            // builds new attribute instances. This holds for every setter in this file.
            set { m_Minimum = value; }
        }

        /// <summary>
        /// Private member that holds the maximum value
        /// </summary>
        private object m_Maximum;
        /// <summary>
        /// Gets/Sets the maximum value
        /// </summary>
        public object Maximum
        {
            get { return m_Maximum; }
            set { m_Maximum = value; }
        }
    }

    /// <summary>
    /// This Attribute contains parameters the format and unit of all values and the decision if using multiplier or not
    /// </summary>
    [Serializable, AttributeUsage(System.AttributeTargets.All)]
    public class DoubleFormatAttribute : System.Attribute
    {
        /// <summary>
        /// Private member that holds the format string
        /// </summary>
        private object m_Format;
        /// <summary>
        /// Public constructor 
        /// </summary>
        /// <param name="format">Format string according the .NET specification</param>
        public DoubleFormatAttribute(object format, object unit, object usemult)
        {
            // All three values are stored untouched. [DoubleFormat("F2", "Hz", true)] keeps two
            // strings and a boxed Boolean that readers have to unbox.
            this.m_Format = format;
            this.m_Unit = unit;
            this.m_UseMult = usemult;
        }

        /// <summary>
        /// Gets/Sets the Format string
        /// </summary>
        public object Format
        {
            get { return m_Format; }
            set { m_Format = value; }
        }

        /// <summary>
        /// Gets/Sets the unit
        /// </summary>
        public object Unit
        {
            get { return m_Unit; }
            set { m_Unit = value; }
        }

        /// <summary>
        /// Gets/Sets the logical value if using multipliers
        /// </summary>
        public object UseMult
        {
            get { return m_UseMult; }
            set { m_UseMult = value; }
        }

        /// <summary>
        /// Private member that holds the units
        /// </summary>
        private object m_Unit;

        /// <summary>
        /// Private member that holds the logical value if using multipliers
        /// </summary>
        private object m_UseMult;


    }

    /// <summary>
    /// This attribute marks the properties order
    /// </summary>
    [Serializable, AttributeUsage(System.AttributeTargets.All)]
    public class OrderAttribute : System.Attribute
    {
        private object m_Order;
        public OrderAttribute(object Order)
        {
            // The order is kept as a boxed object, so sorting needs a cast or IComparable. Mixed
            // literals do not compare: Int32.CompareTo throws when given a boxed Double, as with 1
            // and 1.0.
            this.m_Order = Order;
        }
        public object Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }
    }

    /// <summary>
    /// This Attribute marks the resolution of rounded numerical values
    /// </summary>
    [Serializable, AttributeUsage(System.AttributeTargets.All)]
    public class ResolutionAttribute : System.Attribute
    {
        /// <summary>
        /// Private member that holds the resolution value
        /// </summary>
        private object m_Resolution;
        /// <summary>
        /// Public constructor
        /// </summary>
        public ResolutionAttribute(object Resolution)
        {
            this.m_Resolution = Resolution;
        }

        /// <summary>
        /// Gets/Sets resolution value
        /// </summary>
        public object Resolution
        {
            get { return m_Resolution; }
            set { m_Resolution = value; }
        }
    }

    /// <summary>
    /// This Attribute marks the description of a property
    /// </summary>
    [Serializable, AttributeUsage(System.AttributeTargets.All)]
    public class PropertyDescriptionAttribute : System.Attribute
    {
        /// <summary>
        /// Private member that holds the description type
        /// </summary>
        private object m_DescriptionType;

        /// <summary>
        /// Private member that holds the description index
        /// </summary>
        private object m_DescriptionIndex;
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="DescriptionType">type of the description</param>
        /// <param name="DescriptionIndex">index of the description</param>
        public PropertyDescriptionAttribute(object DescriptionType, object DescriptionIndex)
        {
            // Any attribute constant is accepted for either value, for example an enum member as
            // the type and an Int32 as the index.
            this.m_DescriptionType = DescriptionType;
            this.m_DescriptionIndex = DescriptionIndex;
        }

        /// <summary>
        /// Gets/Sets the description type
        /// </summary>
        public object DescriptionType
        {
            get { return m_DescriptionType; }
            set { m_DescriptionType = value; }
        }

        /// <summary>
        /// Gets/Sets the description index
        /// </summary>
        public object DescriptionIndex
        {
            get { return m_DescriptionIndex; }
            set { m_DescriptionIndex = value; }
        }
    }

    

    /// <summary>
    /// This Attribute marks the rounding range of numerical values
    /// </summary>
    [Serializable, AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class RoundAttribute : System.Attribute
    {
        /// <summary>
        /// Private member that holds the start value of rounded range, this value will not be rounded
        /// </summary>
        private object m_StartValue;
        /// <summary>
        /// Gets/Sets start value
        /// </summary>
        public object StartValue
        {
            get { return m_StartValue; }
            set { m_StartValue = value; }
        }

        /// <summary>
        /// Private member that holds the stop value of rounded rang,
        /// The next attribute in the array holds a range with its start value equal to this stop value 
        /// </summary>
        private object m_StopValue;
        /// <summary>
        /// Gets/Sets stop value of rounding range
        /// </summary>
        public object StopValue
        {
            get { return m_StopValue; }
            set { m_StopValue = value; }
        }


        /// <summary>
        /// Private member that holds the cound of digits to round to
        /// </summary>
        private object m_Digits;
        /// <summary>
        /// Public constructor
        /// </summary>
        public RoundAttribute(object StartValue, object StopValue, object Digits)
        {
            // Start, stop and digit count are kept as given, and nothing checks that start lies
            // below stop. [Round(1.0, 10.0, 2)] stores two Double values and one Int32.
            this.m_StartValue = StartValue;
            this.m_StopValue = StopValue;
            this.m_Digits = Digits;
        }
        /// <summary>
        /// Gets/Sets digit of this rounding range
        /// </summary>
        public object Digits
        {
            get { return m_Digits; }
            set { m_Digits = value; }
        }
    }

    /// <summary>
    /// This Attribute marks the default value
    /// </summary>
    [Serializable, AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class RoundDefaultAttribute : System.Attribute
    {

        /// <summary>
        /// Private member that holds the default value
        /// </summary>
        private object m_DefaultValue;
        /// <summary>
        /// Gets/Sets default value
        /// </summary>
        public object DefaultValue
        {
            get { return m_DefaultValue; }
            set { m_DefaultValue = value; }
        }

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="DefaultValue">the default value</param>
        public RoundDefaultAttribute(object DefaultValue)
        {
            // The runtime type follows the literal: 0 is stored as Int32, 0.0 as Double and 0f as
            // Single.
            this.m_DefaultValue = DefaultValue;
        }
    }

    /// <summary>
    /// This Attribute marks the visibility of a property
    /// </summary>
    [Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class VisibleAttribute : System.Attribute
    {
        /// <summary>
        /// Private member that holds the visible value
        /// </summary>
        private bool m_VisibleValue;
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="visible">the visible value</param>
        public VisibleAttribute(bool visible)
        {
            // AttributeUsage limits this to properties, so placing it on a field or class fails to
            // compile.
            this.m_VisibleValue = visible;
        }

        /// <summary>
        /// Gets/Sets the visible value
        /// </summary>
        public bool Visible
        {
            get { return m_VisibleValue; }
            set { m_VisibleValue = value; }
        }
    }

    [Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class NeedsUserRecalibrationAttribute : System.Attribute
    {
        private bool mGainRecal;

        private bool mImpRecal;

        /// <summary>
        /// Neither flag has a setter, so both must be given positionally and stay fixed once the
        /// attribute is built.
        /// </summary>
        public NeedsUserRecalibrationAttribute(bool gainRecal, bool impRecal)
        {
            mGainRecal = gainRecal;
            mImpRecal = impRecal;
        }

        public bool NeedsGainRecalibration
        {
            get
            {
                return mGainRecal;
            }
        }

        public bool NeedsImpedanceRecalibration
        {
            get
            {
                return mImpRecal;
            }
        }

    }

    [Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class NeedsProbeRecalibrationAttribute : System.Attribute
    {
        private bool mGainRecal;

        private bool mImpRecal;

        /// <summary>
        /// This has the same shape as the user recalibration attribute, so only the attribute type
        /// distinguishes a probe recalibration from a user one.
        /// </summary>
        public NeedsProbeRecalibrationAttribute(bool gainRecal, bool impRecal)
        {
            mGainRecal = gainRecal;
            mImpRecal = impRecal;
        }

        public bool NeedsGainRecalibration
        {
            get
            {
                return mGainRecal;
            }
        }

        public bool NeedsImpedanceRecalibration
        {
            get
            {
                return mImpRecal;
            }
        }

    }

    [Serializable, AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class NeedsProbeWarningStateAttribute : System.Attribute
    {

        private bool mGainWarning;

        private bool mImpWarning;

        /// <summary>
        /// Both warning flags are fixed here, since the properties are read-only and the attribute
        /// is valid on properties only.
        /// </summary>
        public NeedsProbeWarningStateAttribute(bool gainWarning, bool impWarning)
        {
            mGainWarning = gainWarning;
            mImpWarning = impWarning;
        }

        public bool GainWarning
        {
            get
            {
                return mGainWarning;
            }
        }

        public bool ImpWarning
        {
            get
            {
                return mImpWarning;
            }
        }
    }
}
