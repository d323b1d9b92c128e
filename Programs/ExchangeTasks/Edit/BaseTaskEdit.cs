/*
 * Provides the common base for the task parameter editors, which share the task, the
 * infrastructure and the read-only and title flags. Init stores the infrastructure and calls
 * UpdateGUI so subclasses can fill their texts. ShowTask loads the task into the controls through
 * showValues, and UpdateTask writes them back through acceptValues. Subclasses wire their controls
 * to control_Changed, which forwards edits to the DataChanged subscribers. While ShowTask fills
 * the controls, a counter suppresses DataChanged, so loading a task is not reported as an edit.
 * Read-only mode disables the controls and blocks writing back.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Společný základ editorů parametrů úloh modulu ExchangeTasks: drží úlohu, infrastrukturu a
    /// stav editoru, překládá texty z tabulky "ScheduledTasks" a hlásí změny přes DataChanged.
    /// Potomci naplní ovládací prvky v showValues a zapíší je zpět v acceptValues.
    /// </summary>
    public class BaseTaskEdit : UserControl, ITaskBaseEdit
    {
        private TaskBase _task;
        private TaskInfo _taskInfo;
        private EditorModes _editorMode;
        private DesignerInfrastructure _infrastructure;
        private EventHandler _onDataChanged;
        private bool _readOnly = false;
        private bool _titleVisible = true;
        /// <summary>
        /// Nesting counter; RaiseDataChanged only fires while it is zero, and ShowTask raises it
        /// around showValues.
        /// </summary>
        private int _eventLock = 0;
        protected Label lblTaskTitle;

        public BaseTaskEdit()
        {
            // The title label is owned by the base; subclasses set its text in UpdateGUI, and
            // ShowTask leaves it enabled when disabling the other controls.
            lblTaskTitle = new Label();
            lblTaskTitle.AutoSize = true;
            lblTaskTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            lblTaskTitle.Location = new System.Drawing.Point(13, 13);
            lblTaskTitle.Name = "lblTaskTitle";
            Controls.Add(lblTaskTitle);
            Size = new System.Drawing.Size(380, 200);
        }

        protected DesignerInfrastructure Infrastructure
        {
            get { return _infrastructure; }
        }

        /// <summary>
        /// Předpona klíčů textů editoru v tabulce "ScheduledTasks".
        /// </summary>
        protected virtual string TextPrefix
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Looks up TextPrefix + "." + key in the "ScheduledTasks" table, for example
        /// "ClearExchangeDataTaskEdit.captionInDays". It returns defaultValue when there is no
        /// infrastructure or language manager, or when the lookup gives null or empty.
        /// </summary>
        protected string getText(string key, string defaultValue)
        {
            if (_infrastructure != null && _infrastructure.LanguageManager != null)
            {
                string text = _infrastructure.LanguageManager.GetString("ScheduledTasks", TextPrefix + "." + key);
                if (!string.IsNullOrEmpty(text))
                    return text;
            }
            return defaultValue;
        }

        protected void RaiseDataChanged()
        {
            // Nothing is raised while values are being loaded (lock above zero), in read-only
            // mode, or when no handler is attached.
            if (_eventLock == 0 && !ReadOnly && _onDataChanged != null)
                _onDataChanged(this, EventArgs.Empty);
        }

        protected void control_Changed(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        protected virtual void UpdateGUI()
        {
        }

        protected virtual void showValues()
        {
        }

        protected virtual void acceptValues()
        {
        }

        #region ITaskBaseEdit Members

        public TaskBase Task
        {
            get { return _task; }
            set { _task = value; }
        }

        public TaskInfo TaskInfo
        {
            set { _taskInfo = value; }
        }

        public EditorModes EditorMode
        {
            set { _editorMode = value; }
        }

        public event EventHandler DataChanged
        {
            add { _onDataChanged += value; }
            remove { _onDataChanged -= value; }
        }

        public void Init(DesignerInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            // Texts appear only after this call, and subclass UpdateGUI overrides that read
            // Infrastructure rely on it having been stored just above.
            UpdateGUI();
        }

        public void ShowTask()
        {
            lblTaskTitle.Visible = TitleVisible;
            // The decrement is in finally, so an exception in showValues does not leave
            // DataChanged permanently suppressed.
            _eventLock++;
            try
            {
                if (_task != null)
                    showValues();
                // Disabling happens after showValues, so the values stay visible but cannot be
                // edited.
                if (ReadOnly)
                    foreach (Control control in Controls)
                        if (control != lblTaskTitle)
                            control.Enabled = false;
            }
            finally
            {
                _eventLock--;
            }
        }

        public void UpdateTask()
        {
            // In read-only mode or without a task nothing is written, so acceptValues
            // implementations can dereference Task freely.
            if (!ReadOnly && _task != null)
                acceptValues();
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public bool TitleVisible
        {
            get { return _titleVisible; }
            set { _titleVisible = value; }
        }

        #endregion
    }
}
