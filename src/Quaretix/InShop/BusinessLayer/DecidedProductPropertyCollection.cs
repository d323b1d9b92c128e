/*
 * Typed BasicCollection for DecidedProductProperty items. Each of the four constructors passes its
 * arguments unchanged to the base. The int indexer casts what GetObject returns, so any other type
 * at that index throws InvalidCastException.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DecidedProductPropertyCollection : BasicCollection
	{
		public DecidedProductPropertyCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DecidedProductPropertyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DecidedProductPropertyCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DecidedProductPropertyCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public DecidedProductProperty this[int index]
		{
			get { return (DecidedProductProperty)GetObject(index); }
		}
	}
}
