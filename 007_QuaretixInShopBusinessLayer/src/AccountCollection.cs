using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountCollection : BasicCollection
	{
		public AccountCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public AccountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public AccountCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public AccountCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Account this[int index]
		{
			get { return (Account)GetObject(index); }
		}
	}
}
