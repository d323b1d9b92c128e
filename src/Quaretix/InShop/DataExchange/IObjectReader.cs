using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Objects of one object type read for an exchange, by position.
	/// </summary>
	public interface IObjectReader
	{
		int Count { get; }
		List<DefaultProps> DefaultProps { get; set; }
		BaseBusinessObject GetObject(int index);
		/// <summary>Lets the object at the position go once it is processed.</summary>
		void ClearItemFromMemory(int index);
		void ChangeExchangeConfig(Exporter.ExportConfigEventArgs args);
	}

	/// <summary>
	/// Identities of the records of an imported document (external id -> BaseObjectInfo).
	/// </summary>
	public interface IImportItems
	{
		event ReadIdentities OnReadIdentities;
		Hashtable IDs { get; }
		List<BaseObjectInfo> BaseObjectInfos { get; }
		void ReadObjectInfo();
	}

	/// <summary>Rule of the importer for versions of local objects (none set by the callers).</summary>
	public enum EnumLocalImportVersionRule
	{
	}

	/// <summary>Rule of the importer for versions of server objects (none set by the callers).</summary>
	public enum EnumServerImportVersionRule
	{
	}

	/// <summary>
	/// Place of a record in the copy store file.
	/// </summary>
	public class FilePosition
	{
		public long StartIndex;
		public long FinishIndex;
	}

	public partial class Exporter
	{
		/// <summary>
		/// Exchange configuration an object reader is told about when the export changes it.
		/// </summary>
		public class ExportConfigEventArgs : System.EventArgs
		{
		}
	}
}
