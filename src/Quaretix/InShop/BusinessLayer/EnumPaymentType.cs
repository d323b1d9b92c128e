namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>Druh platby</summary>
	public enum EnumPaymentType
	{
		/// <summary>Předem</summary>
		INADVANCE = 1,
		/// <summary>Při doručení</summary>
		ONDELIVERY = 2,
		/// <summary>Splatkou</summary>
		HIREPURCHASE = 3
	}
}
