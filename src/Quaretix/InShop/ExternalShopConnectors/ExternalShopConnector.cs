/*
 * Fits another e-shop's data into the DataConnector base: both constructors pass the configuration
 * (as a path or as an object), the data store and the relation database to the base class, and the
 * overrides build the data provider and the transformator on the same configuration and the
 * relation database from GetRelationDatabase.
 */
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.ExternalShopConnectors
{
	/// <summary>
	/// Connector importing the data files (customers, orders, stock) of another e-shop.
	/// </summary>
	public sealed class ExternalShopConnector : DataConnector
	{
		public ExternalShopConnector(string configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configurationPath, dataStore, relationDatabase)
		{
		}

		public ExternalShopConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configuration, dataStore, relationDatabase)
		{
		}

		protected override DataProvider GetDataProvider()
		{
			return new ExternalShopDataProvider(Configuration, GetRelationDatabase());
		}

		protected override IRelationDatabase GetRelationDatabase()
		{
			return relationDatabase;
		}

		protected override DataConnectorTransformator GetDataTransformator()
		{
			DataConnectorTransformator transformator = new DataConnectorTransformator(Configuration, GetRelationDatabase());
			// The transformator is tagged with the name of this class, "ExternalShopConnector".
			transformator.ConnectorTypeName = typeof(ExternalShopConnector).Name;
			return transformator;
		}
	}
}
