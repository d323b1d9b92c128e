/*
 * Registers the accounts module with the Designer. The static InstanceInfo holds one shared
 * AccountsModuleControl together with the infrastructure, invoker and module instance.
 * InitInfrastructure has to run before CreateTreeItems and CreatingInstance, because both read the
 * infrastructure it stores. CreatingInstance builds the control once and passes it to
 * CodebookHelper, and Show only docks it. DisposingInstance saves the control's settings and drops
 * it, so the next CreatingInstance builds a new one. MethodInvoker exposes selection and refresh
 * to other callers.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules.Accounts
{
    /// <summary>
    /// The customers' address book: one AccountsModuleControl, shown under the codebooks node.
    /// </summary>
    public class Accounts : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{7B5C485D-35E2-437b-96D9-74874800D58E}"); }
        }

        public string ModuleName
        {
            // Yields the class name, "Accounts".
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
            // Stays null until CreatingInstance has run, and again after DisposingInstance.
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
            // The item is keyed by this module's GUID and AccountsTreeItemID (1002). Its caption
            // comes from language string 2356 and its tooltip from a named string.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, InstanceInfo.AccountsTreeItemID, 10002, 1002,
                InstanceInfo.Infrastructure.LanguageManager.GetString(2356), InstanceInfo.Infrastructure.LanguageManager.GetString("AccountsModule.AgendTreeItem.ToolTip"), Resources.user_green_16x16));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // A second call reuses the existing control instead of building another one.
            if (InstanceInfo.Instance == null)
            {
                InstanceInfo.Instance = new AccountsModuleControl();
                CodebookHelper.InstantiateCodebook(null, true, InstanceInfo.Instance, InstanceInfo.Infrastructure, InstanceInfo.Invoker);
            }
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Returns false when no control has been created, so Show depends on CreatingInstance
            // having run first.
            if (InstanceInfo.Instance == null)
                return false;
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            // After the control is disposed the field is set to null, so later MethodInvoker calls
            // find no instance and do nothing.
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
            // A new invoker is made for each call; it holds no state, since everything it uses
            // lives in the static InstanceInfo.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Selects the account in the list and opens its editor.
        /// </summary>
        public void ShowAccount(BusinessLayer.Account account)
        {
            // Editing starts only if SelectItem succeeds, because the edit reads the grid's
            // current row that the selection sets. The null checks come first so that a missing
            // control or account never reaches SelectItem.
            if (InstanceInfo.Instance != null && account != null && InstanceInfo.Instance.SelectItem(account.IDAccount))
                InstanceInfo.Instance.ProcessEditOneItem(InstanceInfo.Instance.DataGrid.CurrentRow.Index);
        }

        public void Refresh()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.RefreshAllData();
        }
    }

    internal class InstanceInfo
    {
        public const int AccountsTreeItemID = 1002;
        public static Guid OrdersModuleGuid = new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}");
        public static int OrdersTreeItemID = 700100;

        /// <summary>
        /// These static fields are shared by every Accounts object and every MethodInvoker in the
        /// process.
        /// </summary>
        public static AccountsModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
