/*
 * Declares an empty BasicCollection subtype that has only a parameterless constructor.
 */
using Quaretix.InShop.BusinessLayer;



namespace Quaretix.InShop.LayoutModule
{
	public class ConfigParamCollection : BasicCollection
	{
		public ConfigParamCollection()
		{
		}
	}
}
