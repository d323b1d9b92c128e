/*
 * Collects the keys for the module's texts, each one its field name with "MoneySx." in front. The
 * fields are const, so each value is copied into every assembly built against it, and a changed
 * key reaches those assemblies only after they are rebuilt.
 */
namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    /// <summary>
    /// Keys of the texts of the mapping tables in the language tables ("MoneySx." and the name).
    /// </summary>
    internal static class StringId
    {
        public const string BasicParamsDescriptionLongX = "MoneySx.BasicParamsDescriptionLongX";
        public const string BasicParamsDescriptionLongX1 = "MoneySx.BasicParamsDescriptionLongX1";
        /// <summary>
        /// The short description comes in a Big and a Small form, and each form has its own key.
        /// </summary>
        public const string BasicParamsDescriptionShortXBig = "MoneySx.BasicParamsDescriptionShortXBig";
        public const string BasicParamsDescriptionShortXSmall = "MoneySx.BasicParamsDescriptionShortXSmall";
        public const string BasicParamsNameLong = "MoneySx.BasicParamsNameLong";
        public const string ClassificationColumnBarcode = "MoneySx.ClassificationColumnBarcode";
        public const string ClassificationColumnCatNum = "MoneySx.ClassificationColumnCatNum";
        public const string ClassificationColumnCode = "MoneySx.ClassificationColumnCode";
        public const string ClassificationColumnPLU = "MoneySx.ClassificationColumnPLU";
        public const string ProductAdditionalInfo = "MoneySx.ProductAdditionalInfo";
    }
}
