namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Gives the active friendly URL manager; the friendly URL module sets the provider. Null
	/// while no provider is set.
	/// </summary>
	public static class FriendlyURLManagerAccessor
	{
		public static IFriendlyURLManagerProvider FriendlyURLManagerProvider { get; set; }

		public static IFriendlyURLManager Current
		{
			get
			{
				IFriendlyURLManagerProvider provider = FriendlyURLManagerProvider;
				return provider != null ? provider.Current : null;
			}
		}
	}
}
