/*
 * Tests for the auto-grouping module: cutting part of a text value, building the SQL WHERE text of
 * a NOT group, and saving then loading rule settings. Private and internal members
 * (getSqlCondition, Save, Load, the ProductTables type) are reached through reflection. The saving
 * tests use a settings subsection on an offline business core as the store that Save writes and
 * Load reads back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.Custom.AutoGrouping;
using Xunit;

namespace Tests.BusinessLayer
{
    public class AutoGroupingTests
    {
        // "AB-CD/EF" from the 2nd character up to the first '/' is "B-CD".
        [Fact]
        public void PartFromFixedStartEndsBeforeTheFirstSeparator()
        {
            ValueExtractionSetting setting = new ValueExtractionSetting();
            setting.Partial = true;
            // The expected result shows that the position counts from 1 and the ending '/' is left
            // out: the 2nd character is 'B' and the text stops just before the '/', giving "B-CD".
            setting.StartingPosition.fixedPosition = 2;
            setting.EndingPosition.positionType = PositionTypeEnum.FirstChar;
            setting.EndingPosition.specificChar = "/";

            Assert.Equal("B-CD", setting.getValue("AB-CD/EF"));
        }

        // A NOT group with one condition negates it in the rule's WHERE text.
        [Fact]
        public void NotGroupNegatesItsCondition()
        {
            GroupingConditionTree not = new GroupingConditionTree();
            not.LogicalOperator = LogicalOperatorEnum.NOT;
            GroupingCondition condition = new GroupingCondition();
            condition.FieldValue = new FieldValueSetting("F");
            condition.TestValue = "A";
            not.ChildItems.Add(condition);

            // ProductTables is not public, so it is looked up by name and built with a non-public
            // constructor; the five strings are passed as its constructor arguments.
            Type tablesType = typeof(GroupingConditionTree).Assembly.GetType("Quaretix.InShop.Modules.Custom.AutoGrouping.ProductTables");
            object tables = Activator.CreateInstance(tablesType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { "Product", "PB", "PLA", "DefPLA", "ISO" }, null);
            // The expected text shows the field wrapped in IsNull(F, ''), the test value written
            // as an N'' literal, and the NOT group wrapping the whole condition in parentheses.
            MethodInfo getSqlCondition = typeof(GroupingConditionTree).GetMethod("getSqlCondition", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal("NOT ((IsNull(F, '') = N'A'))", getSqlCondition.Invoke(not, new object[] { tables, false }));
        }

        // A rule saved again after all its conditions were removed loads with no conditions; the
        // ones saved before do not come back.
        [Fact]
        public void RemovedConditionsStayRemovedAfterSaving()
        {
            // Save and Load take the subsection and the key "Main"; the config files for the
            // offline core are written with all four arguments null.
            GlobalSettSubSection subSection = new GlobalSettSection(OfflineBusinessCore.Create(BusinessConfigFiles.Write(null, null, null, null))).AddNewSubSection();
            MethodInfo save = typeof(MainSetting).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo load = typeof(MainSetting).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance);
            MainSetting setting = new MainSetting();
            GroupingCondition condition = new GroupingCondition();
            condition.FieldValue = new FieldValueSetting("F");
            condition.TestValue = "A";
            setting.Conditions.ChildItems.Add(condition);
            save.Invoke(setting, new object[] { subSection, "Main" });
            setting.Conditions.Clear();
            // This second save, after Clear, is the one the assertion checks: it must drop the
            // condition that the first save stored.
            save.Invoke(setting, new object[] { subSection, "Main" });

            MainSetting loaded = new MainSetting();
            load.Invoke(loaded, new object[] { subSection, "Main" });
            Assert.Empty(loaded.Conditions.ChildItems);
        }

        // A rule saved with two property bindings and saved again with one loads with one; the
        // removed binding does not come back.
        [Fact]
        public void RemovedPropertyBindingsStayRemovedAfterSaving()
        {
            GlobalSettSubSection subSection = new GlobalSettSection(OfflineBusinessCore.Create(BusinessConfigFiles.Write(null, null, null, null))).AddNewSubSection();
            // Unlike MainSetting, GroupingRule's Save and Load take only the subsection, which is
            // given a code first.
            subSection.SubSectionCode = "Rule1";
            MethodInfo save = typeof(GroupingRule).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo load = typeof(GroupingRule).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance);
            GroupingRule rule = new GroupingRule();
            rule.PropertyBindings = new List<PropertyValueBinding> { new PropertyValueBinding(), new PropertyValueBinding() };
            save.Invoke(rule, new object[] { subSection });
            rule.PropertyBindings.RemoveAt(1);
            save.Invoke(rule, new object[] { subSection });

            GroupingRule loaded = new GroupingRule();
            load.Invoke(loaded, new object[] { subSection });
            // Assert.Single fails if the second binding from the first save is still stored.
            Assert.Single(loaded.PropertyBindings);
        }
    }
}
