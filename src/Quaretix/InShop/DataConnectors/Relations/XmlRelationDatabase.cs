/*
 * Keeps relation records in memory, in lists keyed by table name without regard to case. Every
 * method goes through GetTable, which creates an empty list on first use, so even a lookup on an
 * unknown table adds it; nothing is persisted, and GetDBEngine returns null.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Relations
{
	/// <summary>
	/// Relation database held in memory for one run (conversions, code lists).
	/// </summary>
	public class XmlRelationDatabase : IRelationDatabase
	{
		/// <summary>
		/// Table names ignore case, but ID matching inside a table uses ==, so it is exact and
		/// case-sensitive.
		/// </summary>
		private Dictionary<string, List<Record>> _tables = new Dictionary<string, List<Record>>(StringComparer.OrdinalIgnoreCase);

		private List<Record> GetTable(string table)
		{
			List<Record> records;
			if (!_tables.TryGetValue(table, out records))
			{
				records = new List<Record>();
				_tables.Add(table, records);
			}
			return records;
		}

		public Record GetRecordByInShopID(string inShopID, string table)
		{
			// Find returns only the first match; Insert does not check for an existing pair, so
			// duplicates can exist and the earliest added wins here.
			return GetTable(table).Find(delegate(Record r) { return r.InShopID == inShopID; });
		}

		public Record GetRecordByExternalID(string externalID, string table)
		{
			return GetTable(table).Find(delegate(Record r) { return r.ExternalID == externalID; });
		}

		public bool Exists(string inShopID, string externalID, string table)
		{
			return GetTable(table).Exists(delegate(Record r) { return r.InShopID == inShopID && r.ExternalID == externalID; });
		}

		public bool ExistsByExternalID(string externalID, string table)
		{
			return GetRecordByExternalID(externalID, table) != null;
		}

		public bool ExistsByInShopID(string inShopID, string table)
		{
			return GetRecordByInShopID(inShopID, table) != null;
		}

		public Record Insert(string inShopID, string externalID, string table)
		{
			Record record = new Record(inShopID, externalID);
			GetTable(table).Add(record);
			return record;
		}

		public void Delete(string inShopID, string externalID, string table)
		{
			// RemoveAll drops every matching record, duplicates included.
			GetTable(table).RemoveAll(delegate(Record r) { return r.InShopID == inShopID && r.ExternalID == externalID; });
		}

		public void DeleteByInShopID(string inShopID, string table)
		{
			GetTable(table).RemoveAll(delegate(Record r) { return r.InShopID == inShopID; });
		}

		public void DeleteByExternalID(string externalID, string table)
		{
			GetTable(table).RemoveAll(delegate(Record r) { return r.ExternalID == externalID; });
		}

		public IEnumerable<Record> GetRecordsFromTable(string table)
		{
			// Returns a copy, so the caller can delete or insert while enumerating without
			// breaking the loop.
			return GetTable(table).ToArray();
		}

		public void ClearTable(string table)
		{
			GetTable(table).Clear();
		}

		public void UpdateLastTransferTime(string inShopID, string externalID, string table, DateTime dateTime)
		{
			// Every matching record is updated, duplicates included; with no match nothing
			// changes.
			foreach (Record record in GetTable(table))
				if (record.InShopID == inShopID && record.ExternalID == externalID)
					record.Updated = dateTime;
		}

		/// <summary>No database stands behind it.</summary>
		public object GetDBEngine()
		{
			return null;
		}
	}
}
