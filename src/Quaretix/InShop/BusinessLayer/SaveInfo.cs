using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A changed part of an object: the property path ("this" for the object itself) and its
	/// save state.
	/// </summary>
	public class SaveInfo
	{
		public string Property;
		public EnumSaveState SaveState;

		public SaveInfo(string Property, EnumSaveState SaveState)
		{
			this.Property = Property;
			this.SaveState = SaveState;
		}
	}

	/// <summary>
	/// The changed parts of an object found by GetTotalSaveState.
	/// </summary>
	public class SaveInfos : List<SaveInfo>
	{
	}
}
