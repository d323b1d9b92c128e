namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Specifies whether to include, and how to include the language in the resulting
	/// URL.
	/// </summary>
	public enum LanguageInUrlType {
		/// <summary>
		/// Language code appends the FriendlyName of item.
		/// </summary>
		AppendToFriendlyName=1,

		/// <summary>
		/// GUID is created of language_code, and set into config DB
		/// as RootLevelID. Then language folder is retrieved into URL.
		/// </summary>
		LanguageAsRootLevel,

		/// <summary>
		/// Language is put at the end of URL
		/// </summary>
		LanguageAsLeafLevel,

		/// <summary>
		/// Language is put at the position just before end of product.
		/// </summary>
		LanguageAsProductSublevel,

		/// <summary>
		/// As one named parameter in query string.
		/// </summary>
		LanguageAsQueryString
	}
}
