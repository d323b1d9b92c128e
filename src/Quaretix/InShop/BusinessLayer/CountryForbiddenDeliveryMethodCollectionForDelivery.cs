/*
 * Subclass that adds only two pass-through constructors, giving this collection a type of its own.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CountryForbiddenDeliveryMethodCollectionForDelivery : CountryForbiddenDeliveryMethodCollection
	{
		public CountryForbiddenDeliveryMethodCollectionForDelivery(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CountryForbiddenDeliveryMethodCollectionForDelivery(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
