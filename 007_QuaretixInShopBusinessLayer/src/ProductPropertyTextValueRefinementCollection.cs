using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ProductPropertyTextValueRefinementCollection : BasicCollection
	{
		public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public ProductPropertyTextValueRefinementCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public ProductPropertyTextValueRefinementCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public ProductPropertyTextValueRefinement this[int index]
		{
			get { return (ProductPropertyTextValueRefinement)GetObject(index); }
		}
	}
}
