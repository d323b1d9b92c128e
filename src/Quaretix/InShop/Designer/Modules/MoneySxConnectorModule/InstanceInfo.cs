/*
 * Static holders shared across the module; the forms read Infrastructure for language strings,
 * help and logging.
 */
namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
