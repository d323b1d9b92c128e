using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderCollection : BasicCollection
	{
		public OrderCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName) { }

		public OrderCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner) { }

		public OrderCollection(BasicCollection inParentCollection)
			: base(inParentCollection) { }

		public OrderCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
			: base(inpBussinessCore, objAttrsList) { }

		public Order this[int index]
		{
			get { return (Order)GetObject(index); }
		}

		private DynSql.FilterBindOperator _StatesViewOperator = null;
		private DynSql.FilterBindOperator _StatesSqlOperator = null;

		/// <summary>
		/// Orders whose OrderState is one of the indexes set to true (index = state number); the
		/// states are joined by OR and replace the states set before. Null or none set: no state condition.
		/// </summary>
		public bool[] OrderStates
		{
			set
			{
				if (_StatesViewOperator != null) ViewFilter.FilterRoot.RemoveFilterOperator(_StatesViewOperator);
				if (_StatesSqlOperator != null) DynamicSql.FilterRoot.RemoveFilterOperator(_StatesSqlOperator);
				_StatesViewOperator = null;
				_StatesSqlOperator = null;
				if (value == null || System.Array.IndexOf(value, true) < 0)
					return;

				BusinessConfig.ConstraintDef constraintDef = _BusinessCore.Config.GetConstraint("OrderState");
				if (constraintDef == null) throw new Quaretix.InShop.Misc.Exceptions.EConfigMissing("Constraint OrderState is not defined");
				_StatesViewOperator = ViewFilter.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.OR);
				_StatesSqlOperator = DynamicSql.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.OR);
				for (int i = 0; i < value.Length; i++)
				{
					if (!value[i])
						continue;
					DynSql.WhereFilterValue wfv = _StatesViewOperator.AddFilterValue(constraintDef);
					wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
					wfv.Value = i;
					wfv = _StatesSqlOperator.AddFilterValue(constraintDef);
					wfv.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
					wfv.Value = i;
				}
			}
		}

		private SubQueryPageCollection _ReasonsSubQuery = null;
		private SubQueryPageCollection _AuxReasonsSubQuery = null;

		/// <summary>
		/// Processing reasons of the main (or aux) personal data holder of the item at the index,
		/// read for the whole page at once; the holder's own reasons when none are read.
		/// </summary>
		public GDPR.AssignedProcessingReasonCollection GetAssignedProcessingReasons(int index, GDPR.PersonalDataHolder holder, bool aux)
		{
			SubQueryPageCollection subQuery = aux ? _AuxReasonsSubQuery : _ReasonsSubQuery;
			if (subQuery == null)
			{
				subQuery = new SubQueryPageCollection(this, typeof(GDPR.AssignedProcessingReasonCollectionForDataHolder), "IDPersonalDataHolder");
				subQuery.InPropertyIndex = aux ? "IDAuxPersonalDataHolder" : "IDPersonalDataHolder";
				if (aux) _AuxReasonsSubQuery = subQuery; else _ReasonsSubQuery = subQuery;
			}
			GDPR.AssignedProcessingReasonCollection reasons = subQuery.FindValuesByID(index) as GDPR.AssignedProcessingReasonCollection;
			return reasons ?? holder.ProcessingReasons;
		}
	}
}
