/*
 * Typed list of CountryForbiddenDeliveryMethod rows; the constructors pass straight to
 * BasicCollection and the int indexer casts what GetObject returns.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class CountryForbiddenDeliveryMethodCollection : BasicCollection
	{
		public CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CountryForbiddenDeliveryMethodCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CountryForbiddenDeliveryMethodCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public CountryForbiddenDeliveryMethod this[int index]
		{
			get { return (CountryForbiddenDeliveryMethod)GetObject(index); }
		}

		/// <summary>
		/// Index of the country in the list, or -1.
		/// </summary>
		public int FindByCountryID(int IDCountry)
		{
			// Linear scan in list order that returns the first matching index, so a later
			// duplicate of the same country is never reported.
			for (int i = 0; i < Count; i++)
				if (this[i].IDCountry == IDCountry) return i;
			return -1;
		}
	}
}
