/*
 * Registers the product catalogue with the Designer and keeps one shared ModuleControl in the
 * static fields of InstanceInfo. InitInfrastructure must run first, because CreateTreeItems and
 * GetSQLConfigModuleSectionName read the infrastructure and module instance it stores.
 * CreatingInstance builds the control once, Show docks it, loads its settings and runs a postponed
 * refresh, and DisposingInstance saves settings and clears the reference so a later
 * CreatingInstance builds a new control. MethodInvoker.Refresh reloads at once when the control is
 * visible, otherwise it only sets RefreshRequired for Show to act on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Products
{
    /// <summary>
    /// Designer module of the product catalogue: category tree, products of the selected
    /// category and the detail of the selected product.
    /// </summary>
    public class Products : IDesignerModuleEx2, IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            // A new Guid is parsed from the same constant on every call, so every call returns an
            // equal value.
            get { return new Guid("{1D518F87-CD77-405d-97EE-C0621487B75A}"); }
        }

        public string ModuleName
        {
            // For this class the runtime type name is "Products", which
            // GetSQLConfigModuleSectionName turns into "Modules.Products".
            get { return this.GetType().Name; }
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
            // Null before CreatingInstance and again after DisposingInstance.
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
            string tip = InstanceInfo.Infrastructure.LanguageManager.GetString("ProductsModule.AgendTreeItem1.ToolTip");
            // Text and tooltip are looked up through the language manager, and the item is tied to
            // the module ID and GoodsTreeItemId.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, InstanceInfo.GoodsTreeItemId, -1, 100,
                InstanceInfo.Infrastructure.LanguageManager.GetString("ProductsModule.AgendTreeItem1.Text"), tip, GetKeywords(), (System.Drawing.Image)null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            return CreatingInstance(true);
        }

        public bool CreatingInstance(bool dataNeeded)
        {
            // dataNeeded matters only when no control exists yet. A later call keeps the existing
            // control whatever value it passes.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl(dataNeeded);
            return true;
        }

        public void EnsureData()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.EnsureData();
        }

        public string[] GetKeywords()
        {
            return new[] { "zboží", "produkty", "kategorie", "katalog" };
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Returns false when no control has been created, so CreatingInstance has to run
            // before Show.
            if (InstanceInfo.Instance == null)
                return false;
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.LoadSettings();
            // A refresh asked for while the module was not shown is done now.
            if (InstanceInfo.Instance.RefreshRequired)
                MethodInvoker.RefreshInstance();
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Settings are saved while the control is still alive. Clearing the reference
                // afterwards lets CreatingInstance build a new one.
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
                InstanceInfo.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // Each call uses a new MethodInvoker. Shared state lives only in the static
            // InstanceInfo.
            MethodInvoker invoker = new MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }
    }

    /// <summary>
    /// Methods called by name from the Designer and other modules.
    /// </summary>
    public partial class MethodInvoker
    {
        /// <summary>
        /// Products or codebooks they use were changed elsewhere: the tree and the list are
        /// reloaded, at once when the module is shown, else when it is shown next.
        /// </summary>
        public void Refresh()
        {
            // With no control the request is dropped and nothing is remembered.
            if (InstanceInfo.Instance == null)
                return;
            if (InstanceInfo.Instance.Visible)
                RefreshInstance();
            else
                InstanceInfo.Instance.RefreshRequired = true;
        }

        internal static void RefreshInstance()
        {
            // The flag is cleared first, so a refresh reaches each child control at most once
            // here. Either child may be null and is then skipped.
            InstanceInfo.Instance.RefreshRequired = false;
            if (InstanceInfo.Instance.CategoryTreeViewControl != null)
                InstanceInfo.Instance.CategoryTreeViewControl.RefreshTree(true);
            if (InstanceInfo.Instance.ProductsCodebook != null)
                InstanceInfo.Instance.ProductsCodebook.RefreshAllData();
        }
    }

    /// <summary>
    /// References shared by the module's controls.
    /// </summary>
    class InstanceInfo
    {
        public const int GoodsTreeItemId = 111003;

        public static InterModuleMethodInvoker Invoker;
        public static ModuleControl Instance;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        public static string GetSQLConfigModuleSectionName()
        {
            // Needs ModuleInstance set by InitInfrastructure. For a module named "Products" this
            // gives "Modules.Products".
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
