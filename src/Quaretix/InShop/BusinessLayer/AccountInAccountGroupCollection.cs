/*
 * Typed list of AccountInAccountGroup links: ContainsGroup scans them for a group ID, and
 * UpdateItems empties and saves the collection, then re-adds groups through the account.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountInAccountGroupCollection : BasicCollection
	{
		public AccountInAccountGroupCollection(
			BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{ }

		public AccountInAccountGroupCollection(
			BasicCollection inParentCollection)
			: base(inParentCollection)
		{ }

		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
		}

		public AccountInAccountGroup this[int index]
		{
			get { return (AccountInAccountGroup)GetObject(index); }
		}

		public bool ContainsGroup(AccountGroup grp)
		{
			bool retval = false;
			for (int i = 0; i < Count; i++)
			{
				// Matches by IDAccountGroup, so a separately loaded copy of the same group counts.
				if (this[i].AccountGroup.IDAccountGroup == grp.IDAccountGroup)
				{
					retval = true;
					break;
				}
			}
			return retval;
		}

		public void UpdateItems(Account acc, System.Collections.ArrayList grpIDList)
		{
			ClearItems();
			SaveCollection();

			// Each entry must be a numeric string; int.Parse throws on anything else, after the
			// emptied collection has already been saved.
			foreach (string i in grpIDList)
				acc.AddAccountGroup(_BusinessCore.GetAccountGroup(int.Parse(i)));

		}
	}
}
