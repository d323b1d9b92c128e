namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Udava jaky se bude pouzit zpusob doruceni.
	/// </summary>
	public enum EnumDeliveryType
	{
		DELIVERYTOADDRESS = 1,
		PERSONALPICKUP = 2
	}
}
