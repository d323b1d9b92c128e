using System;

namespace Quaretix.InShop.DataConnectors.Relations
{
	/// <summary>
	/// Relation of an InShop object and an object of the external system; Updated is the time of
	/// its last transfer.
	/// </summary>
	public class Record
	{
		private string _inShopID;
		private string _externalID;
		private DateTime? _updated;

		public Record(string inShopID, string externalID)
			: this(inShopID, externalID, null)
		{
		}

		public Record(string inShopID, string externalID, DateTime? updated)
		{
			_inShopID = inShopID;
			_externalID = externalID;
			_updated = updated;
		}

		public string InShopID
		{
			get { return _inShopID; }
		}
		public string ExternalID
		{
			get { return _externalID; }
		}
		public DateTime? Updated
		{
			get { return _updated; }
			set { _updated = value; }
		}
	}
}
