/*
 * Reads a Bode device's factory calibration block from its EEPROM and turns the raw bytes into
 * scaled adjustment values, protection thresholds and frequency-keyed correction tables. Before
 * parsing, optional per-address override values may replace the frequency limits; the overrides
 * come from an XML file in the common config folder. The measurement code then queries these
 * tables through interpolating getters for attenuator, gain, high-pass and impedance corrections.
 * The getters also compute DDS tuning words and source attenuator settings.
 * ReadCalibrationDataFromFRAM must succeed first, because the tables and the internal calibration
 * data stay unset until the block is parsed and its CRC matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.CommonDefs;
using Ionic.Zip;
using System.Globalization;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Engine;
using System.Xml.XPath;
using System.Data;
using Velteto.BodeAnalyzer.UI.Globalization;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Calibration
{
	/// <summary>
	/// Holds every calibration value for one device: raw EEPROM fields, scaled properties derived
	/// from them, and lookup tables keyed by frequency in Hz that the Get* methods interpolate.
	/// </summary>
	public class CalibrationData : GlobalizedObject
	{
		public const int WIRED_SMD_CAL_Index = 0;

		// Epsilon delta is a small value used to account for slight difference in
		// frequency values.
		// Example: f1 = 10000, f2 = 10000.000000001, usually these two values are
		// considered the same.
		private const double kEpsilon = 1.0000000001;

		/// <summary>
		/// Stays null until ReadCalibrationDataFromFRAM parses a block whose CRC matches. The array
		/// and K properties return -1 or null while it is null. The DC-part properties dereference
		/// it directly, so they need a successful read first.
		/// </summary>
		private InternalCalibrationData mInternalCalibrationData;

		#region External Calibration  Data Values

        /// <summary>
        /// The constructor fills this through DeSerializeFRAMOverrulingSettings. Each call appends
        /// rows and never clears the list, so a second call adds duplicates, and ValueAt then
        /// returns the first match.
        /// </summary>
        private CalibrationData.OverruledFRAMValues mOverruledFRAMValues = new OverruledFRAMValues();

		#endregion

		#region Adjustments Internal Variables

		/// <summary>
		/// Raw signed EEPROM bytes, one step per byte. The matching properties (DDSClockFrequency,
		/// Vref, SourceAttn*dB, DDS*Power, IHPFilterT*) scale these steps into physical values.
		/// </summary>
		private sbyte mDDSClockDev;
		private sbyte mADClockDev;
		private sbyte mRefDev;
		private sbyte mSourceAttn5Dev;
		private sbyte mSourceAttn10Dev;
		private sbyte mSourceAttn20Dev;
		private sbyte mDDS1RefDev;
		private sbyte mDDS2RefDev;
		private sbyte mDDS1Pdev;
		private sbyte mDDS2Pdev;
		private sbyte mT1Dev;
		private sbyte mT2Dev;
		/// <summary>
		/// Signed 16-bit ADC offsets, read little-endian from EEPROM bytes 52/53 (CH1) and 58/59
		/// (CH2), and exposed unscaled.
		/// </summary>
		private short mADCOffsetCh1;
		private short mADCOffsetCh2;

		#endregion

		#region Protection Internal Variables

		/// <summary>
		/// Unsigned 16-bit thresholds from the protection region, bytes 48 to 57, exposed unscaled
		/// through the *OverloadCH* properties.
		/// </summary>
		private ushort mADCOverloadCh1;
		private ushort mADCOverloadCh2;
		private ushort mDetectorOverloadCh1;
		private ushort mDetectorOverloadCh2;

		#endregion

		#region Attenuator & Input Correction Internal Variables

		/// <summary>
		/// Linear magnitudes decoded as 10 dB plus a milli-dB deviation. Each *deg companion holds
		/// a phase in degrees. The phase is scaled with frequency by GetRFAttenuatorGxCorrection or
		/// GetAFAttenuatorGxCorrection.
		/// </summary>
		private double mAttn1RFCh1;
		private double mAttn1RFCh1deg;
		private double mAttn2RFCh1;
		private double mAttn2RFCh1deg;

		private double mAttn1AFCh1;
		private double mAttn1AFCh1deg;
		private double mAttn2AFCh1;
		private double mAttn2AFCh1deg;

		private double mAttn1RFCh2;
		private double mAttn1RFCh2deg;
		private double mAttn2RFCh2;
		private double mAttn2RFCh2deg;

		private double mAttn1AFCh2;
		private double mAttn1AFCh2deg;
		private double mAttn2AFCh2;
		private double mAttn2AFCh2deg;

		/// <summary>
		/// Complex input attenuator corrections keyed by the 33 fixed frequencies from 0 Hz to 50
		/// MHz. GetInputAttenuatorCorrectionCH1 and GetInputAttenuatorCorrectionCH2 interpolate
		/// between these keys.
		/// </summary>
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mInpAttnCorrectionValuesCH1;
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mInpAttnCorrectionValuesCH2;


		#endregion

		#region Gain & Amplitude Internal Variables

		/// <summary>
		/// Complex gain/phase corrections for the external and internal paths, keyed by 12
		/// frequencies from 0 Hz to 50 MHz, and selected by GetFRAMGainCorrection.
		/// </summary>
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mExternalGainCorrection;
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mInternalGainCorrection;

		#endregion

		#region Impedance Measurement Internal Variables

		/// <summary>
		/// Nominal real parts added to the open/short/load EEPROM deviations. They are set per
		/// device family at the start of ReadCalibrationDataFromFRAM and must be set before the
		/// impedance factor helpers run.
		/// </summary>
		private double mRNload;

		private double mRNShort;

		private double mRNopen;
		/// <summary>
		/// Delays in picoseconds, because the code multiplies them by 1e-12. Each becomes a
		/// frequency-proportional phase for its open, short or load table.
		/// </summary>
		private short mTauOpen;
		private short mTauLoad;
		private short mTauShort;
		/// <summary>
		/// Correction tables keyed by 11 frequencies: mR1 is built with the open helper, mR2 with
		/// the short helper and mR3 with the load helper. They are passed as r1, r2 and r3 to
		/// CalculateImpedanceCalibrationFactors.
		/// </summary>
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mR1;
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mR2;
		private Dictionary<double, Velteto.BodeAnalyzer.Helper.Complex> mR3;

		#endregion

		#region Highpass Internal Variables

		/// <summary>
		/// Linear RF gain factors keyed by 40 frequencies; the key 0 Hz is fixed at 1.0.
		/// GetGainDeviationCH1 and GetGainDeviationCH2 interpolate in them.
		/// </summary>
		private Dictionary<double, double> mGainRFCh1Correction;
		private Dictionary<double, double> mGainRFCh2Correction;
		/// <summary>
		/// Linear AF gain factors at 10 kHz and 20 kHz. Below 10 kHz the code ramps from 1.0 at 0
		/// Hz, and between 10 and 20 kHz it interpolates between the two points.
		/// </summary>
		private double mGainAFCh1_10k;
		private double mGainAFCh2_10k;
		private double mGainAFCh1_20k;
		private double mGainAFCh2_20k;
		/// <summary>
		/// These four values are not read from the EEPROM here. They change only through their
		/// public setters.
		/// </summary>
		private double mAFGainCalCh1;
		private double mAFGainCalCh2;
		private double mRFGainCalCh1;
		private double mRFGainCalCh2;

		/// <summary>
		/// AF gain and offset factors for CH1 and for each CH2 step of 0 to 40 dB. They are held
		/// only for callers, through plain property accessors.
		/// </summary>
		private double mAFGainFactorCH1;
		private double mAFGainFactorCH2DB0;
		private double mAFGainFactorCH2DB10;
		private double mAFGainFactorCH2DB20;
		private double mAFGainFactorCH2DB30;
		private double mAFGainFactorCH2DB40;

		private double mAFOffsetFactorCH1;
		private double mAFOffsetFactorCH2DB0;
		private double mAFOffsetFactorCH2DB10;
		private double mAFOffsetFactorCH2DB20;
		private double mAFOffsetFactorCH2DB30;
		private double mAFOffsetFactorCH2DB40;


        /// <summary>
        /// Stays null until createAIConfigFile or overRuleFRAMMaxFreqValueFromUserConfig sets it.
        /// getFminFromUserconfig and getFmaxFromUserconfig build their file path from it, so one of
        /// those two must run first.
        /// </summary>
        private string mUserAppPathForAIConfig = null;
        private string mAIConfFile = null;

		#endregion

        private BodeApplication mApp;
		/// <summary>
		/// These defaults stay in effect until an EEPROM block with byte 9 equal to zero is parsed:
		/// 1 Hz to 40 MHz and -27 to +13 for the power limits.
		/// </summary>
		private double mFmin = 1.0;
		private double mFmax = 40000000.0;
		private double mPmin = -27.0;
		private double mPmax = +13.0;
		/// <summary>
		/// 16-bit device code from EEPROM bytes 10 (low) and 11 (high). IsBode100, IsBode200 and
		/// IsFRAnalyzer test it against ranges of 16 codes each, and Revision takes its low nibble.
		/// </summary>
		private ushort mDeviceType;
		private bool mUseIntegrationMethod;
        /// <summary>
        /// Folder that holds the overruling XML. FRAMOverrulingFilePath appends the file name to
        /// it.
        /// </summary>
        private string mFRAMOverrulingDirPath;


		/// <summary>
		/// Sets up the config folder and loads the overruling rows right away. Any I/O or XML
		/// exception from DeSerializeFRAMOverrulingSettings therefore reaches the code that creates
		/// this object.
		/// </summary>
		public CalibrationData( BodeApplication app ) : base(null,"BodeMidLayer.Measurement.Measurement")
		{
			mApp = app;
			mUseIntegrationMethod = false;
            mAIConfFile = BodeHelper.UserAppAIConfigName;

            Assembly thisExe;
            thisExe = Assembly.GetExecutingAssembly();
            System.Version ver = thisExe.GetName().Version;
            ver.ToString();
            
            // The folder is created if missing so that the next step can write the default
            // overruling file there.
            mFRAMOverrulingDirPath = BodeVersion.ConfigPathCommon();
            if (!Directory.Exists(mFRAMOverrulingDirPath))
            {
                Directory.CreateDirectory(mFRAMOverrulingDirPath);
            }
            // FRAMOverrulingSettingsFileName is a field initializer, so it is already set when
            // this call builds the file path.
            DeSerializeFRAMOverrulingSettings();

		}


        /// <summary>
        /// Makes sure the AI config file exists in the common config folder. It also records the
        /// folder in mUserAppPathForAIConfig, which the user-config readers depend on.
        /// </summary>
        private void createAIConfigFile()
        {
            Assembly thisExe;
            thisExe = Assembly.GetExecutingAssembly();
            System.Version ver = thisExe.GetName().Version;
            ver.ToString();

            mUserAppPathForAIConfig = BodeVersion.ConfigPathCommon();
            if (!Directory.Exists(mUserAppPathForAIConfig))
            {
                Directory.CreateDirectory(mUserAppPathForAIConfig);
            }
            // An existing file is left untouched. Only a missing file is created, and its content
            // is the embedded BodeAIConfig resource text.
            if (!File.Exists(mUserAppPathForAIConfig + mAIConfFile))
            {
                using (StreamWriter sw = File.CreateText(mUserAppPathForAIConfig + mAIConfFile))
                {
                    sw.Write(Properties.Resources.BodeAIConfig);
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// FRAM values are overruled, when a FRAM Overruling exists for it. 
        /// Overruling behavior is defined in the BodeFRAMOverruling.xml file.
        /// </summary>
        /// <param name="framAddress"></param>
        /// <param name="value"></param>
        private void overRuleFRAMValueFromFile(string framAddress, ref double value)
        {
            // Overrides apply only when mDeviceType falls in the Bode 100 or Bode 200 range. For
            // any other device code, including 0 before a read, value keeps its EEPROM content.
            try
            {
                if (IsBode100 || IsBode200)
                {
                    getValueFromFRAMOverruling(framAddress, ref value);
                }
            }
            catch
            {
                throw;
            }
            
        }

        /// <summary>
        /// DTDs are skipped and no XmlResolver is set, so parsing never fetches external resources.
        /// Every XML read in this class goes through this reader.
        /// </summary>
        private static XmlReader CreateSafeXmlReader(string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return XmlReader.Create(path, settings);
        }

        /// <summary>
        /// Reads the FRAM Overruling from the XML file and overwrites the field value, if overwriting is enabled.
        /// </summary>
        /// <param name="framAddress"></param>
        /// <param name="value"></param>
        private void getValueFromFRAMOverruling(string framAddress, ref double value)
        {
            // The file is parsed again on every call, so two overrides in one EEPROM read mean two
            // full parses. If the file does not exist, value is returned unchanged.
            string framOverrulingFile = BodeVersion.ConfigPathCommon() + FRAMOverrulingSettingsFileName;
            if (File.Exists(framOverrulingFile))
            {
                try
                {
                    XPathDocument framOverrulingDoc;
                    using (XmlReader reader = CreateSafeXmlReader(framOverrulingFile))
                    {
                        framOverrulingDoc = new XPathDocument(reader);
                    }
                    XPathNavigator docNav = framOverrulingDoc.CreateNavigator();
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(docNav.NameTable);
                    docNav.MoveToRoot();
                    XPathExpression expr;
                    // framAddress is inserted as literal text, so it must match the Address
                    // attribute exactly. For example "0x01B" does not match an attribute written
                    // as "0x1B".
                    string xPathQueryFram = String.Format("/BodeFRAMOverruling/FRAM[@Address='{0}']", framAddress);
                    expr = docNav.Compile(xPathQueryFram);
                    XPathNodeIterator framOverruleNodeIt = docNav.Select(expr);
                    // When no FRAM element has that address, the method returns and value is left
                    // unchanged. Only the first matching element is used.
                    if (!framOverruleNodeIt.MoveNext())
                    {
                        return;
                    }
                    string address = framOverruleNodeIt.Current.GetAttribute("Address", nsmgr.DefaultNamespace);
                    string valueString = framOverruleNodeIt.Current.GetAttribute("Value", nsmgr.DefaultNamespace);
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0". A missing
                    // OverwriteFRAM attribute yields an empty string, which makes it throw, and
                    // the exception is rethrown to the caller.
                    bool overwriteFram = XmlConvert.ToBoolean(framOverruleNodeIt.Current.GetAttribute("OverwriteFRAM", nsmgr.DefaultNamespace).ToLower());
                    if (overwriteFram)
                    {
                        // Strips an optional 0x prefix, because the HexNumber style used below
                        // does not accept one.
                        if (valueString.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                        {
                            valueString = valueString.Substring(2);
                        }
                        CultureInfo culture = CultureInfo.InvariantCulture;
                        int framOverrulingValue = 0;
                        // The text is parsed as hexadecimal, so "32" becomes 50. If parsing fails,
                        // value keeps its EEPROM content. On success the whole double is replaced
                        // by the integer.
                        if (int.TryParse(valueString, NumberStyles.HexNumber, culture, out framOverrulingValue))
                        {
                            value = (int)framOverrulingValue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the AutomationMeasurementStartFrequency setting from the AI config file, or 10
        /// if no such setting exists. mUserAppPathForAIConfig must already be set.
        /// </summary>
        private double getFminFromUserconfig()
        {
            double userFmin = 10;
            string umFilePath = mUserAppPathForAIConfig + mAIConfFile;
            try
            {
                //load the config xml
                XPathDocument docUm;
                using (XmlReader reader = CreateSafeXmlReader(umFilePath))
                {
                    docUm = new XPathDocument(reader);
                }
                //create a navigator for the document
                XPathNavigator umNav = docUm.CreateNavigator();

                //create the expression object to locate the setting value
                XPathExpression expr0 =
                    umNav.Compile("//setting[@name='AutomationMeasurementStartFrequency']/value");
                XPathNodeIterator itUm0 = umNav.Select(expr0);
                try
                {
                    while (itUm0.MoveNext())
                    {
                        string userFminString = itUm0.Current.Value.ToString();
                        // When several nodes match, the last one wins. double.TryParse uses the
                        // current culture and sets userFmin to 0 when the text does not parse.
                        double.TryParse(userFminString, out userFmin);

                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            catch
            {
                throw;
            }
            return userFmin;
        }

        /// <summary>
        /// Recreates the AI config file from the embedded resource when it is missing, then reads
        /// the stop frequency through getFmaxFromUserconfig.
        /// </summary>
        private double overRuleFRAMMaxFreqValueFromUserConfig()
        {
            double userFmax = 40E6;
            try
            {
                mUserAppPathForAIConfig = BodeVersion.ConfigPathCommon();
                if (!Directory.Exists(mUserAppPathForAIConfig))
                {
                    Directory.CreateDirectory(mUserAppPathForAIConfig);
                }
                if (!File.Exists(mUserAppPathForAIConfig + mAIConfFile))
                {
                    using (StreamWriter sw = File.CreateText(mUserAppPathForAIConfig + mAIConfFile))
                    {
                        sw.Write(Properties.Resources.BodeAIConfig);
                        sw.Close();
                    }
                }
                userFmax = getFmaxFromUserconfig();
                return userFmax;
            }
            catch
            {
                // Any exception, from file creation or from XML parsing, makes this method return
                // the current mFmin instead of a stop frequency.
                return mFmin;
            }         
        }

        /// <summary>
        /// Works like getFminFromUserconfig for AutomationMeasurementStopFrequency. The default is
        /// 40E6, and text that does not parse yields 0.
        /// </summary>
        private double getFmaxFromUserconfig()
        {
            double userFmax = 40E6;
            string umFilePath = mUserAppPathForAIConfig + mAIConfFile;
            try
            {
                //load the config xml
                XPathDocument docUm;
                using (XmlReader reader = CreateSafeXmlReader(umFilePath))
                {
                    docUm = new XPathDocument(reader);
                }
                //create a navigator for the document
                XPathNavigator umNav = docUm.CreateNavigator();

                //create the expression object to locate the setting value
                XPathExpression expr0 =
                    umNav.Compile("//setting[@name='AutomationMeasurementStopFrequency']/value");
                XPathNodeIterator itUm0 = umNav.Select(expr0);
                try
                {
                    while (itUm0.MoveNext())
                    {
                        string userFmaxString = itUm0.Current.Value.ToString();
                        double.TryParse(userFmaxString, out userFmax);

                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            catch
            {
                throw;
            }
            return userFmax;
        }

		/// <summary>
		/// Opens a separate engine for devId, reads the whole EEPROM image and disposes the engine.
		/// It then decodes fixed byte offsets into fields. It returns true only when byte 9 is zero
		/// and the CRC stored in bytes 2046/2047 matches. The buffer must hold at least 2048 bytes,
		/// because the code indexes up to byte 2047.
		/// </summary>
		public bool ReadCalibrationDataFromFRAM( Int32 devId, out byte deviceType, out byte syncWord )
		{
            // create new instance to read EEPROM data
            IBode100 _bode = new Bode100Engine( devId, false );
            Thread.Sleep(100);

            // read data from EEPROM
            Byte[] EEBytes;
            _bode.ReadEEPROMData( out EEBytes );
            ((IDisposable)_bode).Dispose();

            // Only byte 10 goes into the out parameter. The full 16-bit code in mDeviceType also
            // uses byte 11.
            deviceType = (Byte)(EEBytes[10]);
            
            // The nominal open/short/load values depend on the family range 48 to 63 of byte 10.
            // FR analyzers get -1/9, -1.5 and 1. All other devices get 0, -1/(1-0) = -1 and 1.
            if (deviceType >= 48 && deviceType <= 63)
            {
                mRNload = -1.0 / 9.0;
                mRNShort = -1.0 * (1.50 / 1.0);
                mRNopen = 1.0 / 1.0;
            }
            else
            {
                mRNload = 0.0;
                mRNShort = -1.0 * (1.0 / (1.00 - mRNload));
                mRNopen = 1.0;

            }

            // mDeviceType must be set before the overrides below, because
            // overRuleFRAMValueFromFile checks IsBode100 and IsBode200.
            mDeviceType = GetUnSignedInteger( EEBytes[10], 
                                              EEBytes[11] );
            syncWord = EEBytes[12];
          
            // A non-zero byte 9 skips all parsing. The method then returns false and every field
            // keeps its earlier value.
            if ( EEBytes[9] == 0 )
            {
            #region General Data

            // Byte 27 holds Fmin in Hz. Its override address "0x01B" is the same offset in hex
            // (0x1B = 27). The result is raised to at least 1 Hz.
            mFmin = EEBytes[27];
            // Creating the AI config file here also sets mUserAppPathForAIConfig as a side effect.
            createAIConfigFile();
            overRuleFRAMValueFromFile("0x01B", ref mFmin);
            if (mFmin < 1)
            {
                mFmin = 1;
            }
            // Byte 28 holds Fmax in MHz, and the override is applied before the scaling, so an
            // override value is also read in MHz. An override of "32" hex gives 50, so 50 MHz. A
            // byte of 40 gives 40 MHz.
            mFmax = EEBytes[28];
            overRuleFRAMValueFromFile("0x01C", ref mFmax);
            mFmax = mFmax * 1000000;
            // The final Fmax is clamped to 1 to 50 MHz. A byte of 0 gives 1 MHz, and a byte of 60
            // gives 50 MHz.
            if (mFmax < 1000000)
            {
                mFmax = 1000000;
            }
            if (mFmax > 50000000)
            {
                mFmax = 50000000;
            }
            // The casts to sbyte make bytes above 127 negative: 0xE5 becomes -27.
            mPmin = (sbyte)EEBytes[29];
            mPmax = (sbyte)EEBytes[30];
            #endregion

            #region Adjustments

            // Twelve signed deviation bytes, 32 through 43, are stored raw and scaled later by the
            // properties.
            mDDSClockDev = (sbyte)EEBytes[32];
            mADClockDev = (sbyte)EEBytes[33];
            mRefDev = (sbyte)EEBytes[34];
            mSourceAttn5Dev = (sbyte)EEBytes[35];
            mSourceAttn10Dev = (sbyte)EEBytes[36];
            mSourceAttn20Dev = (sbyte)EEBytes[37];
            mDDS1RefDev = (sbyte)EEBytes[38];
            mDDS2RefDev = (sbyte)EEBytes[39];
            mDDS1Pdev = (sbyte)EEBytes[40];
            mDDS2Pdev = (sbyte)EEBytes[41];
            mT1Dev = (sbyte)EEBytes[42];
            mT2Dev = (sbyte)EEBytes[43];

            #endregion

            #region Protection

            // Each 16-bit value is little-endian, low byte first.
            mADCOverloadCh1 = GetUnSignedInteger( EEBytes[48],
                                                  EEBytes[49] );

            mDetectorOverloadCh1 = GetUnSignedInteger( EEBytes[50],
                                                  EEBytes[51] );

            mADCOffsetCh1 = GetSignedInteger( EEBytes[52],
                                                  EEBytes[53] );

            mADCOverloadCh2 = GetUnSignedInteger( EEBytes[54],
                                                  EEBytes[55] );

            mDetectorOverloadCh2 = GetUnSignedInteger( EEBytes[56],
                                                  EEBytes[57] );

            mADCOffsetCh2 = GetSignedInteger( EEBytes[58],
                                                  EEBytes[59] );

            #endregion

            #region Attenuator & Input Correction

            Double tempLevel;
           
			// Attenuator level = 10 dB plus a signed milli-dB deviation, converted to linear. A
			// raw value of -1000 gives 9 dB, which is about 2.818. A raw value of 0 gives 10 dB,
			// which is about 3.162.
			tempLevel = ((Double)10 + (Double)GetSignedInteger( EEBytes[64], EEBytes[65]) * 0.001 );
            mAttn1RFCh1 = Math.Pow(10.0, tempLevel / 20.0);

			// Phase is stored in milli-degrees: a raw value of 1500 gives 1.5 degrees.
			mAttn1RFCh1deg = (Double)0.001 * GetSignedInteger( EEBytes[66], EEBytes[67]);
			
            tempLevel = ((Double)10 + (Double)GetSignedInteger( EEBytes[68], EEBytes[69]) * 0.001 );
            mAttn2RFCh1 = Math.Pow(10.0, tempLevel / 20.0);
		
            mAttn2RFCh1deg = (Double)0.001 * GetSignedInteger( EEBytes[70], EEBytes[71]);
			
            tempLevel = ((Double)10 + (Double)GetSignedInteger( EEBytes[72], EEBytes[73]) * 0.001 );
            mAttn1RFCh2 = Math.Pow(10.0, tempLevel / 20.0);
		
            mAttn1RFCh2deg = (Double)0.001 * GetSignedInteger( EEBytes[74], EEBytes[75]);
			
            tempLevel = ((Double)10 + (Double)GetSignedInteger( EEBytes[76], EEBytes[77]) * 0.001 );
            mAttn2RFCh2 = Math.Pow(10.0, tempLevel / 20.0);

            mAttn2RFCh2deg = (Double)0.001 * GetSignedInteger(EEBytes[78], EEBytes[79]);

            // Amplifier 1

            tempLevel = ((Double)10 + (Double)GetSignedInteger( EEBytes[80], EEBytes[81]) * 0.001 );
            mAttn1AFCh1 = Math.Pow(10.0, tempLevel / 20.0);
		
            mAttn1AFCh1deg = (Double)0.001 * GetSignedInteger( EEBytes[82], EEBytes[83]);
			
            tempLevel = ((Double)10 + (Double)GetSignedInteger( EEBytes[84], EEBytes[85]) * 0.001 );
            mAttn2AFCh1 = Math.Pow(10.0, tempLevel / 20.0);

            mAttn2AFCh1deg = (Double)0.001 * GetSignedInteger(EEBytes[86], EEBytes[87]);

            // Amplifier 2

            tempLevel = (Double)10 + (Double)GetSignedInteger(EEBytes[88], EEBytes[89]) * 0.001;
            mAttn1AFCh2 = Math.Pow(10.0, tempLevel / 20.0);
		
            mAttn1AFCh2deg = (Double)0.001 * GetSignedInteger( EEBytes[90], EEBytes[91]);

            tempLevel = ((Double)10 + (Double)GetSignedInteger(EEBytes[92], EEBytes[93]) * 0.001);
            mAttn2AFCh2 = Math.Pow(10.0, tempLevel / 20.0);
		
            mAttn2AFCh2deg = (Double)0.001 * GetSignedInteger( EEBytes[94], EEBytes[95]);

            // The 33 key frequencies for the input attenuator tables. Entry i reads the 4 bytes at
            // base + 4*i, so CH1 spans bytes 96 to 227 and CH2 spans bytes 240 to 371.
            Double[] freq = new Double[]{0, 1000.0, 2000.0, 3000.0, 5000.0, 7000.0, 10000.0, 15000.0, 20000.0, 30000.0, 50000.0, 
                                        70000.0, 100000.0, 150000.0, 200000.0, 300000.0, 500000.0, 700000.0, 1000000.0, 1500000.0, 2000000.0, 
                                        3000000.0, 5000000.0, 7000000.0, 10000000.0, 15000000.0, 20000000.0, 25000000.0, 30000000.0, 
                                        35000000.0, 40000000.0, 45000000.0, 50000000.0 };

            mInpAttnCorrectionValuesCH1 = new Dictionary<double, Complex>();
            mInpAttnCorrectionValuesCH2 = new Dictionary<double, Complex>();

            Int32 baseAddressCH1 = 96;
            Int32 baseAddressCH2 = 240;

            // Dictionary.Add throws on a repeated key, so the frequency array must not contain
            // duplicates.
            for(Int32 i=0; i<freq.Length; i++)
            {
                mInpAttnCorrectionValuesCH1.Add( freq[i], GetComplexInpAttnCorrectionFactor( 
                            (Byte)EEBytes[baseAddressCH1+0], (Byte)EEBytes[baseAddressCH1+1], 
                            (Byte)EEBytes[baseAddressCH1+2], (Byte)EEBytes[baseAddressCH1+3]  ) );

                mInpAttnCorrectionValuesCH2.Add( freq[i], GetComplexInpAttnCorrectionFactor( 
                            (Byte)EEBytes[baseAddressCH2+0], (Byte)EEBytes[baseAddressCH2+1], 
                            (Byte)EEBytes[baseAddressCH2+2], (Byte)EEBytes[baseAddressCH2+3]  ) );

                baseAddressCH1 += 4;
                baseAddressCH2 += 4;
            }

            #endregion

            #region Gain Correction

            // The 12 key frequencies for the gain tables. The internal path reads from byte 384
            // and the external path from byte 432.
            freq = new Double[] {0, 1000000.0, 5000000.0, 10000000.0, 15000000.0, 
                                20000000.0, 25000000.0, 30000000.0, 35000000.0, 
                                40000000.0, 45000000.0, 50000000.0 };

            Int32 counter = 0;

            mInternalGainCorrection = new Dictionary<double, Complex>();
            mExternalGainCorrection = new Dictionary<double, Complex>();

            // Signed 16-bit delays scaled by 1e-12, so the unit is picoseconds. A raw value of 100
            // gives 1e-10 s.
            Double internalFactor = ((Double)1e-12 * GetSignedInteger( EEBytes[384], 
                                                                     EEBytes[385] ) );

            Double externalFactor = ((Double)1e-12 * GetSignedInteger( EEBytes[432], 
                                                                       EEBytes[433] ) );

            // The 0 Hz entry uses only one 2-byte value, bytes 386/387 or 434/435. Those bytes
            // reach the helper as gain, with a phase of 0.
            mInternalGainCorrection.Add(freq[counter], GetComplexGainPhaseCorrectionFactor( 0.0, 
                                                                       EEBytes[386],
                                                                       EEBytes[387],
                                                                       0,  
                                                                       0  ) );

            mExternalGainCorrection.Add(freq[counter], GetComplexGainPhaseCorrectionFactor( 0.0, 
                                                                       EEBytes[434],
                                                                       EEBytes[435],
                                                                       0,  
                                                                       0  ) );
 
            // The remaining 11 entries take 4 bytes each. Internal ends at 431, just before the
            // external delay at 432, and external ends at 479.
            Int32 baseAddressInt = 388;
            Int32 baseAddressExt = 436;

            Double tempDegreeInt;
            Double tempDegreeExt;
            for(Int32 i=1; i<freq.Length; i++)
            {
                // The delay turns into a linear phase: -360 * f * tau degrees. With tau = 1e-10 s
                // at 10 MHz this gives -0.36 degrees.
                tempDegreeInt = ((-360.0 * freq[i] * internalFactor));
                tempDegreeExt = ((-360.0 * freq[i] * externalFactor));

                mInternalGainCorrection.Add(freq[i], GetComplexGainPhaseCorrectionFactor( tempDegreeInt,
                            (Byte)EEBytes[baseAddressInt + 0], 
                            (Byte)EEBytes[baseAddressInt + 1], 
                            (Byte)EEBytes[baseAddressInt + 2], 
                            (Byte)EEBytes[baseAddressInt + 3] ) );

                mExternalGainCorrection.Add(freq[i], GetComplexGainPhaseCorrectionFactor( tempDegreeExt,
                            (Byte)EEBytes[baseAddressExt + 0], 
                            (Byte)EEBytes[baseAddressExt + 1], 
                            (Byte)EEBytes[baseAddressExt + 2], 
                            (Byte)EEBytes[baseAddressExt + 3] ) );

                baseAddressInt += 4;
                baseAddressExt += 4;
            }

            #endregion
            
            #region Impedance Correction

            // The 11 key frequencies for the open/short/load tables. Each table takes 44 bytes,
            // and its tau word follows right after it at 524, 588 or 652.
            freq = new double[] { 0, 5000000.0, 10000000.0, 15000000.0, 20000000.0, 25000000.0, 
                                 30000000.0, 35000000.0, 40000000.0, 45000000.0, 50000000.0};

            mR1 = new Dictionary<double, Complex>();
            mR2 = new Dictionary<double, Complex>();
            mR3 = new Dictionary<double, Complex>();

            mTauOpen = GetSignedInteger(EEBytes[524],
                                                      EEBytes[525]);
            mTauShort = GetSignedInteger(EEBytes[588],
                                                       EEBytes[589]);
            mTauLoad = GetSignedInteger(EEBytes[652],
                                                       EEBytes[653]);

            Int32 baseAddressOpen = 480;
			Int32 baseAddressShort = 544;
			Int32 baseAddressLoad = 608;

            Double phiRadOpen, phiRadShort, phiRadLoad;
			for(Int32 i=0; i < freq.Length; i++)
			{
                // Phase in radians = 2*pi*f*tau, with tau in picoseconds. For tau = 50 at 10 MHz
                // this is about 0.00314 rad.
                phiRadOpen = 2.0 * Math.PI * freq[i] * (double)( mTauOpen ) * 1.0e-12;
                phiRadShort = 2.0 * Math.PI * freq[i] * (double)( mTauShort ) * 1.0e-12;
                phiRadLoad = 2.0 * Math.PI * freq[i] * (double)( mTauLoad ) * 1.0e-12;

                mR1.Add(freq[i], GetComplexImpedanceCorrectionFactorOpen( phiRadOpen,
                                            (Byte)EEBytes[baseAddressOpen + 0],
                                            (Byte)EEBytes[baseAddressOpen + 1],
                                            (Byte)EEBytes[baseAddressOpen + 2],
                            (Byte)EEBytes[baseAddressOpen + 3] ) );

                mR2.Add(freq[i], GetComplexImpedanceCorrectionFactorShort(phiRadShort,
                                            (Byte)EEBytes[baseAddressShort + 0],
                                            (Byte)EEBytes[baseAddressShort + 1],
                                            (Byte)EEBytes[baseAddressShort + 2],
                                            (Byte)EEBytes[baseAddressShort + 3]));

                mR3.Add(freq[i], GetComplexImpedanceCorrectionFactorLoad(phiRadLoad,
                                            (Byte)EEBytes[baseAddressLoad + 0],
                                            (Byte)EEBytes[baseAddressLoad + 1],
                                            (Byte)EEBytes[baseAddressLoad + 2],
                                            (Byte)EEBytes[baseAddressLoad + 3]));

                baseAddressOpen += 4;
				baseAddressShort += 4;
				baseAddressLoad += 4;
			}

			#endregion

            #region Setup Correction

            // The 40 key frequencies for the RF gain tables. Key 0 is fixed, and the other 39 keys
            // read 2 bytes each: CH1 from 688 to 765 and CH2 from 768 to 845.
            freq = new double[]{ 0, 20000.0, 50000.0, 70000.0, 100000.0, 150000.0, 200000.0, 250000.0, 300000.0, 
                                    400000.0, 500000.0, 600000.0, 700000.0, 850000.0, 1000000.0, 1250000.0, 1500000.0, 
                                    1750000.0, 2000000.0, 2500000.0, 3000000.0, 4000000.0, 5000000.0, 7000000.0, 
                                    8500000.0, 10000000.0, 12500000.0, 15000000.0, 17500000.0, 20000000.0, 
                                    22500000.0, 25000000.0, 27500000.0, 30000000.0, 32500000.0, 35000000.0, 37500000.0, 
                                    40000000.0, 45000000.0, 50000000.0 };

			mGainRFCh1Correction = new Dictionary<double, double>();
			mGainRFCh2Correction = new Dictionary<double, double>();

			{
			Double dTemp;
			
			// Each AF gain point is a signed milli-dB value converted to linear. A raw value of
			// 170 gives 0.17 dB, which is about 1.0198.
			dTemp = (Double)0.001 * (Double)GetSignedInteger( EEBytes[672], 
                                                              EEBytes[673] );
            mGainAFCh1_10k = Math.Pow(10.0, (dTemp / 20.0));

			dTemp = (Double)0.001 * (Double)GetSignedInteger( EEBytes[674], 
                                                              EEBytes[675] );
            mGainAFCh1_20k = Math.Pow(10.0, (dTemp / 20.0));

			dTemp = (Double)0.001 * (Double)GetSignedInteger( EEBytes[676], 
                                                              EEBytes[677] );
            mGainAFCh2_10k = Math.Pow(10.0, (dTemp / 20.0));

			dTemp = (Double)0.001 * (Double)GetSignedInteger( EEBytes[678], 
                                                              EEBytes[679] );
            mGainAFCh2_20k = Math.Pow(10.0, (dTemp / 20.0));
			}

			// The 0 Hz key is fixed at a gain of 1.0, so interpolation always has a lower
			// neighbour.
			mGainRFCh1Correction.Add( freq[0], 1.0 );
			mGainRFCh2Correction.Add( freq[0], 1.0 );

			Int32 baseAddressFRCh1 = 688;
			Int32 baseAddressFRCh2 = 768;
            for(UInt32 i=1; i < freq.Length; i++)
            {
                // A raw value of -500 gives -0.5 dB, which is about 0.9441 as a linear factor.
                mGainRFCh1Correction.Add( freq[i], Math.Pow(10.0, 0.001 * 
                    (Double)( GetSignedInteger( EEBytes[baseAddressFRCh1], EEBytes[baseAddressFRCh1+1] ) ) / 20.0 ) );
                mGainRFCh2Correction.Add( freq[i], Math.Pow(10.0, 0.001 * 
                    (Double)( GetSignedInteger( EEBytes[baseAddressFRCh2], EEBytes[baseAddressFRCh2+1] ) ) / 20.0 ) );

				baseAddressFRCh1 += 2;
				baseAddressFRCh2 += 2;
			}
			
            {
			// The CRC covers bytes 1 to 2045. On a mismatch the method returns false, but the
			// fields decoded above keep their new values. The internal calibration data is built
			// with mFmin, mFmax and Eta only when the CRC matches.
			UInt16 checkCrc = GetUnSignedInteger( EEBytes[2046], EEBytes[2047] );
            UInt16 calcCrc = CalculateCRC16( EEBytes );
			if( checkCrc != calcCrc )
				return false;
            }
            // EEPROM content of Bode is correct / complete
            mInternalCalibrationData = new InternalCalibrationData(mApp, mFmin, mFmax, Eta);

            #endregion

            return true;
            }

			// Reached only when byte 9 is non-zero.
			return false;
		}

		/// <summary>
		/// This static method calculates the CRC value.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public static UInt16 CalculateCRC16(Byte[] p)
		{
			// Bitwise CRC-16 with polynomial 0x1021 and initial value 0xFFFF, no input or output
			// reflection and no final XOR. These are the parameters commonly known as
			// CRC-16/CCITT-FALSE.
			Int32 order = 16;
			UInt64 polynom = 0x1021;
			Int32 dirInit = 1;
			UInt64 crcInit = 0xFFFF;
			UInt64 crcXor = 0x0000;
			Int32 refIn = 0;
			Int32 refOut = 0;

			// With order 16 this gives ((1<<15)-1)<<1 | 1 = 0xFFFF, the mask that keeps the low 16
			// bits.
			UInt64 bitMask = (((UInt64)1 << (order - 1)) - (UInt64)1) << 1 | (UInt64)1;
			UInt64 bit = (UInt64)1 << (order - 1);
			UInt64 j,crcMask = 0, crcHighBit, crc;
			Int32 i;
            
			// dirInit is 1, so the else branch runs and the register starts at 0xFFFF as given.
			// The crcMask value computed there is replaced right after the branch.
			if (dirInit == 0)
			{
                crcMask = crcInit;

				for (i = 0; i < order; i++)
				{
					crcHighBit = (crcMask & bit);
					crcMask <<= 1;
					if (crcHighBit != 0)
						crcMask ^= polynom;
				}
                crcMask &= bitMask;
				crc = crcMask;
			}
			else
			{
				crc = crcInit;
				crcMask = crcInit;

				for (i = 0; i < order; i++)
				{
					crcHighBit = crcMask & 1;
					if (crcHighBit != 0)
						crcMask ^= polynom;
					crcMask >>= 1;
					if (crcHighBit != 0)
						crcMask |= bit;
				}
			}

			UInt64 curByte, curBit, regBit;
			crcHighBit = 0;
			// The register runs in 64 bits without masking at each step. Only bit 15 feeds back,
			// so higher garbage bits never affect the result, and the final mask removes them.
			crcMask = crc;
			
			// Byte 0 and the two CRC bytes at 2046/2047 are excluded. p must hold at least 2046
			// bytes.
			for(j=1;j<=2045;j++)
			{
				curByte = (UInt64)(p[j]);
				if (refIn != 0)
					curByte = Reflect(curByte, 8);

				// Each byte is fed in MSB first. The incoming data bit flips the bit shifted out
				// of position 15, and the polynomial is applied when the result is 1.
				for (curBit = 0x80; curBit > 0; curBit >>= 1)
				{
					crcHighBit = (crcMask & bit);
					crcMask <<= 1;

					if ((curByte & curBit) > 0)
						crcHighBit ^= bit;

					if (crcHighBit > 0)
						crcMask ^= polynom;
				}
			}

			if (refOut > 0)
				crcMask = Reflect(crcMask, order);

			// With crcXor = 0 the XOR changes nothing. The mask trims the register to 16 bits
			// before the cast.
			crcMask ^= crcXor;
			crcMask &= bitMask;

			return (UInt16)crcMask;
		}


		/// <summary>
		/// Reverses the order of the low bitnum bits of crc and drops all higher bits. For example
		/// Reflect(0x01, 8) = 0x80 and Reflect(0x06, 4) = 0x06.
		/// </summary>
		private static UInt64 Reflect(UInt64 crc, Int32 bitnum)
		{
			UInt64 i;
			UInt64 j;
			UInt64 retval = 0;
			j = 1;

			for (i = (UInt64)1 << (bitnum - 1); i != 0; i >>= 1)
			{
				if ((crc & i) != 0)
					retval |= j;
				j <<= 1;
			}
			return retval;
		}

		/// <summary>
		/// Combines two bytes little-endian and truncates to Int16. lower 0x18 and upper 0xFC give
		/// 0xFC18, which is -1000.
		/// </summary>
		private Int16 GetSignedInteger(Byte lower, Byte upper)
		{
			return (Int16)((upper << 8) + lower);
		}
	
		/// <summary>
		/// Same combination without a sign: 0x34 and 0x12 give 0x1234.
		/// </summary>
		private UInt16 GetUnSignedInteger(Byte lower, Byte upper)
		{
			return (UInt16)((upper << 8) + lower);
		}

        /// <summary>
        /// Builds a complex factor from a milli-dB gain word and a milli-degree phase word. A gain
        /// of 500 and a phase of 1000 give magnitude 1.0593 at angle 1 degree, which is then scaled
        /// by Complex20dB.
        /// </summary>
        private Velteto.BodeAnalyzer.Helper.Complex GetComplexInpAttnCorrectionFactor(Byte lowerGain, Byte upperGain, 
            Byte lowerPhase, Byte upperPhase)
        {
            Double Gdb = (Double)( GetSignedInteger( lowerGain, upperGain ) ) * 0.001;
            Gdb = Math.Pow( 10, Gdb / 20.0 );

            Double phiDeg = Math.PI * (Double)(0.001 * 
                    GetSignedInteger( lowerPhase, upperPhase ) ) / 180.0;
      
            Velteto.BodeAnalyzer.Helper.Complex res = new Complex( Gdb * 
                    Math.Cos( phiDeg ), Gdb * Math.Sin( phiDeg ) );

            return MidLayerCommonDefs.Complex20dB * res;
        }

        /// <summary>
        /// degree is the delay phase computed by the caller, and the stored milli-degree word is
        /// added to it. The magnitude comes from the milli-dB word, and the sum is converted to
        /// radians for the polar form.
        /// </summary>
        private Velteto.BodeAnalyzer.Helper.Complex GetComplexGainPhaseCorrectionFactor(Double degree, 
            Byte lowerGain, Byte upperGain, Byte lowerPhase, Byte upperPhase)
        {
            Double Gdb = (Double)( GetSignedInteger( lowerGain, upperGain ) ) * 0.001;
            Gdb = Math.Pow( 10, Gdb / 20.0 );
            
            Double phiDeg = degree + 0.001 * GetSignedInteger( lowerPhase, upperPhase );
            
            Velteto.BodeAnalyzer.Helper.Complex res = new Complex( Gdb * Math.Cos( Math.PI * phiDeg / 180.0 ), 
                                                                   Gdb * Math.Sin( Math.PI * phiDeg / 180.0 ) );
            return res;
        }

        /// <summary>
        /// The stored real and imaginary words are deviations in units of 1e-5 from the nominal
        /// mRNopen. A real word of 200 with mRNopen = 1 gives 1.002 before the delay phase is
        /// passed to Exp_j_rad.
        /// </summary>
        private Velteto.BodeAnalyzer.Helper.Complex GetComplexImpedanceCorrectionFactorOpen(Double phiRad, 
             Byte lowerRe, Byte upperRe,
            Byte lowerImg, Byte upperImg )
        {
            Velteto.BodeAnalyzer.Helper.Complex res = new Complex( 
                (Double)( GetSignedInteger( lowerRe, upperRe ) ), 
                (Double)( GetSignedInteger( lowerImg, upperImg ) ) );

            res = mRNopen + res*1.0e-5;

            res.Exp_j_rad( phiRad );
            return res;
        }

		/// <summary>
		/// Same scheme as the open helper, but around mRNShort: -1 or -1.5 depending on the device
		/// family.
		/// </summary>
		private Velteto.BodeAnalyzer.Helper.Complex GetComplexImpedanceCorrectionFactorShort(
            Double phiRad, Byte lowerRe, Byte upperRe,
            Byte lowerImg, Byte upperImg)
        {
            Velteto.BodeAnalyzer.Helper.Complex res = new Complex(
                (Double)(GetSignedInteger(lowerRe, upperRe)),
                (Double)(GetSignedInteger(lowerImg, upperImg)));

            res = mRNShort + res * 1.0e-5;

            res.Exp_j_rad(phiRad);
            return res;
        }

		/// <summary>
		/// Same scheme around mRNload: 0 or -1/9 depending on the device family.
		/// </summary>
		private Velteto.BodeAnalyzer.Helper.Complex GetComplexImpedanceCorrectionFactorLoad(
            Double phiRad, Byte lowerRe, Byte upperRe,
            Byte lowerImg, Byte upperImg)
        {
            Velteto.BodeAnalyzer.Helper.Complex res = new Complex(
                (Double)(GetSignedInteger(lowerRe, upperRe)),
                (Double)(GetSignedInteger(lowerImg, upperImg)));

            res = mRNload + res * 1.0e-5;
			
            res.Exp_j_rad(phiRad);
            return res;
        }

        /// <summary>
        /// This function solves a linear system of three equations to calculate the 
        /// impedance calibration coefficients alpha, rr and rf.
        /// </summary>
        /// <param name="k1">K value for the first reference</param>
        /// <param name="k2">K value for the second reference</param>
        /// <param name="k3">K value for the third reference</param>
        /// <param name="r1">Value for R1</param>
        /// <param name="r2">Value for R2</param>
        /// <param name="r3">Value for R3</param>
        /// <param name="alpha">Coefficient alpha</param>
        /// <param name="rr">Coefficient rr</param>
        /// <param name="rf">Coefficient rF</param>
		public static void CalculateImpedanceCalibrationFactors(Complex k1, Complex k2, Complex k3, 
                                                        Complex r1, Complex r2, Complex r3,
                                                        out Complex alpha, out Complex rr, out Complex rf)
		{
            // The three equations solved are x1 + x2*ri + x3*ki*ri = ki for i = 1..3, and the
            // matrix indices run from 1 to 3. Rearranged this gives k = alpha*(r - rr)/(1 - rf*r),
            // with alpha = x2, rf = x3 and rr = -x1/alpha.
            ComplexQuadMatrix A = new ComplexQuadMatrix(3);

            ComplexVector B = new ComplexVector(3);
            ComplexVector x = new ComplexVector(3);

            A[1, 1] = new Complex(1);
            A[2, 1] = new Complex(1);
            A[3, 1] = new Complex(1);

            A[1, 2] = r1;
            A[2, 2] = r2;
            A[3, 2] = r3;

            A[1, 3] = k1 * r1;
            A[2, 3] = k2 * r2;
            A[3, 3] = k3 * r3;

            B[1] = k1;
            B[2] = k2;
            B[3] = k3;

            ComplexQuadMatrix.SolveLinearEquation(A, B, out x);
			
            alpha = new Complex(x[2]);
            rf = new Complex(x[3]);

            // rr comes from -x1/alpha, so alpha must be set before it.
            rr = new Complex(-x[1] / alpha);
		}
        
        /// <summary>
        /// Returns -1 when no internal calibration data exists, so callers can tell that the data
        /// is missing.
        /// </summary>
        public int InternalFrequencyCount
        {
            get 
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.InternalFrequencyCount;
                }
                return -1;
            }
        }

        /// <summary>
        /// These forwarding properties return null when no internal calibration data exists.
        /// GetInterpolatedValueFromComplexArray treats a null list as the neutral factor 1.
        /// </summary>
        public double[] InternalFrequencies
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.InternalFrequencies;
                }
                return null;
            }
        }

        public double[] Internal2kZFrequencies
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.Internal2kZFrequencies;
                }
                return null;
            }
        }

        public double[] Internal6kZFrequencies
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.Internal6kZFrequencies;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] InternalGainCalibration
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.InternalGainCalibration;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] Internal2kZFGainCalibration
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.Internal2kZFGainCalibration;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] Internal6kZFGainCalibration
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.Internal6kZFGainCalibration;
                }
                return null;
            }
        }

        /// <summary>
        /// K arrays for the three internal references, at the base frequency grid and at the 2k and
        /// 6k grids. GetInternalImpedanceCalibrationCorrection passes them to
        /// CalculateImpedanceCalibrationFactors.
        /// </summary>
        public Velteto.BodeAnalyzer.Helper.Complex[] K1Internal
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K1Internal;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K1Internal2kZF
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K1Internal2kZF;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K1Internal6kZF
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K1Internal6kZF;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K2Internal
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K2Internal;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K2Internal2kZF
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K2Internal2kZF;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K2Internal6kZF
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K2Internal6kZF;
                }
                return null;
            } 
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K3Internal
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K3Internal;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K3Internal2kZF
        {
            get
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K3Internal2kZF;
                }
                return null;
            }
        }

        public Velteto.BodeAnalyzer.Helper.Complex[] K3Internal6kZF
        {
            get 
            {
                if (mInternalCalibrationData != null)
                {
                    return mInternalCalibrationData.K3Internal6kZF;
                }
                return null;
            }
        }

        /// <summary>
        /// Clamped to at least 1 Hz after an EEPROM read, or 1.0 by default.
        /// </summary>
        public double Fmin
        {
            get
            {
                return mFmin;
            }
        }

        public double Fmax
        {
            get
            {
                return mFmax;
            }
        }

        public double Pmin
        {
            get
            {
                return mPmin;
            }
        }

        public double Pmax
        {
            get
            {
                return mPmax;
            }
        }

        /// <summary>
        /// 150 MHz nominal with one ppm per step. A deviation of -5 gives 149.99925 MHz, which
        /// GetDDSWord uses as the clock.
        /// </summary>
        public double DDSClockFrequency
        {
            get
            {
                return 150.0e6 * (1.0 + (Double)mDDSClockDev * 1.0e-6);
            }
        }

        /// <summary>
        /// 50 kHz nominal with one ppm per step: +10 gives 50000.5.
        /// </summary>
        public double ADClockFrequency
        {
            get
            {
                return 50.0e3 * (1.0 + (Double)mADClockDev * 1.0e-6);
            }
        }

        /// <summary>
        /// 2.5 nominal in steps of 10 ppm: -20 gives 2.4995.
        /// </summary>
        public double Vref
        {
            get
            {
                return 2.5 * (1.0 + (Double)mRefDev * 1.0e-5);
            }
        }

        /// <summary>
        /// Each source attenuator is its nominal dB value plus 0.01 dB per step: a 5 dB step with
        /// deviation 3 gives 5.03.
        /// </summary>
        public double SourceAttn5dB
        {
            get
            {
                return 5.0 + (Double)mSourceAttn5Dev * 0.01;
            }
        }

        public double SourceAttn10dB
        {
            get
            {
                return 10.0 + (Double)mSourceAttn10Dev * 0.01;
            }
        }

        public double SourceAttn20dB
        {
            get
            {
                return 20.0 + (Double)mSourceAttn20Dev * 0.01;
            }
        }

        /// <summary>
        /// 1.25 nominal in steps of 0.1 percent. DDS2ReferenceVoltage uses the same scale.
        /// </summary>
        public double DDS1ReferenceVoltage
        {
            get
            {
                return 1.25 * (1.0 + (Double)mDDS1RefDev * 0.001);
            }
        }

        /// <summary>
        /// 11 nominal plus 0.02 per step: a deviation of -10 gives 10.8. calcn5dB averages
        /// DDS1Power and DDS2Power.
        /// </summary>
        public double DDS1Power
        {
            get
            {
                return 11.0 + (Double)mDDS1Pdev * 0.02;
            }
        }

        public double DDS2ReferenceVoltage
        {
            get
            {
                return 1.25 * (1.0 + (Double)mDDS2RefDev * 0.001);
            }
        }

        public double DDS2Power
        {
            get
            {
                return 11.0 + (Double)mDDS2Pdev * 0.02;
            }
        }

        /// <summary>
        /// 0.22 nominal in steps of 0.2 percent. The high-pass model uses it as the time constant
        /// T, with angular frequency in rad/s.
        /// </summary>
        public double IHPFilterT1
        {
            get
            {
                return 0.22 * (1.0 + (Double)mT1Dev * 0.002);
            }
        }

        public double IHPFilterT2
        {
            get
            {
                return 0.22 * (1.0 + (Double)mT2Dev * 0.002);
            }	
        }

        public Int16 ADCOffsetCH1
        {
            get
            {
                return mADCOffsetCh1;
            }
        }

        public Int16 ADCOffsetCH2
        {
            get
            {
                return mADCOffsetCh2;
            }
        }

        public UInt16 ADCOverloadCH1
        {
            get
            {
                return mADCOverloadCh1;
            }

        }

        public UInt16 ADCOverloadCH2
        {
            get
            {
                return mADCOverloadCh2;
            }
        }

        public UInt16 DetectorOverloadCH1
        {
            get
            {
                return mDetectorOverloadCh1;
            }
        }

        public UInt16 DetectorOverloadCH2
        {
            get
            {
                return mDetectorOverloadCh2;
            }
        }

		public bool UseIntegrationMethod
		{
            get
            {
                // FR analyzers always report false, whatever was stored through the setter.
                if (IsFRAnalyzer) { return false; }
                return mUseIntegrationMethod; 
            }
			set
            { 
                mUseIntegrationMethod = value; 
            }
		}

        public double AFGainCalibrationCorrectionCH1
        {
            get
            {
                return mAFGainCalCh1;
            }
            set
            {
                mAFGainCalCh1 = value;
            }
        }

        public double AFGainCalibrationCorrectionCH2
        {
            get
            {
                return mAFGainCalCh2;
            }
            set
            {
                mAFGainCalCh2 = value;
            }
        }

        public double AFGainFactorCH1
        {
            get
            {
                return mAFGainFactorCH1;
            }
            set
            {
                mAFGainFactorCH1 = value;
            }
        }

        public double AFGainFactorCH2DB0
        {
            get
            {
                return mAFGainFactorCH2DB0;
            }
            set
            {
                mAFGainFactorCH2DB0 = value;
            }
        }

        public double AFGainFactorCH2DB10
        {
            get
            {
                return mAFGainFactorCH2DB10;
            }
            set
            {
                mAFGainFactorCH2DB10 = value;
            }
        }

        public double AFGainFactorCH2DB20
        {
            get
            {
                return mAFGainFactorCH2DB20;
            }
            set
            {
                mAFGainFactorCH2DB20 = value;
            }
        }

        public double AFGainFactorCH2DB30
        {
            get
            {
                return mAFGainFactorCH2DB30;
            }
            set
            {
                mAFGainFactorCH2DB30 = value;
            }
        }

        public double AFGainFactorCH2DB40
        {
            get
            {
                return mAFGainFactorCH2DB40;
            }
            set
            {
                mAFGainFactorCH2DB40 = value;
            }
        }

        public double AFOffsetFactorCH1
        {
            get
            {
                return mAFOffsetFactorCH1;
            }
            set
            {
                mAFOffsetFactorCH1 = value;
            }
        }

        public double AFOffsetFactorCH2DB0
        {
            get
            {
                return mAFOffsetFactorCH2DB0;
            }
            set
            {
                mAFOffsetFactorCH2DB0 = value;
            }
        }

        public double AFOffsetFactorCH2DB10
        {
            get
            {
                return mAFOffsetFactorCH2DB10;
            }
            set
            {
                mAFOffsetFactorCH2DB10 = value;
            }
        }

        public double AFOffsetFactorCH2DB20
        {
            get
            {
                return mAFOffsetFactorCH2DB20;
            }
            set
            {
                mAFOffsetFactorCH2DB20 = value;
            }
        }

        public double AFOffsetFactorCH2DB30
        {
            get
            {
                return mAFOffsetFactorCH2DB30;
            }
            set
            {
                mAFOffsetFactorCH2DB30 = value;
            }
        }

        public double AFOffsetFactorCH2DB40
        {
            get
            {
                return mAFOffsetFactorCH2DB40;
            }
            set
            {
                mAFOffsetFactorCH2DB40 = value;
            }
        }

        /// <summary>
        /// These DC-part accessors forward to the internal calibration data without a null check,
        /// so they need a successful ReadCalibrationDataFromFRAM first.
        /// </summary>
        public double AFIntDCPartCH1DB0
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH1DB0;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH1DB0 = value;
            }
        }

        public double AFIntDCPartCH2DB0
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH2DB0;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH2DB0 = value;
            }
        }

        public double RFIntDCPartCH1DB0
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH1DB0;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH1DB0 = value;
            }
        }

        public double RFIntDCPartCH2DB0
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH2DB0;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH2DB0 = value;
            }
        }

        public double AFIntDCPartCH1DB10
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH1DB10;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH1DB10 = value;
            }
        }

        public double AFIntDCPartCH2DB10
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH2DB10;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH2DB10 = value;
            }
        }

        public double RFIntDCPartCH1DB10
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH1DB10;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH1DB10 = value;
            }
        }

        public double RFIntDCPartCH2DB10
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH2DB10;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH2DB10 = value;
            }
        }

        public double AFIntDCPartCH1DB20
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH1DB20;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH1DB20 = value;
            }
        }

        public double AFIntDCPartCH2DB20
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH2DB20;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH2DB20 = value;
            }
        }

        public double RFIntDCPartCH1DB20
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH1DB20;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH1DB20 = value;
            }
        }

        public double RFIntDCPartCH2DB20
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH2DB20;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH2DB20 = value;
            }
        }

        public double AFIntDCPartCH1DB30
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH1DB30;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH1DB30 = value;
            }
        }

        public double AFIntDCPartCH2DB30
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH2DB30;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH2DB30 = value;
            }
        }

        public double RFIntDCPartCH1DB30
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH1DB30;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH1DB30 = value;
            }
        }

        public double RFIntDCPartCH2DB30
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH2DB30;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH2DB30 = value;
            }
        }

        public double AFIntDCPartCH1DB40
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH1DB40;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH1DB40 = value;
            }
        }

        public double AFIntDCPartCH2DB40
        {
            get
            {
                return mInternalCalibrationData.AFIntDCPartCH2DB40;
            }
            set
            {
                mInternalCalibrationData.AFIntDCPartCH2DB40 = value;
            }
        }

        public double RFIntDCPartCH1DB40
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH1DB40;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH1DB40 = value;
            }
        }

        public double RFIntDCPartCH2DB40
        {
            get
            {
                return mInternalCalibrationData.RFIntDCPartCH2DB40;
            }
            set
            {
                mInternalCalibrationData.RFIntDCPartCH2DB40 = value;
            }
        }

        public double RFGainCalibrationCorrectionCH1
		{
			get
            {
                return mRFGainCalCh1;
            }
			set
            {
                mRFGainCalCh1 = value;
            }
		}

		public double RFGainCalibrationCorrectionCH2
		{
			get
            {
                return mRFGainCalCh2;
            }
			set
            {
                mRFGainCalCh2 = value;
            }
		}		

        /// <summary>
        /// Codes 16 to 31 are Bode 100, 32 to 47 Bode 200 and 48 to 63 FR analyzer. Any other code,
        /// including the initial 0, matches none of the three.
        /// </summary>
        public bool IsBode100
        {
            get
            {
                if (mDeviceType >= 16 && mDeviceType <= 31)
                {
                    return true;
                }

                return false;
            }
        }
     
        public bool IsBode200
        {
            get
            {
                if (mDeviceType >= 32 && mDeviceType <= 47)
                {
                    return true;
                }  
                return false;
            }
        }

        public bool IsFRAnalyzer
        {
            get
            {
                if (mDeviceType >= 48 && mDeviceType <= 63)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Works out how many 5 dB attenuator steps put the mean DDS power down to leveldBm,
        /// clamped to 0..7. With both DDS powers at 11 and a level of -20: (11+20)/5 = 6.2, rounded
        /// to 6. Math.Round rounds halves to even, so 2.5 becomes 2.
        /// </summary>
        private Int32 calcn5dB( Double leveldBm )
		{
            Int32 n5dB = Convert.ToInt32(Math.Round((((Double)(DDS1Power + DDS2Power) / 2 - leveldBm) / 5)));
		    if(n5dB < 0) { n5dB = 0;}
		    if(n5dB > 7) { n5dB = 7;}
		    return n5dB;
		}

        /// <summary>
        /// The 20 dB stage is on for step counts 4 to 7, which is bit 2 of the count.
        /// </summary>
        public Boolean G20dbGen( Double leveldBm )
		{      
		    Int32 n = calcn5dB( leveldBm );
		    return ( n > 3 );
		}

        /// <summary>
        /// Removes the 20 dB share first, so the 10 dB stage reflects bit 1: a count of 6 minus 4
        /// leaves 2, which switches it on.
        /// </summary>
        public Boolean G10dbGen(Double leveldBm) 
		{
		    Int32 n = calcn5dB(leveldBm);

		    if( G20dbGen( leveldBm ) ) 
				n-=4;

		    return( n > 1 );
		}

        /// <summary>
        /// Removes the 20 and 10 dB shares, so the 5 dB stage is bit 0. A count of 6 leaves 0, so
        /// for -20 dB the 20 and 10 dB stages are on and the 5 dB stage is off.
        /// </summary>
        public Boolean G5dbGen(Double leveldBm) 
		{
		    Int32 n = calcn5dB(leveldBm);
		    if( G20dbGen( leveldBm ) ) 
				n-=4;

		    if( G10dbGen( leveldBm ) ) 
				n-=2;

		    return( n > 0 );
		}
       
        /// <summary>
        /// Adds the calibrated values of the switched-in attenuators, then solves for the DDS
        /// control value that gives leveldBm at the given source. When level plus attenuation
        /// equals the DDS power, the power term is 1 and the result is UsNom before clamping.
        /// </summary>
        public Double CalculateDDSValue(Int32 source, Double leveldBm)
        {
            Double attn = 0;
            Double dds = 0;

            if( G20dbGen( leveldBm ) ) 
				attn += SourceAttn20dB;

            if( G10dbGen( leveldBm ) ) 
				attn += SourceAttn10dB;

            if( G5dbGen( leveldBm ) ) 
				attn += SourceAttn5dB;

			// Only sources 1 and 2 are handled. Any other source value returns 0.
			if(source == 1)
			{
				Double tempDds = 
					( DDS1ReferenceVoltage + MidLayerCommonDefs.UsNom ) * 
					Math.Pow( 10.0, ( leveldBm + attn - DDS1Power ) / 20.0 ) - 
					DDS1ReferenceVoltage;

				// Clamps the result to 0..UsMax, so levels above the reachable range saturate
				// instead of going negative or above the limit.
				dds =  ( tempDds < 0.0 ) ? 0.0 : 
						( tempDds > MidLayerCommonDefs.UsMax ? MidLayerCommonDefs.UsMax : tempDds );

			}
			else if( source == 2 )
			{
				Double tempDds = 
					( DDS2ReferenceVoltage + MidLayerCommonDefs.UsNom ) * 
					Math.Pow( 10.0, ( leveldBm + attn - DDS2Power ) / 20.0 ) - 
					DDS2ReferenceVoltage;

				dds =  ( tempDds < 0.0 ) ? 0.0 :
						( tempDds > MidLayerCommonDefs.UsMax ? MidLayerCommonDefs.UsMax : tempDds );
			}
				
			return dds;
        }

        /// <summary>
        /// returns external Revision Nr.: 1,2,3,4,5,6,7,8,9,10,11,12,13,14,15 or 16
        /// </summary>
        public UInt16 Revision
        {
            // Adds 1 to the low nibble of the device code. Code 19 (0x13) gives revision 4, and
            // code 16 gives revision 1.
            get
            {
                UInt16 rev = mDeviceType;
                UInt16 rev2 = (UInt16)(rev & 0x000F);
                return (UInt16)(rev2+1);
            }
        }

        /// <summary>
        /// Returns 3 for FR analyzers, 5 for Bode 100 and Bode 200, and -1 for an unknown code. The
        /// value is passed to the internal calibration data when it is built.
        /// </summary>
        public Int32 Eta
        {
            get
            { 
                if (IsFRAnalyzer) { return 3; }
                if (IsBode100 || IsBode200) { return 5; }
                return -1;
            }
        }

		/// <summary>
		/// Linear interpolation done separately on the real and imaginary parts. Below = (1,0) at 0
		/// and above = (3,2) at 10 give (2,1) at 5. An exact match at either end returns that point
		/// unchanged.
		/// </summary>
		public static Velteto.BodeAnalyzer.Helper.Complex InterpolateComplex(Velteto.BodeAnalyzer.Helper.Complex below, Velteto.BodeAnalyzer.Helper.Complex above, 
			Double freqBelow, Double freqAbove, Double freq)
        {
			if(freq == freqBelow ) 
				return below;

			if( freq == freqAbove )
				return above;

            Double deltaReal = above.Real - below.Real;
            Double deltaImag = above.Imag - below.Imag;
            
			Double deltaFreq = freqAbove - freqBelow;
            
			Velteto.BodeAnalyzer.Helper.Complex result = new Velteto.BodeAnalyzer.Helper.Complex(
				below.Real + ( ( deltaReal / deltaFreq ) * ( freq - freqBelow ) ),
				below.Imag + ( ( deltaImag / deltaFreq ) * ( freq - freqBelow ) )
				);
            return result;
        }

        /// <summary>
        /// Same linear interpolation for real values. Below = 1.0 at 0 and above = 1.02 at 10000
        /// give 1.01 at 5000.
        /// </summary>
        private Double InterpolateDouble(Double below, Double above, 
			Double freqBelow, Double freqAbove, Double freq)
        {
			if(freq == freqBelow ) 
				return below;

			if( freq == freqAbove )
				return above;

            Double deltaValue = above - below;
            Double deltaFreq = freqAbove - freqBelow;
            Double result = below + (deltaValue / deltaFreq) * ( freq - freqBelow );

            return result;
        }

        /// <summary>
        /// Looks up freq in a sorted frequency array and interpolates list between its neighbours.
        /// A null list gives the neutral factor 1.
        /// </summary>
        public static Velteto.BodeAnalyzer.Helper.Complex GetInterpolatedValueFromComplexArray(
            Velteto.BodeAnalyzer.Helper.Complex[] list, Double[] frequencies, Double freq, Double freqMax)
		{
            if (list != null)
			{
                int idxBelow = 0;	
				int idxAbove = Int32.MaxValue;	
				// Frequencies above freqMax are pulled down to freqMax first, so a request beyond
				// the device range uses the top of the range.
				if (freq > freqMax) { freq = freqMax; }
                // idxBelow ends on the last entry that is not above freq, and idxAbove on the
                // first entry that is not below it. With {100,200,300} and freq 250 they are 1 and
                // 2. With freq 200 both are 1.
                for (int i = 0; i < frequencies.Length; i++)
				{
					if(frequencies[i] <= freq)	{ idxBelow = i; }						
					if(frequencies[i] >= freq)	{ idxAbove = i; break; }
				}

                // If freq lies above every entry, idxAbove stays Int32.MaxValue and the last list
                // value is returned. The same happens when list is shorter than frequencies.
                if (idxBelow >= list.Length || idxAbove >= list.Length)
				{		
					return list[ list.Length-1 ];
				}
				else if(idxBelow == idxAbove)
				{
					// Exact hits, and frequencies below the first entry (both indices 0), return a
					// stored value without interpolation.
					return list[idxBelow];
				}
                else
                {
                    return InterpolateComplex(list[idxBelow], list[idxAbove], 
					                         frequencies[idxBelow], frequencies[idxAbove], 
					                         freq );
                }
			}
			else
			{
				return new Complex(1.0);
			}
		}

        /// <summary>
        /// Interpolates a table keyed by frequency. An exact key is returned directly. A null table
        /// gives the neutral factor 1.
        /// </summary>
        private Velteto.BodeAnalyzer.Helper.Complex GetInterpolatedValueFromDictionaryComplex(
			IDictionary<double, Velteto.BodeAnalyzer.Helper.Complex> corrTable, double freq)
		{
            if (corrTable != null)
            {
				double freqBelow = 0.0;	
				double freqAbove = Double.MaxValue;	
				
				if( corrTable.ContainsKey(freq) == true ) 
				{ 
					return corrTable[freq]; 
				}

				// The keys are not in any order, so the scan keeps the largest key below freq and
				// the smallest key above it. With keys 50000 and 70000 and freq 60000 it
				// interpolates midway.
				foreach(double freqQ in corrTable.Keys)
				{
					if(freqQ < freq && freqQ > freqBelow)	{ freqBelow = freqQ; }						
					if(freqQ > freq && freqQ < freqAbove)	{ freqAbove = freqQ; }
				}
			
                // freqBelow starts at 0, so the table needs a 0 Hz key, which every table built
                // here has. Above the largest key, 50 MHz, freqAbove stays Double.MaxValue and the
                // indexer lookup of that key throws.
                return InterpolateComplex(corrTable[freqBelow], corrTable[freqAbove], freqBelow, freqAbove, freq);
			}
			else
			{
				return new Complex(1.0);
			}
		}

        /// <summary>
        /// Same neighbour search as the complex version, used for the RF gain tables. A null table
        /// gives 1.0.
        /// </summary>
        private Double GetInterpolatedValueFromDictionaryDouble(IDictionary<Double, Double> corrTable, Double freq)
        {
            if(corrTable != null)
            {
				double freqBelow = 0.0;	
				double freqAbove = Double.MaxValue;	
				
				if( corrTable.ContainsKey(freq) == true ) 
				{ 
					return corrTable[freq]; 
				}

				foreach(double freqQ in corrTable.Keys)
				{
					if(freqQ < freq && freqQ > freqBelow)	{ freqBelow = freqQ; }						
					if(freqQ > freq && freqQ < freqAbove)	{ freqAbove = freqQ; }
				}
			
                return InterpolateDouble(corrTable[freqBelow], corrTable[freqAbove], freqBelow, freqAbove, freq);
			}
			else
			{
				return 1.0;
			}
		}
        
        /// <summary>
        /// Models the input high-pass as a first-order response. It applies only to Bode 100 units
        /// above revision 1 with the LowFreq algorithm. In all other cases it returns 1.
        /// </summary>
        private Velteto.BodeAnalyzer.Helper.Complex GetHighPassCorrection(Double freq, Channel chan, AlgoType algo)
		{
			Velteto.BodeAnalyzer.Helper.Complex result = new Velteto.BodeAnalyzer.Helper.Complex(1.0, 0.0);

			if( IsBode100 && Revision > 1 &&
				algo == AlgoType.LowFreq )
			{
				Double Gdb = 0.0;
				Double Phidb = 0.0;

				Double fc = freq;
				Double wc = 2*Math.PI*fc;
				Double T = 1.0;
			
				if(chan == Channel.CH2)
				{ 
					T = IHPFilterT2;
				}
				else
				{
					T = IHPFilterT1;
				}
				// Magnitude is 1/sqrt(1 + 1/(wT)^2) and phase is atan(1/(wT)). At f = 1 Hz with T
				// = 0.22, wT = 1.382, so the magnitude is about 0.810 and the phase is 0.626 rad.
				Gdb = 1.0 / Math.Sqrt( 1.0 + 1.0 / Math.Pow( wc * T, 2 ) );
				Phidb = Math.Atan( 1.0 / ( wc * T ) );
				BodeMath.RadToDeg( Phidb ); 
				result = new Complex( Gdb * Math.Cos( Phidb ), Gdb * Math.Sin( Phidb ) );
			}

			return result;
		}

        /// <summary>
        /// RF uses the 40-point table. AF ramps from 1.0 at 0 Hz to the 10 kHz point, and then to
        /// the 20 kHz point. Above 20 kHz the AF path returns 1.0. With mGainAFCh1_10k = 1.02, 5
        /// kHz gives 1.01.
        /// </summary>
        public Double GetGainDeviationCH1(Double freq, Boolean isRF)
		{
			if(isRF)
			{
                return GetInterpolatedValueFromDictionaryDouble(mGainRFCh1Correction, freq);
			}
			else if(freq <= 10000.0)
			{
				return InterpolateDouble(1.0, mGainAFCh1_10k, 0.0, 10000.0, freq);
			}
			else if(freq > 10000.0 && freq <= 20000.0)
			{
				return InterpolateDouble(mGainAFCh1_10k, mGainAFCh1_20k, 
								10000.0, 20000.0, freq );
			}

			return 1.0;
		}

		public Double GetGainDeviationCH2(Double freq, Boolean isRF)
		{
			if(isRF)
			{
                return GetInterpolatedValueFromDictionaryDouble(mGainRFCh2Correction, freq);
			}
			else if(freq <= 10000.0)
			{
                return InterpolateDouble(1.0, mGainAFCh2_10k, 0.0, 10000.0, freq);
			}
			else if(freq > 10000.0 && freq <= 20000.0)
			{
				return InterpolateDouble(mGainAFCh2_10k, mGainAFCh2_20k, 
							10000.0, 20000.0, freq);
		    }
			
			return 1.0;
		}

		/// <summary>
		/// The phase grows linearly with frequency and reaches degAF degrees at 20 kHz. degAF = 2
		/// at 5 kHz gives 0.5 degrees, which is about 0.00873 rad.
		/// </summary>
		private Velteto.BodeAnalyzer.Helper.Complex GetAFAttenuatorGxCorrection(Double attnAF, Double degAF, Double freq)
		{
            Double Phi = 0.0;

            Phi = (Math.PI * ((degAF / 20000.0) * freq)) / 180.0;
            
            Velteto.BodeAnalyzer.Helper.Complex G = new 
                Velteto.BodeAnalyzer.Helper.Complex(attnAF * Math.Cos(Phi), attnAF * Math.Sin(Phi));

            return G;
		}

		/// <summary>
		/// The RF phase also grows linearly, but reaches degRF degrees at 40 MHz. degRF = 2 at 10
		/// MHz gives 0.5 degrees.
		/// </summary>
		private Velteto.BodeAnalyzer.Helper.Complex GetRFAttenuatorGxCorrection(Double attnRF, Double degRF, Double freq)
		{
            Double Phi = 0.0;

            Phi = (Math.PI * ((degRF / 40000000.0) * freq)) / 180.0;
            
            Velteto.BodeAnalyzer.Helper.Complex G = new 
                Velteto.BodeAnalyzer.Helper.Complex(attnRF * Math.Cos(Phi), attnRF * Math.Sin(Phi));

            return G;
		}

        public Velteto.BodeAnalyzer.Helper.Complex GetInputAttenuatorCorrectionCH1(Double freq)
		{
			return GetInterpolatedValueFromDictionaryComplex( 
                                                    mInpAttnCorrectionValuesCH1, freq);
		}

        /// <summary>
        /// isRF selects between the RF and AF constants for attenuator 1. The G2 and CH2 variants
        /// follow the same pattern with their own fields.
        /// </summary>
        public Velteto.BodeAnalyzer.Helper.Complex GetAttenuatorG1CorrectionCH1(Double freq, Boolean isRF)
		{
			if(isRF)
			{
				return GetRFAttenuatorGxCorrection(mAttn1RFCh1, mAttn1RFCh1deg, freq);
			}
			else
			{
				return GetAFAttenuatorGxCorrection(mAttn1AFCh1, mAttn1AFCh1deg, freq);
			}
		}

		public Velteto.BodeAnalyzer.Helper.Complex GetAttenuatorG2CorrectionCH1(Double freq, Boolean isRF)
		{
			if(isRF)
			{
                return GetRFAttenuatorGxCorrection(mAttn2RFCh1, mAttn2RFCh1deg, freq);
			}
			else
			{
				return GetAFAttenuatorGxCorrection(mAttn2AFCh1, mAttn2AFCh1deg, freq);
			}
		}

		public Velteto.BodeAnalyzer.Helper.Complex GetInputAttenuatorCorrectionCH2(Double freq)
		{
			return GetInterpolatedValueFromDictionaryComplex(
                                                    mInpAttnCorrectionValuesCH2, freq);
		}

		public Velteto.BodeAnalyzer.Helper.Complex GetAttenuatorG1CorrectionCH2(Double freq, Boolean isRF)
		{
			if(isRF)
			{
                return GetRFAttenuatorGxCorrection(mAttn1RFCh2, mAttn1RFCh2deg, freq);
			}
			else
			{
				return GetAFAttenuatorGxCorrection(mAttn1AFCh2, mAttn1AFCh2deg, freq);
			}
		}

		public Velteto.BodeAnalyzer.Helper.Complex GetAttenuatorG2CorrectionCH2(Double freq, Boolean isRF)
		{
			if(isRF)
			{
                return GetRFAttenuatorGxCorrection(mAttn2RFCh2, mAttn2RFCh2deg, freq);
			}
			else
			{
				return GetAFAttenuatorGxCorrection(mAttn2AFCh2, mAttn2AFCh2deg, freq);
			}
		}
       
        /// <summary>
        /// Tuning word = f * 2^32 / DDS clock, rounded. 1 MHz at exactly 150 MHz gives 28633115.3,
        /// which rounds to 28633115. The clock deviation shifts the word slightly.
        /// </summary>
        public UInt32 GetDDSWord( Double frequency )
		{
			return (UInt32)Math.Round( frequency * 4.294967296e9 / DDSClockFrequency, 0 );
		}

		/// <summary>
		/// externalPath selects which table is used. Frequencies above 50 MHz find no upper key in
		/// either table.
		/// </summary>
		public Velteto.BodeAnalyzer.Helper.Complex GetFRAMGainCorrection(Double freq, Boolean externalPath)
		{
			if(externalPath)
			{

                return GetInterpolatedValueFromDictionaryComplex(mExternalGainCorrection, freq);
			}

            return GetInterpolatedValueFromDictionaryComplex(mInternalGainCorrection, freq);
		}

		/// <summary>
		/// The reciprocal of the modelled high-pass response, so the correction is 1 wherever the
		/// model does not apply.
		/// </summary>
		public Velteto.BodeAnalyzer.Helper.Complex GetHPGainCorrectionCH1(Double freq, AlgoType algo)
		{
			return ( 1.0/GetHighPassCorrection(freq, Channel.CH1, algo) );
		}

		public Velteto.BodeAnalyzer.Helper.Complex GetHPGainCorrectionCH2(Double freq, AlgoType algo)
		{
			return ( 1.0/GetHighPassCorrection(freq, Channel.CH2, algo) );
		}

        public InternalCalibrationData InternalCalibrationData
        {
            get
            {
                return mInternalCalibrationData;
            }
        }

        public string GetInternalCalibrationFileLocation(string bodeSerialNumber)
        {

            return BodeVersion.InternalCalibrationFileLocation(bodeSerialNumber);
            
        }

		/// <summary>
		/// Returns the CH2 response, divided by the CH1 response for the external path. When the
		/// high-pass model does not apply, both responses are 1 and so is the result.
		/// </summary>
		public Velteto.BodeAnalyzer.Helper.Complex GetHPGainCorrection(Double freq, Boolean externalPath, AlgoType algo)
		{
			Velteto.BodeAnalyzer.Helper.Complex h1 = new Velteto.BodeAnalyzer.Helper.Complex(1.0, 0.0);
			Velteto.BodeAnalyzer.Helper.Complex h2 = new Velteto.BodeAnalyzer.Helper.Complex(1.0, 0.0);
			Velteto.BodeAnalyzer.Helper.Complex Hhp = new Velteto.BodeAnalyzer.Helper.Complex(1.0, 0.0);

			h1 = GetHighPassCorrection(freq, Channel.CH1, algo);
			h2 = GetHighPassCorrection(freq, Channel.CH2, algo);
			
            Hhp = h2;
		
            if(externalPath)
			{
				Hhp = Hhp/h1;
			}

			return Hhp;
		}

        /// <summary>
        /// The base internal gain table serves the 1 kHz case. It also serves frequencies outside
        /// the 2k grid's range. Inside that range, kHz2 uses the 2k table and any other ZFrequency
        /// uses the 6k table. Without internal data the result is 1.
        /// </summary>
        public Velteto.BodeAnalyzer.Helper.Complex GetInternalGainCalibrationCorrection(double freq, ZFrequency zf)
        {
            if (zf == ZFrequency.kHz1)
            {
                return GetInterpolatedValueFromComplexArray( 
                                InternalGainCalibration, InternalFrequencies, freq, mFmax );
            }
            else if (Internal2kZFrequencies != null)
            {
                // The 6k table is also checked against the 2k grid's first and last frequency, not
                // against its own grid.
                if (freq < Internal2kZFrequencies[0] || freq > Internal2kZFrequencies[mInternalCalibrationData.Internal2kZFrequencies.Length - 1])
                {
                    return GetInterpolatedValueFromComplexArray(InternalGainCalibration, InternalFrequencies, freq, mFmax);
                }
                else if (zf == ZFrequency.kHz2)
                {
                    return GetInterpolatedValueFromComplexArray(
                                Internal2kZFGainCalibration, Internal2kZFrequencies, freq, mFmax);
                }
                else
                {
                    return GetInterpolatedValueFromComplexArray(
                                Internal6kZFGainCalibration, Internal6kZFrequencies, freq, mFmax);
                }
            }
            else
            {
                return new Velteto.BodeAnalyzer.Helper.Complex (1.0, 0.0);
            }
        }
		
		/// <summary>
		/// Interpolates the K values and the open/short/load tables at freq, then solves for alpha,
		/// rr and rf. The grid choice follows the same rules as
		/// GetInternalGainCalibrationCorrection.
		/// </summary>
		public void GetInternalImpedanceCalibrationCorrection(double freq, ZFrequency zf, out Complex alpha, out Complex rr, out Complex rf)
        {
            try
            {
                alpha = new Complex(1.0, 0.0);
                rr = new Complex(1.0, 0.0);
                rf = new Complex(1.0, 0.0);
                // With no device selected (ID -1 or lower), the outputs keep their neutral value
                // of 1.
                if (mApp.Document.SelectedDevice.DeviceID > -1)
                {
                    if (zf == ZFrequency.kHz1)
                    {
                        CalculateImpedanceCalibrationFactors(
                                GetInterpolatedValueFromComplexArray(K1Internal, InternalFrequencies, freq, mFmax),
                                GetInterpolatedValueFromComplexArray(K2Internal, InternalFrequencies, freq, mFmax),
                                GetInterpolatedValueFromComplexArray(K3Internal, InternalFrequencies, freq, mFmax),
                                GetInterpolatedValueFromDictionaryComplex(mR1, freq),
                                GetInterpolatedValueFromDictionaryComplex(mR2, freq),
                                GetInterpolatedValueFromDictionaryComplex(mR3, freq),
                                out alpha, out rr, out rf);
                    }
                    else if (freq < mInternalCalibrationData.Internal2kZFrequencies[0] || freq > mInternalCalibrationData.Internal2kZFrequencies[mInternalCalibrationData.Internal2kZFrequencies.Length - 1])
                    {
                        // Outside the 2k grid's range, the base K tables are used, whatever zf is.
                        CalculateImpedanceCalibrationFactors(
                                GetInterpolatedValueFromComplexArray(K1Internal, InternalFrequencies, freq, mFmax),
                                GetInterpolatedValueFromComplexArray(K2Internal, InternalFrequencies, freq, mFmax),
                                GetInterpolatedValueFromComplexArray(K3Internal, InternalFrequencies, freq, mFmax),
                                GetInterpolatedValueFromDictionaryComplex(mR1, freq),
                                GetInterpolatedValueFromDictionaryComplex(mR2, freq),
                                GetInterpolatedValueFromDictionaryComplex(mR3, freq),
                                out alpha, out rr, out rf);
                    }
                    else
                    {
                        if (zf == ZFrequency.kHz2)
                        {
                            CalculateImpedanceCalibrationFactors(
                                    GetInterpolatedValueFromComplexArray(K1Internal2kZF, Internal2kZFrequencies, freq, mFmax),
                                    GetInterpolatedValueFromComplexArray(K2Internal2kZF, Internal2kZFrequencies, freq, mFmax),
                                    GetInterpolatedValueFromComplexArray(K3Internal2kZF, Internal2kZFrequencies, freq, mFmax),
                                    GetInterpolatedValueFromDictionaryComplex(mR1, freq),
                                    GetInterpolatedValueFromDictionaryComplex(mR2, freq),
                                    GetInterpolatedValueFromDictionaryComplex(mR3, freq),
                                    out alpha, out rr, out rf);
                        }
                        else
                        {
                            CalculateImpedanceCalibrationFactors(
                                    GetInterpolatedValueFromComplexArray(K1Internal6kZF, Internal6kZFrequencies, freq, mFmax),
                                    GetInterpolatedValueFromComplexArray(K2Internal6kZF, Internal6kZFrequencies, freq, mFmax),
                                    GetInterpolatedValueFromComplexArray(K3Internal6kZF, Internal6kZFrequencies, freq, mFmax),
                                    GetInterpolatedValueFromDictionaryComplex(mR1, freq),
                                    GetInterpolatedValueFromDictionaryComplex(mR2, freq),
                                    GetInterpolatedValueFromDictionaryComplex(mR3, freq),
                                    out alpha, out rr, out rf);

                        }
                    }
                }

			}
			catch(Exception exc)
			{
				// Any exception, including missing internal calibration data or a failed solve,
				// resets all three outputs to 1 and writes the exception to the trace.
				alpha = new Complex(1.0, 0.0);
				rr = new Complex(1.0, 0.0);
				rf = new Complex(1.0, 0.0);

				Trace.WriteLine("CalibratioData.GetInternalImpedanceCalibrationCorrection: Exception " +
					"occured: " + exc.Message + Environment.NewLine + exc.StackTrace);
			}
		}

        /// <summary>
        /// Returns a new array of the same element type. The leading min(old, new) elements are
        /// copied and the rest take default values: {1,2,3} resized to 5 gives {1,2,3,0,0}.
        /// </summary>
        public static Array ResizeArray(Array oldArray, int newSize)
        {
            int oldSize = oldArray.Length;
            Type elementType = oldArray.GetType().GetElementType();
            Array newArray = Array.CreateInstance(elementType, newSize);
            int preserveLength = Math.Min(oldSize, newSize);
            if (preserveLength > 0)
                Array.Copy(oldArray, newArray, preserveLength);
            return newArray;
        }

        public string FRAMOverrulingFilePath
        {
            get
            {
                return mFRAMOverrulingDirPath + FRAMOverrulingSettingsFileName;
            }
        }

        /// <summary>
        /// An instance field with an initializer, so it is set before the constructor body calls
        /// DeSerializeFRAMOverrulingSettings.
        /// </summary>
        private readonly String FRAMOverrulingSettingsFileName = "BodeFRAMOverruling.xml";
        #region File Reading

        /// <summary>
        /// Loads every FRAM row from the overruling XML into mOverruledFRAMValues. If the file is
        /// missing, it is first created from the embedded default.
        /// </summary>
        internal void DeSerializeFRAMOverrulingSettings()
        {
            try
            {
                if (!File.Exists(FRAMOverrulingFilePath))
                {
                    using (StreamWriter sw = File.CreateText(FRAMOverrulingFilePath))
                    {
                        sw.Write(Properties.Resources.BodeFRAMOverruling);
                        sw.Close();
                    }
                }
                {
                    #region .XML
                    // The DataSet infers its tables from the XML. If there is no FRAM element,
                    // Tables["FRAM"] is null and the loop throws, and the exception is rethrown.
                    DataSet _ds = new DataSet();

                    using (XmlReader reader = CreateSafeXmlReader(FRAMOverrulingFilePath))
                    {
                        _ds.ReadXml(reader);
                    }

                    if (_ds != null)
                    {
                        Boolean isValid;
                        UInt32 nAddr;
                        UInt16 nVal;
                        Boolean bOverrule;

                        foreach (DataRow dr in _ds.Tables["FRAM"].Rows)
                        {
                            isValid = true;
                            nAddr = 0;
                            nVal = 0;
                            bOverrule = false;
                            // Every x is removed before the hex parse, so "0x01B" becomes "001b",
                            // which is 27. Value must fit in 16 bits, so "0x10000" is rejected.
                            isValid = UInt32.TryParse(dr["Address"].ToString().ToLower().Replace("x", ""), System.Globalization.NumberStyles.HexNumber, null, out nAddr);
                            if (isValid) { isValid = UInt16.TryParse(dr["Value"].ToString().ToLower().Replace("x", ""), System.Globalization.NumberStyles.HexNumber, null, out nVal); }
                            // Boolean.TryParse accepts only "true" or "false". A row with "1" is
                            // dropped here, although the XPath reader accepts "1".
                            if (isValid) { isValid = Boolean.TryParse(dr["OverwriteFRAM"].ToString().ToLower(), out bOverrule); }

                            

                            if (isValid)
                            {
                                // Only rows whose three fields all parse are kept. Invalid rows
                                // are skipped silently.
                                mOverruledFRAMValues.Add(new FRAMOverrule(nAddr,nVal,bOverrule));
                            }
                        }

                    }
                    #endregion
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// One parsed override row: EEPROM address, 16-bit value and the flag that says whether to
        /// apply it.
        /// </summary>
        private class FRAMOverrule
        {
            private UInt32 mAddress;
            private Boolean mOverrule;
            private UInt16 mValue;

            public FRAMOverrule(UInt32 Address, UInt16 Value, Boolean Overrule)
            {
                mAddress = Address; mOverrule = Overrule; mValue = Value;
            }

            public UInt32 Address
            {
                get
                {
                    return mAddress;
                }
                set
                {
                    mAddress = value;
                }
            }

            public UInt16 Value
            {
                get
                {
                    return mValue;
                }
                set
                {
                    mValue = value;
                }
            }

            public Boolean Overrule
            {
                get
                {
                    return mOverrule;
                }
                set
                {
                    mOverrule = value;
                }
            }
        }

        /// <summary>
        /// Typed list of override rows built on CollectionBase. The indexer casts each stored
        /// object back to FRAMOverrule.
        /// </summary>
        private class OverruledFRAMValues : System.Collections.CollectionBase
        {
            public virtual void Add(FRAMOverrule newFRAM)
            {
                List.Add(newFRAM);
            }
            public virtual FRAMOverrule this[int Index]
            {
                get
                {
                    return (FRAMOverrule)List[Index];
                }
            }

            /// <summary>
            /// Linear search that returns the first row with the given address, or null if none
            /// matches.
            /// </summary>
            public FRAMOverrule ValueAt(UInt32 address)
            {
                for (int i = 0; i < this.Count; i++)
                {
                   if ( this[i].Address == address)
                   {
                       return this[i];
                   }
                }
                return null;
            }
        }

		/// <summary>
		/// This enum is used by the high pass correction to differ between 
		/// input CH1 and reference path CH2.
		/// </summary>
		private enum Channel
		{
			/// <summary>
			/// Only selects between IHPFilterT1 and IHPFilterT2 in GetHighPassCorrection.
			/// </summary>
			CH1 = 0,
			CH2
		}

		#endregion
    }
}
