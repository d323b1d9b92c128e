using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    /// <summary>
    /// Methods of the Money Sx connector module called by name through MoneySxConnectorModule.InvokeMethod.
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
    }
}
