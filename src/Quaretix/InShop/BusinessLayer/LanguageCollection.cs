/*
 * Collection of Language items on BasicCollection. The four constructors forward to the base, and
 * the indexer casts each item from GetObject to Language, so an item of another type throws
 * InvalidCastException.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class LanguageCollection : BasicCollection
	{
		public LanguageCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public LanguageCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public LanguageCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public LanguageCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Language this[int index]
		{
			get { return (Language)GetObject(index); }
		}
	}
}
