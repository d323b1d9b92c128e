/*
 * Drives the expression parser through a fake shop manager whose tag table answers shop: calls and
 * whose call list records them. Covered are arithmetic and logic, tag calls and their parameters,
 * variable lookup, caching of the parsed RPN form, text modes that replace only the tags, search
 * phrases turned into prefix notation or fulltext conditions, and sentence splitting. xUnit builds
 * a new class instance per test, so each test gets its own fake with an empty tag table, call list
 * and data cache.
 */
using System;
using System.Collections;
using Quaretix.InShop.Modules;
using Quaretix.InShop.ShopManager;
using Xunit;

namespace Tests.Shop
{
    public class ParserTests
    {
        private readonly FakeShopManager _shop = new FakeShopManager();

        // As ShopManager.GetParser gives modules their parser.
        private Parser NewParser()
        {
            // Only the fake's manager is supplied; the other five infrastructure arguments are
            // null.
            return new Parser(new InShopModuleInfrastructure(null, null, null, null, null, _shop.Manager));
        }

        private static string Join(object rpn)
        {
            // For searches, Parse returns an ArrayList. Joining it with " | " makes one comparable
            // string, for example "AND | CAR | RED".
            return string.Join(" | ", ((ArrayList)rpn).ToArray());
        }

        [Fact]
        public void ArithmeticFollowsPrecedenceAndBrackets()
        {
            Parser parser = NewParser();
            // Results of operations come back as double: 5+5 = 10, /2 = 5, *10 = 50, -100 gives
            // -50.0, and 2+3*4 gives 14.0. The lone literal "5" stays an int. A unary minus is
            // accepted before a number and before a bracket.
            Assert.Equal(-50.0, parser.Parse("(((5+5)/2)*10)-100"));
            Assert.Equal(14.0, parser.Parse("2+3*4"));
            Assert.Equal(3.5, parser.Parse("7/2"));
            Assert.Equal(5, parser.Parse("5"));
            Assert.Equal(-3.0, parser.Parse("-5 + 2"));
            Assert.Equal(-6.0, parser.Parse("2 * -(1 + 2)"));
        }

        [Fact]
        public void ComparisonsAndLogicGiveBool()
        {
            Parser parser = NewParser();
            Assert.Equal(false, parser.Parse("3 > 2 && 'a' = 'b'"));
            Assert.Equal(true, parser.Parse("1 + 1 = 2 || 0"));
        }

        [Fact]
        public void ShopTagIsCalledWithItsParameters()
        {
            _shop.Tags["Price"] = pt => 42;
            Parser parser = NewParser();
            // The tag's 42 comes back as 42.0. The fake records each call with the tag name and
            // its parameter table. "id" is read back as "ID", so that lookup ignores case, and the
            // quoted '0.00' arrives without its quotes.
            Assert.Equal(42.0, parser.Parse("shop:Price(id=5, format='0.00')"));
            Assert.Equal("Price", _shop.Calls[0].Key);
            Assert.Equal(5, Convert.ToInt32(_shop.Calls[0].Value["ID"]));
            Assert.Equal("0.00", _shop.Calls[0].Value["format"]);

            // A lone unnamed value goes to the tag's default parameter.
            parser.Parse("shop:Text(Hello)");
            Assert.Equal("Text", _shop.Calls[1].Key);
            Assert.Equal("Hello", _shop.Calls[1].Value["parameter"]);
        }

        [Fact]
        public void QuotedParameterHoldingATagGetsTheTagsResult()
        {
            _shop.Tags["Name"] = pt => "pen";
            _shop.Tags["Upper"] = pt => pt["text"].ToString().ToUpper();
            // The tag inside the quotes is run first, and its "pen" becomes Upper's text
            // parameter.
            Assert.Equal("PEN", NewParser().Parse("shop:Upper(text='shop:Name(id=1)')"));
        }

        [Fact]
        public void VariableIsLookedUpAsTemplateParameterThenVariableThenConfig()
        {
            _shop.Tags["GetTemplateParameter"] = pt => (string)pt["Parameter"] == "count" ? (object)4 : null;
            _shop.Tags["Config"] = pt => (string)pt["config"] == "color" ? "red" : null;
            Parser parser = NewParser();
            // $par.count asks GetTemplateParameter for "count", and 4 + 1 gives 5.0. For $color,
            // GetTemplateParameter returns null, then the variable lookup runs, then Config
            // supplies "red". The recorded call order below shows this chain.
            Assert.Equal(5.0, parser.Parse("$par.count + 1"));
            Assert.Equal(true, parser.Parse("$color = 'red'"));
            Assert.Equal(new[] { "GetTemplateParameter", "GetTemplateParameter", "GetVarValue", "Config" }, _shop.Calls.ConvertAll(c => c.Key).ToArray());
        }

        // The expression's RPN form is cached; taken from the cache it still runs the tag.
        [Fact]
        public void CachedRpnOfATagRunsTheTagAgain()
        {
            int price = 40;
            _shop.Tags["Price"] = pt => ++price;
            Assert.Equal(41.0, NewParser().Parse("shop:Price(id=5)"));
            // The first Parse leaves exactly one RPNExpression in the data cache, marked as a shop
            // tag. A new parser given the same text finds it, yet the tag still runs and returns
            // 42, so two calls are recorded.
            RPNExpression rpn = Assert.IsType<RPNExpression>(Assert.Single(_shop.DataCache.Values));
            Assert.True(rpn.IsShopTag);
            Assert.Equal(42.0, NewParser().Parse("shop:Price(id=5)"));
            Assert.Equal(2, _shop.Calls.Count);
        }

