/*
 * Contract through which cart contents are queried: discount presence, maximum discount, weight
 * and prices with and without VAT, reverse charge and international VAT rules, product kinds and
 * signs, shipping, extra pays, the cart items and gift handling. Pricing and delivery code can ask
 * these questions without depending on a concrete cart type.
 */
using System.Collections.Generic;
namespace Quaretix.InShop.BusinessLayer
{
	public interface ICartContentAnalyzer
	{
		bool ContainsActionDiscount();
		bool ContainsPersonalPrice();
		bool ContainsAmountPrice();
		double GetMaxDiscount();
		double Weight { get;}
		double CartPrice { get;}
		double CartPriceWithVat { get;}
		bool IsReverseCharge { get;}
		bool IsInternationalSaleWithVATRequired();
		EnumProductKind[] GetProductKinds();
		bool ContainsGoodsWithSigns(string[] disabledSigns);
		bool ContainsElectronicGoods();
		bool ContainsProductKind(EnumProductKind kind);
		bool IsOnlinePaymentDisabled { get; }
		double getCartPriceInDefaultCurrency();
		bool ContainsFreeShippingForOrder();
		bool ContainsNonFreeShipping();
		List<Quaretix.InShop.Modules.PriceModule.ExtraPay> ExtraPay { get; }
		List<ICartItem> GetCartItems();
		bool ContainsGiftProduct(Product product);
		ICartItem GetGiftItem();
	}
}
