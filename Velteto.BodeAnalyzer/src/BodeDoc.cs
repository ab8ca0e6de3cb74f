using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

#region References

using Velteto.BFC;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeLibrary.Enumerations;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
using Velteto.BodeAnalyzer.Measurement.SweepImpedanceAdapter;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.SingleFrequency;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Calibration;
using Velteto.BodeAnalyzer.UI;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.FWLoader;
using Velteto.BodeAnalyzer.Serialization;
using Velteto.BodeAnalyzer.Properties;
#endregion

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Document class of the Application
    /// </summary>
    public class BodeDoc :
        Velteto.BodeAnalyzer.Automation.IAutomatedObject,
        ICustomXMLSerializable,
        ICalibrationXMLSerializable
    {
        #region Public Constants
        /// <summary>
        /// form index for single frequency (gain phase) test
        /// </summary>
        public const int formIndexGainPhase = 0;
        /// <summary>
        /// form index for impedance test
        /// </summary>
        public const int formIndexImpedance = 1;
        /// <summary>
        /// form index for sweep test
        /// </summary>
        public const int formIndexSweep = 2;
        /// <summary>
        /// form index for external coupler sweep test
        /// </summary>
        public const int formIndexSweepExtCoupler = 3;
        /// <summary>
        /// form index for imp adapter test
        /// </summary>
        public const int formIndexSweepImpAdapters = 4;
        #endregion
        #region Private Constants
        /// <summary>
        /// measurement type key for impedance test
        /// </summary>
        private const string MeasTypeImpedance = "MeasTypeImpedance";
        /// <summary>
        /// measurement type key for single frequency (gain phase) test
        /// </summary>
        private const string MeasTypeGainPhase = "MeasTypeGainPhase";
        /// <summary>
        /// measurement type key for sweep test
        /// </summary>
        private const string MeasTypeSweep = "MeasTypeSweep";
        /// <summary>
        /// measurement type key for external coupler sweep test
        /// </summary>
        private const string MeasTypeSweepExtCoupler = "MeasTypeSweepExtCoupler";
        /// <summary>
        /// measurement type key for imp adapters test
        /// </summary>
        private const string MeasTypeSweepImpAdapter = "MeasTypeSweepImpAdapter";
        #endregion

        #region Private Fields
        /// <summary>
        /// document object used for automation
        /// </summary>
        private IAutomationObject mAutomationDocument = null;
        /// <summary>
        /// device independent calibration data
        /// </summary>
        private CalibrationData mCalibrationData = null;
        /// <summary>
        /// collection of test forms
        /// </summary>
        private BaseTestFormCollection mTestForms = null;
        /// <summary>
        /// collection of bode devices
        /// </summary>
        private BodeDeviceCollection mDevices = null;
        /// <summary>
        /// current selected device id in device collection
        /// </summary>
        private int mSelectedDeviceId = 0;
        /// <summary>
        /// current selected test id in test form collection
        /// </summary>
        private int mSelectedTestId = 0;
        /// <summary>
        /// automation flag
        /// </summary>
        private bool mAutomation = false;
        /// <summary>
        /// device object that is used internally if no device is selected yet.
        /// device id -1 is flag for not existing
        /// </summary>
        private BodeDevice mZeroDevice = null;

        private BodeApplication bodeApp;
        #endregion

        #region Construction
        /// <summary>
        /// Document constructor
        /// </summary>
        public BodeDoc(BodeFWLoader firmwareLoader, BodeApplication app)
        {
            mAutomation = false;

            bodeApp = app;
            mCalibrationData = new CalibrationData(app);
            mTestForms = new BaseTestFormCollection(app);
            mDevices = new BodeDeviceCollection(firmwareLoader, app);
            // -1 means nothing is selected; SelectedDevice then returns the zero device and
            // SelectedTest returns null.
            mSelectedDeviceId = -1;
            mSelectedTestId = -1;
            // This assignment repeats the one above and has no effect.
            bodeApp = app;
        }
        #endregion

        #region IAutomatedObject Members

        /// <summary>
        /// access automation object
        /// </summary>
        public IAutomationObject AutomationObject
        {
            get
            {
                // The automation wrapper is created lazily. Reading this property also switches
                // the document into automation mode.
                if (mAutomationDocument == null)
                {
                    mAutomation = true;
                    mAutomationDocument = new BodeDocument(this);
                }
                return mAutomationDocument;
            }
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// Getter for BodeApp
        /// </summary>
        public BodeApplication BodeApp
        {
            get { return bodeApp; }
        }

        /// <summary>
        /// Getter for the zero device that is used if no device is selected
        /// </summary>
        public BodeDevice ZeroDevice
        {
            get
            {
                if (mZeroDevice == null)
                {
                    // The zero device has id -1, is created on first use and is then reused.
                    mZeroDevice = new BodeDevice(-1, DeviceType.None, bodeApp.DefaultDeviceSerialNumber, bodeApp);
                }
                return mZeroDevice;
            }
        }

        /// <summary>
        /// Getter/Setter for mAutomationInterfaceREgisteredTest property
        /// </summary>
        public int AutomationInterfaceRegisteredTest
        {
            get
            {
                return mAutomationInterfaceRegisteredTest;
            }

            set
            {
                mAutomationInterfaceRegisteredTest = value;
            }
        }

        /// <summary>
        /// Detach the Document (if EXE-Server) as well as the other measurement type objects?
        /// </summary>
        public void DetachAutomation()
        {
            if (mAutomationDocument != null)
            {
                mAutomationDocument.Detach();
                mAutomationDocument = null;
            }
        }
        /// <summary>
        /// reference to thie connected bode devices
        /// </summary>
        public BodeDeviceCollection ConnectedDevices
        {
            get { return mDevices; }
        }
        /// <summary>
        /// reference to the test forms
        /// </summary>
        public BaseTestFormCollection TestForms
        {
            get { return mTestForms; }
        }
        /// <summary>
        /// reference to the currently selected device
        /// </summary>
        public BodeDevice SelectedDevice
        {
            get
            {
                // An index that has gone out of range, for example after a device was removed,
                // falls back to the zero device, so this getter never returns null.
                if (mSelectedDeviceId < 0 || mSelectedDeviceId >= mDevices.Count)
                {
                    return ZeroDevice;
                }
                return mDevices[mSelectedDeviceId];
            }
            set
            {
                // Changing to a device that is not in the collection clears the selection instead
                // of throwing. Tests refresh their device references only when a device is
                // actually selected.
                if (mDevices.Contains(value))
                {
                    mSelectedDeviceId = mDevices.IndexOf(value);

                    // update for all calibration data
                    foreach (BaseTestForm tf in mTestForms)
                    {
                        if (tf.Test != null)
                        {
                            (tf.Test as BaseTest).UpdateNewDeviceReferences();
                        }
                    }
                }
                else
                {
                    // device no longer connected
                    mSelectedDeviceId = -1;
                }
            }
        }
        /// <summary>
        /// currently selected test id in test form collection
        /// </summary>
        public int SelectedTestIdx
        {
            get { return mSelectedTestId; }
            set
            {
                // Values at or beyond Count are ignored and leave the current selection unchanged;
                // any negative value clears it.
                if (value >= 0 && value < mTestForms.Count)
                {
                    mSelectedTestId = value;
                }
                else if (value < 0)
                {
                    mSelectedTestId = -1;
                }
            }
        }
        /// <summary>
        /// currently selected test
        /// </summary>
        public ITest SelectedTest
        {
            get
            {
                if (mSelectedTestId < 0 || mSelectedTestId >= mTestForms.Count)
                {
                    return null;
                }
                return mTestForms[mSelectedTestId].Test;
            }
        }
        /// <summary>
        /// reference to calibration data
        /// </summary>
        public CalibrationData CalibrationData
        {
            get { return mCalibrationData; }
        }
        /// <summary>
        /// returns the calibration data of the currently selected test
        /// </summary>
        public ICalDataUI CurrentUserCalData
        {
            // This throws NullReferenceException when no test is selected, because SelectedTest is
            // then null.
            get { return SelectedTest.UserCalibrationData; }
        }
        /// <summary>
        /// returns the probe calibration data of the currently selected test
        /// </summary>
        public ICalDataUI CurrentProbeCalData
        {
            get { return SelectedTest.ProbeCalibrationData; }
        }
        /// <summary>
        /// active flag for running automated test
        /// </summary>
        public bool Testing
        {
            get
            {
                bool testing = false;
                if (this.Automation)
                {
                    testing = BodeHelper.AutomationInterfaceTesting;
                }
                else
                {
                    testing = Settings.Default.Testing;
                }
                return testing;
            }
        }
        /// <summary>
        /// automation interface flag
        /// </summary>
        public bool Automation
        {
            get { return mAutomation; }
            set { mAutomation = value; }
        }

        /// <summary>
        /// retrieve the index of the first test from a list with specified Testtype
        /// </summary>
        /// <param name="testTypeName">the measurement type</param>
        /// <returns>list index of item if found, -1 otherwise</returns>
        public int GetFirstTestIndexFromName(string testTypeName)
        {
            int index = -1;
            for (int i = 0; i < mTestForms.Count; i++)
            {
                // Comparison is by the enum's string form and is case-sensitive; the first match
                // wins.
                if (mTestForms[i].Test.MeasType.ToString().Equals(testTypeName))
                {
                    return i;
                }
            }

            return index;
        }
        /// <summary>
        /// Version of the File
        /// </summary>
        private BodeConstants.FileVers mBodeFileVersion;
        public BodeConstants.FileVers BodeFileVersion
        {
            get { return mBodeFileVersion; }
            set { mBodeFileVersion = value; }
        }
       /// <summary>
        /// Is the automation server registered for a specified test 
       /// </summary>
        private int mAutomationInterfaceRegisteredTest = -1;
        #endregion
        #region ICustomXMLSerializable Members

        /// <summary>
        /// Writes complete file on current xml writer.
        /// </summary>
        /// <param name="writer">Specifies the target xml writger object</param>
        void ICustomXMLSerializable.WriteToXML(XmlWriter writer)
        {
            WriteInfoXml();
            WriteToolStripXml();
            WriteTestsXml();
        }


        /// <summary>
        /// Reads complete file from current xml reader
        /// </summary>
        /// <param name="reader">Specifies the source xml reader object</param>
        void ICustomXMLSerializable.LoadFromXML(XmlReader reader)
        {
            // The order matters: the info part sets the device and the selection, the toolstrip
            // part sets calibration options, and only then are the forms rebuilt and the test data
            // read.
            ReadInfoXml();
            ReadToolStripXml();
            // Clearing only empties the document's list; the form objects stay cached inside
            // TestFormFactory.
            TestForms.Clear();
            List<String> testFormInfo = SerializationManager.Instance.TestsFromInfo;
            if (testFormInfo != null)
            {
                for (int i = 0; i < testFormInfo.Count; i++)
                {
                    BaseTestForm f = TestFormFactory.Get(i, testFormInfo, BodeApp);
                    if (f != null)
                    {
                        f.Owner = (Form)BodeApp.Owner;

                        // Automation forms skip the interactive setup, but get their min/max
                        // settings bound to the document's calibration data.
                        if (!mAutomation)
                        {
                            f.InitForm();
                        }
                        else
                        {
                            f.InitFormAutomation();
                            (f.Test.Settings as ITestSettings).UpdatePropertiesMinMax(bodeApp.Document.CalibrationData);
                            if (f is BaseSweepForm)
                            {
                                //set calibration type for automation settings
                                (f as BaseSweepForm).SelectImpedanceOnly();
                            }
                        }

                        TestForms.Add(f);
                    }
                }
            }

            // Fails whenever a key produced no form, because null forms are skipped above.
            Trace.Assert(testFormInfo == null || TestForms.Count == testFormInfo.Count, "TestForm missmatch!");
            //set selected test after test initialization. this is needed for the test result show methods that skip for non selected tests to speed up
            SelectedTestIdx = SerializationManager.Instance.SelectedTestIdxFromInfo;
            // Load Tests First
            for (int i = 0; i < TestForms.Count; i++)
            {
                int index = i;
                if (index < 0 || index >= TestForms.Count)
                {
                    break;
                }
                if (TestForms[index].Test == null)
                {
                    throw (new XmlException("Test is null!"));
                }
                try
                {
                    // The serialization manager uses this Test to resolve which section each
                    // test's LoadFromXML reads, which is why the reader argument is null.
                    SerializationManager.Instance.Test = TestForms[index].Test;
                    (TestForms[index].Test as ICustomXMLSerializable).LoadFromXML(null);
                    TestForms[index].InitUnwrappedTextboxesFromSettings();
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the inner exception and its stack trace are
                    // dropped.
                    throw (new Exception(ex.Message));
                }
                // The selected test is refreshed by SelectTest below, so only the other tests are
                // updated here; with no selection this is skipped for every test.
                if (index != mSelectedTestId && mSelectedTestId != -1)
                {
                    TestForms[index].ImmediatelyUpdateUI(true);
                }
            }
            // Comments and annotations are merged only after every test has loaded its data.
            for (int i = 0; i < TestForms.Count; i++)
            {
                TestForms[i].UpdateCommentField();
                TestForms[i].MergeAnnotations();
            }
            if (BodeApp.Owner != null)
            {
                if (BodeApp.Owner is MainFrame)
                {
                    (BodeApp.Owner as MainFrame).SelectTest(SelectedTestIdx);
                }
            }

        }
        #endregion

        #region ICalibrationable Members

        /// <summary>
        /// Writes complete file on current xml writer.
        /// </summary>
        /// <param name="writer">Specifies the target xml writer object</param>
        /// <param name="type">Specifies which calibration type to be written to xml file</param>
        void ICalibrationXMLSerializable.WriteCalibrationToXML(XmlWriter writer, CalibrationType type)
        {
            // Under automation the calibration file never contains test-specific data, because
            // with no selected test the block below is skipped.
            if (mAutomation)
            {
                //automation has no selected test 
                SelectedTestIdx = -1;
            }
            ICalibrationXMLSerializable dev = this.SelectedDevice;
            if (dev == null)
            {
                dev = this.ZeroDevice;
            }
            dev.WriteCalibrationToXML(writer, type);

            // Only the selected test's calibration is written, after the device calibration;
            // LoadCalibrationFromXML reads them back in the same order.
            int idx = SelectedTestIdx;
            if (idx >= 0)
            {
                BaseTestForm currForm = TestForms[idx];
                if (currForm is formSingleFrequency ||
                    currForm is formImpedance ||
                    currForm is formSweep ||
                    currForm is formSweepExternalCoupler ||
                    currForm is formSweepImpedanceAdapters)
                {
                    (currForm.Test as ICalibrationXMLSerializable).WriteCalibrationToXML(writer, type);
                }
            }
            writer.Flush();
        }

        /// <summary>
        /// Reads complete file from current xml reader.
        /// They must match!!!!
        /// </summary>
        /// <param name="reader">Specifies the source xml reader object</param>
        /// <param name="type">Specifies which calibration type to be read from xml file</param>
        void ICalibrationXMLSerializable.LoadCalibrationFromXML(XmlReader reader, CalibrationType type)
        {
            (this.SelectedDevice as ICalibrationXMLSerializable).LoadCalibrationFromXML(reader, type);

            // The device calibration must be read first so that the reader is left on the test
            // element.
            if (!(reader.IsStartElement(Constants.xmlBodeTest)))
            {
                throw (new XmlException(Resources.ExceptionXMLWrongStartTestSetup + Resources.ExceptionXMLAbortReading));
            }

            // Read Attribute 
            reader.MoveToFirstAttribute();
            int index = -1;
            // The attribute is expected to be a dotted type name whose fourth part is the
            // measurement type. Fewer than four parts throw IndexOutOfRangeException, because the
            // null check does not test the length.
            string[] splits = (reader.Value).Split(new Char[] { '.' });
            if (splits[3] != null)
            {
                index = GetFirstTestIndexFromName(splits[3]);
            }
            // The file's test must be the one currently selected; if no test of that type exists,
            // index is -1 and only matches when nothing is selected.
            if (SelectedTestIdx == index)
            {
                try
                {
                    (TestForms[index].Test as ICalibrationXMLSerializable).LoadCalibrationFromXML(
                        reader, type);
                }
                catch (Exception ex)
                {
                    throw (new Exception(ex.Message));
                }
                TestForms[index].UpdateCommentField();
            }
            else
            { throw (new Exception(Resources.ExceptionXMLWrongSelectedTest + Resources.ExceptionXMLAbortReading)); }

            // This consumes the end tag of the test element so that the reader is positioned for
            // the next sibling.
            reader.ReadEndElement();
        }

        #endregion
        #region private functions
        /// <summary>
        /// Writes the info section of all tests to xml
        /// </summary>
        private void WriteInfoXml()
        {
            // A null writer means this section is not being written, and the info block is
            // skipped.
            XmlWriter writer = SerializationManager.Instance.GetXmlWriter(SerializationManager.Type.info);
            if (writer != null)
            {
                writer.WriteStartElement(Constants.xmlFileInformation);
                {
                    writer.WriteStartElement(Constants.xmlAutomationInterface);
                    writer.WriteValue(mAutomation);
                    writer.WriteEndElement();
                    writer.WriteStartElement(Constants.xmlFileVersion);
                    // The written file version is fixed, whatever version the file was loaded
                    // with.
                    writer.WriteValue("5.0");
                    writer.WriteEndElement();
                    writer.WriteStartElement(Constants.xmlSoftwarVersion);
                    writer.WriteValue(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement(Constants.xmlTimeStamp);
                    // The date is in UTC and uses the short date format of the current culture, so
                    // its text depends on the locale.
                    writer.WriteValue(System.DateTime.UtcNow.ToShortDateString());
                    writer.WriteEndElement();
                    // common device 
                    ICustomXMLSerializable dev = this.SelectedDevice;
                    if (dev == null)
                    {
                        dev = this.ZeroDevice;
                    }
                    dev.WriteToXML(writer);
                    //save current selected test id
                    writer.WriteStartElement(Constants.xmlSelectedTest);
                    // "None" marks no selection; ConvertSelectedTestIdxFromXml reads it back when
                    // loading.
                    string t = "None";
                    if (SelectedTestIdx >= 0)
                    {
                        t = SerializationManager.Instance.GetTestFolderName(SelectedTest);
                    }
                    writer.WriteValue(t);
                    writer.WriteEndElement();
                    //
                    writer.WriteStartElement(Constants.xmlTests);
                    for (int i = 0; i < TestForms.Count; i++)
                    {
                        BaseTestForm form = TestForms[i];
                        writer.WriteStartElement(Constants.xmlTest);
                        writer.WriteStartElement(Constants.xmlFile);
                        writer.WriteValue(SerializationManager.Instance.GetTestFolderName(form.Test));
                        writer.WriteEndElement();
                        writer.WriteStartElement(Constants.xmlType);
                        writer.WriteValue(SerializationManager.Instance.GetTestName(form.Test));
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// provides writing every test for current xml writer
        /// </summary>
        private void WriteTestsXml()
        {
            for (int i = 0; i < TestForms.Count; i++)
            {
                //Data
                BaseTestForm form = TestForms[i];
                SerializationManager.Instance.Test = form.Test;
                (form.Test as ICustomXMLSerializable).WriteToXML(null);
            }
        }
        /// <summary>
        /// writes the toolstrip settings to xml
        /// </summary>
        private void WriteToolStripXml()
        {
            XmlWriter writer = SerializationManager.Instance.GetXmlWriter(SerializationManager.Type.toolstrip);
            if (writer != null)
            {
                BodeMenuStrip menu = new BodeMenuStrip();
                menu.MeasurementItem.SpeedModeEntry.Enabled = CalibrationData.UseIntegrationMethod;
                menu.ToolStripsItem.MainFunctions.Visible = Settings.Default.ToolStripMainFunctionsVisible;
                menu.ToolStripsItem.MeasurementModes.Visible = Settings.Default.ToolStripMeasurementModesVisible;
                menu.ToolStripsItem.ProbeCalibration.Visible = Settings.Default.ToolStripProbeCalVisible;
                menu.ToolStripsItem.UserCalibration.Visible = Settings.Default.ToolStripUserCalVisible;
                menu.ToolStripsItem.TraceFunction.Visible = Settings.Default.ToolStripTraceFunctionVisible;
                menu.ToolStripsItem.CommentFunction.Visible = Settings.Default.ToolStripCommentFunctionVisible;
                (menu as ICustomXMLSerializable).WriteToXML(writer);
                writer.Flush();
            }
        }


        /// <summary>
        /// reads the info element and inits all tests but does not load settings nor calibration
        /// </summary>
        private void ReadInfoXml()
        {
            using (XmlReader reader = SerializationManager.Instance.GetXmlReader(SerializationManager.Type.info))
            {
                if (reader != null)
                {
                    // The elements must be read in the order WriteInfoXml writes them: automation
                    // flag, file version, software version, time stamp, device, selected test.
                    reader.ReadStartElement();
                    // The stored automation flag is read only to move past it; the current mode is
                    // kept.
                    reader.ReadElementContentAsBoolean();
                    BodeApp.BodeFileVersion = Velteto.BFC.BodeFileConverter.ConvertFileVersionFromXml(reader.ReadElementContentAsString());
                    BodeFileVersion = BodeApp.BodeFileVersion;
                    BodeApp.BodeFileSoftwareVersion = reader.ReadElementContentAsString();
                    // The time stamp is skipped.
                    reader.ReadElementContentAsString();
                    if (this.SelectedDevice == null)
                    {
                        throw (new XmlException("Selected Device is null!"));
                    }
                    (this.SelectedDevice as ICustomXMLSerializable).LoadFromXML(reader);
                    int index = Velteto.BFC.BodeFileConverter.ConvertSelectedTestIdxFromXml(reader.ReadElementContentAsString());
                    SelectedTestIdx = index;
                    // Under automation the selection read from the file is discarded so that no
                    // test is shown.
                    if (mAutomation)
                    {
                        //no test displayed initially
                        mSelectedTestId = -1;
                    }

                    if (!mAutomation)
                    {
                        if (mSelectedTestId >= 0)
                        {
                            // This runs before TestForms is rebuilt in LoadFromXML, so the index
                            // refers to the forms that were open before loading.
                            if (TestForms[mSelectedTestId] == null)
                            {
                                throw (new XmlException("Selected Test Form is null!"));
                            }
                        }
                    }
                }
            }
        }

       
        /// <summary>
        /// reads the toolstrip from xml and sets the corresponding menu items 
        /// </summary>
        private void ReadToolStripXml()
        {
            using (XmlReader reader = SerializationManager.Instance.GetXmlReader(SerializationManager.Type.toolstrip))
            {
                if (reader != null)
                {
                    BodeMenuStrip menu = new BodeMenuStrip();
                    (menu as ICustomXMLSerializable).LoadFromXML(reader);
                    // The speed-mode menu entry's Enabled state stores the integration-method
                    // flag, mirroring WriteToolStripXml.
                    CalibrationData.UseIntegrationMethod = menu.MeasurementItem.SpeedModeEntry.Enabled;
                    Settings.Default.ToolStripMainFunctionsVisible = menu.ToolStripsItem.MainFunctions.Visible;
                    Settings.Default.ToolStripMeasurementModesVisible = menu.ToolStripsItem.MeasurementModes.Visible;
                    Settings.Default.ToolStripProbeCalVisible = menu.ToolStripsItem.ProbeCalibration.Visible;
                    Settings.Default.ToolStripUserCalVisible = menu.ToolStripsItem.UserCalibration.Visible;
                    Settings.Default.ToolStripTraceFunctionVisible = menu.ToolStripsItem.TraceFunction.Visible;
                    Settings.Default.ToolStripCommentFunctionVisible = menu.ToolStripsItem.CommentFunction.Visible;
                }
            }
        }


        /// <summary>
        /// get the impedance type as enum from string
        /// </summary>
        private ImpedanceTest.TestResults.ImpType GetImpType(String autoSelection)
        {
            switch (autoSelection)
            {
                case "Impedance": return ImpedanceTest.TestResults.ImpType.Impedance;
                case "Admittance": return ImpedanceTest.TestResults.ImpType.Admittance;
                case "Reflection": return ImpedanceTest.TestResults.ImpType.Reflection;
            }
            // Any string other than the three listed throws, including null.
            throw (new Exception("Wrong Auto Selection detected!"));
        }

        /// <summary>
        /// if the api has more forms as currently stored the obsolete forms will be removed for automation
        /// </summary>
        /// <returns>true if successful</returns>
        private bool RemoveObsoletForms(int numTestsInFile)
        {
            try
            {
                // Forms are pruned only in automation mode. Removal runs from the end backwards so
                // that the lower indexes stay valid, and each form's automation object is detached
                // before it is removed.
                if (mAutomation)
                {
                    int num = TestForms.Count;
                    if (numTestsInFile == 0)
                    {
                        TestForms.Clear();
                        return true;
                    }
                    if (numTestsInFile < num)
                    {
                        for (int i = num - 1; i >= numTestsInFile; i--)
                        {
                            TestForms[i].AutomationObject.Detach();
                            TestForms.RemoveAt(i);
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
        /// adds a new form or changes an existing one
        /// </summary>
        /// <param name="index">index where to make the change. used for type change</param>
        /// <param name="changeType"> add, change or nochange</param>
        private bool AddOrChangeForm(int index, formLoadType changeType, BaseTestForm form)
        {
            try
            {
                if (changeType == formLoadType.add)
                {
                    TestForms.Add(form);
                    return true;
                }
                if (changeType == formLoadType.change)
                {
                    // The replaced form's automation object is detached before the new form takes
                    // its slot.
                    TestForms[index].AutomationObject.Detach();
                    TestForms[index] = form;
                    return true;
                }
                return false;
            }
            catch { return false; }
        }

        private string MapKey(string longFormKey)
        {
            string mapped = string.Empty;
            // Only these exact full type names map to a key; any other name gives an empty string.
            if (longFormKey == "Velteto.BodeAnalyzer.Measurement.SingleFrequency.SingleFreqTest")
            { mapped = MeasTypeGainPhase; }
            if (longFormKey == "Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest")
            { mapped = MeasTypeSweep; }
            if (longFormKey == "Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler")
            { mapped = MeasTypeSweepExtCoupler; }
            if (longFormKey == "Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest")
            { mapped = MeasTypeImpedance; }
            if (longFormKey == "Velteto.BodeAnalyzer.Measurement.SweepImpAdapters.SweepImpAdaptersTest")
            { mapped = MeasTypeSweepImpAdapter; }
            return mapped;
        }

        /// <summary>
        /// Creates a test form with specified testFormTypeName and formIdx
        /// </summary>
        /// <param name="testFormTypeName">the name of the test form type</param>
        /// <param name="formIdx">the desired test form id</param>
        /// <returns>created test form, null if failed</returns>
        private BaseTestForm CreateTestForm(String testFormTypeName, int formIdx)
        {
            try
            {
                // Type.GetType resolves unqualified names only in the calling assembly or
                // mscorlib. A constructor taking (int, BodeApplication) is required, otherwise
                // null is returned.
                Type t = Type.GetType(testFormTypeName);
                if (t != null)
                {
                    return (BaseTestForm)Activator.CreateInstance(t, formIdx, this.BodeApp);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return null;
        }

        private formLoadType GetFormLoadType(int index, string formTypeKey, ImpedanceTest.TestResults.ImpType autoSelectionType)
        {
            formLoadType change = formLoadType.undefined;
            // An index past the end means appending. A matching impedance form is still replaced
            // if its auto-selected type (impedance, admittance or reflection) differs, because one
            // impedance section can feed several forms.
            if (index >= TestForms.Count)
            {
                change = formLoadType.add;
                return change;
            }
            change = formLoadType.keep;
            //check if type change is needed
            if (TestForms[index].TestNameKey == formTypeKey)
            {
                //first special case for dispatch of one xml reader to multiple test forms (impedance test)
                if (formTypeKey == MeasTypeImpedance)
                {
                    if ((TestForms[index].Test.Results as ImpedanceTest.TestResults).AutoSelectedImpType == autoSelectionType)
                    {
                        change = formLoadType.keep;
                    }
                    else
                    {
                        change = formLoadType.change;
                    }
                }
                else
                {
                    change = formLoadType.keep;
                }
            }
            else
            {
                change = formLoadType.change;
            }
            return change;
        }
        private enum formLoadType
        {
            add = 0,
            change = 1,
            keep = 2,
            undefined = 3,
        }
        #endregion
    }

    /// <summary>
    ///  Builds a tinytest form collection sorted by key subsets with minimal Tinytest['s]
    /// </summary>
    internal static class TestFormFactory
    {
        /// <summary>
        /// Keys for dictionary
        /// </summary>
        public const string SingleFreqTest = "SingleFreqTest";
        public const string ImpedanceTest = "ImpedanceTest";
        public const string SweepTest = "SweepTest";
        public const string SweepTestExternalCoupler = "SweepTestExternalCoupler";
        public const string SweepImpAdaptersTest = "SweepImpAdaptersTest";
        private static Dictionary<string, List<BaseTestForm>> mTestForms = new Dictionary<string, List<BaseTestForm>>();

        /// <summary>
        /// Gets the testform at the kenct id.<br></br>
        /// calls GetTestFormId and GetTestFormP2Id then returns the retrived testform
        /// </summary>
        /// <param name="id">Sequential test id for tests to be laoded. reorders with duplicates removed</param>
        /// <param name="testFormInfo">Indexed list of all tests and there keys</param>
        /// <param name="app">Reference to the bode test application class</param>
        /// <returns>BaseTestForm stored at the specified key position or NULL if nothing with that ID was found</returns>
        public static BaseTestForm Get(int id, List<string> testFormInfo, BodeApplication app)
        {
            // Picks the form for position id among all positions that share its key, so duplicate
            // keys map to successive cached forms of that kind. Example: keys [Sweep, Impedance,
            // Sweep] give id 2 the second Sweep form (index 1 within the Sweep list).
            string key = testFormInfo[id];
            var indexesForKeys = Enumerable.Range(0, testFormInfo.Count).Where(i => testFormInfo[i].Equals(key)).ToList();
            // FirstOrDefault yields 0 if id is not found among the indexes, but id always appears
            // there because key was read from testFormInfo[id].
            int idWithCurrentKey = Enumerable.Range(0, indexesForKeys.Count).Where(i => indexesForKeys[i].Equals(id)).ToList().FirstOrDefault();
            return GetTestForm(key, idWithCurrentKey, id, app);
        }

        /// <summary>
        /// clear the test form container
        /// </summary>
        public static void ClearList()
        {
            mTestForms.Clear();
        }

        /// <summary>
        /// gets the testform at the kenct id
        /// </summary>
        private static BaseTestForm GetTestForm(string key, int index, int testId, BodeApplication app)
        {
            // The cache is static and outlives a single load, so forms are reused across files
            // until ClearList is called.
            if (!mTestForms.ContainsKey(key))
            {
                mTestForms.Add(key, new List<BaseTestForm>());
            }
            // Only appends when the list is too short; if index skips ahead by more than one, the
            // index lookup below throws.
            if (mTestForms[key].Count <= index)
            {
                // CreateTestForm returns null for an unknown key, and the null is cached; the Test
                // access below then throws.
                mTestForms[key].Add(CreateTestForm(key, testId, app));
            }
            (mTestForms[key][index].Test as BaseTest).TestID = testId;
            return mTestForms[key][index];
        }

        /// <summary>
        /// creates a testform
        /// </summary>
        private static BaseTestForm CreateTestForm(string key, int testId, BodeApplication app)
        {
            switch (key)
            {
                case SingleFreqTest: return new formSingleFrequency(testId, app);
                case ImpedanceTest: return new formImpedance(testId, app);
                case SweepTest: return new formSweep(testId, app);
                case SweepTestExternalCoupler: return new formSweepExternalCoupler(testId, app);
                case SweepImpAdaptersTest: return new formSweepImpedanceAdapters(testId, app);
                default: return null;
            }
        }
    }

    /// <summary>
    /// Contains the parameters for the ImpedanceSwitchChanged event of IDevice. Indicates which impedance switch has been changed and which value it contains now.
    /// </summary>
    public class ImpedanceSwitchEventArgs
    {
        /// <summary>
        /// Specifies, which channel's impedance switch has been changed.
        /// </summary>
        private int mChn;
        /// <summary>
        /// Specifies the Impedance switch's value that has been changed.
        /// </summary>
        private ImpedanceSwitch mSwitch;

        /// <summary>
        /// constructor
        /// </summary>
        public ImpedanceSwitchEventArgs(int chn, ImpedanceSwitch impSwitch)
        {
            mSwitch = impSwitch;
            mChn = chn;
        }

        /// <summary>
        /// Getter/Setter for mChn property
        /// </summary>
        public int Channel
        {
            get
            {
                return mChn;
            }

            set
            {
                mChn = value;
            }
        }

        /// <summary>
        /// Getter/Setter for mSwitch property
        /// </summary>
        public ImpedanceSwitch ImpSwitch
        {
            get
            {
                return mSwitch;
            }

            set
            {
                mSwitch = value;
            }
        }
    }
    /// <summary>
    /// Contains the parameters for the CouplingSwitchChanged event of IDevice. Indicates which coupling switch has been changed and which value it contains now.
    /// </summary>
    public class CouplingSwitchEventArgs
    {
        /// <summary>
        /// Specifies, which channel's coupling switch has been changed.
        /// </summary>
        private int mChn;
        /// <summary>
        /// Specifies the  coupling switch's value that has been changed.
        /// </summary>
        private CouplingSwitch mSwitch;

        /// <summary>
        /// constructor
        /// </summary>
        public CouplingSwitchEventArgs(int chn, CouplingSwitch cpSwitch)
        {
            mSwitch = cpSwitch;
            mChn = chn;
        }

        /// <summary>
        /// getter/setter for Channel
        /// </summary>
        public int Channel
        {
            get
            {
                return mChn;
            }

            set
            {
                mChn = value;
            }
        }

        /// <summary>
        /// getter/setter for CouplingSwitch
        /// </summary>
        public CouplingSwitch CoulingSwitch
        {
            get
            {
                return mSwitch;
            }

            set
            {
                mSwitch = value;
            }
        }
    }

    /// <summary>
    /// Reference Implementation for objects used in ExternalProbeChanged event argument.
    /// </summary>
    public class ExtProbeEventArgs
    {
        /// <summary>
        /// Specifies, which channel's external probe has been changed.
        /// </summary>
        private int mChn;
        /// <summary>
        /// Specifies the  external probe's value that has been changed.
        /// </summary>
        private ExternalProbe mProbe;

        /// <summary>
        /// constructor
        /// </summary>
        public ExtProbeEventArgs(int chn, ExternalProbe probe)
        {
            mProbe = probe;
            mChn = chn;
        }

        /// <summary>
        /// getter/setter for Channel
        /// </summary>
        public int Channel
        {
            get
            {
                return mChn;
            }

            set
            {
                mChn = value;
            }
        }

        /// <summary>
        /// getter/setter for Probe
        /// </summary>
        public ExternalProbe Probe
        {
            get
            {
                return mProbe;
            }

            set
            {
                mProbe = value;
            }
        }
    }

    public static class BodeHelp
    {
        public static string HelpPath
        {
            get
            {
                // This builds the path of the help file from the application path stored in the
                // registry.
                string application = RegistryAccess.GetApplicationPath(BodeConstants.RegistryAppPathKey);
                // No registry entry (clean machine, Mono): the files lie beside the exe.
                if (string.IsNullOrEmpty(application)) application = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
                return application + "\\Documentation\\Bode_Analyzer_Suite_Help.chm";
            }
        }
    }
}
