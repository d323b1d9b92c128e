/*
 * Checks the XML and JSON that compact objects from CompactLayer produce. The same product is used
 * in both tests: a name with quotes and a control character, an int stock and a nested price list.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using Quaretix.InShop.BusinessLayer.Compact;
using Xunit;

namespace Tests.BusinessLayer
{
    public class CompactObjectTests
    {
        private static ISObjectBaseCompactObject Product()
        {
            BaseCompactObject price = CompactLayer.CreateBaseCompactObject();
            price.Attributes.Add(new ObjectAttribute { Name = "Value", Value = 1.5 });
            ISObjectBaseCompactObject product = CompactLayer.CreateISobjectBaseCompactObject();
            product.UniqueID = "P-1";
            product.Attributes.Add(new ObjectAttribute { Name = "Name", Value = "Chair \"A\"\u0001" });
            // int.MinValue marks an unset value and is written as null in JSON.
            product.Attributes.Add(new ObjectAttribute { Name = "Stock", Value = int.MinValue });
            product.Attributes.Add(new ObjectAttribute { Name = "Prices", Value = new BaseCompactObject[] { price } });
            return product;
        }

        [Fact]
        public void WritesXmlIndependentOfTheCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // Czech formatting uses a decimal comma, so reading "1.5" below shows the number is
            // written independently of the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                XmlElement root = BaseCompactObject.ArrayToXML("Products", "Product", new BaseCompactObject[] { Product() });
                XmlElement item = (XmlElement)root.FirstChild;
                Assert.Equal("P-1", item.GetAttribute("UniqueID"));
                // Elements are named by the upper-cased attribute name. The control character is
                // left out of the text, but the quotes are kept.
                Assert.Equal("Chair \"A\"", item["NAME"].InnerText);
                // A nested array becomes an element holding one element per item, named after the
                // attribute.
                Assert.Equal("1.5", item["PRICES"]["Prices"]["VALUE"].InnerText);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void WritesJsonWithEscapesAndNullMarkers()
        {
            string json = Product().ToJSON();
            // Quotes inside the string are escaped with backslashes.
            Assert.Contains("\"Name\": \"Chair \\\"A\\\"", json);
            Assert.Contains("\"Stock\": null", json);
            Assert.Contains("\"Value\": 1.5", json);
        }
    }
}
