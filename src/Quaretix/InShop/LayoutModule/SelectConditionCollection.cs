/*
 * Defines select condition collections. The base type is public only for unowned collections. A
 * collection tied to a parent SelectConditionNode comes from the derived type.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class SelectConditionCollection : BasicCollection
	{
		public SelectConditionCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		/// <summary>
		/// Protected, so only derived types can bind a collection to an owning SelectConditionNode.
		/// </summary>
		protected SelectConditionCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
	}

	/// <summary>
	/// Exposes the owner constructor publicly, making this the way to build a collection for a
	/// parent node.
	/// </summary>
	public class SelectConditionForParentCollection : SelectConditionCollection
	{
		public SelectConditionForParentCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}
	}
}
