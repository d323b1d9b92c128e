/*
 * Collection of payment attribute rows of payment methods. It has the four BasicCollection
 * constructors and an indexer typed to PaymentMethodPaymentAttrs.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PaymentMethodPaymentAttrsCollection : BasicCollection
	{
		public PaymentMethodPaymentAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public PaymentMethodPaymentAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public PaymentMethodPaymentAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public PaymentMethodPaymentAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		/// <summary>
		/// Throws InvalidCastException if the object at that position is not a
		/// PaymentMethodPaymentAttrs.
		/// </summary>
		public PaymentMethodPaymentAttrs this[int index]
		{
			get { return (PaymentMethodPaymentAttrs)GetObject(index); }
		}
	}
}
