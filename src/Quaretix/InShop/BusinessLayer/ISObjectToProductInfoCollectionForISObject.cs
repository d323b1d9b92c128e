/*
 * Narrows ISObjectToProductInfoCollection to the two constructors that take an owning object or a
 * parent collection, forwarding both unchanged.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToProductInfoCollectionForISObject : ISObjectToProductInfoCollection
	{
		public ISObjectToProductInfoCollectionForISObject(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ISObjectToProductInfoCollectionForISObject(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
