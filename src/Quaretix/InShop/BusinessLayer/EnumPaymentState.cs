namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// <item>NOTISSUEDYET - Bude vydana.</item>
	/// <item>ISSUED - Vydana banou zakazniku k uhrazeni.</item>
	/// <item>CANCELLED - Stornovana</item>
	/// <item>REFUSED - Platba zamitnuta bankou.</item>
	/// <item>REQUEST_ACCEPTED - Zadost o online platbu prijata.</item>
	/// <item>ACCEPTED - Uhrazena</item>
	/// </summary>
	public enum EnumPaymentState
	{
		NOTISSUEDYET = 0,
		ISSUED = 1,
		CANCELLED = 2,
		REFUSED = 3,
		REQUEST_ACCEPTED = 4,
		ACCEPTED = 5,
		FINISHED = 6,
		// names the order uses: paid, online payment under way, not issued yet, refused
		PAYMENT_SUCCESS = ACCEPTED,
		CIRCULATING = REQUEST_ACCEPTED,
		UNKNOWN = NOTISSUEDYET,
		NOT_DONE = REFUSED
	}
}
