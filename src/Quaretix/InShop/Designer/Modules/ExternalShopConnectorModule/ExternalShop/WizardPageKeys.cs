using System.Collections;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop
{
    /// <summary>
    /// Keys of the import wizard's pages, in their order.
    /// </summary>
    public enum WizardPageKeys
    {
        ChoiceExternalShop,
        Information,
        GetData,
        ViewRunning
    }

    /// <summary>
    /// The external shops the wizard can import from.
    /// </summary>
    public enum ExternalShopNames
    {
        None,
        EshopRychle
    }

    /// <summary>
    /// Gives a shop's own wizard pages by their WizardPageKeys name.
    /// </summary>
    public delegate Hashtable GetPages();

    /// <summary>
    /// Creates the connector objects of a shop.
    /// </summary>
    public delegate Accessories GetAccessories(DesignerInfrastructure infrastructure);
}
