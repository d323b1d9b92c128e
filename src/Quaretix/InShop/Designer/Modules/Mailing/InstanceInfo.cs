/*
 * Holds static references shared across the Mailing module; ModuleControl reads Infrastructure and
 * ModuleInstance, so both must be set before it is constructed.
 */
namespace Quaretix.InShop.Designer.Modules.Mailing
{
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
