using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.BackupRestore.Tasks;
using Quaretix.InShop.Designer.Modules.Scheduler;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Modules.Scheduler;
using Quaretix.InShop.Modules.Scheduler.Service;
using Xunit;

namespace Tests.Designer
{
    public class ScheduledTaskModuleTests
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        private static Control find(Control parent, Predicate<Control> match)
        {
            foreach (Control child in parent.Controls)
            {
                if (match(child))
                    return child;
                Control found = find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        // As the main window leaves it when the login to the Designer's warehouse fails (no SQL Server).
        private static DesignerInfrastructure createInfrastructure()
        {
            DesignerInfrastructure infrastructure = MainWindowHostingTests.createInfrastructure();
            infrastructure.WarehouseIndex = 0;
            return infrastructure;
        }

        // The agenda with the scheduler service running (debugrun=1 publishes it on 127.0.0.1:2233) and
        // no SQL Server: it shows the state the service answers, reads the tasks again on a task event and
        // stops at the business layer's error; a new task gets its module's edit control.
        [Fact]
        public void AgendaShowsTheServiceAndItsTaskEventsAndEditsANewTask()
        {
            File.Copy(Path.Combine(Root, "Programs", "Scheduler", "SchedulerService.config"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchedulerService.config"), true);
            using (SchedulerService service = new SchedulerService(new string[] { "debugrun=1" }))
            {
                ISchedulerServiceServer server = (ISchedulerServiceServer)Activator.GetObject(typeof(ISchedulerServiceServer),
                    "tcp://127.0.0.1:2233/InshopSchedulerService.rem");
                server.DownloadAllPages();

                DesignerInfrastructure infrastructure = createInfrastructure();
                LanguageManager languageManager = infrastructure.LanguageManager;
                BusinessCore businessCore = infrastructure.BusinessCore;
                Panel clientArea = new Panel();
                ModuleManager manager = new ModuleManager(infrastructure, clientArea);
                manager.LoadModules();

                Guid agenda = new Guid("{1D518A66-CD77-405d-97EE-C0621487B444}");
                // The host shows the agenda's error in its dialog (closed here as the user would).
                List<string> messages = MainWindowHostingTests.closingDialogs(delegate
                {
                    infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("core", "ActivateModule", new object[] { agenda, null });
                });
                Assert.Equal(new[] { new EUserNotLogin().Message }, messages);
                UserControl control = manager.GetModuleInfo(agenda).Module.ClientInstance;
                Assert.Same(control, clientArea.Controls[0]);
                string running = languageManager.GetString("ScheduledTasks", "btnServiceStatus.Running");
                Button serviceButton = (Button)find(control, c => c is Button && c.Text == running);

                // The service button runs InshopSchedulerMonitor.exe (beside the tests as beside Designer.exe) to stop
                // the service. Mono has no service manager: the helper ends by its own error and the button keeps the
                // state the service answers.
                Assert.Empty(MainWindowHostingTests.closingDialogs(serviceButton.PerformClick));
                Assert.Equal(running, serviceButton.Text);

                // The service raises a task's change: the agenda reads its tasks again. The controller's own
                // reload of the task by its ID meets the business layer too, and that error goes back to the service.
                TaskChangedEventArgs change = new TaskChangedEventArgs();
                change.IDScheduledTask = 1;
                change.Warehouse = infrastructure.WarehouseInfo;
                Assert.ThrowsAny<Exception>(() => server.RaiseStateChanged(change));
                Assert.NotNull(find(control, c => c is Label && c.Text == new EUserNotLogin().Message));

                // The kinds of task come from the task module, as the Designer's Modules folder holds it.
                TaskModule module = new TaskModule("ExchangeTasks", new string[] { "RefreshOrders" });
                module.AssemblyInstance = Assembly.LoadFrom(Path.Combine(Root, "Programs", "Designer", "bin", "Release", "Modules", "ExchangeTasks.dll"));
                module.Infrastructure = new TaskInfrastructure(infrastructure);
                ScheduledTask task = new ScheduledTask(businessCore);
                using (ScheduledTaskEditForm form = new ScheduledTaskEditForm(infrastructure, task, EditorModes.New, module.getTaskInfos("cs-CZ")))
                {
                    ComboBox kinds = (ComboBox)find(form, c => c is ComboBox);
                    kinds.SelectedIndex = kinds.FindStringExact(module.getTaskInfo("RefreshOrders", "cs-CZ").ToString());
                    ITaskBaseEdit edit = (ITaskBaseEdit)find(form, c => c is ITaskBaseEdit);
                    Assert.Equal("RefreshOrdersTaskEdit", edit.GetType().Name);
                    Assert.Same(task.TaskBase, edit.Task);
                    Assert.Equal("RefreshOrders", task.TaskIdent);
                }
                manager.GetModuleInfo(agenda).Module.DisposingInstance();

                // The controller stays for the session and leaves the service's events in its finalizer by a
                // remote call; here the service lives in this process and is gone by then, so the controller
                // leaves them while the service still answers and polls no more.
                TaskServiceController controller = (TaskServiceController)typeof(ScheduledTaskModule).Assembly
                    .GetType("Quaretix.InShop.Designer.Modules.Scheduler.InstanceInfo").GetField("Controller").GetValue(null);
                ((Timer)typeof(TaskServiceController).GetField("serviceTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller)).Enabled = false;
                typeof(TaskServiceController).GetMethod("detachServiceEvents", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, null);
                GC.SuppressFinalize(controller);
            }
        }

        // A new task in the agenda: the library's task module, as the Designer's Modules folder holds it,
        // offers the backup with its edit control; saving the task stops at the unreachable server.
        [Fact]
        public void BackupTaskIsOfferedWithItsEditControlAndSavingStopsAtTheBusinessLayer()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            TaskModule module = new TaskModule("Quaretix.InShop", new string[] { "BackupTask" });
            module.AssemblyInstance = Assembly.LoadFrom(Path.Combine(Root, "Programs", "Designer", "bin", "Release", "Modules", "Quaretix.InShop.dll"));
            module.Infrastructure = new TaskInfrastructure(infrastructure);
            ScheduledTask task = new ScheduledTask(infrastructure.BusinessCore);
            using (ScheduledTaskEditForm form = new ScheduledTaskEditForm(infrastructure, task, EditorModes.New, module.getTaskInfos("cs-CZ")))
            {
                ComboBox kinds = (ComboBox)find(form, c => c is ComboBox);
                kinds.SelectedIndex = kinds.FindStringExact("Záloha datového skladu");
                ITaskBaseEdit edit = (ITaskBaseEdit)find(form, c => c is ITaskBaseEdit);
                Assert.IsType<BackupTaskEdit>(edit);
                Assert.Equal("BackupTask", task.TaskIdent);
                form.AcceptTask();
            }
            Assert.Throws<System.Data.SqlClient.SqlException>(() => task.Save());
        }

        // The agenda's list describes a report task by its period, also when it names no areas (Str1 unset).
        [Fact]
        public void ReportTaskWithoutAreasIsDescribedByItsPeriod()
        {
            Assembly tasks = Assembly.LoadFrom(Path.Combine(Root, "Programs", "Designer", "bin", "Release", "Modules", "ExchangeTasks.dll"));
            MethodInfo describe = tasks.GetType("Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks.ExchangeTasksModule")
                .GetMethod("getTaskDescription", BindingFlags.Public | BindingFlags.Static);
            TaskBase task = new TaskBase(null);
            task.TaskIdent = "ESReport";
            task.Num1 = 1;
            task.Str1 = null;

            Assert.Equal("Denní report", describe.Invoke(null, new object[] { task, null }));
        }
    }
}
