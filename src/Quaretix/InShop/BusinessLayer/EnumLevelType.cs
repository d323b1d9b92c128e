using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// <item>CATEGORY - Kategorie.</item>
	/// <item>CATEGORIZATION - Kategorizace.</item>
	/// <item>DEPARTMENT - Regal</item>
	/// <item>ROOT - Root</item>
	/// </summary>
	public enum EnumLevelType
	{
		CATEGORY = 1,
		CATEGORIZATION = 2,
		DEPARTMENT = 3,
		ROOT = 4
	}
}
