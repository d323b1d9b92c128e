/*
 * Adds nothing to OrderCollection. Its four constructors pass unchanged to the base either a core
 * and name, a core with name and owner, a parent collection, or a core with an attribute list.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountOrderCollection : OrderCollection
	{
		public AccountOrderCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public AccountOrderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public AccountOrderCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public AccountOrderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
