using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
	/// <summary>
	/// Designer side of a data connector: writes the Designer settings into the connector's
	/// configuration (GenerateConfig), tests the connection and gives the convertor of old data.
	/// </summary>
	public abstract class DataConnectorManager
	{
		/// <summary>Separator of the parts of a stored mapping ("InShopCode@ExternalCode@").</summary>
		public const char MappingSeparator = '@';

		private DesignerInfrastructure _infrastructure;
		private ExportSchemaSetuper _exportSchemaSetuper;
		private DataConnectorConvertor _convertor;

		protected DataConnectorManager(DesignerInfrastructure infrastructure)
		{
			_infrastructure = infrastructure;
		}

		public DesignerInfrastructure Infrastructure
		{
			get { return _infrastructure; }
		}

		public string CatalogueImportSchemaPath { get; set; }
		public string OrdersImportSchemaPath { get; set; }
		public string CustomerImportSchemaPath { get; set; }
		public string StoreStatesImportSchemaPath { get; set; }
		public string CustomerExportSchemaPath { get; set; }
		public string OrdersExportSchemaPath { get; set; }

		/// <summary>Stored values of the transfer rules of exported objects.</summary>
		public ExportSchemaSetuper ExportSchemaSetuper
		{
			get
			{
				if (_exportSchemaSetuper == null) _exportSchemaSetuper = new ExportSchemaSetuper(_infrastructure.SQLConfig);
				return _exportSchemaSetuper;
			}
		}

		/// <summary>Convertor of the data of former versions (made once).</summary>
		public DataConnectorConvertor Convertor
		{
			get
			{
				if (_convertor == null) _convertor = GetConvertor();
				return _convertor;
			}
		}

		public abstract ValidResult GenerateConfig();
		public abstract bool IsConnected();
		protected abstract DataConnectorConvertor GetConvertor();

		/// <summary>Connector ready to run with the current settings; null when they are not valid.</summary>
		public abstract Quaretix.InShop.DataConnectors.DataConnector GetPreparedConnector(out ValidResult validResult);

		/// <summary>
		/// Writes the InShop import schema of one run to path: the parts of the customer, orders,
		/// catalogue and store-state schemas under one EXCHANGE root, each part carrying the mode
		/// it is imported in as ItemImportMode (None = not imported).
		/// </summary>
		public void GenerateInShopImportSchema(string path, Mode accounts, Mode orders, Mode products, Mode store)
		{
			XmlDocument schema = new XmlDocument();
			schema.AppendChild(schema.CreateElement("EXCHANGE"));
			AppendSchema(schema, CustomerImportSchemaPath, "ItemImportMode", accounts);
			AppendSchema(schema, OrdersImportSchemaPath, "ItemImportMode", orders);
			AppendSchema(schema, CatalogueImportSchemaPath, "ItemImportMode", products);
			AppendSchema(schema, StoreStatesImportSchemaPath, "ItemImportMode", store);
			schema.Save(path);
		}

		/// <summary>Export counterpart of GenerateInShopImportSchema (customers and orders, ItemExportMode).</summary>
		public void GenerateInShopExportSchema(string path, Mode accounts, Mode orders)
		{
			XmlDocument schema = new XmlDocument();
			schema.AppendChild(schema.CreateElement("EXCHANGE"));
			AppendSchema(schema, CustomerExportSchemaPath, "ItemExportMode", accounts);
			AppendSchema(schema, OrdersExportSchemaPath, "ItemExportMode", orders);
			schema.Save(path);
		}

		private static void AppendSchema(XmlDocument schema, string partPath, string modeAttribute, Mode mode)
		{
			if (string.IsNullOrEmpty(partPath) || !File.Exists(partPath)) return;
			XmlDocument part = new XmlDocument();
			part.Load(partPath);
			if (part.DocumentElement == null) return;
			foreach (XmlNode node in part.DocumentElement.ChildNodes)
			{
				if (!(node is XmlElement)) continue;
				XmlElement element = (XmlElement)schema.ImportNode(node, true);
				element.SetAttribute(modeAttribute, mode.ToString());
				schema.DocumentElement.AppendChild(element);
			}
		}

		/// <summary>Store the exchange runs for.</summary>
		public DataStoreInfo getDataStore()
		{
			return new DataStoreInfo(_infrastructure.WarehouseInfo.DBServerName, _infrastructure.WarehouseInfo.DBName, _infrastructure.WarehouseInfo.ShopName);
		}

		/// <summary>Fills the mapping of the configuration from the stored mapping strings.</summary>
		protected void PrepareMapping(List<Mapping> mapping, List<string> values)
		{
			mapping.Clear();
			if (values == null) return;
			foreach (string value in values)
			{
				Mapping item = ParseMapping(value);
				if (!string.IsNullOrEmpty(item.InShopCode)) mapping.Add(item);
			}
		}

		/// <summary>Standard VAT rate of every country (country code -> rate).</summary>
		protected void PrepareDefaultStandardRateMapping(List<Mapping> mapping, IEnumerable countryRates)
		{
			mapping.Clear();
			foreach (CountryVATRate rate in countryRates)
			{
				Country country = _infrastructure.BusinessCore.GetCountry(rate.IDCountry);
				if (country != null)
					mapping.Add(new Mapping(System.Convert.ToString(rate.Rate, CultureInfo.InvariantCulture), country.UniqueID));
			}
		}

		/// <summary>
		/// Mapping from its stored form "InShopCode@ExternalCode@name:value#name:value".
		/// </summary>
		public static Mapping ParseMapping(string value)
		{
			string[] parts = (value ?? string.Empty).Split(MappingSeparator);
			Mapping mapping = new Mapping();
			mapping.InShopCode = parts.Length > 0 ? parts[0] : string.Empty;
			mapping.ExternalCode = parts.Length > 1 ? parts[1] : string.Empty;
			if (parts.Length > 2 && parts[2].Length > 0)
			{
				foreach (string parameter in parts[2].Split('#'))
				{
					int pos = parameter.IndexOf(':');
					if (pos < 0) mapping.Parameters.Add(new Parameter(parameter, string.Empty));
					else mapping.Parameters.Add(new Parameter(parameter.Substring(0, pos), parameter.Substring(pos + 1)));
				}
			}
			return mapping;
		}

		public static string ParseMapping(Mapping mapping)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(mapping.InShopCode).Append(MappingSeparator).Append(mapping.ExternalCode).Append(MappingSeparator);
			for (int i = 0; i < mapping.Parameters.Count; i++)
				sb.Append(i == 0 ? "" : "#").Append(mapping.Parameters[i].Name).Append(':').Append(mapping.Parameters[i].Value);
			return sb.ToString();
		}
	}
}
