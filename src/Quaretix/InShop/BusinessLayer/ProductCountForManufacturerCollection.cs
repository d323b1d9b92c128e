/*
 * A BasicCollection subtype with no members of its own: the four constructors (by name, by name
 * with an owner, under a parent collection, or from an attribute list) forward to the base, and no
 * typed indexer is offered.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ProductCountForManufacturerCollection : BasicCollection
	{
		public ProductCountForManufacturerCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductCountForManufacturerCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductCountForManufacturerCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProductCountForManufacturerCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
