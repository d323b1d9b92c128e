using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CountryForbiddenDeliveryMethodCollection : BasicCollection
	{
		public CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CountryForbiddenDeliveryMethodCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
