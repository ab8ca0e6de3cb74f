/*
 * Keeps a test's XML documents in memory as named streams, which are read from and written back to
 * zip archives through Ionic.Zip. InitializeReader extracts every entry of an archive into the
 * reader dictionary and checks the info entry against the AI flag. GetXmlReader then builds an
 * entry name from a Type member, a trace number or a data file name, combined with the current
 * Test or TestString, and returns an XmlReader over the stream for that entry. Writers use the
 * same naming but go into a separate writer dictionary, which CreateXmlWriterFromList can fill
 * from the reader entries and which MemoryToFile or MemoryToStream pack into an archive. All state
 * lives in one lazily created shared instance, so Test or TestString must be set before
 * test-specific names can be built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Constants = Velteto.BFC.Constants;

using Ionic.Zip;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Velteto.BodeAnalyzer.BodeCommon.Properties;

namespace Velteto.BodeAnalyzer.Serialization
{   
    //========================================================================================================================
    public class SerializationManager
    {
        /// <summary>
        /// Chooses which state Reset clears. Reader and Writer each clear one side, and any other
        /// value falls into the default branch and clears both.
        /// </summary>
        public enum SMReset
        {
            All = 0,
            Reader = 1,
            Writer = 2
        }

        //========================================================================================================================
        public enum Type
        {
            /// <summary>
            /// Member names become parts of entry names through Enum.GetName: results gives
            /// "&lt;folder&gt;/&lt;folder&gt;.results.xml", and info and toolstrip give root
            /// entries. The lowercase info and toolstrip names are also matched by substring in the
            /// lookups, so renaming a member changes which archive entries are read or written.
            /// </summary>
            results,
            calibration,
            ui,
            settings,
            info,
            toolstrip
        }

        #region Private Fields
        /// <summary>
        /// Current test. When set, it decides the test folder for every Type-based name and data
        /// file name, and it takes precedence over TestString in GetFileName(Type).
        /// </summary>
        private Measurement.ITest mTest;
        private string mfilePath;
        /// <summary>
        /// Entries of the opened archive, keyed by their name inside the zip, each held as a
        /// rewound MemoryStream. Readers are created directly over these streams, so all readers of
        /// one entry share its position.
        /// </summary>
        private Dictionary<string, MemoryStream> mReaderDict;
        /// <summary>
        /// Streams that MemoryToFile and MemoryToStream pack into an archive, keyed by entry name.
        /// It stays null after construction until a writer is requested, CreateXmlWriterFromList
        /// runs, or Reset clears the writer side.
        /// </summary>
        private Dictionary<string, MemoryStream> mWriterDict;
        private XmlWriterSettings mWriterSettings;
        private XmlReaderSettings mReaderSettings;
        /// <summary>
        /// Set by InitializeReader. When true, GetTestFolderName(ITest) numbers folders by first
        /// use through GetAITestToFileNumber instead of using the fixed per-test numbers.
        /// </summary>
        private bool mAIFile;
        /// <summary>
        /// Maps "template.testID" to the folder number handed out for it, so a test keeps the same
        /// number for as long as the opened file is in use.
        /// </summary>
        private Dictionary<string, int> mAIFileNameDict;
        /// <summary>
        /// Next folder numbers for single and sweep tests in AI files. They count independently and
        /// both restart at 1 on every InitializeReader call.
        /// </summary>
        private int mSingleAICounter;
        private int mSweepAICounter;
        //========================================================================================================================
        private static SerializationManager instance;
        #endregion

        #region Public Properties
        //========================================================================================================================
        public XmlWriterSettings XmlWriterSettings
        {
            get
            {
                // Built once on first access and then reused for every writer: indented UTF-8
                // output that includes an XML declaration.
                if (mWriterSettings == null)
                {
                    string indentCharString = "  ";
                    mWriterSettings = new XmlWriterSettings();
                    mWriterSettings.Indent = true;
                    mWriterSettings.IndentChars = indentCharString;
                    mWriterSettings.CloseOutput = true;
                    mWriterSettings.CheckCharacters = true;
                    mWriterSettings.ConformanceLevel = ConformanceLevel.Document;
                    mWriterSettings.Encoding = Encoding.UTF8;
                    mWriterSettings.NewLineHandling = NewLineHandling.Replace;
                    mWriterSettings.NewLineOnAttributes = false;
                    mWriterSettings.OmitXmlDeclaration = false;
                    testString = string.Empty;
                }

                return mWriterSettings;
            }
        }

        //========================================================================================================================
        public XmlReaderSettings XmlReaderSettings
        {
            get
            {
                if (mReaderSettings == null)
                {
                    // Comments and whitespace-only nodes are skipped, so readers see only content
                    // nodes. CloseInput keeps its default, so disposing a reader leaves the
                    // dictionary stream open for later reads.
                    mReaderSettings = new XmlReaderSettings();
                    mReaderSettings.IgnoreComments = true;
                    mReaderSettings.IgnoreWhitespace = true;
                }

                return mReaderSettings;
            }
        }

        //========================================================================================================================
        public static SerializationManager Instance
        {
            get
            {
                // Created on first access. The constructor is private, so every caller shares the
                // same dictionaries, Test and TestString.
                if (instance == null)
                    instance = new SerializationManager();

                return instance;
            }
        }
        #endregion

        #region Public Methods
        //========================================================================================================================
        private string testString = string.Empty;
        private SerializationManager()
        {
            // Only the reader dictionary is created here. The writer dictionary starts as null,
            // and every writer path checks for that.
            mReaderDict = new Dictionary<string, MemoryStream>();
            mTest = null;
            mfilePath = string.Empty;
            testString = string.Empty;
        }

        //========================================================================================================================
        public void InitializeReader(string filePath, bool aiFile = false)
        {
            mfilePath = filePath;
            mAIFile = aiFile;
            // The archive is loaded first because SelectedTestIdxFromInfo reads the info entry
            // from the freshly filled reader dictionary. If the check below throws, that
            // dictionary already holds the new file's entries.
            CreateReaderList();
            //if tests not created but AI file -> throw exception
            if (mAIFile != (SelectedTestIdxFromInfo < 0))
            {
                // An AI file must give no selected test (an index below 0), and a normal file must
                // give one. So aiFile true with index 2 throws, and aiFile false with index -1 (no
                // info entry) throws as well.
                throw new Exception("AI file missmatch during initialize serialization reader");
            }
            // AI numbering restarts for each opened file, so the first sweep test and the first
            // single test each get folder number 1.
            mAIFileNameDict = new Dictionary<string, int>();
            mSingleAICounter = 1;
            mSweepAICounter = 1;
        }
        //========================================================================================================================
        public Velteto.BodeAnalyzer.Measurement.ITest Test
        {
            get { return mTest; }
            set { mTest = value; }
        }
        //========================================================================================================================
        public string TestString
        {
            // GetFileName(Type) uses this as the test name when Test is null, and
            // GetXmlReaderFromList accepts a non-empty value as test context. The value has to be
            // a name that GetTestFolderName(string) knows.
            get { return testString; }
            set { testString = value; }
        }
        //========================================================================================================================
        public void Reset(SMReset reset)
        {
            // Writer keeps Test and the file path, so a save can follow a load, while Reader drops
            // them. mAIFile and the AI numbering are left untouched here; only InitializeReader
            // resets them.
            switch (reset)
            {
                case SMReset.Writer:
                    mWriterDict = new Dictionary<string, MemoryStream>();
                    testString = string.Empty;
                    break;
                case SMReset.Reader:
                    mReaderDict = new Dictionary<string, MemoryStream>();
                    mTest = null;
                    mfilePath = string.Empty;
                    testString = string.Empty;
                    break;
                default:
                    mReaderDict = new Dictionary<string, MemoryStream>();
                    mWriterDict = new Dictionary<string, MemoryStream>();
                    mTest = null;
                    mfilePath = string.Empty;
                    testString = string.Empty;
                    break;
            }
        }
        #endregion

        #region Private Methods
        //========================================================================================================================
        private int GetTestIDToFileNumber(Velteto.BodeAnalyzer.Measurement.ITest test)
        {
            // Fixed folder numbers per known test. Single and sweep tests are numbered separately
            // because their folder names use different templates, which is why 1 and 2 each appear
            // twice. An unknown test ID or a null test gives -1, and that number still ends up in
            // the folder name as "<template>.-1".
            if (test != null)
            {
                switch(test.TestID)
                {
                    case (int)Velteto.BodeAnalyzer.Measurement.TestID.SingleComplexTransmissionTest:
                        return 1;
                    case (int)Velteto.BodeAnalyzer.Measurement.TestID.SingleImpedanceTest:
                        return 2;
                    case (int)Velteto.BodeAnalyzer.Measurement.TestID.SweepTransmissionTestInternalCoupler:
                        return 1;
                    case (int)Velteto.BodeAnalyzer.Measurement.TestID.SweepTransmissionTestExternalCoupler:
                        return 2;
                    case (int)Velteto.BodeAnalyzer.Measurement.TestID.SweepImpedanceTestAdapter:
                        return 3;
                    default:
                        return -1;
                }
            }
            return -1;
        }
        //========================================================================================================================
        private int GetAITestToFileNumber(string testType, int testID)
        {
            // The key joins template name and test ID, so a sweep test with ID 4 becomes "<sweep
            // template>.4". Which counter is used depends on whether the template name contains
            // "sweep" or "single".
            string testkey = testType + "." + testID.ToString();
            if (mAIFileNameDict.ContainsKey(testkey))
                return mAIFileNameDict[testkey];
            if (testType.Contains("sweep"))
            {
                // The post-increment returns the current counter value and then advances it. The
                // first new sweep key gets 1 and the next distinct one gets 2, while a repeated
                // key returns its stored number through the lookup above.
                mAIFileNameDict.Add(testkey, mSweepAICounter++);
                return mAIFileNameDict[testkey];
            }
            if (testType.Contains("single"))
            {
                mAIFileNameDict.Add(testkey, mSingleAICounter++);
                return mAIFileNameDict[testkey];
            }
            // A template name that contains neither word gets -1, and that result is not stored.
            return -1;
        }
        //========================================================================================================================
        private int GetTestIDToFileNumber(string test)
        {
            // Uses the same numbering as the ITest overload, keyed by the test type names stored
            // in the info entry; any other name gives -1.
            switch (test)
            {
                case "SingleFreqTest":
                    return 1;
                case "ImpedanceTest":
                    return 2;
                case "SweepTest":
                    return 1;
                case "SweepTestExternalCoupler":
                    return 2;
                case "SweepImpAdaptersTest":
                    return 3;
                default:
                    return -1;
            }
        }
        //========================================================================================================================
        private int GetTestNameToSelectedIdx(string test)
        {
            // Maps an info test type name to its TestIndex position, which
            // GetTestFolderName(string) then uses to index TestsFromInfo.
            switch (test)
            {
                case "SingleFreqTest":
                    return (int)Velteto.BodeAnalyzer.Measurement.TestIndex.SingleComplexTransmissionTest;
                case "ImpedanceTest":
                    return (int)Velteto.BodeAnalyzer.Measurement.TestIndex.SingleImpedanceTest;
                case "SweepTest":
                    return (int)Velteto.BodeAnalyzer.Measurement.TestIndex.SweepTransmissionTestInternalCoupler;
                case "SweepTestExternalCoupler":
                    return (int)Velteto.BodeAnalyzer.Measurement.TestIndex.SweepTransmissionTestExternalCoupler;
                case "SweepImpAdaptersTest":
                    return (int)Velteto.BodeAnalyzer.Measurement.TestIndex.SweepImpedanceTestAdapter;
                default:
                    return -1;
            }
        }
        //========================================================================================================================
        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        public string GetTestFolderName(Velteto.BodeAnalyzer.Measurement.ITest test)
        {
            // Builds the folder name as "<template>.<number>". The template comes from
            // GetTestFileName, and the number is either fixed per test ID or, for AI files,
            // assigned by first use. A null test gives an empty string.
            if (test != null)
            {
                if (mAIFile)
                {
                    string fileName = GetTestFileName(test);
                    return string.Format("{0}.{1}", fileName, GetAITestToFileNumber(fileName, test.TestID));
                }
                return string.Format("{0}.{1}", GetTestFileName(test), GetTestIDToFileNumber(test));
            }

            return string.Empty;
        }

        public string GetTestFolderName(string test)
        {   //must be one of the known tests for this method to return a valid result!
            // The name is first mapped to a TestIndex. The info entry's test list at that index
            // then supplies the type string that decides both template and number. TestsFromInfo
            // must be non-null and hold more entries than that index, otherwise this throws.
            int testID = GetTestNameToSelectedIdx(test);
            if (testID != -1)
                return string.Format("{0}.{1}", GetTestFileName(TestsFromInfo[testID]), GetTestIDToFileNumber(TestsFromInfo[testID]));

            return string.Empty;
        }

        //========================================================================================================================
        /// <summary>
        /// Gets the file name of the test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        private string GetTestFileName(Velteto.BodeAnalyzer.Measurement.ITest test)
        {
            if (test != null)
            {
                // The runtime type's full name is split on dots, and only its last part, the class
                // name, is lowercased and checked for the sweep template. Any other class name
                // falls back to the single template.
                string[] splitted = test.GetType().ToString().Split(new string[] { "." }, StringSplitOptions.None);
                //convert stringarray to lowercase
                splitted = splitted.Select(s => s.ToLowerInvariant()).ToArray();
                if (splitted[splitted.Length - 1].Contains(Constants.xmlSweepFileTemplate))
                    return Constants.xmlSweepFileTemplate;
                else
                    return Constants.xmlSingleFileTemplate;
            }
			
			return string.Empty;
        }

        //========================================================================================================================
        /// <summary>
        /// Gets the file name of the test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        private string GetTestFileName(string test)
        {
            // Only the input is lowercased; the template is compared as it stands.
            if (test.ToLower().Contains(Constants.xmlSweepFileTemplate))
                return Constants.xmlSweepFileTemplate;
            else
                return Constants.xmlSingleFileTemplate;
        }
        //========================================================================================================================
        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns></returns>
        public string GetTestName(Velteto.BodeAnalyzer.Measurement.ITest test)
        {
            if (test != null)
            {
                // Returns the text after the last dot of the runtime type name, which is the class
                // name without its namespace.
                string[] splitted = test.GetType().ToString().Split(new string[] { "." }, StringSplitOptions.None);
                return splitted[splitted.Length - 1];
            }
			
			return string.Empty;
        }
        //========================================================================================================================
        public XmlReader GetXmlReader(Type key)
        {
            // info and toolstrip resolve to root entries, and every other member resolves to the
            // current test's folder. The reader returned is already positioned on its first
            // element.
            string fileName = GetFileName(key);
            return GetXmlReaderFromList(fileName, true);
        }
        //========================================================================================================================
        public XmlReader GetXmlReader(Type key, int traceNumber)
        {
            // Uses the per-trace name built by GetFileName(Type, int), which puts the archive path
            // in front.
            string fileName = GetFileName(key, traceNumber);
            return GetXmlReaderFromList(fileName, true);
        }
        //========================================================================================================================
        public XmlReader GetXmlReader(string fileName)
        {
            // GetFileName(string) places the name in the trace or data subfolder of the current
            // test folder.
            string fullName = GetFileName(fileName);
            return GetXmlReaderFromList(fullName, true);
        }
        //========================================================================================================================
        public XmlReader GetXmlReader(string folder, string fileName)
        {
            // No separator is inserted, so folder must already end with one: "a/" plus "b.xml"
            // gives "a/b.xml".
            string fullName = folder + fileName;
            return GetXmlReaderFromList(fullName, true);
        }
        //========================================================================================================================
        public void SetXmlReader(string fileName, MemoryStream stream)
        {
            // Replaces the stream of an entry that is already loaded. Names that were not read
            // from the archive are ignored.
            SetXmlReaderToList(fileName, stream);
        }
        //========================================================================================================================
        public XmlWriter GetXmlWriter(Type key)
        {
            // Uses the same naming as GetXmlReader(Type), so a document read under a Type member
            // is written back under the same entry name.
            string fileName = GetFileName(key);
            return GetXmlWriterFromList(fileName);
        }
        //========================================================================================================================
        public XmlWriter GetXmlWriter(Type key, int traceNumber)
        {
            string fileName = GetFileName(key, traceNumber);
            return GetXmlWriterFromList(fileName);
        }
        //========================================================================================================================
        public XmlWriter GetXmlWriter(string fileName)
        {
            string fullName = GetFileName(fileName);
            return GetXmlWriterFromList(fullName);
        }

        public List<TraceStyleHandler> DefaultStyleHandlers
        {
            get
            {
                if (mReaderDict != null)
                {
                    TraceStyleHandler[] retVal = new TraceStyleHandler[2];
                    // Only entries inside a trace folder are considered, sorted by test folder
                    // number through TestIDComparer. For example, "x.2/trace/..." comes before
                    // "x.10/trace/...".
                    var list = mReaderDict.Keys.Where(e => e.ToLower().Contains("/trace/")).OrderBy(o => o, new TestIDComparer()).ToList();

                    foreach (var item in list)
                    {
                        // The trace number is the part just before the extension.
                        // "x.1/trace/t.2.xml" splits on dots into x, 1/trace/t, 2 and xml, so
                        // test[Length-2] is "2" and the slot index becomes 1. Entries whose part
                        // does not parse are skipped.
                        string[] test = item.Split(new string[] { "." }, StringSplitOptions.None);//remove .xml from name

                        int traceNr = 0;
                        if (int.TryParse(test[test.Length - 2], out traceNr))
                        {
                            traceNr -= 1; //make it 0 based
                            // Rewinds the shared entry stream, because earlier reads may have left
                            // it at the end.
                            mReaderDict[item].Position = 0;

                            using (XmlReader reader = XmlReader.Create(mReaderDict[item], XmlReaderSettings))
                            {
                                XDocument mDoc = XDocument.Load(reader);

                                var traces = mDoc.Descendants(Constants.xmlTrace).Select(e => e);

                                // Takes the first style handler found under any trace element of
                                // the document and deserializes it with the handler's own
                                // serializer.
                                var handlers = traces.Descendants(Constants.xmlTraceStyleHandler).Select(h => h);
                                TraceStyleHandler handler = TraceStyleHandler.TraceStyleSerializer.Deserialize(handlers.First().CreateReader()) as TraceStyleHandler;

                                // Trims the list to MaximumMemorySlots by repeatedly removing the
                                // item at index max-1. With a maximum of 4 and six styles a to f,
                                // d and then e are removed, leaving a, b, c, f.
                                while (handler.MemoryStyles.Count > PublicSettings.Default.MaximumMemorySlots)
                                {
                                    handler.MemoryStyles.RemoveAt(PublicSettings.Default.MaximumMemorySlots - 1);
                                }

                                // The first entry in sorted order takes the slot, so the
                                // lowest-numbered test folder supplies the default for each trace.
                                // The loop ends as soon as both slots are filled.
                                if (retVal[traceNr] == null)
                                {
                                    retVal[traceNr] = handler;
                                }

                                if (retVal[0] != null && retVal[1] != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Slots with no matching entry stay null in the two-element list. Null is
                    // returned only when there is no reader dictionary.
                    return retVal.ToList();
                }
                return null;
            }
        }

        //========================================================================================================================
        public void MemoryToFile(string fullFileName)
        {
            try
            {
                // Nothing is written if the target directory cannot be created. CreateFolder
                // swallows that error, so the caller gets no exception either.
                if (CreateFolder(fullFileName))
                {
                    using (ZipFile zip = new ZipFile())
                    {
                        if (mWriterDict != null)
                        {
                            // Each writer entry is rewound and added under its dictionary key, so
                            // the keys become the paths inside the archive. If there is no writer
                            // dictionary, the archive is still saved, with no entries.
                            foreach (KeyValuePair<string, MemoryStream> kvp in mWriterDict)
                            {
                                kvp.Value.Position = 0;
                                string entryFileName = kvp.Key;
                                zip.AddEntry(entryFileName, kvp.Value);
                            }
                        }
                        zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                        zip.Save(fullFileName);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        //========================================================================================================================
        public void MemoryToStream(Stream stream, Ionic.Zlib.CompressionLevel compression = Ionic.Zlib.CompressionLevel.BestSpeed)
        {
            try
            {
                // Packs the entries the same way as MemoryToFile, but into a stream the caller
                // supplies, with BestSpeed as the default level. No folder is created.
                using (ZipFile zip = new ZipFile())
                {
                    if (mWriterDict != null)
                    {
                        foreach (KeyValuePair<string, MemoryStream> kvp in mWriterDict)
                        {
                            kvp.Value.Position = 0;
                            string entryFileName = kvp.Key;
                            zip.AddEntry(entryFileName, kvp.Value);
                        }
                    }
                    zip.CompressionLevel = compression;
                    zip.Save(stream);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        //========================================================================================================================
        public List<string> TestsFromInfo
        {
            get
            {
                try
                {
                    // Collects the Type child of every test element under the tests element of the
                    // info entry, in document order. GetTestFolderName(string) indexes this list
                    // by TestIndex, so it depends on that order.
                    List<string> tests = new List<string>();
                    string infoFName = GetFileName(Type.info);
                    if (mReaderDict.ContainsKey(infoFName))
                    {
                        mReaderDict[infoFName].Position = 0;
                        XDocument doc = XDocument.Load(mReaderDict[infoFName]);
                        tests = doc.Descendants(Constants.xmlTests).Elements().Where(e => e.Name.LocalName == Constants.xmlTest).Select(p => p.XPathSelectElement("Type").Value).ToList();
                    }
                    
                    // Returns an empty list when no info entry is loaded. Failures return null
                    // from the catch below, for example a test element without a Type child, whose
                    // missing Value throws.
                    return tests;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        //========================================================================================================================
        public int SelectedTestIdxFromInfo
        {
            get
            {
                // Returns -1 when no info entry is loaded; otherwise BodeFileConverter converts
                // the text of the selected test element. There is no catch here, so a missing
                // element or bad XML throws out of InitializeReader.
                int retVal = -1;
                string infoFName = GetFileName(Type.info);
                if (mReaderDict.ContainsKey(infoFName))
                {
                    mReaderDict[infoFName].Position = 0;
                    XDocument doc = XDocument.Load(mReaderDict[infoFName]);
                    retVal = Velteto.BFC.BodeFileConverter.ConvertSelectedTestIdxFromXml(doc.Root.Element(Constants.xmlSelectedTest).Value.ToString());
                }
                return retVal;
            }
        }
        //========================================================================================================================
        private int IDFromName(XElement el)
        {
            try
            {
                // Parses the text after the last dot, so "a.b.3" gives 3. Text without a dot is
                // parsed whole, and any parse failure gives Int32.MaxValue, which compares greater
                // than every valid ID.
                string[] space = el.Value.Split(new string[] { "." }, StringSplitOptions.None);
                if (space != null && space.Length > 0)
                    return Int32.Parse(space[space.Length - 1]);
                return Int32.MaxValue;
            }
            catch
            {
                return Int32.MaxValue;
            }
        }
        //========================================================================================================================
        private void CreateReaderList()
        {
            // Previous entries are dropped first. Each non-directory entry is then extracted
            // completely into its own rewound MemoryStream, keyed by its name inside the zip. The
            // archive is therefore closed again when this returns, and later reads need no file
            // access.
            using (ZipFile zipFile = ZipFile.Read(mfilePath))
            {
                if (mReaderDict != null)
                {
                    mReaderDict.Clear();
                }
                else
                {
                    mReaderDict = new Dictionary<string, MemoryStream>();
                }
                foreach (var file in zipFile)
                {
                    if (!file.IsDirectory)
                    {
                        MemoryStream mS = new MemoryStream();
                        file.Extract(mS);
                        mS.Position = 0;
                        mReaderDict.Add(file.FileName, mS);
                    }
                }
            }
        }
        //========================================================================================================================
        private string GetFileName(Type type)
        {
            // info and toolstrip live at the archive root as "info.xml" and "toolstrip.xml". Every
            // other member goes into the test folder: folder "t.2" with results gives
            // "t.2/t.2.results.xml". The folder comes from Test when it is set, else from
            // TestString.
            if (type == Type.info || type == Type.toolstrip)
            {
                string name = Enum.GetName(type.GetType(), type);
                return string.Format("{0}.xml", name);
            }
            else
            {
                string name = Enum.GetName(type.GetType(), type);
                string testFolder = (mTest != null? GetTestFolderName(mTest) : GetTestFolderName(TestString));
                
                string folder = string.Format("{0}",testFolder);
                return string.Format("{0}/{1}.{2}.xml", folder, testFolder, name);
            }
        }
        //========================================================================================================================
        private string GetFileName(Type type, int trNumber)
        {
            // Produces "<FilePath><folder>\<folder>.<type>.<n>.xml", so ui with trace 3 ends in
            // "<folder>.ui.3.xml". FilePath is the archive path given to InitializeReader.
            string fileName = Enum.GetName(type.GetType(), type) + "." + trNumber.ToString();
            string folder = GetTestFolderName(mTest);
            string fullFolder = string.Format("{0}{1}", FilePath, folder);
            return string.Format("{0}\\{1}.{2}.xml", fullFolder, folder, fileName);
        }
        //========================================================================================================================
        private string GetFileName(string dataFileName)
        {
            // Names that contain the trace template, in either case, go to "<folder>/<trace
            // template>/", and all others go to "<folder>/<data template>/". The folder always
            // comes from Test; TestString is not used here.
            string folder = GetTestFolderName(mTest);
            
            string fullFolder = string.Format("{0}",folder);
            string subFolder = Constants.xmlDataFileTemplate;
            if (dataFileName.ToLower().Contains(Constants.xmlTraceFileTemplate.ToLower()))
                subFolder = Constants.xmlTraceFileTemplate;
            return string.Format("{0}/{1}/{2}", fullFolder, subFolder, dataFileName);
        }
        //========================================================================================================================
        private XmlReader GetXmlReaderFromList(string fileName, bool moveToFirstElement = true)
        {
            try
            {
                // A lookup needs a test context, except for names that contain "info" or
                // "toolstrip" (the lowercase enum names), because those entries sit outside the
                // test folders.
                string info = Enum.GetName(Serialization.SerializationManager.Type.info.GetType(), Serialization.SerializationManager.Type.info).ToLower();
                string toolstrip = Enum.GetName(Serialization.SerializationManager.Type.toolstrip.GetType(), Serialization.SerializationManager.Type.toolstrip).ToLower();
                if (mTest != null || TestString != string.Empty || fileName.ToLower().Contains(info) || fileName.ToLower().Contains(toolstrip))
                {
                    XmlReader reader = null;
                    long size = 0;
                    // A missing entry leaves reader null, so null is returned. Entries shorter
                    // than 10 bytes are treated as empty and also return null.
                    if (mReaderDict.ContainsKey(fileName))
                    {
                        mReaderDict[fileName].Position = 0;
                        size = mReaderDict[fileName].Length;
                        reader = XmlReader.Create(mReaderDict[fileName], XmlReaderSettings);
                        if (size < 10) return null;
                    }

                    // Moves past the XML declaration and any leading nodes, so the caller starts
                    // on the root element's start tag. If the document has no element, the reader
                    // is returned at its end.
                    if (moveToFirstElement && reader != null)
                    {
                        while (reader.Read())
                        {
                            if (reader.IsStartElement() && reader.NodeType != XmlNodeType.XmlDeclaration)
                            {
                                break;
                            }
                        }
                    }
                    return reader;
                }
                return null;
            }
            catch (Exception)
            {
                // Any failure while creating or advancing the reader, such as malformed XML, is
                // reported as null instead of being thrown.
                return null;
            }
        }
        private void SetXmlReaderToList(string fileName, MemoryStream stream)
        {
            // Keys must match exactly, including case and the kind of separator.
            if(mReaderDict.ContainsKey(fileName))
                mReaderDict[fileName] = stream;
        }
        

        //========================================================================================================================
        private string GetFolderPath(string fullFileName)
        {
            return Path.GetDirectoryName(fullFileName);
        }
        //========================================================================================================================
        private bool CreateFolder(string fullFileName)
        {
            // True when the directory already exists or has just been created. Any exception, such
            // as an invalid path or missing permission, yields false.
            bool retVal = false;
            try
            {
                string folderPath = GetFolderPath(fullFileName);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                retVal = true;
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }
        //========================================================================================================================
        public bool CreateXmlWriterFromList()
        {
            // Returns false only when there is no reader dictionary. Otherwise the writer side is
            // rebuilt with one entry per reader entry, so a loaded file can be saved back with
            // only the entries rewritten afterwards changed.
            if (mReaderDict == null)
                return false;

            if (mWriterDict == null)
            {
                mWriterDict = new Dictionary<string, MemoryStream>();
            }
            else
            {
                mWriterDict.Clear();
            }

            foreach (KeyValuePair<string, MemoryStream> kvp in mReaderDict)
            {
                // The new streams wrap the reader streams' own byte arrays, up to their current
                // length, rather than copying them. GetXmlWriterFromList puts a fresh stream in
                // place before writing, which keeps rewritten entries separate from the loaded
                // data.
                mWriterDict.Add(kvp.Key, new MemoryStream(kvp.Value.GetBuffer(), 0, (int)kvp.Value.Length));
            }

            return true;
        }
        //========================================================================================================================
        private XmlWriter GetXmlWriterFromList(string fileName)
        {
            try
            {
                string info = Enum.GetName(Serialization.SerializationManager.Type.info.GetType(), Serialization.SerializationManager.Type.info).ToLower();
                string toolstrip = Enum.GetName(Serialization.SerializationManager.Type.toolstrip.GetType(), Serialization.SerializationManager.Type.toolstrip).ToLower();
                // Writers need Test to be set, except for names that contain "info" or
                // "toolstrip". Otherwise null is returned.
                if (mTest != null || fileName.ToLower().Contains(info) || fileName.ToLower().Contains(toolstrip))
                {
                    if (mWriterDict == null)
                    {
                        mWriterDict = new Dictionary<string, MemoryStream>();
                    }
                    // Earlier content under this name is discarded. The entry always gets a new
                    // empty stream, so each writer starts its document from scratch.
                    if (!mWriterDict.ContainsKey(fileName))
                    {
                        mWriterDict.Add(fileName, new MemoryStream());
                    }
                    else
                    {
                        mWriterDict[fileName] = new MemoryStream();
                    }
                    return XmlWriter.Create(mWriterDict[fileName], XmlWriterSettings);
                }
                return null;
            }
            catch (Exception)
            {
                // A failure while creating the writer is reported as null.
                return null;
            }
        }
        #endregion

        #region Private Class
        //========================================================================================================================
        private class TestIDComparer : IComparer<string>
        {
            /// <summary>
            /// Sign multiplier for every result: 1 sorts ascending and -1 reverses each comparison.
            /// </summary>
            private int order = 1;

            public TestIDComparer(bool ascending)
            {
                if (!ascending)
                {
                    order = -1;
                }
            }

            public TestIDComparer()
                : this(true)
            {
            }

            public int Compare(string x, string y)
            {
                // Splitting on slashes and dots makes part 1 the number after the first dot, which
                // is the test folder number in "x.2/trace/t.1.xml". When both sides parse, keys
                // compare numerically, so 2 comes before 10. Equal numbers give 0, and OrderBy is
                // stable, so ties keep dictionary order.
                string[] xArr = x.Split(new string[] { "/", "\\", "." }, StringSplitOptions.None);
                string[] yArr = y.Split(new string[] { "/", "\\", "." }, StringSplitOptions.None);

                if (xArr != null && xArr.Length > 1 && yArr != null && yArr.Length > 1)
                {
                    int xInt = 0;
                    int yInt = 0;
                    if (int.TryParse(xArr[1], out xInt) && int.TryParse(yArr[1], out yInt))
                    {
                        return xInt.CompareTo(yInt) * order;
                    }
                    else
                    {
                        // If either part is missing or not numeric, the whole strings are compared
                        // with string.Compare, which is culture-sensitive and case-sensitive.
                        return string.Compare(x, y, false) * order;
                    }
                }
                else
                {
                    return string.Compare(x, y, false) * order;
                }
            }
        }

        #endregion

        private string FilePath
        {
            get
            {
                // Archive path set by InitializeReader and cleared by Reset. It serves as the
                // prefix of per-trace names.
                return mfilePath;
            }
        }
    }
}
