/*
 * Holds the ordering, both filter trees, selected fields, SQL parameters, language flag and random
 * count of a query as one object, so a collection can keep them apart from the DynSql that built
 * them. The constructor stores the four structural parts as given. Copy replaces every part with a
 * copy taken from a DynSql. ClearConditions empties the held objects in place, so any other holder
 * of the same instances sees the reset too.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Snapshot of the conditions of a DynSql (filter, parameter filter, ordering, selected fields
    /// and request flags); a collection keeps it as its view filter.
    /// </summary>
    public class Filter
    {
        private OrderingSet _Ordering;
        private FilterRoot _FilterRoot;
        private FilterRoot _ParamFilterRoot;
        private SelectedFields _SelectedFields;
        private SqlParameters _SqlParameters;
        private bool _ForCurrentLang = false;
        private int _RandomCount = 0;

        /// <summary>
        /// The parts are stored as passed, not copied; SqlParameters stays null and the flags keep
        /// their defaults until they are set or Copy runs.
        /// </summary>
        public Filter(OrderingSet Ordering, FilterRoot FilterRoot, FilterRoot ParamFilterRoot, SelectedFields SelectedFields)
        {
            _Ordering = Ordering;
            _FilterRoot = FilterRoot;
            _ParamFilterRoot = ParamFilterRoot;
            _SelectedFields = SelectedFields;
        }

        public OrderingSet Ordering
        {
            get { return _Ordering; }
        }

        public FilterRoot FilterRoot
        {
            get { return _FilterRoot; }
        }

        public FilterRoot ParamFilterRoot
        {
            get { return _ParamFilterRoot; }
        }

        public SelectedFields SelectedFields
        {
            get { return _SelectedFields; }
        }

        public SqlParameters SqlParameters
        {
            get { return _SqlParameters; }
            set { _SqlParameters = value; }
        }

        public bool ForCurrentLang
        {
            get { return _ForCurrentLang; }
            set { _ForCurrentLang = value; }
        }

        public int RandomCount
        {
            get { return _RandomCount; }
            set { _RandomCount = value; }
        }

        /// <summary>
        /// Same reset as DynSql.ClearConditions.
        /// </summary>
        public void ClearConditions()
        {
            // Both trees are emptied and set back to AND rather than replaced, so the fields keep
            // pointing to the same root objects.
            _FilterRoot.ChildItems.Clear();
            _FilterRoot.EnumOperator = EnumBindOperator.AND;
            _FilterRoot.Parametres = null;
            _ParamFilterRoot.ChildItems.Clear();
            _ParamFilterRoot.EnumOperator = EnumBindOperator.AND;
            _Ordering.Clear();
            _SelectedFields.Clear();
            _ForCurrentLang = false;
            _RandomCount = -1;
        }

        /// <summary>
        /// Takes copies of the current conditions of dynSql.
        /// </summary>
        public void Copy(DynSql dynSql)
        {
            _Ordering = dynSql.Ordering.Copy();
            _FilterRoot = dynSql.FilterRoot.Copy();
            _ParamFilterRoot = dynSql.ParamsFilterRoot.Copy();
            _SelectedFields = dynSql.SelectedFields.Copy();
            // A DynSql without parameters leaves this filter with null parameters instead of an
            // empty copy.
            _SqlParameters = dynSql.SqlParameters == null ? null : dynSql.SqlParameters.Copy();
            _ForCurrentLang = dynSql.ForCurrentLang;
            _RandomCount = dynSql.RandomCount;
        }
    }
}
