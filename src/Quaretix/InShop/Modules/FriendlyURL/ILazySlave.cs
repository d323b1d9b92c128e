namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// After Invalidate the cached value is fetched again on next use.
	/// </summary>
	public interface ILazySlave {
		/// <summary>
		/// Invalidates cache to periodically retrieve new values.
		/// </summary>
		void Invalidate();
	}
}