        [Fact]
        public void UnmatchedBracketFails()
        {
            Parser parser = NewParser();
            Assert.ThrowsAny<Exception>(() => parser.Parse("(1+2"));
            object result;
            // TryParse turns the same failure into false and a null result instead of an
            // exception.
            Assert.False(parser.TryParse("(1+2", out result));
            Assert.Null(result);
        }

        [Fact]
        public void TextModesEvaluateOnlyTheShopTags()
        {
            _shop.Tags["Price"] = pt => 42;
            Parser parser = NewParser();
            // In Text mode the surrounding text, &nbsp; included, is kept and only the tag becomes
            // 42. In SearchPhrase mode a text made of nothing but a tag yields the number 42.0
            // rather than a string.
            Assert.Equal("Cena: 42&nbsp;Kč", parser.Parse("Cena: shop:Price(id=1)&nbsp;Kč", ParseType.Text));
            Assert.Equal("a 42 b", parser.Parse("a shop:Price(id=1) b", ParseType.SearchPhrase));
            Assert.Equal(42.0, parser.Parse("shop:Price(id=1)", ParseType.SearchPhrase));
            _shop.Tags["Code"] = pt => "007";
            // A tag's text stays as written, yet still counts as a number.
            Assert.Equal("Kód 007", parser.Parse("Kód shop:Code()", ParseType.Text));
            // Bracketed as an expression, "007" is read as the number 7, so adding 1 gives 8.0.
            Assert.Equal(8.0, parser.Parse("(shop:Code()) + 1"));
        }

        [Fact]
        public void SearchPhraseBecomesPrefixNotation()
        {
            Parser parser = NewParser();
            // Operators come before their operands and words are upper-cased, so "red car" becomes
            // AND, CAR, RED. A quoted phrase stays one operand with its quotes. An explicit or
            // joins its two words under the implicit AND. An unmatched bracket throws.
            Assert.Equal("AND | CAR | RED", Join(parser.Parse("red car", SearchType.ALLWORDS)));
            Assert.Equal("AND | BLUE | \"RED CAR\"", Join(parser.Parse("\"red car\" blue", SearchType.ALLWORDS)));
            Assert.Equal("AND | CAR | OR | BLUE | RED", Join(parser.Parse("red or blue car", SearchType.ALLWORDS)));
            Assert.ThrowsAny<Exception>(() => parser.Parse("( red car", SearchType.ALLWORDS));
        }

        [Fact]
        public void SearchPhraseWithAnUnclosedQuoteKeepsTheRestAsOnePhrase()
        {
            // After the unclosed quote, the rest of the text becomes one operand that keeps only
            // the opening quote.
            Assert.Equal("AND | \"RED CAR | BLUE", Join(NewParser().Parse("blue \"red car", SearchType.ALLWORDS)));
        }

        [Theory]
        [InlineData(SearchType.EXACTPHRASE, "EMPTY | \"red car\"")]
        [InlineData(SearchType.ALLWORDSBEGIN, "EMPTY | red AND car")]
        [InlineData(SearchType.ANYWORD, "EMPTY | red OR car*")]
        [InlineData(SearchType.ORANDOVERRIDE, "OR | red OR car")]
        [InlineData(SearchType.WordsBeginingWithTheWord, "EMPTY | \"red*\" AND \"car*\"")]
        [InlineData(SearchType.WildcardWordInSpecifiedOrder, "EMPTY | %red%%car%")]
        [InlineData(SearchType.NEARWord50Order, "EMPTY | FORMSOF (INFLECTIONAL,\"red car\")")]
        public void SearchTypeShapesTheFulltextCondition(SearchType searchType, string expected)
        {
            // Every case gets the padded " red car ". The first element is EMPTY except for
            // ORANDOVERRIDE, which gives OR. The second is a single condition string whose form
            // the search type picks.
            Assert.Equal(expected, Join(NewParser().Parse(" red car ", searchType)));
        }

        // Short Czech words are dropped, numbers are searched as prefixes, words in all their forms.
        [Fact]
        public void ContainsConditionSkipsIgnoredWordsAndKeepsNumbersAsPrefixes()
        {
            Parser parser = NewParser();
            // The lone "a" is dropped and "12,5" becomes the prefix "12,5*" without FORMSOF. Each
            // word is searched both in its inflectional forms and as a prefix, and ANDOVERRIDE
            // joins the parts with AND.
            Assert.Equal("EMPTY |  (FORMSOF(INFLECTIONAL,red) or \"red*\") AND (\"12,5*\") AND (FORMSOF(INFLECTIONAL,car) or \"car*\") ",
                Join(parser.Parse("Red 12,5 a car", SearchType.ANDOVERRIDE)));
            parser.SplitNumbersByDots = true;
            // With SplitNumbersByDots set, "12.500" splits at the dot into the prefixes 12* and
            // 500*, joined with OR under ANDONLY.
            Assert.Equal("EMPTY |  (\"12*\") OR (\"500*\") ", Join(parser.Parse("12.500", SearchType.ANDONLY)));
        }

        [Fact]
        public void SentencesSplitOutsideTitlesAndNumbers()
        {
            bool shortened;
            // The limit 2 keeps the first two sentences and sets shortened, since a third exists.
            // The dots after the abbreviated title and inside 11.20 do not end a sentence. The
            // second sentence keeps its leading space.
            string[] sentences = Parser.SplitSentences("Ing. Jan Novák přišel v 11.20 hodin. Byl to dobrý den. Pak odešel spát domů.", 2, new SentenceSplitOptions(), out shortened);
            Assert.Equal(new[] { "Ing. Jan Novák přišel v 11.20 hodin.", " Byl to dobrý den." }, sentences);
            Assert.True(shortened);
        }
    }
}
