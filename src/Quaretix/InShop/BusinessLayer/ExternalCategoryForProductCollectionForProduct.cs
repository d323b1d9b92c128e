/*
 * Subclass of ExternalCategoryForProductCollection that adds no members. Its two constructors pass
 * either the core, name and owner, or a parent collection, unchanged to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ExternalCategoryForProductCollectionForProduct : ExternalCategoryForProductCollection
	{
		public ExternalCategoryForProductCollectionForProduct(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ExternalCategoryForProductCollectionForProduct(BasicCollection inParentCollection)
			: base(inParentCollection) { }
	}
}
