/*
 * Runs one database backup on a BackgroundWorker and, if it succeeds, records it. Remote mode
 * backs up straight to the target file and registers it with DSG_Backup_Backups_Insert. Local mode
 * backs up to a staging path, moves the file to the target and appends an info trailer. The
 * constructor only stores the settings. RunBackupAsync wires the caller's completed and progress
 * handlers and passes the quiet-mode settings as the worker argument. bw_DoWork builds a
 * SqlBackupRestoreHelper whose Progress events are forwarded as ReportProgress.
 */
using System;
using System.Text;

using System.Windows.Forms;
using System.ComponentModel;

using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Diagnostics;
using System.Xml;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Warehouses;

namespace Quaretix.InShop.Designer.Modules.BackupRestore.WizardPages
{
	public class Backup
	{
		/// <summary>
		/// Replaced on each RunBackupAsync call and read by helper_Progress and bw_DoWork.
		/// </summary>
		BackgroundWorker _bw;

		SqlBackupRestoreHelper _helper;

		DesignerInfrastructure _infrastructure;

		/// <summary>
		/// Assigned in bw_DoWork before the helper subscribes to Progress, so helper_Progress never
		/// sees it unset.
		/// </summary>
		SqlBackupRestoreQuietMode _sqlBRQM;//kvuli ochrane volaciho kodu pred Ex.
		
		#region Backup variables
		bool _remoteMode = false;
		string _fileName = String.Empty;
		/// <summary>
		/// Staging path that SQL Server writes to in local mode; _fileName is the final location,
		/// and in remote mode it is the direct backup target.
		/// </summary>
		string _initialBackup = String.Empty;
		int _backupLocationID = -1;
		string _description = String.Empty;
		#endregion

		#region Constructor
		public Backup(DesignerInfrastructure infrastructure, bool remoteMode, string fileName, string initialBackup, int backupLocationID, string description)
		{
			_infrastructure = infrastructure;
			
			_remoteMode = remoteMode;
			_fileName = fileName;
			_initialBackup = initialBackup;
			_backupLocationID = backupLocationID;
			_description = description;
		}
		#endregion


		#region Perform backup

		//Async backup - RunCompletedEventhandler, ProgressChangedEventHandler and quiet mode settings
		public void RunBackupAsync(RunWorkerCompletedEventHandler rwceh, ProgressChangedEventHandler pceh,
			SqlBackupRestoreQuietMode sqlbrqm)
		{
			// Create a background worker thread that ReportsProgress
			// Hook up the appropriate events.
			this._bw = new BackgroundWorker();
			// ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
			// true.
			_bw.WorkerReportsProgress = true;
			_bw.DoWork += new DoWorkEventHandler(bw_DoWork);
			_bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(rwceh);
			_bw.ProgressChanged += new ProgressChangedEventHandler(pceh);

			//Start workerthread
			_bw.RunWorkerAsync(sqlbrqm);
		}

		/// <summary>
		/// Runs on the worker thread while the BACKUP command is executing; ReportProgress hands
		/// the percentage to the caller's ProgressChanged handler. Failures are logged here, not
		/// thrown, so they do not escape into the helper's InfoMessage handler.
		/// </summary>
		void helper_Progress(object sender, int percentage)
		{
			try
			{
				if (_bw.IsBusy)
					_bw.ReportProgress(percentage);
			}
			catch (Exception ex)
			{
				if (_sqlBRQM.Quiet)
				{
					if (_sqlBRQM.Log != null)
						_sqlBRQM.Log(null, ex);  //posilam dal zachyceny ex. handleru.
				}
				else
				{
					Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, _infrastructure);
				}
			}
		}

