using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneyS5Connectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.MoneyS5
{
	/// <summary>
	/// Links products, orders and customers of the Money S5 e-shop (read by the connector in
	/// conversion mode) to the shop's records: products by catalogue number, orders by document
	/// number, customers by e-mail (user name).
	/// </summary>
	public class MoneyS5ConnectorConvertor : DataConnectorConvertor
	{
		private const string ConvertorKey = "MONEYS5CONNECTORCONVERTOR_{0}";

		private MoneyS5ConnectorManager connectorManager;

		public MoneyS5ConnectorConvertor(BusinessCore businessCore, MoneyS5ConnectorManager connectorManager)
			: base(businessCore, "MoneyS5Connector")
		{
			this.connectorManager = connectorManager;
		}

		protected override Quaretix.InShop.DataConnectors.DataConnector GetDataConnector()
		{
			this.connectorManager.GenerateConfig();
			Configuration configuration = ConfigurationManager.Load(this.connectorManager.Setuper.ConfigurationPath);
			return new MoneyS5Connector(configuration, new XmlRelationDatabase(), null) { Conversion = Mode.OnReverse };
		}

		/// <summary>One conversion an e-shop of Money S5 (a long key is replaced by its stable hash).</summary>
		protected override string GetConvertorKey()
		{
			string eShop = this.connectorManager.Settings.eShopGUID;
			if (string.IsNullOrEmpty(eShop))
				throw new Exception("Nebyl nastaven eShop Money S5.");
			string key = string.Format(ConvertorKey, eShop);
			if (key.Length > 50)
				key = string.Format(ConvertorKey, GetKeyStableHashCode(eShop).ToString());
			return key;
		}

		protected override void ConvertProduct(XmlReader reader)
		{
			this.RelationDatabaseUpdate(this.GetProductUniqueID(reader["catalogueNumber"]), reader["externalID"], "Products");
		}

		protected override void ConvertOrder(XmlReader reader)
		{
			this.RelationDatabaseUpdate(this.GetOrderUniqueID(reader["numberOrder"]), reader["externalID"], "Orders");
		}

		protected override void ConvertCustomer(XmlReader reader)
		{
			this.RelationDatabaseUpdate(this.GetAccountUniqueID(reader["email"]), reader["externalID"], "Customers");
		}
	}
}
