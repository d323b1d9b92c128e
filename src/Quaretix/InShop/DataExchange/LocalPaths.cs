using System.IO;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Local folders of the exchange under the user's application data folder.
	/// </summary>
	public class LocalPaths
	{
		public string LocalUserData
		{
			get { return System.Windows.Forms.Application.LocalUserAppDataPath; }
		}

		public string LogDir
		{
			get { return Path.Combine(LocalUserData, "Log"); }
		}

		/// <summary>Folder the caches of the business core are made in.</summary>
		public string CacheRootDir
		{
			get { return LocalUserData; }
		}
	}
}
