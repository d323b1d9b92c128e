/*
 * Bridges InShop exchange runs to an external SQL database. The connector supplies the document
 * reader and writer, lazily creates one SQLDataProvider and one transformator per instance, and
 * reports each imported or exported element to the base connector through Begin, Failed and
 * Completed. Transfer starts recorded with SetTransferStart stay in memory and are written to
 * SVR_GARBAGE only when ExecuteImportElementEnd reports success; getLastTransfer reads them back.
 * The key uses the concrete connector's type name, so different subclasses keep separate
 * timestamps for the same entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Log;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.SQLDataAccessProvider
{
	/// <summary>
	/// Connector to an SQL database of the external system: the InShop importer reads its records
	/// through the connector's document reader and the exporter writes through its document writer,
	/// element by element (ExecuteImportElement* / ExecuteExportElement* report each of them). The
	/// time of the last successful transfer of an entity is kept in the shop's SVR_GARBAGE under
	/// LAST_TRANSFER_{connector}_{entity}.
	/// </summary>
	public abstract class SqlDataConnector : DataConnector, IContinuousDataAccessProvider
	{
		private SQLDataProvider _sqlProvider;
		private DataConnectorTransformator _transformator;
		/// <summary>
		/// Maps entity name to the start time of its transfer in this run; an entry leaves only
		/// when StoreTransferStarts writes it.
		/// </summary>
		private Dictionary<string, DateTime> _transferStarts = new Dictionary<string, DateTime>();

		protected SqlDataConnector(string configurationPath, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configurationPath, dataStore, relationDatabase)
		{
		}

		protected SqlDataConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configuration, dataStore, relationDatabase)
		{
		}

		public Channel CurrentChannel { get; set; }
		public string LastTransferEntitiesName { get; set; }
		public DateTime LastTransferNow { get; set; }
		public SqlDateTime LastTransfer { get; set; }

		public DataConnectorTransformator DataTransformator
		{
			get
			{
				if (_transformator == null) _transformator = GetDataTransformator();
				return _transformator;
			}
		}

		public virtual bool ImplementXmlReaderElementOperations
		{
			get { return true; }
		}

		public abstract IXmlInshopDocumentReader GetXmlReader();
		public abstract IXmlInshopDocumentWriter GetXmlWriter();

		protected virtual SQLDataProvider CreateSqlDataProvider()
		{
			return new SQLDataProvider(Configuration, relationDatabase);
		}

		public SQLDataProvider GetSqlDataProvider()
		{
			// Created on the first call through the overridable CreateSqlDataProvider and reused
			// afterwards, so GetDataProvider and other callers share one provider and its lazily
			// built DBEngine.
			if (_sqlProvider == null) _sqlProvider = CreateSqlDataProvider();
			return _sqlProvider;
		}

		protected override DataProvider GetDataProvider()
		{
			return GetSqlDataProvider();
		}

		protected override IRelationDatabase GetRelationDatabase()
		{
			return relationDatabase;
		}

		protected override DataConnectorTransformator GetDataTransformator()
		{
			return new DataConnectorTransformator(Configuration, relationDatabase);
		}

		/// <summary>Engine of the shop database (of the relation database).</summary>
		public DBEngine GetDbEngine()
		{
			// Returns null when there is no relation database or its engine is not a DBEngine;
			// XmlRelationDatabase, for example, returns null.
			return relationDatabase == null ? null : relationDatabase.GetDBEngine() as DBEngine;
		}

		private string GetTransferKey(string connectorName, string entityName)
		{
			// For example, connector type "ShopSqlConnector" and entity "Product" give
			// "LAST_TRANSFER_ShopSqlConnector_Product".
			return string.Format("LAST_TRANSFER_{0}_{1}", connectorName, entityName);
		}

		/// <summary>Last successful transfer of the entity; SqlDateTime.MinValue when there was none.</summary>
		public SqlDateTime getLastTransfer(DBEngine dbEngine, SqlDataConnector connector, string entityName)
		{
			// The key is built from the type of the connector argument, not from this instance.
			object value = dbEngine.ExecuteScalar(CommandType.Text, "SELECT strValue From [SVR_GARBAGE] WHERE strKEY = @strKey",
				new SqlParameter("@strKey", GetTransferKey(connector.GetType().Name, entityName)));
			// No row, a database null and an empty value all mean that no transfer has happened
			// yet.
			if (value == null || value == DBNull.Value || string.IsNullOrEmpty(value.ToString())) return SqlDateTime.MinValue;
			try
			{
				// First tries the XmlConvert format that StoreTransferStarts writes; any other
				// text falls back to DateTime.Parse with the current culture.
				return new SqlDateTime(XmlConvert.ToDateTime(value.ToString(), XmlDateTimeSerializationMode.Unspecified));
			}
			catch (FormatException)
			{
				return new SqlDateTime(DateTime.Parse(value.ToString()));
			}
		}

		/// <summary>Start of the transfer of the entity; stored as its last transfer when the entity ends well.</summary>
		public void SetTransferStart(string entityName, DateTime start)
		{
			_transferStarts[entityName] = start;
		}

		private void StoreTransferStarts(Channel channel)
		{
			DBEngine dbEngine = GetDbEngine();
			foreach (ExchangeEntity entity in channel.Entites)
			{
				// Both the entity and its "WF" variant are checked, so a start set under "OrderWF"
				// is stored while handling entity "Order".
				foreach (string name in new string[] { entity.Name, entity.Name + "WF" })
				{
					DateTime start;
					if (!_transferStarts.TryGetValue(name, out start)) continue;
					dbEngine.ExecuteScalar("SVR_Insert_Garbage", new object[] { GetTransferKey(GetType().Name, name), XmlConvert.ToString(start, XmlDateTimeSerializationMode.Unspecified) });
					// Removing the entry keeps a later successful element from writing the same
					// start again.
					_transferStarts.Remove(name);
				}
			}
		}

		public States ExecuteImportElementBegin(Channel channel, bool isStart)
		{
			Begin(ActionsIdentifier.DataProviderSelectData, isStart);
			return States.Success;
		}

		public void ExecuteImportElementFailed(ActionsIdentifier action, Channel channel, Exception exception)
		{
			Failed(action, exception, channel.Entites);
		}

		public void ExecuteImportElementEnd(Channel channel, States state)
		{
			// Starts are stored only on success; after a failure they stay in memory until they
			// are overwritten or a later success stores them.
			if (state == States.Success) StoreTransferStarts(channel);
			Completed(ActionsIdentifier.DataProviderSelectData, false, state, channel.Entites);
		}

		public States ExecuteExportElementBegin(Channel channel, bool isFirst)
		{
			Begin(ActionsIdentifier.DataProviderUpdateData, isFirst);
			return States.Success;
		}

		public void ExecuteExportElementFailed(Channel channel, Exception exception)
		{
			ExecuteExportElementFailed(ActionsIdentifier.DataProviderUpdateData, channel, exception);
		}

		public void ExecuteExportElementFailed(ActionsIdentifier action, Channel channel, Exception exception)
		{
			Failed(action, exception, channel.Entites);
		}

		/// <summary>allSaved is false when some records could not be written (they are logged).</summary>
		public void ExecuteExportElementEnd(Channel channel, ExchangeEntity entity, TransformElement element, States state, bool allSaved)
		{
			if (!allSaved)
				LogManager.LogMessage(MessageType.Warning, string.Format("{0}: některé záznamy nebyly zapsány.", entity.Name));
			// A partial save downgrades the reported state to Warning, whatever state was passed
			// in.
			Completed(ActionsIdentifier.DataProviderUpdateData, false, allSaved ? state : States.Warning, channel.Entites);
		}
	}
}
