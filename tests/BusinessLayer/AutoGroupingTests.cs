using System;
using System.Reflection;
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

            Type tablesType = typeof(GroupingConditionTree).Assembly.GetType("Quaretix.InShop.Modules.Custom.AutoGrouping.ProductTables");
            object tables = Activator.CreateInstance(tablesType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { "Product", "PB", "PLA", "DefPLA", "ISO" }, null);
            MethodInfo getSqlCondition = typeof(GroupingConditionTree).GetMethod("getSqlCondition", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal("NOT ((IsNull(F, '') = N'A'))", getSqlCondition.Invoke(not, new object[] { tables, false }));
        }
    }
}
