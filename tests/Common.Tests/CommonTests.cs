/*
 * Checks small library utilities that need no form. They cover FIFO order and eviction, the
 * version text and config paths, a zip pack/unpack round trip in a temporary folder, and
 * XmlSerializer round trips of colours in LineStyleSettings. They also cover path shortening and
 * the AccessForbidden property check.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.BodeCommon.Attributes;
using Velteto.BodeAnalyzer.BodeCommon.FIFO;
using Velteto.BodeAnalyzer.BodeCommon.TraceMemory;
using Xunit;

namespace Common.Tests
{
    public class CommonTests
    {
        [Fact]
        public void FifoKeepsOrderAndDropsOldestWhenFull()
        {
            // Capacity 3: adding 1..5 evicts 1 and 2, so 3, 4, 5 remain in insertion order.
            var fifo = new FifoBuffer<int>(3);
            for (int i = 1; i <= 5; i++)
                fifo.Add(i);
            Assert.Equal(new[] { 3, 4, 5 }, fifo.ToArray());
            fifo.Clear();
            Assert.Empty(fifo);
        }

        [Fact]
        public void VersionTextPadsMinorAndPathsEndWithSeparator()
        {
            // The test host may have no entry assembly, so the check falls back to the assembly
            // that holds BodeVersion.
            Version v = (Assembly.GetEntryAssembly() ?? typeof(BodeVersion).Assembly).GetName().Version;
            // The minor version is padded to two digits, and "a" is added only when the minor is 1
            // and the build is above 99. Version 4.1.120 gives "4.01a", while 4.2.5 gives "4.02".
            string expected = string.Format("{0}.{1:D2}", v.Major, v.Minor) + (v.Minor == 1 && v.Build > 99 ? "a" : "");
            Assert.Equal(expected, BodeVersion.AssemblyVersionEXESimple());
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), BodeVersion.ConfigPath());
            Assert.StartsWith(BodeVersion.ConfigPathCommon(), BodeVersion.InternalCalibrationFileLocation("12345"));
        }

        [Fact]
        public void ZipRoundTripGivesBackTheFile()
        {
            // A fresh GUID folder keeps parallel or repeated runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            File.WriteAllText(Path.Combine(dir, "in", "a.bode"), "<x/>");
            string zip = Path.Combine(dir, "a.bodz");
            Velteto.BodeAnalyzer.BodeCommon.Zip.Zip.PackDir(Path.Combine(dir, "in"), zip);
            string outPath = Path.Combine(dir, "out");
            // outPath is passed by reference and comes back as the path of the unpacked file,
            // which must be a.bode with the original text.
            Velteto.BodeAnalyzer.BodeCommon.Zip.Zip.Unpack(zip, ref outPath, true);
            Assert.Equal("a.bode", Path.GetFileName(outPath));
            Assert.Equal("<x/>", File.ReadAllText(outPath));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ColorSurvivesXmlSerializerAsNamedAndArgb()
        {
            var serializer = new XmlSerializer(typeof(LineStyleSettings));
            // Both a named colour and an ARGB colour with alpha 128 are tried. They are compared
            // through ToArgb because Color equality also compares whether a colour is named.
            foreach (Color color in new[] { Color.Red, Color.FromArgb(128, 1, 2, 3) })
            {
                var writer = new StringWriter();
                serializer.Serialize(writer, new LineStyleSettings { Color = color, Weight = 2 });
                var back = (LineStyleSettings)serializer.Deserialize(new StringReader(writer.ToString()));
                Assert.Equal(color.ToArgb(), back.Color.ToArgb());
            }
        }

        [Fact]
        public void TruncatePathShortensAPathWrittenWithSlashes()
        {
            // The 38-character path has to fit into 35: middle folders give way to "..." while the
            // root folders and the last folder with the file name remain.
            Assert.Equal("/home/user/.../rc/first.bodex", "/home/user/measurements/rc/first.bodex".TruncatePath(35));
            Assert.Equal(@"C:\a\...\file.txt", @"C:\a\bb\ccc\file.txt".TruncatePath(18));
        }

        /// <summary>
        /// Value carries AccessForbidden for Guarded itself and Free has no attribute; Other
        /// derives from Guarded to check that the attribute applies only to the type it names.
        /// </summary>
        public class Guarded
        {
            [AccessForbidden(typeof(Guarded))]
            public int Value { get; set; }
            public int Free { get; set; }
        }

        public class Other : Guarded { }

        [Fact]
        public void AccessForbiddenBlocksOnlyTheNamedType()
        {
            MethodBase getter = typeof(Guarded).GetProperty("Value").GetGetMethod();
            // Assert.Throws needs exactly the type Exception, not a subclass.
            Assert.Throws<Exception>(() => new Guarded().IsPropertyAccessible(getter));
            // With false as the extra argument, the blocked setter gives back false instead of
            // throwing.
            Assert.False(new Guarded().IsPropertyAccessible(typeof(Guarded).GetProperty("Value").GetSetMethod(), false));
            // The same getter is allowed on Other because the attribute names Guarded only.
            Assert.True(new Other().IsPropertyAccessible(getter));
            Assert.True(new Guarded().IsPropertyAccessible(typeof(Guarded).GetProperty("Free").GetGetMethod()));
        }
    }
}
