/*
 * Priced item that exposes its product discounts and its currently selected components.
 */
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    public interface IItemForPriceCalc : ISubItemForPriceCalc
    {
        ProductDiscountCollection ProductDiscounts { get; }
        IComponentCollection GetSelectedComponents();
    }
}
