namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Pozor neuvedeny je EnumDiscountType.AMMOUNT, protoze to jde v prislusnych veficinach do stejne kategorie jako actions
	/// </summary>
	public enum EnumDiscountsInCart
	{
		ACTION = 0,
		PERSONALPRICE = 1,
		AMOUNTPRICE = 2,
		MAXDISCOUNT = 3
	}
}
