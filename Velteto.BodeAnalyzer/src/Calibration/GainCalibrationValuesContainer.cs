/*
 * Stores complex gain calibration values as one array of Length entries for every ZFrequency enum
 * value, and reads and writes them as XML. Init rebuilds all arrays whenever the length is set, so
 * existing values are lost. The setters and initializers report failure by returning false instead
 * of throwing. The loaders fill arrays in enum declaration order, and an element without
 * attributes is copied to every frequency.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.Calibration
{
    public class GainCalibrationValuesContainer : ICustomXMLSerializable,
                                                  ICalibrationXMLSerializable
    {
        /// <summary>
        /// Keyed by every ZFrequency value, and each array is mLength long; SetGain(zf, vals)
        /// refuses arrays of any other length.
        /// </summary>
        private Dictionary<ZFrequency, Complex[]> mGain;
        
        private int mLength;

        public GainCalibrationValuesContainer(int length)
        {
            mLength = length;
            Init(length);
        }

        public int Length
        {
            get { return mLength; }
            // Setting the length discards all stored values through Init, even when the length is
            // unchanged.
            set
            {
                mLength = value;
                Init(value);
            }
        }

        /// <summary>
        /// A null array is stored without a length check, and an unknown key throws inside the try,
        /// so the method returns false.
        /// </summary>
        public bool SetGain(ZFrequency zf, Complex[] vals)
        {
            try
            {
                if (vals != null)
                {
                    if (vals.Length != mGain[zf].Length) return false;
                }
                mGain[zf] = vals;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores a copy of val, so later changes to the caller's object do not reach the
        /// container; a bad index or key returns false.
        /// </summary>
        public bool SetGain(int index, ZFrequency zf, Complex val)
        {
            try
            {
                mGain[zf][index] = new Complex(val);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike SetGain, this does not catch errors: a missing key or out-of-range index throws
        /// to the caller.
        /// </summary>
        public Complex GetGain(int index, ZFrequency zf)
        {
            return mGain[zf][index];
        }

        public Complex[] GetGain(ZFrequency zf)
        {
            return mGain[zf];
        }

        /// <summary>
        /// Copies the values of one frequency into every other frequency's array. If it fails
        /// partway, the frequencies already handled stay overwritten.
        /// </summary>
        public bool InitCalibrationValuesFrom(ZFrequency zfFreq)
        {
            try
            {
                foreach (ZFrequency curZFreq in Enum.GetValues(typeof (ZFrequency)))
                {
                    if (curZFreq != zfFreq)
                    {
                        for (int i = 0; i < Length; i++)
                        {
                            // A new Complex is built from the real and imaginary parts, so the
                            // arrays never share element objects.
                            mGain[curZFreq][i] = new Complex(mGain[zfFreq][i].Real, mGain[zfFreq][i].Imag);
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

        public bool InitValues()
        {
            // The default gain is 1.0, presumably with a zero imaginary part.
            return InitValues(new Complex(1.0));
        }

        public bool InitValues(Complex initGain)
        {
            try
            {
                if (mGain == null) return false;

                foreach (ZFrequency zf in Enum.GetValues(typeof (ZFrequency)))
                {
                    if (mGain.ContainsKey(zf))
                    {
                        for (int i = 0; i < mGain[zf].Length; i++)
                        {
                            mGain[zf][i] = new Complex(initGain);
                        }
                    }
                    else
                    {
                        // Earlier frequencies have already been filled at this point, so a false
                        // result can leave the container partly initialized.
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        private void Init(int length)
        {
            // Replaces the dictionary, so references handed out earlier by GetGain(zf) no longer
            // point at the container's data.
            mGain = new Dictionary<ZFrequency, Complex[]>();
            foreach (ZFrequency zFreq in Enum.GetValues(typeof(ZFrequency)))
            {
                mGain.Add(zFreq, new Complex[length]);
            }
        }

        /// <summary>
        /// Writes one element per frequency, in enum order, tagged with the frequency name and
        /// holding Length complex children in index order.
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            foreach (ZFrequency zFrequency in Enum.GetValues(typeof (ZFrequency)))
            {
                writer.WriteStartElement(BFC.Constants.xmlGainCalData);
                writer.WriteAttributeString(BFC.Constants.xmlZFrequency, zFrequency.ToString());

                for (int i = 0; i < Length; i++)
                {
                    ((ICustomXMLSerializable)mGain[zFrequency][i]).WriteToXML(writer);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Fills arrays by loop position: the n-th element goes to the n-th enum value. The parsed
        /// attribute does not choose the slot.
        /// </summary>
        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            bool isGainOfZFreq = false;

            if (reader.IsStartElement(BFC.Constants.xmlGainCalData))
            {
                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    if (reader.HasAttributes)
                    {
                        isGainOfZFreq = true;
                        reader.MoveToFirstAttribute();
                        ZFrequency z = ImpedanceCalibrationValuesContainer.XmlReadZFrequencyFromString(reader.ReadContentAsString());
                    }

                    // The reader may sit on an attribute here; Read moves it on to the element's
                    // first child before the complex values are read.
                    reader.Read();
                    for (int i = 0; i < Length; i++)
                    {
                        mGain[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    // An element without attributes counts as one shared set of gains. It is
                    // copied to every frequency, and loading stops after it.
                    if (!isGainOfZFreq)
                    {
                        InitCalibrationValuesFrom(zf);
                        break;
                    }
                }
            }
        }

        void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            foreach (ZFrequency zFrequency in Enum.GetValues(typeof(ZFrequency)))
            {
                writer.WriteStartElement(BFC.Constants.xmlGainCalData);
                writer.WriteAttributeString(BFC.Constants.xmlZFrequency, zFrequency.ToString());

                for (int i = 0; i < Length; i++)
                {
                    ((ICustomXMLSerializable)mGain[zFrequency][i]).WriteToXML(writer);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the same layout as LoadFromXML. The only difference is that ReadStartElement also
        /// checks the element name before its children are read.
        /// </summary>
        void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            bool isGainOfZFreq = false;

            if (reader.IsStartElement(BFC.Constants.xmlGainCalData))
            {
                foreach (ZFrequency zf in Enum.GetValues(typeof(ZFrequency)))
                {
                    if (reader.HasAttributes)
                    {
                        isGainOfZFreq = true;
                        reader.MoveToFirstAttribute();
                        ZFrequency z = ImpedanceCalibrationValuesContainer.XmlReadZFrequencyFromString(reader.ReadContentAsString());
                    }

                    reader.ReadStartElement(BFC.Constants.xmlGainCalData);
                    for (int i = 0; i < Length; i++)
                    {
                        mGain[zf][i].LoadFromXML(reader);
                    }
                    reader.ReadEndElement();

                    if (!isGainOfZFreq)
                    {
                        InitCalibrationValuesFrom(zf);
                        break;
                    }
                }
            }
        }
    }
}
