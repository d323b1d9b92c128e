namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Describe an event which triggers regeneration of friendly names.
	/// It must not block the modification transaction.
	/// </summary>
	enum FriendlyUrlGenerateEnum {
		/// <summary>
		/// Members name the regeneration work to do after a change.
		/// </summary>
		ReloadDomainSettings,
		GenerateFriendlyNames,
		ReloadFriendlyUrlManager
	}
}
