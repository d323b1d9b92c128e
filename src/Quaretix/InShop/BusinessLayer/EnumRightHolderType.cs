namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kind of a rights holder (RightsHolder.HolderType). The codes follow the ISObject types of
	/// the holders (account 1, account group 2, role 3); the anonymous holder comes after them.
	/// </summary>
	public enum EnumRightHolderType : short
	{
		ACCOUNT = 1,
		ACCESSGROUP = 2,
		RIGHT_HOLDER_ROLE = 3,
		RIGHT_HOLDER_ANONYM = 4
	}
}
