/*
 * Collection of ordered product base records. It has the four BasicCollection constructors: by
 * core and name, with an owning object, from a parent collection, or from an attribute list. It
 * adds no indexer of its own.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderedProductBaseCollection : BasicCollection
	{
		public OrderedProductBaseCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderedProductBaseCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderedProductBaseCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderedProductBaseCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
