/*
 * Bookmark collection that offers only the owner-based and parent-collection constructors, passing
 * their arguments unchanged to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class BookmarkedProductCollectionForAccount : BookmarkedProductCollection
	{
		public BookmarkedProductCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public BookmarkedProductCollectionForAccount(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
