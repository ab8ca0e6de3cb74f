/*
 * Checks the UI type converters under the invariant culture. Numbers are formatted with SI
 * prefixes and units, prefixed text is read back into numbers, and enum converters map between
 * enum values and display names.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Velteto.BodeAnalyzer.UI.Converter;
using Xunit;

namespace Library.Tests
{
    /// <summary>
    /// Enum with non-consecutive values, used to test name mapping by position.
    /// </summary>
    public enum TestBandwidth { Hz1 = 1, Hz3 = 3, kHz1 = 1000 }

    public class ConverterTests
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Helpers that convert with a null context and the invariant culture, in each direction.
        /// </summary>
        static string Out(TypeConverter c, double v) { return (string)c.ConvertTo(null, Inv, v, typeof(string)); }
        static double In(TypeConverter c, string s) { return (double)c.ConvertFrom(null, Inv, s); }

        [Fact]
        public void PrefixesOut()
        {
            // Frequency is shown with one decimal after the prefix: 1234.5 becomes 1.2 kHz.
            Assert.Equal("1.2 kHz", Out(new FrequencyConverter(), 1234.5));
            Assert.Equal("4.7 µA", Out(new CurrentConverter(), 0.0000047));
            // rounded through the format first, so 999.96 moves on to the next prefix
            Assert.Equal("1.0 kV", Out(new VoltageConverter(), 999.96));
            // no prefixes on dB
            Assert.Equal("1234.50 dB", Out(new dBConverter(), 1234.5));
            // constructor of the chart's cursor table
            Assert.Equal("1.200 mΩ", Out(new SpecialDoubleConverter("0.000 ", "Ω", useMilliUnits: true, convertToMilliUnit: true), 0.0012));
            // Without milli units the "0.000" format cuts 0.0012 down to 0.001 Ω.
            Assert.Equal("0.001 Ω", Out(new SpecialDoubleConverter("0.000 ", "Ω", false), 0.0012));
        }

        [Fact]
        public void PrefixesIn()
        {
            // Input is read with or without a space before the prefix, and "u" is accepted like
            // "µ".
            Assert.Equal(0.01, In(new VoltageConverter(), "10mV"), 12);
            Assert.Equal(-44e-6, In(new VoltageConverter(), "-44 µV"), 12);
            Assert.Equal(2e-6, In(new VoltageConverter(), "2 uV"), 12);
            // "1,3G Hz" gives 1.3e9 even under the invariant culture, and a space between the
            // prefix and the unit is accepted.
            Assert.Equal(1.3e9, In(new FrequencyConverter(), "1,3G Hz"), 3);
            Assert.Equal(5e6, In(new FrequencyConverter(), "5 MHz"), 3);
            // seconds shown as time text read back
            Assert.Equal(3725, In(new TimeConverter(), "1 Std 02 Min 5 s"), 12);
        }

        [Fact]
        public void EnumDisplayNamesBothWays()
        {
            // NameList entries pair with the enum members in declaration order: Hz1, Hz3, kHz1.
            var c = new SpecialEnumConverter(typeof(TestBandwidth), null);
            c.NameList = new[] { "1 Hz", "3 Hz", "1 kHz" };
            Assert.Equal(new object[] { "1 Hz", "3 Hz", "1 kHz" }, c.GetStandardValues(null).Cast<object>().ToArray());
            Assert.Equal("3 Hz", c.ConvertToString(TestBandwidth.Hz3));
            Assert.Equal(TestBandwidth.kHz1, c.ConvertFrom("1 kHz"));
            // a standard value (already a name) stays as it is
            Assert.Equal("1 kHz", c.ConvertToString("1 kHz"));
            // enum identifiers are still read
            Assert.Equal(TestBandwidth.Hz1, c.ConvertFrom("Hz1"));
            // without names the identifiers are shown
            Assert.Equal("Disabled", new ToggleActionConverter().ConvertToString(ToggleMode.Disabled));
            // Built without a name list, the converter shows the enum identifier.
            Assert.Equal("Hz3", new SpecialEnumConverter(typeof(TestBandwidth)).ConvertToString(TestBandwidth.Hz3));
        }
    }
}
