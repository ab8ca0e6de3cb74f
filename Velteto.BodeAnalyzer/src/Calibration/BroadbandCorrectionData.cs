using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Diagnostics;

using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Helper;
using BFC = Velteto.BFC;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Class meant to store data for a wide range correction.
    /// </summary>
    public class BroadbandCorrectionData : BaseCalibrationData, ICustomXMLSerializable, IBroadbandCalibrationData, ICalibrationXMLSerializable, ICustomCalibrationXMLSerializable
    {
        public const double FrequencyBorder = 10.0;
        public const double FrequencyMin = 1.0;
        /// <summary>
        /// The name starts with a backslash because it is appended directly to the application
        /// path.
        /// </summary>
        private readonly string FrequenciesFileName = "\\ProbeCalFrequencies.xml";

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public BroadbandCorrectionData(double fmin, double fmax)
        {
            InitFrequencies(fmin, fmax);
            InitRLoadTShort();
        }

        #endregion Constructors

        #region Properties

        public double[] CorrectionFrequencies
        {
            get { return mFrequencies; }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gets the interpolated gain correction for the supplied frequency
        /// </summary>
        /// <param name="frequency">Current Frequency</param>
        /// <param name="fmax">Maximum Frequency</param>
        /// <param name="zfFreq">ZFrequency</param>
        /// <returns></returns>
        public Complex GetGainCorrection(double frequency, double fmax, ZFrequency zfFreq)
        {
            // The gain values are interpolated over mFrequencies. fmax is passed on to the
            // interpolation together with the requested frequency.
            return CalibrationData.GetInterpolatedValueFromComplexArray(this.mGainCalValues.GetGain(zfFreq), this.mFrequencies, frequency, fmax);
        }

        /// <summary>
        /// Gets the interpolated impedance correction factors for the supplied frequency
        /// </summary>
        /// <param name="frequency">Current Frequency</param>
        /// <param name="fmax">Maximum Frequency</param>
        /// <param name="zfFreq">ZFrequency</param>
        /// <param name="alpha">Alpha correction value on return</param>
        /// <param name="rr">Rr correction value on return</param>
        /// <param name="rf">Rf correction value on return</param>
        public void GetImpedanceCorrectionFactors(double frequency, double fmax, ZFrequency zfFreq, out Complex alpha, out Complex rr, out Complex rf)
        {
            // All three factors are interpolated over the same mFrequencies. The impedance
            // container must have one entry per frequency.
            rr = CalibrationData.GetInterpolatedValueFromComplexArray(this.mImpCalValues.GetRr(zfFreq), this.mFrequencies, frequency, fmax);
            alpha = CalibrationData.GetInterpolatedValueFromComplexArray(this.mImpCalValues.GetAlpha(zfFreq), this.mFrequencies, frequency, fmax);
            rf = CalibrationData.GetInterpolatedValueFromComplexArray(this.mImpCalValues.GetRf(zfFreq), this.mFrequencies, frequency, fmax);
        }

        /// <summary>
        /// Initializes the frequencies needed for this correctionsdata type.
        /// </summary>
        /// <param name="fmin">Minimum sweep frequency</param>
        /// <param name="fmax">Maximum sweep frequency</param>
        public void InitFrequencies(double fmin, double fmax)
        {
            // Everything below resets the calibration. Gain factors become 1, the impedance
            // containers get their initial values, and every availability flag is cleared. Any
            // previously measured calibration is dropped whenever the computed end points differ
            // from the stored ones.
            if (DoesFrequencyRangeChange(fmin, fmax))
            {
                //Calculate the Frequencies for this data type
                mFrequencies = CalculateProbeFrequencyPoints(fmin, fmax);

                //Reset all values
                UseGainCalibration = false;
                GainCalibrationAvailable = false;
                // The containers are sized from mFrequencies.Length. The interpolation in
                // GetGainCorrection and GetImpedanceCorrectionFactors reads them against the same
                // mFrequencies array, so both must keep the same length.
                mGainCalValues = new GainCalibrationValuesContainer(mFrequencies.Length);
                mGainCalValues.InitValues(new Complex(1));

                UseImpedanceCalibration = false;
                ImpedanceCalibrationAvailable = false;
                mOpenAvailable = false;
                mShortAvailable = false;
                mLoadAvailable = false;
                GainWarningActive = false;
                ImpWarningActive = false;

                GainCalFrequencyMode = CalibrationFrequencyMode.UseBroadband;
                ImpCalFrequencyMode = CalibrationFrequencyMode.UseBroadband;

                mImpCalValues = new ImpedanceCalibrationValuesContainer(mFrequencies.Length);

                //Set the correct values for complex open impedance and short.
                mImpCalValues.InitValues(new Complex(0.5), new Complex(-1), new Complex());

                // The load methods compare the container lengths against mFrequencyCount, so it
                // has to track mFrequencies.Length.
                mFrequencyCount = mFrequencies.Length;
            }
        }

        /// <summary>
        /// Initializes the frequencies needed for this correctionsdata type.
        /// </summary>
        /// <param name="fmin">Minimum sweep frequency</param>
        /// <param name="fmax">Maximum sweep frequency</param>
        public void Init(double fmin, double fmax)
        {
            // This call stores the new frequencies into mFrequencies before the check below. The
            // check therefore compares the range against the points that were just stored.
            InitFrequencies(fmin, fmax);

            if (DoesFrequencyRangeChange(fmin, fmax))
            {
                // Settings need to be reinitialized.
                InitRLoadTShort();
            }
        }

        #endregion

        #region ICalibrationXMLSerializable Member

        public override void LoadFrom(object calibration)
        {
            // Only another BroadbandCorrectionData, or a derived type, is accepted. Any other type
            // is traced and rethrown as an InvalidOperationException. A null argument fails when
            // GetType is called.
            if (calibration is BroadbandCorrectionData)
                base.LoadFrom(calibration);
            else
            {
                InvalidOperationException ioe = new InvalidOperationException("LoadFrom: " + calibration.GetType().ToString());
                Trace.WriteLine(ioe);
                throw (ioe);
            }

        }
        #endregion

        /// <summary>
        /// Calculates an array of wideband correction frequency points.
        /// </summary>
        /// <param name="fmin"> Minimum frequency that the sweep can reach with the actual SignalGenerator(s) </param>
        /// <param name="fmax"> Maximum frequency that the sweep can reach with the actual SignalGenerator(s) </param>
        /// <returns>a double array of the calulated correction frequencies</returns>
        public double[] CalculateProbeFrequencyPoints(double fmin, double fmax)
        {
            double[] freqs = new double[0];

            // If deserialization fails, an error box is shown and freqs is left as the empty array
            // created above.
            ReadFrequenciesFromFile(ref freqs);

            // Trimming runs after the sort and filter, so its bracketing points come from the
            // cleaned list.
            TrimCorrectionFrequenciesCollection(fmin, fmax, ref freqs);

            return freqs;
        }

        protected override void InitCalibrationTypeName()
        {
            // Selects the XML element name that both the writers and the loaders of this class use
            // as the start and end tag. Loading expects this exact name as the start element.
            mCalibrationTypeName = BFC.Constants.xmlProbeCalibrationData;
        }

        /// <summary>
        /// Runs the full file read and trim again, so the file is read on every call. Only the
        /// first and last points are compared. Interior points edited in the frequency file are not
        /// detected as long as both ends stay the same. While mFrequencies is still null, as on the
        /// first call from the constructor, this always returns true.
        /// </summary>
        bool DoesFrequencyRangeChange(double fmin, double fmax)
        {
            double[] freqs = CalculateProbeFrequencyPoints(fmin, fmax);

            if (freqs != null && mFrequencies != null &&
                freqs.Length > 0 && mFrequencies.Length > 0 &&
                freqs[0] == mFrequencies[0] && //first/lowest
                freqs[freqs.Length - 1] == mFrequencies[mFrequencies.Length - 1])//last/highest
            {
                // The probeschalFreqencies.xml file has not been changed by the user
                // and the requested frequency range is identical to the frequency
                // range of probe calibration data curretnly in the data structure.
                // It would be a waste of time to reinitialize the probe calibration
                // data.
                return false;
            }
            // Otherwise the Probeschal data needs to be (re)initialized.
            return true;
        }

        private void InitRLoadTShort()
        {
            // Both the Rload and TShort values from the factory settings are in absolute terms.
            if (this is BroadbandSweepImpAdapterCorrectionData)
            {
                mRLoadGUI = FactorySettings.RLoadImpAdapter;
                mTshortGUI = FactorySettings.TShortImpAdapter;
            }
            else
            {
                mRLoadGUI = FactorySettings.RLoad;
                mTshortGUI = FactorySettings.TShort;
            }
        }

        /// <summary>
        /// Attempts to read the frequencies from the ProbeCalFrequencies.xml file
        /// in the application path. If that file does not exist, the default frequencies
        /// from the internal resource are used.
        ///  under ProbeCalFrequencies.xml, a list of double frequencies are strored,
        ///  but they are meant to be viewed and edited in Excel by the user, resulting in the file being an unsorted table.
        ///  the list is therefore sorted and negative frequencies are removed.
        /// </summary>
        /// <param name="freqs"></param>
        private void ReadFrequenciesFromFile(ref double[] freqs)
        {
            string path = RegistryAccess.GetApplicationPath(BodeConstants.RegistryAppPathKey) + FrequenciesFileName;
            List<Double> FileList = null; // sequence
            // A frequency file in the application path takes precedence over the built-in default
            // list.
            if (!File.Exists(path))
            {
                // load the default values from the internal resource string
                using (StringReader resXml = new StringReader(
                     Properties.Resources.DefaultProbeCalFrequencies))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<Double>));
                    try
                    {
                        FileList = serializer.Deserialize(resXml) as List<Double>;
                    }
                    catch (InvalidOperationException ioe)
                    {
                        // reading your own resource partially failed - it is most unlikely to have any further effect if you show it to the user :)
                        MessageBox.Show(Properties.Resources.MsgBoxDefFrequenciesFailed
                            + "\r\n" + ioe.Message,
                            Properties.Resources.MsgBoxCaptionError,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }//using
            }
            else
            {
                using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<Double>));
                    try
                    {
                        FileList = serializer.Deserialize(stream) as List<Double>;
                    }
                    catch (InvalidOperationException ioe)
                    {
                        Trace.WriteLine(ioe);
                        MessageBox.Show("File: " + path + "\r\n" + ioe.Message, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            //Resort it
            FileList.Sort(delegate(double x, double y)
            {
                return x.CompareTo(y);
            });
            //Exclude frequencies less zero 
            FileList.RemoveAll(BelowZero);
            //Convert it back to an array
            freqs = FileList.ToArray();
        }

        private static bool BelowZero(double d)
        {
            if (d < 0) return true;
            return false;
        }

        /// <summary>
        /// Removes frequencies which are outside the valid frequency range.
        /// </summary>
        /// <param name="freqs"> The list of frequencies to remove values from </param>
        /// <param name="fmin"> The minimum frequency acceptable </param>
        /// <param name="fmax"> The maximum frequency acceptable </param>
        private void TrimCorrectionFrequenciesCollection(double fmin, double fmax, ref double[] freqs)
        {
            // Min ends at the last point at or below fmin, and Max at the first point at or above
            // fmax. That keeps one point on each side of the sweep range so it is bracketed. For
            // example, with {1, 5, 10, 50, 100}, fmin 7 and fmax 60, Min is 1 and Max is 4, giving
            // {5, 10, 50, 100}. If no point reaches fmax, Max stays at the last index. If no point
            // is at or below fmin, Min stays 0.
            int Min = 0;
            int Max = freqs.Length - 1;

            int i;
            // The input must already be sorted ascending, which ReadFrequenciesFromFile ensures.
            // The early break at the first point at or above fmax depends on that order.
            for (i = 0; i < freqs.Length; i++)
            {
                if (freqs[i] <= fmin)
                {
                    Min = i;
                }

                if (freqs[i] >= fmax)
                {
                    Max = i;
                    break;
                }
            }

            // The array holding the correction frequencies has been read in and stored in freqs
            // it will now be trimmed down and new settings made.

            // Minimum that could be updated is 1
            int freqCount = Max - Min + 1;
            double[] newFreqs = new double[freqCount];

            for (i = Min; i <= Max; i++)
            {
                newFreqs[i - Min] = freqs[i];
            }

            freqs = newFreqs;
        }


        #region ICustomXMLSerializable Member

        /// <summary>
        /// This writes out a wide band calibration only
        /// </summary>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            this.WritingDataToXml(writer, false);
        }

        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            this.LoadingDataFromXml(reader, false);
        }
        #endregion

        #region ICalibrationXMLSerializable Member

        /// <summary>
        /// The element order written here must match LoadCalibrationFromXML exactly. The reader
        /// consumes the elements in sequence without looking at their names. All flags are always
        /// written, unlike in WritingDataToXml.
        /// </summary>
        void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            writer.WriteStartElement(mCalibrationTypeName);
            // we don't have to save different data types, 
            // but left TShort and RLoad, because it is available
            writer.WriteAttributeString(BFC.Constants.xmlReadData, XmlConvert.ToString(true));

            writer.WriteStartElement(BFC.Constants.xmlFrequencies);
            writer.WriteAttributeString(BFC.Constants.xmlFreqCount, XmlConvert.ToString(mFrequencies.Length));
            for (int i = 0; i < mFrequencies.Length; i++)
                writer.WriteElementString(BFC.Constants.xmlValue, XmlConvert.ToString(mFrequencies[i]));

            writer.WriteEndElement(); //Frequencies

            writer.WriteElementString(BFC.Constants.xmlUseGainCal, XmlConvert.ToString(UseGainCalibration));
            writer.WriteElementString(BFC.Constants.xmlGainCalAvailable, XmlConvert.ToString(GainCalibrationAvailable));
            ((ICustomXMLSerializable)mGainCalValues).WriteToXML(writer);

            writer.WriteElementString(BFC.Constants.xmlTshort, XmlConvert.ToString(mTshortGUI));
            writer.WriteElementString(BFC.Constants.xmlRload, XmlConvert.ToString(mRLoadGUI));

            writer.WriteElementString(BFC.Constants.xmlUseImpCal, XmlConvert.ToString(UseImpedanceCalibration));
            writer.WriteElementString(BFC.Constants.xmlImpCalAvailable, XmlConvert.ToString(ImpedanceCalibrationAvailable));
            writer.WriteElementString(BFC.Constants.xmlOpenAvailable, XmlConvert.ToString(mOpenAvailable));
            writer.WriteElementString(BFC.Constants.xmlShortAvailable, XmlConvert.ToString(mShortAvailable));
            writer.WriteElementString(BFC.Constants.xmlLoadAvailable, XmlConvert.ToString(mLoadAvailable));
            ((ICustomXMLSerializable)mImpCalValues).WriteToXML(writer);

            // end of all data
            writer.WriteEndElement();
            writer.Flush();
        }

        void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            bool ReadData = true;

            if (!reader.IsStartElement(mCalibrationTypeName))
            {
                throw new XmlException(Properties.Resources.ExceptionXMLWrongStartElement +
                    mCalibrationTypeName + Properties.Resources.ExceptionXMLAbortReading);
            }

            // The first attribute is assumed to be ReadData. The attribute order must stay as it
            // is written.
            reader.MoveToFirstAttribute();
            ReadData = reader.ReadContentAsBoolean();
            reader.Read();

            if (ReadData)
            {
                reader.MoveToFirstAttribute();
                int freqCount = reader.ReadContentAsInt();
                reader.Read();

                // Like LoadingDataFromXml, this method updates mFrequencyCount once the frequencies
                // are read. The length checks below resize the containers to freqCount.
                this.mFrequencies = new double[freqCount];
                if (GainCalibrationAvailable || ImpedanceCalibrationAvailable)
                {
                    // if there are already any data
                    if (this.mFrequencyCount.CompareTo(freqCount) != 0 && type.ToString() == "CalReport")
                    {
                        // Create new data objects if the frequency coutn is NOT equal. THIS SHOULD ONLY OCCUR
                        // IF WE ARE READING A CAL ITEM FROM A CAL REPORT!!!!!!!
                        this.mGainCalValues = new GainCalibrationValuesContainer(freqCount);
                        this.mImpCalValues = new ImpedanceCalibrationValuesContainer(freqCount);
                    }
                }

                for (int i = 0; i < freqCount; i++)
                    this.mFrequencies[i] = reader.ReadElementContentAsDouble();
                mFrequencyCount = mFrequencies.Length;

                reader.ReadEndElement(); //Frequencies

                // The elements are read in the same sequence WriteCalibrationToXML writes them.
                // Inserting or reordering an element on either side breaks loading.
                UseGainCalibration = reader.ReadElementContentAsBoolean();
                GainCalibrationAvailable = reader.ReadElementContentAsBoolean();

                // it is not more dangerous to reset the gain cal container lenght then to set this value directly
                if (this.mFrequencyCount != this.mGainCalValues.Length)
                {
                    // THIS should not ever happen!
                    this.mGainCalValues.Length = this.mFrequencyCount;
                }
                ((ICustomXMLSerializable)mGainCalValues).LoadFromXML(reader);

                mTshortGUI = reader.ReadElementContentAsDouble();
                mRLoadGUI = reader.ReadElementContentAsDouble();

                UseImpedanceCalibration = reader.ReadElementContentAsBoolean();
                ImpedanceCalibrationAvailable = reader.ReadElementContentAsBoolean();
                mOpenAvailable = reader.ReadElementContentAsBoolean();
                mShortAvailable = reader.ReadElementContentAsBoolean();
                mLoadAvailable = reader.ReadElementContentAsBoolean();
                // Check the frequency count
                // it is not more dangerous to reset the gain cal container lenght then to set this value directly
                if (this.mFrequencyCount != this.mImpCalValues.Length)
                {
                    // THIS should not ever happen!
                    this.mImpCalValues.Length = this.mFrequencyCount;
                }
                ((ICustomXMLSerializable)mImpCalValues).LoadFromXML(reader);

                // Reading ends
                reader.ReadEndElement();
            }
            else
            {
                // we don't have to read the data
                while (true)
                {
                    // check the ending tag
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == mCalibrationTypeName)
                    {
                        reader.ReadEndElement();
                        break;
                    }
                    else
                    {
                        // move to the next node
                        reader.Read();
                    }
                }
            }
        }


        #endregion

        #region ICustomCalibrationXMLSerializable Member

        /// <summary>
        /// This write out a broad band calibration but skip the settings
        /// </summary>
        void ICustomCalibrationXMLSerializable.WriteToXML(XmlWriter writer, bool onlyData)
        {
            this.WritingDataToXml(writer, onlyData);
        }

        void ICustomCalibrationXMLSerializable.LoadFromXML(XmlReader reader, bool onlyData)
        {
            this.LoadingDataFromXml(reader, onlyData);
        }


        /// <summary>
        /// onlyData must match the value used by WritingDataToXml. With true, the two Use flags are
        /// neither written nor read, and they load as false. A mismatch shifts every following
        /// element.
        /// </summary>
        private void LoadingDataFromXml(XmlReader reader, bool onlyData = false)
        {
            int freqCount;
            bool ReadData = true;

            if (!reader.IsStartElement(mCalibrationTypeName))
            {
                throw new XmlException(Properties.Resources.ExceptionXMLWrongStartElement +
                    mCalibrationTypeName);
            }

            reader.MoveToFirstAttribute();
            ReadData = reader.ReadContentAsBoolean();
            reader.Read();

            if (ReadData)
            {
                reader.MoveToFirstAttribute();
                freqCount = reader.ReadContentAsInt();
                reader.Read();

                this.mFrequencies = new double[freqCount];
                for (int i = 0; i < mFrequencies.Length; i++)
                    this.mFrequencies[i] = reader.ReadElementContentAsDouble();
                // Unlike LoadCalibrationFromXML, the count here follows the file. The containers
                // are then resized to it before their values are loaded.
                mFrequencyCount = mFrequencies.Length;
                reader.ReadEndElement(); //Frequencies

                UseGainCalibration = false;

		        // When only data is loaded, the Use flags stay false. Applying the calibration
		        // then has to be switched on separately.
		        if(!onlyData)
                   UseGainCalibration = reader.ReadElementContentAsBoolean();

                GainCalibrationAvailable = reader.ReadElementContentAsBoolean();

                // it is not more dangerous to reset the gain cal container lenght then to set this value directly
                if (this.mFrequencyCount != this.mGainCalValues.Length)
                {
                    // THIS should not ever happen!
                    this.mGainCalValues.Length = this.mFrequencyCount;
                }
                ((ICustomXMLSerializable)mGainCalValues).LoadFromXML(reader);

                mTshortGUI = reader.ReadElementContentAsDouble();
                mRLoadGUI = reader.ReadElementContentAsDouble();

                UseImpedanceCalibration = false;

                if (!onlyData)
                    UseImpedanceCalibration = reader.ReadElementContentAsBoolean();

                ImpedanceCalibrationAvailable = reader.ReadElementContentAsBoolean();

                mOpenAvailable = reader.ReadElementContentAsBoolean();
                mShortAvailable = reader.ReadElementContentAsBoolean();
                mLoadAvailable = reader.ReadElementContentAsBoolean();
                // Check the frequency count
                // it is not more dangerous to reset the gain cal container lenght then to set this value directly
                if (this.mFrequencyCount != this.mImpCalValues.Length)
                {
                    // THIS should not ever happen!
                    this.mImpCalValues.Length = this.mFrequencyCount;
                }
                ((ICustomXMLSerializable)mImpCalValues).LoadFromXML(reader);

                // Reading ends
                reader.ReadEndElement();
            }
            else
            {
                // we don't have to read the data
                while (true)
                {
                    // check the ending tag
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == mCalibrationTypeName)
                    {
                        reader.ReadEndElement();
                        break;
                    }
                    else
                    {
                        // move to the next node
                        reader.Read();
                    }
                }
            }
        }

        /// <summary>
        /// This writes the same layout as WriteCalibrationToXML, except that the two Use flags are
        /// omitted when onlyData is true.
        /// </summary>
        private void WritingDataToXml(XmlWriter writer, bool onlyData = false)
        {
            writer.WriteStartElement(mCalibrationTypeName);
            // we don't have to save different data types, 
            // but left TShort and RLoad, because it is available
            writer.WriteAttributeString(BFC.Constants.xmlReadData, XmlConvert.ToString(true));

            writer.WriteStartElement(BFC.Constants.xmlFrequencies);
            writer.WriteAttributeString(BFC.Constants.xmlFreqCount, XmlConvert.ToString(mFrequencies.Length));
            for (int i = 0; i < mFrequencies.Length; i++)
                writer.WriteElementString(BFC.Constants.xmlValue, XmlConvert.ToString(mFrequencies[i]));

            writer.WriteEndElement(); //Frequencies
	        // This element is skipped when onlyData is true, and LoadingDataFromXml skips reading
	        // it under the same condition.
	        if(!onlyData)
                writer.WriteElementString(BFC.Constants.xmlUseGainCal, XmlConvert.ToString(UseGainCalibration));
            
            writer.WriteElementString(BFC.Constants.xmlGainCalAvailable, XmlConvert.ToString(GainCalibrationAvailable));
            ((ICustomXMLSerializable)mGainCalValues).WriteToXML(writer);

            writer.WriteElementString(BFC.Constants.xmlTshort, XmlConvert.ToString(mTshortGUI));
            writer.WriteElementString(BFC.Constants.xmlRload, XmlConvert.ToString(mRLoadGUI));

            if(!onlyData)
                writer.WriteElementString(BFC.Constants.xmlUseImpCal, XmlConvert.ToString(UseImpedanceCalibration));

            writer.WriteElementString(BFC.Constants.xmlImpCalAvailable, XmlConvert.ToString(ImpedanceCalibrationAvailable));
            writer.WriteElementString(BFC.Constants.xmlOpenAvailable, XmlConvert.ToString(mOpenAvailable));
            writer.WriteElementString(BFC.Constants.xmlShortAvailable, XmlConvert.ToString(mShortAvailable));
            writer.WriteElementString(BFC.Constants.xmlLoadAvailable, XmlConvert.ToString(mLoadAvailable));
            ((ICustomXMLSerializable)mImpCalValues).WriteToXML(writer);

            // end of all data
            writer.WriteEndElement();
            // The writer is flushed so the data reaches the underlying stream even if the caller
            // does not flush.
            writer.Flush();
        }
        #endregion
    }
}
