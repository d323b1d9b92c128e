namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Inner state of an order (Order.InnerOrderState). The codes are those of EnumOrderState
	/// whose follow-up states match; WAITING_FOR_PAYMENT has a code of its own.
	/// </summary>
	public enum EnumInnerOrderState : short
	{
		UNSOLVED = 1,
		SUCCESSFULLY_ACCEPTED = 2,
		UNEXECUTABLE = 3,
		CANCELLED = 4,
		PRINTED = 5,
		SHIPPED_PARTIALLY = 6,
		SHIPPED = 7,
		DELIVERY_NOT_DONE = 8,
		LOST = 9,
		DELIVERY_DONE = 10,
		UNDELIVERED = 11,
		RETURNED = 12,
		WAITING_FOR_PAYMENT = 14
	}
}
