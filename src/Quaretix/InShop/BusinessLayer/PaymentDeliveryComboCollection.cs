/*
 * Collection of payment and delivery combinations. It has the four BasicCollection constructors
 * and an indexer that casts items to PaymentDeliveryCombo.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PaymentDeliveryComboCollection : BasicCollection
	{
		public PaymentDeliveryComboCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PaymentDeliveryComboCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PaymentDeliveryComboCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PaymentDeliveryComboCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// The cast throws InvalidCastException if GetObject returns an object of another type.
		/// </summary>
		public PaymentDeliveryCombo this[int index]
		{
			get { return (PaymentDeliveryCombo)GetObject(index); }
		}
	}
}
