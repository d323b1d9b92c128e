/*
 * A BasicCollection subtype whose single constructor passes the business core and the collection
 * name on to its base.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class SchemaUsageCollection : BasicCollection
	{
		public SchemaUsageCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
		{			
		}

	}
}
