/*
 * Codebook of manufacturers for SimpleCodebook. It lists the business core's manufacturers,
 * obtains new ones from the core's CreateManufacturer factory, and defaults its caption to
 * "Manufacturers".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class ManufacturersCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetManufacturers();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateManufacturer();
        }

        protected override string DefaultCaption
        {
            get { return "Manufacturers"; }
        }
    }
}
