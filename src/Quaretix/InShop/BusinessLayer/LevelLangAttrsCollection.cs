/*
 * A BasicCollection of LevelLangAttrs objects with a typed indexer and a lookup by language; its
 * constructors pass straight to the base.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class LevelLangAttrsCollection : BasicCollection
	{
		public LevelLangAttrsCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public LevelLangAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public LevelLangAttrsCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public LevelLangAttrsCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public LevelLangAttrs this[int index]
		{
			// The explicit cast throws InvalidCastException if the stored object is not a
			// LevelLangAttrs.
			get { return (LevelLangAttrs)GetObject(index); }
		}

		/// <summary>
		/// Scans in index order and returns the first item whose IDLanguage matches, so with
		/// duplicates the earliest wins; null when none match or the collection is empty.
		/// </summary>
		public LevelLangAttrs FindValueByLanguage(int inIDLanguage)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IDLanguage == inIDLanguage) return this[i];
			}
			return null;
		}
	}
}
