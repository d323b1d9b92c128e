/*
 * Invoice item collection on BasicCollection with only forwarding constructors and no typed
 * indexer, so callers read its items through the base members.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	public class InvoiceItemCollection : BasicCollection
	{
		public InvoiceItemCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public InvoiceItemCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public InvoiceItemCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public InvoiceItemCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
