/*
 * Designer module that sets up the universal XML connector through a single tree item and one
 * ModuleControl. The control is kept in the static InstanceInfo, which InitInfrastructure fills
 * and the other members read. The control is created once, loads its settings on every Show, and
 * saves them before it is disposed. InvokeMethod logs any exception and returns null. Because
 * MethodInvoker adds nothing, only methods it inherits can be called by name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// <summary>
    /// Designer module setting up the universal XML connector: bindings of the import and export
    /// entities and the mapping of codebooks.
    /// </summary>
    public class UniversalXMLConnectorModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            // Each read builds a new Guid from the same literal, so every read gives an equal
            // value.
            get { return new Guid("{C8970826-9DB4-47EC-8320-2B0CA8B98511}"); }
        }

        public string ModuleName
        {
            get { return this.GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Singleton; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Default; }
        }

        public UserControl ClientInstance
        {
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Must run before CreateTreeItems, which reads Infrastructure and ModuleInstance.
        /// </summary>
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
            // The text keys are built from ModuleName, that is
            // "UniversalXMLConnectorModule.AgendTreeItem1.ToolTip" and ".Text". Renaming the class
            // therefore changes the keys looked up.
            string description = InstanceInfo.Infrastructure.LanguageManager.GetString(this.ModuleName + ".AgendTreeItem1.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 100523, 100501, 20,
                InstanceInfo.Infrastructure.LanguageManager.GetString(this.ModuleName + ".AgendTreeItem1.Text"), description, Properties.Resources.universal_xml_16));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // The control is created only once, so repeated calls reuse the existing one.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.BackColor = Color.FromName("Control");
            // Settings are reloaded each time the module is shown. The control must already exist,
            // so CreatingInstance has to run first.
            InstanceInfo.Instance.LoadSettings();
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // The settings are saved while the control still exists, before it is disposed.
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
            }
            // The reference is cleared in every case, so ClientInstance returns null until the
            // next CreatingInstance.
            InstanceInfo.Instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            try
            {
                // A new invoker is made on each call, so no state is kept between calls.
                MethodInvoker invoker = new MethodInvoker();
                return invoker.InvokeMethod(methodName, parameters);
            }
            catch (Exception ex)
            {
                // A failing call is logged, and the caller receives null, the same value a method
                // without a result gives.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            return null;
        }
    }

    /// <summary>
    /// Methods called by name from the Designer; the module answers none of its own.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }
}
