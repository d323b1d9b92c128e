/*
 * Narrows EetProviderBasicAttrsCollection to two ways of building it: from a name and an owning
 * object, or from a parent collection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetProviderBasicAttrsCollectionForProvider : EetProviderBasicAttrsCollection
	{
		public EetProviderBasicAttrsCollectionForProvider(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetProviderBasicAttrsCollectionForProvider(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
