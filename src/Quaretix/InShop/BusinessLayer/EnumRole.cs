namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Declared out of numeric order; CUSTOMER is 1.
	/// </summary>
	public enum EnumRole
	{
		ADMINISTRATOR = 2,
		CUSTOMER = 1,
		MERCHANT = 3,
		PARTNER = 4,
		// other names callers use
		Customer = CUSTOMER,
		User = CUSTOMER,
		Administrator = ADMINISTRATOR,
		ManagerOverall = ADMINISTRATOR
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Area an error logged by BusinessCore.LogError belongs to (declaration order).
	/// </summary>
	public enum EntityType
	{
		ET_InShop
	}
}
