/*
 * A typed collection of WishedProduct objects: each constructor forwards to BasicCollection
 * unchanged, and the indexer casts the object at an index to WishedProduct.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class WishedProductCollection : BasicCollection
	{
		public WishedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public WishedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public WishedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public WishedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public WishedProduct this[int index]
		{
			// An object of another type at that index makes the cast throw InvalidCastException.
			get { return (WishedProduct)GetObject(index); }
		}
	}
}
