/*
 * Kinds of EET transfer: a test code, undefined zero, then order income, cancellation and change.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public enum EetTransferType
	{
		TEST = -1,
		UNDEFINED = 0,
		INCOMEFORORDER = 1,
		ORDERCANCEL = 2,
		CHANGE = 3
	}
}
