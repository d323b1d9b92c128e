/*
 * Read-only view of an item for price calculation: its product and discounts, plus catalogue,
 * basic and customer prices, each with and without VAT, and customer prices for the required
 * count.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.PriceModule
{
	#region InterfaceSubItemForPriceCalc
		public interface ISubItemForPriceCalc
		{
			ProductDiscountCollection ProductDiscounts {get;}
			Product Product {get;}
			double CataloguePrice {get;}
			double CataloguePriceWithVat {get;}
			double BasicPrice {get;}
			double BasicPriceWithVat {get;}
			double CustomerPrice {get;}
			double CustomerPriceWithVat {get;}
			double CustomerPriceForRequiredCountWithVat {get;}
			double CustomerPriceForRequiredCount {get;}
		}
		#endregion

}
