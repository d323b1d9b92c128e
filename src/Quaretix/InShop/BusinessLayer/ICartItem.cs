namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Prostredek pro dotaz z analyzatoru zbozi v kosiku
	/// </summary>
	public interface ICartItem
	{
		int IDCartItem { get; }
		Product Product { get; }
		double CustomerPrice { get; }
		double CustomerPriceWithVat { get; }
		double CustomerPriceForRequiredCountWithVat { get; }
		double PriceWithVatForRequiredAmount { get; }
		double AppliedDiscountsPercent { get; }
		double Count { get; }
		/// <summary>
		/// True when the item is in the cart as a gift.
		/// </summary>
		bool AsGift { get; }
	}
}
