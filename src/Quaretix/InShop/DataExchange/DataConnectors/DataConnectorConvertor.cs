using System;
using System.IO;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
	/// <summary>
	/// Converts the relations of InShop and the external system made by former versions: the
	/// connector (in conversion mode) writes the external objects to files, each record is matched
	/// to its InShop object and the relation is stored. Done once per convertor key.
	/// </summary>
	public abstract class DataConnectorConvertor
	{
		private BusinessCore _businessCore;
		private string _connectorName;
		private DataConnectorRelationDatabase _relationDatabase;

		protected DataConnectorConvertor(BusinessCore businessCore, string connectorName)
		{
			_businessCore = businessCore;
			_connectorName = connectorName;
		}

		public BusinessCore BusinessCore
		{
			get { return _businessCore; }
		}

		protected abstract Quaretix.InShop.DataConnectors.DataConnector GetDataConnector();
		protected abstract string GetConvertorKey();
		protected abstract void ConvertProduct(XmlReader reader);
		protected abstract void ConvertOrder(XmlReader reader);
		protected abstract void ConvertCustomer(XmlReader reader);

		/// <summary>The conversion has not been done for this key yet.</summary>
		public bool IsConvertRequire()
		{
			return DBLastTransfer.getLastTransfer(_businessCore.DBEngineMod, GetConvertorKey(), "Convert").Value == System.Data.SqlTypes.SqlDateTime.MinValue.Value;
		}

		/// <summary>Runs the conversion; returns false when the connector failed.</summary>
		public bool Convert()
		{
			Quaretix.InShop.DataConnectors.DataConnector connector = GetDataConnector();
			Exception failure = null;
			connector.ExecuteFailed += delegate(object sender, ExecutedFailEventArgs e) { failure = e.Exception; };
			connector.ExecuteImport();
			if (failure != null) return false;
			if (connector is IContinuousDataAccessProvider)
			{
				// an SQL connector gives the records of its CONVERT_ documents through its reader
				foreach (string document in new string[] { "CONVERT_PRODUCT", "CONVERT_ORDER", "CONVERT_CUSTOMER" })
				{
					IXmlInshopDocumentReader documentReader = (connector as IContinuousDataAccessProvider).GetXmlReader();
					documentReader.Load(document + ".xml");
					for (int i = 0; i < documentReader.RecordNodes.Count; i++)
					{
						XmlNode node = documentReader.getNode(i);
						if (node != null)
							using (XmlReader reader = new XmlNodeReader(node))
								ConvertRecords(reader);
						documentReader.releaseNode(i);
					}
					documentReader.Release();
				}
			}
			else
			{
				string folder = connector.Configuration.Channels.Import.Locations.TargetDataLocation;
				foreach (string file in Directory.GetFiles(folder, "*.xml"))
				{
					using (XmlReader reader = XmlReader.Create(file))
						ConvertRecords(reader);
				}
			}
			DBLastTransfer.setLastTransfer(_businessCore.DBEngineMod, GetConvertorKey(), "Convert", DateTime.Now);
			return true;
		}

		private void ConvertRecords(XmlReader reader)
		{
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element || reader["externalID"] == null) continue;
				switch (reader.LocalName.ToLowerInvariant())
				{
					case "product":
						ConvertProduct(reader);
						break;
					case "order":
						ConvertOrder(reader);
						break;
					case "customer":
						ConvertCustomer(reader);
						break;
				}
			}
		}

		/// <summary>UniqueID of the shop's product of the catalogue number (null = none).</summary>
		protected string GetProductUniqueID(string catalogueNumber)
		{
			if (string.IsNullOrEmpty(catalogueNumber)) return null;
			Product product = _businessCore.GetProduct(catalogueNumber);
			return product == null ? null : product.UniqueID;
		}

		/// <summary>UniqueID of the shop's order of the document number (null = none).</summary>
		protected string GetOrderUniqueID(string documentNumber)
		{
			if (string.IsNullOrEmpty(documentNumber)) return null;
			Order order = _businessCore.GetOrderByDocumentNumber(documentNumber);
			return order == null ? null : order.UniqueID;
		}

		/// <summary>UniqueID of the shop's account of the user name (e-mail) (null = none).</summary>
		protected string GetAccountUniqueID(string userName)
		{
			if (string.IsNullOrEmpty(userName)) return null;
			Account account = _businessCore.GetAccount(userName);
			return account == null ? null : account.UniqueID;
		}

		/// <summary>Stores the relation of the InShop object (none found = nothing stored).</summary>
		protected void RelationDatabaseUpdate(string inShopID, string externalID, string table)
		{
			if (string.IsNullOrEmpty(inShopID) || string.IsNullOrEmpty(externalID)) return;
			if (_relationDatabase == null) _relationDatabase = new DataConnectorRelationDatabase(_businessCore.DBEngineMod, _connectorName);
			if (_relationDatabase.Exists(inShopID, externalID, table)) return;
			_relationDatabase.DeleteByExternalID(externalID, table);
			_relationDatabase.DeleteByInShopID(inShopID, table);
			_relationDatabase.Insert(inShopID, externalID, table);
		}

		/// <summary>Opens the key of the encrypted personal data for the conversion.</summary>
		public void OpenKeyDataEncrypted()
		{
			_businessCore.OpenKey("PersonalDataKey", "PersonalDataCert", _businessCore.PersonalDataKeyPassword);
		}

		public void CloseKeyDataEncrypted()
		{
			_businessCore.CloseKey("PersonalDataKey");
		}

		/// <summary>Hash of the text that is the same in every run (FNV-1a).</summary>
		public static int GetKeyStableHashCode(string text)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in text ?? string.Empty)
				{
					hash ^= c;
					hash *= 16777619;
				}
				return (int)(hash & 0x7FFFFFFF);
			}
		}
	}
}
