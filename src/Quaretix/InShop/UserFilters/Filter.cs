/*
 * Holds a user-defined filter as a tree of FilterLevel objects and turns it into dynamic SQL
 * filter nodes on a BasicCollection. Changes to Name, ModuleID or the Levels list go through
 * NotifyChange. Unless Loading is set, NotifyChange raises OnChanged and then recomputes the
 * simple-filter flag, which raises onFilterStateChanged when that flag changes. ApplyFilter first
 * hands SelectedIDs to the collection as InArgs. It then walks the level tree twice: once for
 * ordinary conditions under FilterRoot and, if any level is a parameter search, once more for
 * parameter conditions under ParamsFilterRoot. Static helpers parse range text and operator
 * symbols for callers.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.ComponentModel;

namespace Quaretix.InShop.UserFilters
{
    public class Filter
    {
        /// <summary>
        /// Backing delegate for onFilterStateChanged; it is invoked only from SetIsSimpleFilter,
        /// when the computed simple-filter flag is first set or changes value.
        /// </summary>
        private EventHandler filterStateChanged = null;
        /// <summary>
        /// Null means the flag has not been computed yet; the IsSimpleFilter getter computes it on
        /// first read.
        /// </summary>
        private bool? isSimpleFilter = null;

        public event EventHandler onFilterStateChanged
        {
            // Lock-free subscribe: the combined delegate is swapped in only if the field still
            // holds the value it was built from, otherwise the loop retries with the newer value,
            // so concurrent add and remove calls do not lose handlers.
            add
            {
                EventHandler obsoleteEvent = filterStateChanged;
                EventHandler previousEvent = null;
                do
                {
                    previousEvent = obsoleteEvent;
                    EventHandler newEvent = (EventHandler)System.Delegate.Combine(previousEvent, value);
                    // CompareExchange returns the field's value before the call; the loop ends
                    // only when that equals previousEvent, meaning newEvent was actually stored.
                    obsoleteEvent = System.Threading.Interlocked.CompareExchange(ref filterStateChanged, newEvent, previousEvent);
                }
                while (obsoleteEvent != previousEvent);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove, so removing a handler
            // that is not subscribed leaves the list unchanged.
            remove
            {
                EventHandler obsoleteEvent = filterStateChanged;
                EventHandler previousEvent = null;
                do
                {
                    previousEvent = obsoleteEvent;
                    EventHandler newEvent = (EventHandler)System.Delegate.Remove(previousEvent, value);
                    obsoleteEvent = System.Threading.Interlocked.CompareExchange(ref filterStateChanged, newEvent, previousEvent);
                }
                while (obsoleteEvent != previousEvent);
            }
        }

        private int id = int.MinValue;
        private int accountID = int.MinValue;
        private string name = string.Empty;
        private System.Guid moduleID = Guid.Empty;
        /// <summary>
        /// While true, NotifyChange does nothing, so bulk setup of Name, ModuleID or Levels raises
        /// neither OnChanged nor onFilterStateChanged.
        /// </summary>
        private bool loading = false;
        private string toolTip = null;
        private BindingList<FilterLevel> levels = new BindingList<FilterLevel>();
        private bool builtIn = false;
        /// <summary>
        /// Backs SelectedIDs; when non-empty, ApplyFilter passes it to the collection's
        /// DynamicSql.InArgs.
        /// </summary>
        private int[] data = null;
        private object externalValue = null;
        /// <summary>
        /// Backing delegate for the OnChanged event, raised from NotifyChange.
        /// </summary>
        private EventHandler OnChangedEvent = null;
        /// <summary>
        /// Only stored and returned by IsFast; CanBeFast computes its answer independently and does
        /// not set this field.
        /// </summary>
        private bool isFast = false; 

        public bool Loading
        {
            get { return loading; }
            set { loading = value; }
        }

        public Filter()
        {
            // Every ListChanged raised by the level list (add, remove, clear and so on) is routed
            // to NotifyChange, so editing Levels marks the filter as changed.
            levels.ListChanged += new ListChangedEventHandler(levels_ListChanged);
            BuiltIn = false;
        }

        /// <summary>
        /// Raises OnChanged first and then recomputes the simple-filter flag, which can in turn
        /// raise onFilterStateChanged; both steps are skipped entirely while Loading is true.
        /// </summary>
        private void NotifyChange()
        {
            if (!Loading)
            {
                if (OnChangedEvent != null)
                    OnChangedEvent(this, EventArgs.Empty);
                SetIsSimpleFilter();
            }
        }

        private void levels_ListChanged(object sender, ListChangedEventArgs e)
        {
            NotifyChange();
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int AccountID
        {
            get { return accountID; }
            set { accountID = value; }
        }

        public string Name
        {
            get { return name; }
            // Assigning Name always notifies, even if the value is unchanged; ID, AccountID,
            // ToolTip and BuiltIn setters do not notify.
            set { name = value; NotifyChange(); }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; } 
        }

        public bool BuiltIn
        {
            get { return builtIn; }
            set { builtIn = value; }  
        }

        public Guid ModuleID
        {
            set { moduleID = value; NotifyChange(); }
            get { return moduleID; }
        }

        /// <summary>
        /// Povazuje se za jednoduchy, pokud neobsahuje zadny level, nebo pokud prvni level nema podlevely.
        /// </summary>
        public bool IsSimpleFilter
        {
            // Reading the flag for the first time computes it, and that first computation raises
            // onFilterStateChanged because there was no previous value.
            get
            {
                if (!isSimpleFilter.HasValue)
                    SetIsSimpleFilter();
                return isSimpleFilter.Value;
            }
        }

        /// <summary>
        /// With no levels the result is true; otherwise it depends only on whether the first level
        /// has child levels, e.g. three levels whose first has no children gives true. The event
        /// fires when the old value was unset or differs from the new one.
        /// </summary>
        private void SetIsSimpleFilter()
        {
            bool? oldValue = isSimpleFilter;
            isSimpleFilter = Levels.Count <= 1;
            if (Levels.Count > 0)
                isSimpleFilter = Levels[0].ChildLevels.Count == 0;
            if (!oldValue.HasValue || !oldValue.Value.Equals(isSimpleFilter.Value))
                if (filterStateChanged != null)
                    filterStateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// True as soon as any top-level FilterLevel reports a parameter search; an empty level
        /// list gives false.
        /// </summary>
        public bool IsParamSearch()
        {
            foreach (FilterLevel level in Levels)
                if (level.IsParamSearch())
                    return true;
            return false;
        }

        public bool IsInvalidParamSearch()
        {
            foreach (FilterLevel level in Levels)
                if (level.IsInvalidParamSearch())
                    return true;
            return false;
        }
        public BindingList<FilterLevel> Levels
        {
            get { return levels; }
        }

        public int[] SelectedIDs
        {
            get { return data; }
            set { data = value; }
        }

        public object ExternalValue
        {
            get { return externalValue; }
            set { externalValue = value; }
        }

        /// <summary>
        /// Nastaveni hodnoty pro dane omezeni
        /// </summary>
        /// <param name="value">nova hodnota</param>
        /// <param name="onlyWhenEmpty">Priznak, ze se ma zmenit pouze tehdy, kdyz se hodnota v SelectConditions rovna null</param>
        public void SetValueInConditions(object value, bool onlyWhenEmpty)
        {
            // The value is stored on the filter as ExternalValue as well as pushed into every
            // top-level level, so later readers of ExternalValue see the last value set.
            ExternalValue = value;
            foreach (FilterLevel level in Levels)
                level.SetValueInConditions(value, onlyWhenEmpty);
        }

        /// <summary>
        /// Backs NeedValue; returns true on the first top-level level that needs a value, and false
        /// for an empty level list.
        /// </summary>
        private bool getNeedValue()
        {
            foreach (FilterLevel level in Levels)
                if (level.getNeedValue())
                    return true;
            return false;
        }

        /// <summary>
        /// Copies settings and levels into target. The private fields id, accountID, moduleID and
        /// name are written directly, so the target's Name and ModuleID setters do not raise
        /// NotifyChange. Clear and Add on target.Levels still raise its ListChanged and therefore
        /// its NotifyChange unless target.Loading is set. SelectedIDs copies the array reference,
        /// so both filters share one array; each level is copied into a new FilterLevel through
        /// FilterLevel.CopyTo.
        /// </summary>
        public void CopyTo(Filter target)
        {
            target.id = id;
            target.accountID = accountID;
            target.moduleID = moduleID;
            target.name = name;
            target.ToolTip = ToolTip;
            target.ExternalValue = ExternalValue;
            target.BuiltIn = BuiltIn;
            target.SelectedIDs = this.SelectedIDs;
            target.Levels.Clear();
            foreach (FilterLevel level in Levels)
            {
                FilterLevel newLevel = new FilterLevel();
                level.CopyTo(newLevel);
                target.Levels.Add(newLevel);
            }
        }

        /// <summary>
        /// NAND and NOR map to plain AND and OR here; the negation is added by the callers as a
        /// separate NOT node above the AND or OR node. Any other operator becomes AND.
        /// </summary>
        private EnumBindOperator GetEnumBindOperator(EnumLogicalOperator logicalOperator)
        {
            switch (logicalOperator)
            {
                case EnumLogicalOperator.AND:
                    return EnumBindOperator.AND;
                case EnumLogicalOperator.NAND:
                    return EnumBindOperator.AND;
                case EnumLogicalOperator.OR:
                    return EnumBindOperator.OR;
                case EnumLogicalOperator.NOR:
                    return EnumBindOperator.OR;
                default:
                    return EnumBindOperator.AND;
            }
        }

        public event System.EventHandler OnChanged
        {
            add
            {
                System.EventHandler obsoleteEvent = OnChangedEvent;
                System.EventHandler previousEvent = null;
                do
                {
                    previousEvent = obsoleteEvent;
                    System.EventHandler newEvent = (System.EventHandler)System.Delegate.Combine(previousEvent, value);
                    obsoleteEvent = System.Threading.Interlocked.CompareExchange(ref OnChangedEvent, newEvent, previousEvent);
                }
                while (obsoleteEvent != previousEvent);
            }
            remove
            {
                System.EventHandler obsoleteEvent = OnChangedEvent;
                System.EventHandler previousEvent = null;
                do
                {
                    previousEvent = obsoleteEvent;
                    System.EventHandler newEvent = (System.EventHandler)System.Delegate.Remove(previousEvent, value);
                    obsoleteEvent = System.Threading.Interlocked.CompareExchange(ref OnChangedEvent, newEvent, previousEvent);
                }
                while (obsoleteEvent != previousEvent);
            }
        }

        /// <summary>
        /// Maps UI search operators onto SQL compare operators. STARTSWITH becomes LIKE because
        /// ApplyFilter builds the pattern itself, and INLIST becomes ISEQUAL with a comma-separated
        /// value. OLDER becomes LESSEQUAL and YOUNGER becomes HIGHEREQUAL. Unknown values fall back
        /// to ISEQUAL.
        /// </summary>
        private EnumCompareOperator GetEnumCompareOperator(EnumSearchOperator searchOperator)
        {
            switch (searchOperator)
            {
                case EnumSearchOperator.ISEQUAL:
                    return EnumCompareOperator.ISEQUAL;
                case EnumSearchOperator.LESS:
                    return EnumCompareOperator.LESS;
                case EnumSearchOperator.LESSEQUAL:
                    return EnumCompareOperator.LESSEQUAL;
                case EnumSearchOperator.LIKE:
                    return EnumCompareOperator.LIKE;
                case EnumSearchOperator.HIGHER:
                    return EnumCompareOperator.HIGHER;
                case EnumSearchOperator.HIGHEREQUAL:
                    return EnumCompareOperator.HIGHEREQUAL;
                case EnumSearchOperator.NONEQUAL:
                    return EnumCompareOperator.NONEQUAL;
                case EnumSearchOperator.STARTSWITH:
                    return EnumCompareOperator.LIKE;
                case EnumSearchOperator.INLIST:
                    return EnumCompareOperator.ISEQUAL;
                case EnumSearchOperator.OLDER:
                    return EnumCompareOperator.LESSEQUAL;
                case EnumSearchOperator.YOUNGER:
                    return EnumCompareOperator.HIGHEREQUAL;
                case EnumSearchOperator.NOTDEFINED:
                    return EnumCompareOperator.NOTDEFINED;
                default:
                    return EnumCompareOperator.ISEQUAL;
            }
        }

        /// <summary>
        /// Order of steps: InArgs is set only for a non-null, non-empty SelectedIDs. The ordinary
        /// condition tree is always built under FilterRoot, and the parameter tree is built under
        /// ParamsFilterRoot only when some top-level level is a parameter search.
        /// </summary>
        public void ApplyFilter(BasicCollection collection, BusinessCore core)
        {
            if (SelectedIDs != null && SelectedIDs.Length > 0)
            {
                collection.DynamicSql.InArgs = SelectedIDs;
            }
            ApplyFilter(levels, collection, null, core);
            if (IsParamSearch())
            {
                ApplyParamSearch(levels, collection, null, core);
            }
        }

        /// <summary>
        /// Recursive builder. Each level adds one AND or OR node under its parent (FilterRoot at
        /// the top, the parent level's node below), and its child levels recurse with that node as
        /// parent, so a child level's conditions nest inside the parent level's group.
        /// </summary>
        private void ApplyFilter(BindingList<FilterLevel> levels, BasicCollection collection, FilterBindOperator parentBind, BusinessCore core)
        {
            foreach (FilterLevel level in levels)
            {
                FilterBindOperator bind = null;
                FilterBindOperator parentOperator = null;
                if (parentBind == null)
                    parentOperator = collection.DynamicSql.FilterRoot;
                else
                    parentOperator = parentBind;

                // NAND and NOR insert a NOT node first and put the level's AND or OR node beneath
                // it, giving NOT(AND(...)) or NOT(OR(...)).
                if (level.LogicalOperator == EnumLogicalOperator.NAND || level.LogicalOperator == EnumLogicalOperator.NOR)
                {
                    FilterBindOperator negation = parentOperator.AddFilterOperator(EnumBindOperator.NOT);
                    parentOperator = negation;
                }

                bind = parentOperator.AddFilterOperator(GetEnumBindOperator(level.LogicalOperator));

                foreach (SelectCondition condition in level.SelectConditions)
                {
                    // Parameter-search conditions are skipped here and handled by ApplyParamSearch
                    // instead.
                    if (!condition.Constraint.IsParamSearch())
                    {
                        WhereFilterValue filter = bind.AddFilterValue(core.Config.GetConstraint(condition.Constraint.ConstraintName));
                        filter.CompareOperator = GetEnumCompareOperator(condition.SearchOperator);
                        if (condition.SearchOperator == EnumSearchOperator.LIKE && condition.Value is string)
                        {
                            // The order matters: a typed % is bracketed before * becomes %, so
                            // "a*b%" gives "a%b[%]" and then "%a%b[%]%". Swapping the replacements
                            // would bracket the user's own wildcards too. Value is a non-null
                            // string here.
                            string likeValue = condition.Value.ToString().Trim().Replace("%", "[%]").Replace('_', '?').Replace('*', '%');
                            // An input that is empty after trimming becomes a bare "%", which
                            // matches any non-null value; otherwise the text is wrapped, e.g. " ab
                            // " becomes "%ab%".
                            if (likeValue == string.Empty)
                                likeValue = "%";
                            else
                                likeValue = "%" + likeValue + "%";
                            filter.Value = likeValue;
                        }
                        else if (condition.SearchOperator == EnumSearchOperator.STARTSWITH && condition.Value is string)
                        {
                            // Same escaping as LIKE, but only a trailing "%" is added, e.g. "a_b"
                            // becomes "a?b%" and "ab*" becomes "ab%%".
                            string likeValue = condition.Value.ToString().Trim().Replace("%", "[%]").Replace('_', '?').Replace('*', '%');
                            if (likeValue == string.Empty)
                                likeValue = "%";
                            else
                                likeValue += "%";
                            filter.Value = likeValue;
                        }
                        else if (condition.SearchOperator == EnumSearchOperator.INLIST)
                        {
                            // Only int arrays are joined, e.g. {1, 2, 3} gives "1, 2, 3". An empty
                            // int array or an array of another element type sets the value to an
                            // empty string, and a non-array value leaves filter.Value unassigned.
                            if (condition.Value is Array)
                            {
                                string val = string.Empty;
                                if (condition.Value is int[])
                                {
                                    int[] tmp = condition.Value as int[];
                                    for (int i = 0; i < tmp.Length; i++)
                                    {
                                        int item = tmp[i];
                                        if (!string.IsNullOrEmpty(val))
                                            val += ", ";
                                        val += item.ToString();
                                    }
                                }
                                filter.Value = val;
                            }
                        }
                        else
                        {
                            // Enum values are stored as their Int32 value. Everything else,
                            // including null, is assigned as it is.
                            if (condition.Value != null && condition.Value is Enum)
                            {
                                filter.Value = Convert.ToInt32(condition.Value);
                            }
                            else
                                filter.Value = condition.Value;
                        }
                    }
                }
                if (level.ChildLevels.Count > 0)
                {
                    ApplyFilter(level.ChildLevels, collection, bind, core);
                }
            }
        }

        /// <summary>
        /// Mirrors the ordinary builder but under ParamsFilterRoot. A level that is not a parameter
        /// search is skipped together with its child levels, because continue also bypasses the
        /// recursion at the end of the loop.
        /// </summary>
        private void ApplyParamSearch(BindingList<FilterLevel> levels, BasicCollection collection, FilterBindOperator parentBind, BusinessCore core)
        {
            foreach (FilterLevel level in levels)
            {
                if (!level.IsParamSearch())
                    continue;

                FilterBindOperator bind = null;
                FilterBindOperator parentOperator = null;
                if (parentBind == null)
                    parentOperator = collection.DynamicSql.ParamsFilterRoot;
                else
                    parentOperator = parentBind;

                if (level.LogicalOperator == EnumLogicalOperator.NAND || level.LogicalOperator == EnumLogicalOperator.NOR)
                {
                    FilterBindOperator negation = parentOperator.AddFilterOperator(EnumBindOperator.NOT);
                    parentOperator = negation;
                }

                bind = parentOperator.AddFilterOperator(GetEnumBindOperator(level.LogicalOperator));

                foreach (SelectCondition condition in level.SelectConditions)
                {
                    if (condition.Constraint.IsParamSearch())
                    {
                        // A condition whose PropertyUID resolves to no Property is dropped, but
                        // the level's bind node created above stays in the tree.
                        Property property = core.GetProperty(condition.PropertyUID);
                        if (property == null)
                            continue;

                        // Each parameter condition adds two values to the same bind node: an
                        // equality on PropertyID with the property's IDProperty, followed by the
                        // actual comparison on the condition's own constraint.
                        WhereFilterValue filter = bind.AddFilterValue(core.Config.GetConstraint("PropertyID"));
                        filter.Value = property.IDProperty;
                        filter.CompareOperator = EnumCompareOperator.ISEQUAL;

                        WhereFilterValue filterParamFilter = bind.AddFilterValue(core.Config.GetConstraint(condition.Constraint.ConstraintName));
                        filterParamFilter.CompareOperator = GetEnumCompareOperator(condition.SearchOperator);
                        if (condition.SearchOperator == EnumSearchOperator.LIKE && condition.Value is string)
                        {
                            // Same pattern building as in ApplyFilter: escape "%", map "_" and
                            // "*", then wrap in "%"; an empty input becomes "%".
                            string likeValue = condition.Value.ToString().Trim().Replace("%", "[%]").Replace('_', '?').Replace('*', '%');
                            if (likeValue == string.Empty)
                                likeValue = "%";
                            else
                                likeValue = "%" + likeValue + "%";
                            filterParamFilter.Value = likeValue;
                        }
                        else if (condition.SearchOperator == EnumSearchOperator.STARTSWITH && condition.Value is string)
                        {
                            // STARTSWITH adds only a trailing "%", e.g. "x*" becomes "x%%".
                            string likeValue = condition.Value.ToString().Trim().Replace("%", "[%]").Replace('_', '?').Replace('*', '%');
                            if (likeValue == string.Empty)
                                likeValue = "%";
                            else
                                likeValue += "%";
                            filterParamFilter.Value = likeValue;
                        }
                        else if (condition.SearchOperator == EnumSearchOperator.INLIST)
                        {
                            // Only int arrays are joined as "1, 2, 3". Other arrays produce an
                            // empty string, and non-array values leave the value unassigned.
                            if (condition.Value is Array)
                            {
                                string val = string.Empty;
                                if (condition.Value is int[])
                                {
                                    int[] tmp = condition.Value as int[];
                                    for (int i = 0; i < tmp.Length; i++)
                                    {
                                        int item = tmp[i];
                                        if (!string.IsNullOrEmpty(val))
                                            val += ", ";
                                        val += item.ToString();
                                    }
                                }
                                filterParamFilter.Value = val;
                            }
                        }
                        else
                        {
                            // Enums are stored as their Int32 value and other values are passed
                            // through unchanged, matching ApplyFilter.
                            if (condition.Value != null && condition.Value is Enum)
                            {
                                filterParamFilter.Value = Convert.ToInt32(condition.Value);
                            }
                            else
                                filterParamFilter.Value = condition.Value;
                        }
                    }
                }
                if (level.ChildLevels.Count > 0)
                {
                    ApplyParamSearch(level.ChildLevels, collection, bind, core);
                }
            }
        }

        /// <summary>
        /// Reprezentuje nacitani tohoto filtru, tak ze jakekolick z constraints(vstupnich parametru) maji obsahovat
        /// neprazdnou hodnotu v SelectConditions.
        /// </summary>
        /// <param name="constraintNames">nazvy constraints(vstupnich parametru)</param>
        public bool ContainsConstraints(string[] constraintNames)
        {
            // True if any name is found by ContainsConstraint. An empty array gives false, and a
            // null array throws NullReferenceException in foreach.
            foreach (string constraintName in constraintNames)
                if (ContainsConstraint(constraintName))
                    return true;
            return false;
        }

        /// <summary>
        /// Reprezentuje nacitani tohoto filtru, tak ze constraint(vstupni parametr) ma obsahovat
        /// neprazdnou hodnotu v SelectConditions.
        /// </summary>
        /// <param name="constraintName">nazev constraint(vstupniho parametru) </param>
        public bool ContainsConstraint(string constraintName)
        {
            // Delegates to each top-level FilterLevel.ContainsConstraint and stops at the first
            // match.
            foreach (FilterLevel level in Levels)
                if (level.ContainsConstraint(constraintName))
                    return true;
            return false;
        }

        /// <summary>
        /// Vraci info, ze tento filtr ma aspon jednu booleovskou podminku bez hodnoty
        /// </summary>
        public bool NeedValue
        {
            get { return getNeedValue(); }
        }

        /// <summary>
        /// Indikuje informaci, ze filtr je mozno v ramci optimalizace pouzit jako fast.
        /// </summary>
        public bool IsFast
        {
            get { return isFast; }
            set { isFast = value; }
        }

        /// <summary>
        /// Metoda zjisti, zda filtr je mozne provest jako fast
        /// </summary>
        public bool CanBeFast()
        {
            // Float counts both float and double conditions; the counts are summed over all
            // top-level levels.
            int countFloat = 0;
            int countInt = 0;
            int countString = 0;
            int countDateTime = 0;

            foreach (FilterLevel level in Levels)
            {
                countFloat += level.getCountOfType(typeof(float), true);
                countFloat += level.getCountOfType(typeof(double), true);
                countInt += level.getCountOfType(typeof(int), true);
                countString += level.getCountOfType(typeof(string), true);
                countDateTime += level.getCountOfType(typeof(DateTime), true);
            }
            // True when there is at least one string condition and no numeric or date ones, or
            // when there are no strings and exactly one numeric or date condition. E.g. 2 strings
            // and 0 others gives true, 1 string and 1 int gives false, and no typed conditions at
            // all gives false.
            return (countString > 0 && countFloat + countInt + countDateTime == 0) ||
                countString == 0 && (countFloat + countInt + countDateTime == 1);
        }

      
        /// <summary>
        /// Uzitecna utilita, ktera rozdelena zadany string na operands.
        /// </summary>
        /// <param name="strValue">string k rozdeleni</param>
        /// <param name="firstValue">prvy operand</param>
        /// <param name="secondValue">druhy operand</param>
        /// <param name="op">serializovany operator</param>
        public static void SplitRange(string strValue, ref string firstValue, ref string secondValue, ref string op)
        {
            // && binds tighter than ||, so this branch handles text without "-", or text whose
            // only "-" is the leading one. E.g. "-5" takes this branch (IndexOf('-', 1) is -1),
            // while "-5-10" does not. A null strValue throws NullReferenceException.
            if (strValue.StartsWith("-") && strValue.IndexOf('-', 1) <= 0 || !strValue.Contains("-"))
            {
                // "<7" and "<=7" set only the upper bound, to "7". "- 7" (dash and space) is
                // treated like "<7": Substring(1) drops the dash and Trim removes the space.
                if (strValue.StartsWith("<") || strValue.StartsWith("- "))
                {
                    secondValue = strValue.Substring(strValue.StartsWith("<=") ? 2 : 1).Trim();
                    firstValue = "-999999999";
                    if (strValue.StartsWith("<="))
                        op = "<=";
                    else
                        op = "<";
                }
                else
                {
                    // Any other text is a lower bound, e.g. ">=3" gives firstValue "3" and op
                    // ">=". A plain "5" or "-5" keeps its text and gets op ">". The upper end is
                    // filled with int.MaxValue.
                    firstValue = strValue;
                    if (firstValue.StartsWith(">"))
                        firstValue = firstValue.Substring(firstValue.StartsWith(">=") ? 2 : 1).Trim();
                    secondValue = int.MaxValue.ToString();

                    if (strValue.StartsWith(">="))
                        op = ">=";
                    else
                        op = ">";
                }
            }
            else
            {
                // Only parts[0] and parts[1] are used, so "1-2-3" yields 1 and 2. E.g. "-5-10"
                // becomes "5-10", split, and then gets its sign restored to give -5 to 10.
                string[] parts = strValue.StartsWith("-") ? strValue.Substring(1).Split('-') : strValue.Split('-');
                firstValue = parts[0];
                secondValue = parts[1];
                // The leading sign is cut off before Split, so it is put back in
                // front of the first value.
                if (strValue.StartsWith("-"))
                    firstValue = "-" + firstValue;
                // An open upper end such as "10-" gives an empty second part, which is replaced by
                // int.MaxValue as text.
                if (string.IsNullOrEmpty(secondValue))
                    secondValue = int.MaxValue.ToString();
                op = "between";
            }
        }

        /// <summary>
        /// Unrecognised symbols, including the "between" produced by SplitRange, map to ISEQUAL.
        /// </summary>
        public static EnumSearchOperator StringToSearchOperator(string op)
        {
            switch (op)
            {
                case "=": return EnumSearchOperator.ISEQUAL;
                case ">": return EnumSearchOperator.HIGHER;
                case "<": return EnumSearchOperator.LESS;
                case ">=": return EnumSearchOperator.HIGHEREQUAL;
                case "<=": return EnumSearchOperator.LESSEQUAL;
                default:
                        return EnumSearchOperator.ISEQUAL;
            }
        }
    }
}
