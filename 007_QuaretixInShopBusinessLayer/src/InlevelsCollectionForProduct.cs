using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class InlevelsCollectionForProduct : InlevelsCollection
	{
		public InlevelsCollectionForProduct(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public InlevelsCollectionForProduct(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
