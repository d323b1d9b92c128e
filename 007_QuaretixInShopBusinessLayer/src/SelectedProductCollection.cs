using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class SelectedProductCollection : BasicCollection
	{
		public SelectedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SelectedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SelectedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public SelectedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public SelectedProduct this[int index]
		{
			get { return (SelectedProduct)GetObject(index); }
		}
	}
}
