/*
 * Collection of Invoice items on BasicCollection. The four constructors forward to the base, and
 * the indexer casts each item from GetObject to Invoice, so an item of another type throws
 * InvalidCastException.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	public class InvoiceCollection : BasicCollection
	{
		public InvoiceCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public InvoiceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public InvoiceCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public InvoiceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Invoice this[int index]
		{
			get { return (Invoice)GetObject(index); }
		}
	}
}
