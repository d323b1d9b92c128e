namespace Quaretix.InShop.Designer.Modules.StatusBar
{
    /// <summary>
    /// Module-wide static state of the status bar module.
    /// </summary>
    class InstanceInfo
    {
        public static StatusBarControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
