/*
 * Registers the mailing agenda with the designer as a static module that contributes one
 * navigation-tree item and no menu items or toolbars. Its state lives in the InstanceInfo fields:
 * InitInfrastructure must run first, because CreateTreeItems reads the language manager and module
 * ID stored there. CreatingInstance builds a single ModuleControl and reuses it, Show only docks
 * it, and DisposingInstance disposes and clears it. Calls from other modules are passed to a new
 * Actions.ModuleMethodInvoker.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Mailing
{
    /// <summary>
    /// The mailing agenda (news e-mails to customer groups, their texts and settings).
    /// </summary>
    public class MailingModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            // A new Guid is parsed from the same literal on each get, so every call returns an
            // equal ID.
            get { return new Guid("{75A9F8CE-7DE7-4C26-B446-E899D520DAEC}"); }
        }

        public string ModuleName { get { return "MailingModule"; } }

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
            // Disposal is refused while the control reports an exchange running; with no control
            // created it is always allowed.
            get { return InstanceInfo.Instance == null || !InstanceInfo.Instance.ExchangeRunning; }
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
            // The one localized string is passed for both text arguments of the tree item.
            string title = InstanceInfo.Infrastructure.LanguageManager.GetString(2165);
            // The communication settings, which the navigator's "settings-communication" link opens.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 900100, 2000, 50040, title, title, Properties.Resources.email_edit));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // The control is created only once, so its state survives between showings until
            // DisposingInstance clears it.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // The control is not added to clientArea here; only its docking is set.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.Dispose();
                // Clearing the field lets the next CreatingInstance build a new control and makes
                // CanDispose true.
                InstanceInfo.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is made for each call, so nothing is kept between invocations.
            return new Actions.ModuleMethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
