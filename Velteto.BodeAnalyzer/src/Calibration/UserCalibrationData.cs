/*
 * Holds a user's gain and impedance calibration, either for one frequency or for a sweep of
 * frequencies, and writes it to and reads it from XML. FactorySettings supplies adapter defaults
 * that the constructors copy into each instance's Tshort and Rload fields. UserCalibrationData
 * keeps exactly one frequency at index 0. UserSweepCalibrationData keeps one entry per sweep
 * point, and its FrequencyCount setter rebuilds every array and clears every flag whenever the
 * count changes. Each reader consumes child elements in the exact order its writer emits them, and
 * it must be called with the same onlyData flag as that writer.
 */
using System;
using Velteto.BFC;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using System.Xml;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Calibration
{
    /// <summary>
    /// Default adapter values that calibration constructors copy into their own fields. The two T
    /// short values are read-only, while both resistances can be changed at run time. An instance
    /// that was built earlier keeps the double it copied.
    /// </summary>
    public static class FactorySettings
    {
        private static double mTShort = 50e-12;
        private static double mRLoad = 50;

        /// <summary>
        /// Impedance adapter counterparts of the two fields above. Among the classes here, only the
        /// UserSweepImpAdapterCalibrationData constructor reads them.
        /// </summary>
        private static double mTShortImpAdapter = 0;
        private static double mRLoadImpAdapter = 100;

        /// <summary>
        /// T short
        /// </summary>
        public static double TShort
        {
            get
            {
                return mTShort;
            }
        }

        /// <summary>
        /// Resistor inside output adapter
        /// </summary>
        public static double RLoad
        {
            get
            {
                return mRLoad;
            }
            // Unlike TShort, this value can be replaced. The constructors below read it each time
            // they run.
            set
            {
                mRLoad = value;
            }
        }

        /// <summary>
        /// T short for impedance adapter
        /// </summary>
        public static double TShortImpAdapter
        {
            get
            {
                return mTShortImpAdapter;
            }
        }

        /// <summary>
        /// Resistor inside impedance adapter
        /// </summary>
        public static double RLoadImpAdapter
        {
            get
            {
                return mRLoadImpAdapter;
            }
            set
            {
                mRLoadImpAdapter = value;
            }
        }
    }

    /// <summary>
    /// User calibration datas for all types of measurements
    /// </summary>
    public class UserCalibrationData : BaseCalibrationData, IUserCalibrationData, ICalDataUI, System.ComponentModel.ICustomTypeDescriptor, ICustomXMLSerializable, ICalibrationXMLSerializable, ICustomCalibrationXMLSerializable
    {
        /// <summary>
        /// Measurement type from the last SetCurrentType call. Clone and LoadFrom carry it over,
        /// but no XML method here writes or reads it.
        /// </summary>
        private MeasurementType mCurrentType;

        /// <summary>
        /// Standart Constructor
        /// </summary>
        public UserCalibrationData()
		{
			// Single-point calibration: a count of 1 and one frequency of 100. SetFrequency and
			// every XML method in this class touch only index 0.
			mFrequencyCount = 1;
			mFrequencies = new double[1] { 100 };

			UseGainCalibration = false;
			GainCalibrationAvailable = false;
			// The gain container gets one entry, set to unity (1.0).
			this.mGainCalValues = new GainCalibrationValuesContainer(mFrequencyCount);
            this.mGainCalValues.InitValues(new Complex(1.0f));
            
            // Copies the output adapter factory values. The XML methods later write these as the
            // Tshort and Rload elements.
            mRLoadGUI = FactorySettings.RLoad;
            mTshortGUI = FactorySettings.TShort;
             
            // The use flag, the available flag and the open, short and load flags for impedance
            // all start false.
            UseImpedanceCalibration = false;
            ImpedanceCalibrationAvailable = false;
            this.mOpenAvailable = false;
            this.mShortAvailable = false;
            this.mLoadAvailable = false;

            GainWarningActive = false;
            ImpWarningActive = false;

            this.GainCalFrequencyMode = CalibrationFrequencyMode.User;
            this.ImpCalFrequencyMode = CalibrationFrequencyMode.User;

            // Impedance container of size 1. InitValues is called without arguments, so the
            // container chooses its own starting values.
            this.mImpCalValues = new ImpedanceCalibrationValuesContainer(mFrequencyCount);
            this.mImpCalValues.InitValues();
        }

        /// <summary>
        /// Number of calibration frequencies
        /// </summary>
		public int FrequencyCount
        {
            get
            {
                return mFrequencyCount;
            }
            // Only stores the count. The arrays keep the single element built in the constructor,
            // unlike the sweep class, whose setter reallocates them.
            set
            {
                mFrequencyCount = value;
            }
        }

        /// <summary>
        /// Sweep calibration frequencies
        /// </summary>
        /// <param name="freqvalue">Values</param>
        /// <param name="index">Index</param>
        public void SetFrequency(double freqvalue, int index)
		{
			// Always writes element 0 and ignores index, which matches the one-element array. For
			// example, SetFrequency(1000, 4) sets the single frequency to 1000.
			mFrequencies[0] = freqvalue;
		}

        /// <summary>
        /// Sets the CurrentDataType
        /// </summary>
        /// <param name="type"></param>
        public void SetCurrentType(MeasurementType type)
        {
            mCurrentType = type;
        }

        /// <summary>
        /// Make a copy
        /// </summary>
        /// <param name="data">Copy targets</param>
        public void CopySerializedValues(UserCalibrationData data)
        {
        }

        /// <summary>
        /// Make a clone
        /// </summary>
        /// <returns>Returns a clone</returns>
        public override object Clone()
        {
            // base.Clone builds the copy. The measurement type lives only in this class, so it is
            // copied here.
            UserCalibrationData uc = base.Clone() as UserCalibrationData;
            uc.mCurrentType = mCurrentType;
            return uc;
        }


        public override void LoadFrom(object calibration)
        {
            // Accepts only a UserCalibrationData. The base class copies the shared fields first,
            // and the measurement type is copied last.
            if (!(calibration is UserCalibrationData))
                throw new InvalidOperationException("LoadFrom: " + calibration.GetType().ToString());

            base.LoadFrom(calibration);

            mCurrentType = (calibration as UserCalibrationData).mCurrentType;
        }

		#region custom xml serialize

        protected override void InitCalibrationTypeName()
        {
            // This name is the start element that every XML method in the class writes and checks.
            // The sweep classes set the same constant, so the element name alone does not tell the
            // two formats apart.
            mCalibrationTypeName = Constants.xmlUserCalibrationData;
        }

		void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
		{
			// The plain interface always uses the full form, with both "use" elements included.
			WritingDataToXml(writer);
		}

		void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
		{
			LoadingDataFromXml(reader);
		}

		void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer,CalibrationType type)
		{
					// Order of the child elements: frequency, the two gain flags, gain values,
					// Tshort, Rload, the two impedance flags, open, short and load, then impedance
					// values. LoadCalibrationFromXML reads exactly this order.
					writer.WriteStartElement(mCalibrationTypeName);
					writer.WriteElementString(Constants.xmlFrequency, XmlConvert.ToString(mFrequencies[0]));
					writer.WriteElementString(Constants.xmlUseGainCal, XmlConvert.ToString(UseGainCalibration));
					writer.WriteElementString(Constants.xmlGainCalAvailable, XmlConvert.ToString(GainCalibrationAvailable));
					((ICustomXMLSerializable)mGainCalValues).WriteToXML(writer);
					writer.WriteElementString(Constants.xmlTshort, XmlConvert.ToString(mTshortGUI));
					writer.WriteElementString(Constants.xmlRload, XmlConvert.ToString(mRLoadGUI));
                    writer.WriteElementString(Constants.xmlUseImpCal, XmlConvert.ToString(UseImpedanceCalibration));
                    writer.WriteElementString(Constants.xmlImpCalAvailable, XmlConvert.ToString(ImpedanceCalibrationAvailable));
					writer.WriteElementString(Constants.xmlOpenAvailable, XmlConvert.ToString(mOpenAvailable));
					writer.WriteElementString(Constants.xmlShortAvailable, XmlConvert.ToString(mShortAvailable));
					writer.WriteElementString(Constants.xmlLoadAvailable, XmlConvert.ToString(mLoadAvailable));
					((ICustomXMLSerializable)mImpCalValues).WriteToXML(writer);
				writer.WriteEndElement();
				writer.Flush();
		}
		void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader,CalibrationType type)
		{
         // Throws XmlException if the reader is not positioned on this class's start element.
         if (!reader.IsStartElement(mCalibrationTypeName))
            throw new XmlException(Resources.ExceptionXMLWrongStartElement + mCalibrationTypeName);

        reader.ReadStartElement();
			
        // Reads past the stored frequency without assigning it, so mFrequencies[0] keeps its
        // current value. The read still keeps the reader aligned with the next element.
        reader.ReadElementContentAsDouble();
        // Unlike LoadingDataFromXml, the value containers are not reset with InitValues before
        // they load.
        UseGainCalibration = reader.ReadElementContentAsBoolean();
        GainCalibrationAvailable = reader.ReadElementContentAsBoolean();
        ((ICustomXMLSerializable)mGainCalValues).LoadFromXML(reader);
        mTshortGUI = reader.ReadElementContentAsDouble();
        mRLoadGUI = reader.ReadElementContentAsDouble();
        UseImpedanceCalibration = reader.ReadElementContentAsBoolean();
        ImpedanceCalibrationAvailable = reader.ReadElementContentAsBoolean();
        mOpenAvailable = reader.ReadElementContentAsBoolean();
        mShortAvailable = reader.ReadElementContentAsBoolean();
        mLoadAvailable = reader.ReadElementContentAsBoolean();
        ((ICustomXMLSerializable)mImpCalValues).LoadFromXML(reader);

        // Consumes the closing tag, which leaves the reader after this calibration for the caller.
        reader.ReadEndElement();
		}
		
		void ICustomCalibrationXMLSerializable.WriteToXML(XmlWriter writer, bool onlyData)
		{
			// With onlyData true, the UseGainCal and UseImpCal elements are left out. If the
			// reader is called with a different flag, every later element shifts by one: values
			// land in the wrong fields or a typed read fails.
			WritingDataToXml(writer, onlyData);
		}

		void ICustomCalibrationXMLSerializable.LoadFromXML(XmlReader reader, bool onlyData)
		{
			LoadingDataFromXml(reader, onlyData);
		}

		private void LoadingDataFromXml(XmlReader reader, bool onlyData = false)
        {
            if (!reader.IsStartElement(mCalibrationTypeName))
				throw new XmlException("Wrong start element for UserCalibrationData");

            reader.ReadStartElement();

			mFrequencies[0] = reader.ReadElementContentAsDouble();
			// The flag is cleared first. In onlyData mode there is no element for it, so a loaded
			// calibration can be marked available but stays switched off.
			UseGainCalibration = false;
			if (!onlyData)
				UseGainCalibration = reader.ReadElementContentAsBoolean();
			GainCalibrationAvailable = reader.ReadElementContentAsBoolean();

			// Resets the gain container before its stored values are loaded into it.
			this.mGainCalValues.InitValues();
			((ICustomXMLSerializable)mGainCalValues).LoadFromXML(reader);

			mTshortGUI = reader.ReadElementContentAsDouble();
            mRLoadGUI = reader.ReadElementContentAsDouble();
			
			// Same rule as for gain: in onlyData mode the impedance calibration is never switched
			// on by loading.
			UseImpedanceCalibration = false;
			if (!onlyData)
				UseImpedanceCalibration = reader.ReadElementContentAsBoolean();
			ImpedanceCalibrationAvailable = reader.ReadElementContentAsBoolean();
			mOpenAvailable = reader.ReadElementContentAsBoolean();
			mShortAvailable = reader.ReadElementContentAsBoolean();
			mLoadAvailable = reader.ReadElementContentAsBoolean();

			// Resets the impedance container before its stored values are loaded into it.
			this.mImpCalValues.InitValues();
			((ICustomXMLSerializable)mImpCalValues).LoadFromXML(reader);

			reader.ReadEndElement();
		}

		private void WritingDataToXml(XmlWriter writer, bool onlyData=false)
		{
			writer.WriteStartElement(mCalibrationTypeName);
			// XmlConvert writes culture-invariant text, so the number reads back the same under
			// any locale.
			writer.WriteElementString(Constants.xmlFrequency, XmlConvert.ToString(mFrequencies[0]));
			if (!onlyData)
				writer.WriteElementString(Constants.xmlUseGainCal, XmlConvert.ToString(UseGainCalibration));
			writer.WriteElementString(Constants.xmlGainCalAvailable, XmlConvert.ToString(GainCalibrationAvailable));
			((ICustomXMLSerializable)mGainCalValues).WriteToXML(writer);
				
			writer.WriteElementString(Constants.xmlTshort, XmlConvert.ToString(mTshortGUI));
			writer.WriteElementString(Constants.xmlRload, XmlConvert.ToString(mRLoadGUI));
			if (!onlyData)
				writer.WriteElementString(Constants.xmlUseImpCal, XmlConvert.ToString(UseImpedanceCalibration));
			writer.WriteElementString(Constants.xmlImpCalAvailable, XmlConvert.ToString(ImpedanceCalibrationAvailable));
			writer.WriteElementString(Constants.xmlOpenAvailable, XmlConvert.ToString(mOpenAvailable));
			writer.WriteElementString(Constants.xmlShortAvailable, XmlConvert.ToString(mShortAvailable));
			writer.WriteElementString(Constants.xmlLoadAvailable, XmlConvert.ToString(mLoadAvailable));

			((ICustomXMLSerializable)mImpCalValues).WriteToXML(writer);

			writer.WriteEndElement();
			// Flushes after each calibration so the caller's underlying output receives the
			// finished element.
			writer.Flush();
		}
		#endregion custom xml serialize
	}

	/// <summary>
	/// User calibration data for sweep results
	/// </summary>
	public class UserSweepCalibrationData : BaseCalibrationData, IUserCalibrationData, ICalDataUI, System.ComponentModel.ICustomTypeDescriptor, ICustomXMLSerializable, ICalibrationXMLSerializable, ICustomCalibrationXMLSerializable
    {
		/// <summary>
		/// Standart constructor
		/// </summary>
		public UserSweepCalibrationData()
		{
			// The setter rebuilds only when the value differs from the current count. The factory
			// values are set afterwards, and derived constructors can override them.
			FrequencyCount = 0;

			mRLoadGUI = FactorySettings.RLoad;
			mTshortGUI = FactorySettings.TShort;
		}

        /// <summary>
        /// A sweep calibration holds one data set per sweep point for every measurement type, so
        /// the type changes nothing.
        /// </summary>
        public void SetCurrentType(MeasurementType type)
        {
        }

		/// <summary>
		/// Number of calibration frequencies
		/// </summary>
		public int FrequencyCount
		{
			get
			{
				return mFrequencyCount;
			}
			set
			{
                // Setting the current count again keeps all frequencies, values and flags. Any
                // other count discards them. Example: changing 3 to 5 gives five zero frequencies,
                // five gain entries of 1.0, five impedance entries built from the three values
                // below, and every flag false.
                if (mFrequencyCount != value)
                {
                    mFrequencyCount = value;
                    mFrequencies = new double[mFrequencyCount];

                    this.mGainCalValues = new GainCalibrationValuesContainer(mFrequencyCount);
                    this.mGainCalValues.InitValues(new Complex(1.0f));
                    this.mImpCalValues = new ImpedanceCalibrationValuesContainer(mFrequencyCount);
                    // Impedance entries start from the three fixed complex values passed here. The
                    // single-point class instead lets the container pick its values.
                    this.mImpCalValues.InitValues(new Complex(0.5f), new Complex(-1), new Complex(-1));

                    UseGainCalibration = false;
                    GainCalibrationAvailable = false;
                    UseImpedanceCalibration = false;
                    ImpedanceCalibrationAvailable = false;
                    this.mOpenAvailable = false;
                    this.mShortAvailable = false;
                    this.mLoadAvailable = false;

                    GainWarningActive = false;
                    ImpWarningActive = false;

                    this.GainCalFrequencyMode = CalibrationFrequencyMode.User;
                    this.ImpCalFrequencyMode = CalibrationFrequencyMode.User;
                    mGainWarningActive = false;
                    mImpWarningActive = false;

                }
            }
		}
		
		/// <summary>
		/// Sweep calibration frequencies
		/// </summary>
		/// <param name="freqvalue">Values</param>
		/// <param name="index">Index</param>
		public void SetFrequency(double freqvalue, int index)
		{

			// index must lie in 0..FrequencyCount-1, otherwise an IndexOutOfRangeException is
			// thrown. Set FrequencyCount first, because changing it afterwards reallocates the
			// array and drops frequencies already set.
			mFrequencies[index] = freqvalue;
        }


      /// <summary>
		/// Make a copy
		/// </summary>
		/// <param name="data">Copy targets</param>
        public void CopySerializedValues(UserSweepCalibrationData data)
        {
        }


        public override void LoadFrom(object calibration)
        {
            // No fields are added in this class, so after the type check the base copy is all that
            // happens.
            if (!(calibration is UserSweepCalibrationData))
                throw new InvalidOperationException("LoadFrom: " + calibration.GetType().ToString());

            base.LoadFrom(calibration);
        }

		#region custom xml serialize

        protected override void InitCalibrationTypeName()
        {
            mCalibrationTypeName = Constants.xmlUserCalibrationData;
        }

		void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
		{
			WritingDataToXml(writer);
		}

		void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
		{
			LoadingDataFromXml(reader);
		}

		void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer,CalibrationType type)
		{
			writer.WriteStartElement(mCalibrationTypeName);
			// The count must be the first attribute, because both readers fetch it with
			// MoveToFirstAttribute.
			writer.WriteAttributeString(Constants.xmlFreqCount,XmlConvert.ToString(mFrequencyCount));
			// With a count of 0, the Frequencies element and both value containers are left out.
			// The readers skip them by the same test.
			if (mFrequencyCount > 0)
			{
				writer.WriteStartElement(Constants.xmlFrequencies);
				for (int i = 0; i < mFrequencies.Length; i++)
					writer.WriteElementString(Constants.xmlFrequency, XmlConvert.ToString(mFrequencies[i]));
				writer.WriteEndElement();
			}
			writer.WriteElementString(Constants.xmlUseGainCal, XmlConvert.ToString(UseGainCalibration));
			writer.WriteElementString(Constants.xmlGainCalAvailable, XmlConvert.ToString(GainCalibrationAvailable));
			writer.WriteElementString(Constants.xmlTshort, XmlConvert.ToString(mTshortGUI));
			writer.WriteElementString(Constants.xmlRload, XmlConvert.ToString(mRLoadGUI));
            writer.WriteElementString(Constants.xmlUseImpCal, XmlConvert.ToString(UseImpedanceCalibration));
            writer.WriteElementString(Constants.xmlImpCalAvailable, XmlConvert.ToString(ImpedanceCalibrationAvailable));
			writer.WriteElementString(Constants.xmlOpenAvailable, XmlConvert.ToString(mOpenAvailable));
			writer.WriteElementString(Constants.xmlShortAvailable, XmlConvert.ToString(mShortAvailable));
			writer.WriteElementString(Constants.xmlLoadAvailable, XmlConvert.ToString(mLoadAvailable));

			// Both value containers come after all the flags, unlike the single-point layout,
			// which writes the gain values right after the gain flags.
			if (mFrequencyCount > 0)
			{
			    ((ICustomXMLSerializable)mGainCalValues).WriteToXML(writer);
			    ((ICustomXMLSerializable)mImpCalValues).WriteToXML(writer);
			}

			writer.WriteEndElement();
			writer.Flush();
		}

		void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader,CalibrationType type)
		{
			// Used only in the exception message.
			string sClassName = GetClassName();
		
			if (!reader.IsStartElement(mCalibrationTypeName))
				throw new XmlException("Wrong start element for " + sClassName);

			reader.MoveToFirstAttribute();
			// Reads the count from the first attribute, as written by WriteCalibrationToXML.
			Int32 iFreqCount = reader.ReadContentAsInt();

			// The arrays are resized when no calibration is available yet or when the stored count
			// differs from the current one. Otherwise the current arrays are kept, and the stored
			// frequencies are read into an array of that size.
			if (iFreqCount != mFrequencyCount || (!GainCalibrationAvailable && !ImpedanceCalibrationAvailable))
			{
			    // Example: stored count 5 and current count 3 give new five-entry arrays and
			    // containers. The containers are created without InitValues before they load.
			    mFrequencies = new double[iFreqCount];
			    mFrequencyCount = iFreqCount;

			    mGainCalValues = new GainCalibrationValuesContainer(iFreqCount);
			    mImpCalValues = new ImpedanceCalibrationValuesContainer(iFreqCount);
			}
			// After the branch above, the current count always equals the stored count, because
			// the arrays are kept only when the two counts match. The loop therefore reads every
			// stored frequency into this buffer.
			double[] dFrequencies = new double[mFrequencyCount];

			// Moves the reader off the attribute to the element's first child.
			reader.Read();

			if (mFrequencyCount > 0)
			{
				reader.ReadStartElement(Constants.xmlFrequencies);
				for (int i = 0; i < mFrequencies.Length; i++)
					dFrequencies[i] = reader.ReadElementContentAsDouble();
				reader.ReadEndElement();
			}

			for (int i = 0; i < mFrequencies.Length; i++)
				mFrequencies[i] = dFrequencies[i];

			// The flags are read in the same order that WriteCalibrationToXML writes them.
			UseGainCalibration = reader.ReadElementContentAsBoolean();
			GainCalibrationAvailable = reader.ReadElementContentAsBoolean();
			mTshortGUI = reader.ReadElementContentAsDouble();
			mRLoadGUI = reader.ReadElementContentAsDouble();
            UseImpedanceCalibration = reader.ReadElementContentAsBoolean();
            ImpedanceCalibrationAvailable = reader.ReadElementContentAsBoolean();
			mOpenAvailable = reader.ReadElementContentAsBoolean();
			mShortAvailable = reader.ReadElementContentAsBoolean();
			mLoadAvailable = reader.ReadElementContentAsBoolean();

			// The containers load only when the count is positive, mirroring the writer.
			if (mFrequencyCount > 0)
			{
				((ICustomXMLSerializable)mGainCalValues).LoadFromXML(reader);
				((ICustomXMLSerializable)mImpCalValues).LoadFromXML(reader);
			}
			reader.ReadEndElement();
		}

		void ICustomCalibrationXMLSerializable.WriteToXML(XmlWriter writer, bool onlyData)
		{
			WritingDataToXml(writer, onlyData);
		}

		void ICustomCalibrationXMLSerializable.LoadFromXML(XmlReader reader, bool onlyData)
		{
			LoadingDataFromXml(reader, onlyData);
		}

		private void LoadingDataFromXml(XmlReader reader, bool onlyData = false)
        {
			string sClassName = GetClassName();
			if (!reader.IsStartElement(mCalibrationTypeName))
				throw new XmlException(Resources.ExceptionXMLWrongStartElement + mCalibrationTypeName);

            reader.MoveToFirstAttribute();
			
            // Assignment goes through the property. A different stored count rebuilds the arrays
            // and clears every flag, while the same count keeps the existing containers, which the
            // stored values then overwrite.
            FrequencyCount=reader.ReadContentAsInt();

			// Moves off the count attribute to the first child element.
			reader.Read();

			if (mFrequencyCount>0)
			{ 
				reader.ReadStartElement(Constants.xmlFrequencies);
				for (int i=0;i<mFrequencies.Length;i++)
					mFrequencies[i]=reader.ReadElementContentAsDouble();
				reader.ReadEndElement();
			}

			// As in the single-point class, onlyData leaves both "use" flags false because their
			// elements are absent.
			UseGainCalibration = false;
			if (!onlyData)
			    UseGainCalibration = reader.ReadElementContentAsBoolean();
			GainCalibrationAvailable = reader.ReadElementContentAsBoolean();
			mTshortGUI = reader.ReadElementContentAsDouble();
            mRLoadGUI = reader.ReadElementContentAsDouble();

			UseImpedanceCalibration = false;
			if (!onlyData)
			    UseImpedanceCalibration = reader.ReadElementContentAsBoolean();
            ImpedanceCalibrationAvailable = reader.ReadElementContentAsBoolean();
			mOpenAvailable = reader.ReadElementContentAsBoolean();
			mShortAvailable = reader.ReadElementContentAsBoolean();
			mLoadAvailable = reader.ReadElementContentAsBoolean();

			// Both containers are present only for a positive count, after all the flags, as
			// WritingDataToXml lays them out.
			if (mFrequencyCount > 0)
			{
				((ICustomXMLSerializable)mGainCalValues).LoadFromXML(reader);
				((ICustomXMLSerializable)mImpCalValues).LoadFromXML(reader);
			}
			reader.ReadEndElement();
		}

		private void WritingDataToXml(XmlWriter writer, bool onlyData = false)
		{
			writer.WriteStartElement(mCalibrationTypeName);
			// Written first so that MoveToFirstAttribute in the readers finds the count.
			writer.WriteAttributeString(Constants.xmlFreqCount, XmlConvert.ToString(mFrequencyCount));
				if (mFrequencyCount>0)
				{
					writer.WriteStartElement(Constants.xmlFrequencies);
					for (int i= 0; i<mFrequencies.Length; i++)
						writer.WriteElementString(Constants.xmlFrequency, XmlConvert.ToString(mFrequencies[i]));
					writer.WriteEndElement();
				}
				// The onlyData form drops this element and its impedance counterpart. The matching
				// reader must use the same flag.
				if (!onlyData)
					writer.WriteElementString(Constants.xmlUseGainCal, XmlConvert.ToString(UseGainCalibration));
				writer.WriteElementString(Constants.xmlGainCalAvailable, XmlConvert.ToString(GainCalibrationAvailable));
				writer.WriteElementString(Constants.xmlTshort, XmlConvert.ToString(mTshortGUI));
				writer.WriteElementString(Constants.xmlRload, XmlConvert.ToString(mRLoadGUI));
				if (!onlyData)
					writer.WriteElementString(Constants.xmlUseImpCal, XmlConvert.ToString(UseImpedanceCalibration));
				writer.WriteElementString(Constants.xmlImpCalAvailable, XmlConvert.ToString(ImpedanceCalibrationAvailable));
				writer.WriteElementString(Constants.xmlOpenAvailable, XmlConvert.ToString(mOpenAvailable));
				writer.WriteElementString(Constants.xmlShortAvailable, XmlConvert.ToString(mShortAvailable));
				writer.WriteElementString(Constants.xmlLoadAvailable, XmlConvert.ToString(mLoadAvailable));
				if (mFrequencyCount>0)
				{
				    ((ICustomXMLSerializable)mGainCalValues).WriteToXML(writer);
				    ((ICustomXMLSerializable)mImpCalValues).WriteToXML(writer);
				}
			writer.WriteEndElement();
			writer.Flush();
		}
		#endregion custom xml serialize
	}

    /// <summary>
    /// Overrides only the element name hook, with the same constant, so its XML and its defaults
    /// match UserSweepCalibrationData.
    /// </summary>
    public class UserSweepExternalCouplerCalibrationData : UserSweepCalibrationData
    {
        public UserSweepExternalCouplerCalibrationData()
        { }

        #region custom xml serialize
        protected override void InitCalibrationTypeName()
        {
            mCalibrationTypeName = Constants.xmlUserCalibrationData;
        }
        #endregion custom xml serialize
    }

    public class UserSweepImpAdapterCalibrationData : UserSweepCalibrationData
    {
        public UserSweepImpAdapterCalibrationData()
        {
            // The base constructor has already set the output adapter values. They are replaced
            // here with the impedance adapter values: Rload 100 and Tshort 0, unless
            // RLoadImpAdapter was changed.
            mRLoadGUI = FactorySettings.RLoadImpAdapter;
	    mTshortGUI = FactorySettings.TShortImpAdapter;
        }

        #region custom xml serialize
        protected override void InitCalibrationTypeName()
        {
            mCalibrationTypeName = Constants.xmlUserCalibrationData;
        }
        #endregion custom xml serialize
    }
}
