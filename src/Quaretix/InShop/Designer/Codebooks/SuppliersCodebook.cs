/*
 * Codebook of suppliers: it lists the suppliers read from the business core, creates a new
 * supplier for additions, and falls back to the caption "Suppliers".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class SuppliersCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetSuppliers();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateSupplier();
        }

        protected override string DefaultCaption
        {
            get { return "Suppliers"; }
        }
    }
}
