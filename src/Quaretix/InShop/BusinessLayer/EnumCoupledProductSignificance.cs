namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Significance of a coupled product (CoupledProduct.intSignificance); the codes are those of
	/// EnumProductBindType.
	/// </summary>
	public enum EnumCoupledProductSignificance : short
	{
		Banded = 1,
		Recommended = 3,
		SpecRecommended = 4,
		Alternative = 5,
		AlternateProduct = 5,
		Grouped = 6,
		Autogrouped = 7,
		Other = 19
	}
}
