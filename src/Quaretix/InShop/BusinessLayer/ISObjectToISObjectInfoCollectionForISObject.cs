/*
 * Narrows ISObjectToISObjectInfoCollection to the two constructors that take an owning object or a
 * parent collection, forwarding both unchanged.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectToISObjectInfoCollectionForISObject : ISObjectToISObjectInfoCollection
	{
		public ISObjectToISObjectInfoCollectionForISObject(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ISObjectToISObjectInfoCollectionForISObject(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
