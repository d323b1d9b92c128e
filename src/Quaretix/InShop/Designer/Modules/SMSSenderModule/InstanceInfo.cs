using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.SMSSenderModule
{
    class InstanceInfo
    {
        public static ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// The order states were edited in the settings: the list is rebuilt with them.
        /// </summary>
        public void CustomOrderStatesChanged()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.rebuildOrderStates();
        }
    }
}
