/*
 * Keeps renamed items in a HashList keyed by item ID and language ID. RenamedItems compares and
 * hashes keys on both IDs. Its two Add methods merge an auto friendly name or a friendly name into
 * any entry already stored for that pair, so both names for one item and language end up in one
 * value.
 */
namespace Quaretix.InShop.Modules.FriendlyURL {
	public struct RenamedItemKey {
		public int ItemID;
		public int LanguageID;

		public RenamedItemKey(int ItemID, int LanguageID) {
			this.ItemID = ItemID;
			this.LanguageID = LanguageID;
		}
	}


	public struct RenamedItemValue {
		public int ItemID;
		public int LanguageID;
		public string RenamedAutoFriendlyName;
		public string RenamedFriendlyName;

		public RenamedItemValue(int ItemID, int LanguageID,
			string RenamedAutoFriendlyName, string RenamedFriendlyName) {

			this.ItemID = ItemID;
			this.LanguageID = LanguageID;
			this.RenamedAutoFriendlyName = RenamedAutoFriendlyName;
			this.RenamedFriendlyName = RenamedFriendlyName;
		}
	}

	/// <summary>
	/// Class which holds list of all renamed and unassigned items.
	/// </summary>
	class RenamedItems : HashList<RenamedItemKey, RenamedItemValue> {
		public RenamedItems() : base() {}


		public override bool Equals(RenamedItemKey x, RenamedItemKey y) {
			return x.ItemID==y.ItemID && x.LanguageID==y.LanguageID;
		}


		/// <summary>
		/// int hashes are the values themselves, so the sum makes (1,2) and (2,1) both hash to 3;
		/// Equals still tells them apart.
		/// </summary>
		public override int GetHashCode(RenamedItemKey obj) {
			return obj.ItemID.GetHashCode()+obj.LanguageID.GetHashCode();
		}

		public override RenamedItemKey GetKey(RenamedItemKey Value) {
			return new RenamedItemKey(Value.ItemID, Value.LanguageID);
		}

		public void AddAutoFriendlyName(int ItemID, int LanguageID, string RenamedAutoFriendlyName) {
			RenamedItemKey Key=new RenamedItemKey(ItemID, LanguageID);
			RenamedItemValue Value;
			// Value is a struct copy, so the change below counts only because the assignment to
			// ItemsList stores it back.
			if (TryGetValue(Key, out Value)) {
				Value.RenamedAutoFriendlyName=RenamedAutoFriendlyName;
			} else {
				// A new entry leaves the friendly name null until AddFriendlyName sets it for the
				// same pair.
				Value=new RenamedItemValue(ItemID, LanguageID, RenamedAutoFriendlyName, null);
			}
			ItemsList[Key]=Value;
		}


		public void AddFriendlyName(int ItemID, int LanguageID, string RenamedFriendlyName) {
			RenamedItemKey Key=new RenamedItemKey(ItemID, LanguageID);
			RenamedItemValue Value;
			if (TryGetValue(Key, out Value)) {
				Value.RenamedFriendlyName=RenamedFriendlyName;
			} else {
				// A new entry leaves the auto name null until AddAutoFriendlyName sets it for the
				// same pair.
				Value=new RenamedItemValue(ItemID, LanguageID, null, RenamedFriendlyName);
			}
			ItemsList[Key]=Value;
		}
	}
}
