namespace Quaretix.InShop.Modules.FriendlyURL {
	public static class ConnectionStringAccessor {
		/// <summary>
		/// A shared static field, set for the whole application domain.
		/// </summary>
		public static string ConnectionString;
	}
}
