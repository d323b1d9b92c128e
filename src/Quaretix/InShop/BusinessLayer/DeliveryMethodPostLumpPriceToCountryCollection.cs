/*
 * A named BasicCollection type with the usual four constructors, each forwarding unchanged to the
 * base. It defines no indexer or lookup of its own.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DeliveryMethodPostLumpPriceToCountryCollection : BasicCollection
	{
		public DeliveryMethodPostLumpPriceToCountryCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DeliveryMethodPostLumpPriceToCountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DeliveryMethodPostLumpPriceToCountryCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DeliveryMethodPostLumpPriceToCountryCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
