/*
 * Collection of OrderInInvoice items on BasicCollection. The four constructors forward to the
 * base, and the indexer casts each item from GetObject to OrderInInvoice, so an item of another
 * type throws InvalidCastException.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	public class OrderInInvoiceCollection : BasicCollection
	{
		public OrderInInvoiceCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderInInvoiceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderInInvoiceCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderInInvoiceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public OrderInInvoice this[int index]
		{
			get { return (OrderInInvoice)GetObject(index); }
		}
	}
}
