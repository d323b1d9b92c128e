/*
 * Static fields share one set of layout module objects across the whole module.
 */
namespace Quaretix.InShop.Designer.Modules.LayoutModule.Templates
{
    class InstanceInfo
    {
        public static LayoutModule.ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        /// <summary>
        /// ModuleInstance must be set first; a module named Layout gives Modules.Layout.
        /// </summary>
        public static string GetSQLConfigModuleSectionName()
        {
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
