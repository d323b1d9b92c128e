using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The Designer's own infrastructure and invoker; set when its module manager is created.
    /// </summary>
    public static class InstanceInfo
    {
        public static DesignerInfrastructure Infrastructure;
        public static InterModuleMethodInvoker Invoker;
    }
}
