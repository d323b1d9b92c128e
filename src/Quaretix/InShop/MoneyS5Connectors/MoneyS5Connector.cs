using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.MoneyS5Connectors
{
	/// <summary>
	/// Connector of Money S5: the transforms of the configuration exchange the files in the folders
	/// Money S5 reads and writes itself (MoneyS5DataProvider only reports completion).
	/// </summary>
	public sealed class MoneyS5Connector : DataConnector
	{
		private Mode _conversion;

		public MoneyS5Connector(string configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configurationPath, dataStore, relationDatabase)
		{
		}

		public MoneyS5Connector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configuration, dataStore, relationDatabase)
		{
		}

		/// <summary>Conversion of the relations of former versions (MoneyS5ConnectorConvertor).</summary>
		[ExchangeEntityMapper]
		public Mode Conversion
		{
			get { return _conversion; }
			set { _conversion = value; }
		}

		protected override DataProvider GetDataProvider()
		{
			return new MoneyS5DataProvider(Configuration, GetRelationDatabase());
		}

		protected override IRelationDatabase GetRelationDatabase()
		{
			return relationDatabase;
		}

		protected override DataConnectorTransformator GetDataTransformator()
		{
			DataConnectorTransformator transformator = new DataConnectorTransformator(Configuration, GetRelationDatabase());
			transformator.ConnectorTypeName = typeof(MoneyS5Connector).Name;
			return transformator;
		}
	}
}
