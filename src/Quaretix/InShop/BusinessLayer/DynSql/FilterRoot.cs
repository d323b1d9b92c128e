/*
 * Root of a filter tree that can copy itself. Copy makes a new root with the same operator
 * settings, then the recursive CopyChildItems rebuilds every value and group through the target's
 * own AddFilterValue and AddFilterOperator calls, so the copy shares no child nodes with the
 * source.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Root group of a filter tree; it also holds the parameters and joins collected while the tree
    /// is rendered.
    /// </summary>
    public class FilterRoot : FilterBindOperator
    {
        public FilterRoot()
            : base()
        {
        }

        /// <summary>
        /// Deep copy of the tree; values keep their constraint, operator and value.
        /// </summary>
        public FilterRoot Copy()
        {
            FilterRoot result = new FilterRoot();
            result.EnumOperator = this.EnumOperator;
            result.Bindoperator = this.Bindoperator;
            result.FullTextSearchInGroup = this.FullTextSearchInGroup;
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Appends copies of this root's children to target.
        /// </summary>
        public void CopyTo(FilterBindOperator target)
        {
            // Children are appended, not swapped in, so whatever target already holds stays there
            // alongside the copies.
            CopyChildItems(this, target);
        }

        /// <summary>
        /// Recurses once per nested group, so the recursion depth follows the tree's nesting; a
        /// child that is neither a value nor a group is not copied.
        /// </summary>
        private static void CopyChildItems(FilterBindOperator source, FilterBindOperator target)
        {
            foreach (IFilter item in source.ChildItems)
            {
                if (item is WhereFilterValue)
                {
                    WhereFilterValue srcValue = (WhereFilterValue)item;
                    // AddFilterValue creates and attaches the node, and the remaining properties
                    // are then copied one by one, so a property left out of this list would be
                    // lost in every copy.
                    WhereFilterValue newValue = target.AddFilterValue(srcValue.ConstraintConfig);
                    newValue.CompareOperator = srcValue.CompareOperator;
                    newValue.Value = srcValue.Value;
                    newValue.ValueAsParameter = srcValue.ValueAsParameter;
                    newValue.CurrentLanguageTerm = srcValue.CurrentLanguageTerm;
                    newValue.WhereConstraint = srcValue.WhereConstraint;
                }
                else if (item is FilterBindOperator)
                {
                    FilterBindOperator srcOperator = (FilterBindOperator)item;
                    FilterBindOperator newOperator = target.AddFilterOperator(srcOperator.EnumOperator);
                    newOperator.Bindoperator = srcOperator.Bindoperator;
                    newOperator.FullTextSearchInGroup = srcOperator.FullTextSearchInGroup;
                    // Language exists only on contains groups, so it is copied only when the
                    // source group is one.
                    if (srcOperator is FilterContainsBindOperator)
                        ((FilterContainsBindOperator)newOperator).Language = ((FilterContainsBindOperator)srcOperator).Language;
                    CopyChildItems(srcOperator, newOperator);
                }
            }
        }
    }
}
