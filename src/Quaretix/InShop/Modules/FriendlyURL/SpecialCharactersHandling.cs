namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Determines the action for special characters. There are blocked
	/// characters :/\&gt;&lt;!&amp;#&lt;'&gt;:) etc.
	/// </summary>
	public enum SpecialCharactersHandling {
		/// <summary>
		/// Leave such characters in unchanged.
		/// </summary>
		LeaveUntouched,

		/// <summary>
		/// Replace them by character at position 
		/// <see cref="FriendlyUrlConfig.SpecialCharactersReplacement" />.
		/// </summary>
		ReplaceByCharacter,

		/// <summary>
		/// Remove all special characters in url such as
		/// new lines, forbidden characters etc.
		/// </summary>
		Remove
	}
}
