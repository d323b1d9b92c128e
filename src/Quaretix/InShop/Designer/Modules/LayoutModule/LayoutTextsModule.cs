/*
 * Registers one tree item whose title is language text 1130, and keeps a single ModuleControl in
 * the static InstanceInfo.Instance, which is shared by the classes that read InstanceInfo.
 * InitInfrastructure must run before CreateTreeItems, which reads InstanceInfo.Infrastructure and
 * ModuleInstance. CreatingInstance must run before Show, which uses the control without a null
 * check. DisposingInstance saves the control's settings, disposes it and clears the field, so the
 * next CreatingInstance builds a new one.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    /// <summary>
    /// The web texts agenda (texts of the layout per profile); its texts are read under the
    /// "LayoutModuleConfigTexts." keys and other modules call it by that name.
    /// </summary>
    public class LayoutTextsModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{E8E75F9A-5887-4C0B-B6E6-4AD9090CA9B0}"); }
        }

        public string ModuleName { get { return "LayoutModuleConfigTexts"; } }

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
            // Stored in static fields so that MethodInvoker and the controls can reach them
            // without a reference to this object.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString(1130);
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600100300, 100001, 3970, title, title, null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // An existing control is reused, so calling this again before DisposingInstance keeps
            // the same control and its state.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.LoadSettings();
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Settings are saved before Dispose, while the control still exists.
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
                // Cleared so that a second DisposingInstance does nothing and ClientInstance
                // returns null.
                InstanceInfo.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // Each call goes to a new MethodInvoker of this namespace, whose EditGroup works only
            // from its argument and the InstanceInfo statics.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
