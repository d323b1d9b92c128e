/*
 * Pins down how the module parameters table reads, converts, clones, filters and merges the values
 * a template hands a tag. Keys are matched without regard to case throughout. A value that is
 * missing, empty or not convertible gives the caller's default instead. The search table's clone
 * is checked to leave its source untouched. One test switches the thread culture and restores it
 * in a finally block, so later tests see the original culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Threading;
using Quaretix.InShop.Modules;
using Xunit;

namespace Tests.Shop
{
    public class ParametersTableTests
    {
        // As a tag reads the parameters the template gave it.
        [Fact]
        public void TagReadsItsParametersByAnyCaseInTheTypeItNeeds()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable();
            t.Add("ProductID", "12");
            t.Add("Count", "");
            t.Add("Size", "x");
            Assert.Equal(12, t.GetValue("productid", typeof(int), 0));
            // An empty string counts as not set. "Count" holds "", yet the default 7 comes back,
            // as it does for the unconvertible "x" and for an absent key.
            Assert.Equal(7, t.GetValue("count", typeof(int), 7));
            Assert.Equal(7, t.GetValue("size", typeof(int), 7));
            Assert.Equal(3, t.GetValue("missing", typeof(int), 3));
            // The second key is read only when the first is missing.
            Assert.Equal(12, t.GetValue("missing", "PRODUCTID", typeof(int), 0));
            // "Count" exists with an empty value, so its "" is returned as a string and "Size" is
            // not consulted. The second key is a fallback only for a missing key, not for an empty
            // value.
            Assert.Equal("", t.GetValue("Count", "Size", typeof(string), "d"));
        }

        [Fact]
        public void BooleanTextIsTrueOnlyForTrueOnOrOne()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "a", "On" }, { "b", "TRUE" }, { "c", "1" }, { "d", "yes" } };
            // Matching ignores case ("On", "TRUE"). "yes" reads as false rather than the default.
            // Only the absent key "e" yields the default true.
            Assert.Equal(new object[] { true, true, true, false, true },
                new[] { "a", "b", "c", "d", "e" }.Select(k => t.GetValue(k, typeof(bool), true)).ToArray());
        }

        [Fact]
        public void EnumIsParsedByNameOrDefinedNumber()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "a", "searchphrase" }, { "b", 2 }, { "c", 99 }, { "d", "" }, { "e", "nonsense" } };
            Assert.Equal(ParseType.SearchPhrase, t.GetValue("a", typeof(ParseType), ParseType.Other));
            // The integer 2 is accepted because it is a defined member's value. 99 on the next
            // line is not defined, so it falls back to Other, as do "" and an unknown name.
            Assert.Equal(ParseType.Text, (ParseType)t.GetValue("b", typeof(ParseType), ParseType.Other));
            Assert.Equal(ParseType.Other, t.GetValue("c", typeof(ParseType), ParseType.Other));
            Assert.Equal(ParseType.Other, t.GetValue("d", typeof(ParseType), ParseType.Other));
            Assert.Equal(ParseType.Other, t.GetValue("e", typeof(ParseType), ParseType.Other));
        }

        [Fact]
        public void DecimalPointIsReadInAnyCultureAndCommaInTheShopsCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            // cs-CZ uses a comma as its decimal separator, so "1,5" reads as 1.5 through the
            // current culture, while "1.5" is read as well.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                InShopModuleParametersTable t = new InShopModuleParametersTable { { "a", "1.5" }, { "b", "1,5" }, { "c", "abc" } };
                Assert.Equal(1.5, t.GetValue("a", typeof(double), 0.0));
                Assert.Equal(1.5, t.GetValue("b", typeof(double), 0.0));
                // The default is given as text and is converted just like a stored value: "2,5"
                // under cs-CZ becomes 2.5.
                Assert.Equal(2.5, t.GetValue("c", typeof(double), "2,5"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void TryGetValueReportsMissingOrUnconvertibleValue()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "id", "12" }, { "size", "x" } };
            object result;
            Assert.True(t.TryGetValue("ID", typeof(int), 0, out result));
            Assert.Equal(12, result);
            // TryGetValue returns false both for an unconvertible value and for a missing key. In
            // both cases it still sets result to the default, so callers may use result either
            // way.
            Assert.False(t.TryGetValue("size", typeof(int), 5, out result));
            Assert.Equal(5, result);
            Assert.False(t.TryGetValue("missing", typeof(int), 6, out result));
            Assert.Equal(6, result);
        }

        [Fact]
        public void Int64FallsBackToTheDefaultAsInt64()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "id", "x" } };
            // Assert.Equal compares boxed values here, so this passes only if the fallback comes
            // back as a long 5L and not as an int 5.
            Assert.Equal(5L, t.GetValue("id", typeof(long), 5L));
        }

        // As a filter link is built from the current search without one of its values.
        [Fact]
        public void SearchCloneWithoutAValueLeavesTheSourceSearchWhole()
        {
            InshopSearchTable search = new InshopSearchTable();
            search.Add(new InshopSearchTableItem(new ArrayList { "mediatype" }, new ArrayList { "lcd", "OR", "led" }, 0));
            InshopSearchTable clone = search.CloneExcept("mediatype", "lcd");
            // Only "lcd" is removed from the clone's phrases, leaving the OR before "led". The
            // source still holds all three, so the clone has its own phrase list.
            Assert.Equal(new object[] { "OR", "led" }, clone[0].Phrases.ToArray());
            Assert.Equal(new object[] { "lcd", "OR", "led" }, search[0].Phrases.ToArray());
        }

        // As links and nested tags pass on the parameters they were given.
        [Fact]
        public void CloneExceptLeavesOutListedAndUnsetParameters()
        {
            // The clone drops the listed "Action", matched without case. It also drops every unset
            // value: empty string, null, int.MinValue and its text form "-2147483648". That leaves
            // only "Page", and the PrivateCall flag is carried over.
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "Action", "x" }, { "Page", 2 }, { "Empty", "" }, { "Null", null }, { "Unset", int.MinValue }, { "UnsetText", "-2147483648" } };
            t.PrivateCall = true;
            InShopModuleParametersTable clone = t.cloneExcept(new[] { "action" }, true);
            Assert.Equal(new object[] { "Page" }, new ArrayList(clone.Keys).ToArray());
            Assert.True(clone.PrivateCall);
            Assert.Equal(2, clone.GetValue("PAGE", typeof(int), 0));
            // Count - 1 equals 5, so all six entries survive. The second argument set to false
            // keeps the unset values that true drops.
            Assert.Equal(5, t.cloneExcept(null, false).Count - 1);
        }

        [Fact]
        public void PrefixedParametersAreFoundIgnoringCaseAndSortedByKey()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "Col2", "b" }, { "col1", "c" }, { "COL3", "a" }, { "col4", "" }, { "other", "z" } };
            // The sorted call orders by key (col1, Col2, COL3, col4), giving "c", "b", "a", "",
            // and keeps the empty value. The values call leaves out the empty col4 value and
            // returns null rather than an empty list when no key has the prefix.
            Assert.Equal(new object[] { "c", "b", "a", "" }, t.GetSortParamsWithKeyPrefix("col").ToArray());
            Assert.Equal(new object[] { "a", "b", "c" }, t.GetValuesWithKeyPrefix("col").ToArray());
            Assert.Null(t.GetValuesWithKeyPrefix("none"));
            // The prefixed entries are removed from the table itself: four come back and only
            // "other" remains.
            Hashtable taken = t.GetAndRemoveParamsWithKeyPrefix("col", true);
            Assert.Equal(4, taken.Count);
            Assert.Equal(new object[] { "other" }, new ArrayList(t.Keys).ToArray());
        }

        // Whether the template set a parameter to something other than its default.
        [Fact]
        public void DefinedMeansSetToOtherThanTheDefault()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "Mode", "List" }, { "Show1", " 0 " }, { "Show2", "1" }, { "ShowAll", "1" } };
            // IsDefined compares with the default ignoring case, so "List" against "LIST" is not
            // defined. The missing key "other" is not defined either.
            Assert.False(t.IsDefined("mode", "LIST"));
            Assert.True(t.IsDefined("mode", "grid"));
            Assert.False(t.IsDefined("other", null));
            Assert.True(t.IsDefined("Show1", "0"));
            // IsDefinedEx treats " 0 " as equal to the default "0", while IsDefined on the line
            // above does not.
            Assert.False(t.IsDefinedEx("Show1", "0"));
            // Every key with the prefix "show" is checked except the semicolon-separated names,
            // which are matched without case. With ShowAll excluded, Show2 = "1" differs from "0".
            // Excluding show2 as well leaves only Show1, whose " 0 " counts as the default here.
            Assert.True(t.IsAnyDefinedExcept("show", "0", "ShowAll"));
            Assert.False(t.IsAnyDefinedExcept("show", "0", "show2;SHOWALL"));
        }

        [Fact]
        public void MergeOverwritesOnlyWhenAsked()
        {
            InShopModuleParametersTable t = new InShopModuleParametersTable { { "a", 1 } };
            // With false, the existing "a" keeps 1 although the incoming "A" is 2, while the new
            // "b" is added and found as "B". With true the incoming value replaces it. AddDistinct
            // leaves an existing key unchanged.
            t.Add(new InShopModuleParametersTable { { "A", 2 }, { "b", 3 } }, false);
            Assert.Equal(1, t["a"]);
            Assert.Equal(3, t["B"]);
            t.Add(new InShopModuleParametersTable { { "A", 2 } }, true);
            Assert.Equal(2, t["a"]);
            t.AddDistinct("a", 9);
            Assert.Equal(2, t["a"]);
        }
    }
}
