/*
 * Contract for records that each pair an in-shop ID with an external ID inside a named table. It
 * covers lookup, existence checks, insertion and deletion by either ID or both, enumerating or
 * clearing a table, and stamping a record's last transfer time.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Relations {
    public interface IRelationDatabase {
        Record GetRecordByInShopID(string inShopID, string table);
        Record GetRecordByExternalID(string externalID, string table);

        bool Exists(string inShopID, string externalID, string table);
        bool ExistsByExternalID(string externalID, string table);
        bool ExistsByInShopID(string inShopID, string table);
        Record Insert(string inShopID, string externalID, string table);
        void Delete(string inShopID, string externalID, string table);
        void DeleteByInShopID(string inShopID, string table);
        void DeleteByExternalID(string externalID, string table);

        IEnumerable<Record> GetRecordsFromTable(string table);
        void ClearTable(string table);

        void UpdateLastTransferTime(string inShopID, string externalID, string table, DateTime dateTime);
        /// <summary>
        /// The return type is object, so callers must cast it to the concrete engine type before
        /// using it.
        /// </summary>
        object GetDBEngine();
    }
}
