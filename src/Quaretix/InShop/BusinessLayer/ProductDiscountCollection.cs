/*
 * A DiscountCollection subtype whose constructors forward to the base; its one added lookup asks
 * the base's GetApplicableDiscount for the ACTION discount type.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ProductDiscountCollection : DiscountCollection
	{
		public ProductDiscountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductDiscountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProductDiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The action discount of the product valid today, or null.
		/// </summary>
		public Discount FindActionProductDiscount()
		{
			// Only the type is passed; when several discounts match, GetApplicableDiscount decides
			// which one is returned.
			return GetApplicableDiscount(EnumDiscountType.ACTION);
		}
	}
}
