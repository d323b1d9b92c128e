/*
 * Subclass of OrderedURLReferenceCollection that offers only the owner and parent-collection
 * constructors and adds nothing else.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderedURLReferenceCollectionForOrder : OrderedURLReferenceCollection
	{
		public OrderedURLReferenceCollectionForOrder(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderedURLReferenceCollectionForOrder(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
