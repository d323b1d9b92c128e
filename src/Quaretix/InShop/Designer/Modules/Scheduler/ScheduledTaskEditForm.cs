/*
 * Edits a scheduled task's name and kind in a modal dialog, with a parameter panel that the chosen
 * kind's TaskInfo supplies. The kind list holds all the TaskInfos passed in; choosing one writes
 * its TaskIdent into the task and builds that kind's ITaskBaseEdit control. The caller reads the
 * result with AcceptTask after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    /// <summary>
    /// A scheduled task's name and parameters; the parameters in the edit control that the task
    /// module's TaskInfo names. A new task first gets its kind from the task modules' list.
    /// </summary>
    public class ScheduledTaskEditForm : MasterModalDialog
    {
        private DesignerInfrastructure infrastructure;
        private ScheduledTask task;
        private EditorModes mode;
        private TextBox txtName = new TextBox();
        private ComboBox cbTaskType = new ComboBox();
        private Panel pnlEdit = new Panel();
        /// <summary>
        /// Null while no kind is chosen or when the chosen kind has no edit control; AcceptTask
        /// then writes only the name.
        /// </summary>
        private ITaskBaseEdit taskEdit;

        public ScheduledTaskEditForm(DesignerInfrastructure infrastructure, ScheduledTask task, EditorModes mode, List<TaskInfo> taskInfos)
            : base(infrastructure)
        {
            this.infrastructure = infrastructure;
            this.task = task;
            this.mode = mode;
            Text = getText(mode == EditorModes.New ? "CodeBookEdit.AddNewTask" : "CodeBookEdit.EditTask");

            TableLayoutPanel pnlTask = new TableLayoutPanel();
            pnlTask.Dock = DockStyle.Top;
            pnlTask.AutoSize = true;
            pnlTask.ColumnCount = 2;
            pnlTask.Controls.Add(new Label { Text = getText("CodeBookEdit.lbTaskName"), AutoSize = true }, 0, 0);
            pnlTask.Controls.Add(txtName, 1, 0);
            pnlTask.Controls.Add(new Label { Text = getText("CodeBookEdit.SelectTaskType"), AutoSize = true }, 0, 1);
            pnlTask.Controls.Add(cbTaskType, 1, 1);
            txtName.Width = 400;
            txtName.Text = task.Name;
            cbTaskType.Width = 400;
            cbTaskType.DropDownStyle = ComboBoxStyle.DropDownList;
            pnlEdit.Dock = DockStyle.Fill;
            ClientArea.Controls.Add(pnlEdit);
            ClientArea.Controls.Add(pnlTask);

            // In Edit mode the item whose TaskIdent matches the task's, ignoring case, is
            // preselected; in New mode nothing is, so no parameter panel shows until the user
            // picks a kind.
            foreach (TaskInfo info in taskInfos)
            {
                cbTaskType.Items.Add(info);
                if (mode != EditorModes.New && String.Equals(info.TaskIdent, task.TaskIdent, StringComparison.OrdinalIgnoreCase))
                    cbTaskType.SelectedItem = info;
            }
            // An existing task keeps its kind.
            cbTaskType.Enabled = mode == EditorModes.New;
            cbTaskType.SelectedIndexChanged += cbTaskType_SelectedIndexChanged;
            if (cbTaskType.SelectedItem != null)
                showTaskEdit((TaskInfo)cbTaskType.SelectedItem);
        }

        private string getText(string key)
        {
            return infrastructure.LanguageManager.GetString("ScheduledTasks", key);
        }

        private void cbTaskType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The kind goes into the task as soon as it is picked, before the dialog is confirmed.
            task.TaskIdent = ((TaskInfo)cbTaskType.SelectedItem).TaskIdent;
            showTaskEdit((TaskInfo)cbTaskType.SelectedItem);
        }

        /// <summary>
        /// The edit control of the task's kind, showing the task's parameters.
        /// </summary>
        private void showTaskEdit(TaskInfo info)
        {
            // The previous kind's control is removed and forgotten, so AcceptTask never writes
            // through a control of another kind.
            pnlEdit.Controls.Clear();
            taskEdit = null;
            if (info.EditControlType == null)
            {
                pnlEdit.Controls.Add(new Label { Text = getText("CodeBookEdit.taskHasNotAnyParameters"), AutoSize = true });
                return;
            }
            // The type must have a parameterless constructor, implement ITaskBaseEdit and derive
            // from Control, or the casts here and below throw.
            taskEdit = (ITaskBaseEdit)Activator.CreateInstance(info.EditControlType);
            // The control gets the infrastructure, TaskInfo, mode and task before ShowTask fills
            // it from them.
            taskEdit.Init(infrastructure);
            taskEdit.TaskInfo = info;
            taskEdit.EditorMode = mode;
            taskEdit.Task = task.TaskBase;
            taskEdit.ShowTask();
            Control control = (Control)taskEdit;
            control.Dock = DockStyle.Fill;
            pnlEdit.Controls.Add(control);
        }

        /// <summary>
        /// The edit control's parameters go into the task, with the name.
        /// </summary>
        public void AcceptTask()
        {
            // Parameters are written first, then the name, which is taken as typed, even empty.
            if (taskEdit != null)
                taskEdit.UpdateTask();
            task.Name = txtName.Text;
        }
    }
}
