/*
 * Collection type for component discounts, derived from DiscountCollection rather than
 * BasicCollection; its four constructors only pass their arguments to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The collection adds no members, so all discount handling comes from DiscountCollection.
	/// </summary>
	public class ComponentDiscountCollection : DiscountCollection
	{
		public ComponentDiscountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentDiscountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
