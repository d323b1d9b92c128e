/*
 * Narrows ISObjectInfoCollection to the two constructors that take an owning object or a parent
 * collection, and forwards both unchanged.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectInfoCollectionForISObject : ISObjectInfoCollection
	{
		public ISObjectInfoCollectionForISObject(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ISObjectInfoCollectionForISObject(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
