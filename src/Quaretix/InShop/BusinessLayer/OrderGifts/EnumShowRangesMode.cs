/*
 * Display mode for ranges in the order gifts area: disabled, one or all.
 */
namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
	public enum EnumShowRangesMode : int
	{
		DISABLED = 0,
		ONE = 1,
		ALL = 2
	}
}
