/*
 * Subclass of AssignedProcessingReasonCollection with no members of its own. It exposes only the
 * owner and parent-collection constructors, and both pass their arguments unchanged to the base
 * class.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	public class AssignedProcessingReasonCollectionForDataHolder : AssignedProcessingReasonCollection
	{
		public AssignedProcessingReasonCollectionForDataHolder(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public AssignedProcessingReasonCollectionForDataHolder(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
