/*
 * Collection of sold-with products typed as a SelectedProductCollection, so it inherits the
 * SelectedProduct indexer and the cached per-key sub queries. Each constructor only passes its
 * arguments on to the matching base constructor.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class SelledWithProductCollection : SelectedProductCollection
	{
		public SelledWithProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SelledWithProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SelledWithProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public SelledWithProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
