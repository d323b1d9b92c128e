namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Externi solitre jsou v hodnotach 1 - 99
	/// </summary>
	public enum EnumExternalService
	{
		GoogleCZ = 1,
		HeurekaCZ = 2,
		ZboziCZ = 3,
		SizeID = 99,
		Custom1 = 101,
		Custom2 = 102,
		Custom3 = 103,
		Custom4 = 104,
		Custom5 = 105
	}
}
