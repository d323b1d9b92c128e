/*
 * Supplies the countries codebook: both its list and its new items come from BusinessCore, and its
 * caption defaults to "Countries".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class CountriesCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetCountries();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateCountry();
        }

        protected override string DefaultCaption
        {
            get { return "Countries"; }
        }
    }
}
