/*
 * Ordering holds one configured constraint as a sort key together with its direction. It resolves
 * that key against the available order-by entries by case-insensitive name to produce ORDER BY
 * text and the join text, and a change to IsDesc raises OnChangedAttrs.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
	#region Class Definition
	public class Ordering
	{
		private ConstraintDef _ConstraintConfig;
		private bool _IsDesc = false;

		public ConstraintDef Constraint
		{
			get
			{
				return _ConstraintConfig;
			}
		}

		public Ordering(ConstraintDef constrConfig)
		{
			// A null constraint throws NullReferenceException rather than ArgumentNullException.
			if (constrConfig == null) throw new System.NullReferenceException("Neexistující constraint řazení");
			_ConstraintConfig = constrConfig;
		}
		public bool IsDesc
		{
			get
			{
				return _IsDesc;
			}
			set
			{
				_IsDesc = value;
				if (OnChangedAttrs != null)
					OnChangedAttrs(new EventArgs());
			}
		}
		/// <summary>
		/// Requires both a case-insensitive name match and the same direction.
		/// </summary>
		public bool CompareToOrdering(OrderByConstraint orderByConstraint)
		{
			return orderByConstraint.Constraint.ToLower() == Constraint.Name.ToLower() && orderByConstraint.IsDesc == IsDesc;
		}
		/// <summary>
		/// Every matching entry contributes, comma-separated. When useEncryption is set and the
		/// encrypted expression is non-empty, that expression is used and its {DESC} placeholder
		/// becomes " DESC" or is removed. Otherwise " DESC" is appended to the plain expression.
		/// Two matches a and b with IsDesc give "a DESC,b DESC".
		/// </summary>
		public string ToDynSql(List<AvalaibleOrderByConstraint> availOrdering,bool useEncryption)
		{
			StringBuilder Result = new StringBuilder();
			foreach (AvalaibleOrderByConstraint actconstr in availOrdering)
			{
				if (actconstr.Constraint.ToLower() == _ConstraintConfig.Name.ToLower())
				{
					if (Result.Length > 0) Result.Append(",");
                    if (useEncryption  && !string.IsNullOrEmpty(actconstr.SqlExpressionEncrypted))
                    {
                        string strA = actconstr.SqlExpressionEncrypted;
                        string strB = string.Empty;
                        if (IsDesc) strB = " DESC";
                        strA = strA.Replace("{DESC}", strB);
                        Result.Append(strA);
                    }
                    else
                    {
                        Result.Append(actconstr.SqlExpression);
                        if (IsDesc) Result.Append(" DESC");
                    }
				}
			}
			return Result.ToString();
		}
		/// <summary>
		/// Returns the Join of the first entry whose name matches, or an empty string when none
		/// does.
		/// </summary>
		public string GetJoin(List<AvalaibleOrderByConstraint> availOrdering)
		{
			foreach (AvalaibleOrderByConstraint actconstr in availOrdering)
			{
				if (actconstr.Constraint.ToLower() == _ConstraintConfig.Name.ToLower())
				{
					return actconstr.Join;
				}
			}
			return string.Empty;
		}
		public AvalaibleOrderByConstraint CompareToAvailOrdering(List<AvalaibleOrderByConstraint> availOrdering)
		{
			foreach (AvalaibleOrderByConstraint actconstr in availOrdering)
			{
				if (actconstr.Constraint.ToLower() == _ConstraintConfig.Name.ToLower()) return actconstr;
			}
			return null;
		}

		public delegate void ChangeAttrs(EventArgs Args);
		public event ChangeAttrs OnChangedAttrs;
	}
	#endregion
}
