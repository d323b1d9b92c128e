/*
 * A DiscountCollection subtype with only owner and parent constructors; it inherits the typed
 * indexer, type filter and discount lookups.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountCollectionForRightsHolder : DiscountCollection
	{
		public DiscountCollectionForRightsHolder(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountCollectionForRightsHolder(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
