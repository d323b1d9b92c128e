/*
 * Typed list of CategoriesInLevels items with no indexer or members of its own; each of its four
 * constructors only forwards its arguments to BasicCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The collection adds nothing beyond BasicCollection, so any item handling and loading come
	/// from the base.
	/// </summary>
	public class CategoriesInLevelsCollection : BasicCollection
	{
		public CategoriesInLevelsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public CategoriesInLevelsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public CategoriesInLevelsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public CategoriesInLevelsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }
	}
}
