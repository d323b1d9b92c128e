/*
 * Holds process-wide static references to the module's control, invoker, infrastructure and module
 * instance, and builds its configuration section name.
 */
using Quaretix.InShop.Designer.Modules.LayoutModule.Profile;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// Trida statických informací, které je potřeba globálně dostupných
    /// </summary>
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;

        public static string GetSQLConfigModuleSectionName()
        {
            // ModuleInstance must be set first; a module named Layout gives Modules.Layout.
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
