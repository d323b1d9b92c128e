using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	public class ProcessingReasonKindCollection : BasicCollection
	{
		public ProcessingReasonKindCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProcessingReasonKindCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProcessingReasonKindCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProcessingReasonKindCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
