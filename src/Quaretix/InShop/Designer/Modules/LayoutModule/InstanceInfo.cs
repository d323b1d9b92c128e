namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    /// <summary>
    /// State of the web texts module (LayoutTextsModule) shared by its classes.
    /// </summary>
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }
}
