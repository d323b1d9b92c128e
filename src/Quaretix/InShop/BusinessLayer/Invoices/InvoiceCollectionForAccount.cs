/*
 * Narrows InvoiceCollection to the two constructors that take an owning object or a parent
 * collection, and forwards both unchanged to the base.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	public class InvoiceCollectionForAccount : InvoiceCollection
	{
		public InvoiceCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public InvoiceCollectionForAccount(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
