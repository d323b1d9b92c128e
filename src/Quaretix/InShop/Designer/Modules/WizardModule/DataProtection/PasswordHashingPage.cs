/*
 * Runs a two-step upgrade of stored customer password hashes inside a wizard. First it asks
 * another module to download hashes from a server, then a background worker rehashes the accounts
 * whose stored password is 30 characters or fewer. Progress is kept in the database, as a flag and
 * a remaining count in dbo.EncryptionStatus with entries in dbo.EncryptionLog, and mirrored in a
 * DownloadStatus that Shown reloads. showStatus maps that state onto the controls and onto the
 * wizard's next-step button, which is enabled only when the download is recorded and no such
 * accounts remain.
 */
#region Using directives
using System;
using System.Data.SqlClient;
using System.Runtime.ConstrainedExecution;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Drawing;


using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

#endregion

namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection
{
	[Languages.LocalisationAttribute(ControlName = "DataProtectionWizard.PasswordHashingPage", TableName = "Wizards")]
	public class PasswordHashingPage : UserControl, IWizardPageExtend
	{
		private const string CONFIG_SECTION_NAME = "Modules.WizardModule.DataProtectionWizard";

		private DefaultWizard _wizard = null;

		private System.Windows.Forms.Label lblMainDescription;
		private System.Windows.Forms.PictureBox pictureBox1;
		private AVGradientPanel lblTitle;
		private System.Windows.Forms.Button btnDownloadHashes;
		private System.Windows.Forms.Label lblCompleted;
		private System.Windows.Forms.PictureBox pbCompleted;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblDownloadHashesTitle;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lblRunRehash;
		private System.Windows.Forms.Button btnRunRehash;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.Label lblMassStatus;
		private System.Windows.Forms.Label lblRunRehashDescription;

        bool enableEvents = true;
        /// <summary>
        /// Shared by the UI thread and the worker thread: the worker reads OldHashesCount and
        /// writes RehashedCount. Shown replaces the whole instance with a fresh read from the
        /// database.
        /// </summary>
        private DownloadStatus _Status = new DownloadStatus();
		/// <summary>
		/// True from the download click until the completion callback. While it is set, CanClose
		/// refuses and connection changes do not redraw the page.
		/// </summary>
		private bool _downloadInProgress = false;

		/// <summary>
		/// Guards _cancelRequest. The flag is set from the Cancel button or WizardClosing, and the
		/// worker reads it after each account.
		/// </summary>
		private object _cancelLocker = new object();
		private bool _cancelRequest = false;

        /// <summary>
        /// Page progress. IsDownloaded mirrors the database flag. OldHashesCount is the result of
        /// the count query. ExchangeStatus and Error are set only when a download ends in a state
        /// other than Completed.
        /// </summary>
        private class DownloadStatus
		{
			public bool IsDownloaded = false;
			public int OldHashesCount = 0;
			public TransferStatus? ExchangeStatus = null;
			public Exception Error = null;

			/// <summary>
			/// Locked because the worker writes it and ProgressChanged reads it on the UI thread.
			/// </summary>
			public int RehashedCount {
				get
				{
					lock (_locker)
					{
						return _RehashedCount;
					}
				}
				set
				{
					lock (_locker)
					{
						_RehashedCount = value;
					}
				}
			}
			private int _RehashedCount = 0;
            private object _locker = new object();
		}


		private class ECancelRequested : Exception
		{}

		/// <summary>
		/// Passed from doMassRehash to RunWorkerCompleted through e.Result. When Result is false,
		/// Cancelled or Error tells which case applied; if both are unset, a pass changed no hash.
		/// </summary>
		private class MassRehashResult
		{
			public Exception Error = null;
			public bool Result = false;
			public bool Cancelled = false;
		}

		/// <summary>
		/// Localization is skipped when the infrastructure or its language manager is null, so the
		/// control can still be built without them.
		/// </summary>
		public PasswordHashingPage()
		{
			InitializeComponent();
			if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
				InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		public static string Key
		{
            get { return "PasswordHashingPage"; }
		}

		public string PageKey { get { return Key; } }
		public string PageCaption { get { return getText("PageCaption"); } }
		public string NavigatorCaption { get { return getText("NavigatorCaption"); } }
		public string MainNextPageKey
		{
			get
			{
				return InitLegacyReasonAssignmentPage.Key;
			}
		}
		public string NextPageKey { get { return MainNextPageKey; } }
        public DefaultWizard Wizard { get { return _wizard; } set { _wizard = value; } }
        public ValidationResult ValidAndSave() 
		{
			return Validate();
		}
		/// <summary>
		/// Follows the same rule showStatus uses for the next-step button. For example,
		/// IsDownloaded true with OldHashesCount 3 fails, and only a count of 0 passes.
		/// </summary>
		public ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
			if (_Status.IsDownloaded && _Status.OldHashesCount == 0)
                result.Result = true;
            else
                result.Result = false;
            return result;
		}
		public string HelpKeyword { get { return string.Empty; } }
        /// <summary>
        /// The state is reloaded from the database on every visit, and the previous mass-rehash
        /// message is hidden.
        /// </summary>
        public void Shown()
        {
            _Status = getStatus();
			lblMassStatus.Visible = false;
            showStatus(false);
		}

		public bool CanClose { get { return !_downloadInProgress && !backgroundWorker1.IsBusy; } }
		/// <summary>
		/// The page keeps its state in the database itself: the wizard saves nothing for it.
		/// </summary>
		public bool CallSaveOnNextPage { get { return false; } }
		public bool NotCallSaveOnCloseWizard { get { return true; } }

		/// <summary>
		/// Requests cancel, then polls every 100 ms for at most about 5 seconds. The messages are
		/// pumped because BackgroundWorker clears IsBusy only when its completion is delivered on
		/// the UI thread. After the timeout the close goes on even if the worker is still busy.
		/// </summary>
		public void WizardClosing(object sender, FormClosingEventArgs e)
		{
			if (backgroundWorker1.IsBusy)
			{
				this.Cursor = Cursors.WaitCursor;
				try
				{
					setCancelRequest();

					DateTime waiting = DateTime.Now;
					Application.DoEvents();
					while (backgroundWorker1.IsBusy)
					{
						System.Threading.Thread.Sleep(100);
						Application.DoEvents();

						if ((DateTime.Now - waiting).TotalSeconds > 5)
						{
							break; //maximum wait for 5 secs
						}
					}
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Subscribes to shop connection changes so the page can show or clear the no-connection
		/// message.
		/// </summary>
		private void WizardPageStart_Load(object sender, EventArgs e)
		{
			enableEvents = false;
            InstanceInfo.Infrastructure.OnShopConnectionStateChanged += new EventHandler<ShopConnectionStateEventArgs>(Infrastructure_OnShopConnectionStateChanged);
            enableEvents = true;
		}

		/// <summary>
		/// Builds the full resource key. For example, getText("PageCaption") looks up
		/// "DataProtectionWizard.PasswordHashingPage.PageCaption".
		/// </summary>
		private string getText(string key)
		{
			return InstanceInfo.Infrastructure.LanguageManager.GetString("DataProtectionWizard." + this.PageKey + "." + key);
		}

		private void Infrastructure_OnShopConnectionStateChanged(object sender, ShopConnectionStateEventArgs args)
		{
            doConnectionStateChanged();
		}
		/// <summary>
		/// Redraws only when neither a download nor a rehash is running, so their own status text
		/// is not overwritten.
		/// </summary>
		private void doConnectionStateChanged()
		{
            if (!_downloadInProgress && !backgroundWorker1.IsBusy)
                showStatus(false);
		}
		/// <summary>
		/// Logs the start, then calls the Exchange module's DownloadPasswordHashes. The result
		/// arrives in passwordHashesDownload_Completed, which clears _downloadInProgress and
		/// re-enables the button.
		/// </summary>
		private void btnDownloadHashes_Click(object sender, EventArgs e)
		{
			btnDownloadHashes.Enabled = false;
			this.Cursor = Cursors.AppStarting;

			lblStatus.Visible = true;
			writeDownloadStarted();
			_downloadInProgress = true;
			InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("Exchange", "DownloadPasswordHashes", 
                new EventHandler<TransferEventArgs>(passwordHashesDownload_Completed));

		}

		/// <summary>
		/// On Completed, the flag is set and logged, and the count is taken and persisted. Any
		/// other status is kept in _Status for showStatus and logged. showStatus(true) sits in
		/// finally, so the page is redrawn even if a database write throws.
		/// </summary>
		private void passwordHashesDownload_Completed(object sender, TransferEventArgs args)
		{
			btnDownloadHashes.Enabled = true;
            _downloadInProgress = false;
			try
			{
				if (args.Status == TransferStatus.Completed)
				{
					setDownloadFinished();
                    this.Cursor = Cursors.WaitCursor;
                    _Status.OldHashesCount = getOldHashesCount();
                    writeRemainingOldHashes();
				}
				else
				{
					_Status.ExchangeStatus = args.Status;
					_Status.Error = args.Error;

					if (args.Error != null)
						writeDownloadError(args.Error.Message);
					else if (args.Status == TransferStatus.Finished)
						writeDownloadError("Dokončeno s chybami");
					else if (args.Status == TransferStatus.Interrupted)
						writeDownloadError("Přeruseno uživatelem");
				}
			}
			finally
			{
				showStatus(true);
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Returns defValue for a database NULL; a negative index throws before the reader is
		/// touched.
		/// </summary>
		private bool readBool(SqlDataReader reader, int field, bool defValue)
		{
			if (reader == null)
				throw new ArgumentNullException("Reader must be valid");
			if (field < 0)
				throw new ArgumentException("Field index is out of bounds.");
			if (reader.IsDBNull(field))
				return defValue;

			return reader.GetBoolean(field);
		}

        /// <summary>
        /// Reads the flag from the row with intID 1 and then counts old hashes. Every exception is
        /// swallowed, and fields not yet read keep their defaults. If the count query throws after
        /// the flag was read, the result is IsDownloaded true with OldHashesCount 0.
        /// </summary>
        private DownloadStatus getStatus()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                DownloadStatus result = new DownloadStatus();
                try
                {
                    string sql = "Select bitPasswordHashesDownloaded from dbo.EncryptionStatus where intID=1";
                    using (var reader = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(CommandType.Text, sql))
                    {
                        if (reader.Read())
                        {
                            result.IsDownloaded = readBool(reader, 0, false);
                        }
                    }

                    int hashes = getOldHashesCount();
                    result.OldHashesCount = hashes;
                }
                catch (Exception)
                { }
                return result;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

		/// <summary>
		/// Counts non-deleted accounts with role 1 that are not the guest account and whose stored
		/// password is 30 characters or fewer. This filter must match the rehash query in
		/// doMassRehash, or the progress percentage and the remaining count would disagree.
		/// </summary>
		private static int getOldHashesCount()
		{
            string sql = "Select count(*) from Account " +
                            "INNER JOIN ISObject ON Account.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 " +
                        "WHERE Account.intIDRole = 1 and strUsername != 'GUEST' and ISObject.strExternalID != 'ACCOUNT_GUEST' and Len(strPassword) <= 30";
            return Convert.ToInt32(InstanceInfo.Infrastructure.DbEngine.ExecuteScalar(CommandType.Text, sql));
		}


        /// <summary>
        /// afterDownload is true only when called from the download callback, and it selects the
        /// completed texts over the already-completed ones. The next-step button is changed only
        /// while this page is the wizard's current page.
        /// </summary>
        private void showStatus(bool afterDownload)
		{
			btnDownloadHashes.Enabled = true;
			pbCompleted.Visible = false;
			lblCompleted.Visible = _Status.IsDownloaded;
			if (this.Wizard.CurrentPage.PageKey == this.PageKey)
			{
				if (_Status.IsDownloaded && _Status.OldHashesCount == 0)
				    this.Wizard.EnableMoveToNextStep();
                else
					this.Wizard.DisableMoveToNextStep();
			}

			if (_Status.IsDownloaded)
			{
				lblStatus.Visible = afterDownload;
				if (afterDownload)
				{
                    lblDownloadHashesTitle.Text = getText("lblDownloadHashesTitle.Completed");
                    lblStatus.Text = getText("lblStatus.DownloadSucceeded");
                }
				else
					lblDownloadHashesTitle.Text = getText("lblDownloadHashesTitle.AlreadyCompleted");
				// The rehash step is offered only after the download is recorded and while
				// matching accounts remain.
				if (_Status.OldHashesCount > 0)
				{
					showRehashControls();
                }
				else
					hideRehashControls();
            }
			else
			{
				hideRehashControls();
				lblDownloadHashesTitle.Text = getText("lblDownloadHashesTitle"); 
				lblStatus.Visible = false; 
				// A null ExchangeStatus means no download failed since the last reload, so the
				// page shows connection state instead. A connection whose state is Disabled shows
				// no message.
				if (_Status.ExchangeStatus != null)
				{
					switch (_Status.ExchangeStatus)
					{
						case TransferStatus.Cancelled:
							lblStatus.Text = getText("lblStatus.Cancelled");
							lblStatus.Visible = true;
							break;
						case TransferStatus.Error:
						case TransferStatus.Finished:
							lblStatus.Visible = true;
							lblStatus.Text = getText("lblStatus.Error") + "\n";
							if (_Status.Error != null)
								lblStatus.Text += _Status.Error.Message;
						
							break;
					}
				}
				else
				{
					if (!InstanceInfo.Infrastructure.IsShopConnected)
					{
						if (InstanceInfo.Infrastructure.ShopConnectionState != ServiceConnectionStateEnum.Disabled)
						{
							lblStatus.Visible = true;
							lblStatus.Text = getText("lblStatus.NoConnection");
							btnDownloadHashes.Enabled = false;
						}
					}
				}
			}
			// lblCompleted always ends visible with the remaining count. Its text starts with a
			// line break only when the download is recorded.
			if (!lblCompleted.Visible)
                lblCompleted.Text = string.Empty;
            else
                lblCompleted.Text = "\n";
			lblCompleted.Text += string.Format(getText("msgRemainsOldPasswords"), _Status.OldHashesCount);
			lblCompleted.Visible = true;
		}
		private void setDownloadFinished()
		{
			_Status.IsDownloaded = true;
			writeDownloadFinished();
		}

		/// <summary>
		/// The flag is written before the log entry, so a failing log insert still leaves the
		/// download recorded.
		/// </summary>
		private void writeDownloadFinished()
		{
			var engine = InstanceInfo.Infrastructure.DbEngine;
			engine.ExecuteNonQuery(CommandType.Text,
                "Update dbo.EncryptionStatus Set bitPasswordHashesDownloaded=1");

			string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
			InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Download hashu ze serveru dokonceno"));
		}
		private void writeDownloadError(string msg)
		{
			string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
			InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Download hashu ze serveru skoncil chybou: " + msg));
		}
		/// <summary>
		/// Persists the remaining count and logs it. This runs after a successful download and
		/// after each rehash run.
		/// </summary>
		private void writeRemainingOldHashes()
		{
			var engine = InstanceInfo.Infrastructure.DbEngine;

            engine.ExecuteNonQuery(CommandType.Text,
                "Update dbo.EncryptionStatus Set intRemainingOldHashes=@intOldHashesCount",
                new SqlParameter("@intOldHashesCount", _Status.OldHashesCount));

			string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
			engine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Aktualizovan pocet zbyvajicich starych hashu: " + _Status.OldHashesCount.ToString()));
        }

		private void writeDownloadStarted()
		{
			string sql = "INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES (2, @msg)";
			InstanceInfo.Infrastructure.DbEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Download hashu ze serveru zahajen"));
		}


		private void showRehashControls()
		{
			lblRunRehashDescription.Visible = true;
			btnRunRehash.Visible = true;
			lblRunRehash.Visible = true;
			btnCancel.Visible = false;
			progressBar1.Visible = false;
		}
		private void hideRehashControls()
		{
			lblRunRehashDescription.Visible = false;
			btnRunRehash.Visible = false;
			lblRunRehash.Visible = false;
			progressBar1.Visible = false;
			btnCancel.Visible = false;
		}
		private bool isCancelRequested()
		{
			lock (_cancelLocker)
			{
				return _cancelRequest;
			}
		}
		private void setCancelRequest()
		{
			lock (_cancelLocker)
			{
				_cancelRequest = true;
			}
		}
		/// <summary>
		/// Runs on the worker thread. The result object reaches
		/// backgroundWorker1_RunWorkerCompleted as e.Result.
		/// </summary>
		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			e.Result = doMassRehash();
		}

		/// <summary>
		/// A negative count triggers a fresh query. A count of 0 reports 100 and succeeds without
		/// opening the key. Otherwise the key is opened once for the whole run and is closed in
		/// finally on every exit path.
		/// </summary>
		private MassRehashResult doMassRehash()
		{
			MassRehashResult result = new MassRehashResult();
			int rehashCount = 0;
			int rehashedCount = 0;
			int lastProgress = 0;
			try
			{
				int allRehashCount = _Status.OldHashesCount;
				if (allRehashCount < 0)
					allRehashCount = getOldHashesCount();
				if (allRehashCount == 0)
				{
					backgroundWorker1.ReportProgress(100);
					result.Result = true;
					return result;
				}

				InstanceInfo.Infrastructure.BusinessCore.OpenKey("PersonalDataKey", "PersonalDataCert", InstanceInfo.Infrastructure.BusinessCore.PersonalDataKeyPassword);

				try
				{
					string sql = "Select top 10000 Account.intIDAccount From dbo.Account " +
						             "INNER JOIN ISObject ON ISObject.intIDISObject = Account.intIDISObject and ISObject.bitIsDeleted= 0 " +
						         "WHERE Account.intIDRole=1 and Account.strUserName != 'GUEST' and ISObject.strExternalID != 'ACCOUNT_GUEST' and Len(Account.strPassword) <= 30 " +
						         "order by Account.intIDAccount";

					// Each pass re-runs the same query and takes up to 10000 accounts. It depends
					// on accounts that were already processed no longer matching the filter. The
					// loop ends when the query returns no rows, when a pass changes no hash (its
					// accounts would match again for ever), on cancel, or on an exception.
					while (true)
					{
						// All ids of a pass are read and the reader is closed before any account
						// is changed, so the per-account writes do not run while the reader is
						// still open.
						List<int> ids = new List<int>();
						using (SqlDataReader reader = InstanceInfo.Infrastructure.DbEngine.ExecuteReader(CommandType.Text, sql))
						{
							if (!reader.HasRows)
							{
								break;
							}
							while (reader.Read())
							{
								int id = reader.GetInt32(0);
								ids.Add(id);
							}
						}

						int rehashedBefore = rehashedCount;
						for (int i = 0; i < ids.Count; i++)
						{
							int id = ids[i];

							// For each account, the stored hash is compared before and after
							// RehashPasswordHash. The stored procedure is called only when the
							// hash changed, and it gets both the old and the new hash. An account
							// with no personal data holder gets one, marked IsLegacy, with reasons
							// auto-assigned, and is then saved.
							Account businessObject = InstanceInfo.Infrastructure.BusinessCore.GetAccount(id);
							businessObject.DisableChangeMark(); //nechceme ovlivnit change mark
							string oldHash = businessObject.HashPassword;
							businessObject.RehashPasswordHash();
							string newHash = businessObject.HashPassword;
							if (oldHash != newHash)
							{
								InstanceInfo.Infrastructure.DbEngine.ExecuteProcedureNonQuery("sp_write_account_hashpassword",
									new SqlParameter("@intIDAccount", id),
									new SqlParameter("@strOldHash", oldHash),
									new SqlParameter("@strNewHash", newHash)
								);

								rehashedCount++;

								if (businessObject.PersonalDataHolder == null)
								{
									businessObject.CreateMainPersonalDataHolder();
									businessObject.PersonalDataHolder.IsLegacy = true;
									bool userReasonUpdated = GDPRHelper.AutoAssignProcessingReasons(InstanceInfo.Infrastructure.BusinessCore, EnumMainAuxData.MAIN, businessObject, businessObject.PersonalDataHolder,
										EnumAutoAssignment.NORMAL);
									businessObject.Save();
								}
							}

							rehashCount++;

							// Percentage of accounts handled so far. With 250 accounts, the 3rd
							// gives round(1.2) = 1 and the 5th gives 2. The value is capped at 100
							// because later passes can handle more accounts than the first count.
							// RehashedCount is published just before each report so
							// ProgressChanged shows a current figure.
							int currentProgress = Math.Min(100, (int)Math.Round(rehashCount * 100.0 / allRehashCount));
							if (currentProgress > lastProgress)
							{
								_Status.RehashedCount = rehashedCount;
								backgroundWorker1.ReportProgress(currentProgress);
							}
							lastProgress = currentProgress;

							// Cancel is checked after an account is fully handled, so no account
							// is left half-written.
							if (isCancelRequested())
							{
								result.Result = false;
								result.Cancelled = true;
								return result;
							}
						}
						if (rehashedCount == rehashedBefore)
						{
							result.Result = false;
							return result;
						}
					}

					result.Result = true;
					return result;
				}
				finally
				{
					InstanceInfo.Infrastructure.BusinessCore.CloseKey("PersonalDataKey");
				}
			}
			catch (Exception ex)
			{
				result.Error = ex;
				result.Result = false;
				return result;
			}
		}

		/// <summary>
		/// Runs on the UI thread. The remaining count is derived rather than queried; for example,
		/// 250 - 40 rehashed shows 210.
		/// </summary>
		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			progressBar1.Value = e.ProgressPercentage;

			lblCompleted.Text = string.Format(getText("msgRemainsOldPasswords"), _Status.OldHashesCount - _Status.RehashedCount);
		}

		/// <summary>
		/// Starting is ignored while the worker is busy. Back navigation and download are blocked
		/// for the run. The cancel flag is reset so an earlier cancel does not stop the new run.
		/// </summary>
		private void btnRunRehash_Click(object sender, EventArgs e)
		{
			if (!backgroundWorker1.IsBusy)
			{
				this.Cursor = Cursors.AppStarting;
				lblRunRehashDescription.Visible = false;
				btnDownloadHashes.Enabled = false;
				this.Wizard.DisableMoveToBackStep();

				_cancelRequest = false;
				progressBar1.Visible = true;
				progressBar1.Maximum = 100;
				progressBar1.Value = 0;
				btnCancel.Visible = true;
				btnRunRehash.Enabled = false;
				lblMassStatus.Visible = false;
				backgroundWorker1.WorkerReportsProgress = true;
				backgroundWorker1.RunWorkerAsync();
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			setCancelRequest();
		}

		/// <summary>
		/// The remaining count is taken again from the database rather than from the worker's
		/// counters, then persisted. Rehash and download stay enabled only while matching accounts
		/// remain, and the next-step rule is applied as in showStatus.
		/// </summary>
		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			this.Wizard.EnableMoveToBackStep();

			_Status.OldHashesCount = getOldHashesCount();
			writeRemainingOldHashes();
			lblCompleted.Text = string.Format(getText("msgRemainsOldPasswords"), _Status.OldHashesCount);

			btnCancel.Visible = false;
			btnRunRehash.Enabled = _Status.OldHashesCount > 0;
			btnDownloadHashes.Enabled = _Status.OldHashesCount > 0;

			if (e.Result is MassRehashResult)
			{
				MassRehashResult info = e.Result as MassRehashResult;
				lblMassStatus.Visible = true;
				if (!info.Result)
				{
					if (info.Error != null)
						lblMassStatus.Text = getText("massRehashError") + "\n" + info.Error.Message;
					else if (info.Cancelled)
						lblMassStatus.Text = getText("massRehashCancelled");
				}
				else lblMassStatus.Text = getText("massRehashFinished");
			}
			if (_Status.IsDownloaded && _Status.OldHashesCount == 0)
				this.Wizard.EnableMoveToNextStep();
            else
				this.Wizard.DisableMoveToNextStep();
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Builds and lays out the controls, and wires the button clicks, the worker's three events
		/// and the Load handler.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordHashingPage));
			this.lblMainDescription = new System.Windows.Forms.Label();
			this.btnDownloadHashes = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblCompleted = new System.Windows.Forms.Label();
			this.pbCompleted = new System.Windows.Forms.PictureBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblDownloadHashesTitle = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.lblRunRehash = new System.Windows.Forms.Label();
			this.btnRunRehash = new System.Windows.Forms.Button();
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.lblTitle = new AVGradientPanel();
			this.lblMassStatus = new System.Windows.Forms.Label();
			this.lblRunRehashDescription = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCompleted)).BeginInit();
			this.SuspendLayout();
			// 
			// lblMainDescription
			// 
			this.lblMainDescription.BackColor = System.Drawing.Color.Transparent;
			this.lblMainDescription.Location = new System.Drawing.Point(31, 49);
			this.lblMainDescription.Name = "lblMainDescription";
			this.lblMainDescription.Size = new System.Drawing.Size(492, 121);
			this.lblMainDescription.TabIndex = 59;
			this.lblMainDescription.Text = resources.GetString("lblMainDescription.Text");
			// 
			// btnDownloadHashes
			// 
			this.btnDownloadHashes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnDownloadHashes.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnDownloadHashes.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.btnDownloadHashes.ForeColor = System.Drawing.Color.Black;
			this.btnDownloadHashes.Location = new System.Drawing.Point(405, 161);
			this.btnDownloadHashes.Name = "btnDownloadHashes";
			this.btnDownloadHashes.Size = new System.Drawing.Size(162, 29);
			this.btnDownloadHashes.TabIndex = 71;
			this.btnDownloadHashes.Text = "Spustit datovou výměnu...";
			this.btnDownloadHashes.UseVisualStyleBackColor = false;
			this.btnDownloadHashes.Click += new System.EventHandler(this.btnDownloadHashes_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = global::WizardModule.Properties.Resources.ManagerIconBackground;
			this.pictureBox1.Location = new System.Drawing.Point(456, 174);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(136, 146);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 64;
			this.pictureBox1.TabStop = false;
			// 
			// lblCompleted
			// 
			this.lblCompleted.AutoSize = true;
			this.lblCompleted.Location = new System.Drawing.Point(31, 191);
			this.lblCompleted.Name = "lblCompleted";
			this.lblCompleted.Size = new System.Drawing.Size(127, 13);
			this.lblCompleted.TabIndex = 72;
			this.lblCompleted.Text = "Otisky hesel byly staženy.";
			this.lblCompleted.Visible = false;
			// 
			// pbCompleted
			// 
			this.pbCompleted.Image = global::WizardModule.Properties.Resources.ok;
			this.pbCompleted.Location = new System.Drawing.Point(9, 170);
			this.pbCompleted.Name = "pbCompleted";
			this.pbCompleted.Size = new System.Drawing.Size(19, 29);
			this.pbCompleted.TabIndex = 76;
			this.pbCompleted.TabStop = false;
			this.pbCompleted.Visible = false;
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new System.Drawing.Point(89, 222);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(228, 13);
			this.lblStatus.TabIndex = 72;
			this.lblStatus.Text = "Vyčkejte, prosím, dokončení datové výměny...";
			this.lblStatus.Visible = false;
			// 
			// lblDownloadHashesTitle
			// 
			this.lblDownloadHashesTitle.AutoSize = true;
			this.lblDownloadHashesTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblDownloadHashesTitle.Location = new System.Drawing.Point(31, 170);
			this.lblDownloadHashesTitle.Name = "lblDownloadHashesTitle";
			this.lblDownloadHashesTitle.Size = new System.Drawing.Size(192, 13);
			this.lblDownloadHashesTitle.TabIndex = 77;
			this.lblDownloadHashesTitle.Text = "Stáhnout otisky hesel ze serveru";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.btnCancel.ForeColor = System.Drawing.Color.Black;
			this.btnCancel.Location = new System.Drawing.Point(453, 274);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(114, 29);
			this.btnCancel.TabIndex = 78;
			this.btnCancel.Text = "Přerušit";
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.progressBar1.Location = new System.Drawing.Point(34, 274);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(411, 29);
			this.progressBar1.TabIndex = 79;
			this.progressBar1.Visible = false;
			// 
			// lblRunRehash
			// 
			this.lblRunRehash.AutoSize = true;
			this.lblRunRehash.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblRunRehash.Location = new System.Drawing.Point(33, 256);
			this.lblRunRehash.Name = "lblRunRehash";
			this.lblRunRehash.Size = new System.Drawing.Size(171, 13);
			this.lblRunRehash.TabIndex = 72;
			this.lblRunRehash.Text = "Zbývající otisky přetiskněte:";
			this.lblRunRehash.Visible = false;
			// 
			// btnRunRehash
			// 
			this.btnRunRehash.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnRunRehash.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnRunRehash.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.btnRunRehash.ForeColor = System.Drawing.Color.Black;
			this.btnRunRehash.Location = new System.Drawing.Point(453, 245);
			this.btnRunRehash.Name = "btnRunRehash";
			this.btnRunRehash.Size = new System.Drawing.Size(114, 29);
			this.btnRunRehash.TabIndex = 71;
			this.btnRunRehash.Text = "Spustit...";
			this.btnRunRehash.UseVisualStyleBackColor = false;
			this.btnRunRehash.Visible = false;
			this.btnRunRehash.Click += new System.EventHandler(this.btnRunRehash_Click);
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			// 
			// lblTitle
			// 
			this.lblTitle.BackgroundImageAlign = ImageAlign.Left;
			this.lblTitle.BackgroundImageEnabled = false;
			this.lblTitle.ColorGradientEnd = System.Drawing.Color.Transparent;
			this.lblTitle.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
			this.lblTitle.DoubleBufferedEnabled = true;
			this.lblTitle.DrawBottomLine = false;
			this.lblTitle.DrawGradient = true;
			this.lblTitle.DrawLeftLine = false;
			this.lblTitle.DrawRightLine = false;
			this.lblTitle.DrawTopLine = false;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTitle.FrameBottomColor = System.Drawing.Color.Gray;
			this.lblTitle.FrameLeftColor = System.Drawing.Color.Gray;
			this.lblTitle.FrameRightColor = System.Drawing.Color.Gray;
			this.lblTitle.FrameTopColor = System.Drawing.Color.Gray;
			this.lblTitle.GradientAngle = 90F;
			this.lblTitle.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
			this.lblTitle.Image = null;
			this.lblTitle.ImageXPos = 4;
			this.lblTitle.ImageYPos = 3;
			this.lblTitle.InnerMargin = new System.Windows.Forms.Padding(0);
			this.lblTitle.Location = new System.Drawing.Point(14, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Resizable = false;
			this.lblTitle.Size = new System.Drawing.Size(553, 21);
			this.lblTitle.TabIndex = 70;
			this.lblTitle.Text = "Zvýšení úrovně zabezpečení hesel zákazníků";
			this.lblTitle.TextMargin = new System.Windows.Forms.Padding(0);
			this.lblTitle.ThemesEnabled = true;
			this.lblTitle.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
			// 
			// lblMassStatus
			// 
			this.lblMassStatus.AutoSize = true;
			this.lblMassStatus.Location = new System.Drawing.Point(31, 306);
			this.lblMassStatus.Name = "lblMassStatus";
			this.lblMassStatus.Size = new System.Drawing.Size(139, 13);
			this.lblMassStatus.TabIndex = 80;
			this.lblMassStatus.Text = "Přerazítkování dokončeno.";
			this.lblMassStatus.Visible = false;
			// 
			// lblRunRehashDescription
			// 
			this.lblRunRehashDescription.AutoSize = true;
			this.lblRunRehashDescription.Location = new System.Drawing.Point(33, 283);
			this.lblRunRehashDescription.Name = "lblRunRehashDescription";
			this.lblRunRehashDescription.Size = new System.Drawing.Size(153, 13);
			this.lblRunRehashDescription.TabIndex = 80;
			this.lblRunRehashDescription.Text = "Akce může trvat desítky minut.";
			this.lblRunRehashDescription.Visible = false;
			// 
			// PasswordHashingPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblRunRehashDescription);
			this.Controls.Add(this.lblMassStatus);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.lblDownloadHashesTitle);
			this.Controls.Add(this.pbCompleted);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblRunRehash);
			this.Controls.Add(this.lblCompleted);
			this.Controls.Add(this.btnRunRehash);
			this.Controls.Add(this.btnDownloadHashes);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblMainDescription);
			this.Name = "PasswordHashingPage";
			this.Size = new System.Drawing.Size(592, 320);
			this.Load += new System.EventHandler(this.WizardPageStart_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbCompleted)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
