/*
 * Base for static designer modules that add no UI and only answer method calls made by name. Every
 * Create and lifecycle member does nothing or returns true, and ClientInstance is always null.
 * InvokeMethod passes each call to an invoker built by the subclass's CreateMethodInvoker.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// A static module with no tree item, menu, toolbar or panel of its own that only answers the
    /// calls other modules make to it, through its method invoker.
    /// </summary>
    public abstract class MethodsOnlyModule : IDesignerModule
    {
        /// <summary>
        /// Static, so all subclasses share one value, and each module's InitInfrastructure call
        /// overwrites it with the infrastructure given last.
        /// </summary>
        internal static DesignerInfrastructure Infrastructure;

        public abstract Guid ModuleUniqueID { get; }
        public abstract string ModuleName { get; }
        public DesignerModuleInstanceType InstanceType { get { return DesignerModuleInstanceType.Static; } }
        public virtual DesignerModuleLayoutType LayoutType { get { return DesignerModuleLayoutType.Default; } }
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

        protected abstract ModuleMethodInvoker CreateMethodInvoker();

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is made for every call, so nothing an invoker holds carries over to
            // the next call.
            return CreateMethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
