/*
 * Subclass of OrderedURLReferenceCollection that can only be built with an owning object or from a
 * parent collection. It adds nothing else.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderedURLReferenceCollectionForAccount : OrderedURLReferenceCollection
	{
		public OrderedURLReferenceCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderedURLReferenceCollectionForAccount(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
