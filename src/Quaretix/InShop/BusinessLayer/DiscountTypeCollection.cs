/*
 * Typed collection of DiscountType objects; each constructor passes its arguments to
 * BasicCollection unchanged.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountTypeCollection : BasicCollection
	{
		public DiscountTypeCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DiscountTypeCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountTypeCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DiscountTypeCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Casts what GetObject returns, so an element that is not a DiscountType throws
		/// InvalidCastException.
		/// </summary>
		public DiscountType this[int index]
		{
			get { return (DiscountType)GetObject(index); }
		}
	}
}
