/*
 * Checks the HTML parser from the outside: a parsed document is queried by tag name and by path,
 * its tags' attributes are rewritten, and its source is written back. A text-to-integer helper is
 * also read. Each test builds its own document, so the tests share no state.
 */
using Quaretix.InShop.Modules.HtmlParser.HtmlDoc;
using Quaretix.InShop.Modules.HtmlParser.Parser;
using Xunit;

namespace Tests.Shop
{
    public class HtmlParserTests
    {
        // As the layout module does with a user text: parse, rewrite image sources, write back.
        [Fact]
        public void ParsedUserTextHasItsImageSourcesRewrittenInTheOutput()
        {
            HtmlDocument doc = new HtmlParser().parse("<p>Hello <b>world</b><img src=\"img/a.png\"></p><p>Second <img src='b.gif'/></p>");
            // Both img tags are found: the one nested in the first paragraph with a double-quoted
            // src, and the self-closed one with a single-quoted src.
            HtmlNodeList imgs = doc.SelectTags("img");
            Assert.Equal(2, imgs.Count);
            foreach (HtmlNode item in imgs)
            {
                HtmlTag tag = (HtmlTag)item;
                tag.setAttribute("src", "/shop/" + tag.getAttribute("src"));
            }
            string source = doc.getSource(true);
            Assert.Contains("/shop/img/a.png", source);
            Assert.Contains("/shop/b.gif", source);
            Assert.Contains("<b>world</b>", source);
        }

        [Fact]
        public void PathThroughAnIdNotInTheDocumentFindsNothing()
        {
            HtmlDocument doc = new HtmlParser().parse("<div id=\"a\"><p>x</p></div>");
            // When the id predicate matches nothing, neither lookup fails: the node list has count
            // 0 and the single-tag lookup gives null.
            Assert.Equal(0, doc.SelectNodes("div[@id='b']/p").Count);
            Assert.Null(doc.SelectSingleTag("div[@id='b']/p"));
        }

        [Fact]
        public void LargeIntegerTextIsReadExactly()
        {
            Assert.Equal(123456789, Quaretix.InShop.Modules.HtmlParser.Functions.AsIntegerDef("123456789", 0));
        }
    }
}
