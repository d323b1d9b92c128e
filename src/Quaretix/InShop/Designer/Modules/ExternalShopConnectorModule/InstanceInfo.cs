using Quaretix.InShop.DataExchange.DataConnectors.ExternalShop;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule
{
    /// <summary>
    /// All state is static and shared by every module instance; the fields are null until
    /// InitInfrastructure assigns them.
    /// </summary>
    public class InstanceInfo
    {
        /// <summary>
        /// Hlavni widget modulu
        /// </summary>
        public static System.Windows.Forms.UserControl Instance;

        /// <summary>
        /// Instance invokeru
        /// </summary>
        public static InterModuleMethodInvoker Invoker;

        /// <summary>
        /// Instance vlastnosti designeru
        /// </summary>
        public static DesignerInfrastructure Infrastructure;

        /// <summary>
        /// Instance modulu
        /// </summary>
        public static IDesignerModule ModuleInstance;
        
        /// <summary>
        /// Funkce vraci jmeno konfiguracni sekce modulu
        /// </summary>
        /// <returns>nazev sekce</returns>
        public static string GetSQLConfigModuleSectionName()
        {
            // Needs ModuleInstance to be set; with module name "ExternalShopConnectorModule" the
            // result is "Modules.ExternalShopConnectorModule".
            return string.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
