/*
 * Typed list of ComponentOfProduct objects, such as a group's Components; its constructors only
 * forward to BasicCollection, and its indexer casts the base items.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentOfProductCollection : BasicCollection
	{
		public ComponentOfProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentOfProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentOfProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentOfProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The cast throws InvalidCastException for an item of another type.
		/// </summary>
		public ComponentOfProduct this[int index]
		{
			get { return (ComponentOfProduct)GetObject(index); }
		}
	}
}
