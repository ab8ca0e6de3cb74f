/*
 * Builds an old-format, single-XML measurement file as a string, runs it through the file
 * converter, and checks the zip archive that comes back. OldFile fills the Test template twice,
 * once with an impedance test and once with a sweep test whose trace holds two Sweep blocks, so
 * one input carries every part the checks read. The first test unpacks the archive to a temporary
 * folder and reads info.xml, the sweep's UI file and a converted memory file. The second test
 * writes the same content with a .boa extension and a selected index of -1, and expects info.xml
 * to flag the automation interface. The third test checks that a newer file version is refused.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Ionic.Zip;
using Bfc = Velteto.BFC.BodeFileConverter;
using Velteto.BodeAnalyzer.BodeCommon;
using Xunit;

namespace Parts.Tests
{
    /// <summary>Velteto.BFC: an old single-XML file through the XSLT chain and the 4.4-to-5.0 split.</summary>
    public class ConverterTests
    {
        // A format 3.0 file with the parts InternalConvert44To50 reads: an impedance test and a sweep
        // with one trace (two sweeps, one memory slot each); the second test is the selected one.
        const string Test = @"<BodeTest TestType='{0}'><MeasurementType>Gain</MeasurementType><TestSettings/>
  <TestDeviceSetup HasGainSettings='true' HasImpSettings='true'><CommonSettings><ReceiverBandwidth>100Hz</ReceiverBandwidth>
  <DUTDelay>0</DUTDelay><Source1On>true</Source1On><Source1State>On</Source1State></CommonSettings><GainSettings/><ImpSettings/></TestDeviceSetup>
  <TestCalibration/><TestUISettings><DiagSettings><DiagScaling Format='Magnitude' Mode='Gain' YScale='Log' XStart='10' XEnd='1E6' YStart='-40' YEnd='0' Min='-40' Max='0' Unit='dB'/></DiagSettings></TestUISettings>
  <ChartComments/><TestComments/><TestResults>{1}</TestResults></BodeTest>";
        /// <summary>
        /// {0} becomes the sweep Type attribute; each block carries two measured points and one
        /// memory slot.
        /// </summary>
        const string Sweep = @"<SweepData Type='{0}'><MeasurementData><Complex Real='1' Imag='0'/><Complex Real='0.5' Imag='0.5'/></MeasurementData>
  <MemoryData Count='1'><MemorySlot1><Complex Real='1' Imag='1'/></MemorySlot1></MemoryData></SweepData>";

        static string OldFile()
        {
            // The Gain sweep and the Impedance sweep share one trace, so the converter sees two
            // sweeps in a single trace.
            string sweepResults = "<DiagramStyle>1</DiagramStyle><TraceCount>1</TraceCount><Cursors/><Trace>"
                + string.Format(Sweep, "Gain") + string.Format(Sweep, "Impedance") + "<Comments/></Trace>";
            // The second test changes the literal text SelectedTestIdx='1' with Replace, so this
            // attribute must keep exactly this spelling and quoting.
            return "<BodeAnalyzerMeasurementSetup FileVersion='3.0' SoftwareVersion='3.00'><UTCTimeStamp Date='2010-05-04' Time='10:00:00'/>"
                + "<BodeDocument SelectedTestIdx='1'><BodeDevice DevType='Bode100'><SerialNumber>DE1234</SerialNumber></BodeDevice>"
                + "<BodeMenuStrip><ToolStrips><MainFunctionsStrip Visible='true'/></ToolStrips></BodeMenuStrip>"
                + string.Format(Test, "Velteto.BodeAnalyzer.Measurement.Impedance.ImpedanceTest", "<AutoSelection>true</AutoSelection><Complex Real='50' Imag='0'/>")
                + string.Format(Test, "Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest", sweepResults)
                + "</BodeDocument></BodeAnalyzerMeasurementSetup>";
        }

        [Fact]
        public void OldFileIsConvertedToTheCurrentFormat()
        {
            // A random folder name keeps separate runs from writing to the same path.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "old.bode");
            File.WriteAllText(file, OldFile());

            // Convert returns the path of the zip it wrote, and the test expects a non-null path
            // when conversion succeeds.
            string zip = Bfc.Convert(file, false);
            Assert.NotNull(zip);
            using (ZipFile archive = ZipFile.Read(zip))
                archive.ExtractAll(Path.Combine(dir, "out"));
            File.Delete(zip);

            XElement info = XDocument.Load(Path.Combine(dir, "out", "info.xml")).Root;
            Assert.Equal(BodeConstants.FileVers.FILE_5_0, Bfc.ConvertFileVersionFromXml(info.Element("FileVersion").Value));
            // The tests keep their order from the old file: the impedance test becomes single.1
            // and the sweep becomes sweep.1.
            Assert.Equal(new[] { "single.1:ImpedanceTest", "sweep.1:SweepTest" },
                info.Element("Tests").Elements("Test").Select(t => t.Element("File").Value + ":" + t.Element("Type").Value));
            // The selected test (index 1 in the old file) is the sweep; BodeDoc reads it back as 2.
            Assert.Equal(2, Bfc.ConvertSelectedTestIdxFromXml(info.Element("SelectedTest").Value));

            // Step 4.2 to 4.3 gave the sweep a Tg scaling, with log limits because its diagram is log.
            XElement tg = XDocument.Load(Path.Combine(dir, "out", "sweep.1", "sweep.1.ui.xml")).Descendants("DiagScaling").Single(d => (string)d.Attribute("Format") == "Tg");
            // Min is compared as attribute text, so it must match the exact written form and not
            // just the numeric value.
            Assert.Equal("1E-11", (string)tg.Attribute("Min"));
            // The memory slot of the Impedance sweep must come out as its own data file under the
            // sweep's data folder.
            Assert.True(File.Exists(Path.Combine(dir, "out", "sweep.1", "data", "memory.1.data.imp.1.xml")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AutomationFileTakesItsOwnChain()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".boa");
            // Besides the extension, only the selected index differs from the first test's input.
            File.WriteAllText(file, OldFile().Replace("SelectedTestIdx='1'", "SelectedTestIdx='-1'"));
            string zip = Bfc.Convert(file, false);
            // The input file is deleted before the assertions, so a failed check does not leave it
            // behind.
            File.Delete(file);
            Assert.NotNull(zip);
            using (ZipFile archive = ZipFile.Read(zip))
            using (MemoryStream ms = new MemoryStream())
            {
                archive["info.xml"].Extract(ms);
                // Extract leaves the stream at its end, so it has to be rewound before XDocument
                // can read it.
                ms.Position = 0;
                Assert.Equal("true", XDocument.Load(ms).Root.Element("AutomationInterface").Value);
            }
            File.Delete(zip);
        }

        [Fact]
        public void NewerFileVersionIsRefused()
        {
            // A version above the newest known format must throw an XmlException, and its message
            // must include the version text.
            XmlException e = Assert.Throws<XmlException>(() => Bfc.ConvertFileVersionFromXml("6.0"));
            Assert.Contains("6.0", e.Message);
        }
    }
}
