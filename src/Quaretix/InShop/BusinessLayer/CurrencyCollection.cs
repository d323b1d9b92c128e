/*
 * Typed list of Currency objects over BasicCollection, with a lookup of the currency flagged
 * IsRoot.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CurrencyCollection : BasicCollection
	{
		public CurrencyCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CurrencyCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CurrencyCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CurrencyCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Currency this[int index]
		{
			get { return (Currency)GetObject(index); }
		}

		/// <summary>
		/// The root currency (the one the rates are given to), or null.
		/// </summary>
		public Currency GetDefaultCurrency()
		{
			// If several currencies are flagged, the first in list order wins; the result is null
			// on an empty list or when none is flagged.
			for (int i = 0; i < Count; i++)
				if (this[i].IsRoot) return this[i];
			return null;
		}
	}
}
