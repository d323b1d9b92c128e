/*
 * Keeps only coupled products whose CoupledProductSignificance equals Grouped or Autogrouped.
 * After the base conditions, AddBasicConditions puts the same OR filter on the dynamic SQL filter
 * root and on the view filter root.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Coupled products grouped by hand or by auto-grouping.
	/// </summary>
	public class GroupedWithProductCollection : CoupledProductCollection
	{
		public GroupedWithProductCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public GroupedWithProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public GroupedWithProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public GroupedWithProductCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		protected override void AddBasicConditions()
		{
			// The base conditions are added first, and the significance filter is added next to
			// them on each root.
			base.AddBasicConditions();
			AddSignificanceFilter(_DynamicSql.FilterRoot);
			AddSignificanceFilter(ViewFilter.FilterRoot);
		}

		private void AddSignificanceFilter(FilterBindOperator root)
		{
			// The two ISEQUAL filters share one OR operator, so a row matching either significance
			// is kept; the enum values are cast to short for the comparison.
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
