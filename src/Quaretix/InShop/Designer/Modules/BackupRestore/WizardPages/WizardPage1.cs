using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Designer.Modules.BackupRestore.WizardPages
{
	public class WizardPage1
	{
		/// <summary>
		/// Initial folder for backups: the given default folder (the database engine is kept
		/// in the signature for the callers).
		/// </summary>
		public static string GetInitialBackupPath(string defaultPath, DBEngine dbEngine)
		{
			return defaultPath;
		}
	}
}
