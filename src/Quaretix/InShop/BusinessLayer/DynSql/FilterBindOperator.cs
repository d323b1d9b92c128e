/*
 * Builds a tree of filter groups: each FilterBindOperator holds WhereFilterValue leaves and nested
 * groups, joined by its EnumOperator, and turns them into a parenthesised WHERE fragment, join
 * text and a SqlParameter list. CompareFilterOperator matches a group against a configured
 * BindOperator tree, and while matching it points the matched leaves and groups at the configured
 * constraints and operators. CreateParams then reads those constraints for parameter names. Groups
 * and leaves created through AddFilterValue and AddFilterOperator have their OnChangedAttrs
 * relayed by the parent, so a change at any depth is raised again on every ancestor up to the
 * root.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Collections;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
	#region Class Definition
	public class FilterBindOperator : BindOperator, IFilter
	{
//doplňuje Where klauzuli 
        private List<IFilter> _ChildItems = new List<IFilter>();

//odkaz na Where bind operátor
        private BindOperator _BindOperator;
        /// <summary>
        /// Defaults to AND. ToDynSql writes the enum member's name between children, so this value
        /// appears in the SQL as text such as " AND ".
        /// </summary>
        private EnumBindOperator _EnumOperator = EnumBindOperator.AND;
		/// <summary>
		/// Holds name/value pairs as DictionaryEntry items. FindParameter and RemoveParameter match
		/// keys case-insensitively, with or without a leading "@".
		/// </summary>
		public ArrayList Parametres = null;
		public List<string> WhereJoins = null;    //pro všechny listy se stejným nadřízeným
		public Dictionary<string, bool> WhereJoinsTable = null;    //pro všechny listy se stejným nadřízeným

        public List<IFilter> ChildItems
		{
 			get 
			{
				return _ChildItems;
			}
		}
        public BindOperator Bindoperator
		{
			get
			{
				return _BindOperator;
			}
			set
			{
				_BindOperator = value;
			}
		}
        /// <summary>
        /// The setter raises OnChangedAttrs on every assignment, even when the value is unchanged.
        /// </summary>
        public EnumBindOperator EnumOperator
		{
			get
			{
				return _EnumOperator;
			}
			set
			{
                _EnumOperator = value;
				if (OnChangedAttrs != null)
					OnChangedAttrs(new EventArgs());
			}
		}
        /// <summary>
        /// Stores the parent group that Parent and FindRoot read.
        /// </summary>
        internal FilterBindOperator(FilterBindOperator Parent)
        {
            _Parent = Parent;
        }
        /// <summary>
        /// Climbs Parent recursively and returns the first group that has no parent.
        /// </summary>
        internal FilterBindOperator FindRoot()
        {
            if (Parent==null)
                return this;
            else 
                return Parent.FindRoot();
        }

        public Nullable<DictionaryEntry> FindParameter(string paramName)
        {
			if (Parametres != null)
			{
				for (int i = 0; i < Parametres.Count; i++)
				{
					if (Parametres[i] is DictionaryEntry)
					{
						DictionaryEntry entr = (DictionaryEntry)Parametres[i];
						if (entr.Key.ToString().ToLower() == paramName.ToLower() || entr.Key.ToString().ToLower() == "@" + paramName.ToLower()) return entr;
					}
				}
			}
			return null;
		}

        /// <summary>
		/// parent group, if exists (allocation)
		/// </summary>
		public FilterBindOperator Parent
		{
			get
			{
                return (FilterBindOperator)_Parent;
			}
		}
        protected FilterBindOperator()
		{
			_Parent = Parent;
		}

		/// <summary>
		/// Each new leaf starts as ISEQUAL. Its changes are subscribed so they bubble up through
		/// this group, and then one change event is raised for the addition.
		/// </summary>
		public WhereFilterValue AddFilterValue(ConstraintDef constraintConfig)
		{
            if (constraintConfig == null) throw new System.ArgumentNullException("constraintConfig");
            WhereFilterValue Result = new WhereFilterValue(constraintConfig, this);
            Result.CompareOperator = EnumCompareOperator.ISEQUAL;
            _ChildItems.Add(Result);
            Result.OnChangedAttrs += new WhereFilterValue.ChangeAttrs(this.ServeChildChanges);
            if (OnChangedAttrs != null)
				OnChangedAttrs(new EventArgs());
			return Result;
		}

        /// <summary>
        /// CONTAINSOPERATOR creates the FilterContainsBindOperator subclass. EnumOperator is set
        /// before the subscription, so the setter's event fires with no listener, and the addition
        /// raises exactly one event on this group.
        /// </summary>
        public FilterBindOperator AddFilterOperator(EnumBindOperator bindOperator)
        {
            FilterBindOperator Result;
            if (bindOperator == EnumBindOperator.CONTAINSOPERATOR)
                Result = new FilterContainsBindOperator(this);
            else
                Result = new FilterBindOperator(this);
            
            Result.EnumOperator = bindOperator;
            Result.OnChangedAttrs += new ChangeAttrs(this.ServeChildChanges);
			_ChildItems.Add(Result);
            if (OnChangedAttrs != null)
				OnChangedAttrs(new EventArgs());
            return Result;
        }

        public WhereFilterValue FindWhereValue(WhereConstraint WhereConstr)
        {
            return FindWhereValue(WhereConstr,false);
        }
        /// <summary>
        /// Searches direct children only. The first leaf accepted by CompareToWhereConstraint has
        /// its WhereConstraint replaced by the one passed in, so a later CreateParams uses that
        /// constraint's SqlExpression and UsageCondition.
        /// </summary>
        public WhereFilterValue FindWhereValue(WhereConstraint WhereConstr, bool WithAssign)
        {
            foreach (IFilter childitem in ChildItems)
            {
                if (childitem is WhereFilterValue)
                    if (((WhereFilterValue)childitem).CompareToWhereConstraint(WhereConstr))
                    {
                        ((WhereFilterValue)childitem).WhereConstraint = WhereConstr;
                        return (WhereFilterValue)childitem;
                    }
            }
            return null;
        }

        /// <summary>
        /// Searches direct children only. It also requires Value.Equals(value) and, unlike
        /// FindWhereValue, leaves the leaf's WhereConstraint untouched.
        /// </summary>
        public WhereFilterValue FindExactWhereValue(WhereConstraint WhereConstr,object value)
        {
            foreach (IFilter childitem in ChildItems)
            {
                if (childitem is WhereFilterValue)
                {
                    if (((WhereFilterValue)childitem).CompareToWhereConstraint(WhereConstr))
                    {
                        if (((WhereFilterValue)childitem).Value.Equals(value)) return (WhereFilterValue)childitem;
                    }
                }
            }
            return null;
        }
		/// <summary>
		/// Searches direct child groups. A match sets that group's Bindoperator to the configured
		/// operator.
		/// </summary>
		private FilterBindOperator FindOperator(BindOperator inpBindOperator,bool WithAssign)
        {
            foreach (IFilter childitem in ChildItems)
            {
                if (childitem is FilterBindOperator)
                    if (((FilterBindOperator)childitem).CompareFilterOperator(inpBindOperator))
                    {
                        ((FilterBindOperator)childitem).Bindoperator = inpBindOperator;
                        return (FilterBindOperator)childitem;
                    }
            }
            return null;
        }
		/// <summary>
		/// Returns true only if every leaf, at any depth, resolves through GetAvailConstraint. Any
		/// child that is not a leaf is cast to FilterBindOperator. An empty group returns true.
		/// </summary>
		public bool CompareToAvalaibleConstraints(List<AvailableWhereConstraint> availConstraints)
		{
			foreach (IFilter filteritem in ChildItems)
			{
				if ((filteritem) is WhereFilterValue)
				{
					if (((WhereFilterValue)(filteritem)).GetAvailConstraint(availConstraints) == null)
					{
						return false;
					}
				}
				else
				{
					if (!((FilterBindOperator)(filteritem)).CompareToAvalaibleConstraints(availConstraints)) return false;
				}
			}
			return true;
		}
        public bool CompareFilterOperator(BindOperator inpBindOperator)
        {
            return CompareFilterOperator(inpBindOperator,false);
        }
        /// <summary>
        /// First compares the Operator strings, then the child counts, then looks up every
        /// configured child.
        /// </summary>
        public bool CompareFilterOperator(BindOperator inpBindOperator,bool WithAssign)
        {
            bool Result;
            Result = inpBindOperator.Operator.CompareTo(base.Operator) == 0;
            // Counts may differ only when this group has fewer children than the configuration but
            // at least its unconditional count. For example, with 3 configured children of which 2
            // are unconditional, a group of 2 or 3 children passes, while 1 fails.
            if ((inpBindOperator.ChildItems.Count != ChildItems.Count) && !(inpBindOperator.UnconditionalChildItemsCount<=ChildItems.Count && ChildItems.Count<inpBindOperator.ChildItems.Count)) Result = false;
            if (Result)
            {
                foreach (ITreeNode tn in inpBindOperator.ChildItems)
                {
                    if (tn is WhereConstraint)
                    {
                        if (FindWhereValue(((WhereConstraint)tn), WithAssign) == null)
                        {
							// A missing leaf fails the match only when its configured constraint
							// has no UsageCondition, so conditional constraints are optional here.
							// Missing nested operators always fail the match.
							if (tn is AvailableWhereConstraint && string.IsNullOrEmpty(((AvailableWhereConstraint)tn).UsageCondition)) return false;// usageCondition must be found
                        }
                    }
                    else
                    {
                        if (FindOperator((BindOperator)tn, WithAssign) == null) return false;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Walks the tree depth-first and adds one parameter per leaf, named by its
        /// WhereConstraint.SqlExpression and set to its Value. The first leaf reached with a given
        /// name supplies the value, and later leaves with that name are skipped.
        /// </summary>
        public void CreateParams(List<SqlParameter> Params, BindOperator bindOperator)
        {
            SqlParameter param = null;
			bool Create;
			WhereFilterValue filterVal;
			bool wasUsageConditionFullfilled;

            foreach (IFilter filteritem in ChildItems)
            {
                if (filteritem is WhereFilterValue)
                {
					Create = false;
					filterVal = (WhereFilterValue)filteritem;
					foreach (SqlParameter item in Params)
					{
						// Create becomes true when a parameter with this name already exists, and
						// in that case nothing is added.
						if (item.ParameterName == filterVal.WhereConstraint.SqlExpression)
						{
							Create = true;
							break;
						}
					}

					if (!Create)
					{
						wasUsageConditionFullfilled = true;
						// The cast requires every leaf's WhereConstraint to be an
						// AvailableWhereConstraint. A leaf whose UsageCondition is not met by
						// IsConditionMatch gets no parameter.
						if (!string.IsNullOrEmpty(((AvailableWhereConstraint)filterVal.WhereConstraint).UsageCondition))
						{
							if (!filterVal.IsConditionMatch()) wasUsageConditionFullfilled = false;
						}

						if (wasUsageConditionFullfilled)
						{
							param = new SqlParameter(filterVal.WhereConstraint.SqlExpression, ((WhereFilterValue)filteritem).Value);
							Params.Add(param);
						}
					}
				}
                else
                {
                    ((FilterBindOperator)filteritem).CreateParams(Params, ((FilterBindOperator)filteritem).Bindoperator);
                }
            }
        }

		public virtual string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption)
		{
			// Includes full-text output by default.
			return ToDynSql(availConstrs, useEncryption, true);
		}
		/// <summary>
		/// Non-empty child fragments are wrapped in one pair of parentheses, with the operator
		/// between them; NOT is also written before the first one. An AND group with children "a=1"
		/// and "b=2" gives "(a=1 AND b=2)". A NOT group with child "x" gives "( NOT x)". If no
		/// child produces text, the result is empty.
		/// </summary>
		public virtual string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption, bool withFullText)
        {
			StringBuilder Result = new StringBuilder();
            if (ChildItems.Count > 0)
            {
                string childs;
				foreach (IFilter childitem in ChildItems)
                {

					childs = childitem.ToDynSql(availConstrs, useEncryption, withFullText);

                    if (!string.IsNullOrEmpty(childs))
                    {
                        if (Result.Length == 0) Result.Append("(");
                        if ((Result.Length > 1 && childs.Length > 0) || (EnumOperator == EnumBindOperator.NOT)) Result.Append(" " + EnumOperator + " ");
                        Result.Append(childs);
                    }
                }
                if (Result.Length > 0) Result.Append(")");
            }
            return Result.ToString();
        }

		/// <summary>
		/// NOT groups contribute no join text. resIndex is a by-value copy that is incremented
		/// after each non-empty child, so the next sibling sees 1 when the first sibling started at
		/// 0; the caller's value does not change.
		/// </summary>
		public virtual string ToDynSqlJoin(List<AvailableWhereConstraint> availConstrs, bool useEncryption, bool rankNeeded, bool defLangNeeded, int resIndex, bool useCommonFullTextField)
        {
            if (Operator == "NOT") return string.Empty;

            StringBuilder Result = new StringBuilder();
            if (ChildItems.Count > 0)
            {
				string childs;
				foreach (IFilter childitem in ChildItems)
				{
					childs = childitem.ToDynSqlJoin(availConstrs, useEncryption, rankNeeded, defLangNeeded, resIndex, useCommonFullTextField);
					if (!string.IsNullOrEmpty(childs))
					{
						Result.Append(childs);
						resIndex++;
					}
				}
            }
            return Result.ToString();
        }

		/// <summary>
		/// Renders only children indexFrom..indexTo, inclusive. An empty or out-of-range span
		/// returns an empty string. For indexes 1..2 of an AND group with children a, b, c, the
		/// result is "(b AND c)".
		/// </summary>
		public virtual string ToDynSql(List<AvailableWhereConstraint> availConstrs, bool useEncryption, int indexFrom, int indexTo)
        {
            StringBuilder Result = new StringBuilder();
			if (indexFrom <= indexTo && indexFrom >= 0 && indexTo < ChildItems.Count)
			{
				Result.Append("(");
				for (int i = indexFrom; i <= indexTo; i++)
				{
					IFilter childitem = ChildItems[i];
					string child = childitem.ToDynSql(availConstrs, useEncryption);
					if ((Result.Length > 1 && child.Length > 0)) Result.Append(" " + EnumOperator + " ");
					Result.Append(child);
				}
				Result.Append(")");
			}

			return Result.ToString();
		}

		/// <summary>
		/// hladani zacina prvnimi N znaky v jednotlivych coltb.coltp
		/// </summary>
        public string ParamSearchToDynSql(List<AvailableWhereConstraint> availConstrs,bool inAllGroup)
        {
			//constraint pro generovani nazvu sloupce zacinajici zadanym textem:
			bool useEncryption = false;

			// With inAllGroup, the "paramsearchexistsingroup" template is preferred and
			// "paramsearchexists" is the fallback. With no template, the result is empty.
			AvailableWhereConstraint avC=null;
			if (inAllGroup) avC=availConstrs.Find(IsParamSearchExistsInGroup);
			if (!inAllGroup || avC==null) avC=availConstrs.Find(IsParamSearchExists);
            if (avC==null) return string.Empty;
			string sqlexpr = avC.SqlExpression;
			// Each pair of children fills this placeholder in its own copy of the template.
			string A = "{PARAMCOND}";

			StringBuilder Result = new StringBuilder();
			if (ChildItems.Count > 0)
			{
				if (ChildItems.Count % 2 == 1)// lichy pocet
				{
					// A lone nested group is unwrapped, and the search continues inside it.
					if (ChildItems.Count == 1 && ChildItems[0] is FilterBindOperator)
					{
						return (ChildItems[0] as FilterBindOperator).ParamSearchToDynSql(availConstrs, inAllGroup);
					}
				}
				
                Result.Append("(");
				// Children are read in pairs (i, i+1), and each must be a FilterBindOperator. With
				// an odd count, the last child is left out.
				for (int i = 0; i < ChildItems.Count - 1; i += 2)
				{
					if (((FilterBindOperator)ChildItems[i]).ChildItems.Count == 0)
					{ }
					else
					{
						WhereFilterValue left = ((FilterBindOperator)ChildItems[i]).ChildItems[0] as WhereFilterValue;
						WhereFilterValue right = ((FilterBindOperator)ChildItems[i + 1]).ChildItems.Count > 0 ? ((FilterBindOperator)ChildItems[i + 1]).ChildItems[0] as WhereFilterValue : null;
						if (left!= null && right!=null)
						{
							string B;
							if (((FilterBindOperator)ChildItems[i + 1]).ChildItems.Count == 0)
								B = string.Format("{0} AND {1}", left.ToDynSql(availConstrs,useEncryption), right.ToDynSql(availConstrs,useEncryption));
							else
							{
								// The left group's first leaf is ANDed with all leaves of the
								// right group joined by OR. A left leaf x with right leaves v1 and
								// v2 gives "x AND (v1 OR v2)".
								B = string.Format("{0} AND ({1}", left.ToDynSql(availConstrs,useEncryption), right.ToDynSql(availConstrs,useEncryption));
								for (int u = 1; u < ((FilterBindOperator)ChildItems[i + 1]).ChildItems.Count; u++)
								{
									B += " OR ";
									B += ((FilterBindOperator)ChildItems[i + 1]).ChildItems[u].ToDynSql(availConstrs,useEncryption);
								}
								B += ")";
							}
							string child = sqlexpr.Replace(A, B);
							// The filled templates are joined with this group's operator.
							if (Result.Length > 1) Result.Append(" " + EnumOperator + " ");
							Result.Append(child);
						}
					}
				}
				Result.Append(")");
			}
			return Result.ToString();
		}
		/// <summary>
		/// This test and the next are case-insensitive predicates for List.Find.
		/// </summary>
		private static bool IsParamSearchExists(AvailableWhereConstraint constraint)
		{
			return constraint.Constraint.ToLower() == "paramsearchexists";
		}
		private static bool IsParamSearchExistsInGroup(AvailableWhereConstraint constraint)
		{
			return constraint.Constraint.ToLower() == "paramsearchexistsingroup";
		}

		/// <summary>
		/// At this level only nested groups are visited and no leaf is added, so any items come
		/// from overriding implementations reached through the recursion.
		/// </summary>
		internal virtual List<WhereFilterValue> getAllContainsFilters()
		{
			List<WhereFilterValue> Result = new List<WhereFilterValue>();
			if (ChildItems.Count > 0)
			{
				List<WhereFilterValue> childs;

				foreach (IFilter item in ChildItems)
				{
					if (item is FilterBindOperator)
					{
						childs = ((FilterBindOperator)item).getAllContainsFilters();
						if (childs.Count > 0) Result.AddRange(childs);
					}
				}
			}
			return Result;
		}

		/// <summary>
		/// Writes the Operator name, then the children's text inside parentheses with no
		/// separators, for example "AND(...)".
		/// </summary>
		public virtual string ToText()
		{
			StringBuilder Result = new StringBuilder();
			Result.Append(Operator + "(");
			foreach (IFilter filteritem in ChildItems)
			{
				Result.Append(filteritem.ToText());
			}
			Result.Append(")");
			return Result.ToString();
		}

		/// <summary>
		/// Searches depth-first in child order and returns the first leaf whose ConstraintConfig
		/// name matches case-insensitively.
		/// </summary>
		public WhereFilterValue IsAppliedConstr(string Constraint)
		{
			for (int i = 0; i < ChildItems.Count; i++)
			{
				if (ChildItems[i] is WhereFilterValue)
				{
					if (((WhereFilterValue)ChildItems[i]).ConstraintConfig.Name.ToLower().CompareTo(Constraint.ToLower()) == 0) return (WhereFilterValue)ChildItems[i];
				}
				else
				{
					if (ChildItems[i] is FilterBindOperator)
					{
						FilterBindOperator childBindOper = (FilterBindOperator)ChildItems[i];

						WhereFilterValue wfv = childBindOper.IsAppliedConstr(Constraint);
						if (wfv != null) return wfv;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only the leaf's name is lowercased, so the strings in Constraints must already be
		/// lowercase for Array.IndexOf to match them.
		/// </summary>
		public WhereFilterValue IsAppliedAnyConstrLowercase(string[] Constraints)
		{

			for (int i = 0; i < ChildItems.Count; i++)
			{
				if (ChildItems[i] is WhereFilterValue)
				{
					WhereFilterValue WFV = (WhereFilterValue)ChildItems[i];
					if (Array.IndexOf(Constraints, WFV.ConstraintConfig.Name.ToLower()) != -1) return WFV;
				}
				else
				{
					if (ChildItems[i] is FilterBindOperator)
					{
						FilterBindOperator childBindOper = (FilterBindOperator)ChildItems[i];
						WhereFilterValue wfv = childBindOper.IsAppliedAnyConstrLowercase(Constraints);
						if (wfv != null) return wfv;
					}
				}
			}
			return null;
		}

		public WhereFilterValue IsAppliedConstr(string Constraint, EnumCompareOperator Operator)
		{
			return IsAppliedConstr(Constraint, Operator, false);
		}

		/// <summary>
		/// The leaf must also have the same CompareOperator. Nested groups are searched only when
		/// inDeep is true.
		/// </summary>
		public WhereFilterValue IsAppliedConstr(string Constraint, EnumCompareOperator Operator, bool inDeep)
		{
			for (int i = 0; i < ChildItems.Count; i++)
			{
				if (ChildItems[i] is WhereFilterValue)
				{
					if (((WhereFilterValue)ChildItems[i]).CompareOperator == Operator && ((WhereFilterValue)ChildItems[i]).ConstraintConfig.Name.ToLower().CompareTo(Constraint.ToLower()) == 0) return (WhereFilterValue)ChildItems[i];
				}
				else
				{
					if ((ChildItems[i] is FilterBindOperator) && inDeep)
					{
						FilterBindOperator childBindOper = (FilterBindOperator)ChildItems[i];
						WhereFilterValue wfv = childBindOper.IsAppliedConstr(Constraint, Operator, true);
						if (wfv != null) return wfv;
					}
				}
			}
			return null;
		}

		public void RemoveFilterValue(WhereFilterValue filterValue)
		{
			RemoveFilterValue(filterValue, false);
		}
		/// <summary>
		/// Matches by reference. Nested groups are searched only when inDeep is true.
		/// </summary>
		public void RemoveFilterValue(WhereFilterValue filterValue, bool inDeep)
		{
			for (int i = 0; i < ChildItems.Count; i++)
			{
				if (ChildItems[i] is WhereFilterValue)
				{
					if ((WhereFilterValue)ChildItems[i] == filterValue) _ChildItems.Remove(filterValue);
				}
				else
				{
					if ((ChildItems[i] is FilterBindOperator) && inDeep)
					{
						((FilterBindOperator)ChildItems[i]).RemoveFilterValue(filterValue, true);
					}
				}
			}
		}
		/// <summary>
		/// Removes only the first direct child that is this same instance. The break stops the
		/// foreach right after the removal, because continuing over a list changed during
		/// enumeration would throw.
		/// </summary>
		public void RemoveFilterOperator(FilterBindOperator op)
		{
			foreach (IFilter filteritem in _ChildItems)
			{
				if (filteritem is FilterBindOperator && filteritem == op)
				{
					_ChildItems.Remove(filteritem);
					break;
				}
			}
		}

        public delegate void ChangeAttrs(EventArgs Args);
        public event ChangeAttrs OnChangedAttrs;

        /// <summary>
        /// Raises a new event on this group for any child change, which carries the change on to
        /// this group's own subscribers.
        /// </summary>
        public void ServeChildChanges(EventArgs Args)
        {
            if (OnChangedAttrs != null)
                OnChangedAttrs(new EventArgs());
        }


		/// <summary>
		/// Defaults to true.
		/// </summary>
		bool _fullTextSearchInGroup = true;
		public bool FullTextSearchInGroup
		{
			get { return _fullTextSearchInGroup; }
			set { _fullTextSearchInGroup = value; }
		}


		/// <summary>
		/// Builds a new list that leaves out every entry matching by FindParameter's rule, then
		/// replaces Parametres with it.
		/// </summary>
		internal void RemoveParameter(string paramName)
		{
			if (Parametres != null)
			{
				ArrayList newParams = new ArrayList();
				for (int i = 0; i < Parametres.Count; i++)
				{
					DictionaryEntry entr = (DictionaryEntry)Parametres[i];
					if (entr.Key.ToString().ToLower() == paramName.ToLower() || entr.Key.ToString().ToLower() == "@" + paramName.ToLower()) { }
					else newParams.Add(entr);
				}
				Parametres = newParams;
			}
		}
	}
	#endregion
}
