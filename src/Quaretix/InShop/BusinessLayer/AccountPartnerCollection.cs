/*
 * Typed BasicCollection subclass that adds only a parameterless constructor calling the base one.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class AccountPartnerCollection : BasicCollection
	{
		public AccountPartnerCollection()
			: base()
		{
		}
	}
}
