/*
 * Holds impedance calibration data as six named sets of complex values (K1, K2, K3, alpha, Rr,
 * Rf), each kept as one array per ZFrequency member, with every array mLength entries long. Init
 * builds all six dictionaries for every enum member, and changing Length rebuilds them, so any
 * values and arrays handed out before are dropped. Callers fill the data through the InitValues
 * overloads, the per-index or whole-array setters, or by copying one frequency's values to the
 * rest. The data is written out either as semicolon-separated text or through
 * ICustomXMLSerializable, and the XML writer and reader must walk frequencies and quantities in
 * the same order. Most mutators report failure by returning false rather than throwing, while the
 * getters let exceptions through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BFC;

namespace Velteto.BodeAnalyzer.Calibration
{
    public class ImpedanceCalibrationValuesContainer : ICustomXMLSerializable
    {
        /// <summary>
        /// One array per ZFrequency member, created by Init, so a lookup by any enum value finds a
        /// key; a whole-array setter can later swap in a different array object under that key.
        /// </summary>
        private Dictionary<ZFrequency, Complex[]> mK1;
        private Dictionary<ZFrequency, Complex[]> mK2;
        private Dictionary<ZFrequency, Complex[]> mK3;
        /// <summary>
        /// Same shape as the K dictionaries; InitValues() fills alpha with 0.5 and Rr with -1.0 by
        /// default.
        /// </summary>
        private Dictionary<ZFrequency, Complex[]> mAlpha;
        private Dictionary<ZFrequency, Complex[]> mRr;
        private Dictionary<ZFrequency, Complex[]> mRf;

        /// <summary>
        /// Number of sweep points; the CSV, XML and copy loops all use it as the bound, so it must
        /// match the real array lengths.
        /// </summary>
        private int mLength;
        /// <summary>
        /// A negative length makes the array allocation in Init throw OverflowException.
        /// </summary>
        public ImpedanceCalibrationValuesContainer(int length)
        {
            mLength = length;

            Init(length);
        }

        /// <summary>
        /// Number of datapoints for selected sweep.
        /// </summary>
        public int Length
        {
            get { return mLength; }
            set
            {
                // Init runs after the new value is stored, replacing every array, so all
                // calibration values are lost and arrays returned earlier by GetX no longer belong
                // to this container.
                mLength = value;
                Init(value);
            }
        }

        #region Init methods

        /// <summary>
        /// Initialize calibration values for arbitrary ZFrequency.
        /// </summary>
        /// <param name="zfFreq"></param>
        public bool InitCalibrationValuesFrom(ZFrequency zfFreq, CalibratorCalType calType)
        {
            // Copies only the K arrays chosen by calType from zfFreq to every other frequency. A
            // name such as "BroadbandShort" passes the prefix test and ends in "short", so only K2
            // is copied. Any exception, such as an index past a replaced shorter array, is caught
            // and returns false.
            try
            {
                // iterate over combinations differing from zf
                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    // The source frequency is skipped, so its own values are neither read and
                    // rewritten nor changed.
                    if (zf != zfFreq)
                    {
                        for (int i = 0; i < this.Length; i++)
                        {
                            // The copy is a new Complex built from the source's Real and Imag, so
                            // later edits at zfFreq do not reach the copied entries.
                            if(IsOpen(calType)) mK1[zf][i] = new Complex(mK1[zfFreq][i].Real, mK1[zfFreq][i].Imag); 
                            if(IsShort(calType))  mK2[zf][i] = new Complex(mK2[zfFreq][i].Real, mK2[zfFreq][i].Imag); 
                            if(IsLoad(calType))  mK3[zf][i] = new Complex(mK3[zfFreq][i].Real, mK3[zfFreq][i].Imag); 
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Init container with speccial values.
        /// </summary>
        /// <param name="initAlpha"></param>
        /// <param name="initRr"></param>
        /// <param name="initRf"></param>
        /// <returns></returns>
        public bool InitValues(Complex initAlpha, Complex initRr, Complex initRf)
        {
            try
            {
                // Returns false without writing anything if any of the three dictionaries is
                // missing.
                if (mAlpha == null || mRr == null || mRf == null) return false;

                foreach (ZFrequency tmpZf in Enum.GetValues(typeof(ZFrequency)))
                {
                    if ( mAlpha.ContainsKey(tmpZf) && mRf.ContainsKey(tmpZf) && mRr.ContainsKey(tmpZf))
                    {
                        // The bound comes from each alpha array, so Rr and Rf arrays at the same
                        // frequency must be at least that long, or the exception is caught and
                        // false is returned.
                        for (int i = 0; i < mAlpha[tmpZf].Length; i++)
                        {
                            mAlpha[tmpZf][i] = new Complex(initAlpha);
                            mRr[tmpZf][i] = new Complex(initRr);
                            mRf[tmpZf][i] = new Complex(initRf);
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

       
        /// <summary>
        /// Defaults: alpha 0.5, Rr -1.0, and Rf and all three K values set to default(Complex).
        /// </summary>
        public bool InitValues()
        {
            return InitValues(new Complex(0.5), new Complex(-1.0), default(Complex), default(Complex), default(Complex), default(Complex));
        }

        public bool InitValues(Complex initAlpha, Complex initRr, Complex initRf, Complex initK1, Complex initK2, Complex initK3)
        {
            try
            {
                // Alpha, Rr and Rf are written first; if that step fails, the K values are left
                // untouched.
                if (!InitValues(initAlpha, initRr, initRf)) return false;

                if (mK1 == null || mK2 == null || mK3 == null) return false;

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {

                    // The key check and the loop bound both come from alpha, Rr and Rf, not from
                    // the K dictionaries, so each K array must be as long as the alpha array at
                    // that frequency.
                    if (mAlpha.ContainsKey(zf) && mRf.ContainsKey(zf) && mRr.ContainsKey(zf))
                    {
                        for (int i = 0; i < mAlpha[zf].Length; i++)
                        {
                            mK1[zf][i] = new Complex(initK1);
                            mK2[zf][i] = new Complex(initK2);
                            mK3[zf][i] = new Complex(initK3);
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Get/Set methods

        /// <summary>
        /// Throws on an unknown key or an index outside 0..Length-1; no exception is caught here.
        /// </summary>
        public Complex GetK1(int index, ZFrequency zf)
        {
            return mK1[zf][index];
        }

        /// <summary>
        /// Returns the stored array itself, so writing into it changes the container's data
        /// directly.
        /// </summary>
        public Complex[] GetK1(ZFrequency zf)
        {
            return mK1[zf];
        }

        /// <summary>
        /// Stores a new Complex built from val; any exception, such as a bad index, gives false.
        /// </summary>
        public bool SetK1(int index, ZFrequency zf, Complex val)
        {
            try
            {
                mK1[zf][index] = new Complex(val);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The caller's array becomes the stored array, so both share it. A null array passes the
        /// length check and is stored.
        /// </summary>
        public bool SetK1(ZFrequency zf, Complex[] vals)
        {
            try
            {
                // Rejects arrays whose length differs from the current one, keeping all arrays at
                // one length per frequency.
                if (vals != null && vals.Length != mK1[zf].Length)
                    return false;

                mK1[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Complex GetK2(int index, ZFrequency zf)
        {
            return mK2[zf][index];
        }

        public Complex[] GetK2(ZFrequency zf)
        {
            return mK2[zf];
        }

        public bool SetK2(int index, ZFrequency zf, Complex val)
        {
            try
            {
                mK2[zf][index] = new Complex(val);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetK2(ZFrequency zf, Complex[] vals)
        {
            try
            {
                if (vals != null && vals.Length != mK2[zf].Length)
                    return false;

                mK2[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Complex GetK3(int index, ZFrequency zf)
        {
            return mK3[zf][index];
        }

        public Complex[] GetK3(ZFrequency zf)
        {
            return mK3[zf];
        }

        public bool SetK3(int index, ZFrequency zf, Complex val)
        {
            try
            {
                mK3[zf][index] = new Complex(val);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetK3(ZFrequency zf, Complex[] vals)
        {
            try
            {
                if (vals != null && vals.Length != mK3[zf].Length)
                    return false;

                mK3[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Complex GetAlpha(int index, ZFrequency zf)
        {
            return mAlpha[zf][index];
        }

        public Complex[] GetAlpha(ZFrequency zf)
        {
            return mAlpha[zf];
        }

        public bool SetAlpha(int index, ZFrequency zf, Complex val)
        {
            try
            {
                // Unlike the K setters, alpha, Rr and Rf store val as passed instead of wrapping
                // it in new Complex(val).
                mAlpha[zf][index] = val;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetAlpha(ZFrequency zf, Complex[] vals)
        {
            try
            {
                if (vals != null && vals.Length != mAlpha[zf].Length)
                    return false;

                mAlpha[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Complex GetRr(int index, ZFrequency zf)
        {
            return mRr[zf][index];
        }

        public Complex[] GetRr(ZFrequency zf)
        {
            return mRr[zf];
        }

        public bool SetRr(int index, ZFrequency zf, Complex val)
        {
            try
            {
                mRr[zf][index] = val;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetRr(ZFrequency zf, Complex[] vals)
        {
            try
            {
                if (vals != null && vals.Length != mRr[zf].Length)
                    return false;

                mRr[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Complex GetRf(int index, ZFrequency zf)
        {
            return mRf[zf][index];
        }

        public Complex[] GetRf(ZFrequency zf)
        {
            return mRf[zf];
        }

        public bool SetRf(int index, ZFrequency zf, Complex val)
        {
            try
            {
                mRf[zf][index] = val;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetRf(ZFrequency zf, Complex[] vals)
        {
            try
            {
                if (vals != null && vals.Length != mRf[zf].Length)
                    return false;

                mRf[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
               
        /// <summary>
        /// Overwrites the file with lines of the form index;frequency;tag;real;imag;abs, grouped by
        /// quantity (K1, K2, K3, AL, RR, RF), then by frequency in enum order, then by index. For
        /// example, point 3 of K2 at kHz1 is written as 3;kHz1;K2;re;im;abs.
        /// </summary>
        public void WriteToCsv(string filePath)
        {
            try
            {
                // The second argument false means an existing file is replaced, not appended to.
                TextWriter writer = new StreamWriter(filePath, false);

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    for (int i = 0; i < mLength; i++)
                    {
                        // Values are joined by string concatenation, so numbers appear in their
                        // default ToString form.
                        writer.WriteLine(i + ";" + zf + ";" + "K1;" + mK1[zf][i].Real + ";" + mK1[zf][i].Imag + ";" + mK1[zf][i].Abs);
                    }
                }

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    for (int i = 0; i < mLength; i++)
                    {
                        writer.WriteLine(i + ";" + zf + ";" + "K2;" + mK2[zf][i].Real + ";" + mK2[zf][i].Imag + ";" + mK2[zf][i].Abs);
                    }
                }

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    for (int i = 0; i < mLength; i++)
                    {
                        writer.WriteLine(i + ";" + zf + ";" + "K3;" + mK3[zf][i].Real + ";" + mK3[zf][i].Imag + ";" + mK3[zf][i].Abs);
                    }
                }

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    for (int i = 0; i < mLength; i++)
                    {
                        writer.WriteLine(i + ";" + zf + ";" + "AL;" + mAlpha[zf][i].Real + ";" + mAlpha[zf][i].Imag + ";" + mAlpha[zf][i].Abs);
                    }
                }

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    for (int i = 0; i < mLength; i++)
                    {
                        writer.WriteLine(i + ";" + zf + ";" + "RR;" + mRr[zf][i].Real + ";" + mRr[zf][i].Imag + ";" + mRr[zf][i].Abs);
                    }
                }

                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    for (int i = 0; i < mLength; i++)
                    {
                        writer.WriteLine(i + ";" + zf + ";" + "RF;" + mRf[zf][i].Real + ";" + mRf[zf][i].Imag + ";" + mRf[zf][i].Abs);
                    }
                }

                writer.Close();
            }
            catch (Exception e)
            {
                // Errors are shown to the user in a message box and are not rethrown, so the
                // caller cannot tell whether the write succeeded.
                MessageBox.Show("Exception occured: " + e.Message);
            }
        }

        #region Helper methods
        /// <summary>
        /// Copies all six quantities from zfFreq to every other frequency; LoadFromXML uses it when
        /// the file holds a single block without a frequency attribute.
        /// </summary>
        private bool InitAllCalibrationValuesFrom(ZFrequency zfFreq)
        {
            try
            {
                // iterate over combinations differing from zf
                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    if (zf != zfFreq)
                    {
                        for (int i = 0; i < Length; i++)
                        {
                            mK1[zf][i] = new Complex(mK1[zfFreq][i].Real, mK1[zfFreq][i].Imag);
                            mK2[zf][i] = new Complex(mK2[zfFreq][i].Real, mK2[zfFreq][i].Imag);
                            mK3[zf][i] = new Complex(mK3[zfFreq][i].Real, mK3[zfFreq][i].Imag);
                            mAlpha[zf][i] = new Complex(mAlpha[zfFreq][i].Real, mAlpha[zfFreq][i].Imag);
                            mRf[zf][i] = new Complex(mRf[zfFreq][i].Real, mRf[zfFreq][i].Imag);
                            mRr[zf][i] = new Complex(mRr[zfFreq][i].Real, mRr[zfFreq][i].Imag);
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on the lowercased enum member name, so the test is not case-sensitive;
        /// IsBroadbandMeasurement does the same with "broadband".
        /// </summary>
        private bool IsExternalMeasurement(CalibratorCalType calType)
        {
            if (!calType.ToString().ToLower().StartsWith("external"))
                return false;

            return true;
        }

        private bool IsBroadbandMeasurement(CalibratorCalType calType)
        {
            if (!calType.ToString().ToLower().StartsWith("broadband"))
                return false;

            return true;
        }


        /// <summary>
        /// True only when the name has an external or broadband prefix and ends in "open"; IsLoad
        /// and IsShort apply the same rule to "load" and "short".
        /// </summary>
        private bool IsOpen(CalibratorCalType calType)
        {
            if (IsExternalMeasurement(calType) || IsBroadbandMeasurement(calType))
            {
                if (calType.ToString().ToLower().EndsWith("open"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        private bool IsLoad(CalibratorCalType calType)
        {
            if (IsExternalMeasurement(calType) || IsBroadbandMeasurement(calType))
            {
                if (calType.ToString().ToLower().EndsWith("load"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        private bool IsShort(CalibratorCalType calType)
        {
            if (IsExternalMeasurement(calType) || IsBroadbandMeasurement(calType))
            {
                if (calType.ToString().ToLower().EndsWith("short"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        private bool IsImpedance(CalibratorCalType calType)
        {
            return (IsLoad(calType) && IsOpen(calType) && IsShort(calType));
        }
        #endregion

        /// <summary>
        /// Allocates fresh dictionaries, not cleared ones, and adds one array of the given length
        /// for each ZFrequency member.
        /// </summary>
        private void Init(int length)
        {
            mK1 = new Dictionary<ZFrequency, Complex[]>();
            mK2 = new Dictionary<ZFrequency, Complex[]>();
            mK3 = new Dictionary<ZFrequency, Complex[]>();
            mAlpha = new Dictionary<ZFrequency, Complex[]>();
            mRr = new Dictionary<ZFrequency, Complex[]>();
            mRf = new Dictionary<ZFrequency, Complex[]>();

            foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
            {
                mK1.Add(zf, new Complex[length]);
                mK2.Add(zf, new Complex[length]);
                mK3.Add(zf, new Complex[length]);
                mAlpha.Add(zf, new Complex[length]);
                mRr.Add(zf, new Complex[length]);
                mRf.Add(zf, new Complex[length]);
            }
        }

        #region Serialization
        /// <summary>
        /// Matching is exact and case-sensitive; any string other than the three listed throws
        /// XmlException.
        /// </summary>
        public static ZFrequency XmlReadZFrequencyFromString(String zf)
        {
            switch (zf)
            {
                case "kHz1":
                    return ZFrequency.kHz1;
                case "kHz2":
                    return ZFrequency.kHz2;
                case "kHz6":
                    return ZFrequency.kHz6;
                default:
                    throw new System.Xml.XmlException("Wrong ZFrequency string.");
            }
        }
        #endregion

        /// <summary>
        /// For each frequency in enum order, writes one element tagged with the frequency name,
        /// holding six child elements in the order alpha, Rr, Rf, K1, K2, K3, each with mLength
        /// serialized values. LoadFromXML reads in this same order.
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(System.Xml.XmlWriter writer)
        {

            foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
            {
                writer.WriteStartElement(Constants.xmlImpCalData);
                writer.WriteAttributeString(Constants.xmlZFrequency, zf.ToString());

                writer.WriteStartElement(Constants.xmlAlpha);
                for (int i = 0; i < mLength; i++)
                {
                    (mAlpha[zf][i] as ICustomXMLSerializable).WriteToXML(writer);
                }
                writer.WriteEndElement();

                writer.WriteStartElement(Constants.xmlRr);
                for (int i = 0; i < mLength; i++)
                {
                    (mRr[zf][i] as ICustomXMLSerializable).WriteToXML(writer);
                }
                writer.WriteEndElement();

                writer.WriteStartElement(Constants.xmlRf);
                for (int i = 0; i < mLength; i++)
                {
                    (mRf[zf][i] as ICustomXMLSerializable).WriteToXML(writer);
                }
                writer.WriteEndElement();

                writer.WriteStartElement(Constants.xmlK1);
                for (int i = 0; i < mLength; i++)
                {
                    (mK1[zf][i] as ICustomXMLSerializable).WriteToXML(writer);
                }
                writer.WriteEndElement();

                writer.WriteStartElement(Constants.xmlK2);
                for (int i = 0; i < mLength; i++)
                {
                    (mK2[zf][i] as ICustomXMLSerializable).WriteToXML(writer);
                }
                writer.WriteEndElement();

                writer.WriteStartElement(Constants.xmlK3);
                for (int i = 0; i < mLength; i++)
                {
                    (mK3[zf][i] as ICustomXMLSerializable).WriteToXML(writer);
                }
                writer.WriteEndElement();
                // Closes the per-frequency element opened at the top of the loop; the
                // WriteEndElement before it closes K3.
                writer.WriteEndElement();
            }
            // Flushes once, after every frequency block has been written.
            writer.Flush();
        }

        /// <summary>
        /// Reads frequency blocks in the same order WriteToXML writes them and does nothing unless
        /// the reader is on an impedance data element. Length must already match the number of
        /// values per quantity in the file, because every inner loop is bounded by mLength.
        /// </summary>
        void ICustomXMLSerializable.LoadFromXML(System.Xml.XmlReader reader)
        {
            bool attributeRead = false;

            if (reader.IsStartElement(Constants.xmlImpCalData))
            {

                // Each block's values are stored under the loop's frequency, not the attribute's,
                // so blocks in the file must appear in enum order.
                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    if (reader.HasAttributes)
                    {
                        attributeRead = true;
                        reader.MoveToFirstAttribute();
                        // Parsing the attribute throws XmlException for an unknown frequency name,
                        // which stops the load.
                        ZFrequency zff = XmlReadZFrequencyFromString(reader.ReadContentAsString());
                    }

                    // Moves past the start element of the frequency block so the next read lands
                    // on the alpha element.
                    reader.Read();

                    // ReadStartElement throws if the next element is not the expected one, so the
                    // child order must match the writer's.
                    reader.ReadStartElement(Constants.xmlAlpha);
                    for (int i = 0; i < mLength; i++)
                    {
                        mAlpha[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    reader.ReadStartElement(Constants.xmlRr);
                    for (int i = 0; i < mLength; i++)
                    {
                        mRr[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    reader.ReadStartElement(Constants.xmlRf);
                    for (int i = 0; i < mLength; i++)
                    {
                        mRf[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    reader.ReadStartElement(Constants.xmlK1);
                    for (int i = 0; i < mLength; i++)
                    {
                        mK1[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    reader.ReadStartElement(Constants.xmlK2);
                    for (int i = 0; i < mLength; i++)
                    {
                        mK2[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    reader.ReadStartElement(Constants.xmlK3);
                    for (int i = 0; i < mLength; i++)
                    {
                        mK3[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();
                    // This second ReadEndElement closes the per-frequency element, leaving the
                    // reader at the next block.
                    reader.ReadEndElement();

                    // attributeRead stays false only if the first block had no attribute. In that
                    // case its values are copied to every other frequency and reading stops after
                    // one block, so an older single-block file loads.
                    if (!attributeRead)
                    {
                        InitAllCalibrationValuesFrom(zf);
                        break;
                    }

                }
            }
        }
    }
}
