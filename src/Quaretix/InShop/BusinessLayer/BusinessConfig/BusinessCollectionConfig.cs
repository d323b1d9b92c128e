/*
 * Describes a configured collection: the name of its item type, a lookup of that item's
 * BusinessObjectConfig, and a list of named SQL queries whose definitions live in the shared
 * BusinessLayerConfig. A query is found here by its identity and then resolved to a
 * SqlReadQueryConfig through that config.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class BusinessCollectionConfig : ObjectBaseConfig
	{

		string _SubItem;
		public string SubItem
		{
			get { return _SubItem; }
			set { _SubItem = value; }
		}
		BusinessObjectConfig _subitemConfig;
		public BusinessObjectConfig SubItemConfig
		{
			get { return getSubitemConfig(); }
		}


		List<CollectionSqlQuery> _SqlQueries = new List<CollectionSqlQuery>();
		public List<CollectionSqlQuery> SqlQueries
		{
			get { return _SqlQueries; }
		}




		public BusinessCollectionConfig(BusinessLayerConfig Config)
		{
			_Config = Config;
		}
		internal BusinessCollectionConfig(BusinessLayerConfig Config, System.Xml.XmlNode node)
		{
			_Config = Config;
			BusinessLayerConfig.LoadFromNode(this, node);
		}



		public CollectionSqlQuery AddNewSqlQuery()
		{
			CollectionSqlQuery newSqlQuery = new CollectionSqlQuery();
			SqlQueries.Add(newSqlQuery);
			return newSqlQuery;
		}



		public CollectionSqlQuery GetSqlQuery(string name)
		{
			// Matches Identity against the name ignoring case; the first match wins, and null is
			// returned when none matches.
			foreach (CollectionSqlQuery collSql in SqlQueries)
				if (collSql.Identity.ToLower().CompareTo(name.ToLower()) == 0) return collSql;
			return null;
		}

		public SqlReadQueryConfig GetQuery(CollectionSqlQuery CollQuery)
		{
			return (SqlReadQueryConfig)_Config.SqlQueryConfigs[CollQuery.Identity];
		}


		private BusinessObjectConfig getSubitemConfig()
		{
			if (_subitemConfig != null) return _subitemConfig;

			// Takes the text after the last dot and upper-cases it, so "Shop.Product" gives
			// "PRODUCT"; with no dot, the whole name is used. A null lookup result is not cached,
			// so the next call searches again.
			string SubItemTypeName = SubItem.Substring(SubItem.LastIndexOf(".") + 1).ToUpper();
			BusinessObjectConfig subItemConfig = (BusinessObjectConfig)_Config.BusinessObjects[SubItemTypeName];
			_subitemConfig = subItemConfig;
			return subItemConfig;
		}

	}
}
