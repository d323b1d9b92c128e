/*
 * User discount kinds; DEALER is zero, so an unset value reads as DEALER.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public enum EnumUserDiscountType
	{
		DEALER = 0,
		PERSONALDISCOUNT = 1,
		INGROUP = 2
	}
}
