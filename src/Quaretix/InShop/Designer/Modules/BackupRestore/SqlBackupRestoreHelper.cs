/*
 * Backs up and restores the configured SQL Server database over the connection that
 * infrastructure.DbEngine shares, and adds helpers for server identity, Windows admin checks, a
 * network share and server-role membership. Both BackupDatabase and RestoreDatabase read the
 * database name from ConfigManager for the current WarehouseIndex. They hook the connection's
 * InfoMessage so that STATS = 1 messages become Progress events, and they close the connection
 * when they finish. Errors follow the quiet flag: in quiet mode they go only to the Log delegate,
 * or nowhere if it is null; otherwise they raise dialogs and go to ProtocolSender. Handled
 * failures come back as false.
 */
using Quaretix.InShop.Designer.GUI.Dialogs;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
namespace Quaretix.InShop.Designer.Modules.BackupRestore
{
	public class SqlBackupRestoreHelper
	{
		/// <summary>
		/// Used by CreateSharedFolder, DeleteSharedFolder and GetShareFullFileName; the trailing $
		/// makes the Windows share hidden from normal share browsing.
		/// </summary>
		private const string _SHARE_NAME = "inshop$";
		/// <summary>
		/// Raised from connection_InfoMessage on whatever thread is executing the backup or restore
		/// command.
		/// </summary>
		public event OnProgress Progress;
		private DesignerInfrastructure infrastructure;

		/// <summary>
		/// Only the second constructor sets _quiet and _log; with _quiet false, every error path
		/// below shows UI or rethrows.
		/// </summary>
		private bool _quiet = false;
		private Quaretix.Containers.Logging _log = null;
		
		//Default ctor - pokud bude pouzita verze s progress tak udalost pujde vyhodit!!
		public SqlBackupRestoreHelper(DesignerInfrastructure infrastructure)
		{
			this.infrastructure = infrastructure;
		}

		/// <summary>
		/// A null sqlbrqm leaves quiet mode off and no log delegate, the same as the first
		/// constructor.
		/// </summary>
		public SqlBackupRestoreHelper(DesignerInfrastructure infrastructure, SqlBackupRestoreQuietMode sqlbrqm)
		{
			this.infrastructure = infrastructure;
			if (sqlbrqm != null)
			{
				_quiet = sqlbrqm.Quiet;
				_log = sqlbrqm.Log;
			}
		}

		#region utils
		//Returns SPID for current sql session
		public int GetCurrentSessionID()
		{
			return Convert.ToInt32(this.infrastructure.DbEngine.ExecuteScalar(CommandType.Text, "SELECT @@SPID"));
		}

		/// <summary>
		/// Returns name of machine where the sql server is running
		/// </summary>
		/// <returns></returns>
		public string GetMachineName()
		{
			return (string)this.infrastructure.DbEngine.ExecuteScalar(CommandType.Text, "SELECT SERVERPROPERTY ('MachineName')");
		}

		/// <summary>
		/// Returns name of a SQL instance
		/// </summary>
		/// <returns></returns>
		public string GetInstanceName()
		{
			// SERVERPROPERTY gives NULL for a default instance; ISNULL turns that into '' so the
			// cast returns an empty string, not null.
			return (string)this.infrastructure.DbEngine.ExecuteScalar(CommandType.Text, "SELECT ISNULL(SERVERPROPERTY ('InstanceName'), '')");
		}

		/// <summary>
		/// Returns true if sql server is bound to localhost
		/// </summary>
		/// <returns></returns>
		public bool IsSqlServerOnLocalMachine()
		{
			// Compares case-insensitively the server's own machine name with this process's
			// machine name, so it does not depend on the host alias in the connection string.
			return string.Compare(this.GetMachineName(), Environment.MachineName, true) == 0;
		}

		public bool IsUserAdministrator()
		{
		   
		  // The principal policy must be set before Thread.CurrentPrincipal is read, or the
		  // principal is not a WindowsPrincipal and the cast below throws.
		  AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
		  System.Security.Principal.WindowsPrincipal windowsPrincipal = (System.Security.Principal.WindowsPrincipal)System.Threading.Thread.CurrentPrincipal;
		  return windowsPrincipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
		}

