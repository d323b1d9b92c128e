/*
 * Component line of a product used in price calculation. It carries its component discounts and
 * prices, the product selected for the component, a settable count and a calculation log.
 * RecalculateCompPrice recomputes the price for a given cart amount.
 */
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    public interface ICompItemForPriceCalc : ISubItemForPriceCalc
    {
        ComponentDiscountCollection ComponentDiscounts { get; }
        ComponentOfProduct ComponentOfProduct { get; }
        IItemForPriceCalc SelectedProduct { get; set; }
        Quaretix.InShop.Modules.PriceModule.PricesForComponent ComponentPrices { get; }
        double Count { get; set; }
        CalcLog CalcLog {set;get;}
        void RecalculateCompPrice(double cartAmount);
    }
}
