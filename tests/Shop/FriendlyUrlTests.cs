using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Xunit;

namespace Tests.Shop
{
    public class FriendlyUrlTests
    {
        // A friendly URL is split into protocol, host, port, path segments, document and query
        // items; after one segment and one query item change it is assembled back from the parts.
        [Fact]
        public void FriendlyUrlIsParsedIntoItsPartsAndBuiltBack()
        {
            URLParser url = new URLParser("http://shop.example.test:8080/notebooks/lenovo/thinkpad-x1.html?lang=en&page=2");

            Assert.Equal("http", url.Protocol);
            Assert.Equal("shop.example.test", url.Host);
            Assert.Equal(8080, url.Port);
            Assert.False(url.IsRelative);
            Assert.Equal("/notebooks/lenovo/thinkpad-x1.html", url.Path);
            Assert.Equal("thinkpad-x1.html", url.Document);
            Assert.Equal("notebooks", url.PathItems[0]);
            Assert.Equal("lenovo", url.PathItems[1]);
            Assert.Equal("en", url.QueryStringItems["lang"]);
            Assert.Equal("2", url.QueryStringItems["page"]);

            url.PathItems[1] = "dell";
            url.QueryStringItems["page"] = "3";

            Assert.Equal("http://shop.example.test:8080/notebooks/dell/thinkpad-x1.html?lang=en&page=3", url.Url);
        }

        // The micropipeline's query items hold decoded values and are written back encoded once.
        [Fact]
        public void MicroContextQueryItemsAreDecodedAndWrittenBackUnchanged()
        {
            MicroContext context = MicroContext.CreateSimpleMicroContext("http://shop.example.test/inshop/scripts/shop.aspx?search=a%20b%2Bc&page=2");

            Assert.Equal("a b+c", context.QueryStringItems["search"]);
            Assert.Equal("search=a%20b%2Bc&page=2", context.QueryStringItems.ToString());
        }
    }
}
