/*
 * Keeps a per-connector mapping between local and external identifiers, grouped by a relation
 * table name, in the DataConnectorRelationDatabase SQL table. Every query after the constructor
 * filters on the connector name the instance was built with, so instances for different connectors
 * share the table without seeing each other's rows. Single-identifier lookups check the
 * RecordsCache first and fill it from the rows they read, while GetRecord reads the cache but
 * never fills it. Insert, the delete methods and ClearTable change the cache alongside the SQL
 * write, so a later lookup does not return a pair that was removed or replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataExchange.DataConnectors
{
    /// <summary>
    /// Stores the mapping between local and external identifiers per connector and relation table,
    /// with a small in-memory cache in front of the database.
    /// </summary>
    public class DataConnectorRelationDatabase : IExtendRelationDatabase
    {
        public const string ExternalShopConnectorID = "EShopConnector";
        public const string MoneyConnectorID = "MoneyConnector";
        public const string MoneyS5ConnectorID = "MoneyS5Connector";
        public const string MoneySxConnectorID = "MoneySxConnector";
        public const string PohodaConnectorID = "PohodaConnector";
        public const string UniversalXMLConnectorID = "UniversalXML";

        public DataConnectorRelationDatabase(DBEngine dbEngine, string connectorName)
        {
            this.dbEngine = dbEngine;
            this.connectorName = connectorName;
            // Each instance owns its own cache, so two instances for the same connector do not see
            // each other's cached pairs.
            LastUsedRecords = new RecordsCache();
            // Adds the Updated column on older databases before any query reads it.
            dbEngine.ExecuteReader(System.Data.CommandType.Text, "if not exists (SELECT * FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[DataConnectorRelationDatabase]') AND name = N'Updated') ALTER TABLE dbo.DataConnectorRelationDatabase ADD Updated datetime NULL"); //provizorni kompatibilini reseni kvuli testum
       }

        #region Nested Classes
        /// <summary>
        /// Copies the identifiers and transfer time of a Record and adds the relation table name,
        /// which forms the first half of every cache key.
        /// </summary>
        private class TableRecord : Record
        {
            public string table;
            public TableRecord(Record record, string table): base(record.InShopID,record.ExternalID,record.Updated)
            {
                this.table = table;
            }
        }

        /// <summary>
        /// Bounded cache of at most 100 records, indexed both ways by the key "table$$id"; the
        /// oldest entry is dropped first.
        /// </summary>
        private class RecordsCache : List<TableRecord>
        {
            /// <summary>
            /// Both indexes are created on the first Add, and lookups check for null until then; a
            /// key for table "Products" and id "42" is "Products$$42".
            /// </summary>
            private Dictionary<string, TableRecord> _tableByInshopID;
            private Dictionary<string, TableRecord> _tableByExternalID;
            private int maxCount = 100;
            /// <summary>
            /// Every call to getByInshopId or getByExternalId counts as a search, including the
            /// calls made inside get and the Remove methods, so deletes and exact-pair checks also
            /// move the ratio.
            /// </summary>
            private int _hitCount = 0;
            private int _searchedCount = 0;
            public int SearchedCount { get { return _searchedCount; } }
            public int HitCount { get { return _hitCount; } }
            public TableRecord getByInshopId(string InShopID, string table)
            {
                _searchedCount++;
                if (_tableByInshopID != null && _tableByInshopID.ContainsKey(table + "$$" + InShopID))
                {
                    _hitCount++;
                    return _tableByInshopID[table + "$$" + InShopID];
                }
                return null;
            }
            
            public TableRecord getByExternalId(string ExternalID, string table)
            {
                _searchedCount++;
                if (_tableByExternalID != null && _tableByExternalID.ContainsKey(table + "$$" + ExternalID))
                {
                    _hitCount++;
                    return _tableByExternalID[table + "$$" + ExternalID];
                }
                return null;
            }
            /// <summary>
            /// Casting to Record selects the public two-argument overload, so the item goes through
            /// the same eviction and indexing steps and is wrapped in a new TableRecord.
            /// </summary>
            private void Add(TableRecord item)
            {
                Add((Record)item, item.table);
            }

            /// <summary>
            /// The new keyword hides List.Clear, so both indexes are emptied with the list; a call
            /// made through a plain List&lt;TableRecord&gt; reference would reach List.Clear and
            /// leave the indexes as they were.
            /// </summary>
            new public void Clear()
            {
                if (_tableByExternalID != null)
                _tableByExternalID.Clear();
                if (_tableByInshopID != null)
                _tableByInshopID.Clear();
                base.Clear();
            }
            public void Add(Record record, string table)
            {
                // Entries are appended by base.Add, so this[0] is the oldest: with 100 entries
                // cached, adding a 101st marks the first one added for eviction. If the early
                // return below is taken, nothing is evicted.
                TableRecord itemToDelete = null;
                // The oldest entry is removed only after the new one is added, so the list briefly
                // holds maxCount + 1 entries.
                if (Count >= maxCount)
                    itemToDelete = this[0];

                TableRecord item = new TableRecord(record, table);

                if (_tableByInshopID == null)
                    _tableByInshopID = new Dictionary<string, TableRecord>();
                if (_tableByExternalID == null)
                    _tableByExternalID = new Dictionary<string, TableRecord>();
                // A record whose InShopID is already cached is ignored, even if its ExternalID
                // differs.
                if (_tableByInshopID.ContainsKey(table + "$$" + record.InShopID))
                    return;
                base.Add(item);
                // A duplicate ExternalID key throws here; the exception is swallowed, so the item
                // stays in the list but may be missing from one index.
                try
                {
                    _tableByExternalID.Add(table + "$$" + record.ExternalID, item);
                    _tableByInshopID.Add(table + "$$" + record.InShopID, item);
                }
                catch (Exception ) { }
                if (itemToDelete != null)
                {
                    _tableByExternalID.Remove(itemToDelete.table + "$$" + itemToDelete.ExternalID);
                    _tableByInshopID.Remove(itemToDelete.table +"$$" + itemToDelete.InShopID);
                    // Index 0 still holds the oldest entry here because the new item was appended
                    // at the end.
                    RemoveAt(0);
                }
            }
            /// <summary>
            /// A hit requires both identifiers to match; a cached pair with another ExternalID
            /// counts as a miss.
            /// </summary>
            public TableRecord get(string inShopID, string externalID, string table)
            {
                TableRecord record = getByInshopId(inShopID, table);
                if (record != null && record.ExternalID == externalID)
                    return record;
                return null;
            }
            /// <summary>
            /// Nothing is removed unless both identifiers match the cached pair; a pair cached with
            /// another ExternalID stays in the cache.
            /// </summary>
            public void Remove(string inShopID, string externalID, string table)
            {
                var item = get(inShopID, externalID, table);
                if (item != null)
                {
                    _tableByInshopID.Remove(table+"$$"+inShopID);
                    _tableByExternalID.Remove(table + "$$" + externalID);
                    // With a single argument this resolves to List.Remove, which finds the entry
                    // by a linear scan over at most about a hundred items.
                    Remove(item);
                }
            }

            /// <summary>
            /// The cached record supplies the ExternalID needed to clear the second index, since
            /// the caller only passes the InShopID.
            /// </summary>
            public void RemoveByInShopID(string inshopID, string table)
            {
                TableRecord record = getByInshopId(inshopID, table);
                if (record != null)
                {
                    _tableByInshopID.Remove(table + "$$" + inshopID);
                    _tableByExternalID.Remove(table + "$$" + record.ExternalID);
                    Remove(record);
                }
            }

            public void RemoveByExternalID(string externalID, string table)
            {
                TableRecord record = getByExternalId(externalID, table);
                if (record != null)
                {
                    _tableByExternalID.Remove(table+"$$"+externalID);
                    _tableByInshopID.Remove(table + "$$" + record.InShopID);
                    Remove(record);
                }
            }
        }
        #endregion

        private DBEngine dbEngine;
        private string connectorName;
        private RecordsCache LastUsedRecords;

        /// <summary>
        /// These counters come straight from the cache, so they only cover lookups made through
        /// this instance.
        /// </summary>
        public int SearchedCount
        { get {return LastUsedRecords.SearchedCount; } }
        public int HitCacheCount
        { get { return LastUsedRecords.HitCount; } }

        /// <summary>
        /// Returns 0 rather than dividing by zero before any lookup has been made.
        /// </summary>
        public double HitCacheRatio
        { get 
        {
            // For example, 30 hits out of 120 searches gives 0.25.
            if (SearchedCount>0)
                return (double)HitCacheCount/SearchedCount;
            return 0;                
        } }

        #region IRelationDatabase Members

        /// <summary>
        /// The cache is checked by InShopID alone, and on a miss the database is queried; null is
        /// returned when neither holds a row.
        /// </summary>
        public Record GetRecordByInShopID(string inShopID, string table)
        {
            Record result = null;
            System.Data.SqlClient.SqlDataReader dr = null;

            result = LastUsedRecords.getByInshopId(inShopID, table);
            if (result != null)
                return result;
            try
            {
                dr = dbEngine.ExecuteReader(System.Data.CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, null, table));
                // If several rows match, the last one read is returned, and every row is added to
                // the cache.
                while (dr.Read())
                {
                    // Unlike GetRecordByExternalID, a NULL identifier column makes GetString throw
                    // out of this method, after the finally block has disposed the reader.
                    result = new Record(dr.GetString(0), dr.GetString(1));
                    if (!dr.IsDBNull(2))
                        result.Updated = dr.GetDateTime(2);
                    // Add ignores a row whose InShopID is already cached, so when several rows
                    // match, the first one read stays in the cache while the last one read is
                    // returned.
                    LastUsedRecords.Add(result, table);
                }
            }
            finally
            {
                // The reader is disposed even when Read or a Get call throws, so the connection is
                // not left with an open reader.
                if (dr != null)
                    dr.Dispose();
            }
            return result;
        }

        /// <summary>
        /// The cache is checked by ExternalID alone, and on a miss every matching row is read from
        /// the database and offered to the cache.
        /// </summary>
        public Record GetRecordByExternalID(string externalID, string table)
        {
            Record result =  LastUsedRecords.getByExternalId(externalID, table);
            if (result != null)
                return result;
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                // This read uses nolock and so may see uncommitted rows.
                dr = dbEngine.ExecuteReader(System.Data.CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase with (nolock) WHERE RelationTable = @RelationTable AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", GetSqlParameters(null, externalID, table));
                while (dr.Read())
                {
                    // Per-row errors are swallowed, so a row with NULL identifiers is skipped
                    // instead of ending the lookup.
                    try
                    {
                        result = new Record(dr.GetString(0), dr.GetString(1));
                        if (!dr.IsDBNull(2))
                            result.Updated = dr.GetDateTime(2);
                        LastUsedRecords.Add(result, table);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Both identifiers have to match one row, and this check goes through GetRecord, so it
        /// never fills the cache.
        /// </summary>
        public bool Exists(string inShopID, string externalID, string table)
        {
            Record result = GetRecord(inShopID, externalID, table);
            return result != null;
        }

        public bool ExistsByExternalID(string externalID, string table)
        {
            Record result = GetRecordByExternalID(externalID, table);
            return result != null;
        }

        public bool ExistsByInShopID(string inShopID, string table)
        {
            Record result = GetRecordByInShopID(inShopID, table);
            return result != null;
        }

        /// <summary>
        /// The identifier pair is kept one-to-one: any older mapping for either identifier is
        /// deleted before the insert.
        /// </summary>
        public Record Insert(string inShopID, string externalID, string table)
        {
            // If the exact pair already exists, the stored record is returned and nothing is
            // written to the database.
            Record record = GetRecord(inShopID, externalID, table);
            if (record == null)
            {
                record = new Record(inShopID, externalID);
                // For example, with (A, X) stored, Insert(A, Y) deletes the row for A and any row
                // for Y, then inserts (A, Y); these deletes also drop the cached entries.
                DeleteByInShopID(inShopID, table);
                DeleteByExternalID(externalID, table);
                // The Updated column is not set here, so the new row reads as not yet transferred
                // until UpdateLastTransferTime sets it.
                dbEngine.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO DataConnectorRelationDatabase(RelationTable,ExternalID,InShopID,ConnectorName) VALUES (@RelationTable,@ExternalID,@InShopID,@ConnectorName)", GetSqlParameters(inShopID, externalID, table));
                // The cache is filled only after the insert returns, so an insert that throws
                // leaves the cache unchanged.
                LastUsedRecords.Add(record,table);
            }
            return record;
        }

        public void Delete(string inShopID, string externalID, string table)
        {
            // The cached pair is dropped before the SQL runs; if the delete throws, the next
            // lookup simply reads the row again from the database.
            LastUsedRecords.Remove(inShopID, externalID,table);
            dbEngine.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ExternalID = @ExternalID AND InShopID = @InShopID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, externalID, table));
        }

        public void DeleteByInShopID(string inShopID, string table)
        {
            LastUsedRecords.RemoveByInShopID(inShopID,table);
            dbEngine.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, null, table));
        }

        public void DeleteByExternalID(string externalID, string table)
        {
            LastUsedRecords.RemoveByExternalID(externalID, table);
            dbEngine.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", GetSqlParameters(null, externalID, table));
        }

        /// <summary>
        /// Reads straight from the database without touching the cache, and the whole list is built
        /// before the reader is disposed; a table with no rows gives an empty list.
        /// </summary>
        public IEnumerable<Record> GetRecordsFromTable(string table)
        {
            List<Record> result = new List<Record>();
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                dr = dbEngine.ExecuteReader(System.Data.CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ConnectorName = @ConnectorName", GetSqlParameters(null, null, table));
                while (dr.Read())
                {
                    var record = new Record(dr.GetString(0), dr.GetString(1));
                    if (!dr.IsDBNull(2))
                        record.Updated = dr.GetDateTime(2);
                    result.Add(record);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
            return result;
        }

        public void ClearTable(string table)
        {
            // The whole cache is cleared, not just this table's entries, because the cache cannot
            // remove by table.
            LastUsedRecords.Clear();
            dbEngine.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND ConnectorName = @ConnectorName", GetSqlParameters(null, null, table));
        }

        /// <summary>
        /// The database row is updated, and so is a cached record for the same pair.
        /// </summary>
        public void UpdateLastTransferTime(string inShopID, string externalID, string table, DateTime dateTime)
        {
            // The shared parameter array is copied into a list so that @DateTime can be added for
            // this statement only.
            List<System.Data.SqlClient.SqlParameter> parameters = new List<System.Data.SqlClient.SqlParameter>(GetSqlParameters(inShopID, externalID, table));
            parameters.Add(new System.Data.SqlClient.SqlParameter("@DateTime", dateTime));
            dbEngine.ExecuteNonQuery(System.Data.CommandType.Text, "UPDATE [DataConnectorRelationDatabase] SET [Updated] = @DateTime WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", parameters.ToArray());
            // Only a cached entry with the same pair is changed; if no row matches, the UPDATE
            // affects nothing, its row count is ignored, and no error is raised.
            TableRecord cached = LastUsedRecords.get(inShopID, externalID, table);
            if (cached != null)
                cached.Updated = dateTime;
        }

        /// <summary>
        /// The cache is consulted with both identifiers, and on a miss the database row for the
        /// exact pair is read; null means no such row.
        /// </summary>
        public Record GetRecord(string inShopID, string externalID, string table)
        {
            Record result = LastUsedRecords.get(inShopID, externalID, table);
            if (result != null)
                return result;
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                // Results of this lookup are not added to the cache.
                dr = dbEngine.ExecuteReader(System.Data.CommandType.Text, "SELECT InShopID,ExternalID,Updated FROM DataConnectorRelationDatabase WHERE RelationTable = @RelationTable AND InShopID = @InShopID AND ExternalID = @ExternalID AND ConnectorName = @ConnectorName", GetSqlParameters(inShopID, externalID, table));
                while (dr.Read())
                {
                    result = new Record(dr.GetString(0), dr.GetString(1));
                    if (!dr.IsDBNull(2))
                        result.Updated = dr.GetDateTime(2);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
            return result;
        }

        /// <summary>
        /// A null identifier becomes a parameter with no value; the queries that pass null do not
        /// refer to that parameter.
        /// </summary>
        private System.Data.SqlClient.SqlParameter[] GetSqlParameters(string inShopID, string externalID, string table)
        {
            // Every query receives all four named parameters, and their order in the array does
            // not matter.
            List<System.Data.SqlClient.SqlParameter> result = new List<System.Data.SqlClient.SqlParameter>();
            result.Add(new System.Data.SqlClient.SqlParameter("@ConnectorName", connectorName));
            result.Add(new System.Data.SqlClient.SqlParameter("@InShopID", inShopID));
            result.Add(new System.Data.SqlClient.SqlParameter("@ExternalID", externalID));
            result.Add(new System.Data.SqlClient.SqlParameter("@RelationTable", table));
            return result.ToArray();
        }

        #endregion

        /// <summary>
        /// The engine is returned as object, so callers have to cast it back to DBEngine.
        /// </summary>
        public object GetDBEngine()
        {
            return dbEngine; 
        }

        #region IRelationDatabase Members


        /// <summary>
        /// True only when a mapping exists and it has a transfer time recorded.
        /// </summary>
        public bool UpdatedByExternalID(string externalID, string table)
        {
            // The lookup may be served from the cache, so a transfer time set through
            // UpdateLastTransferTime on a cached pair is seen here without another query.
            Record record = GetRecordByExternalID(externalID, table);
            if (record != null)
            {
                if (record.Updated.HasValue)
                    return true;
            }
            return false;
        }

        public bool UpdatedByInShopID(string inShopID, string table)
        {
            // This works like UpdatedByExternalID but looks the mapping up by InShopID; a record
            // with no Updated value counts the same as a missing mapping.
            Record record = GetRecordByInShopID(inShopID, table);
            if (record != null)
            {
                if (record.Updated.HasValue)
                    return true;
            }
            return false;
        }

        public List<string> GetTableNames()
        {
            List<string> result = new List<string>();
            System.Data.SqlClient.SqlDataReader dr = null;
            try
            {
                // Only @ConnectorName is used by this query; the empty strings fill the unused
                // parameters.
                dr = dbEngine.ExecuteReader(System.Data.CommandType.Text, "SELECT DISTINCT RelationTable FROM DataConnectorRelationDatabase WHERE ConnectorName = @ConnectorName", GetSqlParameters("","",""));
                while (dr.Read())
                {
                    result.Add(dr.GetString(0));
                }
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
            return result;
        }

        #endregion
    }
}
