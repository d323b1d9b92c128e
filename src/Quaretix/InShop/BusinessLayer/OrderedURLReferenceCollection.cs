/*
 * Collection of ordered URL references. It has the four BasicCollection constructors: by core and
 * name, with an owner, from a parent collection, or from an attribute list. It adds no typed
 * indexer.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderedURLReferenceCollection : BasicCollection
	{
		public OrderedURLReferenceCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderedURLReferenceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderedURLReferenceCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderedURLReferenceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
