/*
 * Adds checks for whether a record was updated, found by either identifier, and a listing of all
 * table names.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Relations
{
    public interface IExtendRelationDatabase : IRelationDatabase
    {
        bool UpdatedByExternalID(string externalID, string table);
        bool UpdatedByInShopID(string inShopID, string table);

        List<string> GetTableNames();
    }
}
