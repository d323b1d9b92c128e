/*
 * Collection of language-specific attribute rows for an ISObjectInfo, with lookup by language ID.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ISObjectInfoLangAttrsCollection : BasicCollection
	{
		public ISObjectInfoLangAttrsCollection(BusinessCore core, string Name, ISObjectInfo owner) : base(core, Name, owner) { }
		public ISObjectInfoLangAttrsCollection(BasicCollection parentCollection) : base(parentCollection) { }

		/// <summary>
		/// Linear scan that returns the first row whose IDLanguage matches. It returns null when
		/// the collection is empty or nothing matches.
		/// </summary>
		internal ISObjectInfoLangAttrs FindValueByLanguage(int IDLanguage)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].IDLanguage == IDLanguage)
					return this[i];
			return null;
		}

		/// <summary>
		/// Hides the base indexer so callers get the typed row without casting. A stored object of
		/// another type fails the cast.
		/// </summary>
		public new ISObjectInfoLangAttrs this[int index]
		{
			get{return (ISObjectInfoLangAttrs)GetObject(index); }
		}
	}
}
