/*
 * Registers the categories module with the designer: a fixed GUID, a name from the class name, a
 * main-panel instance and one tree item under its own GUID. All state lives in the static
 * InstanceInfo fields, so InitInfrastructure has to run before CreateTreeItems, and
 * CreatingInstance before Show. CreatingInstance makes a ModuleControl only when none exists.
 * DisposingInstance saves its settings, disposes it and clears the field, so the next
 * CreatingInstance makes a new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Categories
{
    /// <summary>
    /// The categories module (called by name "Categories"), shown under the catalogue node.
    /// </summary>
    public class Categories : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{2691A3A4-0AF7-462b-9BC8-71919F7EB9AF}"); }
        }

        public string ModuleName
        {
            // Taken from the class name, so renaming the class changes the module name.
            get { return GetType().Name; }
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
            // Null until CreatingInstance and again after DisposingInstance.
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
            // Reads the GUID from ModuleInstance and the texts from the language manager, so both
            // must have been set by InitInfrastructure first.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, InstanceInfo.CategoriesTreeItemID, 111003, 1101,
                InstanceInfo.Infrastructure.LanguageManager.GetString("CategoriesModule.AgendTreeItem.Name"),
                InstanceInfo.Infrastructure.LanguageManager.GetString("CategoriesModule.AgendTreeItem.ToolTip"), (Image)null));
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

        /// <summary>
        /// Only docks the instance to fill its parent; returns false when CreatingInstance has not
        /// made one.
        /// </summary>
        public bool Show(ScrollableControl clientArea)
        {
            if (InstanceInfo.Instance == null)
                return false;
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            // Settings are saved while the control still exists, then it is disposed and the field
            // cleared so Show returns false until a new instance is created.
            if (InstanceInfo.Instance != null)
                lock (InstanceInfo.Instance)
                {
                    InstanceInfo.Instance.SaveSettings();
                    InstanceInfo.Instance.Dispose();
                    InstanceInfo.Instance = null;
                }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new MethodInvoker is made on every call, so nothing is kept between calls.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    /// <summary>
    /// Static state shared by the module's classes; CategorySelect also reads Infrastructure from
    /// here.
    /// </summary>
    internal class InstanceInfo
    {
        public const int CategoriesTreeItemID = 1101;

        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
