using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;

namespace Quaretix.InShop.MoneySxConnectors
{
	/// <summary>
	/// Connector to the SQL database of Money S4/S5 (Money Sx): the shop's importer reads the
	/// records through MoneySxXmlDocumentReader, the exporter writes through MoneySxXmlDocumentWriter;
	/// the stylesheets get the MoneySxXslExtension of this connector.
	/// </summary>
	public class MoneySxConnector : SqlDataConnector
	{
		public MoneySxConnector(string configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configurationPath, relationDatabase, dataStore)
		{
		}

		public MoneySxConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configuration, relationDatabase, dataStore)
		{
		}

		/// <summary>Name of the shop database the Money queries join ([:eShopDbName:]).</summary>
		private string GetEShopDbName()
		{
			if (DataStore != null && !string.IsNullOrEmpty(DataStore.DBName)) return DataStore.DBName;
			DBEngine dbEngine = GetDbEngine();
			return dbEngine == null ? null : new SqlConnectionStringBuilder(dbEngine.ConnectionString).InitialCatalog;
		}

		protected override SQLDataProvider CreateSqlDataProvider()
		{
			return new MoneySxSQLDataProvider(Configuration, relationDatabase, GetEShopDbName());
		}

		public MoneySxSQLDataProvider getSqlDataProvider()
		{
			return (MoneySxSQLDataProvider)GetSqlDataProvider();
		}

		protected override DataConnectorTransformator GetDataTransformator()
		{
			DataConnectorTransformator transformator = base.GetDataTransformator();
			transformator.XslExtensions.Add(new XslExtensionItem(new MoneySxXslExtension(Configuration, relationDatabase, this)));
			return transformator;
		}

		public override IXmlInshopDocumentReader GetXmlReader()
		{
			return new MoneySxXmlDocumentReader(this);
		}

		public override IXmlInshopDocumentWriter GetXmlWriter()
		{
			return new MoneySxXmlDocumentWriter(this);
		}
	}

	/// <summary>
	/// SQL side of the Money Sx connector: the Money database, the e-shop of Money the exchange
	/// belongs to (eShopGUID) and the shop database its queries join.
	/// </summary>
	public class MoneySxSQLDataProvider : SQLDataProvider
	{
		private string _eShopDbName;

		public MoneySxSQLDataProvider(Configuration configuration, IRelationDatabase relationDatabase, string eShopDbName)
			: base(configuration, relationDatabase)
		{
			_eShopDbName = eShopDbName;
		}

		public string eShopDbName
		{
			get { return _eShopDbName; }
		}

		public string eShopGUID
		{
			get { return Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value; }
		}

		public MoneySxPreferenceWraper PreferenceWrapper
		{
			get { return Configuration.GetPreferenceWraper<MoneySxPreferenceWraper>(); }
		}

		/// <summary>Mapping of Money flags and product keys to shop properties.</summary>
		public System.Collections.Generic.List<Mapping> FlagsMapping
		{
			get { return Configuration.FlagsTypesMapping; }
		}
	}
}
