using System;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneyConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.Money
{
	/// <summary>
	/// Links products, orders and customers of the Money agenda (read by the connector in conversion
	/// mode) to the shop's records: products by catalogue number, orders by document number,
	/// customers by e-mail (user name).
	/// </summary>
	public class MoneyConnectorConvertor : DataConnectorConvertor
	{
		private const string ConvertorKey = "MONEYCONNECTORCONVERTOR_{0}";

		private MoneyConnectorManager connectorManager;

		public MoneyConnectorConvertor(BusinessCore businessCore, MoneyConnectorManager connectorManager)
			: base(businessCore, "MoneyConnector")
		{
			this.connectorManager = connectorManager;
		}

		protected override Quaretix.InShop.DataConnectors.DataConnector GetDataConnector()
		{
			this.connectorManager.GenerateConfig();
			Configuration configuration = ConfigurationManager.Load(this.connectorManager.Setuper.ConfigurationPath);
			return new MoneyConnector(configuration, new XmlRelationDatabase(), null) { Conversion = Mode.OnReverse };
		}

		/// <summary>One conversion a Money agenda (a long name is replaced by its stable hash).</summary>
		protected override string GetConvertorKey()
		{
			string agenda = this.connectorManager.Settings.MoneyAgend;
			if (string.IsNullOrEmpty(agenda))
				throw new Exception("Nebyla nastavena agenda Money.");
			string key = string.Format(ConvertorKey, agenda);
			if (key.Length > 50)
				key = string.Format(ConvertorKey, GetKeyStableHashCode(agenda).ToString());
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
