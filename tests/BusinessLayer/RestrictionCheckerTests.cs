/*
 * These tests check RestrictionChecker against the static Restrictions.Table. Each test gets a
 * fresh instance: the constructor snapshots the shared table and empties it, and Dispose puts the
 * snapshot back, so licence entries never leak between tests. Tests fill the table, call
 * CheckRestrictions with no database behind it, and read the states reported per key. The internal
 * comparers are reached by reflection. The template-set and list restriction objects are driven
 * directly by assigning their inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaretix.InShop.Global;
using Xunit;
using State = Quaretix.InShop.Global.RestrictionChecker.RestrictionValidityState;

namespace Tests.BusinessLayer
{
    /// <summary>
    /// xUnit builds one instance per test and disposes it afterwards, so the constructor and
    /// Dispose bracket every test.
    /// </summary>
    public class RestrictionCheckerTests : IDisposable
    {
        private readonly Dictionary<string, RestrictionValue> _saved;

        public RestrictionCheckerTests()
        {
            // The copy must be taken before Clear, or the restore in Dispose would have nothing to
            // put back.
            _saved = new Dictionary<string, RestrictionValue>(Restrictions.Table);
            Restrictions.Table.Clear();
        }

        public void Dispose()
        {
            // Clearing first drops any entries the test added that were not in the snapshot.
            Restrictions.Table.Clear();
            foreach (KeyValuePair<string, RestrictionValue> pair in _saved) Restrictions.Table[pair.Key] = pair.Value;
        }

        private static RestrictionChecker.RestrictionValidityInfo Find(RestrictionsInfo info, string key)
        {
            // Single throws when the key is missing or reported twice, so each lookup also asserts
            // the key appears exactly once.
            return info.AllRestrictions.Single(r => r.Key == key);
        }

        [Fact]
        public void RestrictionsWhoseUsageCannotBeReadCountAsInvalid()
        {
            // The licence table as RestrictionManager fills it; no database behind the check, so
            // every live count fails the way an unreachable server does.
            Restrictions.Table["Product_Count"] = new RestrictionValue { Value = 100 };
            Restrictions.Table["inputcondition_count"] = new RestrictionValue { Value = 5 };
            Restrictions.Table["webadminorders_enabled"] = new RestrictionValue { Value = false };
            Restrictions.Table["moneysx_enabled"] = new RestrictionValue { Value = false };
            Restrictions.Table["uncustomizabletemplateset_select"] = new RestrictionValue { Value = "STANDARD;BASIC" };
            // The checker does not know this key, so the key list asserted below must not contain
            // it.
            Restrictions.Table["nosuchrestriction_count"] = new RestrictionValue { Value = 1 };

            // With true, only Product_Count and the other keys read with it are checked; the
            // asserts below expect one Error and four UNKNOWN.
            RestrictionsInfo info = RestrictionChecker.CheckRestrictions(null, true, null);

            // Keys match without case; keys the checker does not know are left out.
            Assert.Equal(new[] { "Product_Count", "inputcondition_count", "webadminorders_enabled", "moneysx_enabled", "uncustomizabletemplateset_select" },
                info.AllRestrictions.Select(r => r.Key).ToArray());
            RestrictionChecker.RestrictionValidityInfo products = Find(info, "Product_Count");
            Assert.Equal(State.Error, products.State);
            Assert.NotNull(products.Error);
            // A failed check is reported next to the real violations; the unmeasurable ones are
            // UNKNOWN and are not.
            Assert.Equal(new[] { products }, info.InvalidRestrictions.ToArray());
            Assert.Equal(State.UNKNOWN, Find(info, "inputcondition_count").State);
            Assert.Equal(State.UNKNOWN, Find(info, "webadminorders_enabled").State);
            Assert.Equal(State.UNKNOWN, Find(info, "moneysx_enabled").State);
            Assert.Equal(State.UNKNOWN, Find(info, "uncustomizabletemplateset_select").State);

            // The server licence (Client = false) counts the input conditions too.
            info = RestrictionChecker.CheckRestrictions(null, false, null);
            Assert.Equal(State.Error, Find(info, "inputcondition_count").State);
            // The two invalid entries are Product_Count and inputcondition_count.
            Assert.Equal(2, info.InvalidRestrictions.Count);
        }

        [Fact]
        public void CountLimitAndFeatureFlagComparisons()
        {
            // The comparers the count and availability restrictions apply to the value read from
            // the database (internal, reached here by name).
            Func<object, object, State> count = Comparer("CountComparer");
            // A count is valid while current <= limit: 100 against 100 passes, 101 fails. A null
            // current passes a limit of 0.
            Assert.Equal(State.VALID, count(100, 100));
            Assert.Equal(State.INVALID, count(101, 100));
            Assert.Equal(State.VALID, count(null, 0));
            Assert.Equal(State.INVALID, count(1, 0));
            // A licence value that is not a number sets no limit.
            Assert.Equal(State.VALID, count(100000, null));

            // Only a used feature (true) under a licence of false is invalid; null on either side
            // passes.
            Func<object, object, State> flag = Comparer("BoolComparer");
            Assert.Equal(State.INVALID, flag(true, false));
            Assert.Equal(State.VALID, flag(true, true));
            Assert.Equal(State.VALID, flag(false, false));
            Assert.Equal(State.VALID, flag(null, false));
            Assert.Equal(State.VALID, flag(true, null));
        }

        private static Func<object, object, State> Comparer(string name)
        {
            // The comparers are non-public types nested in RestrictionValidityInfo. A wrong name
            // gives null here, and CreateInstance then throws.
            Type type = typeof(RestrictionChecker.RestrictionValidityInfo).GetNestedType(name, BindingFlags.NonPublic);
            // Passing true lets Activator use a non-public parameterless constructor.
            object comparer = Activator.CreateInstance(type, true);
            MethodInfo compare = type.GetMethod("CompareValue");
            // Both arguments are boxed into the object array, and the boxed result is unboxed back
            // to State.
            return (current, enabled) => (State)compare.Invoke(comparer, new[] { current, enabled });
        }

        [Fact]
        public void CustomisedTemplatesBreakOnlyARestrictedTemplateSet()
        {
            // The mixed-case key still yields exactly one restriction, which shows that keys match
            // without case.
            Restrictions.Table["UncustomizableTemplateSet_Select"] = new RestrictionValue { Value = "STANDARD;BASIC" };
            RestrictionChecker.UncustomizableTemplatesetRestrictionValidityInfo templates =
                Assert.IsType<RestrictionChecker.UncustomizableTemplatesetRestrictionValidityInfo>(
                    RestrictionChecker.CheckRestrictions(null, true, null).AllRestrictions.Single());

            // The set in use is compared upper-cased with the licence list.
            templates.UsedTemplateSet = "standard";
            Assert.True(templates.IsRestriction);
            // With no violating templates set yet, a restricted set is still VALID.
            Assert.Equal(State.VALID, templates.State);
            templates.ViolatingTemplates = new[] { "header.htm", "footer.htm" };
            Assert.Equal(State.INVALID, templates.State);
            // CurrentValue is the number of violating templates, here 2.
            Assert.Equal(2, templates.CurrentValue);
            // The remark joins the template names with ", ".
            Assert.Equal("header.htm, footer.htm", templates.GetViolationRemark());
            templates.ViolatingTemplates = new string[0];
            Assert.Equal(State.VALID, templates.State);

            templates.ViolatingTemplates = new[] { "header.htm" };
            // "MYOWNSET" is not in the licence list, so the violating template left in place no
            // longer counts.
            templates.UsedTemplateSet = "MyOwnSet";
            Assert.False(templates.IsRestriction);
            Assert.Equal(State.VALID, templates.State);
        }

        [Fact]
        public void ListRestrictionWithANumberLimitsTheLengthOfTheList()
        {
            RestrictionChecker.ListRestrictionValidityInfo languages =
                new RestrictionChecker.ListRestrictionValidityInfo("language_select", new RestrictionValue { Value = 2 });
            // The state stays UNKNOWN until CurrentList is assigned.
            Assert.Equal(State.UNKNOWN, languages.State);
            languages.CurrentList = new[] { "cs", "en" };
            Assert.Equal(State.VALID, languages.State);
            languages.CurrentList = new[] { "cs", "en", "de" };
            Assert.Equal(State.INVALID, languages.State);
            // CurrentValue is the list length; 3 exceeds the limit of 2.
            Assert.Equal(3, languages.CurrentValue);

            // A limit of 0 allows only an empty list; a list never read is not a violation.
            RestrictionChecker.ListRestrictionValidityInfo none =
                new RestrictionChecker.ListRestrictionValidityInfo("language_select", new RestrictionValue { Value = 0 });
            none.CurrentList = new[] { "cs" };
            Assert.Equal(State.INVALID, none.State);
            none.CurrentList = null;
            Assert.Equal(State.VALID, none.State);
        }
    }
}
