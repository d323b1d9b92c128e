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
			string folder = connector.Configuration.Channels.Import.Locations.TargetDataLocation;
			foreach (string file in Directory.GetFiles(folder, "*.xml"))
			{
				using (XmlReader reader = XmlReader.Create(file))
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
			}
			DBLastTransfer.setLastTransfer(_businessCore.DBEngineMod, GetConvertorKey(), "Convert", DateTime.Now);
			return true;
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
