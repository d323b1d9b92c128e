/*
 * The base class holds one ordering's SQL expression, its encrypted variant and a join, loaded
 * from an XML node or set by hand. The derived class adds a descending flag. Its copy constructor
 * turns an offered ordering into a chosen one, and ToStoreProcSql renders that as an ORDER BY
 * item.
 */
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Ordering a dynamic SQL query offers for one constraint.
    /// </summary>
    public class AvalaibleOrderByConstraint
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

        private string _Join;
        public string Join
        {
            get { return _Join; }
            set { _Join = value; }
        }

        public AvalaibleOrderByConstraint()
        {
        }

        public AvalaibleOrderByConstraint(XmlNode node)
        {
            BusinessLayerConfig.LoadAttributesFromNode(this, node);
        }
    }

    /// <summary>
    /// ORDER BY item of a stored procedure definition.
    /// </summary>
    public class OrderByConstraint : AvalaibleOrderByConstraint
    {
        private bool _IsDesc = false;
        public bool IsDesc
        {
            get { return _IsDesc; }
            set { _IsDesc = value; }
        }

        public OrderByConstraint()
        {
        }

        public OrderByConstraint(XmlNode node)
            : base(node)
        {
        }

        /// <summary>
        /// Copies the four values one by one. IsDesc stays false, so the copy sorts ascending until
        /// the flag is set.
        /// </summary>
        public OrderByConstraint(AvalaibleOrderByConstraint availConstraint)
        {
            Constraint = availConstraint.Constraint;
            SqlExpression = availConstraint.SqlExpression;
            SqlExpressionEncrypted = availConstraint.SqlExpressionEncrypted;
            Join = availConstraint.Join;
        }

        public string ToStoreProcSql()
        {
            // For example, SqlExpression "o.Created" with IsDesc true gives "o.Created DESC", and
            // with IsDesc false gives the expression alone. The join and the encrypted expression
            // play no part in this text.
            return SqlExpression + (IsDesc ? " DESC" : string.Empty);
        }
    }
}
