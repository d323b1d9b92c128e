/*
 * Registers a menu-only Designer module that adds one menu item whose click opens the automatic
 * grouping settings dialog modally. Other callers can open the same dialog through InvokeMethod
 * with "ShowSettings". The module creates no panel, tree item or toolbar, so its lifecycle methods
 * only return true and ClientInstance is null. InitInfrastructure fills the static InstanceInfo,
 * which the menu text and the error reporting read, so it has to run before CreateMenuItems.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange;
using Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Properties;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings
{
    /// <summary>
    /// Opens the automatic grouping settings (FormAGSettings) from its menu item.
    /// </summary>
    public class AutoGroupingSettingsModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{3E6B1F0A-52C4-4D8E-A7B3-9C0D2E4F6A18}"); }
        }

        public string ModuleName
        {
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.ManyInstances; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.SingleForm; }
        }

        public UserControl ClientInstance
        {
            get { return null; }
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
            // The caption comes from the language string "FormAGSettings.MenuItem", and the image
            // from the module's resources.
            ToolStripMenuItem settingsMenu = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString("FormAGSettings.MenuItem"));
            settingsMenu.Image = Resources.AutoGrouping;
            settingsMenu.Click += new EventHandler(settingsMenu_Click);
            menuItems.Items.Add(new MenuItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 1001L, 100L, 2L, settingsMenu));
        }

        private void settingsMenu_Click(object sender, EventArgs e)
        {
            // The click goes through a new, stateless invoker, so the menu item and
            // InvokeMethod("ShowSettings") run the same code.
            new MethodInvoker().ShowSettings();
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            return true;
        }

        public bool DisposingInstance()
        {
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
        /// Settings that cannot be read (e.g. the database not reached) show their error; the
        /// Designer stays.
        /// </summary>
        public void ShowSettings()
        {
            try
            {
                // The using block disposes the form once the modal dialog has closed.
                using (FormAGSettings form = new FormAGSettings())
                    form.ShowDialog();
            }
            catch (Exception exc)
            {
                Codebooks.ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
                // The error dialog uses the application's product name as its caption, because no
                // form title is available at this point.
                GUI.Dialogs.StandardHTMLDialog.Show(Application.ProductName, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
            }
        }
    }

    /// <summary>
    /// Static storage filled by InitInfrastructure and read by every MethodInvoker and menu handler
    /// of this module.
    /// </summary>
    class InstanceInfo
    {
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }

    class GroupingStatusEventArgs : EventArgs
    {
        public AutoGroupingStatus Status;
        public string Error;
    }
}
