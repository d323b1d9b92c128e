/*
 * A BasicCollection subtype that adds no members: its four constructors forward unchanged to the
 * base, so reading, holding and saving the items is all done by BasicCollection, and no typed
 * indexer is offered.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ProductAssessmentCollection : BasicCollection
	{
		public ProductAssessmentCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductAssessmentCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductAssessmentCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProductAssessmentCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
