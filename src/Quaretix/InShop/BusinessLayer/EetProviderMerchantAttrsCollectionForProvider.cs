/*
 * Merchant attribute collection built only from a name and an owning object or from a parent
 * collection; it keeps the inherited lookup by name.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class EetProviderMerchantAttrsCollectionForProvider : EetProviderMerchantAttrsCollection
	{
		public EetProviderMerchantAttrsCollectionForProvider(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public EetProviderMerchantAttrsCollectionForProvider(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
