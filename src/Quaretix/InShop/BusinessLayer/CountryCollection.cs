/*
 * Typed list of Country objects over BasicCollection. The constructors only pass their arguments
 * to the base, the int indexer casts what GetObject returns, and the string indexer searches by
 * TextCode.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CountryCollection : BasicCollection
	{
		public CountryCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CountryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CountryCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CountryCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Country this[int index]
		{
			get { return (Country)GetObject(index); }
		}

		/// <summary>
		/// The country of the code (TextCode, case ignored); null when none has it.
		/// </summary>
		public Country this[string code]
		{
			get
			{
				// The scan runs in list order, so with duplicate codes the first one wins.
				// string.Compare with ignoreCase true ignores case, so "cz" finds a country whose
				// TextCode is "CZ".
				for (int i = 0; i < Count; i++)
					if (string.Compare(this[i].TextCode, code, true) == 0)
						return this[i];
				return null;
			}
		}
	}
}
