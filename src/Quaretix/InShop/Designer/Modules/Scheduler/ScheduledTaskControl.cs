/*
 * Lists the warehouse's scheduled tasks and runs the actions on them. Tasks are read into a
 * ListView whose rows carry their ScheduledTask in Tag; the buttons and double-click read the
 * selected row from there. Editing opens ScheduledTaskEditForm, saves on OK and reads the list
 * again. Service and task events from the shared controller may come on other threads, so the
 * handlers move to the window's thread before they touch controls. The singleton
 * TaskModulesManager gets a new infrastructure on each lookup.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Modules.Scheduler;

namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    /// <summary>
    /// The warehouse's scheduled tasks, read through the business layer as the scheduler service
    /// reads them, described by their task modules (TaskModulesManager, Modules folder). A task is
    /// added or edited with its module's edit control, its last run's result is shown by its module,
    /// a running task is cancelled and the service started or stopped through the controller, whose
    /// state the service button shows.
    /// </summary>
    public class ScheduledTaskControl : UserControl
    {
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// The controller outlives this control; the constructor subscribes to its three events and
        /// Dispose removes them.
        /// </summary>
        private TaskServiceController controller;
        private FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
        private Button btnAdd = new Button();
        private Button btnEdit = new Button();
        private Button btnResult = new Button();
        private Button btnCancelTask = new Button();
        private Button btnService = new Button();
        private ListView lvTasks = new ListView();
        private Label lblMessage = new Label();

        public ScheduledTaskControl(DesignerInfrastructure infrastructure, TaskServiceController controller)
        {
            this.infrastructure = infrastructure;
            this.controller = controller;

            // Buttons appear in the flow panel in the order they are added here.
            addButton(btnAdd, "ScheduledTaskCodeBook.btnAdd", btnAdd_Click);
            addButton(btnEdit, "ScheduledTaskCodeBook.btnEdit", btnEdit_Click);
            addButton(btnResult, "CodeBookDetail.History.colTaskResult", btnResult_Click);
            addButton(btnCancelTask, "MainCodeBook.btnCancelTask", btnCancelTask_Click);
            // The "Unknown" text lasts only until showServiceStatus sets the real state at the end
            // of the constructor.
            addButton(btnService, "btnServiceStatus.Unknown", btnService_Click);
            pnlButtons.Dock = DockStyle.Top;
            pnlButtons.AutoSize = true;

            lvTasks.Dock = DockStyle.Fill;
            lvTasks.View = View.Details;
            lvTasks.FullRowSelect = true;
            lvTasks.MultiSelect = false;
            lvTasks.HideSelection = false;
            lvTasks.Columns.Add(getText("CodeBookEdit.lbTaskName"), 250);
            lvTasks.Columns.Add(getText("CodeBookEdit.tabPage1"), 350);
            lvTasks.Columns.Add(getText("ScheduledTaskDetailInfo.gpState"), 150);
            // A double-click runs the same path as the Edit button, so it also does nothing when
            // no row is selected.
            lvTasks.DoubleClick += btnEdit_Click;

            lblMessage.Dock = DockStyle.Bottom;
            lblMessage.AutoSize = false;
            lblMessage.Height = 40;

            // Docked controls are laid out in reverse order of adding, so the Fill list is added
            // first and gets the space the top panel and bottom label leave.
            Controls.Add(lvTasks);
            Controls.Add(pnlButtons);
            Controls.Add(lblMessage);

            // The current status is shown before subscribing, so the button is right even if no
            // status event ever comes.
            showServiceStatus(controller.ServiceStatus);
            controller.ServiceStatusUpdated += controller_ServiceStatusUpdated;
            controller.TaskStatusChanged += controller_TaskStatusChanged;
            controller.TaskProgressChanged += controller_TaskProgressChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Without this the long-lived controller keeps calling handlers of a disposed
                // control.
                controller.ServiceStatusUpdated -= controller_ServiceStatusUpdated;
                controller.TaskStatusChanged -= controller_TaskStatusChanged;
                controller.TaskProgressChanged -= controller_TaskProgressChanged;
            }
            base.Dispose(disposing);
        }

        private void addButton(Button button, string textKey, EventHandler click)
        {
            button.Text = getText(textKey);
            button.AutoSize = true;
            button.Click += click;
            pnlButtons.Controls.Add(button);
        }

        private string getText(string key)
        {
            return infrastructure.LanguageManager.GetString("ScheduledTasks", key);
        }

        /// <summary>
        /// The task modules, working with the Designer's warehouse.
        /// </summary>
        private TaskModulesManager taskModules()
        {
            // Each call builds a new TaskInfrastructure and puts it on the shared manager,
            // overwriting the one the previous call set.
            TaskInfrastructure taskInfrastructure = new TaskInfrastructure(infrastructure);
            taskInfrastructure.WarehouseId = infrastructure.WarehouseIndex;
            TaskModulesManager.Instance.Infrastructure = taskInfrastructure;
            return TaskModulesManager.Instance;
        }

        private TaskModule taskModule(string taskIdent)
        {
            TaskModulesManager manager = taskModules();
            TaskModule module = manager.findModuleForTask(taskIdent);
            // The module gets the manager's infrastructure, so it works with the warehouse that
            // taskModules just set.
            if (module != null)
                module.Infrastructure = manager.Infrastructure;
            return module;
        }

        /// <summary>
        /// Reads the tasks; a failed read (the business layer's error) reaches the caller.
        /// </summary>
        public void RefreshTasks()
        {
            // Cleared first, so a read that throws leaves the list empty rather than showing old
            // rows.
            lvTasks.Items.Clear();
            ScheduledTaskCollection tasks = new ScheduledTaskCollection(infrastructure.BusinessCore, "ScheduledTasks");
            for (int i = 0; i < tasks.Count; i++)
            {
                ScheduledTask task = tasks[i] as ScheduledTask;
                // Items that are not ScheduledTask are skipped without a row.
                if (task == null)
                    continue;
                TaskModule module = taskModule(task.TaskIdent);
                // With no module found, the raw TaskIdent stands in the description column; the
                // state text key is "TaskState." plus the enum name, so a state named Waiting
                // looks up "TaskState.Waiting".
                ListViewItem item = new ListViewItem(new string[] { task.Name,
                    module != null ? module.getTaskDescription(task.TaskBase) : task.TaskIdent,
                    getText("TaskState." + task.TaskState.ToString()) });
                // selectedTask and the progress handler rely on each row's Tag holding its
                // ScheduledTask.
                item.Tag = task;
                lvTasks.Items.Add(item);
            }
        }

        /// <summary>
        /// Reads the tasks on the window's thread; a failed read is shown under the list.
        /// </summary>
        public void RefreshTasksLater()
        {
            // Events can still arrive after the control is disposed; BeginInvoke on a disposed
            // control would throw.
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                // Posts itself to the window's thread and returns; the posted call then runs the
                // body below.
                BeginInvoke(new Action(RefreshTasksLater));
                return;
            }
            try
            {
                RefreshTasks();
                // A good read also clears any progress text left in the label.
                lblMessage.Text = String.Empty;
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
                lblMessage.Text = exc.Message;
            }
        }

        private ScheduledTask selectedTask()
        {
            // MultiSelect is off, so at most one row is selected and the first selected item is
            // the only one.
            return lvTasks.SelectedItems.Count > 0 ? lvTasks.SelectedItems[0].Tag as ScheduledTask : null;
        }

        private void showError(Exception exc)
        {
            ProtocolSender.Instance.LogException(exc, infrastructure);
            StandardHTMLDialog.Show(getText("MainCodeBook.MainCaption"), exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // A new, unsaved task goes through the same edit and save path as an existing one.
                editTask(new ScheduledTask(infrastructure.BusinessCore), EditorModes.New);
            }
            catch (Exception exc)
            {
                showError(exc);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            ScheduledTask task = selectedTask();
            if (task == null)
                return;
            try
            {
                editTask(task, EditorModes.Edit);
            }
            catch (Exception exc)
            {
                showError(exc);
            }
        }

        /// <summary>
        /// Changes reach the task only if the dialog returns OK; cancelling leaves it untouched and
        /// unsaved. Save and the list refresh run after the form is disposed, and any exception
        /// from them reaches the click handler's showError.
        /// </summary>
        private void editTask(ScheduledTask task, EditorModes mode)
        {
            using (ScheduledTaskEditForm form = new ScheduledTaskEditForm(infrastructure, task, mode,
                taskModules().getTaskInfos(infrastructure.LanguageManager.SelectedLanguage.LanguageCode)))
            {
                // On any result but OK the method returns before AcceptTask, Save and refresh.
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                form.AcceptTask();
            }
            task.Save();
            RefreshTasks();
        }

        /// <summary>
        /// The task's module shows its last run's result (the exchange protocol).
        /// </summary>
        private void btnResult_Click(object sender, EventArgs e)
        {
            ScheduledTask task = selectedTask();
            if (task == null)
                return;
            try
            {
                // Nothing is shown, and no message is given, when the task has no last run or its
                // module gives no module object.
                ScheduledTaskRun run = task.LastRun;
                TaskModule module = taskModule(task.TaskIdent);
                ITaskModule moduleObject = module != null ? module.getModuleObject() : null;
                if (run != null && moduleObject != null)
                    moduleObject.ShowTaskRunResult(task, run.IDScheduledTaskRun, run.ResultContext);
            }
            catch (Exception exc)
            {
                showError(exc);
            }
        }

        private void btnCancelTask_Click(object sender, EventArgs e)
        {
            ScheduledTask task = selectedTask();
            if (task == null)
                return;
            // The task's name fills the {0} placeholder of the confirmation text; any answer but
            // Yes cancels nothing.
            if (StandardHTMLDialog.Show(getText("MainCodeBook.captionQueryCancelTask"), String.Format(getText("MainCodeBook.msgQueryCancelTask"), task.Name),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, infrastructure.LanguageManager) != DialogResult.Yes)
                return;
            try
            {
                controller.CancelTask(task.IDScheduledTask);
            }
            catch (Exception exc)
            {
                showError(exc);
            }
        }

        private void btnService_Click(object sender, EventArgs e)
        {
            try
            {
                // Any state but serviceRunning, including timed out and not installed, makes the
                // button try to start the service.
                if (controller.ServiceStatus == ServiceStatusEnum.serviceRunning)
                    controller.StopService();
                else
                    controller.StartService();
            }
            catch (Exception exc)
            {
                showError(exc);
            }
        }

        private void showServiceStatus(ServiceStatusEnum status)
        {
            string key;
            switch (status)
            {
                case ServiceStatusEnum.serviceRunning:
                    key = "Running";
                    break;
                case ServiceStatusEnum.serviceNotRunning:
                    key = "Stopped";
                    break;
                case ServiceStatusEnum.serviceTimedOut:
                    key = "RunningNotConnected";
                    break;
                // Covers serviceNotInstalled and any value without its own case.
                default:
                    key = "NotFound";
                    break;
            }
            btnService.Text = getText("btnServiceStatus." + key);
        }

        private void controller_ServiceStatusUpdated(object sender, ServiceStatusEventArgs e)
        {
            // The event may come from the controller's thread; the status is passed to the posted
            // call.
            if (InvokeRequired)
                BeginInvoke(new Action<ServiceStatusEnum>(showServiceStatus), e.Status);
            else
                showServiceStatus(e.Status);
        }

        private void controller_TaskStatusChanged(object sender, TaskChangedEventArgs e)
        {
            // Any task status change rereads the whole list rather than updating one row.
            RefreshTasksLater();
        }

        /// <summary>
        /// The running task's step, as its module names it.
        /// </summary>
        private void controller_TaskProgressChanged(object sender, TaskProgressChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                // Reposts itself to the window's thread with the same sender and arguments, then
                // returns.
                BeginInvoke(new EventHandler<TaskProgressChangedEventArgs>(controller_TaskProgressChanged), sender, e);
                return;
            }
            string action = e.Action;
            // The cast is valid because RefreshTasks puts a ScheduledTask in every row's Tag. If
            // no row matches the ID or its module is missing, the raw e.Action is shown.
            foreach (ListViewItem item in lvTasks.Items)
            {
                ScheduledTask task = (ScheduledTask)item.Tag;
                if (task.IDScheduledTask != e.IDScheduledTask)
                    continue;
                TaskModule module = taskModule(task.TaskIdent);
                if (module != null)
                    action = module.translateTaskAction(task.TaskBase, e.Action);
            }
            // For example MainAction "Export", action "Orders" and Percentage 40 give "Export:
            // Orders (40 %)".
            lblMessage.Text = String.Format("{0}: {1} ({2} %)", e.MainAction, action, e.Percentage);
        }
    }
}
