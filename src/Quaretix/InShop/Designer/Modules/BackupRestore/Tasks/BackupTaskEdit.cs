/*
 * Editor control for a backup task's settings that maps TaskBase fields to controls: Str1 to the
 * directory box, Num1 to the delete-old check box and Num2 to the days counter. Str2 and Str3 are
 * always written from the localized format strings loaded in Init. Init must run before ShowTask,
 * because the default path and the preview texts need the infrastructure and those formats.
 * ShowTask fills the controls and UpdateTask writes them back to the task. While ShowTask fills
 * the controls, an event lock counter suppresses validation and DataChanged; later user edits
 * raise DataChanged unless the control is read-only.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Modules.Scheduler;
using Quaretix.InShop.Designer.Modules.Scheduler;
using Quaretix.InShop.Designer.Modules.BackupRestore.WizardPages;
using Quaretix.InShop.Designer;

namespace Quaretix.InShop.Designer.Modules.BackupRestore.Tasks
{
    public partial class BackupTaskEdit : UserControl, ITaskBaseEdit
    {
        TaskBase _task;
        TaskInfo _taskInfo;
        EditorModes _EditorMode;

        DesignerInfrastructure _infrastructure;

        EventHandler _onDataChanged;

        bool _titleVisible;
        
        /// <summary>
        /// Lower bound enforced by nUDDays_ValueChanged.
        /// </summary>
        int _minimalValueOlderDaysToDeleted = 1;
        /// <summary>
        /// Shown when the task has no positive Num2.
        /// </summary>
        int _defaultValueOlderDaysToDeleted = 7;
        /// <summary>
        /// A counter rather than a flag, so nested lockEvents and unlockEvents pairs work; while it
        /// is non-zero, the change handlers skip their checks and RaiseDataChanged does nothing.
        /// </summary>
        int _eventLock = 0; // preventive for faster show values (no compute event raise)
        string _defaultPath = string.Empty; // local computer (maybe network)
        /// <summary>
        /// Set in Init from the language manager and used both for the preview and as the value
        /// saved to Str2.
        /// </summary>
        string _fileFormat = string.Empty; // "back_File_name"
        string _descriptionFormat = string.Empty; // "Backup_Description"

        private bool _ReadOnly = false;
        #region Init
        public BackupTaskEdit()
        {
            InitializeComponent();
            // Only stores the flag; showValues applies it to the title label.
            this.TitleVisible = true;
        }
        #endregion
        #region Properties
        private string DefaultPath
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultPath))
                {
                    // Computed on first use from the Personal folder's Inshop4\backups subfolder
                    // and the database engine, then reused.
                    _defaultPath = WizardPage1.GetInitialBackupPath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Inshop4\\backups"), _infrastructure.DbEngine);
                }
                return _defaultPath;
            }
        }

        private string DefaultFile
        {
            get
            {
                // Preview only: the format gets the current time and the extension as BackupTask
                // does at run time, so the shown name changes with each ShowTask.
                return string.Format(_fileFormat, DateTime.Now.ToString("yyyy-MM-dd--HHmmss"), Wizard.BACKUP_EXTENSION);
            }
        }

        private string DefaultDescription
        {
            get
            {
                return string.Format(_descriptionFormat, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
            }
        }
        #endregion

        #region DataChanged
        // call only in GUI thread
        private void RaiseDataChanged()
        {
            // Suppressed while events are locked or the control is read-only, so filling the
            // controls from code does not mark the task as changed.
            if (_eventLock == 0 && !this.ReadOnly)
                if (_onDataChanged != null)
                {
                    _onDataChanged(this, new EventArgs());
                }
        }
        #endregion

        #region Private tools
        private void lockEvents()
        {
            this._eventLock++;
        }
        private void unlockEvents()
        {
            // Never goes below zero, so an extra unlock has no effect.
            if (this._eventLock > 0) this._eventLock--;
        }
        private string getText(string key, string defaultValue)
        {
            string text = string.Empty;
            if (this._infrastructure.LanguageManager != null)
            {
                // Looks up "BackupRestore.BackupTask." plus the key in the ScheduledTasks section;
                // an empty translation, or no language manager, yields the given default.
                text = _infrastructure.LanguageManager.GetString("ScheduledTasks", "BackupRestore.BackupTask." + key);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return defaultValue;
        }

        // Fill GUI with default text by language manager
        private void UpdateGUI()
        {
            this.lblTaskTitle.Text = getText("lblTaskTitle", "Zálohovat datový sklad");
            this.lblDirectoryName.Text = getText("lblDirectoryName", "Cesta do adresáře zálohy");
            this.lblFileName.Text = getText("lblFileName", "Příklad názvu souboru zálohy");
            this.lblDesc.Text = getText("lblDesc", "Příklad popisu zálohy");
            this.lblError.Text = getText("lblError", "Chyba! Zvolený adresár neexistuje!");
            this.chbDeleteOld.Text = getText("chbDeleteOld", "Odstranit soubory v adresáři zálohy");
            this.label2.Text = getText("label2", "starší než");
            this.label3.Text = getText("label3", "dnů");
        }
        // Copy staff from _task to GUI
        private void showValues()
        {
            this.lblTaskTitle.Visible = this.TitleVisible;
            // The lock stops the change handlers from raising DataChanged;
            // chbDeleteOld_CheckedChanged ignores the lock, so it still syncs the enabled state of
            // the days controls.
            lockEvents();
            try
            {
                if (_task != null && !string.IsNullOrEmpty(_task.Str1))
                {
                    this.tbDirectoryName.Text = _task.Str1;
                }
                else
                {
                    // A task without a directory shows the default path; nothing is written to the
                    // task until UpdateTask.
                    this.tbDirectoryName.Text = DefaultPath;
                }
                this.tbFileName.Text = DefaultFile;
                this.tbDesc.Text = DefaultDescription;
                // Hidden here because the lock skips the existence check in
                // tbDirectoryName_TextChanged.
                this.lblError.Visible = false;
                // int.MinValue marks an unset Num1, which defaults to checked; otherwise zero
                // means unchecked.
                if (_task != null && _task.Num1 != int.MinValue)
                {
                    this.chbDeleteOld.Checked = Convert.ToBoolean(_task.Num1);
                }
                else
                {
                    this.chbDeleteOld.Checked = true;
                }
                // A Num2 of zero or less falls back to the default of 7.
                if (_task != null && _task.Num2 > 0)
                    this.nUDDays.Value = _task.Num2;
                else
                    this.nUDDays.Value = _defaultValueOlderDaysToDeleted;
            }
            finally
            {
                unlockEvents();
            }
        }
        // Copy staff from GUI to _task
        private void acceptValues()
        {
            // In read-only mode the task is left untouched.
            if (!this.ReadOnly)
            {
                // A directory that does not exist at save time is stored as empty, which makes
                // BackupTask use its default path.
                if (!string.IsNullOrEmpty(tbDirectoryName.Text) && System.IO.Directory.Exists(tbDirectoryName.Text))
                {
                    this._task.Str1 = this.tbDirectoryName.Text;
                }
                else
                {
                    this._task.Str1 = string.Empty;
                }
                // The format strings are saved, not the previewed names, so each run generates
                // fresh names.
                this._task.Str2 = this._fileFormat;
                this._task.Str3 = this._descriptionFormat;
                // The checked state is saved as 1 or 0.
                this._task.Num1 = Convert.ToInt32(this.chbDeleteOld.Checked);
                this._task.Num2 = (int)this.nUDDays.Value;
            }
        }

        #endregion
        #region ITaskEdit Members

        public TaskBase Task
        {
            get
            {
                return _task;
            }
            set
            {
                _task = value;
            }
        }

        public TaskInfo TaskInfo
        {
            set
            {
                _taskInfo = value;
            }
        }

        public EditorModes EditorMode
        {
            set
            {
                _EditorMode = value;
            }
        }

        public event EventHandler DataChanged
        {
            add { _onDataChanged += value; }
            remove { _onDataChanged -= value; }
        }


        public void Init(DesignerInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            // Loads the same localized formats that BackupTask uses when Str2 or Str3 is empty,
            // then applies translated label texts.
            _fileFormat = infrastructure.LanguageManager.GetString(1835/*Backup.File name*/);
            _descriptionFormat = infrastructure.LanguageManager.GetString(1837/*Backup.Description*/);
            UpdateGUI();
        }

        public void ShowTask()
        {
            showValues();
        }

        public void UpdateTask()
        {
            acceptValues();
        }

        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
            }
        }

        public bool TitleVisible
        {
            get
            {
                return _titleVisible;
            }
            set
            {
                _titleVisible = value;
            }
        }

        #endregion

        private void tbDirectoryName_TextChanged(object sender, EventArgs e)
        {
            if (_eventLock == 0)
            {
                // Shows the error label for an empty or non-existent path while the user types.
                lblError.Visible = string.IsNullOrEmpty(tbDirectoryName.Text) || !System.IO.Directory.Exists(tbDirectoryName.Text);
            }
            RaiseDataChanged();
        }

        private void tbBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    folderBrowserDialog.ShowNewFolderButton = true;
                    folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                    folderBrowserDialog.Description = getText("lblfbd", "Vyberte adresář pro umístění zálohy");
                    // Opens at the current path if it exists, otherwise at the default path.
                    if (!string.IsNullOrEmpty(tbDirectoryName.Text) && System.IO.Directory.Exists(tbDirectoryName.Text))
                    {
                        folderBrowserDialog.SelectedPath = tbDirectoryName.Text;
                    }
                    else
                    {
                        folderBrowserDialog.SelectedPath = DefaultPath;
                    }

                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        tbDirectoryName.Text = folderBrowserDialog.SelectedPath;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure around the dialog resets the box to the default path, which raises
                // TextChanged again.
                tbDirectoryName.Text = DefaultPath;
            }
        }

        private void nUDDays_ValueChanged(object sender, EventArgs e)
        {
            if (_eventLock == 0)
            {
                // Keeps the value at least _minimalValueOlderDaysToDeleted.
                if (nUDDays.Value < _minimalValueOlderDaysToDeleted)
                {
                    nUDDays.Value = _minimalValueOlderDaysToDeleted;
                }
            }
            RaiseDataChanged();
        }

        private void chbDeleteOld_CheckedChanged(object sender, EventArgs e)
        {
            // The days counter and its labels are editable only while deletion is on.
            nUDDays.Enabled = label3.Enabled = label2.Enabled = chbDeleteOld.Checked;
            RaiseDataChanged();
        }
    }
}
