/*
 * A PriceCollection with just two constructors, one for a named collection with an owner and one
 * under a parent collection, both forwarding their arguments to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PriceCollectionForPriceList : PriceCollection
	{
		public PriceCollectionForPriceList(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PriceCollectionForPriceList(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
