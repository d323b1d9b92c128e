using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class DiscountCollection : BasicCollection
	{
		public DiscountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public DiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public DiscountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public DiscountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Discount this[int index]
		{
			get { return (Discount)GetObject(index); }
		}
	}
}
