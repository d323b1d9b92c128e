/*
 * Defines two BasicCollection subtypes for order conditions. The first is built from a name or,
 * through its protected constructor, with a Filter owner. The second can only be built with a
 * Filter owner.
 */
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.LayoutModule
{
	public class OrderConditionCollection : BasicCollection
	{
		public OrderConditionCollection(BusinessCore inpBussinessCore, string inpName)
			:base(inpBussinessCore, inpName)
		{
		}

		protected OrderConditionCollection(BusinessCore inpBussinessCore, string inpName, Filter Owner)
			:base(inpBussinessCore, inpName, Owner)
		{
		}

	}

	public class OrderConditionForFilterCollection : BasicCollection
	{
		public OrderConditionForFilterCollection(BusinessCore inpBussinessCore, string inpName, Filter Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
	}
}
