/*
 * Typed BasicCollection of AssignedProcessingReason objects that adds only pass-through
 * constructors and an integer indexer over the base's GetObject.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	public class AssignedProcessingReasonCollection : BasicCollection
	{
		public AssignedProcessingReasonCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public AssignedProcessingReasonCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public AssignedProcessingReasonCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public AssignedProcessingReasonCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public AssignedProcessingReason this[int index]
		{
			// A direct cast rather than as, so an object of another type fails with
			// InvalidCastException instead of returning null.
			get { return (AssignedProcessingReason)GetObject(index); }
		}
	}
}
