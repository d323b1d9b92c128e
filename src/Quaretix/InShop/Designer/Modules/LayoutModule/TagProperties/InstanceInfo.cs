/*
 * Holds static references to the layout module's shared objects; TagText reads Infrastructure in a
 * field initializer, so Infrastructure must be assigned before any TagText is created.
 */
using System;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
        public static Quaretix.InShop.LayoutModule.LayoutModule LayoutModule;

        public static String GetSQLConfigModuleSectionName()
        {
            // Builds the config section name from the module name, so a module named Layout gives
            // "Modules.Layout".
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }


}
