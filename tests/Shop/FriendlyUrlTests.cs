using System;
using System.Reflection;
using System.Runtime.Serialization;
using Quaretix.InShop.BusinessLayer;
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

        // A relative friendly URL given as one string turns into a relative Uri as it is.
        [Fact]
        public void RelativeFriendlyUrlBecomesARelativeUri()
        {
            Uri uri = new URLParser("/notebooks/lenovo/thinkpad-x1.html?page=2").ToUri();

            Assert.False(uri.IsAbsoluteUri);
            Assert.Equal("/notebooks/lenovo/thinkpad-x1.html?page=2", uri.OriginalString);
        }

        // A space written as "+" in the query stays a space: after a path segment changes, the
        // URL is built back with the "+" and not with an encoded plus sign.
        [Fact]
        public void PlusInTheQueryStaysASpaceWhenTheUrlIsBuiltBack()
        {
            URLParser url = new URLParser("http://shop.example.test/notebooks/lenovo/search.html?q=red+shoes");

            url.PathItems[1] = "dell";

            Assert.Equal("q=red+shoes", url.QueryString);
            Assert.Equal("http://shop.example.test/notebooks/dell/search.html?q=red+shoes", url.Url);
        }

        // The micropipeline's query items hold decoded values and are written back encoded once.
        [Fact]
        public void MicroContextQueryItemsAreDecodedAndWrittenBackUnchanged()
        {
            MicroContext context = MicroContext.CreateSimpleMicroContext("http://shop.example.test/inshop/scripts/shop.aspx?search=a%20b%2Bc&page=2");

            Assert.Equal("a b+c", context.QueryStringItems["search"]);
            Assert.Equal("search=a%20b%2Bc&page=2", context.QueryStringItems.ToString());
        }

        // The older path parser gives the document and the segments of the path it is made with.
        [Fact]
        public void OlderPathParserGivesTheDocumentAndSegmentsOfItsPath()
        {
            PathParserOld path = new PathParserOld("/notebooks/lenovo/thinkpad-x1.html");

            Assert.Equal("thinkpad-x1.html", path.Document);
            Assert.Equal("lenovo", path.Segments[1]);
        }

        // A friendly URL's target may be a language: its key is the language's ID, of the language kind.
        [Fact]
        public void LanguageTargetIsKeyedByTheLanguagesId()
        {
            Language language = (Language)FormatterServices.GetUninitializedObject(typeof(Language));
            LanguageAttributes attributes = new LanguageAttributes();
            attributes.IDLanguage = 2;
            typeof(Language).GetField("_Attributes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(language, attributes);
            Type reference = typeof(PathParser).Assembly.GetType("Quaretix.InShop.Modules.FriendlyURL.TargetObjectReference");

            object key = reference.GetField("PrimaryKey").GetValue(Activator.CreateInstance(reference, language));
            Assert.Equal(2, key.GetType().GetField("UrlTargetID").GetValue(key));
            Assert.Equal("Language", key.GetType().GetField("UrlTargetKind").GetValue(key).ToString());
        }
    }
}
