using System.Collections;
using Quaretix.InShop.ShopManager;
using Xunit;

namespace Tests.Shop
{
    public class UrlBuilderTests
    {
        [Fact]
        public void UrlNamesTheActionAndItsParameters()
        {
            Assert.Equal("~/scripts/shop.aspx?action=dosearch&searchphrase=red car", new UrlBuilder("dosearch", new Hashtable { { "searchphrase", "red car" } }).Url);
            Assert.Equal("~/scripts/shop.aspx?action=DoChangeLevel", new UrlBuilder("DoChangeLevel", null).Url);
        }

        [Fact]
        public void EncodedUrlEncodesKeysAndValues()
        {
            Assert.Equal("~/scripts/shop.aspx?action=dosearch&search+phrase=a%26b%3dc+d", new UrlBuilder("dosearch", new Hashtable { { "search phrase", "a&b=c d" } }).EncodedUrl);
        }
    }
}
