/*
 * Checks how shop links are formed. UrlBuilder joins an action and a table of parameters into a
 * query on the application-relative shop.aspx path, either as typed or URL-encoded.
 * ShopManager.CreateFriendlyUrl falls back to an absolute shop-page link built from the current
 * request.
 */
using System.Collections;
using System.IO;
using System.Web;
using Quaretix.InShop.BusinessLayer;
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
            // With null parameters only the action is written, and its letter case is kept as
            // given.
            Assert.Equal("~/scripts/shop.aspx?action=DoChangeLevel", new UrlBuilder("DoChangeLevel", null).Url);
        }

        [Fact]
        public void EncodedUrlEncodesKeysAndValues()
        {
            // Spaces become "+" and reserved characters become lowercase hex escapes such as %26
            // and %3d, in keys as well as values.
            Assert.Equal("~/scripts/shop.aspx?action=dosearch&search+phrase=a%26b%3dc+d", new UrlBuilder("dosearch", new Hashtable { { "search phrase", "a&b=c d" } }).EncodedUrl);
        }

        // Without a friendly URL for the product the shop page's own link is given, as the pager's links use it.
        [Fact]
        public void ProductLinkWithoutAFriendlyUrlIsTheShopPageLink()
        {
            // The absolute host in the expected link comes from the current request, so a fake
            // context is installed for this test.
            HttpContext.Current = new HttpContext(new HttpRequest("shop.aspx", "http://shop.example/scripts/shop.aspx", ""), new HttpResponse(TextWriter.Null));
            try
            {
                Assert.Equal("http://shop.example/scripts/shop.aspx?action=doviewproductdetail&idproduct=5",
                    ShopManager.CreateFriendlyUrl(null, (SelectedProduct)null, "doviewproductdetail", new Hashtable { { "idproduct", "5" } }));
            }
            finally
            {
                // The context is cleared in finally so later tests never see it, even when the
                // assertion fails.
                HttpContext.Current = null;
            }
        }
    }
}
