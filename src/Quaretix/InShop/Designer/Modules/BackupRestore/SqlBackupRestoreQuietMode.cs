using System;

namespace Quaretix.InShop.Designer.Modules.BackupRestore
{
	/// <summary>
	/// Quiet mode of backup/restore: errors are not shown, they go to the Log handler.
	/// </summary>
	public class SqlBackupRestoreQuietMode
	{
		private bool _quiet;
		private Quaretix.Containers.Logging _log;

		public SqlBackupRestoreQuietMode(bool quiet, Quaretix.Containers.Logging log)
		{
			_quiet = quiet;
			_log = log;
		}

		//kopie nastaveni; bez predlohy neni tichy rezim
		public SqlBackupRestoreQuietMode(SqlBackupRestoreQuietMode source)
		{
			if (source != null)
			{
				_quiet = source.Quiet;
				_log = source.Log;
			}
		}

		public bool Quiet
		{
			get { return _quiet; }
		}

		public Quaretix.Containers.Logging Log
		{
			get { return _log; }
		}
	}
}
