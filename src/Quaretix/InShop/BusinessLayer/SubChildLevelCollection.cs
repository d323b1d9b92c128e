using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The child levels of all levels under one parent, read at once; GetChildLevels picks those of
	/// one level.
	/// </summary>
	public class SubChildLevelCollection : LevelCollection
	{
		public SubChildLevelCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public SubChildLevelCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public SubChildLevelCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		/// <summary>
		/// The levels whose parent is the level, in the order of this collection.
		/// </summary>
		public LevelCollection GetChildLevels(Level level)
		{
			LevelCollection result = new LevelCollection(_BusinessCore, "ChildLevels", level);
			result.ManuallyFilled = true;
			for (int i = 0; i < Count; i++)
				if (this[i].IDParentLevel == level.IDLevel)
					result.Add(this[i]);
			return result;
		}
	}
}
