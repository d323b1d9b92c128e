namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// INHERITED defers to the parent setting.
	/// </summary>
	public enum EnumRight
	{
		FUNCTIONENABLED = 1,
		FUNCTIONDISABLED = 2,
		FUNCTIONINHERITED = 3
	}
}

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kind of access to an object that a rights check is made for (declaration order).
	/// </summary>
	public enum EnumRightType
	{
		oread,
		oupdate
	}
}
