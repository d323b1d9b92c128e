namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// One condition of a filter level: constraint, operator and value; PropertyUID names the
    /// product property of a parameter search condition.
    /// </summary>
    public class SelectCondition
    {
        private Constraint constraint = null;
        private EnumSearchOperator searchOperator = EnumSearchOperator.ISEQUAL;
        private object value = null;
        private string propertyUID = null;

        public Constraint Constraint
        {
            get { return constraint; }
            set { constraint = value; }
        }

        public EnumSearchOperator SearchOperator
        {
            get { return searchOperator; }
            set { searchOperator = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public string PropertyUID
        {
            get { return propertyUID; }
            set { propertyUID = value; }
        }
    }
}
