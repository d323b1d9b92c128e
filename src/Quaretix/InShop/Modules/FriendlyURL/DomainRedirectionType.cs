namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Determines what to do with the current domain when the domain is changed to the
	/// default application domain.
	/// </summary>
	public enum DomainRedirectionType {
		/// <summary>
		/// Keeps the host name as it is.
		/// </summary>
		LeaveUntouched,
		RemoveWWW,
		AppendWWW,
		RedirectToSpecifiedDomain
	}
}
