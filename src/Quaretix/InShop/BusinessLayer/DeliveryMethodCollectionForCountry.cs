/*
 * A DeliveryMethodCollection subtype with only an owner-based and a parent-collection constructor;
 * all item access comes from its base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DeliveryMethodCollectionForCountry : DeliveryMethodCollection
	{
		public DeliveryMethodCollectionForCountry(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DeliveryMethodCollectionForCountry(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
