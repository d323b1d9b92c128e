/*
 * Looks up a product by catalogue number through the shared ReadObjectByValues request.
 */
namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Requests on products.
    /// </summary>
    public class ProductModule : BaseModule
    {
        public ProductModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        /// <summary>
        /// The catalogue number is the only value passed to the named procedure; outData and the
        /// result come from ReadObjectByValues.
        /// </summary>
        public RESULT_STATE ReadProductByCatalogueNumber(string CatalogueNumber, ref BaseData outData, string ProcedureName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, CatalogueNumber);
        }
    }
}
