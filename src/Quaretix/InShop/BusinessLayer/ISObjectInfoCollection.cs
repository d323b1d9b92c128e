/*
 * A collection type on BasicCollection that adds no members of its own: each of its four
 * constructors passes its arguments unchanged to the matching base constructor, so all item
 * handling stays in the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectInfoCollection : BasicCollection
	{
		public ISObjectInfoCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ISObjectInfoCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ISObjectInfoCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ISObjectInfoCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
