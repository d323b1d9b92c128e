namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Value of a key or number that is not loaded or not assigned (int.MinValue, as everywhere
	/// in the attributes).
	/// </summary>
	public enum CommonValues
	{
		NO_VALUE = int.MinValue
	}
}
