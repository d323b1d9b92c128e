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
	}
}
