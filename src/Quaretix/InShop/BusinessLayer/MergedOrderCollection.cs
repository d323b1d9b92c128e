/*
 * An OrderCollection subtype with no members of its own, so it keeps the typed Order indexer, the
 * OrderStates filter and the processing-reason lookup; its four constructors pass straight to the
 * base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class MergedOrderCollection : OrderCollection
	{
		public MergedOrderCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public MergedOrderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public MergedOrderCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public MergedOrderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
