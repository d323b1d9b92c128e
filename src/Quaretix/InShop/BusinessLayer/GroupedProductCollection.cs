/*
 * Narrows the coupled-product collection to rows whose significance is Grouped or Autogrouped.
 * After the base conditions, it adds an OR group of two equality filters to both the dynamic SQL
 * filter and the view filter.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Coupled products grouped by hand or by auto-grouping.
	/// </summary>
	public class GroupedProductCollection : CoupledProductCollection
	{
		public GroupedProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public GroupedProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public GroupedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public GroupedProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		protected override void AddBasicConditions()
		{
			base.AddBasicConditions();
			AddSignificanceFilter(_DynamicSql.FilterRoot);
			AddSignificanceFilter(ViewFilter.FilterRoot);
		}

		private void AddSignificanceFilter(FilterBindOperator root)
		{
			// Both values sit under one OR operator, so a row passes if it matches either one: a
			// Grouped row passes, and a row of any other significance does not. The column comes
			// from the config constraint CoupledProductSignificance.
			FilterBindOperator filterOper = root.AddFilterOperator(EnumBindOperator.OR);
			WhereFilterValue filter = filterOper.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			filter.CompareOperator = EnumCompareOperator.ISEQUAL;
			filter.Value = (short)EnumCoupledProductSignificance.Grouped;
			filter = filterOper.AddFilterValue(_BusinessCore.Config.GetConstraint("CoupledProductSignificance"));
			filter.CompareOperator = EnumCompareOperator.ISEQUAL;
			filter.Value = (short)EnumCoupledProductSignificance.Autogrouped;
		}
	}
}
