using System;
using System.ComponentModel;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// One level of a user filter: conditions joined by the logical operator, and nested levels.
    /// </summary>
    public class FilterLevel
    {
        private EnumLogicalOperator logicalOperator = EnumLogicalOperator.AND;
        private BindingList<SelectCondition> selectConditions = new BindingList<SelectCondition>();
        private BindingList<FilterLevel> childLevels = new BindingList<FilterLevel>();

        public EnumLogicalOperator LogicalOperator
        {
            get { return logicalOperator; }
            set { logicalOperator = value; }
        }

        public BindingList<SelectCondition> SelectConditions
        {
            get { return selectConditions; }
        }

        public BindingList<FilterLevel> ChildLevels
        {
            get { return childLevels; }
        }

        /// <summary>
        /// True when this level or a nested one holds a parameter search condition.
        /// </summary>
        public bool IsParamSearch()
        {
            foreach (SelectCondition condition in SelectConditions)
                if (condition.Constraint != null && condition.Constraint.IsParamSearch())
                    return true;
            foreach (FilterLevel level in ChildLevels)
                if (level.IsParamSearch())
                    return true;
            return false;
        }

        /// <summary>
        /// True when a parameter search condition names no property.
        /// </summary>
        public bool IsInvalidParamSearch()
        {
            foreach (SelectCondition condition in SelectConditions)
                if (condition.Constraint != null && condition.Constraint.IsParamSearch() && string.IsNullOrEmpty(condition.PropertyUID))
                    return true;
            foreach (FilterLevel level in ChildLevels)
                if (level.IsInvalidParamSearch())
                    return true;
            return false;
        }

        public void SetValueInConditions(object value, bool onlyWhenEmpty)
        {
            foreach (SelectCondition condition in SelectConditions)
                if (!onlyWhenEmpty || condition.Value == null)
                    condition.Value = value;
            foreach (FilterLevel level in ChildLevels)
                level.SetValueInConditions(value, onlyWhenEmpty);
        }

        /// <summary>
        /// True when a boolean condition has no value.
        /// </summary>
        public bool getNeedValue()
        {
            foreach (SelectCondition condition in SelectConditions)
                if (condition.Value == null && condition.Constraint != null && condition.Constraint.DataType == typeof(bool))
                    return true;
            foreach (FilterLevel level in ChildLevels)
                if (level.getNeedValue())
                    return true;
            return false;
        }

        /// <summary>
        /// True when a condition on the named constraint holds a non-empty value.
        /// </summary>
        public bool ContainsConstraint(string constraintName)
        {
            foreach (SelectCondition condition in SelectConditions)
                if (condition.Constraint != null && string.Equals(condition.Constraint.ConstraintName, constraintName, StringComparison.OrdinalIgnoreCase)
                    && condition.Value != null && condition.Value.ToString() != string.Empty)
                    return true;
            foreach (FilterLevel level in ChildLevels)
                if (level.ContainsConstraint(constraintName))
                    return true;
            return false;
        }

        /// <summary>
        /// Counts the conditions whose constraint has the given data type, with nested levels when
        /// recursive is set.
        /// </summary>
        public int getCountOfType(Type type, bool recursive)
        {
            int count = 0;
            foreach (SelectCondition condition in SelectConditions)
                if (condition.Constraint != null && condition.Constraint.DataType == type)
                    count++;
            if (recursive)
                foreach (FilterLevel level in ChildLevels)
                    count += level.getCountOfType(type, true);
            return count;
        }

        /// <summary>
        /// Copies the level deeply: new conditions and new nested levels.
        /// </summary>
        public void CopyTo(FilterLevel target)
        {
            target.LogicalOperator = LogicalOperator;
            target.SelectConditions.Clear();
            foreach (SelectCondition condition in SelectConditions)
            {
                SelectCondition newCondition = new SelectCondition();
                newCondition.Constraint = condition.Constraint;
                newCondition.SearchOperator = condition.SearchOperator;
                newCondition.Value = condition.Value;
                newCondition.PropertyUID = condition.PropertyUID;
                target.SelectConditions.Add(newCondition);
            }
            target.ChildLevels.Clear();
            foreach (FilterLevel level in ChildLevels)
            {
                FilterLevel newLevel = new FilterLevel();
                level.CopyTo(newLevel);
                target.ChildLevels.Add(newLevel);
            }
        }
    }
}
