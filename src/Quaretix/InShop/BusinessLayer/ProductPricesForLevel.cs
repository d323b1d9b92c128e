using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Prices of the products of a level (ProductCollectionInLevel.GetEndPrices).
	/// </summary>
	public class ProductPricesForLevel : PriceCollection
	{
		public ProductPricesForLevel(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductPricesForLevel(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
