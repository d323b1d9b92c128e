/*
 * Designer module that adds one import menu item; clicking it opens the external shop wizard as a
 * modal dialog. InitInfrastructure stores the infrastructure, invoker and module instance in
 * static InstanceInfo fields, which CreateMenuItems, the click handler and InvokeMethod read
 * later. InitInfrastructure must therefore run before those members. Because the fields are
 * static, every instance of this module shares them, and the latest InitInfrastructure call
 * decides what they hold. The remaining lifecycle hooks do no work and report success.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop;
using Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.Properties;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule
{
    public class ExternalShopConnectorModule : IDesignerModule
    {
        /// <summary>
        /// Jednoznacny ident. modulu
        /// </summary>
        public Guid ModuleUniqueID
        {
            // A new Guid is built on each read, but it always has the same value, so comparisons
            // by value stay consistent.
            get { return new Guid("7a085f21-4f31-4bb5-ac00-16d5eaf040be"); }
        }

        /// <summary>
        /// Jmeno tridy
        /// </summary>
        public string ModuleName
        {
            // Runtime type name; for this class it makes
            // InstanceInfo.GetSQLConfigModuleSectionName return
            // "Modules.ExternalShopConnectorModule".
            get { return GetType().Name; }
        }

        /// <summary>
        /// Typ instance modulu.
        /// </summary>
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
            get { return InstanceInfo.Instance; }
        }

        /// <summary>
        /// Jestli muze byt modul dispose modulem.
        /// </summary>
        public bool CanDispose
        {
            get
            {
                // Always true, so the host may dispose the module at any time.
                return true;
            }
        }

        /// <summary>
        /// Inicializace jednotlivych casti systemu.
        /// </summary>
        /// <param name="infrastructure">Instance DesignerInfrastructure</param>
        /// <param name="moduleInstance">Instance modulu</param>
        /// <param name="invoker">Instance invokeru</param>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
            // The caption is looked up through InstanceInfo.Infrastructure, so InitInfrastructure
            // must have stored it first or this line throws a NullReferenceException.
            ToolStripMenuItem importMenu = new ToolStripMenuItem(InstanceInfo.Infrastructure.LanguageManager.GetString(4646));
            importMenu.Image = Resource.import_ico;
            importMenu.Click += new EventHandler(this.ImportMenuFrom_Click);
            // The item is tied to the stored module's ID and shown only in the client content
            // area; the three numeric arguments are passed through as given.
            MenuItemInfo importMenuInfo = new MenuItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                                                           1000L, 100L, 1L,
                                                           importMenu,
                                                           MenuItemVisibility.ClientContent);
            menuItems.Items.Add(importMenuInfo);
        }

        public void ImportMenuFrom_Click(object sender, EventArgs e)
        {
            WizardExternalShop importDataWizard = new WizardExternalShop();
            // A fresh wizard on each click, shown modally with the module's client control as
            // owner, so the handler blocks until the wizard closes.
            importDataWizard.ShowDialog(InstanceInfo.ModuleInstance.ClientInstance);
        }

        public void CreateTreeItems(Quaretix.InShop.Designer.Modules.Menu.TreeItems treeItems)
        {
        }

        /// <summary>
        /// Vytvoří toolbar
        /// </summary>
        /// <param name="toolBars">Kolekce toolbaru</param>
        public void CreateToolBars(ToolBars toolBars)
        {
        }

        /// <summary>
        /// Samotny start modulu.
        /// </summary>
        public bool CreatingInstance()
        {
            return true;
        }

        /// <summary>
        /// Zobrazeni modulu v klientske oblasti.
        /// </summary>
        /// <param name="clientArea">Klientska oblast</param>
        public bool Show(ScrollableControl clientArea)
        {
            return true;
        }

        /// <summary>
        /// Co modul provede pred dispose.
        /// </summary>
        public bool DisposingInstance()
        {
            return true;
        }

        /// <summary>
        /// Volani metod modulu pres MethodInvoker.
        /// </summary>
        /// <param name="methodName">jmeno metody</param>
        /// <param name="parameters">parametry metody</param>
        /// <returns>navratova hodnota metody, pri chybe null</returns>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // Any exception from the named call is logged and null is returned, so callers cannot
            // tell a failure from a method that legitimately returns null.
            try
            {
                // A new invoker per call, so no state carries over between invocations.
                MethodInvoker invoker = new MethodInvoker();
                return invoker.InvokeMethod(methodName, parameters);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
                return null;
            }
        }
    }
}
