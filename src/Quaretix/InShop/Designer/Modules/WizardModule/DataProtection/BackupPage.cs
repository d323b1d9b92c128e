/*
 * Wizard page that offers a warehouse backup and a saved copy of the personal data key password,
 * with controls laid out in code. The backup runs asynchronously through the backup module's
 * Backup, reporting through three callbacks on this page. The progress callback moves the bar, the
 * log callback gathers messages into _backupError, and the completion callback restores the page
 * and shows the gathered messages on failure. Validate accepts the page whatever the user did, and
 * the next page is always EncryptionPage. The password button writes the password into a text file
 * chosen by the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.BackupRestore;
using Quaretix.InShop.Designer.Modules.BackupRestore.WizardPages;

namespace Quaretix.InShop.Designer.Modules.WizardModule.DataProtection
{
	/// <summary>
	/// Second page of the data protection wizard: 1. a backup of the warehouse (the backup module's
	/// Backup), 2. the personal data key password saved to a file. Both are recommended, neither
	/// blocks the next page.
	/// </summary>
	[Localisation(ControlName = "DataProtectionWizard.BackupPage", TableName = "Wizards")]
	public class BackupPage : UserControl, IWizardPage
	{
		/// <summary>
		/// Set by the wizard through the Wizard property; the page itself does not read it.
		/// </summary>
		private DefaultWizard _wizard;
		private Label lblTitle;
		private Label lblMainDescription;
		private Label lblDoBackupTitle;
		private Label lblDoBackupDescription;
		private Button btnCreateBackup;
		private ProgressBar progressBar1;
		private Label lblSavePasswordTitle;
		private Label lblSavePasswordDescription;
		private Button btnSavePassword;
		/// <summary>
		/// Gathers the log messages of the current backup; it is reset to null before each run.
		/// </summary>
		private string _backupError;

		public BackupPage()
		{
			lblTitle = new Label();
			lblMainDescription = new Label();
			lblDoBackupTitle = new Label();
			lblDoBackupDescription = new Label();
			btnCreateBackup = new Button();
			progressBar1 = new ProgressBar();
			lblSavePasswordTitle = new Label();
			lblSavePasswordDescription = new Label();
			btnSavePassword = new Button();
			lblTitle.Name = "lblTitle";
			lblTitle.SetBounds(14, 14, 553, 16);
			// The section titles below reuse this same bold Font object.
			lblTitle.Font = new Font(Font, FontStyle.Bold);
			lblMainDescription.Name = "lblMainDescription";
			lblMainDescription.SetBounds(33, 40, 534, 45);
			lblDoBackupTitle.Name = "lblDoBackupTitle";
			lblDoBackupTitle.SetBounds(33, 95, 414, 16);
			lblDoBackupTitle.Font = lblTitle.Font;
			lblDoBackupDescription.Name = "lblDoBackupDescription";
			lblDoBackupDescription.SetBounds(33, 113, 414, 30);
			btnCreateBackup.Name = "btnCreateBackup";
			btnCreateBackup.SetBounds(453, 95, 114, 29);
			btnCreateBackup.Click += new EventHandler(btnCreateBackup_Click);
			progressBar1.SetBounds(33, 147, 534, 16);
			progressBar1.Visible = false;
			lblSavePasswordTitle.Name = "lblSavePasswordTitle";
			lblSavePasswordTitle.SetBounds(33, 180, 414, 16);
			lblSavePasswordTitle.Font = lblTitle.Font;
			lblSavePasswordDescription.Name = "lblSavePasswordDescription";
			lblSavePasswordDescription.SetBounds(33, 198, 414, 30);
			btnSavePassword.Name = "btnSavePassword";
			btnSavePassword.SetBounds(453, 180, 114, 29);
			btnSavePassword.Click += new EventHandler(btnSavePassword_Click);
			Controls.AddRange(new Control[] { lblTitle, lblMainDescription, lblDoBackupTitle, lblDoBackupDescription, btnCreateBackup,
				progressBar1, lblSavePasswordTitle, lblSavePasswordDescription, btnSavePassword });
			Size = new Size(592, 320);
			// Runs last, once every control has been named and added.
			InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		public static string Key
		{
			// Static so other pages can name this page as their next page without an instance;
			// PageKey returns the same value.
			get { return "BackupPage"; }
		}

		public string PageKey { get { return Key; } }
		public string PageCaption { get { return getText("PageCaption"); } }
		public string NavigatorCaption { get { return getText("NavigatorCaption"); } }
		/// <summary>
		/// Always EncryptionPage, whether or not a backup or password file was made.
		/// </summary>
		public string MainNextPageKey { get { return EncryptionPage.Key; } }
		public string NextPageKey { get { return MainNextPageKey; } }
		public string HelpKeyword { get { return string.Empty; } }
		public DefaultWizard Wizard { get { return _wizard; } set { _wizard = value; } }

		public ValidationResult Validate()
		{
			// Returns a default ValidationResult whatever the user did on the page.
			return new ValidationResult();
		}

		private string getText(string key)
		{
			// For example, getText("PageCaption") looks up
			// "DataProtectionWizard.BackupPage.PageCaption".
			return InstanceInfo.Infrastructure.LanguageManager.GetString("DataProtectionWizard." + PageKey + "." + key);
		}

		/// <summary>
		/// The backup goes to the file chosen, starting in the backup module's initial folder; the
		/// backup runs quiet, its errors are shown when it ends.
		/// </summary>
		private void btnCreateBackup_Click(object sender, EventArgs e)
		{
			// A default under the user's Personal folder is passed, together with the database
			// engine, to GetInitialBackupPath. Whatever folder it returns is created if missing,
			// so the dialog can open in it.
			string folder = WizardPage1.GetInitialBackupPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Inshop4\\backups"), InstanceInfo.Infrastructure.DbEngine);
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.InitialDirectory = folder;
				dialog.DefaultExt = Quaretix.InShop.Designer.Modules.BackupRestore.Wizard.BACKUP_EXTENSION;
				dialog.Filter = "*." + dialog.DefaultExt + "|*." + dialog.DefaultExt;
				// The default name is the backup identifier, then the local time as
				// year-month-day, two dashes and hours-minutes-seconds, then the backup extension.
				dialog.FileName = Quaretix.InShop.Designer.Modules.BackupRestore.Wizard.BACKUP_FILE_IDENTIFIER + DateTime.Now.ToString("yyyy-MM-dd--HHmmss") + "." + dialog.DefaultExt;
				// Cancelling the dialog leaves the page as it was.
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				// Cleared so that messages from an earlier run are not shown again.
				_backupError = null;
				// The button stays disabled until backup_Completed, so a second backup cannot
				// start while one is running.
				btnCreateBackup.Enabled = false;
				progressBar1.Value = 0;
				progressBar1.Visible = true;
				// The chosen file name is passed as both path arguments.
				Backup backup = new Backup(InstanceInfo.Infrastructure, false, dialog.FileName, dialog.FileName, 0, lblTitle.Text);
				// The quiet mode object routes the backup's messages to backup_Log.
				backup.RunBackupAsync(backup_Completed, backup_ProgressChanged, new SqlBackupRestoreQuietMode(true, backup_Log));
			}
		}

		/// <summary>
		/// Called by the backup, also from its worker thread.
		/// </summary>
		private void backup_Log(string message, Exception ex)
		{
			// Each part ends with a newline: a message "x" with an exception "y" appends "x\ny\n".
			// Appending to null gives just the new text.
			_backupError += (String.IsNullOrEmpty(message) ? "" : message + "\n") + (ex == null ? "" : ex.Message + "\n");
		}

		private void backup_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Clamped to 0..100 because ProgressBar.Value throws outside Minimum..Maximum, which
			// are 0 and 100 by default.
			progressBar1.Value = Math.Min(100, Math.Max(0, e.ProgressPercentage));
		}

		private void backup_Completed(object sender, RunWorkerCompletedEventArgs e)
		{
			btnCreateBackup.Enabled = true;
			progressBar1.Visible = false;
			// Any result other than a boxed true counts as failure, including null. The dialog
			// then shows whatever was logged, which may be nothing.
			if (!(e.Result is bool && (bool)e.Result))
				StandardHTMLDialog.Show(lblDoBackupTitle.Text, _backupError, MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
		}

		/// <summary>
		/// Writes the personal data key password of the warehouse into the file chosen.
		/// </summary>
		private void btnSavePassword_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.DefaultExt = "txt";
				dialog.Filter = "*.txt|*.txt";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					File.WriteAllText(dialog.FileName, InstanceInfo.Infrastructure.BusinessCore.PersonalDataKeyPassword);
			}
		}
	}
}
