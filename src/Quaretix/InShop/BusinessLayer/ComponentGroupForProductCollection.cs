/*
 * Typed list of ComponentGroupForProduct objects; its four constructors only forward to
 * BasicCollection, and its indexer casts the base items.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentGroupForProductCollection : BasicCollection
	{
		public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentGroupForProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The cast throws InvalidCastException if the item at the index is not a
		/// ComponentGroupForProduct.
		/// </summary>
		public ComponentGroupForProduct this[int index]
		{
			get { return (ComponentGroupForProduct)GetObject(index); }
		}
	}
}
