/*
 * Collection of merchant attributes for a delivery method, adding lookup by position and by name
 * on top of BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DeliveryMethodMerchantAttrsCollection : BasicCollection
	{
		public DeliveryMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DeliveryMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DeliveryMethodMerchantAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DeliveryMethodMerchantAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public DeliveryMethodMerchantAttrs this[int index]
		{
			get { return (DeliveryMethodMerchantAttrs)GetObject(index); }
		}

		public DeliveryMethodMerchantAttrs this[string key]
		{
			get
			{
				// Linear scan that compares names case-insensitively through ToLower. The first
				// match wins, so with names "Login" and "LOGIN" the earlier item is returned.
				// Returns null when nothing matches, and a null key throws.
				for (int i = 0; i < Count; i++)
					if (this[i].Name.ToLower() == key.ToLower())
						return this[i];
				return null;
			}
		}

		/// <summary>
		/// Same lookup as the string indexer, offered as a named method.
		/// </summary>
		public DeliveryMethodMerchantAttrs FindByName(string name)
		{
			return this[name];
		}
	}
}
