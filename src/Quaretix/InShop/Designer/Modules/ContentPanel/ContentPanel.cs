/*
 * Registers the navigator module with the designer and keeps its single panel control in
 * InstanceInfo. Every module's tree items arrive through CreateTreeItems in one shared collection,
 * held in the static treeItems so that a panel created later can still be filled from it.
 * MethodInvoker serves calls from other modules: ShowTreeItem selects an item in the panel when it
 * is placed, or otherwise activates the item's module through the core module, and FollowLink
 * turns an agenda link into a tree item ID and shows it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.ContentPanel
{
    /// <summary>
    /// The agenda navigator: the tree of every module's tree items, favourites, search and history.
    /// </summary>
    public class ContentPanel : IDesignerModule
    {
        /// <summary>
        /// Static so that CreatingInstance can fill a panel made after the items were collected;
        /// null until CreateTreeItems runs.
        /// </summary>
        internal static TreeItems treeItems;

        public Guid ModuleUniqueID
        {
            // The same GUID on every call, so it identifies this module.
            get { return new Guid("{5B0E42D1-8C43-4F7A-9E2B-6A1C3D9F0E11}"); }
        }

        public string ModuleName
        {
            get { return GetType().Name; }
        }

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
            // Reports that this module may not be disposed.
            get { return false; }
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

        /// <summary>
        /// Every module adds its items to the same collection; the panel builds its tree from it
        /// when it loads.
        /// </summary>
        public void CreateTreeItems(TreeItems items)
        {
            treeItems = items;
            // A panel that already exists gets the items now; otherwise CreatingInstance passes
            // them when it makes one.
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.CreateTreeItems(items);
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // At most one panel is created; later calls return true without touching it.
            if (InstanceInfo.Instance == null)
            {
                InstanceInfo.Instance = new ContentPanelControl();
                if (treeItems != null)
                    InstanceInfo.Instance.CreateTreeItems(treeItems);
            }
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Added only when not already in this client area, so a repeated Show does not add it
            // twice.
            if (InstanceInfo.Instance.Parent != clientArea)
                clientArea.Controls.Add(InstanceInfo.Instance);
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            // The reference is cleared after disposal so the next CreatingInstance makes a fresh
            // panel.
            if (InstanceInfo.Instance != null)
                lock (InstanceInfo.Instance)
                {
                    InstanceInfo.Instance.Dispose();
                    InstanceInfo.Instance = null;
                }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // Each call uses a new MethodInvoker; its only field is the static agenda table.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Agenda names that links use ("agend:products:searchitem:12", "settings-gdpr").
        /// </summary>
        private static readonly Dictionary<string, int> agendas = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "products", InstanceInfo.GoodsTreeItemId },
            { "orders", InstanceInfo.OrdersTreeItemId },
            { "customers", InstanceInfo.CustomersTreeItemId },
            { "configtags", InstanceInfo.ServerConfigTagsTreeItemId },
            { "configtexts", InstanceInfo.ServerUserTextsTreeItemId },
            { "currencies", InstanceInfo.CurrenciesTreeItemId },
            { "countries", InstanceInfo.CountriesTreeItemId },
            { "languages", InstanceInfo.LanguagesTreeItemId },
            { "pricelists", InstanceInfo.PriceListsTreeItemId },
            { "vatrates", InstanceInfo.VatRatesTreeItemId },
            { "payments", InstanceInfo.PaymentsTreeItemId },
            { "deliverymethods", InstanceInfo.DeliveryMethodsTreeItemId },
            { "processingreasonkinds", InstanceInfo.ProcessingReasonKindsItemId },
            { "settings-orders", InstanceInfo.SettingsOrdersTreeItemId },
            { "settings-communication", InstanceInfo.SettingsCommunicationTreeItemId },
            { "settings-gdpr", InstanceInfo.SettingsGDPRTreeItemId }
        };

        public void ShowTreeItem(Guid moduleID, int itemID)
        {
            ShowTreeItem(moduleID, itemID, null);
        }

        /// <summary>
        /// While the panel is not shown (its tree is not built), the item's module is activated
        /// directly with the action.
        /// </summary>
        public void ShowTreeItem(Guid moduleID, int itemID, string action)
        {
            // A set Parent means the panel is placed in the window, so the panel selects the item
            // itself.
            if (InstanceInfo.Instance.Parent != null)
            {
                InstanceInfo.Instance.SelectItem(moduleID, itemID, action);
                return;
            }
            TreeItemInfo tii = findTreeItem(itemID);
            // Nothing is opened when the ID is unknown or belongs to another module.
            if (tii == null || tii.ModuleID != moduleID)
                return;
            // The action is stored on the tree item before the core module activates the item's
            // module with it.
            tii.TempAction = action;
            InstanceInfo.Invoker.InvokeModuleMethod("core", "ActivateModule", new object[] { tii.ModuleID, tii });
        }

        private static TreeItemInfo findTreeItem(int itemID)
        {
            // Linear search that returns the first match; null when the items were never collected
            // or no item has the ID.
            if (ContentPanel.treeItems != null)
                foreach (TreeItemInfo tii in ContentPanel.treeItems.Items)
                    if (tii.ItemID == itemID)
                        return tii;
            return null;
        }

        /// <summary>
        /// A link is "[agend:]name[:action]"; the action goes to the agenda's module with its
        /// activation. An agenda not in the tree (module not installed) is not opened.
        /// </summary>
        public void FollowLink(string link)
        {
            // Example: "agend:products:searchitem:12" loses the prefix, then splits at the first
            // colon into the name "products" and the action "searchitem:12"; a link without a
            // colon has no action.
            if (link.StartsWith("agend:"))
                link = link.Substring(6);
            string action = null;
            int separator = link.IndexOf(':');
            if (separator >= 0)
            {
                action = link.Substring(separator + 1);
                link = link.Substring(0, separator);
            }

            int itemID;
            // Slashes are trimmed from both ends and the name is matched ignoring case, so
            // "/Products/" finds the products agenda; unknown names are ignored.
            if (!agendas.TryGetValue(link.Trim('/'), out itemID))
                return;
            TreeItemInfo tii = findTreeItem(itemID);
            // The module ID comes from the item found, so the module check in ShowTreeItem passes
            // for that item.
            if (tii != null)
                ShowTreeItem(tii.ModuleID, itemID, action);
        }
    }
}
