/*
 * Account subject types with codes 1, 2 and 4; accountFirstSubject aliases ENDCUSTOMER.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public enum EnumAccountType
	{
		ENDCUSTOMER = 1,
		COMPANY = 2,
		DEALER = 4,
		accountFirstSubject = ENDCUSTOMER
	}
}
