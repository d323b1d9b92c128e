/*
 * Holds PropertyGroup objects: the four constructors forward to the base, and the indexer casts
 * the item at a position to PropertyGroup, so an item of another type there would throw
 * InvalidCastException.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PropertyGroupCollection : BasicCollection
	{
		public PropertyGroupCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PropertyGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PropertyGroupCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PropertyGroupCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public PropertyGroup this[int index]
		{
			get { return (PropertyGroup)GetObject(index); }
		}
	}
}
