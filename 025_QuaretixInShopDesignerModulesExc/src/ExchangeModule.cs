using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Data import and export of the codebooks (CSV/XML wizards); other modules call it by its
    /// ID or by the name "Exchange".
    /// </summary>
    public class ExchangeModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            get { return new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"); }
        }

        public string ModuleName
        {
            get { return "Exchange"; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Static; }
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
            Quaretix.InShop.DataExchange.ExchangeClientControl.InstanceInfo.Infrastructure = infrastructure;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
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

    /// <summary>
    /// The import/export wizards (ExportData, ImportCSVData, ImportXmlData) are reached through
    /// this invoker once their wizard host is in place.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }

    class InstanceInfo
    {
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        public static string GetSQLConfigModuleSectionName()
        {
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
