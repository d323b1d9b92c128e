/*
 * Collects the records of the objects moved in one run, grouped by relation table name. Each
 * record holds the object's InShop and external ids, a state and a message. Add creates a table's
 * list on first use, so CreateTable is needed only to make an empty table exist. The lookups
 * return the first match in the table, or null when the table or the match is absent.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
	/// <summary>
	/// Record of one object moved during a run, with its ids on both sides and its result.
	/// </summary>
	public class TransferRecord
	{
		public string Table;
		public string Name;
		public string InShopID;
		public string ExternalID;
		/// <summary>
		/// Stays Undefine until a result is assigned.
		/// </summary>
		public States TransferState = States.Undefine;
		public string Message;
	}

	/// <summary>
	/// Records of one transform of a run, by relation table.
	/// </summary>
	public class Transfer
	{
		/// <summary>
		/// Keyed by table name with the default string comparer, so table names are case-sensitive.
		/// </summary>
		private Dictionary<string, List<TransferRecord>> _transferRecords = new Dictionary<string, List<TransferRecord>>();

		public Dictionary<string, List<TransferRecord>> TransferRecords
		{
			get { return _transferRecords; }
		}

		public void CreateTable(string table)
		{
			if (!_transferRecords.ContainsKey(table)) _transferRecords.Add(table, new List<TransferRecord>());
		}

		public TransferRecord Add(string table, string name, string inShopID, string externalID)
		{
			List<TransferRecord> records;
			if (!_transferRecords.TryGetValue(table, out records))
			{
				records = new List<TransferRecord>();
				_transferRecords.Add(table, records);
			}
			// Duplicates are not checked. The same name added twice gives two records, and the
			// lookups return the earlier one.
			TransferRecord record = new TransferRecord() { Table = table, Name = name, InShopID = inShopID, ExternalID = externalID };
			records.Add(record);
			return record;
		}

		public TransferRecord GetTransferRecordByName(string name, string table)
		{
			List<TransferRecord> records;
			if (!_transferRecords.TryGetValue(table, out records)) return null;
			return records.Find(delegate(TransferRecord r) { return r.Name == name; });
		}

		public TransferRecord GetTransferRecordByExternalID(string externalID, string table)
		{
			List<TransferRecord> records;
			if (!_transferRecords.TryGetValue(table, out records)) return null;
			return records.Find(delegate(TransferRecord r) { return r.ExternalID == externalID; });
		}
	}
}
