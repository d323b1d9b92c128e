/*
 * A designer module that hosts the codebook editors inside one shared control and lets the user
 * open each of them from the agenda tree. CodebookContainer handles the module's lifecycle.
 * InitInfrastructure stores the infrastructure, invoker and module instance, CreatingInstance
 * builds the ModuleControl, Show docks it, and DisposingInstance saves its settings and removes
 * it. When a tree item is selected, MethodInvoker.ContentTreeNodeSelected maps the item's ID to
 * the matching codebook on the control. All shared state lives in the static fields of
 * InstanceInfo, so InitInfrastructure must run before CreateTreeItems, and CreatingInstance must
 * run before Show and before any invoker method that uses Instance without a null check.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Controls;
using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules.CodebookContainer
{
    /// <summary>
    /// The module entry point. It keeps no instance fields; every value it sets or reads goes
    /// through the static InstanceInfo.
    /// </summary>
    public class CodebookContainer : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            // A fixed GUID, so every call returns the same identity. CreateTreeItems reads it back
            // through ModuleInstance.ModuleUniqueID and passes it as the first argument of each
            // tree item.
            get { return new Guid("{FDFE6679-F551-4773-96A9-3E84B009E92F}"); }
        }

        public string ModuleName
        {
            // This is the runtime type name, "CodebookContainer" for this class.
            // GetSQLConfigModuleSectionName uses it to build its section name.
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.SingleInstance; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.LayoutA; }
        }

        public UserControl ClientInstance
        {
            // Null until CreatingInstance runs, and null again after DisposingInstance.
            get { return InstanceInfo.Instance == null ? null : InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            // These values are kept in statics so that the MethodInvoker objects created per call
            // in InvokeMethod can reach them. CreateTreeItems dereferences Infrastructure and
            // ModuleInstance, so this method has to run first.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        /// <summary>
        /// Each tree item is registered as a pair: a tooltip looked up by a named key, then a title
        /// looked up by a numeric key. The second constructor argument matches the IDs that
        /// ContentTreeNodeSelected switches on. Where the third argument equals another item's ID
        /// registered here, such as 111005 or 888000000, it links the item to that entry.
        /// </summary>
        public void CreateTreeItems(TreeItems treeItems)
        {
            var toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Manufacturers.ToolTip");
            // For example, item 2005 gets title string 350. Selecting it reaches case 2005 and
            // opens the manufacturers codebook.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2005, 111003, 1102, InstanceInfo.Infrastructure.LanguageManager.GetString(350), toolTip, Resources.house_2_small));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Suppliers.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2004, 111003, 1103, InstanceInfo.Infrastructure.LanguageManager.GetString(330), toolTip, Resources.house_2_small));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.ComponentGroups.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 200001, 111003, 2000, InstanceInfo.Infrastructure.LanguageManager.GetString(877), toolTip, Resources.komponenta_sestavy));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Languages.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2001, 10002, 2001, InstanceInfo.Infrastructure.LanguageManager.GetString(291), toolTip, Resources.languages));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Countries.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2002, 10002, 2002, InstanceInfo.Infrastructure.LanguageManager.GetString(275), toolTip, Resources.countries));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Currencies.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2003, 10002, 2003, InstanceInfo.Infrastructure.LanguageManager.GetString(300), toolTip, Resources.currencies2));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PriceLists.ToolTip");
            // This item is registered as 500000100. ContentTreeNodeSelected also accepts 500000
            // for price lists.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 500000100, 111003, 1110, InstanceInfo.Infrastructure.LanguageManager.GetString(893), toolTip, Resources._filter));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.VatRates.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2007, 10002, 2007, InstanceInfo.Infrastructure.LanguageManager.GetString(390), toolTip, Resources.sazbydph));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.AccountGroups.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2008, 10002, 2008, InstanceInfo.Infrastructure.LanguageManager.GetString(410), toolTip, Resources.skupiny_zakazniku_strom));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Payments.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600000100, 10002, 2004, InstanceInfo.Infrastructure.LanguageManager.GetString(961), toolTip, Resources.platebni_metody));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Deliveries.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600000200, 10002, 2005, InstanceInfo.Infrastructure.LanguageManager.GetString(590), toolTip, Resources.dorucovaci_metody));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Properties.ToolTip");
            // Item 111005 has two entries below that name it as their third argument. Selecting
            // 111005 itself opens the same property groups codebook as its child 111005100.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111005, 111003, 1111, InstanceInfo.Infrastructure.LanguageManager.GetString(785), toolTip, Resources.dockpanel));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PropertyGroups.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111005100, 111005, 1, InstanceInfo.Infrastructure.LanguageManager.GetString(786), toolTip, Resources._filter_root));

            // This reuses the Properties tooltip key from item 111005. The title comes from string
            // 787.
            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Properties.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111005200, 111005, 2, InstanceInfo.Infrastructure.LanguageManager.GetString(787), toolTip, Resources._filter_condition));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ToolTip");
            // The GDPR entry and its children take both their titles and their tooltips from named
            // keys. Selecting this entry follows a link instead of opening a codebook.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 888000000, 2000, 50005, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.Title"), toolTip, Resources.users_paragraph));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.LegalTitles.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 888000100, 888000000, 20, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.LegalTitles.Title"), toolTip, Resources.Paragraf_16x16));

            toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ProcessingReasonKinds.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 888000200, 888000000, 10, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ProcessingReasonKinds.Title"), toolTip, Resources.users_checks));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        /// <summary>
        /// Each of these three handlers forwards to the codebook currently shown and does nothing
        /// when no codebook is active.
        /// </summary>
        private void AddItemClick(object sender, EventArgs e)
        {
            if (InstanceInfo.Instance.ActiveCodebook != null)
                InstanceInfo.Instance.ActiveCodebook.AddItem();
        }

        private void EditItemClick(object sender, EventArgs e)
        {
            if (InstanceInfo.Instance.ActiveCodebook != null)
                InstanceInfo.Instance.ActiveCodebook.EditItem();
        }

        private void DeleteItemClick(object sender, EventArgs e)
        {
            if (InstanceInfo.Instance.ActiveCodebook != null)
                InstanceInfo.Instance.ActiveCodebook.DeleteItem();
        }

        public bool CreatingInstance()
        {
            // Show and the invoker methods without null checks depend on this control existing.
            InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // The clientArea argument isn't used here; the control is only set to fill its parent.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            // The lock is taken on the control itself. Settings are saved before Dispose so that
            // they are read from a live control. Clearing the static afterwards makes
            // ClientInstance return null, and it turns the null-checking invoker methods into
            // no-ops.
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
            // A new invoker is created for each call. That is possible because MethodInvoker
            // declares no fields and reads all of its state from InstanceInfo.
            var invoker = new MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }
    }

    /// <summary>
    /// Receives the named calls routed through CodebookContainer.InvokeMethod. Every member acts on
    /// the shared control held in InstanceInfo.Instance.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
        {
            // The default label shares a branch with 2001, so any unrecognised ID opens the
            // Languages codebook. Some codebooks can be reached by more than one ID: 500000 and
            // 500000100 both open price lists, and 111005 and 111005100 both open property groups.
            switch (treeItemInfo.ItemID)
            {
                default:
                case 2001: // Languages
                    InstanceInfo.Instance.ShowLanguagesCodebook();
                    break;
                case 2002: // Countries
                    InstanceInfo.Instance.ShowCountriesCodebook();
                    break;
                case 2003: // Currencies
                    InstanceInfo.Instance.ShowCurrenciesCodebook();
                    break;
                case 2004: // Suppliers
                    InstanceInfo.Instance.ShowSuppliersCodebook();
                    break;
                case 2005: // Manufacturers
                    InstanceInfo.Instance.ShowManufacturersCodebook();
                    break;

                case 500000: // Price lists
                case 500000100: // Price lists
                    InstanceInfo.Instance.ShowPriceListsCodebook();
                    break;

                case 2007: // VAT rates
                    InstanceInfo.Instance.ShowVATRatesCodebook();
                    break;
                case 2008: // Account Groups
                    InstanceInfo.Instance.ShowAccountGroupsCodebook();
                    break;
                case 600000200:
                    InstanceInfo.Instance.ShowDeliveryMethodsCodebook();
                    break;
                case 111005: // Properties
                    InstanceInfo.Instance.ShowPropertyGroupsCodebook();
                    break;
                case 111005100: // PropertyGroups
                    InstanceInfo.Instance.ShowPropertyGroupsCodebook();
                    break;
                case 111005200: // Properties
                    InstanceInfo.Instance.ShowPropertiesCodebook();
                    break;
                case 200001: // ComponentGroups
                    InstanceInfo.Instance.ShowComponentGroupsCodebook();
                    break;
                case 600000100:
                    InstanceInfo.Instance.ShowPaymentsCodebook();
                    break;

                case 888000000: // settings
                    // The GDPR parent entry has no codebook of its own. It follows the
                    // "settings-gdpr" link and marks the selected tree item as hidden for this
                    // module.
                    InstanceInfo.Invoker.FollowLink("settings-gdpr");
                    treeItemInfo.ModuleHidden = true;
                    break;

                case 888000100: // Legal Titles
                    InstanceInfo.Instance.ShowLegalTitlesCodebook();
                    break;

                case 888000200: // Processing Reason Kinds
                    // Opens the codebook by its type, with an empty context and no parameters.
                    // This is the same call the one-argument ShowCodebook makes.
                    InstanceInfo.Instance.ShowGivenCodebook(typeof(Codebooks.GDPR.ProcessingReasonKindCodebook), string.Empty, null);
                    break;
            }
        }

        public void LazyRefresh()
        {
            // If the control is visible, every codebook is refreshed immediately. Otherwise only
            // the RefreshRequired flag is set on the control. There is no null check, so Instance
            // must already exist.
            if (InstanceInfo.Instance.Visible)
                InstanceInfo.Instance.RefreshAllCodebooks();
            else
                InstanceInfo.Instance.RefreshRequired = true;
        }

        public void OnMenuItemClick(MenuItemInfo menuItemInfo)
        {
        }

        public void OnDockPanelShow(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelHide(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelClosed(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelReopened(DockPanelInfo dpi)
        {
        }

        public void OnDockPanelPinnedUp(DockPanelInfo dpi)
        {
        }

        public void ActiveLanguageChanged(Language language)
        {
            if ( InstanceInfo.Instance != null &&  InstanceInfo.Instance.ActiveCodebook != null)
            {
                // The parameter is not used; the language passed on is the infrastructure's
                // current ActiveLanguage.
                InstanceInfo.Instance.ActiveCodebook.ActiveLanguageChanged(InstanceInfo.Infrastructure.ActiveLanguage);
            }
        }

        public void DefaultCurrencyChanged(Currency currency)
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ActiveCodebook != null)
            {
                // As with the language change, the currency is read from
                // Infrastructure.DefaultCurrency rather than from the argument.
                InstanceInfo.Instance.ActiveCodebook.DefaultCurrencyChanged(InstanceInfo.Infrastructure.DefaultCurrency);
            }
        }

        public void Refresh()
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ActiveCodebook != null)
            {
                InstanceInfo.Instance.ActiveCodebook.RefreshGrid();
            }
        }

        public void Refresh(string codebooks)
        {
            // Semicolons and commas are both accepted as separators. For example, "A; B,C" becomes
            // "A, B,C", splits into "A", " B" and "C", and after trimming refreshes A, B and C. A
            // trailing separator passes an empty name. A null argument throws at Replace whenever
            // the control exists.
            if (InstanceInfo.Instance != null)
            {
                var codebooksToBeRefreshed = codebooks.Replace(';', ',');
                string[] codebookTypes = codebooksToBeRefreshed.Split(new[] { ',' });

                foreach (var codebook in codebookTypes)
                    InstanceInfo.Instance.RefreshCodebook(codebook.Trim());
            }
        }

        public void SelectItem(int id)
        {
            if (InstanceInfo.Instance != null && InstanceInfo.Instance.ActiveCodebook != null)
            {
                InstanceInfo.Instance.ActiveCodebook.SelectItem(id);
            }
        }

        public void DoAction(string action)
        {
            // Pending Windows messages are processed before the action string is parsed. For a
            // combined action this happens once at the outer call and again for each part.
            Application.DoEvents();

            // umozni spustet vice akci najednou oddelenych strednikem
            if (action.Contains(";"))
            {
                try
                {
                    // Each part is run through DoAction again. For example, "select:5;show:7"
                    // becomes DoAction("select:5") followed by DoAction("show:7").
                    var actions = action.Split(new[] {';'});
                    foreach (var act in actions)
                        DoAction(act);
                }
                finally
                {
                    
                }
                return;
            }

            // Only the first two colon-separated pieces are used. "Select:12" gives cmd "select"
            // and param "12", which selects item 12. The command is lowercased before matching, so
            // its case does not matter. An action without a colon, a parameter that is not an
            // integer, or any other command does nothing.
            var actionElements = action.Split(new[] { ':' });
            var cmd = actionElements[0];
            var param = string.Empty;
            if (actionElements.Length > 1)
                param = actionElements[1];
            switch (cmd.ToLower())
            {
                case "select":
                case "show":
                    int id;
                    if (int.TryParse(param, out id))
                        SelectItem(id);
                    break;
            }
        }

        public void AgendsStatusUpdated()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.AgendsStatusUpdated();
        }
        /// <summary>
        /// Neither overload checks Instance for null, so the module control must already have been
        /// created.
        /// </summary>
        public void ShowCodebook(Type codebookType, string context, params CodebookParameter[] parameters)
        {
            InstanceInfo.Instance.ShowGivenCodebook(codebookType, context, parameters);
        }
        public void ShowCodebook(Type codebookType)
        {
            InstanceInfo.Instance.ShowGivenCodebook(codebookType, string.Empty, null);
        }

        public IPropertySelector GetPropertySelect()
        {
            // A new PropertySelector is returned on every call; no selector is shared between
            // callers.
            return new Codebooks.Properties_.PropertySelector();
        }
    }

    /// <summary>
    /// Process-wide static state shared by CodebookContainer and every MethodInvoker. Instance is
    /// set by CreatingInstance and cleared by DisposingInstance. The other three fields are set by
    /// InitInfrastructure.
    /// </summary>
    internal class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        public static string GetSQLConfigModuleSectionName()
        {
            // For example, with ModuleName "CodebookContainer" this returns
            // "Modules.CodebookContainer". ModuleInstance must already be set.
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
