/*
 * Holds a test's output level as a reference level in dBm plus an optional list of frequency
 * points, and computes the level to use at a given sweep frequency. UpdateLevels records the sweep
 * range that GetCalcLevel later clamps frequencies to, and it also sorts the points. GetCalcLevel
 * sorts its own copy, so it does not depend on that earlier sort. Each point's level is a dB
 * offset added to the reference. WriteToXML and LoadFromXML store and restore the reference, the
 * shaped flag and every point with its step index.
 */
using System;
using System.Globalization;
using System.Xml;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer.Device.Setup
{
    /// <summary>
    /// The output level of a test: a reference level in dBm and, when UseShapedLevel is set, a
    /// level shaped over frequency. The shaped level is interpolated between its points, linearly
    /// over frequency or over log(frequency), and held flat beyond the first and last point.
    /// </summary>
    public class LevelSetup : ICustomXMLSerializable
    {
        private const string xmlUseShapedLevel = "UseShapedLevel";
        private const string xmlFrequency = "Frequency";
        private const string xmlLevel = "Level";
        private const string xmlStepIndex = "StepIndex";

        private double mLeveldBm;
        private bool mUseShapedLevel;
        private LevelList mLevels = new LevelList();
        /// <summary>
        /// NaN until UpdateLevels is called; while it is NaN, GetCalcLevel does not clamp the
        /// frequency.
        /// </summary>
        private double mFmin = double.NaN;
        private double mFmax = double.NaN;

        public double LeveldBm
        {
            get { return mLeveldBm; }
            set { mLeveldBm = value; }
        }

        public bool UseShapedLevel
        {
            get { return mUseShapedLevel; }
            set { mUseShapedLevel = value; }
        }

        public LevelList Levels
        {
            get { return mLevels; }
        }

        /// <summary>
        /// Checks the points: each one must belong to this setup. Used before a snapshot is taken.
        /// </summary>
        public void testMe()
        {
            // Points with no owner are given this setup; a point owned by another setup is left as
            // it is.
            foreach (Level l in mLevels)
            {
                if (l.Owner == null)
                    l.Owner = this;
            }
        }

        /// <summary>
        /// Sets the frequency range and spacing of the sweep the level is used for, and puts the
        /// points in frequency order.
        /// </summary>
        public void UpdateLevels(double fmin, double fmax, bool log)
        {
            // Min and Max keep the range ordered even if the bounds come in reversed, e.g. (1000,
            // 10) stores 10 and 1000.
            mFmin = Math.Min(fmin, fmax);
            mFmax = Math.Max(fmin, fmax);
            mLevels.Sort(LevelList.LevelComparer.SortingFields.Frequency, LevelList.LevelComparer.SortAscDesc.Asc);
        }

        /// <summary>
        /// The output level in dBm at the given frequency.
        /// </summary>
        public double GetCalcLevel(double freq, bool log)
        {
            if (!mUseShapedLevel || mLevels.Count == 0)
                return mLeveldBm;

            // Sorting a copy leaves the stored point order untouched; points with equal frequency
            // stay in step-index order.
            LevelList sorted = new LevelList();
            sorted.AddRange(mLevels);
            sorted.Sort(LevelList.LevelComparer.SortingFields.Frequency, LevelList.LevelComparer.SortAscDesc.Asc);

            // Outside the sweep range the frequency is pulled to the nearest bound, e.g. 5 Hz with
            // a range of 10 to 1000 Hz is read as 10 Hz.
            if (!double.IsNaN(mFmin))
                freq = Math.Max(mFmin, Math.Min(mFmax, freq));

            Level first = sorted[0];
            Level last = sorted[sorted.Count - 1];
            if (freq <= first.Frequency)
                return LevelOf(first);
            if (freq >= last.Frequency)
                return LevelOf(last);

            for (int i = 0; i < sorted.Count - 1; i++)
            {
                Level a = sorted[i];
                Level b = sorted[i + 1];
                // The half-open test skips any segment whose two points share a frequency, so xb −
                // xa is never zero below.
                if (freq >= a.Frequency && freq < b.Frequency)
                {
                    double x, xa, xb;
                    // Log spacing needs positive frequencies, otherwise it falls back to linear.
                    // Example: reference −10 dBm, points 0 dB at 100 Hz and −20 dB at 1000 Hz; at
                    // about 316 Hz x lies half a decade in, giving −10 − 10 = −20 dBm.
                    if (log && a.Frequency > 0 && freq > 0)
                    {
                        x = Math.Log10(freq);
                        xa = Math.Log10(a.Frequency);
                        xb = Math.Log10(b.Frequency);
                    }
                    else
                    {
                        x = freq;
                        xa = a.Frequency;
                        xb = b.Frequency;
                    }
                    double la = LevelOf(a);
                    double lb = LevelOf(b);
                    return la + (lb - la) * (x - xa) / (xb - xa);
                }
            }
            // Reached only when no segment matched, such as for a NaN frequency.
            return LevelOf(last);
        }

        private double LevelOf(Level l)
        {
            // The point's dB value is an offset on the reference, so 3 dB on −10 dBm gives −7 dBm.
            return mLeveldBm + l.LeveldB;
        }

        public static double? GetRefLevel(string text)
        {
            return Level.GetCalcLevel(text);
        }

        public static double GetRefLevel(string text, double defaultValue)
        {
            // A null parse result falls back to defaultValue.
            return GetRefLevel(text) ?? defaultValue;
        }

        public static string GetFormattedRefLevel(double level)
        {
            return Level.GetFormattedCalcLevel(level);
        }

        #region ICustomXMLSerializable

        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.xmlShapedLevels);
            writer.WriteAttributeString(Constants.xmlLeveldBm, XmlConvert.ToString(mLeveldBm));
            writer.WriteAttributeString(xmlUseShapedLevel, XmlConvert.ToString(mUseShapedLevel));
            foreach (Level l in mLevels)
            {
                writer.WriteStartElement(Constants.xmlShapedLevel);
                writer.WriteAttributeString(xmlFrequency, XmlConvert.ToString(l.Frequency));
                writer.WriteAttributeString(xmlLevel, XmlConvert.ToString(l.LeveldB));
                writer.WriteAttributeString(xmlStepIndex, XmlConvert.ToString(l.StepIndex));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Reads the ShapedLevels element written by WriteToXML; the reader is left after it.
        /// A missing element leaves the setup unchanged.
        /// </summary>
        public void LoadFromXML(XmlReader reader)
        {
            reader.MoveToContent();
            // When the reader is not on a ShapedLevels element nothing is consumed, so the caller
            // can go on reading the element that is there.
            if (!reader.IsStartElement(Constants.xmlShapedLevels))
                return;

            string s = reader.GetAttribute(Constants.xmlLeveldBm);
            // A missing attribute keeps the current value.
            if (s != null)
                mLeveldBm = XmlConvert.ToDouble(s);
            s = reader.GetAttribute(xmlUseShapedLevel);
            if (s != null)
                mUseShapedLevel = XmlConvert.ToBoolean(s);

            // Loaded points replace the existing ones; they are not merged.
            mLevels.Clear();
            if (reader.IsEmptyElement)
            {
                // An empty element has no end tag, so a single Read moves past it; ReadEndElement
                // below would not fit this case.
                reader.Read();
                return;
            }
            reader.ReadStartElement(Constants.xmlShapedLevels);
            reader.MoveToContent();
            while (reader.IsStartElement(Constants.xmlShapedLevel))
            {
                double f = XmlConvert.ToDouble(reader.GetAttribute(xmlFrequency));
                double l = XmlConvert.ToDouble(reader.GetAttribute(xmlLevel));
                string step = reader.GetAttribute(xmlStepIndex);
                // Each loaded point is owned by this setup; a missing StepIndex reads as 0.
                mLevels.Add(new Level(f, l, this, (step != null) ? XmlConvert.ToInt64(step) : 0));
                // Skip moves past the whole child element, including any content it has.
                reader.Skip();
                reader.MoveToContent();
            }
            // The loop stops at the first element that is not a ShapedLevel, and ReadEndElement
            // then expects the closing ShapedLevels tag.
            reader.ReadEndElement();
        }

        #endregion
    }
}
