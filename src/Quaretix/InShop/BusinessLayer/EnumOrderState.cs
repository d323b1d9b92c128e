/*
 * Order lifecycle states numbered 1 to 13. No member has the value zero, so
 * default(EnumOrderState) is not a named state and stored zeros need separate handling.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>U objednavek pak jeden ze stavu objednavky</summary>
	public enum EnumOrderState
	{
		ISSUED = 1,
		ACCEPTED = 2,
		UNEXECUTABLE = 3,
		CANCELLED = 4,
		PROCESSING = 5,
		PARTIALLY_EXECUTED = 6,
		SHIPPED = 7,
		FINISHED = 8,
		REACTION = 9,
		SUCCESSFULLY_DELIVERED = 10,
		UNDELIVERED = 11,
		RETURNED_TRIALPERIOD = 12,
		RETURNED_COMPLAINT = 13
	}
}
