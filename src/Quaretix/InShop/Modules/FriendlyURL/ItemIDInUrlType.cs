namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Determines how to construct the URL against ItemID.
	/// </summary>
	public enum ItemIDInUrlType {
		/// <summary>
		/// No ItemID in URL at all.
		/// </summary>
		None,

		/// <summary>
		/// Append ItemID to the correponding FriendlyName (FriendlyNameDepartment0, e.g.)
		/// </summary>
		AppendToFriendlyName,

		/// <summary>
		/// Use "dl=" param in query string to hold ItemID (department=0, e.g.).
		/// Useful for "Accessories" apps with menu in frame.
		/// </summary>
		ItemIDInQueryString,


		/// <summary>
		/// Opposite to <see cref="AppendToFriendlyName" />, it prepends ItemID number
		/// to the begining of the FriendlyName (e.g. "0-FriendlyNameDepartment0")
		/// </summary>
		PrefixToFriendlyName
	}
}
