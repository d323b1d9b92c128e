/*
 * Registers the connector as a designer module and manages the lifetime of its single
 * ModuleControl. All state lives in static InstanceInfo fields, so InitInfrastructure must run
 * before any other member. CreatingInstance lazily creates the control, and Show docks it and
 * loads its settings. DisposingInstance saves the settings, disposes the control and clears the
 * reference so the next CreatingInstance builds a fresh one. Named method calls from other modules
 * go through InvokeMethod, which logs any exception and returns null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Timers;
using System.Text;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.DataExchange.DataConnectors;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
	/// <summary>
	/// The module is stateless itself and works entirely through the shared InstanceInfo fields.
	/// </summary>
	public class MoneySxConnectorModule: IDesignerModule
	{
        #region IDesignerModule Members

        /// <summary>
        /// Unikatni identifikator modulu.
        /// </summary>
        public Guid ModuleUniqueID
        {
            // A new Guid is built on each call, but it always has the same value.
            get { return new Guid("ffd14d48-13b9-4c4c-bb5e-275df327cb3a"); }
        }

        /// <summary>
        /// Vraci jmeno modulu.
        /// </summary>
        public string ModuleName
        {
            // The type name also serves as the prefix of the tooltip's language key in
            // CreateTreeItems.
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Typ instance.
        /// </summary>
        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Singleton; }
        }

        /// <summary>
        /// Typ layout rozvrzeni.
        /// </summary>
        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Default; }
        }

        /// <summary>
        /// Instance WinForms controlu
        /// </summary>
        public UserControl ClientInstance
        {
            // This is null before CreatingInstance and after DisposingInstance.
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Inicializuje IDesignerModule implementaci.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker
            )
        {
            // CreateTreeItems and InvokeMethod read these fields, so they depend on this call
            // having run first.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            // The key is built from the type name and resolves to
            // "MoneySxConnectorModule.AgendTreeItem1.ToolTip".
            string dataConnectorDescription = InstanceInfo.Infrastructure.LanguageManager.GetString(this.ModuleName + ".AgendTreeItem1.ToolTip");

            // The item ID comes from the module instance stored by InitInfrastructure.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 100522, 100501
                , 10, InstanceInfo.Infrastructure.LanguageManager.GetString(4679), dataConnectorDescription
                , Properties.Resources.money_16));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        /// <summary>
        /// Tvorba instance modulu.
        /// </summary>
        /// <returns>Uspech vytvoreni instance modulu.</returns>
        public bool CreatingInstance()
        {
            // Repeated calls reuse the existing control, so the call always reports success.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();

            return true;
        }

        /// <summary>
        /// Zobrazuje instanci modulu.
        /// </summary>
        /// <param name="clientArea">Klientska plocha.</param>
        /// <returns>Povedlo se.</returns>
        public bool Show(ScrollableControl clientArea)
        {
            // Show assumes CreatingInstance has already run; without it, Instance is null here.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.BackColor = Color.FromName("Control");

            InstanceInfo.Instance.LoadSettings();

            return true;
        }

        /// <summary>
        /// Uvolneni instance modulu.
        /// </summary>
        /// <returns>Uspech uvolneni instance modulu.</returns>
		public bool DisposingInstance()
        {
            // Settings are saved before disposal, while the control's state still exists.
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
            }

            InstanceInfo.Instance = null;

            return true;
        }

        public Object InvokeMethod(String methodName, params Object[] parameters)
        {
            try
            {
                // interni metoda modulu
                MethodInvoker invoker = new MethodInvoker();
                // Any exception is logged and null is returned. Callers therefore cannot tell a
                // failure apart from a method that returns null.
                return invoker.InvokeMethod(methodName, parameters);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }

            return null;
        }

        #endregion
    }
}
