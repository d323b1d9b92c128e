/*
 * Represents a where constraint that sits under a BindOperator parent. It can render itself as
 * "definition operator @parameter" text.
 */
using System.Xml;
using System.Text;
using System.Web;
using System.Data;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    public class WhereConstraint : AvailableWhereConstraint,ITreeNode 
    {
        private string _DynSqlDefinition;
        private string _Operator;
        private BindOperator _Parent;

        public WhereConstraint()
        {

            
        }

        public WhereConstraint(XmlNode node)
            : base(node)
        { 
        }
               
        public WhereConstraint(BindOperator Parent, AvailableWhereConstraint availConstr) :this(Parent)
        {
            _DynSqlDefinition = availConstr.SqlExpression;
            this.Constraint = availConstr.Constraint;
            this.SqlExpression = "@" + Constraint;
        }

        /// <summary>
        /// Reads attributes only and does not call the XmlNode base constructor.
        /// </summary>
        public WhereConstraint(BindOperator Parent, XmlNode Node)
        {
            BusinessLayerConfig.LoadAttributesFromNode(this, Node);
            _Parent = Parent;  
        }

        public WhereConstraint(BindOperator Parent)
        {
            _Parent = Parent;

        }

        public string GetLabel()
        {
            return this.SqlExpression;
        }

        public string Operator
        {
            get { return _Operator;}
            set { _Operator = value; }
        }
       
        public string ToStoreProcSql()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this._DynSqlDefinition);
            sb.Append(" " + this.Operator+ " ");
            sb.Append(this.SqlExpression);

            return sb.ToString();
        }


    }
}
