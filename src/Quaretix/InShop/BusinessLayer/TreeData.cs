/*
 * Value type bundling a dynamic SQL ordering, filter root and selected fields with subquery
 * collections and a data list.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public struct TreeData
	{
		public Quaretix.InShop.BusinessLayer.DynSql.OrderingSet Ordering;
		public Quaretix.InShop.BusinessLayer.DynSql.FilterRoot FilterRoot;
		public Quaretix.InShop.BusinessLayer.DynSql.SelectedFields SelectedFields;
		public SubQueryCollection[] SubQueries;
		public DataList Data;
	}
}
