/*
 * A LevelCollection subtype that adds no members; each of its three constructors passes its
 * arguments unchanged to the matching base constructor.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class LevelCollectionForExchange : LevelCollection
	{
		public LevelCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public LevelCollectionForExchange(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public LevelCollectionForExchange(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
