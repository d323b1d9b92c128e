/*
 * Subclass with no members of its own; both constructors pass straight to the base, so it behaves
 * exactly like AccountInAccountGroupCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountInAccountGroupCollectionForAccountGroup : AccountInAccountGroupCollection
	{
		public AccountInAccountGroupCollectionForAccountGroup(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) 
			: base(inpBussinessCore, inpName, Owner)
		{ }

		public AccountInAccountGroupCollectionForAccountGroup(BasicCollection inParentCollection) 
			: base(inParentCollection)
		{ }
	}
}
