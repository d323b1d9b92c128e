/*
 * Adds lookups over an account's group links that return the first link or group matching a type
 * or a discount, or null.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountInAccountGroupCollectionForAccount : AccountInAccountGroupCollection
	{
		public AccountInAccountGroupCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{ }

		public AccountInAccountGroupCollectionForAccount(BasicCollection inParentCollection) 
			: base(inParentCollection)
		{ }

		public AccountInAccountGroup FindFirstAccountGroupByType(AccountGroup.EnumAccountGroupType type)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Type is stored as a short, so the enum is cast before comparing.
				if (this[i].AccountGroup.Type == (short)type)
					return this[i];
			}
			return null;
		}

		//Finds first AccountGroup which have Discount Equal to paramater, returns null if not found
		public AccountGroup FindAccountGroupByDiscount(double Discount)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].AccountGroup.Type == (int)AccountGroup.EnumAccountGroupType.PRICEACCOUNT)
				{
					// Exact double equality: a discount such as 0.1 computed by arithmetic may not
					// equal a stored 0.1.
					if (this[i].AccountGroup.AccountGroupDiscount == Discount)
					{
						return this[i].AccountGroup;
					}
				}
			}
			return null;
		}
	}
}
