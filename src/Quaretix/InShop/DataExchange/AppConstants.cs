namespace Quaretix.InShop.DataExchange
{
	public static class AppConstants
	{
		/// <summary>Names of the exchanged data.</summary>
		public static class DefData
		{
			/// <summary>Folder of the files (pictures, attachments) of exported objects.</summary>
			public const string FILES = "FILES";
		}
	}
}
