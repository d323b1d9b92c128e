/*
 * A module with no interface of its own: it adds no tree items, menus, toolbars or client control,
 * and its lifecycle methods return true without doing anything. Its work is reached only through
 * InvokeMethod.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.GridEditor
{
    /// <summary>
    /// Edits the column layout of a codebook grid (called by GUID with "EditGridLayout"); it has no
    /// tree item or panel of its own.
    /// </summary>
    public class GridEditorModule : IDesignerModule
    {
        public Guid ModuleUniqueID
        {
            // A new Guid is built on each call, but always with the same value, so the host can
            // compare the results.
            get { return new Guid("{D40896FB-AA00-49a7-8EC1-ECAE60CABE7B}"); }
        }

        public string ModuleName { get { return "GridEditorModule"; } }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Static; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Default; }
        }

        public UserControl ClientInstance
        {
            get { return null; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Neither the infrastructure nor the invoker is stored by this class.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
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

        /// <summary>
        /// Returns true without creating anything, so Show has no control to place.
        /// </summary>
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
            // A new invoker is created for each call, so nothing carries over between calls;
            // methodName and parameters are passed on unchanged.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }
}
