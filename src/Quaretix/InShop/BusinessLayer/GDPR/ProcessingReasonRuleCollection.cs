/*
 * Holds processing-reason rules and lets callers narrow them to built-in rules only. BuiltInOnly
 * adds or removes an equality filter on the "BuiltIn" constraint, keeping the query filter
 * (DynamicSql) and the view filter (ViewFilter) in step. FindRule looks through the rules already
 * in the collection.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class ProcessingReasonRuleCollection : BasicCollection
    {
        public ProcessingReasonRuleCollection(BusinessCore core, string Name) : base (core, Name) {}

        public ProcessingReasonRuleCollection(BasicCollection parentCollection) : base(parentCollection) {}

        protected ProcessingReasonRuleCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner) {}

        public ProcessingReasonRuleCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) {}

        protected ProcessingReasonRuleCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner) : base(inpBussinessCore, objAttrsList, Owner) {}

        /// <summary>
        /// Reads back as true only when an ISEQUAL filter on "BuiltIn" is applied in DynamicSql
        /// with a non-null value equal to 1; the ViewFilter is not consulted.
        /// </summary>
        public bool BuiltInOnly
        {
            get
            {
                DynSql.WhereFilterValue filter = DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", DynSql.EnumCompareOperator.ISEQUAL);
                return (filter != null) && (filter.Value != null) && ((int)filter.Value == 1);
            }
            set
            {
                // Acts only on a real change, so setting true twice does not stack a second pair
                // of filters, and setting false when no filter is applied does nothing.
                if (!BuiltInOnly && value == true)
                {
                    DynSql.WhereFilterValue filter = DynamicSql.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("BuiltIn"));
                    filter.Value = 1;
                    filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;

                    filter = ViewFilter.FilterRoot.AddFilterValue(BusinessCore.Config.GetConstraint("BuiltIn"));
                    filter.Value = 1;
                    filter.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                }
                else if (BuiltInOnly && value == false)
                {
                    DynSql.WhereFilterValue filter = DynamicSql.FilterRoot.IsAppliedConstr("BuiltIn", DynSql.EnumCompareOperator.ISEQUAL);
                    // No null check is needed here because BuiltInOnly being true means this
                    // filter was found; the ViewFilter copy is checked because it may be absent.
                    DynamicSql.FilterRoot.RemoveFilterValue(filter);

                    filter = ViewFilter.FilterRoot.IsAppliedConstr("BuiltIn", DynSql.EnumCompareOperator.ISEQUAL);
                    if (filter != null) ViewFilter.FilterRoot.RemoveFilterValue(filter);
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first rule matching kind, rule type and order state, or
        /// null when none match or the collection is empty; kind must not be null since its ID is
        /// read on every pass.
        /// </summary>
        public virtual ProcessingReasonRule FindRule(ProcessingReasonKind kind, EnumProcessingReasonRule ruleType, short OrderState)
        {
            for (int i = 0; i < this.Count; i++)
            {
                ProcessingReasonRule item = this[i] as ProcessingReasonRule;
                if (item.IDProcessingReasonKind == kind.IDProcessingReasonKind && item.RuleType == ruleType && item.OrderState == OrderState)
                    return item;
            }
            return null;
        }
    }
}
