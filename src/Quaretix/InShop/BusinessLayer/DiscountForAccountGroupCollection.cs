/*
 * A BasicCollection subtype with four forwarding constructors and one addition: a typed int
 * indexer returning DiscountForAccountGroup.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountForAccountGroupCollection : BasicCollection
	{
		public DiscountForAccountGroupCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DiscountForAccountGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountForAccountGroupCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DiscountForAccountGroupCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// GetObject's result is cast directly, so a different item type at that position fails
		/// with InvalidCastException.
		/// </summary>
		public DiscountForAccountGroup this[int index]
		{
			get { return (DiscountForAccountGroup)GetObject(index); }
		}
	}
}
