namespace Quaretix.InShop.Designer.Modules.BackupRestore
{
	/// <summary>
	/// Backup wizard constants: the backup file extension and the identifier written into
	/// the backup set name and at the end of the backup file.
	/// </summary>
	public class Wizard
	{
		public const string BACKUP_EXTENSION = "bak";
		public const string BACKUP_FILE_IDENTIFIER = "InShopBackup";
	}

	/// <summary>
	/// Legacy string IDs of the backup module's messages.
	/// </summary>
	public enum Error
	{
		ErrorCaption = 0 //"Chyba"
	}
}
