/*
 * A named BasicCollection type whose four constructors forward their arguments unchanged to the
 * base. Unlike its sibling collections it adds no typed indexer, so items are reached only through
 * what BasicCollection itself offers.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DecidedProductPropertyLangAttrsCollection : BasicCollection
	{
		public DecidedProductPropertyLangAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DecidedProductPropertyLangAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DecidedProductPropertyLangAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DecidedProductPropertyLangAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