		/// <summary>
		/// Creates the folder if it is missing, grants Everyone full control, then publishes the
		/// folder as the inshop$ share. The exit codes of cacls and net are not read, so only
		/// exceptions (directory creation, process start) yield false.
		/// </summary>
		public bool CreateSharedFolder(string path)
		{
			try
			{
				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);

				//Set permissions for everyone 
				SetFolderPermissions(path, "Everyone", 'F');

				//SET the sharing
				SetFolderSharing(path, _SHARE_NAME);

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Removes the share before deleting the folder tree; if share removal throws, the folder
		/// is left in place and false is returned.
		/// </summary>
		public bool DeleteSharedFolder(string path)
		{
			try
			{
				//Remove sharing
				RemoveFolderSharing(_SHARE_NAME);
				Directory.Delete(path, true);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public void SetFolderPermissions(string path, string username, char permissions)
		{
			// /G grants user:permission, /E edits the existing ACL rather than replacing it, and
			// /C continues past errors. Example: path C:\Bak, Everyone, 'F' gives arguments
			// "C:\Bak" /G:Everyone:F /C /E. The call blocks until cacls exits.
			ProcessStartInfo startInfo = new ProcessStartInfo("cacls.exe", string.Format("\"{0}\" /G:{1}:{2} /C /E", path, username, permissions));
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			Process p = Process.Start(startInfo);
			p.WaitForExit();
		}

		public void SetFolderSharing(string path, string shareName)
		{
			// Example: share inshop$ on C:\Bak runs net share "inshop$"="C:\Bak"; the call blocks
			// until net exits.
			ProcessStartInfo startInfo = new ProcessStartInfo("net.exe", string.Format("share \"{0}\"=\"{1}\"", shareName, path));
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			Process p = Process.Start(startInfo);
			p.WaitForExit();
		}

		public void RemoveFolderSharing(string shareName)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo("net.exe", string.Format("share \"{0}\" /DELETE", shareName));
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			Process p = Process.Start(startInfo);
			p.WaitForExit();
		}

		public string GetShareFullFileName(string fileName)
		{
			// Builds a UNC path on the local machine, so it only matches a share that
			// CreateSharedFolder made here. Example: machine PC1 and file a.bak give
			// \\PC1\inshop$\a.bak.
			return @"\\" + System.Environment.MachineName + @"\" + _SHARE_NAME + @"\" + fileName;
		}

		//Escapes a value used inside a quoted sql string literal
		private static string SqlLiteral(string value)
		{
			// Doubles single quotes so that it's becomes it''s inside '...'. A null value passes
			// through, and string.Format renders it as empty.
			return value == null ? null : value.Replace("'", "''");
		}

		//Escapes a value used inside a bracketed sql identifier
		private static string SqlName(string value)
		{
			// Doubles closing brackets so that a]b becomes a]]b inside [...].
			return value == null ? null : value.Replace("]", "]]");
		}
		#endregion
		
		/// <summary>
		/// Writes a full backup of the configured database to destFileName, a path that SQL Server
		/// resolves on its own machine. It returns true only after the BACKUP command completes and
		/// the connection is closed.
		/// </summary>
		public bool BackupDatabase(string destFileName, string mediaDescription)
		{
			// Breadcrumbs that record how far the method got; they are attached to exception Data
			// or appended to the error dialog text.
			string strLog = String.Empty; //log string
			try
			{
				strLog += "BackupDatabase(Start)";

				SqlConnection conn = this.infrastructure.DbEngine.SqlConnection;
				try
				{
					string dbName = this.infrastructure.ConfigManager.ReadValue(string.Format("Shop.DatabaseLayer.ConnectionString.{0}", this.infrastructure.WarehouseIndex), "DATABASENAME");

					conn.InfoMessage += new SqlInfoMessageEventHandler(this.connection_InfoMessage);

					bool wasOpen = (conn.State == ConnectionState.Open);
					if (!wasOpen) conn.Open();

					strLog += "SQLCmdExecuteScalar(Start)";
					// WITH INIT overwrites the backup sets already in the file. STATS = 1 makes
					// the server send a message at each percent step, which connection_InfoMessage
					// turns into Progress. The database name goes into brackets and both text
					// values into quotes, each escaped first.
					using (SqlCommand cmd = new SqlCommand(string.Format("BACKUP database [{0}] TO DISK = '{1}' WITH INIT, NOUNLOAD, NOSKIP, STATS = 1, NOFORMAT, MEDIADESCRIPTION = '{2}'", SqlName(dbName), SqlLiteral(destFileName), SqlLiteral(mediaDescription)), conn))
					{
						cmd.CommandTimeout = 6000; //100 minut by mel stacit
						cmd.ExecuteScalar();
					}
					
					strLog += "SQLCmdExecuteScalar(End)";
				}
				catch (SqlException e)
				{
					// Error 3202 gets a dedicated message and returns false. For other numbers,
					// quiet mode logs and returns false. Interactive mode logs to ProtocolSender
					// and rethrows, and the outer catch then shows a dialog, logs a second time
					// and returns false.
					switch (e.Number)
					{
						case 3202:
							if (_quiet)
							{
								if (_log != null)
									_log(this.infrastructure.LanguageManager.GetString(1842) + " " + this.infrastructure.LanguageManager.GetString(3765), e); //posilam dal zachyceny ex. handleru.
							}
							else
								StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(1842), this.infrastructure.LanguageManager.GetString(3765) + e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, this.infrastructure.LanguageManager);
							return false;
						default:
							if (_quiet)
							{
								if (_log != null)
									_log(null, e); //posilam dal zachyceny ex. handleru.
							}
							else
							{
								e.Data.Add("StrLog", strLog);
								Codebooks.ProtocolSender.Instance.LogException(e, infrastructure);
								throw;
							}
							return false;
					}
				}
				catch (Exception ex)
				{
					if (_quiet)
					{
						if (_log != null)
						{
							_log(null, ex); //posilam dal zachyceny ex. handleru.
						}
					}
					else
					{
						if (ex.Data.Contains("StrLog") == false)
							ex.Data.Add("StrLog", strLog);
						Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure);
						throw;
					}
					return false;
				}
				finally
				{
					// Runs on every path, including a rethrow, so the connection closes before the
					// outer catch shows a dialog, whether or not it was open on entry.
					conn.Close();
				}

				strLog += "BackupDatabase(End)";
				return true;
			}
			catch (Exception ex)
			{
				if (_quiet)
				{
					if (_log != null)
					{
						_log(this.infrastructure.LanguageManager.GetString(1842), ex); //posilam dal zachyceny ex. handleru.
					}
				}
				else
				{
					Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(1842), ex.Message + " StrLog: " + strLog, MessageBoxButtons.OK, MessageBoxIcon.Error, this.infrastructure.LanguageManager);
					Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure, this.infrastructure.LanguageManager.GetString(1842));
				}
				return false;
			}
		}
		

		#region restore
		/// <summary>
		/// One file entry from the backup's file list; its logical name and physical name are used
		/// to build a MOVE clause.
		/// </summary>
		private class RestoreInfo
		{
			public string PhysicalName = String.Empty;
			public string LogicalName = String.Empty;
		}

		/// <summary>
		/// Replaces the configured database with the first backup set in destFileName. Every file
		/// that gets a MOVE is relocated into the folder of the database's current file. Returns
		/// true only if every step, including the switch back to multi_user, succeeds.
		/// </summary>
		public bool RestoreDatabase(string destFileName)
		{
			try
			{
				string databaseName = this.infrastructure.ConfigManager.ReadValue(string.Format("Shop.DatabaseLayer.ConnectionString.{0}", this.infrastructure.WarehouseIndex), "DATABASENAME");

				SqlConnection conn = this.infrastructure.DbEngine.SqlConnection;
				try
				{
					conn.InfoMessage += new SqlInfoMessageEventHandler(this.connection_InfoMessage);

					bool wasOpen = (conn.State == ConnectionState.Open);
					if (!wasOpen) conn.Open();

					//Zjisteni cesty
					string path;
					// Takes the directory of the first sysfiles row (by fileid) that matches the
					// status filter. If no row comes back, o is null, ToString throws, and the
					// general catch returns false after the finally has run.
					using (SqlCommand cmd = new SqlCommand(string.Format("use [{0}];select top 1 [filename] from sysfiles where status = 2 order by fileid", SqlName(databaseName)), conn))
					{
						object o = cmd.ExecuteScalar();
						path = Path.GetDirectoryName(o.ToString());
					}

					// SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls
					// back their transactions, so that RESTORE ... REPLACE can get exclusive use
					// of the database.
					using (SqlCommand cmd = new SqlCommand(string.Format("alter database [{0}] set single_user with rollback immediate", SqlName(databaseName)), conn))
						cmd.ExecuteScalar();


					List<RestoreInfo> restoreInfos = new List<RestoreInfo>();
					// FILELISTONLY lists the files stored in backup set 1 without restoring
					// anything.
					using (SqlCommand cmd = new SqlCommand(string.Format("use master; RESTORE FILELISTONLY  FROM DISK = '{0}' WITH FILE = 1 ", SqlLiteral(destFileName)), conn))
					{
						SqlDataReader fileList = cmd.ExecuteReader();
						string returnedFileType = String.Empty;
						try
						{
							while (fileList.Read())
							{
								returnedFileType = fileList.GetString(fileList.GetOrdinal("Type"));
								// Only rows whose Type is "F" get a MOVE clause; the other files
								// restore to the paths recorded in the backup.
								if (returnedFileType == "F")
								{
									RestoreInfo rstInfo = new RestoreInfo();
									rstInfo.PhysicalName = fileList.GetString(fileList.GetOrdinal("PhysicalName"));
									rstInfo.LogicalName = fileList.GetString(fileList.GetOrdinal("LogicalName"));
									restoreInfos.Add(rstInfo);
								}
							}
						}
						finally
						{
							// The reader has to be closed before the same connection can run the
							// RESTORE command.
							fileList.Close();
						}
					}

					string sql = string.Format("use master; RESTORE database [{0}] FROM DISK = '{1}' WITH STATS = 1,REPLACE", SqlName(databaseName), SqlLiteral(destFileName));
					for (int i = 0; i < restoreInfos.Count; i++)
					{
						// Each MOVE target sits in the folder found above and is named from the
						// database name plus the extension taken from the original physical file
						// name.
						sql += string.Format(" , Move '{0}' TO '{1}'", SqlLiteral(restoreInfos[i].LogicalName), SqlLiteral(Path.Combine(path, databaseName + "." + Path.GetExtension(restoreInfos[i].PhysicalName))));
					}


					using (SqlCommand cmd = new SqlCommand(sql, conn))
					{
						// 3000 seconds, half the backup timeout.
						cmd.CommandTimeout = 3000;
						cmd.ExecuteScalar();
					}
				}
				finally
				{
					// Puts the database back to multi_user even when the restore fails. If this
					// command throws, that exception replaces the original one and reaches the
					// catches below.
					using (SqlCommand cmd = new SqlCommand(string.Format("alter database [{0}] set multi_user with rollback immediate", SqlName(databaseName)), conn))
						cmd.ExecuteScalar();

					conn.Close();
				}
				return true;
			}
			catch (SqlException e)
			{
				if (!_quiet)
				{
					Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(e, infrastructure);
				}

				if (e.Number == 3241)
				{
					if (_quiet)
					{
						if (_log != null)
							_log(this.infrastructure.LanguageManager.GetString(3856), e); //posilam volajicimu Ex handleru.
					}
					else
					{
						string caption = InstanceInfo.Infrastructure.LanguageManager.GetString((int)Error.ErrorCaption); //"Chyba";
						string message = InstanceInfo.Infrastructure.LanguageManager.GetString(3856); //"Soubor s daty je pravděpodobně poškozen"; //korupce dat
						StandardHTMLDialog.Show(caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
				else
				{
					if (_quiet)
					{
						if (_log != null)
							_log(this.infrastructure.LanguageManager.GetString(1842), e); //posilam volajicimu Ex handleru.
					}
					else
					{
						string caption = InstanceInfo.Infrastructure.LanguageManager.GetString((int)Error.ErrorCaption); //"Chyba";
						string message = InstanceInfo.Infrastructure.LanguageManager.GetString(1842) + "\n" + e.Message;
						StandardHTMLDialog.Show(caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception ex)
			{
				if (_quiet)
				{
					if (_log != null)
						_log(this.infrastructure.LanguageManager.GetString(1842), ex); //posilam volajicimu Ex handleru.
				}
				else
				{
					StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(1842), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, this.infrastructure.LanguageManager);
					Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, infrastructure, this.infrastructure.LanguageManager.GetString(1842));
				}
			}
			// Reached by every handled failure; success returns inside the try.
			return false;
		}
		#endregion
		
		/// <summary>
		/// Parses the leading integer of a STATS message. Example: "37 percent processed." gives
		/// Substring(0, 2) = "37", so Progress(this, 37) is raised. Messages without that phrase
		/// are ignored, as are all messages when nobody is subscribed.
		/// </summary>
		private void connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			if (Progress != null && e.Message != null && e.Message.IndexOf(" percent processed.") > -1)
			{
				//Fires when progress changed
				Progress(this, int.Parse(e.Message.Substring(0, e.Message.IndexOf(" "))));
			}
		}


		//Progress-changed
		public delegate void OnProgress(object sender, int percentage);

		//Role membership functions
		public bool IsLoggedUserInServerRole(string role)
		{
			// Compares the SYSTEM_USER login case-insensitively against each MemberName row of
			// sp_helpsrvrolemember. It returns at the first match, and returns false when the role
			// has no matching or no members.
			string userName = Convert.ToString(this.infrastructure.DbEngine.ExecuteScalar(CommandType.Text, "SELECT SYSTEM_USER"));

			using (SqlDataReader reader = this.infrastructure.DbEngine.ExecuteReader(CommandType.Text, string.Format("sp_helpsrvrolemember '{0}'", SqlLiteral(role))))
			{
				while (reader.Read())
				{
					if (string.Compare(Convert.ToString(reader["MemberName"]), userName, true) == 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		public void AddUserToServerRole(string userName, string role)
		{
			// Both values are quoted through SqlLiteral; the procedure's own errors surface as
			// exceptions from ExecuteNonQuery.
			this.infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, string.Format("sp_addsrvrolemember '{0}', '{1}'", SqlLiteral(userName), SqlLiteral(role)));
		}

		public void RemoveUserFromServerRole(string userName, string role)
		{
			this.infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, string.Format("sp_dropsrvrolemember '{0}', '{1}'", SqlLiteral(userName), SqlLiteral(role)));
		}
	}
}
