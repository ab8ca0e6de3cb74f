/*
 * Holds one point of a shaped level and converts its values to and from the texts of the level
 * grid. Frequency and LeveldB are stored values, and CalcLeveldBm adds the owner's reference
 * level. Each static formatter pairs a converter with a context for the matching property. The
 * Format and Get methods use the current culture, and parsing returns null instead of throwing on
 * unreadable text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.UI.Attributes;
using Velteto.BodeAnalyzer.UI.Converter;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// One point of a shaped output level: a frequency and a level in dB relative to the
    /// reference level (LeveldBm) of its LevelSetup. Points with the same frequency form a step;
    /// StepIndex orders them.
    /// </summary>
    public class Level
    {
        private double mFrequency;
        private double mLeveldB;
        /// <summary>
        /// May be null, in which case CalcLeveldBm uses 0 dBm as the reference.
        /// </summary>
        private LevelSetup mOwner;
        private long mStepIndex;

        public Level()
            : this(0.0, 0.0, null)
        {
        }

        public Level(double freq, double leveldB, LevelSetup owner, long stepIndex = 0)
        {
            mFrequency = freq;
            mLeveldB = leveldB;
            mOwner = owner;
            mStepIndex = stepIndex;
        }

        [DoubleFormat("0.000 ", "Hz", true)]
        [Resolution(0)]
        public double Frequency
        {
            get { return mFrequency; }
            set { mFrequency = value; }
        }

        /// <summary>
        /// Level relative to the reference level of the owner.
        /// </summary>
        [DoubleFormat("0.00 ", "dB", false)]
        public double LeveldB
        {
            get { return mLeveldB; }
            set { mLeveldB = value; }
        }

        public long StepIndex
        {
            get { return mStepIndex; }
            set { mStepIndex = value; }
        }

        internal LevelSetup Owner
        {
            get { return mOwner; }
            set { mOwner = value; }
        }

        /// <summary>
        /// Absolute output level: reference level plus LeveldB.
        /// </summary>
        [DoubleFormat("0.00 ", "dBm", false)]
        public double CalcLeveldBm
        {
            // For example, LeveldB -3 under an owner with LeveldBm 10 gives 7 dBm; with no owner
            // it gives -3.
            get { return mLeveldB + ((mOwner != null) ? mOwner.LeveldBm : 0.0); }
        }

        #region formatting

        private static FormatterContextPair GetFormatter(string property, TypeConverter converter)
        {
            // Looked up by property name on Level, so the string must match the property it
            // formats.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(Level))[property];
            return new FormatterContextPair(converter, new TypeDescriptorContext(pd));
        }

        public static FormatterContextPair GetFrequencyFormatter()
        {
            // Each call builds a new converter whose format and unit match the DoubleFormat
            // attribute on Frequency.
            return GetFormatter("Frequency", new ScaleableDoubleConverter("0.000 ", "Hz", true));
        }

        public static FormatterContextPair GetLevelFormatter()
        {
            return GetFormatter("LeveldB", new SpecialDoubleConverter("0.00 ", "dB", false, true));
        }

        private static FormatterContextPair GetCalcLevelFormatter()
        {
            // Private, but reached through GetFormattedCalcLevel and GetCalcLevel.
            return GetFormatter("CalcLeveldBm", new SpecialDoubleConverter("0.00 ", "dBm", false, true));
        }

        private static string Format(FormatterContextPair f, double value)
        {
            return (string)f.Item1.ConvertTo(f.Item2, CultureInfo.CurrentCulture, value, typeof(string));
        }

        private static double? Parse(FormatterContextPair f, string text)
        {
            // Null or empty text reads as no value, not as zero.
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                // A converter exception and a result that is not a double both become null, so
                // callers such as LevelList.AddLevel need only a null check.
                object o = f.Item1.ConvertFrom(f.Item2, CultureInfo.CurrentCulture, text);
                if (o is double)
                    return (double)o;
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string GetFormattedFrequncy(double freq)
        {
            return Format(GetFrequencyFormatter(), freq);
        }

        public static string GetFormattedLevel(double level)
        {
            return Format(GetLevelFormatter(), level);
        }

        public static string GetFormattedCalcLevel(double level)
        {
            return Format(GetCalcLevelFormatter(), level);
        }

        public static double? GetFrequncy(string text)
        {
            return Parse(GetFrequencyFormatter(), text);
        }

        public static double GetFrequncy(string text, double defaultValue)
        {
            // Falls back to defaultValue whenever parsing gives null, for example on an empty
            // string or on text the converter rejects.
            return GetFrequncy(text) ?? defaultValue;
        }

        public static double? GetLevel(string text)
        {
            return Parse(GetLevelFormatter(), text);
        }

        public static double GetLevel(string text, double defaultValue)
        {
            return GetLevel(text) ?? defaultValue;
        }

        public static double? GetCalcLevel(string text)
        {
            return Parse(GetCalcLevelFormatter(), text);
        }

        #endregion
    }
}
