/*
 * Registers one tree item, titled by the "LayoutModuleProfile.Title" text and shown with its own
 * image. Its client control is kept in the static InstanceInfo.Instance; it is created on the
 * first CreatingInstance and reused until DisposingInstance. Show docks the control, loads its
 * settings and then its main page. The host has to call InitInfrastructure before CreateTreeItems,
 * and CreatingInstance before Show, because both read the static fields without checks. On
 * disposal, unsaved changes are offered for saving before the control is disposed and the field
 * cleared.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// The shop profile agenda: the shop's domains (aliases) with their check results and
    /// settings, and the shop's default domain and protocol redirection.
    /// </summary>
    public class ProfileModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{6C0B3E55-2F5D-4B8A-9E1A-5A7D3C2B9F10}"); }
        }

        public string ModuleName { get { return "Profile"; } }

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
            // Stored in static fields so that the module's controls can reach them without a
            // reference to the module.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleProfile.Title");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 710000500, 100001, 3980, title, title, Properties.Resources.profil_prodejny));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // An existing control is reused, so a repeated call keeps the same control and its
            // state.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.LoadSettings();
            // The settings are loaded before the main page.
            InstanceInfo.Instance.LoadMainPage();
            return true;
        }

        /// <summary>
        /// Unsaved changes of the default redirection are offered for saving first.
        /// </summary>
        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Yes saves and No discards. The control is disposed either way, and the method
                // returns true.
                if (InstanceInfo.Instance.Changed)
                    if (GUI.Dialogs.StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(2642),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        InstanceInfo.Instance.Save();
                InstanceInfo.Instance.Dispose();
                // Cleared so that ClientInstance returns null and the next CreatingInstance builds
                // a new control.
                InstanceInfo.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is created for each call, so no state carries over between calls.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
