/*
 * Conditions for applying an order price adjustment; ALWAYS is the zero default.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public enum EnumPriceAdjustOrderCondition
	{
		ALWAYS = 0,
		ORDERDECREASE = 1,
		HIGHERORDERONLY = 2,
		SECONDORDERONLY = 3
	}
}
