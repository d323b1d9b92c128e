using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ExternalCategoryForProductCollection : BasicCollection
	{
		public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ExternalCategoryForProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ExternalCategoryForProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ExternalCategoryForProduct this[int index]
		{
			get { return (ExternalCategoryForProduct)GetObject(index); }
		}
	}
}
