/*
 * Exposes a document object to COM clients by forwarding to a wrapped BodeDoc. Its devices,
 * selected device and measurements come back as the AutomationObject wrappers of the document's
 * own model objects. Detach drops the wrapped document, after which the guarded properties throw.
 * It also holds private helpers that save the application state and check whether a file on disk
 * is an acceptable .boa XML file or .boax zip archive. The measuring-speed property maps a
 * two-value enum onto the calibration data's integration-method flag.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer.BodeLibrary;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using System.Xml;
using Velteto.BFC;
using System.Xml.Linq;
using System.Linq;
using Ionic.Zip;

namespace Velteto.BodeAnalyzer.Automation
{
    [ComVisible(true)]
    [Guid("68AA8BF3-C3BD-4711-9170-4BC6192EF688")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BodeDocument : AutoBase, IAutoDocument, IAutomationObject
    {
        #region private properties
        /// <summary>
        /// The wrapped document. It is null after Detach, and every guarded member checks it first.
        /// </summary>
        BodeDoc mDocument = null;

		/// <summary>
		/// Name of the root element a .boa file must start with; CheckIfValidBoaFile reads the
		/// version attributes from this element.
		/// </summary>
		private static string xmlBodeAnalyzerMeasurementSetup = "BodeAnalyzerMeasurementSetup";
		private static string xmlFileVersion = "FileVersion";
		private static string xmlSoftwarVersion = "SoftwareVersion";

        public BodeDocument(BodeDoc doc)
        {
			mDocument = doc;
		}

		#region public IBodeDoc properties

		public BodeDoc BodeDoc => mDocument;

		public IAutomatedObject AutomatedObject => mDocument;

		/// <summary>
		/// Cuts the link to the document so later guarded calls fail with the "not connected"
		/// exception instead of reaching a document that is no longer wanted.
		/// </summary>
		public void Detach()
        {
            mDocument = null;
			
		}
        
		public IAutoBodeDevice SelectedDevice
        {
            get
            {
                CheckExistance(mDocument);
                // Returns the selected device's COM wrapper cast to the automation interface, so
                // clients never receive the BodeDevice itself.
                return (IAutoBodeDevice)mDocument.SelectedDevice.AutomationObject;
            }
        }

        public IAutoBodeDevices Devices
        {
            get
            {
                CheckExistance(mDocument);
                return (IAutoBodeDevices)mDocument.ConnectedDevices.AutomationObject;
            }
        }

        public IAutoMeasurements Measurements
        {
            get
            {
                CheckExistance(mDocument);
                // The collection of test forms serves as the measurements collection; its
                // automation wrapper is what COM clients see.
                return (IAutoMeasurements)mDocument.TestForms.AutomationObject;
            }
        }

        /// <summary>
        /// Full speed is reported when the calibration data uses the integration method, and High
        /// otherwise. This property does not call CheckExistance before reading mDocument.
        /// </summary>
        public SpeedMode MeasuringSpeed
        {
            get
            {
                if (mDocument.CalibrationData.UseIntegrationMethod)
                {
                    return SpeedMode.Full;
                }
                else
                {
                    return SpeedMode.High;
                }
			}
			set
			{
                // Only Full turns the integration method on; High and any other enum value turn it
                // off.
                if (value == SpeedMode.Full)
                {
                    this.mDocument.CalibrationData.UseIntegrationMethod = true;
                }
                else
                {
                    this.mDocument.CalibrationData.UseIntegrationMethod = false;
                }
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Marked obsolete with error set to true, so any code that calls it fails to compile. It
		/// returns true only when the file was written.
		/// </summary>
		[Obsolete("If the AI users do NOT need the boa files we will permanetely remove it in one of our next releases", true)]
        private bool SaveBodeFile(string filePath)
        {
            string msg = "AutoBodeDoc: SaveBodeFile: Error while trying to save the file. ";
            bool saved = false;
            try
            {
                // Nothing is written while a test runs, and the method returns false.
                if(this.mDocument.BodeApp.TestRunning)
                {
                    return saved;
                }

                BaseTestForm testForm;
                bool oldSingleMeasurementFlag = false;
                // For every test form, each trace of a sweep or external-coupler sweep result has
                // its MeasurementRestarted flag cleared before serializing. SingleMeasurement is
                // switched off for that step and then restored to its earlier value.
                for (int i = 0; i < this.mDocument.TestForms.Count; i++)
                {
                    testForm = this.mDocument.TestForms[i];
                    oldSingleMeasurementFlag = testForm.Test.SingleMeasurement;
                    testForm.Test.SingleMeasurement = false;
					if (testForm.Test is Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest)
					{
						Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest sweepTest = (Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest)testForm.Test;
						Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults testRes = (Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults)sweepTest.Results;
						for (int j = 0; j < testRes.Trace.Length; j++)
						{
							testRes.Trace[j].MeasurementRestarted = false;
						}
					}
					else if(testForm.Test is Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler)
					{
						Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler sweepTest = (Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler.SweepTestExternalCoupler)testForm.Test;
						Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults testRes = (Velteto.BodeAnalyzer.Measurement.Sweep.BaseSweepTest.TestResults)sweepTest.Results;
						for (int j = 0; j < testRes.Trace.Length; j++)
						{
							testRes.Trace[j].MeasurementRestarted = false;
						}
					}
                    // Restores the value saved before the loop body, so the save leaves each
                    // test's SingleMeasurement setting as it found it.
                    testForm.Test.SingleMeasurement = oldSingleMeasurementFlag;
                }

                // The folder is everything before the last backslash, for example
                // "C:\data\run.boa" gives "C:\data". A path without a backslash makes Remove(-1)
                // throw, and the catch below turns that into false.
                string dir = filePath.Remove(filePath.LastIndexOf("\\"));
                if (Directory.Exists(dir))
                {
                    // The whole application state is serialized, not only this document.
                    this.mDocument.BodeApp.Serialize(filePath);
                    saved = true;
                }
                else
                {
                    msg += "The directory doesn´t exist.";
                }
            }
            catch(Exception ex)
            {
                // The message is built up here, but the method only returns the flag.
                msg += ex.Message;
                saved = false;
            }

            return saved;
        }

        [Obsolete("If the AI users do NOT need the boa files we will permanetely remove it in one of our next releases", true)]
        private bool IsValidBodeFile(string filePath)
        {
            string extension = "";
            bool isValidBodeFile = false;
            // A missing file, or an extension other than .boa or .boax, leaves the result false
            // without opening the file.
            if (FileExists(filePath, out extension))
            {
                if (IsBoaExtension(extension))
                {
                    isValidBodeFile = CheckIfValidBoaFile(filePath);
                }
                else if (IsBoaxExtension(extension))
                {
                    isValidBodeFile = CheckIfValidBoaxFile(filePath);
                }
            }
            return isValidBodeFile;
        }

        [Obsolete("If the AI users do NOT need the boa files we will permanetely remove it in one of our next releases", true)]
        private string BodeFileExtension => ".boax";

        /// <summary>
        /// Reports whether the file exists and hands back its extension with the leading dot, or an
        /// empty string when it does not exist.
        /// </summary>
        private bool FileExists(string filePath, out string extension)
        {
            extension = "";
            if (File.Exists(filePath))
            {
                extension = Path.GetExtension(filePath);
                return true;
            }
            return false;
        }

        private bool IsBoaExtension(string extension)
        {
            // Normalizes the input by removing every dot, adding one back in front and
            // lowercasing. So "BOA", ".Boa" and "..boa" all become ".boa" before the comparison.
            extension = extension.Replace(".", "");
            extension = "." + extension;
            extension = extension.ToLower();
            if (extension.Equals(".boa"))
                return true;
            else
                return false;
        }

        private bool IsBoaxExtension(string extension)
        {
            // Uses the same normalization as IsBoaExtension, so "BOAX" and ".boax" both match.
            extension = extension.Replace(".", "");
            extension = "." + extension;
            extension = extension.ToLower();
            if (extension.Equals(".boax"))
                return true;
            else
                return false;
        }

        private bool CheckIfValidBoaFile(string filePath)
        {
            // These defaults act as markers for attributes that are absent. The file is accepted
            // only if both attributes are found and carry usable values.
            string swVersion = "0.0.0.0";
            double fileVersion = 0.0;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;

            // Opens a reader on the path. IsStartElement first skips to the first content node,
            // which must be the expected root element.
            XmlReader reader = XmlReader.Create(filePath, settings);

            // XML file not starting with the root node: bad format
            if (!reader.IsStartElement(xmlBodeAnalyzerMeasurementSetup))
                return false;

            // Walks the root element's attributes by index and reads only SoftwareVersion and
            // FileVersion. A FileVersion that is not numeric makes ReadContentAsDouble throw out
            // of this method.
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                if (reader.Name.Equals(xmlSoftwarVersion))
                {
                    swVersion = reader.ReadContentAsString();
                }
                else if (reader.Name.Equals(xmlFileVersion))
                {
                    fileVersion = reader.ReadContentAsDouble();
                }
            }
            if (fileVersion < 1.0 || swVersion.Equals("0.0.0.0"))
                return false;

            return true;
        }

        /// <summary>
        /// Accepts a zip archive when an entry whose name contains the info file name holds a
        /// FileInformation element with the three required children. Any exception, such as an
        /// unreadable zip, malformed XML or a non-boolean flag, makes it return false.
        /// </summary>
        private bool CheckIfValidBoaxFile(string filpath)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(filpath))
                {
                    var entries = from e in zip.Entries
                                  where (e.FileName.Contains(Velteto.BFC.Constants.xmlInfoFileName))
                                  select e;

                    foreach (var entry in entries)
                    {
                        MemoryStream ms = new MemoryStream();
                        entry.Extract(ms);
                        // Extract leaves the stream position at the end, so it must be rewound
                        // before XDocument can read the XML from the start.
                        ms.Position = 0;

                        var xmlDocument = XDocument.Load(ms);

                        // Elements are matched by local name only, so namespace prefixes in the
                        // info file do not affect the search.
                        var fileInformation = from e in xmlDocument.Descendants()
                                              where (e.Name.LocalName == Velteto.BFC.Constants.xmlFileInformation)
                                              select e;

                        var nodes = new List<String>();
                        nodes.Add(Velteto.BFC.Constants.xmlAutomationInterface);
                        nodes.Add(Velteto.BFC.Constants.xmlFileVersion);
                        nodes.Add(Velteto.BFC.Constants.xmlSoftwarVersion);

                        // Collects every descendant of the FileInformation elements whose local
                        // name is one of the three required node names.
                        var fileInfoElems = from e in fileInformation.Descendants()
                                            where (nodes.Contains(e.Name.LocalName))
                                            select e;
                        int count = 0;
                        foreach (var elem in fileInfoElems)
                        {
                            // The automation-interface flag counts only when it parses as true.
                            // The two version elements count whenever they are present, whatever
                            // their value.
                            if (elem.Name == Velteto.BFC.Constants.xmlAutomationInterface)
                            {
                                bool automationInterface = Convert.ToBoolean(elem.Value);
                                if (automationInterface)
                                    count++;
                            }
                            else if (elem.Name == Velteto.BFC.Constants.xmlFileVersion)
                            {
                                string fileVersion = Convert.ToString(elem.Value);
                                count++;
                            }
                            else if (elem.Name == Velteto.BFC.Constants.xmlSoftwarVersion)
                            {
                                string softwareVersion = Convert.ToString(elem.Value);
                                count++;
                            }
                        }
                        // The count is a plain tally, so duplicated elements add to it as well. If
                        // this entry does not reach three, the next matching entry is checked, and
                        // false is returned after the last one.
                        if (count == 3)
                            return true;
                    }
                }
                return false;

            }//end of try
            catch (Exception)
            { 
                return false;
            }
        }

        /// <summary>
        /// COM-visible enum used by MeasuringSpeed. Full corresponds to the integration method and
        /// High to measuring without it.
        /// </summary>
        [ComVisible(true)]
        [Guid("B46B6A14-2911-44d1-9E98-CE636E356E3A")]
        public enum SpeedMode
        {
            High,
            Full
        }
    }//end of class BodeDocument
}//end of namespace
