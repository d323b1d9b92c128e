using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules
{
    public enum DesignerModuleInstanceType
    {
        Normal,
        SingleInstance,
        InMainPanel,
        ManyInstances,
        Singleton,
        Static,
        SingleTop,
        InstanceUniversal
    }

    public enum DesignerModuleLayoutType
    {
        Default,
        Normal,
        LayoutA,
        Status,
        MainTreeItem,
        SingleForm,
        WithToolBars
    }

    /// <summary>
    /// A Designer module. The host calls InitInfrastructure, then the Create*Items methods, and
    /// when one of its tree items is chosen CreatingInstance and Show.
    /// </summary>
    public interface IDesignerModule
    {
        Guid ModuleUniqueID { get; }
        string ModuleName { get; }
        DesignerModuleInstanceType InstanceType { get; }
        DesignerModuleLayoutType LayoutType { get; }
        UserControl ClientInstance { get; }
        bool CanDispose { get; }

        void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker);
        void CreateMenuItems(MenuItems menuItems);
        void CreateTreeItems(TreeItems treeItems);
        void CreateToolBars(ToolBars toolBars);
        bool CreatingInstance();
        bool Show(ScrollableControl clientArea);
        bool DisposingInstance();
        object InvokeMethod(string methodName, params object[] parameters);
    }

    /// <summary>
    /// A module that can be created without loading its data (EnsureData loads it later) and
    /// gives search keywords for its tree items.
    /// </summary>
    public interface IDesignerModuleEx2
    {
        string[] GetKeywords();
        bool CreatingInstance(bool dataNeeded);
        void EnsureData();
    }

    public class DesignerModuleEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A module found by the module manager, with the file it was loaded from.
    /// </summary>
    public class ModuleInfo
    {
        public IDesignerModule Module;
        public string ModuleFileName;
        public System.Reflection.Assembly AssemblyInstance;
        public string[] Keywords;

        public ModuleInfo(IDesignerModule module, string moduleFileName)
        {
            Module = module;
            ModuleFileName = moduleFileName;
        }
    }
}
