/*
 * Typed list of CurrenciesForLanguage entries. The constructors pass to BasicCollection, and two
 * FindByCurrency overloads search by currency key, one returning an index and one the entry.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CurrenciesForLanguageCollection : BasicCollection
	{
		public CurrenciesForLanguageCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CurrenciesForLanguageCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CurrenciesForLanguageCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CurrenciesForLanguageCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public CurrenciesForLanguage this[int index]
		{
			get { return (CurrenciesForLanguage)GetObject(index); }
		}

		/// <summary>
		/// Index of the currency in the list, or -1.
		/// </summary>
		public int FindByCurrency(Currency currency)
		{
			// The currency's IDCurrency is read on every pass, so a null currency throws
			// NullReferenceException unless the list is empty, in which case -1 is returned.
			for (int i = 0; i < Count; i++)
				if (this[i].IDCurrency == currency.IDCurrency) return i;
			return -1;
		}

		/// <summary>
		/// The entry of the currency with this ID, or null.
		/// </summary>
		public CurrenciesForLanguage FindByCurrency(int IDCurrency)
		{
			// Same first-match scan as above, keyed by the ID and returning the entry itself.
			for (int i = 0; i < Count; i++)
				if (this[i].IDCurrency == IDCurrency) return this[i];
			return null;
		}
	}
}
