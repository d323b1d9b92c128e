/*
 * Transfer log collection that offers only the owner-based and parent-collection constructors of
 * its base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetTransferRecordLogCollectionForTransfer : EetTransferRecordLogCollection
	{
		public EetTransferRecordLogCollectionForTransfer(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetTransferRecordLogCollectionForTransfer(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
