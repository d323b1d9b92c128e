/*
 * A codebook of price lists: it fetches its collection from the business core and creates new
 * price lists there, with "Price lists" as its default caption.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class PriceListsCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetPriceLists();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateNewPriceList();
        }

        protected override string DefaultCaption
        {
            get { return "Price lists"; }
        }
    }
}
