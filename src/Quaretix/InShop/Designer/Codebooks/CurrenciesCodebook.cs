/*
 * Supplies the currencies codebook: both its list and its new items come from BusinessCore, and
 * its caption defaults to "Currencies".
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class CurrenciesCodebook : SimpleCodebook
    {
        protected override BasicCollection GetCollection()
        {
            return Infrastructure.BusinessCore.GetCurrencies();
        }

        protected override BaseBusinessObject CreateItem()
        {
            return Infrastructure.BusinessCore.CreateCurrency();
        }

        protected override string DefaultCaption
        {
            get { return "Currencies"; }
        }
    }
}
