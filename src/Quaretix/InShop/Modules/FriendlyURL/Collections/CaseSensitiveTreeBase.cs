using System;

namespace Quaretix.InShop.Modules.FriendlyURL.Collections {
	/// <summary>
	/// Class which inherits from TreeBase for any data type which uses
	/// case sensitively comparable strings as key.
	/// </summary>
	class CaseSensitiveTreeBase: TreeBase<ValueType> {
		protected override void InitComparer() {
			// Keys compare case-sensitively, so "Shoes" and "shoes" are different keys.
			_Comparer=_ComparerCaseSensitive;
		}
	}
}
