using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Subclass of PaymentDeliveryComboCollection that offers only the owner and parent-collection
	/// constructors and adds no members.
	/// </summary>
	public class PaymentDeliveryComboCollectionForPayment : PaymentDeliveryComboCollection
	{
		public PaymentDeliveryComboCollectionForPayment(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PaymentDeliveryComboCollectionForPayment(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
