using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule
{
    /// <summary>
    /// The module offers no methods to other modules; its work starts from its menu item.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }
}
