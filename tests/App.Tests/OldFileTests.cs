using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velteto.BodeAnalyzer;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeCommon.Zip;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Measurement.Impedance;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Xunit;
using Xunit.Abstractions;

// The classes run one after the other in the order of their names, so AppTests (with the test
// that measures first) runs before the classes that follow it here.
[assembly: TestCollectionOrderer("App.Tests.CollectionsByName", "App.Tests")]

namespace App.Tests
{
    public class CollectionsByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// A file of format 3.0 as older programs wrote it (one XML, zipped as .bodz), opened as
    /// MainFrame.OpenFile opens it: unpacked, then converted by Velteto.BFC and read by DeSerialize.
    /// </summary>
    public class OldFileTests
    {
        [Fact]
        public void OldFormatFileOpensThroughTheConverter()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Format30.bodz");
            string path = Path.Combine(Path.GetTempPath(), "App.Tests.old") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            Zip.Unpack(file, ref path, true);

            BodeApplication app = AppTests.NewProgramApplication();
            app.DeSerialize(ref path);

            Assert.Equal(".bodex", Path.GetExtension(path));
            Assert.Equal(BodeConstants.FileVers.FILE_5_0, app.BodeFileVersion);
            Assert.Equal(new[] { "SingleFreqTest", "ImpedanceTest", "SweepTest", "SweepTestExternalCoupler", "SweepImpAdaptersTest" },
                app.Document.TestForms.Cast<BaseTestForm>().Select(f => f.Test.GetType().Name));
            Assert.Equal(1, app.Document.SelectedTestIdx);

            Velteto.BodeAnalyzer.Measurement.ITest imp = app.Document.TestForms[1].Test;
            Assert.Equal(2000000.0, ((BaseSingleFreqTest.BaseSingleFreqTestSettings)imp.Settings).SourceFrequency);
            Assert.Equal(50.0, ((ImpedanceTest.TestResults)imp.Results).AutoResultForSelection.Real);
            Assert.Equal(3, ((BaseSweepTest.BaseSweepTestSettings)app.Document.TestForms[2].Test.Settings).FrequencyCount);
        }
    }
}
