/*
 * Holds a tree of logical groups over WHERE constraints and renders it as one SQL condition
 * string. Each instance keeps an ordered list of child nodes, which are nested groups or
 * WhereConstraints, and the operator text that joins them. Trees are loaded recursively from XML
 * or built in code through the AddNew methods, which append to the current list and pass this
 * instance as parent. ToStoreProcSql recurses through the children and joins their non-empty SQL.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    public class BindOperator : ITreeNode
    {
        /// <summary>
        /// Inserted verbatim between child SQL fragments, so whatever text it holds ends up in the
        /// generated condition; it is AND until set.
        /// </summary>
        private string _Operator = "AND";

        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        private List<ITreeNode> _ChildItems = new List<ITreeNode>();

        public List<ITreeNode> ChildItems
        {
            get { return _ChildItems; }
            set { _ChildItems = value; }
        }

        protected BindOperator _Parent = null;

        public BindOperator(BindOperator Parent)
        {
            _Parent = Parent;
        }

        public BindOperator()
        {
        }

        /// <summary>
        /// Attributes are copied onto this instance first; then each node under CHILDITEMS becomes
        /// a child in document order, and a missing CHILDITEMS leaves the list empty.
        /// </summary>
        public BindOperator(XmlNode Node)
        {
            BusinessLayerConfig.LoadAttributesFromNode(this, Node);
            ITreeNode ChildNode;

            XmlNode nChildNode = Node.SelectSingleNode("CHILDITEMS");
            if (nChildNode != null)
            {
                foreach (XmlNode subNode in nChildNode.ChildNodes)
                {
                    // The name match ignores case; any child node with another name is read as a
                    // WhereConstraint.
                    if (subNode.Name.ToLower() == "bindoperator")
                        ChildNode = new BindOperator(this, subNode);
                    else
                        ChildNode = new WhereConstraint(this, subNode);
                    ChildItems.Add(ChildNode);
                }
            }
        }

        /// <summary>
        /// The chained constructor runs first and builds the whole subtree with this instance as
        /// the children's parent; only then is this node's own parent link set.
        /// </summary>
        public BindOperator(BindOperator Parent, XmlNode Node)
            : this(Node)
        {
            _Parent = Parent;
        }

        public string GetLabel()
        {
            return Operator;
        }

        public BindOperator AddNewBindOperator()
        {
            BindOperator retVal = new BindOperator(this);
            _ChildItems.Add(retVal);
            return retVal;
        }

        /// <summary>
        /// Searches only direct children, not nested groups, and returns the first WhereConstraint
        /// whose Constraint and Operator both equal the arguments under case-sensitive comparison,
        /// or null.
        /// </summary>
        public WhereConstraint FindWhereConstraint(string Name, string Operator)
        {
            foreach (ITreeNode Item in _ChildItems)
            {
                if (Item is WhereConstraint)
                {
                    if (((WhereConstraint)Item).Constraint == Name &&
                        ((WhereConstraint)Item).Operator == Operator)
                        return ((WhereConstraint)Item);
                }
            }
            return null;
        }

        public WhereConstraint AddNewWhereConstraint()
        {
            WhereConstraint retVal = new WhereConstraint(this);
            _ChildItems.Add(retVal);
            return retVal;
        }

        public WhereConstraint AddNewWhereConstraint(AvailableWhereConstraint availConstr)
        {
            WhereConstraint retVal = new WhereConstraint(this, availConstr);
            _ChildItems.Add(retVal);
            return retVal;
        }

        /// <summary>
        /// For children yielding x=1, an empty string and y=2 with operator OR, the result is (x=1)
        /// OR (y=2); with no children, or only empty ones, it is an empty string.
        /// </summary>
        public string ToStoreProcSql()
        {
            //Kazdy child se uzavre do zavorek a childs se spoji operatorem
            StringBuilder whereStr = new StringBuilder();

            //Nic nedelam, pokud je children prazdny
            if (_ChildItems.Count > 0)
            {
                //Operator se vklada pred kazdy child krome prvniho
                foreach (ITreeNode Node in _ChildItems)
                {
                    string childSql = Node.ToStoreProcSql();
                    if (String.IsNullOrEmpty(childSql))
                        continue;
                    if (whereStr.Length != 0)
                        whereStr.Append(" " + _Operator + " ");
                    // Each child is wrapped in parentheses so nested groups keep their own
                    // precedence; a child that yields no SQL is skipped.
                    whereStr.Append("(" + childSql + ")");
                }
            }
            return whereStr.ToString();
        }

        /// <summary>
        /// Pocet childs bez podminky pouziti; nepocitaji se AvailableWhereConstraint
        /// s nastavenou UsageCondition.
        /// </summary>
        public int UnconditionalChildItemsCount
        {
            get
            {
                int retVal = 0;
                // For children [WhereConstraint, AvailableWhereConstraint with a UsageCondition,
                // AvailableWhereConstraint without one] the count is 2.
                for (int i = 0; i < this.ChildItems.Count; i++)
                    if (this.ChildItems[i] is AvailableWhereConstraint)
                    {
                        AvailableWhereConstraint constr = this.ChildItems[i] as AvailableWhereConstraint;
                        if (String.IsNullOrEmpty(constr.UsageCondition))
                            retVal += 1;
                    }
                    else
                        retVal += 1;
                return retVal;
            }
        }

    }
}
