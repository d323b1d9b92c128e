/*
 * Declares an empty rights-holder collection type based on BasicCollection.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	public class RightsHolderCollection : BasicCollection
	{
		public RightsHolderCollection() { }
	}
}
