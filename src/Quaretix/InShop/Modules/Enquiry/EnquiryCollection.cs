/*
 * Holds a collection of Enquiry objects whose ValidEnquiry switch adds or removes an "IsValid
 * equals 1" constraint. The constraint is kept in step in two filter trees, ViewFilter and
 * DynamicSql. Both trees are changed on every set, then the flag is stored.
 */
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data.SqlClient;

namespace Quaretix.InShop.Modules.Enquiry
{
	public class EnquiryCollection : BasicCollection
	{
		protected EnquiryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }
		
		public EnquiryCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }
		
		public EnquiryCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }
		
		/// <summary>
		/// Hides the base indexer and casts the object from GetObject to Enquiry.
		/// </summary>
		public new Enquiry this[int index]
		{
			get
			{
				return (Enquiry)GetObject(index);
			}
		}
		
		private bool _Valid = false;
		public bool ValidEnquiry
		{
			get { return _Valid; }
			set
			{

				WhereFilterValue isAppliedFilter;
				
				if (value)
				{
					// An existing IsValid equality constraint is reused rather than added again,
					// so repeated sets of true leave one filter entry.
					isAppliedFilter = ((FilterBindOperator)this.ViewFilter.FilterRoot).IsAppliedConstr("IsValid", EnumCompareOperator.ISEQUAL);
					if (isAppliedFilter == null)
						isAppliedFilter = ((FilterBindOperator)this.ViewFilter.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("IsValid"));

					// Set even on a reused entry, so its operator and value always end as ISEQUAL
					// and 1.
					isAppliedFilter.CompareOperator = EnumCompareOperator.ISEQUAL;
					isAppliedFilter.Value = 1;

					isAppliedFilter = ((FilterBindOperator)this.DynamicSql.FilterRoot).IsAppliedConstr("IsValid", EnumCompareOperator.ISEQUAL);
					if (isAppliedFilter == null)
						isAppliedFilter = ((FilterBindOperator)this.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("IsValid"));
					isAppliedFilter.CompareOperator = EnumCompareOperator.ISEQUAL;
					isAppliedFilter.Value = 1;

				}
				else
				{
					// Clearing only removes an entry if one is found, so setting false twice does
					// nothing extra.
					isAppliedFilter = ((FilterBindOperator)this.ViewFilter.FilterRoot).IsAppliedConstr("IsValid", EnumCompareOperator.ISEQUAL);
					if (isAppliedFilter != null)
						((FilterBindOperator)this.ViewFilter.FilterRoot).RemoveFilterValue(isAppliedFilter);
	
					isAppliedFilter = ((FilterBindOperator)this.DynamicSql.FilterRoot).IsAppliedConstr("IsValid", EnumCompareOperator.ISEQUAL);
					if (isAppliedFilter != null)
						((FilterBindOperator)this.DynamicSql.FilterRoot).RemoveFilterValue(isAppliedFilter);
				}
				// The getter reports only this flag, not whether the filter trees still hold the
				// constraint.
				_Valid = value;
			}
		}
	}
}
