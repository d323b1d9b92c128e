/*
 * Collection type for ComponentOfProductInDiscount items with no indexer or members of its own;
 * each of its four constructors only forwards its arguments to BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Items are reached only through the BasicCollection members.
	/// </summary>
	public class ComponentOfProductInDiscountCollection : BasicCollection
	{
		public ComponentOfProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ComponentOfProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ComponentOfProductInDiscountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ComponentOfProductInDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
