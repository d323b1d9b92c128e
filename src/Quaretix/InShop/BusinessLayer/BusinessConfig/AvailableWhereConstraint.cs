/*
 * Holds the settings of one filterable constraint of a dynamic SQL query as plain string and flag
 * properties. The XML constructor fills them through BusinessLayerConfig.LoadAttributesFromNode.
 * The parameterless constructor leaves every string null and every flag false. Two helpers give
 * derived values: GetFullTextExpression falls back to SqlExpression when FullTextExpression is
 * null or empty, and GetDefLangTable returns DefLangTable as it is.
 */
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Where-condition a dynamic SQL query offers for one constraint: its SQL expression(s), joins
    /// and how the value is passed.
    /// </summary>
    public class AvailableWhereConstraint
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

        private string _SqlExpressionEncrypted;
        public string SqlExpressionEncrypted
        {
            get { return _SqlExpressionEncrypted; }
            set { _SqlExpressionEncrypted = value; }
        }

        private string _SqlJoin;
        public string SqlJoin
        {
            get { return _SqlJoin; }
            set { _SqlJoin = value; }
        }

        private string _SqlExpressionWithJoin;
        public string SqlExpressionWithJoin
        {
            get { return _SqlExpressionWithJoin; }
            set { _SqlExpressionWithJoin = value; }
        }

        private string _FullTextExpression;
        public string FullTextExpression
        {
            get { return _FullTextExpression; }
            set { _FullTextExpression = value; }
        }

        private string _DefLangTable;
        public string DefLangTable
        {
            get { return _DefLangTable; }
            set { _DefLangTable = value; }
        }

        private string _DefLangCondition;
        public string DefLangCondition
        {
            get { return _DefLangCondition; }
            set { _DefLangCondition = value; }
        }

        private string _IsEncryptedExpression;
        public string IsEncryptedExpression
        {
            get { return _IsEncryptedExpression; }
            set { _IsEncryptedExpression = value; }
        }

        /// <summary>
        /// Like the other flags below, this starts false and keeps that value unless something
        /// assigns it.
        /// </summary>
        private bool _EncryptedHasShortcut = false;
        public bool EncryptedHasShortcut
        {
            get { return _EncryptedHasShortcut; }
            set { _EncryptedHasShortcut = value; }
        }

        private string _UsageCondition;
        public string UsageCondition
        {
            get { return _UsageCondition; }
            set { _UsageCondition = value; }
        }

        private bool _AsParameter = false;
        public bool AsParameter
        {
            get { return _AsParameter; }
            set { _AsParameter = value; }
        }

        private bool _UseSQLExpression = false;
        public bool UseSQLExpression
        {
            get { return _UseSQLExpression; }
            set { _UseSQLExpression = value; }
        }

        private string _AddParameter;
        public string AddParameter
        {
            get { return _AddParameter; }
            set { _AddParameter = value; }
        }

        private bool _Reverse = false;
        public bool Reverse
        {
            get { return _Reverse; }
            set { _Reverse = value; }
        }

        /// <summary>
        /// No property is required here. Code that builds a constraint this way must set every
        /// property it needs by hand.
        /// </summary>
        public AvailableWhereConstraint()
        {
        }

        public AvailableWhereConstraint(XmlNode node)
        {
            // Any property that LoadAttributesFromNode does not assign keeps its field initializer
            // value: null for strings, false for flags.
            BusinessLayerConfig.LoadAttributesFromNode(this, node);
        }

        /// <summary>
        /// Sloupce pro fulltext (CONTAINS/FREETEXT); bez FullTextExpression se pouzije SqlExpression.
        /// </summary>
        public string GetFullTextExpression()
        {
            // For example, FullTextExpression "" and SqlExpression "p.Name" give "p.Name", while
            // FullTextExpression "p.Name, p.Descr" gives that list instead. When both are unset,
            // the result is null.
            return string.IsNullOrEmpty(_FullTextExpression) ? _SqlExpression : _FullTextExpression;
        }

        public string GetDefLangTable()
        {
            // There is no fallback here, so an unset DefLangTable comes back as null.
            return _DefLangTable;
        }
    }
}
