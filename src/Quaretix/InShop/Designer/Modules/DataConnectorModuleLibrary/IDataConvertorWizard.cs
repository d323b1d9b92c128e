using Quaretix.InShop.DataExchange.DataConnectors;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// A connector's conversion wizard, as its pages (Convert, Confirm) use it.
    /// </summary>
    public interface IDataConvertorWizard
    {
        DataConnectorConvertor ConnectorConvertor { get; }
        WizardMode? OpenWizard { get; set; }
    }
}
