/*
 * Feeds rate-file text to the loader's private loadCurrencies through a temp file and checks each
 * rate it builds: the currency code, CZK as the main currency, the rate, and the amount the rate
 * is quoted for. A line with no rate, or with a rate that is not a number, makes the read throw
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;
using Quaretix.InShop.ShopManager;
using Xunit;

namespace Tests.Shop
{
    public class CurrencyRateLoaderTests
    {
        // The ČNB daily rate file as the loader keeps it in App_Data (the date line, the table header, the rates).
        // Its file name comes from Page.MapPath, which needs a hosted request, so the file read is called directly.
        private static List<CurrencyRateInfo> Load(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The file is written as UTF-8 because the header line holds Czech letters.
            File.WriteAllText(file, text, Encoding.UTF8);
            // The loader only needs an infrastructure that has a shop manager, and the fake one
            // answers with defaults and uses no database.
            CNBCurrencyRateLoader loader = new CNBCurrencyRateLoader(new InShopModuleInfrastructure(null, null, null, null, null, new FakeShopManager().Manager));
            // The overload that takes a single string is chosen by its parameter types.
            MethodInfo read = typeof(CNBCurrencyRateLoader).GetMethod("loadCurrencies", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(string) }, null);
            try
            {
                return (List<CurrencyRateInfo>)read.Invoke(loader, new object[] { file });
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps the loader's exception, so the inner one is rethrown to let
                // Assert.Throws see the FormatException itself.
                throw e.InnerException;
            }
        }

        [Fact]
        public void RateFileGivesTheRateOfEachCurrencyInCzk()
        {
            // The date line and the table header give no rates, and neither does the blank line at
            // the end; the decimal comma reads "25,123" as 25.123, and JPY is quoted per 100.
            List<CurrencyRateInfo> rates = Load("19.03.2010 #55\nzemě|měna|množství|kód|kurz\nEMU|euro|1|EUR|25,123\nJaponsko|jen|100|JPY|20,875\n\n");
            Assert.Equal(2, rates.Count);
            Assert.Equal("EUR", rates[0].CurrencyCode);
            Assert.Equal("CZK", rates[0].MainCurrencyCode);
            Assert.Equal(25.123m, rates[0].RateToMainCurrency);
            Assert.Equal(1m, rates[0].ForAmount);
            Assert.Equal("JPY", rates[1].CurrencyCode);
            Assert.Equal(20.875m, rates[1].RateToMainCurrency);
            Assert.Equal(100m, rates[1].ForAmount);
        }

        [Theory]
        [InlineData("EMU|euro|1|EUR")]
        [InlineData("EMU|euro|1|EUR|n/a")]
        public void MalformedRateLineIsRejected(string line)
        {
            Assert.Throws<FormatException>(() => Load("19.03.2010 #55\nzemě|měna|množství|kód|kurz\n" + line + "\n"));
        }
    }
}
