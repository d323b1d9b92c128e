namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Describes an action to be done with protocol (http or https) part of the url.
	/// </summary>
	public enum ProtocolRedirectionType {
		/// <summary>
		/// Leaves http or https as requested.
		/// </summary>
		LeaveUntouched,
		ChangeHttpToHttps,
		ChangeHttpsToHttp
	}
}
