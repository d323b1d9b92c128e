using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Query of a collection: name of the query in sqlquery_cfg.xml and the tables its rows map to.
    /// </summary>
    public class CollectionSqlQuery
    {
        private string _Identity = string.Empty;
        public string Identity
        {
            get { return _Identity; }
            set { _Identity = value; }
        }

        private MappedTableList _MappedTables = new MappedTableList();
        public MappedTableList MappedTables
        {
            get { return _MappedTables; }
        }

        public CollectionSqlQuery()
        {
        }

        public CollectionSqlQuery(XmlNode node)
        {
            BusinessLayerConfig.LoadFromNode(this, node);
            _MappedTables.QueryName = _Identity;
        }
    }
}
