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
	}
}
