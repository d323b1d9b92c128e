/*
 * Registers the shop settings module with the Designer and shows its three settings pages in one
 * shared ModuleControl. When a tree item is selected, the Designer calls InvokeMethod by name, and
 * MethodInvoker.ContentTreeNodeSelected passes the item's ID to ShowSettingsTab. All state lives
 * in the static InstanceInfo, so the order of calls matters. InitInfrastructure must run before
 * CreateTreeItems and getText, and CreatingInstance must run before Show. DisposingInstance saves
 * and disposes the control, then clears the reference so the next CreatingInstance builds a new
 * one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Settings
{
    /// <summary>
    /// Designer module of the shop settings: each tree item shows the settings page whose TabID
    /// is the item's ID.
    /// </summary>
    public class SettingsModule : IDesignerModule
    {
        /// <summary>
        /// Each read builds a new Guid from the same literal, so every read gives an equal value.
        /// </summary>
        Guid IDesignerModule.ModuleUniqueID
        {
            get { return new Guid("{7EFB0106-BCE1-4b41-B918-4DE4D9D6FAA0}"); }
        }

        String IDesignerModule.ModuleName
        {
            // Taken from the runtime type, so it is "SettingsModule" unless a subclass is used.
            get { return this.GetType().Name; }
        }

        DesignerModuleInstanceType IDesignerModule.InstanceType
        {
            get { return DesignerModuleInstanceType.InstanceUniversal; }
        }

        DesignerModuleLayoutType IDesignerModule.LayoutType
        {
            get { return DesignerModuleLayoutType.WithToolBars; }
        }

        UserControl IDesignerModule.ClientInstance
        {
            // Null until CreatingInstance runs, and null again after DisposingInstance.
            get { return InstanceInfo.Instance; }
        }

        bool IDesignerModule.CanDispose
        {
            get { return true; }
        }

        void IDesignerModule.InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            // These are static fields, so a later call replaces the values that every part of the
            // module reads.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        void IDesignerModule.CreateMenuItems(MenuItems menuItems)
        {
        }

        void IDesignerModule.CreateTreeItems(TreeItems treeItems)
        {
            // The ID comes from the moduleInstance handed to InitInfrastructure, not from this
            // object.
            Guid id = InstanceInfo.ModuleInstance.ModuleUniqueID;
            // The second argument is the tree item ID that ContentTreeNodeSelected later hands to
            // ShowSettingsTab. The name of this item is looked up by number, while all other texts
            // come from the "Settings" table by key.
            treeItems.Items.Add(new TreeItemInfo(id, InstanceInfo.OrderSettingsTreeItemId, 2000, 50010, InstanceInfo.Infrastructure.LanguageManager.GetString(2232), getText("AgendTreeItem.OrderSettings.ToolTip"), (Image)null));
            treeItems.Items.Add(new TreeItemInfo(id, InstanceInfo.SeoSettingsTreeItemId, 2000, 50030, getText("AgendTreeItem.SeoSettings.Name"), getText("AgendTreeItem.SeoSettings.ToolTip"), (Image)null));
            // Only the GDPR item carries an image; the other two pass null.
            treeItems.Items.Add(new TreeItemInfo(id, InstanceInfo.GDPRSettingsTreeItemId, 888000000, 5, getText("AgendTreeItem.GDPRSettings.Name"), getText("AgendTreeItem.GDPRSettings.ToolTip"), Properties.Resources.gdpr_setting_32x32));
        }

        private static string getText(string key)
        {
            // Every key is looked up in the "Settings" language table, for example
            // "AgendTreeItem.SeoSettings.Name".
            return InstanceInfo.Infrastructure.LanguageManager.GetString("Settings", key);
        }

        void IDesignerModule.CreateToolBars(ToolBars toolBars)
        {
        }

        bool IDesignerModule.CreatingInstance()
        {
            // The control is created only once, so repeated calls reuse the existing one.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        bool IDesignerModule.Show(ScrollableControl clientArea)
        {
            // Show does not use clientArea; it only sets the dock and colour of a control that
            // CreatingInstance must already have made.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.BackColor = Color.FromName("Control");
            return true;
        }

        bool IDesignerModule.DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // The settings are saved while the control still exists, before it is disposed.
                InstanceInfo.Instance.SaveSettings(false);
                InstanceInfo.Instance.Dispose();
            }
            // The reference is cleared in every case, so ClientInstance returns null until the
            // next CreatingInstance.
            InstanceInfo.Instance = null;
            return true;
        }

        object IDesignerModule.InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is made on each call, so no state is kept between calls.
            MethodInvoker invoker = new MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }
    }

    /// <summary>
    /// Methods called by name from the Designer and other modules.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
        {
            // A selection made before the control exists is ignored.
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.ShowSettingsTab(treeItemInfo.ItemID);
        }
    }

    /// <summary>
    /// References shared by the module's controls.
    /// </summary>
    class InstanceInfo
    {
        /// <summary>
        /// These IDs double as the tab IDs that ShowSettingsTab receives, so a settings page's
        /// TabID must equal one of them to be reached.
        /// </summary>
        public const int OrderSettingsTreeItemId = 900120;
        public const int SeoSettingsTreeItemId = 900140;
        public const int GDPRSettingsTreeItemId = 900200;

        public static InterModuleMethodInvoker Invoker;
        public static ModuleControl Instance;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
