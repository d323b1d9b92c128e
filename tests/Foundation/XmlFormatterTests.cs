/*
 * Checks that XmlFormatter writes and reads values in invariant form even when the thread culture
 * uses a decimal comma, and puts the culture back afterwards.
 */
using System;
using System.Globalization;
using System.Threading;
using Quaretix.InShop.Misc.Xml;
using Xunit;

namespace Tests.Foundation
{
    public class XmlFormatterTests
    {
        [Fact]
        public void ValuesRoundTripWhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Czech formatting would write 1234.5 with a comma, so a culture-dependent formatter
            // would fail the first assertion.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                Assert.Equal("1234.5", XmlFormatter.Format(1234.5m));
                Assert.Equal("true", XmlFormatter.Format(true));
                // DBNull formats as an empty string, and an empty string parses back to null for a
                // nullable type.
                Assert.Equal(string.Empty, XmlFormatter.Format(DBNull.Value));
                Assert.Equal(1234.5, XmlFormatter.Parse(XmlFormatter.Format(1234.5), typeof(double)));
                // Parsing of bool and enum values ignores case.
                Assert.Equal(true, XmlFormatter.Parse("True", typeof(bool)));
                Assert.Null(XmlFormatter.Parse("", typeof(int?)));
                Assert.Equal(DayOfWeek.Friday, XmlFormatter.Parse("friday", typeof(DayOfWeek)));
                Assert.Equal(7L, XmlFormatter.Parse("7", typeof(long)));
            }
            finally
            {
                // Restoring the culture keeps later tests on this thread unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
