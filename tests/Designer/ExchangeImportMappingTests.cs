using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.Exchange;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace Tests.Designer
{
    public class ExchangeImportMappingTests
    {
        // An item of the import schema gets its CSV column name and its business property path from
        // where it stands in the template; the path then gives the type of the value it takes.
        [Fact]
        public void SchemaItemGivesItsColumnNamePropertyPathAndType()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<EXPORT><PRODUCTS><Supplier><Name/></Supplier></PRODUCTS></EXPORT>");
            XmlNode name = doc.SelectSingleNode("/EXPORT/PRODUCTS/Supplier/Name");

            Assert.Equal("Supplier_Name", csvmapping.GetCSVName(string.Empty, name));
            string path = csvmapping.GetPropertyName(string.Empty, name);
            Assert.Equal("Supplier.Name", path);
            // The template element itself is the object imported, with neither name nor path.
            Assert.Equal(string.Empty, csvmapping.GetCSVName(string.Empty, doc.SelectSingleNode("/EXPORT/PRODUCTS")));

            Assert.Equal(typeof(Supplier), csvmapping.GetPropertyType(typeof(Product), "supplier"));
            Assert.Equal(typeof(string), csvmapping.GetPropertyType(typeof(Product), path));
            Assert.Throws<EPropertyNotFound>(() => csvmapping.GetPropertyType(typeof(Product), "Supplier.NoSuchField"));
        }
    }
}
