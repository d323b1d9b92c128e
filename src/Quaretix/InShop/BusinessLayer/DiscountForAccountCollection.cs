/*
 * A BasicCollection subtype whose four constructors forward unchanged to the base; it adds a typed
 * int indexer for DiscountForAccount items.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountForAccountCollection : BasicCollection
	{
		public DiscountForAccountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DiscountForAccountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountForAccountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DiscountForAccountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Casts what GetObject returns at the index, so an item of another type there throws
		/// InvalidCastException.
		/// </summary>
		public DiscountForAccount this[int index]
		{
			get { return (DiscountForAccount)GetObject(index); }
		}
	}
}
