using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.DesignerHelp
{
    /// <summary>
    /// Opens a topic of the Designer's help (called by GUID with "ShowHelp" from the codebooks' info
    /// panels); it has no tree item or panel of its own.
    /// </summary>
    public class HelpModule : IDesignerModule
    {
        internal static DesignerInfrastructure Infrastructure;

        public Guid ModuleUniqueID { get { return new Guid("{88f9b369-720f-4483-ab45-06c92c4941aa}"); } }
        public string ModuleName { get { return "Help"; } }
        public DesignerModuleInstanceType InstanceType { get { return DesignerModuleInstanceType.Static; } }
        public DesignerModuleLayoutType LayoutType { get { return DesignerModuleLayoutType.Default; } }
        public UserControl ClientInstance { get { return null; } }
        public bool CanDispose { get { return true; } }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            Infrastructure = infrastructure;
        }

        public void CreateMenuItems(MenuItems menuItems) { }
        public void CreateTreeItems(TreeItems treeItems) { }
        public void CreateToolBars(ToolBars toolBars) { }
        public bool CreatingInstance() { return true; }
        public bool Show(ScrollableControl clientArea) { return true; }
        public bool DisposingInstance() { return true; }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// The topic (e.g. "manual\cleneni.html") in the help the infrastructure's help provider
        /// names, as the controls' F1 help opens it.
        /// </summary>
        public void ShowHelp(string topic)
        {
            System.Windows.Forms.Help.ShowHelp(null, HelpModule.Infrastructure.HelpProvider.HelpNamespace, HelpNavigator.Topic, topic);
        }
    }
}
