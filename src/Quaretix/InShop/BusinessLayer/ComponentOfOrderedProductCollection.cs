/*
 * Typed list of ComponentOfOrderedProduct objects; its four constructors only forward to
 * BasicCollection, and its indexer casts the base items.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentOfOrderedProductCollection : BasicCollection
	{
		public ComponentOfOrderedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentOfOrderedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentOfOrderedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentOfOrderedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The cast throws InvalidCastException if the item at the index is not a
		/// ComponentOfOrderedProduct.
		/// </summary>
		public ComponentOfOrderedProduct this[int index]
		{
			get { return (ComponentOfOrderedProduct)GetObject(index); }
		}
	}
}
