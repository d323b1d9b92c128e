/*
 * Holds account groups loaded through the account-group module of the user accounts. It searches
 * them linearly through the typed indexer and returns the first match or null.
 * AccountGroupCollectionForAccount adds only the owner constructor.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountGroupCollection : BasicCollection
    {
    
        public AccountGroupCollection(BusinessCore inpBussinessCore, string inpName) :
            base(inpBussinessCore, inpName)
		{
		}
		public AccountGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) :
            base(inpBussinessCore, inpName, Owner){}
        public AccountGroupCollection(BasicCollection inParentCollection) :
			base(inParentCollection){}


		/// <summary>
		/// Ties the collection to the account-group module used to load its items.
		/// </summary>
		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
		}
		// Accessor pro prvky
		public AccountGroup this[int index] { get{return (AccountGroup) GetObject(index);}}
		/// <summary>
		/// najde skupinu podle zapona z nabizenych sluzeb
		/// </summary>
		public AccountGroup FindAccountGroupByDiscount(double Discount)
		{
			for (int i = 0; i < Count; i++)
			{
				// Only price-account groups count, so a group of another type with the same
				// discount is skipped.
				if(this[i].Type == (int)AccountGroup.EnumAccountGroupType.PRICEACCOUNT)
				{
					// Uses exact double equality, so 10.0 matches a stored 10.0 but not 9.9999.
					if(this[i].AccountGroupDiscount == Discount)
					{
						return this[i];
					}
				}
			}
			return null;
		}
		/// <summary>
		/// najde skupinu podle typu
		/// </summary>
		public AccountGroup FindAccountGroupByType(AccountGroup.EnumAccountGroupType enumAccountGroupType)
		{
			// Returns the first group of that type in index order, or null when none matches or
			// the collection is empty.
			for (int i = 0; i < Count; i++)
				if (this[i].Type == (int)enumAccountGroupType)
					return this[i];
			return null;
		}
    }
	public class AccountGroupCollectionForAccount : AccountGroupCollection
	{
		public AccountGroupCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) :
			 base(inpBussinessCore, inpName, Owner) { }
	}
}
