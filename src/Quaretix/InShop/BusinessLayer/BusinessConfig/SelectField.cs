using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Extra field a query can return for one constraint: SQL expression and the column name it
    /// comes under.
    /// </summary>
    public class AvalaibleSelectField
    {
        private string _Constraint;
        public string Constraint
        {
            get { return _Constraint; }
            set { _Constraint = value; }
        }

        private string _SqlExpression;
        public string SqlExpression
        {
            get { return _SqlExpression; }
            set { _SqlExpression = value; }
        }

        private string _SqlFieldName;
        public string SqlFieldName
        {
            get { return _SqlFieldName; }
            set { _SqlFieldName = value; }
        }

        public AvalaibleSelectField()
        {
        }

        public AvalaibleSelectField(XmlNode node)
        {
            BusinessLayerConfig.LoadAttributesFromNode(this, node);
        }
    }

    /// <summary>
    /// Field returned by a stored procedure, or a field selected in a DynSql request
    /// (then bound to its ConstraintDef).
    /// </summary>
    public class SelectField : AvalaibleSelectField
    {
        /// <summary>
        /// A field, not a property, so the config save/load by reflection leaves it out.
        /// </summary>
        public ConstraintDef ConstraintDef;

        public SelectField()
        {
        }

        public SelectField(XmlNode node)
            : base(node)
        {
        }

        public SelectField(ConstraintDef constraintDef)
        {
            ConstraintDef = constraintDef;
            Constraint = constraintDef.Name;
        }
    }
}
