using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.LayoutModule
{
	/// <summary>
	/// Collection that can narrow its query by the Priority and Using constraints and order rows
	/// by the Ordering constraint; int.MinValue removes a condition.
	/// </summary>
	public class PriorityFilteredCollection : BasicCollection
	{
		public PriorityFilteredCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		public PriorityFilteredCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public PriorityFilteredCollection(BasicCollection ParentCollection)
			: base(ParentCollection)
		{
		}

		bool _OrderByPriority = false;
		public bool OrderByPriority
		{
			get { return _OrderByPriority; }
			set
			{
				if (value)
				{
					DynamicSql.Ordering.Clear();
					DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("Ordering")));
				}
				else
				{
					// The ordering set can only be cleared as a whole.
					for (int i = 0; i < DynamicSql.Ordering.Count; i++)
					{
						if (DynamicSql.Ordering[i].Constraint.Name.ToLower() == "ordering")
						{
							DynamicSql.Ordering.Clear();
							break;
						}
					}
				}
				_OrderByPriority = value;
			}
		}

		int _Priority = int.MinValue;
		public int Priority
		{
			get { return _Priority; }
			set
			{
				if (_Priority != value) setFilter("Priority", value);
				_Priority = value;
			}
		}

		int _Using = int.MinValue;
		public int Using
		{
			get { return _Using; }
			set
			{
				if (_Using != value) setFilter("Using", value);
				_Using = value;
			}
		}

		/// <summary>
		/// Sets the equality condition on the constraint in both the query and the view filter,
		/// or removes it for int.MinValue.
		/// </summary>
		private void setFilter(string constraint, int value)
		{
			foreach (FilterBindOperator root in new FilterBindOperator[] { DynamicSql.FilterRoot, ViewFilter.FilterRoot })
			{
				WhereFilterValue filterValue = root.IsAppliedConstr(constraint, EnumCompareOperator.ISEQUAL);
				if (value != int.MinValue)
				{
					if (filterValue == null)
						filterValue = root.AddFilterValue(_BusinessCore.Config.GetConstraint(constraint));
					filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
					filterValue.Value = value;
				}
				else if (filterValue != null)
					root.RemoveFilterValue(filterValue);
			}
		}
	}
}
