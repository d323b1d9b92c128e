/*
 * Collection of merchant attribute rows for payment methods, indexed by position or by name, with
 * the four BasicCollection constructors.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PaymentMethodMerchantAttrsCollection : BasicCollection
	{
		public PaymentMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PaymentMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PaymentMethodMerchantAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PaymentMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public PaymentMethodMerchantAttrs this[int index]
		{
			get { return (PaymentMethodMerchantAttrs)GetObject(index); }
		}

		public PaymentMethodMerchantAttrs this[string key]
		{
			get
			{
				// Linear scan comparing lower-cased names, so "ShopID" matches "shopid". The first
				// match wins, later duplicates are never returned, and a missing name gives null.
				// A null key throws NullReferenceException at key.ToLower().
				for (int i = 0; i < Count; i++)
					if (this[i].Name.ToLower() == key.ToLower())
						return this[i];
				return null;
			}
		}
	}
}
