using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderCollection : BasicCollection
	{
		public OrderCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Order this[int index]
		{
			get { return (Order)GetObject(index); }
		}
	}
}
