/*
 * Narrows OrderInInvoiceCollection to the two constructors that take an owning object or a parent
 * collection, and forwards both unchanged to the base.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	public class OrderInInvoiceCollectionForInvoice : OrderInInvoiceCollection
	{
		public OrderInInvoiceCollectionForInvoice(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderInInvoiceCollectionForInvoice(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
