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
