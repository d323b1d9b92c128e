namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Constants determining the behavior of including the language.
	/// </summary>
	public enum UseLanguageInUrl {
		/// <summary>
		/// Never use language in the URL.
		/// </summary>
		Never,

		/// <summary>
		/// Include language for all languages but the default one.
		/// </summary>
		NonDefaultOnly,

		/// <summary>
		/// Always include language in the URL.
		/// </summary>
		Always
	}
}