		private void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			string strLog = String.Empty; //log string
			try
			{
				strLog += "BW - (Start)";

				// e.Argument as ... yields null if the caller passed something else; the copy is
				// what every later error branch reads Quiet and Log from.
				_sqlBRQM = new SqlBackupRestoreQuietMode(e.Argument as SqlBackupRestoreQuietMode);
				_helper = new SqlBackupRestoreHelper(_infrastructure, _sqlBRQM);

				_helper.Progress += new SqlBackupRestoreHelper.OnProgress(helper_Progress);

				bool ret = false;

				// Builds "major.minor" from APP_Version, for example 3 and 12 give "3.12". With no
				// row, Convert.ToString(null) gives an empty string.
				String databaseVersion =
					Convert.ToString(
					_infrastructure.DbEngine.ExecuteScalar(CommandType.Text,
					"SELECT CAST(intMajorVersion AS varchar(50)) + '.' + CAST(intMinorVersion AS varchar(50)) FROM APP_Version WHERE strKey = 'DB'"));

				if (_remoteMode)
				{
					strLog += "BW - BackupDatabaseRem(Start)";
					// The media description is the wizard's file identifier followed by the
					// version string.
					ret = _helper.BackupDatabase(_fileName, Wizard.BACKUP_FILE_IDENTIFIER + databaseVersion);
					strLog += "BW - BackupDatabaseRem(End)";
				}
				else
				{
					strLog += "BW - BackupDatabase(Start)";
					ret = _helper.BackupDatabase(_initialBackup, Wizard.BACKUP_FILE_IDENTIFIER + databaseVersion);
					strLog += "BW - BackupDatabase(End)";

					// Moves only when the two paths differ ignoring case; File.Move throws
					// IOException if the target already exists, which lands in the IOException
					// branch.
					if (ret && !string.Equals(_initialBackup, _fileName, StringComparison.OrdinalIgnoreCase))
					{
						try
						{
							//Finaly - move to desired location
							strLog += "BW - FileMove(Start)";
							File.Move(_initialBackup, _fileName);
							strLog += "BW - FileMove(End)";
						}
						catch (UnauthorizedAccessException)
						{
							if (_sqlBRQM.Quiet)
							{
								if (_sqlBRQM.Log != null)
									_sqlBRQM.Log(string.Format(_infrastructure.LanguageManager.GetString(3517), _initialBackup), null);//posilam dal zachyceny ex. handleru.
								ret = false;
							}
							else
							{
								if (MessageBox.Show(string.Format(_infrastructure.LanguageManager.GetString(3517), _initialBackup), _infrastructure.LanguageManager.GetString(1875), MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
								{
									string pathToFolder = Path.GetDirectoryName(_initialBackup);
									ProcessStartInfo psi = new ProcessStartInfo("explorer");
									psi.Arguments = pathToFolder;
									psi.UseShellExecute = true;
									Process.Start(psi);
								}
								ret = false;
							}

						}
						catch (IOException ex)
						{
							if (_sqlBRQM.Quiet)
							{
								if (_sqlBRQM.Log != null)
									_sqlBRQM.Log(_infrastructure.LanguageManager.GetString(3766) + _initialBackup, ex);//posilam dal zachyceny ex. handleru.
							}
							else
							{
								StandardHTMLDialog.Show(
									_infrastructure.LanguageManager.GetString((int)Error.ErrorCaption),
									_infrastructure.LanguageManager.GetString(3766) + _initialBackup,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
							}
							// The backup stays at the staging path and no info trailer is written,
							// because ret is now false.
							ret = false;
						}


					}
				}

				if (ret)
				{
					// The second argument reaches the progress handler as UserState.
					_bw.ReportProgress(100, _infrastructure.LanguageManager.GetString(1870));//"Konec... ";

					if (_remoteMode)
					{
						try
						{
							strLog += "BW - DSG_Backup_Backups_InsertREM(Start)";
							// The arguments go in the procedure's parameter order; DBNull.Value
							// sends an SQL NULL for the last one.
							_infrastructure.DbEngine.ExecuteSP("DSG_Backup_Backups_Insert",
								_backupLocationID, _fileName, _description, DateTime.Now, 0, databaseVersion, DBNull.Value);
							strLog += "BW - DSG_Backup_Backups_InsertREM(End)";
						}
						catch (Exception ex)
						{
							if (_sqlBRQM.Quiet)
							{
								if (_sqlBRQM.Log != null)
									_sqlBRQM.Log(_infrastructure.LanguageManager.GetString(1842) /*chyba při záloze*/, ex);//posilam dal zachyceny ex. handleru.
							}
							else
							{
								if (ex.Data.Contains("BWStrLog") == false)
									ex.Data.Add("BWStrLog", strLog);
								StandardHTMLDialog.Show(
									_infrastructure.LanguageManager.GetString(1842), //chyba při záloze
									ex.Message + " BWStrLog: " + strLog,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error,
									_infrastructure.LanguageManager);
							}
							ret = false;
						}

					}
					else //local mode
					{
						try
						{
							strLog += "BW - XmlTextWriter(Start)";
							//Create backup info sector
							using (MemoryStream infoDataStream = new MemoryStream())
							{
								// The writer is never closed; Flush at the end pushes the buffered
								// XML into the memory stream before its length is read.
								XmlTextWriter xtw = new XmlTextWriter(infoDataStream, Encoding.UTF8);
								xtw.WriteStartDocument();

								xtw.WriteComment("Quaretix InShop Manager backup info sector");

								xtw.WriteStartElement("settings", "");
								xtw.WriteElementString("desc", _description);
								// en-US formatting keeps the stored date text independent of the
								// user's regional settings.
								xtw.WriteElementString("datetime", DateTime.Now.ToString(new System.Globalization.CultureInfo("en-US")));
								xtw.WriteElementString("dbversion", databaseVersion);
								xtw.WriteEndElement();

								xtw.WriteEndDocument();

								xtw.Flush(); //cela ulozena data

								BinaryWriter writer = new BinaryWriter(infoDataStream);
								// Writes the XML byte count as an 8-byte long right after the XML.
								// Example: 200 XML bytes give the value 200 in 8 bytes, and the
								// stream grows to 208.
								writer.Write(infoDataStream.Length);
								writer.Flush();

								// Rewinds so the whole buffer, XML plus length, is copied out.
								infoDataStream.Position = 0;

								byte[] byteArray = new byte[infoDataStream.Length];
								infoDataStream.Read(byteArray, 0, (int)infoDataStream.Length);

								// Append adds to the end of the finished backup. The file then
								// holds the backup, the XML, its 8-byte length and the ASCII
								// identifier, so the XML can be located from the file's end.
								FileStream stream = new FileStream(_fileName, FileMode.Append, FileAccess.Write);
								stream.Write(byteArray, 0, byteArray.Length);

								byte[] byteFileIdentifier = Encoding.ASCII.GetBytes(Wizard.BACKUP_FILE_IDENTIFIER);
								stream.Write(byteFileIdentifier, 0, byteFileIdentifier.Length);

								stream.Close();
							}
							strLog += "BW - XmlTextWriter(End)";
						}
						catch (Exception ex)
						{
							if (_sqlBRQM.Quiet)
							{
								if (_sqlBRQM.Log != null)
									_sqlBRQM.Log(_infrastructure.LanguageManager.GetString(1842) /*chyba při záloze*/, ex);//posilam dal zachyceny ex. handleru.
							}
							else
							{
								if (ex.Data.Contains("BWStrLog") == false)
									ex.Data.Add("BWStrLog", strLog);
								StandardHTMLDialog.Show(
									_infrastructure.LanguageManager.GetString(1842), //chyba při záloze
									ex.Message + " BWStrLog: " + strLog,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error,
									_infrastructure.LanguageManager);
							}
							ret = false;
						}//konec catche
					}
				}

				// Set only when the try body completes; if an exception reaches the outer catches,
				// e.Result is left unset (null) for the completed handler.
				e.Result = ret;

			}
			catch (UnauthorizedAccessException ex0)
			{
				if (OSSecurity.IsAdmin())
				{
					if (_sqlBRQM.Quiet)
					{
						if (_sqlBRQM.Log != null)
							_sqlBRQM.Log(_infrastructure.LanguageManager.GetString(2282), ex0);//posilam dal zachyceny ex. handleru.
					}
					else
						MessageBox.Show(ex0.Message, ex0.Source + "\n" + _infrastructure.LanguageManager.GetString(2282),
							MessageBoxButtons.OK, MessageBoxIcon.Error);//vyhodit message
				}
				else //ask admin access
				{
					if (_sqlBRQM.Quiet)
					{
						if (_sqlBRQM.Log != null)
							_sqlBRQM.Log(_infrastructure.LanguageManager.GetString(2282) + _infrastructure.LanguageManager.GetString(3502), ex0);//posilam dal zachyceny ex. handleru.
					}
					else
					{
						DialogResult dr = MessageBox.Show(_infrastructure.LanguageManager.GetString(3502) + "\n\n" +
							ex0.Message, _infrastructure.LanguageManager.GetString(2282), MessageBoxButtons.YesNo,
							MessageBoxIcon.Error);

						if (dr == DialogResult.Yes)
						{
							if (OSSecurity.RestartElevated(false, false))
							{
								Environment.Exit(0);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (_sqlBRQM.Quiet)
				{
					if (_sqlBRQM.Log != null)
						_sqlBRQM.Log(null, ex);  //posilam dal zachyceny ex. handleru.
				}
				else
				{
					if (ex.Data.Contains("BWStrLog") == false)
						ex.Data.Add("BWStrLog", strLog);
					Quaretix.InShop.Designer.Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
				}
			}
		}
		#endregion
	}
}
