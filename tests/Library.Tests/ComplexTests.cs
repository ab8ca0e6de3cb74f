/*
 * Unit tests for the helper's complex value types: dB magnitude, VSWR, unit handling, XML loading,
 * series and parallel component values at a given frequency, and the property-grid names read from
 * resources.
 */
using System;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;
using Xunit;

namespace Library.Tests
{
    public class ComplexTests
    {
        const double F = 1000;
        /// <summary>
        /// At 1 kHz Omega is about 6283.19 rad/s, so reactances built from it turn back into round
        /// component values.
        /// </summary>
        static readonly double Omega = 2 * Math.PI * F;

        [Fact]
        public void DbAndVswr()
        {
            // |3 + j4| = 5, which is about 13.98 dB.
            Assert.Equal(20 * Math.Log10(5), new ComplexDB(3, 4).AbsDB, 12);
            // A reflection of magnitude 0.5 gives (1 + 0.5) / (1 - 0.5) = 3, whatever its angle.
            // At magnitude 1 the divisor is zero, giving infinity.
            Assert.Equal(3, new ComplexDBTg(0.5, 0).VSWR, 12);
            Assert.Equal(3, new ComplexDBVswr(0, -0.5).VSWR, 12);
            Assert.True(double.IsPositiveInfinity(new ComplexDBTg(1, 0).VSWR));
            Assert.Equal("V", (new ComplexUI(1, 2, "V") + new ComplexUI(3, 4, "V")).Unit);
        }

        [Fact]
        public void LoadedUnitIsShown()
        {
            // Starts with unit S, so the check shows that the loaded V replaces it.
            ComplexUI loaded = new ComplexUI(0, 0, "S");
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader("<Complex Real=\"3\" Imag=\"4\" Unit=\"V\" />")))
            {
                reader.MoveToContent();
                loaded.LoadFromXML(reader);
            }
            PropertyDescriptor abs = TypeDescriptor.GetProperties(loaded)["Abs"];
            Assert.Equal("5.000 V", abs.Converter.ConvertToString(new TypeDescriptorContext(abs), abs.GetValue(loaded)));
        }

        [Fact]
        public void SeriesAndParallelValues()
        {
            // series: Z = R + jX
            var l = new ComplexDBTg(10, Omega * 0.01, 0, F);
            Assert.Equal(10, l.Rs, 12);
            Assert.Equal(0.01, l.Ls, 12);
            // Q = X / R = 62.83 / 10 ≈ 6.28.
            Assert.Equal(Omega * 0.01 / 10, l.Q, 12);
            // X = -1 / (Omega · 1 µF) ≈ -159.15 Ω, which reads back as 1 µF in series. Its Ls is
            // negative because the reactance is capacitive.
            var c = new ComplexDBTg(10, -1 / (Omega * 1e-6), 0, F);
            Assert.Equal(1e-6, c.Cs, 15);
            Assert.True(c.Ls < 0);
            // parallel: Y = G + jB
            var y = new ComplexDBTg(0.05, -1 / (Omega * 1.0), 0, F);
            // Read as admittance, Rp = 1 / 0.05 S = 20 Ω, and B = -1 / (Omega · 1 H) gives Lp = 1
            // H.
            Assert.Equal(20, y.Rp, 12);
            Assert.Equal(1.0, y.Lp, 12);
            Assert.Equal(1e-6, new ComplexDBTg(0.05, Omega * 1e-6, 0, F).Cp, 15);
            // unknown frequency
            Assert.True(double.IsNaN(new ComplexDBTg(10, 5).Ls));
            Assert.True(double.IsNaN(new ComplexDBTg(10, 5).Q));
        }

        [Fact]
        public void PropertyTableReadsHelperResources()
        {
            PropertyDescriptor abs = TypeDescriptor.GetProperties(new ComplexDB(3, 4))["Abs"];
            Assert.Equal("Magnitude", abs.DisplayName);
            Assert.Equal("Complex value", abs.Category);
        }
    }
}
