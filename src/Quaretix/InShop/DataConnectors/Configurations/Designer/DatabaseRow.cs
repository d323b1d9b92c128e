namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
	/// <summary>
	/// Item of a code list of the external system (price list, currency, ...): ID and its text.
	/// </summary>
	public class DatabaseRow
	{
		private string _id;
		private string _code;

		public DatabaseRow()
		{
		}

		public DatabaseRow(string id)
			: this(id, id)
		{
		}

		public DatabaseRow(string id, string code)
		{
			_id = id;
			_code = code;
		}

		public string ID
		{
			get { return _id; }
			set { _id = value; }
		}
		public string Code
		{
			get { return _code; }
			set { _code = value; }
		}
		/// <summary>Key the row is mapped by (its ID).</summary>
		public string Key
		{
			get { return _id; }
		}

		public override string ToString()
		{
			return _code;
		}
	}
}
