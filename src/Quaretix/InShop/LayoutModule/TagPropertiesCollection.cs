/*
 * Holds the properties of one tag and lets callers shape the query that fills it. Setting
 * OrderByPriority, Priority or Using changes the ordering and the where filters of DynamicSql.
 * Priority and Using also change ViewFilter. They are equality filters on the Hidden and Using
 * constraints. A value of int.MinValue removes a filter. FindByName searches the loaded items.
 */
using System;
using System.Data;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
	public class TagPropertiesCollection : BasicCollection
	{
		public TagPropertiesCollection(BusinessCore inpBussinessCore, string inpName)
			: base(inpBussinessCore, inpName)
		{
		}

		public TagPropertiesCollection(BusinessCore inpBussinessCore, string inpName, Tag Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public TagPropertiesCollection(BasicCollection ParentCollection)
			: base(ParentCollection)
		{
		}

		/// <summary>
		/// Casts the stored object, so every item in this collection must be a TagProperties.
		/// </summary>
		public new TagProperties this[int index]
		{
			get
			{
				return (TagProperties)this.GetObject(index);
			}
		}

		bool _OrderByPriority = false;
		public bool OrderByPriority
		{
			get
			{
				return _OrderByPriority;
			}
			set
			{
				// Turning ordering on drops every existing ordering and leaves one
				// ascending-by-config "Ordering" constraint entry.
				if (value == true)
				{
					DynamicSql.Ordering.Clear();
					DynamicSql.Ordering.Add(new Quaretix.InShop.BusinessLayer.DynSql.Ordering(_BusinessCore.Config.GetConstraint("Ordering")));
				}
				else
				{
					// Turning it off searches for an ordering whose constraint name is "ordering"
					// in any letter case. When one is found, the whole ordering list is cleared,
					// not only that entry.
					int orderingArrayIndex = -1;
					for (int i = 0; i < DynamicSql.Ordering.Count; i++)
					{
						if (DynamicSql.Ordering[i].Constraint.Name.ToLower() == "ordering")
						{
							orderingArrayIndex = i;
							break;
						}
					}

					if (orderingArrayIndex > -1)
						DynamicSql.Ordering.Clear();
				}
				_OrderByPriority = value;
			}
		}

		int _Priority = int.MinValue;
		public int Priority
		{
			get
			{
				return _Priority;
			}
			set
			{
				// Setting the current value again changes nothing.
				if (_Priority != value)
				{
					WhereFilterValue filterValue;
					// A real value reuses an existing ISEQUAL Hidden filter or adds one. The same
					// value is written to both DynamicSql and ViewFilter, so query and view stay
					// in step.
					if (value != int.MinValue)
					{
						if ((filterValue = DynamicSql.FilterRoot.IsAppliedConstr("Hidden",
							 EnumCompareOperator.ISEQUAL)) == null)
						{
							filterValue = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Hidden"));
						}
						filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
						filterValue.Value = value;

						if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("Hidden",
							 EnumCompareOperator.ISEQUAL)) == null)
						{
							filterValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Hidden"));
						}
						filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
						filterValue.Value = value;
					}
					else
					{

						// int.MinValue means no priority: the ISEQUAL Hidden filter is removed
						// from both filter roots where present.
						if ((filterValue = DynamicSql.FilterRoot.IsAppliedConstr("Hidden",
							 EnumCompareOperator.ISEQUAL)) != null)
							DynamicSql.FilterRoot.RemoveFilterValue(filterValue);
						if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("Hidden",
															EnumCompareOperator.ISEQUAL)) != null)
							ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
					}

					_Priority = value;
				}
			}
		}

		int _Using = int.MinValue;
		public int Using
		{
			get
			{
				return _Using;
			}
			set
			{
				if (_Using != value)
				{
					WhereFilterValue filterValue;
					// Mirrors Priority: a real value sets an ISEQUAL Using filter in both
					// DynamicSql and ViewFilter, reusing one if present.
					if (value != int.MinValue)
					{
						if ((filterValue = DynamicSql.FilterRoot.IsAppliedConstr("Using",
							 EnumCompareOperator.ISEQUAL)) == null)
						{
							filterValue = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Using"));
						}
						filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
						filterValue.Value = value;

						if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("Using",
							 EnumCompareOperator.ISEQUAL)) == null)
						{
							filterValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Using"));
						}
						filterValue.CompareOperator = EnumCompareOperator.ISEQUAL;
						filterValue.Value = value;
					}
					else
					{

						// int.MinValue removes the ISEQUAL Using filter from both filter roots.
						if ((filterValue = DynamicSql.FilterRoot.IsAppliedConstr("Using",
							 EnumCompareOperator.ISEQUAL)) != null)
							DynamicSql.FilterRoot.RemoveFilterValue(filterValue);
						if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("Using",
							 EnumCompareOperator.ISEQUAL)) != null)
							ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
					}

					_Using = value;
				}
			}
		}

		/// <summary>
		/// Compares names in lower case and returns the first match, e.g. "Title" finds a property
		/// named "TITLE". It returns null when none matches.
		/// </summary>
		public TagProperties FindByName(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				TagProperties prop = this[i];
				if (prop.Name.ToLower() == name.ToLower()) return prop;
			}
			return null;
		}
	}
}
