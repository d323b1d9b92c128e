/*
 * Runs one transform with two routes over a single source XML file and checks both target files.
 * The first route applies a stylesheet file and produces an XML product list. The second route is
 * marked XmlToJson and carries its stylesheet inline, with text output. All three locations point
 * at the same temporary folder, so the bare file names in the transform and its routes are
 * expected to resolve there.
 */
using System.IO;
using System.Xml;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Xunit;

namespace Tests.Exchange
{
    public class DataTransformatorTests
    {
        [Fact]
        public void TransformRunsItsXsltAndXmlToJsonRoutesIntoTheTargetFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "in.xml"), "<items><item code=\"A1\">Chair</item><item code=\"B2\">Table</item></items>");
            // The stylesheet turns each item into a product whose id attribute comes from the
            // item's code attribute. For example, the item with code B2 and text Table becomes
            // product id B2 with text Table, which the assertions check at index 1.
            File.WriteAllText(Path.Combine(dir, "toProducts.xsl"),
                "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
                + "<xsl:template match=\"/\"><products><xsl:for-each select=\"items/item\">"
                + "<product id=\"{@code}\"><xsl:value-of select=\".\"/></product></xsl:for-each></products></xsl:template></xsl:stylesheet>");
            Transform transform = new Transform { SourceDataFile = "in.xml" };
            transform.Routes.Add(new Route { StylesheetFile = "toProducts.xsl", TargetDataFile = "out.xml" });
            // This route gives the stylesheet text itself rather than a file name. Its text output
            // counts the items, two here, and so yields the exact string the last assertion
            // expects.
            transform.Routes.Add(new Route
            {
                enumTransformType = Route.eTransformType.XmlToJson,
                TargetDataFile = "out.json",
                Stylesheet = "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:output method=\"text\"/>"
                    + "<xsl:template match=\"/\">{\"count\": <xsl:value-of select=\"count(items/item)\"/>}</xsl:template></xsl:stylesheet>"
            });
            DataTransformator transformator = new DataTransformator { StylesheetLocation = dir, SourceDataLocation = dir, TargetDataLocation = dir };

            transformator.Transform(transform);

            XmlDocument output = new XmlDocument();
            output.Load(Path.Combine(dir, "out.xml"));
            XmlNodeList products = output.SelectNodes("/products/product");
            Assert.Equal(2, products.Count);
            Assert.Equal("B2", products[1].Attributes["id"].Value);
            Assert.Equal("Table", products[1].InnerText);
            // Trim allows whitespace around the text output, so only the counted content is
            // compared.
            Assert.Equal("{\"count\": 2}", File.ReadAllText(Path.Combine(dir, "out.json")).Trim());
        }
    }
}
