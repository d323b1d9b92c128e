/*
 * Restricts an account collection to the subaccounts of one parent account. The constructor adds
 * an equality filter on the parent account ID and an ordering by user name to the inherited
 * dynamic SQL, so later loads return only that account's children, sorted by user name.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kolekce podúčtů zadaného účtu, řazená podle uživatelského jména.
	/// </summary>
	public class SubAccountCollection : AccountCollection
	{
		internal SubAccountCollection(BusinessCore inpBussinessCore, string inpName, int IDParentAccount)
			: base(inpBussinessCore, inpName)
		{
			// The constraint key must exist in the configuration, or the indexer lookup fails
			// before any filter is added.
			WhereFilterValue inWhereFilterValue = DynamicSql.FilterRoot.AddFilterValue((ConstraintDef)_BusinessCore.Config.Constraints["PARENTACCOUNTID"]);
			inWhereFilterValue.Value = IDParentAccount;
			inWhereFilterValue.CompareOperator = EnumCompareOperator.ISEQUAL;

			Ordering inOrderingUserName = new Ordering((ConstraintDef)_BusinessCore.Config.Constraints["ACCOUNTUSERNAME"]);
			DynamicSql.Ordering.Add(inOrderingUserName);
		}
	}

}
