using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Scheduler
{
    /// <summary>
    /// The scheduled tasks agenda: the warehouse's tasks as the scheduler service runs them, their
    /// edit controls and run results, and the service itself through TaskServiceController.
    /// The controller calls "Refresh" by the module's ID when a task changes.
    /// </summary>
    public class ScheduledTaskModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{1D518A66-CD77-405d-97EE-C0621487B444}"); }
        }

        /// <summary>
        /// ScheduledTaskSettings keep their values under "Modules." + this name.
        /// </summary>
        public string ModuleName
        {
            get { return "ScheduledTaskModule"; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.InMainPanel; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Default; }
        }

        public UserControl ClientInstance
        {
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, InstanceInfo.ScheduledTasksTreeItemID, 100501, 30,
                InstanceInfo.GetText("MainCodeBook.MainCaption"), InstanceInfo.GetText("ScheduledTaskCodeBook.HeaderSubtitle"), (Image)null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        /// <summary>
        /// The controller is made once and then watches the service for the rest of the session.
        /// </summary>
        public bool CreatingInstance()
        {
            if (InstanceInfo.Controller == null)
            {
                TaskServiceController controller = new TaskServiceController();
                controller.Init(InstanceInfo.Infrastructure);
                InstanceInfo.Controller = controller;
            }
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ScheduledTaskControl(InstanceInfo.Infrastructure, InstanceInfo.Controller);
            return true;
        }

        /// <summary>
        /// The tasks are read when the agenda is shown; a failed read reaches the caller.
        /// </summary>
        public bool Show(ScrollableControl clientArea)
        {
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.RefreshTasks();
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.Dispose();
                InstanceInfo.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Reads the tasks again (called from the service's events, off the window's thread).
        /// </summary>
        public void Refresh()
        {
            ScheduledTaskControl control = InstanceInfo.Instance;
            if (control != null)
                control.RefreshTasksLater();
        }
    }

    class InstanceInfo
    {
        public const int ScheduledTasksTreeItemID = 100530;

        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
        public static ScheduledTaskControl Instance;
        public static TaskServiceController Controller;

        /// <summary>
        /// The agenda's texts are in the "ScheduledTasks" table.
        /// </summary>
        public static string GetText(string key)
        {
            return Infrastructure.LanguageManager.GetString("ScheduledTasks", key);
        }
    }
}
