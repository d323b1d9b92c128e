namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    /// <summary>
    /// Keys of the module's texts in the language tables ("UniversalXML." and the name).
    /// </summary>
    internal static class StringId
    {
        public const string Products = "UniversalXML.Products";
        public const string ICCustomer = "UniversalXML.ICCustomer";
        public const string ICOrder = "UniversalXML.ICOrder";
        public const string ECCustomer = "UniversalXML.ECCustomer";
        public const string ECOrder = "UniversalXML.ECOrder";
        public const string EditWizardTitle = "UniversalXML.EditWizardTitle";
    }
}
