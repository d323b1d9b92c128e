/*
 * Designer module entry that adds one main tree item and keeps a single shared ModuleControl in
 * InstanceInfo. InitInfrastructure must run before CreateTreeItems, which reads the language
 * manager and module instance stored there. CreatingInstance creates the control only if none
 * exists, Show docks it and loads its settings, and DisposingInstance saves its settings, disposes
 * it and clears the reference. A later CreatingInstance therefore builds a fresh control.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// Layout tag values editor; other modules open its tag forms by GUID through MethodInvoker.
    /// </summary>
    public class TagPropertiesModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            // A new Guid is built on every call, but always from the same value, so comparisons by
            // value hold across calls.
            get { return new Guid("{44F601FF-0086-4025-BF10-96305F1D8D6F}"); }
        }

        public string ModuleName { get { return "LayoutModuleTagProperties"; } }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Static; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.MainTreeItem; }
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
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString(1146);
            // The tree item is keyed by the ID of the module instance passed to InitInfrastructure
            // and uses the page_white_gear image from Resources.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600100200, 100001, 3960, title, title, Properties.Resources.page_white_gear));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Show dereferences InstanceInfo.Instance, so CreatingInstance must have created it
            // first.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.LoadSettings();
            return true;
        }

        public bool DisposingInstance()
        {
            // A repeated call finds Instance null and only returns true.
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
                InstanceInfo.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new MethodInvoker is made for each call, and the method name and arguments are
            // passed on to it unchanged.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
