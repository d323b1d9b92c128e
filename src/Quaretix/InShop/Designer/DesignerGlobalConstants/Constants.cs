namespace Quaretix.InShop.Designer.DesignerGlobalConstants
{
    public static class Constants
    {
        /// <summary>
        /// Group of a product's properties opened for editing from the products module.
        /// </summary>
        public enum EnumEditItemProperty
        {
            PtCommon,
            PtCategories,
            KeyWordsProperties,
            AttributesProperties,
            PricesProperties,
            RelationsProperties,
            LongShortDescriptionProperties,
            PicturesProperties
        }
    }
}
