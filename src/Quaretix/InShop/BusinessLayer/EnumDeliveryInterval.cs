namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Udava jakym ciselnym parametrem jsou omezeny dopravci
	/// </summary>
	public enum EnumDeliveryInterval
	{
		/// <summary>podle kusu</summary>
		PIECES = 0,
		/// <summary>dle vahy bez vat</summary>
		WEIGHT = 1,
		/// <summary>dle ceny bez vat</summary>
		PRICE = 2,
		/// <summary>dle ceny s vat</summary>
		PRICEWITHVAT = 3,
	}
}
