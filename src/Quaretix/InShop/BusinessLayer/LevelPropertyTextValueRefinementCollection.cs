using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for LevelPropertyTextValueRefinementCollection.
	/// </summary>
	public class LevelPropertyTextValueRefinementCollection : BasicCollection
	{
		public LevelPropertyTextValueRefinementCollection()
		{
		}
	}
}
