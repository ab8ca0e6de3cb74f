/*
 * Converts Bode measurement files from older XML formats into the current layout. InternalConvert
 * asks a converter chain for the first converter that fits the file. If that converter is
 * Converter44To50 or Converter44To50BOA, it returns the file text unchanged; otherwise it returns
 * the output of that converter's run. One public Convert overload writes that text to a target
 * file. The other passes it to InternalConvert44To50, which splits the document into one folder
 * per test, writes info and toolstrip files, zips the temporary folder and returns the zip path.
 * Both entry points report failure by returning false or null instead of throwing, and two static
 * helpers map stored XML values back to an index and a file version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeCommon.Zip;


namespace Velteto.BFC
{
	public class BodeFileConverter
	{
		/// <summary>
		/// Chooses which results elements and data files InternalConvert44To50 writes for a test.
		/// Sweep is the default, and Single or Impedance is chosen only for non-sweep types.
		/// </summary>
		private enum ConverterTestType
		{
			Single,
			Impedance,
			Sweep
		}

		/// <summary>
		/// Converts a given file containing old format (Bode100 software 2.43.x or 3.00.x).
		/// </summary>
		/// <param name="fileName">File to be converted.</param>
		/// <param name="enableDebugOutput">
		///		Enables/Disbales support files, needed for troubleshooting the file converter.
		///		When this property is set <c>true</c>, the file is saved in the temp directory,
		///		with the name _ConvertetOutPutFile.xml
		///	</param>
		/// 
		/// <returns>
		/// Returns a StringBuilder object containing converted file, if the file is converted otherwise returns null.
		/// </returns>
		private static StringBuilder InternalConvert(string fileName, bool enableDebugOutput)
		{
			// The reader is only used so the converter manager can inspect the file, skipping
			// comments and whitespace; the using block releases it before the file is read again
			// below.
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			settings.CloseInput = true;

			StringBuilder src = null;
			ConverterManager _converterManager = new ConverterManager();
			Converter _converter = null;
			using (XmlReader source = XmlReader.Create(fileName, settings))
			{
				// A null result means no converter applies, so src stays null and callers treat
				// the file as not convertible.
				_converter = _converterManager.getFirstConverterInChain(source);
			}

			// check if file needs to be converted...
			if (_converter != null)
			{
				// this is needed because the file can always be edited by the user...
				StringBuilder input = new StringBuilder();
				// The whole file is reread as UTF-8 text line by line; AppendLine ends each line
				// with Environment.NewLine.
				foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
				{
					input.AppendLine(line);
				}
				// If the first converter is Converter44To50 or Converter44To50BOA, the text is
				// returned as read, without run, so no debug file is written for it either.
				if (_converter.GetType() == typeof(Converter44To50) || _converter.GetType() == typeof(Converter44To50BOA))
				{
					return input;
				}
				
				// run receives the debug flag too, and a null result stops the conversion.
				src = _converter.run(input, enableDebugOutput);
				if (src == null)
					return src;
				if (enableDebugOutput)
				{
					 // Parsing before saving means run output that is not well-formed XML throws
					 // here; the name is fixed, so each debug run overwrites the previous file.
					 String debugFile = Path.GetTempPath() + @"_ConvertetOutPutFile.xml";
					 XDocument document = XDocument.Parse(src.ToString());
					 document.Save(debugFile);
				}
			}

			return src;
		}

		/// <summary>
		/// Converts a given file containing new format (Bode100 software 4.0 or 3.1.1111).
		/// </summary>
		/// <param name="str">File to be converted in StringBuilder containing new format.</param>
		/// <returns>
		/// Returns a string containing path for converted ZIP file for the new Bode SW.
		/// </returns>
		private static string InternalConvert44To50(StringBuilder str)
		{
			// Missing elements or attributes read through .Value throw NullReferenceException,
			// which the calling Convert overload turns into a null result.
			XDocument file = XDocument.Parse(str.ToString());

			// A random folder under the temp path collects every output file; the trailing
			// separator lets later code build paths by plain concatenation.
			string dirName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar; //temp dir will be deleted at the end
			bool automatic = false;
			// Version
			string xmlFileVersion = file.Root.Attribute(Constants.xmlFileVersion).Value;
			// The output always declares this file version and the software version below,
			// whatever the input held, yet both attributes must still exist to be read.
			xmlFileVersion = "5.0";
			string xmlSoftwarVersion = file.Root.Attribute(Constants.xmlSoftwarVersion).Value;
			xmlSoftwarVersion = "2.42.000.0";
			// Time
			string date = file.Root.Element(Constants.xmlTimeStamp).Attribute(Constants.xmlDate).Value;
			string time = file.Root.Element(Constants.xmlTimeStamp).Attribute(Constants.xmlTime).Value;
			// The date and time attributes are merged into one text value separated by a space.
			XElement xmlTimeStamp = new XElement(Constants.xmlTimeStamp, date + " " + time);
			// Device
			XName xmlBodeDevice = Constants.xmlBodeDevice;
			XElement xmlBodeDevice1 = new XElement(xmlBodeDevice,
													new XElement(Constants.xmlType, file.Root.Element(Constants.xmlBodeDocument).Element(Constants.xmlBodeDevice).Attribute(Constants.xmlDevType).Value),
													new XElement(Constants.xmlSerialNumber, file.Root.Element(Constants.xmlBodeDocument).Element(Constants.xmlBodeDevice).Element(Constants.xmlSerialNumber).Value));
			// MenuStrip
			List<XElement> menuStrip = file.Root.Element(Constants.xmlBodeDocument).Element(Constants.xmlBodeMenuStrip).Element(Constants.xmlToolStrip).Descendants().ToList();

			List<XElement> testList = file.Root.Element(Constants.xmlBodeDocument).Elements(Constants.xmlBodeTest).ToList();
			List<XAttribute> attrList = file.Root.Element(Constants.xmlBodeDocument).Elements(Constants.xmlBodeTest).Attributes(Constants.xmlTestType).ToList();
			// SelectedTest
			XElement xmlSelectesTest = new XElement(Constants.xmlSelectedTest);
			
			// Test List
			XElement Tests = new XElement(Constants.xmlTests);
			// A negative index marks the document as automatic and matches no test, so
			// SelectedTest stays empty.
			int selectedTestIndex = int.Parse(file.Root.Element(Constants.xmlBodeDocument).Attribute(Constants.xmlSelectedTestIdx).Value);
			if (selectedTestIndex < 0)
			{
				automatic = true;
			}

			int numTest = 0;

			// Separate counters number the two name families. Sweeps take the sweep template and
			// all other tests take the single template, each from .1 upward. For types Single,
			// Sweep, Impedance in that order, the names end in .1, .1 and .2.
			int single = 1;
			int sweep = 1;

			// Descendants finds BodeTest elements nested at any depth below BodeDocument, and each
			// one counts toward the selected index.
			foreach (XElement test in file.Root.Element(Constants.xmlBodeDocument).Descendants(Constants.xmlBodeTest))
			{
				string _type = test.Attribute(Constants.xmlTestType).Value;
				// Only the last dot-separated segment becomes the Type element, while the full
				// type string stays on the copied BodeTest.
				string[] row_type = _type.Split('.');
				string last_type = row_type.Last();
			    XElement xmlTest = new XElement(Constants.xmlTest);
				XElement xmlType = new XElement(Constants.xmlType, last_type);
				XElement xmlFile = new XElement(Constants.xmlFile);

				ConverterTestType cConvTestType = ConverterTestType.Sweep;


				// Classification is by substring: a type containing the sweep constant is a sweep,
				// one containing the single template is Single, and anything else is Impedance.
				if (last_type.Contains(Constants.xmlSweep))
				{
					xmlFile.Value = Constants.xmlSweepFileTemplate + "." + sweep;
					sweep++;
				}
				else
				{
					xmlFile.Value = Constants.xmlSingleFileTemplate + "." + single;
					single++;

					if (last_type.Contains(Constants.xmlSingleFileTemplate))
						cConvTestType = ConverterTestType.Single;
					else
						cConvTestType = ConverterTestType.Impedance;
				}

				xmlTest.Add(xmlFile);
				xmlTest.Add(xmlType);
				Tests.Add(xmlTest);

				// numTest counts every test in document order, so the stored index picks the Nth
				// test whatever its kind.
				if (numTest == selectedTestIndex)
				{
					xmlSelectesTest.Value = xmlFile.Value;
				}
				numTest++;

				// LINQ to XML copies any added element that still belongs to the source document
				// and ignores null content, so absent optional sections are simply left out.
				XElement xmlBodeTest = new XElement(Constants.xmlBodeTest, new XAttribute(Constants.xmlTestType, _type));
				xmlBodeTest.Add(test.Element(Constants.xmlMeasurementType));
				xmlBodeTest.Add(test.Element(Constants.xmlSingleMeasurement));
				xmlBodeTest.Add(test.Element(Constants.xmlTestSettings));

				XElement xmlShapedLevels = test.Element(Constants.xmlShapedLevels);
				// RefLevel and every LevelCalculated attribute are stripped. If one is missing,
				// the null access throws, the catch skips the remaining removals and the element
				// is still copied.
				if (xmlShapedLevels != null && xmlShapedLevels.HasAttributes)
				{
					try
					{
						xmlShapedLevels.Attribute("RefLevel").Remove();
						foreach (XElement xmlNode in xmlShapedLevels.Elements())
						{
							xmlNode.Attribute("LevelCalculated").Remove();
						}
					}
					catch (Exception)
					{
					}
					xmlBodeTest.Add(xmlShapedLevels);
				}

				// Com. Settings
				XElement xmlTestDeviceSetup = new XElement(Constants.xmlTestDeviceSetup);
				// Only the first and last setup attributes are copied; when there is a single
				// attribute, both calls write the same one.
				xmlTestDeviceSetup.SetAttributeValue(test.Element(Constants.xmlTestDeviceSetup).FirstAttribute.Name, test.Element(Constants.xmlTestDeviceSetup).FirstAttribute.Value);
				xmlTestDeviceSetup.SetAttributeValue(test.Element(Constants.xmlTestDeviceSetup).LastAttribute.Name, test.Element(Constants.xmlTestDeviceSetup).LastAttribute.Value);

				XElement xmlCommonSettings = new XElement(Constants.xmlCommonSettings);
				// CommonSettings is rebuilt with just these four children in this order, and its
				// other source children are dropped.
				xmlCommonSettings.Add(test.Element(Constants.xmlTestDeviceSetup).Element(Constants.xmlCommonSettings).Element(Constants.xmlReceiverBandwidth));
				xmlCommonSettings.Add(test.Element(Constants.xmlTestDeviceSetup).Element(Constants.xmlCommonSettings).Element(Constants.xmlDUTDelay));
				xmlCommonSettings.Add(test.Element(Constants.xmlTestDeviceSetup).Element(Constants.xmlCommonSettings).Element(Constants.xmlSource1On));
				xmlCommonSettings.Add(test.Element(Constants.xmlTestDeviceSetup).Element(Constants.xmlCommonSettings).Element(Constants.xmlSource1State));

				xmlTestDeviceSetup.Add(xmlCommonSettings);
				xmlTestDeviceSetup.Add(test.Element(Constants.xmlTestDeviceSetup).Element(Constants.xmlGainSettings));
				xmlTestDeviceSetup.Add(test.Element(Constants.xmlTestDeviceSetup).Element(Constants.xmlImpSettings));

				xmlBodeTest.Add(xmlTestDeviceSetup);


				// save stuff
				string testDir = Path.Combine(dirName, xmlFile.Value) + Path.DirectorySeparatorChar;
				// Each test gets its own folder, named after its file value, plus a data subfolder
				// for the single, impedance, measurement and memory files.
				Directory.CreateDirectory(testDir);
				Directory.CreateDirectory(testDir + Constants.xmlDataFileTemplate);

				XDocument settings = new XDocument(xmlBodeTest);
				settings.Save(testDir + xmlFile.Value + "." + Constants.xmlSettingsFileTemplate + ".xml");

				// saving calibration...
				XElement xmlTestCalibration = test.Element(Constants.xmlTestCalibration);
				XDocument calibration = new XDocument(xmlTestCalibration);
				calibration.Save(testDir + xmlFile.Value + "." + Constants.xmlCalibrationFileTemplate + ".xml");

				// saving UI settings...
				XElement xmlUISettings = new XElement(Constants.xmlUISettings);
				xmlUISettings.Add(test.Element(Constants.xmlTestUISettings));
				xmlUISettings.Add(test.Element(Constants.xmlChartComments));
				xmlUISettings.Add(test.Element(Constants.xmlTestComments));
				XDocument uiSets = new XDocument(xmlUISettings);
				uiSets.Save(testDir + xmlFile.Value + "." + Constants.xmlUiFileTemplate + ".xml");


				// Which result elements are carried over depends on the test kind; Single keeps
				// none of the source result settings.
				XElement xmlTestResults = new XElement("TestResults");
				if (cConvTestType == ConverterTestType.Impedance)
				    xmlTestResults.Add(test.Element("TestResults").Element("AutoSelection"));
				if (cConvTestType == ConverterTestType.Sweep)
				{
				    xmlTestResults.Add(test.Element(Constants.xmlTestResults).Element(Constants.xmlDiagramStyle));
				    xmlTestResults.Add(test.Element(Constants.xmlTestResults).Element(Constants.xmlTraceCount));
				}

				if (cConvTestType == ConverterTestType.Single)
				{
					// Single and impedance tests hold one Complex value, so their data file gets
					// Count 1 and the results file points to it by a fixed name.
					xmlTestResults.Add(new XElement("MeasurementData", new XAttribute("File", "measurement.data.gain.xml")));
					XElement xmlMeasData = new XElement("Data");
					xmlMeasData.Add(new XAttribute("Name", "Name"));
					xmlMeasData.Add(new XAttribute("Count", 1));
					xmlMeasData.Add(test.Element("TestResults").Element("Complex"));
					XDocument data = new XDocument(xmlMeasData);
					data.Save(Path.Combine(testDir, Constants.xmlDataFileTemplate, "measurement.data.gain.xml"));
				}
				else if (cConvTestType == ConverterTestType.Impedance)
				{
					xmlTestResults.Add(new XElement("MeasurementData", new XAttribute("File", "measurement.data.imp.xml")));
					XElement xmlMeasData = new XElement("Data");
					xmlMeasData.Add(new XAttribute("Name", "Name"));
					xmlMeasData.Add(new XAttribute("Count", 1));
					xmlMeasData.Add(test.Element("TestResults").Element("Complex"));
					XDocument data = new XDocument(xmlMeasData);
					data.Save(Path.Combine(testDir, Constants.xmlDataFileTemplate, "measurement.data.imp.xml"));
				}
				else if (cConvTestType == ConverterTestType.Sweep)
				{
					// Sweep results always reference exactly two trace files by fixed name,
					// however many traces are written below.
					xmlTestResults.Add(new XElement("TraceData", new XAttribute("File", "trace.1.xml")));
					xmlTestResults.Add(new XElement("TraceData", new XAttribute("File", "trace.2.xml")));
					xmlTestResults.Add(test.Element(Constants.xmlTestResults).Element(Constants.xmlCursors));
				}

				XDocument results = new XDocument(xmlTestResults);
				results.Save(testDir + xmlFile.Value + ".results.xml");

				int traceCounter = 1;
				// Traces are numbered from 1 within each test. This loop edits trace elements
				// inside the parsed source document before saving a copy.
				foreach (XElement trace in test.Element(Constants.xmlTestResults).Descendants(Constants.xmlTrace))
				{
					// Both folders are created for every trace, which is harmless once they exist;
					// memory files are still written into the data folder.
					Directory.CreateDirectory(testDir + Constants.xmlTraceFileTemplate);
					Directory.CreateDirectory(testDir + Constants.xmlMemoryFileTemplate);
					List<XElement> _sweeps = trace.Descendants(Constants.xmlSweepData).ToList();
					List<XElement> _measurements = new List<XElement>();
					List<XElement> _memories = new List<XElement>();
					List<XElement> _sweepData = new List<XElement>();
					// The first two SweepData elements supply the types of the two rebuilt
					// SweepData entries, and ElementAt throws if there are fewer than two.
					_sweepData.Add(new XElement("SweepData", new XAttribute("Type", _sweeps.ElementAt(0).Attribute(Constants.xmlType).Value)));
					_sweepData.Add(new XElement("SweepData", new XAttribute("Type", _sweeps.ElementAt(1).Attribute(Constants.xmlType).Value)));

					// saving measurements...
					string measFile = Constants.xmlFileMeasGainAttrValue;
					// The first measurement uses the gain name format and each later one the
					// impedance format; both get the trace number as placeholder 0.
					foreach (XElement xmlSweep in trace.Descendants(Constants.xmlSweepData).Descendants(Constants.xmlMeasurementData))
					{
						XElement xmlMeasData = new XElement("Data");
						xmlMeasData.Add(new XAttribute("Name", "Name"));
						// Count records as text how many Complex points follow.
						xmlMeasData.Add(new XAttribute("Count", xmlSweep.Descendants("Complex").Count().ToString()));
						xmlMeasData.Add(xmlSweep.Descendants("Complex"));
						XDocument data = new XDocument(new XElement(xmlMeasData));
						string filename = String.Format(measFile, traceCounter);
						_measurements.Add(new XElement("MeasurementData", new XAttribute("File", filename)));
						data.Save(testDir + Constants.xmlDataFileTemplate + @"//" + filename);
						measFile = Constants.xmlFileMeasImpAttrValue;
					}

					// saving memories...
					int slot = 1;
					measFile = Constants.xmlFileMemGainAttrValue;
					// This template carries only the name and first attribute of the first
					// MemoryData element; each rebuilt SweepData gets a fresh copy of it.
					XElement tmpMemory = new XElement(trace.Descendants(Constants.xmlSweepData).Descendants(Constants.xmlMemoryData).First().Name.ToString(),
						new XAttribute(trace.Descendants(Constants.xmlSweepData).Descendants(Constants.xmlMemoryData).First().FirstAttribute)
						);
					// Every descendant whose name contains the memory slot constant is visited, in
					// document order across both sweeps.
					foreach (XElement xmlMemory in trace.Descendants(Constants.xmlSweepData).Descendants(Constants.xmlMemoryData).Descendants().Where(node => node.Name.ToString().Contains(Constants.xmlMemorySlot)))
					{
						// The slot number is taken from the digits in the element name; a name
						// without digits makes int.Parse throw.
						var xx = Regex.Replace(xmlMemory.Name.ToString(), @"\D", string.Empty);
						var xx1 = int.Parse(xx);
						// slot counts the elements seen so far. Once it exceeds the parsed number,
						// numbering has restarted, which switches to the impedance memory format
						// for all remaining slots. With three slots per sweep, the fourth element
						// parses as 1 while slot is 4.
						if (slot > xx1)
							measFile = Constants.xmlFileMemImpAttrValue;
						// A filled slot is saved with the trace number and slot number in its
						// name. An empty one becomes a MemorySlot without a File attribute, so
						// positions stay aligned.
						if (xmlMemory.HasElements)
						{
							XDocument data = new XDocument(new XElement(xmlMemory));
							string filename = String.Format(measFile, traceCounter, xx1);
							_memories.Add(new XElement("MemorySlot", new XAttribute("File", filename)));
							data.Save(testDir + Constants.xmlDataFileTemplate + @"//" + filename);
						}
						else
						{
							XElement _tmp = new XElement("MemorySlot");
							_memories.Add(_tmp);
						}
						slot++;
					}

					// The original SweepData and Comments are removed so the rebuilt SweepData
					// entries come first and Comments is re-added last; a trace without Comments
					// throws on Remove.
					trace.Descendants(Constants.xmlSweepData).Remove();
					var cm = trace.Element("Comments");
					trace.Element("Comments").Remove();
					// Sweep i gets measurement i and, when memories exist, its half of the slot
					// list. With six slots, the first sweep takes entries 0 to 2 and the second
					// takes 3 to 5. ElementAt throws if there are fewer than two measurements.
					for (int i = 0; i < 2; i++)
					{
						XElement mem = new XElement(tmpMemory);
						_sweepData.ElementAt(i).Add(_measurements.ElementAt(i));
						if (_memories.Count > i)
						{
							for (int m = 0; m < _memories.Count / 2; m++)
							{
								mem.Add(_memories.ElementAt(m + (_memories.Count / 2) * i));
							}
							_sweepData.ElementAt(i).Add(mem);
						}
						trace.Add(_sweepData.ElementAt(i));
					}
					trace.Add(cm);
					XDocument tracedata = new XDocument(trace);
					// Each trace file goes into the trace folder, named with the trace template
					// and the per-test trace number.
					tracedata.Save(testDir + Constants.xmlTraceFileTemplate + @"//" + Constants.xmlTraceFileTemplate + "." + traceCounter + ".xml");

					traceCounter++;
				}

			}

			// FileInformation ties the package together: the automation flag as XmlConvert text,
			// the versions, time stamp, device, selected test file and the list of test files with
			// their types.
			XDocument info = new XDocument(new XElement(Constants.xmlFileInformation,
									new XElement(Constants.xmlAutomationInterface, XmlConvert.ToString(automatic)),
									new XElement(Constants.xmlFileVersion, xmlFileVersion),
									new XElement(Constants.xmlSoftwarVersion, xmlSoftwarVersion),
									xmlTimeStamp,
									xmlBodeDevice1,
									xmlSelectesTest,
									Tests
								));
			// fileinfo
			info.Save(dirName + Constants.xmlInfoFileName);

			//create toolstrip
			XElement xmlBm = file.Root.Element(Constants.xmlBodeDocument).Element("BodeMenuStrip");
			// The menu strip is copied unchanged into its own file at the folder root.
			XDocument xmlBodeMenuStrip = new XDocument(xmlBm);
			xmlBodeMenuStrip.Save(dirName + @"toolstrip.xml");

			//create zip file
			string zipFile = Path.GetTempFileName();
			Zip.PackDir(dirName, zipFile);
			//delete temp dir
			Directory.Delete(dirName, true);
			return zipFile;
		}

		/// <summary>
		/// Maps a selected-test file value back to an index, returning -1 unless the value splits
		/// on dots into exactly two parts. Sweep names add one to the number and others subtract
		/// one, so single template .3 gives 2. A non-numeric number makes ToInt32 throw.
		/// </summary>
		public static int ConvertSelectedTestIdxFromXml(String xmlSelectedTest)
		{
			if (!String.IsNullOrEmpty(xmlSelectedTest))
			{
				String[] splited = xmlSelectedTest.Split(new String[] { "." }, StringSplitOptions.None);
				if (splited != null && splited.Length == 2)
				{
					int test = -1;
					if (splited[0].Contains(Constants.xmlSweepFileTemplate))
					{
						test = System.Convert.ToInt32(splited[1]) + 1;					
					}
					else
					{
						test = System.Convert.ToInt32(splited[1]) - 1;
					}
					return test;
				}
			}
			return -1;
		}

		/// <summary>
		/// Reads major and minor separated by a dot or comma, so "3,2" and "3.2" both give FILE_3_2
		/// and "4" is read as 4.0. More than two parts, a non-numeric part or an unknown pair
		/// throws XmlException.
		/// </summary>
		public static BodeConstants.FileVers ConvertFileVersionFromXml(String xmlFileVersion)
		{
			String[] splited = xmlFileVersion.Split(new Char[] { '.', ',' });
			if (splited == null || splited.Length > 2)
			{
				throw new XmlException("Wrong File Version Number: " + xmlFileVersion);
			}
			int[] versions = { 0, 0 };
			if (!int.TryParse(splited[0], out versions[0]))
			{
				throw new XmlException("Wrong File Version Number: " + xmlFileVersion);
			}
			if (splited.Length == 2)
			{
				if (!int.TryParse(splited[1], out versions[1]))
				{
					throw new XmlException("Wrong File Version Number: " + xmlFileVersion);
				}
			}
			else
			{
				versions[1] = 0;
			}
			if (versions[0] == 1 && versions[1] == 0)
			{
				return BodeConstants.FileVers.FILE_1_0;
			}
			if (versions[0] == 1 && versions[1] == 1)
			{
				return BodeConstants.FileVers.FILE_1_1;
			}

			if (versions[0] == 2 && versions[1] == 0)
			{
				return BodeConstants.FileVers.FILE_2_0;
			}
			if (versions[0] == 2 && versions[1] == 1)
			{
				return BodeConstants.FileVers.FILE_2_1;
			}
			if (versions[0] == 2 && versions[1] == 2)
			{
				return BodeConstants.FileVers.FILE_2_2;
			}
			if (versions[0] == 2 && versions[1] == 3)
			{
				return BodeConstants.FileVers.FILE_2_3;
			}

			if (versions[0] == 3 && versions[1] == 0)
			{
				return BodeConstants.FileVers.FILE_3_0;
			}
			if (versions[0] == 3 && versions[1] == 1)
			{
				return BodeConstants.FileVers.FILE_3_1;
			}
			if (versions[0] == 3 && versions[1] == 2)
			{
				return BodeConstants.FileVers.FILE_3_2;
			}
			if (versions[0] == 3 && versions[1] == 3)
			{
				return BodeConstants.FileVers.FILE_3_3;
			}
			if (versions[0] == 3 && versions[1] == 4)
			{
				return BodeConstants.FileVers.FILE_3_4;
			}

			// Version 4.0 maps to FILE_3_4, the same value as 3.4.
			if (versions[0] == 4 && versions[1] == 0)
			{
				return BodeConstants.FileVers.FILE_3_4;
			}
			if (versions[0] == 4 && versions[1] == 1)
			{
				return BodeConstants.FileVers.FILE_4_1;
			}
			if (versions[0] == 4 && versions[1] == 2)
			{
				return BodeConstants.FileVers.FILE_4_2;
			}
			if (versions[0] == 4 && versions[1] == 3)
			{
				return BodeConstants.FileVers.FILE_4_3;
			}
			if (versions[0] == 4 && versions[1] == 4)
			{
				return BodeConstants.FileVers.FILE_4_4;
			}
			if (versions[0] == 5 && versions[1] == 0)
			{
				return BodeConstants.FileVers.FILE_5_0;
			}

			// The message comes from a resource and includes the rejected text.
			throw new XmlException(String.Format(global::BodeFileConverter.Properties.Resources.FileNumberToNewException, xmlFileVersion.ToString()));
		}
	
		/// <summary>
		/// Converts a given file containing old format (Bode100 software 2.43.x or 3.00.x).
		/// </summary>
		/// <param name="fileToConvert">File to be converted.</param>
		/// <param name="convertedFileName">
		///		Name of file containing new Bode format (Bode100 software 4.0 or 3.1.1111).
		///		This file can be opened on new Bode SW.
		///	</param>
		/// <param name="enableDebugOutput">
		///		Enables/Disbales support files, needed for troubleshooting the file converter.
		///		When this property is set <c>true</c>, the file is saved in the temp directory,
		///		with the name _ConvertetOutPutFile.xml
		///	</param>
		/// <returns>
		/// Returns <c>true</c> if convertion succeded, otherwise <c>false</c>.
		/// </returns>
		public static bool Convert(string fileToConvert, string convertedFileName, bool enableDebugOutput)
		{
			// Any exception from converting or writing is reported through Trace and turned into
			// false.
			try
			{
				// A null result means no converter applies or the converter returned nothing, and
				// nothing is written then.
				StringBuilder _file = InternalConvert(fileToConvert, enableDebugOutput);
				if (_file == null)
					return false;

				// The text is written as UTF-8, replacing any existing target file.
				System.IO.File.WriteAllText(convertedFileName, _file.ToString(), Encoding.UTF8);
			}
			catch (Exception e)
			{
				Trace.WriteLine("Exception: " + e.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Converts a given file containing old format (Bode100 software 2.43.x or 3.00.x).
		/// </summary>
		/// <param name="fileToConvert">File to be converted, containing old format.</param>
		/// <param name="enableDebugOutput">
		///		Enables/Disbales support files, needed for troubleshooting the file converter.
		///		When this property is set <c>true</c>, the file is saved in the temp directory,
		///		with the name _ConvertetOutPutFile.xml
		///	</param>
		/// <returns>
		/// Returns string containing path for converted ZIP file for the new Bode SW.
		/// </returns>
		public static string Convert(string fileToConvert, bool enableDebugOutput)
		{
			try
			{
				StringBuilder tmp = InternalConvert(fileToConvert, enableDebugOutput);
				if (tmp == null)
					return null;

				// The text from InternalConvert, raw or converted, is split into folders and
				// zipped; the returned path is a temp file left for the caller.
				return InternalConvert44To50(tmp);
			}
			catch (Exception)
			{
				// Every exception is swallowed here, so null covers both a file that is not
				// convertible and a failed conversion.
				return null;
			}
		}
	}
}
