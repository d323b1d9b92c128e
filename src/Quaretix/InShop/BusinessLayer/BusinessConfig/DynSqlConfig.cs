/*
 * Extends SqlReadQueryConfig with five query body templates and three lists: the where conditions,
 * the orderings and the extra select fields the query accepts. The lists are created with the
 * object and exposed without setters, so callers add to those same instances rather than replacing
 * them. Both constructors only pass the configuration, plus the XML node when given, to the base
 * class. Nothing in this class fills the bodies or the lists.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Read query given as SQL templates (SQLQUERY in sqlquery_cfg.xml), one per procedure type,
    /// with the where constraints, orderings and extra fields it supports.
    /// </summary>
    public class DynSqlConfig : SqlReadQueryConfig
    {
        /// <summary>
        /// This body and the four below start null until something assigns them.
        /// </summary>
        private string _QueryBody;
        public string QueryBody
        {
            get { return _QueryBody; }
            set { _QueryBody = value; }
        }

        private string _CountQueryBody;
        public string CountQueryBody
        {
            get { return _CountQueryBody; }
            set { _CountQueryBody = value; }
        }

        private string _PageQueryBody;
        public string PageQueryBody
        {
            get { return _PageQueryBody; }
            set { _PageQueryBody = value; }
        }

        private string _RandomQueryBody;
        public string RandomQueryBody
        {
            get { return _RandomQueryBody; }
            set { _RandomQueryBody = value; }
        }

        private string _MinMaxQueryBody;
        public string MinMaxQueryBody
        {
            get { return _MinMaxQueryBody; }
            set { _MinMaxQueryBody = value; }
        }

        /// <summary>
        /// This list and the two below are never null, since they exist from construction. Code can
        /// enumerate them even when nothing was configured.
        /// </summary>
        private List<AvailableWhereConstraint> _AvalaibleWhereConstraints = new List<AvailableWhereConstraint>();
        public List<AvailableWhereConstraint> AvalaibleWhereConstraints
        {
            get { return _AvalaibleWhereConstraints; }
        }

        private List<AvalaibleOrderByConstraint> _AvalaibleOrderByConstraints = new List<AvalaibleOrderByConstraint>();
        public List<AvalaibleOrderByConstraint> AvalaibleOrderByConstraints
        {
            get { return _AvalaibleOrderByConstraints; }
        }

        private List<AvalaibleSelectField> _AvalaibleSelectFields = new List<AvalaibleSelectField>();
        public List<AvalaibleSelectField> AvalaibleSelectFields
        {
            get { return _AvalaibleSelectFields; }
        }

        public DynSqlConfig(BusinessLayerConfig Config)
            : base(Config)
        {
        }

        public DynSqlConfig(BusinessLayerConfig Config, XmlNode Node)
            : base(Config, Node)
        {
        }
    }
}
