using System;

namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// The constraint of the business configuration that a filter condition tests.
    /// </summary>
    public class Constraint
    {
        private string constraintName = string.Empty;
        private Type dataType = typeof(string);

        public string ConstraintName
        {
            get { return constraintName; }
            set { constraintName = value; }
        }

        public Type DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// Property value constraints (PropertyTextValue, PropertyNumericValue) belong to the
        /// parameter search, which pairs them with the PropertyID of the condition's property.
        /// </summary>
        public bool IsParamSearch()
        {
            return constraintName != null && constraintName.StartsWith("Property", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(constraintName, "PropertyID", StringComparison.OrdinalIgnoreCase);
        }
    }
}
