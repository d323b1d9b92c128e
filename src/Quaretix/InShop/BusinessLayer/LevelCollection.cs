/*
 * Wraps a bindable collection of Level objects with its query setup and lookups. The constructor
 * that takes a Level owner adds the LEVELORDERING constraint to both the view filter and the
 * dynamic SQL. The Hidden and DisableLevelWithoutLangAttrs setters add or remove a where-filter
 * value on the view filter root, and only when the value changes. Language-attribute subqueries
 * are built lazily. Child level collections are cached in a dictionary keyed by parent level and
 * options, so repeated GetChildLevels calls with the same arguments reuse one
 * SubChildLevelCollection. The remaining methods scan the loaded items in index order.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelCollection : ProductBindCollection
    {
        /// <summary>
        /// Created on first read of QueryCollectionLang and kept for the life of this collection.
        /// </summary>
        private SubQueryPageCollection queryCollectionLang = null;
        /// <summary>
        /// int.MinValue marks that no query language has been set.
        /// </summary>
        private int _IDQueryLanguage = int.MinValue;
        /// <summary>
        /// Backing values for the filter toggles below. Each one mirrors whether that setter's
        /// filter value is currently applied to the view filter.
        /// </summary>
        private bool _Hidden = false;
        private bool _DisableLevelWithoutLangAttrs = false;

        public int IDQueryLanguage { get { return _IDQueryLanguage; } set { _IDQueryLanguage = value; } }

        public SubQueryPageCollection QueryCollectionLang
        {
            get
            {
                // The subquery links LevelLangAttrsCollection rows to these levels through the
                // "IDLevel" column.
                if (queryCollectionLang == null)
                    queryCollectionLang = new SubQueryPageCollection(this, typeof(LevelLangAttrsCollection), "IDLevel");
                return queryCollectionLang;
        }
        }

        public LevelCollection(BasicCollection ParentCollection):base(ParentCollection) {}

        public LevelCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }

        public LevelCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public LevelCollection(BusinessCore inpBussinessCore, string inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
            // Two separate Ordering instances are built from the same constraint, so the view
            // filter and the dynamic SQL each get their own object in their ordering lists.
            DynSql.Ordering newOrder = new DynSql.Ordering(_BusinessCore.Config.Constraints["LEVELORDERING"] as BusinessConfig.ConstraintDef);
            ViewFilter.Ordering.Add(newOrder);

            // Implicitne podminky na tridu filtru
            newOrder = new DynSql.Ordering(_BusinessCore.Config.Constraints["LEVELORDERING"] as BusinessConfig.ConstraintDef);
            DynamicSql.Ordering.Add(newOrder);
        }

        public string AddProductCountInLevel()
        {
            // Returns the same constraint name it registered, so a caller can use the returned
            // string as the subquery's name.
            AddNewSubQuery(_BusinessCore.Config.GetConstraint("ProductCountInLevel"));
            return "ProductCountInLevel";
        }

        public string AddAllProductCountInLevel()
        {
            AddNewSubQuery(_BusinessCore.Config.GetConstraint("ProductsAllICountInLevel"));
            return "ProductsAllICountInLevel";
        }

        public bool Hidden
        {
            get { return _Hidden; }
            set
            {
                // Unchanged values return early, so setting the same value twice never adds a
                // second filter value.
                if (_Hidden != value)
                {
                    DynSql.WhereFilterValue filterValue;
                    if (value)
                    {
                        // An existing hidden ISEQUAL filter is reused, and only its operator and
                        // value are reset. A new one is added from the "Hidden" constraint only
                        // when none is applied.
                        if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("hidden", DynSql.EnumCompareOperator.ISEQUAL)) == null)
                            filterValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Hidden"));
                        filterValue.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                        // With the flag on, the view filter is narrowed to rows whose hidden
                        // column equals 1.
                        filterValue.Value = "1";
                    }
                    else
                    {
                        // Turning the flag off removes only a hidden filter that uses ISEQUAL; a
                        // hidden filter with another operator stays in place.
                        if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("hidden", DynSql.EnumCompareOperator.ISEQUAL)) != null)
                            ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
                    }
                    _Hidden = value;
                }
            }
        }


        public bool DisableLevelWithoutLangAttrs
        {
            get { return _DisableLevelWithoutLangAttrs; }
            set
            {
                // Same pattern as Hidden: act only on a change, reuse an applied filter, and
                // remove it when the flag goes off.
                if (_DisableLevelWithoutLangAttrs != value)
                {
                    DynSql.WhereFilterValue filterValue;
                    if (value)
                    {
                        // The IsNotNull filter is built from the "IDLevelLangAttrs" constraint, the
                        // one the check and the removal look for.
                        if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("IDLevelLangAttrs", DynSql.EnumCompareOperator.ISNOTNULL)) == null)
                            filterValue = ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevelLangAttrs"));
                        // ISNOTNULL takes no compare value, so unlike Hidden no Value is assigned.
                        filterValue.CompareOperator = DynSql.EnumCompareOperator.ISNOTNULL;                        
                    }
                    else
                    {
                        if ((filterValue = ViewFilter.FilterRoot.IsAppliedConstr("IDLevelLangAttrs", DynSql.EnumCompareOperator.ISNOTNULL)) != null)
                            ViewFilter.FilterRoot.RemoveFilterValue(filterValue);
                    }
                    _DisableLevelWithoutLangAttrs = value;
                }
            }
        }

        /// <summary>
        /// Holds the IDLevel that _LevelLangAttrs was built for. int.MinValue means nothing has
        /// been built yet.
        /// </summary>
        private int LevelLangID = int.MinValue;
        private SubQueryPageCollection _LevelLangAttrs = null;

        /// <summary>
        /// Only the collection for the last IDLevel is cached; asking for another ID builds a new
        /// one in its place. The ID is compared against the "IDLevel" constraint.
        /// </summary>
        public SubQueryPageCollection GetLevelLangs(int IDLevel)
        {
            if (_LevelLangAttrs != null && LevelLangID == IDLevel)
                return _LevelLangAttrs;
            else
            {
                this._LevelLangAttrs = new SubQueryPageCollection(this, typeof(LevelLangAttrsCollection), "IDLevel");
                // The filter goes on the new subquery's own DynamicSql, not on this collection's
                // query, so each cached subquery is limited to one level.
                DynSql.WhereFilterValue whereValue = _LevelLangAttrs.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevel"));
                whereValue.Value = IDLevel;
                whereValue.CompareOperator = DynSql.EnumCompareOperator.ISEQUAL;
                LevelLangID = IDLevel;
                return this._LevelLangAttrs;
            }

        }

        #region caching

        public override bool CanBeCached()
        {
            // In XML feed mode, caching is allowed only when the collection belongs to a Level;
            // otherwise the base rule decides.
            if (_BusinessCore.XmlFeedMode)
                return
                    _ParentObject != null &&
                    _ParentObject is Level;
            else
                return base.CanBeCached();
        }

        #endregion

        #region get child collection

        /// <summary>
        /// Maps an option key to the SubChildLevelCollection built for it. It is created on the
        /// first GetChildLevels call.
        /// </summary>
        Dictionary<string, SubChildLevelCollection> _subChildCollectionsTable;

        internal virtual LevelCollection GetChildLevels(Level level)
        {
            // Defaults: hide hidden and empty levels, no extra where parameters, no custom
            // ordering, no constraint callback.
            return GetChildLevels(level, false, false, String.Empty, String.Empty, null);
        }


        internal LevelCollection GetChildLevels(Level level, bool showhidden, bool showempty, string whereparams, string levelordering, SetLevelCollectionConstraintsDelegate onSetConstraints)
        {
            
            if(_subChildCollectionsTable==null)
            {
                _subChildCollectionsTable = new Dictionary<string, SubChildLevelCollection>();
            }

            // Example: IDParentLevel 12, showhidden false, showempty true, empty whereparams and
            // levelordering "Name" give "12:False.True..Name", which becomes "12:false.true..name"
            // after lowercasing. The key uses the parent's ID, so sibling levels share one entry.
            string key = level.IDParentLevel.ToString() + ":" + showhidden.ToString() + "." + showempty.ToString() + "." + whereparams + "." + levelordering;
            // Lowercasing means where parameters or orderings that differ only in letter case
            // share one cached collection.
            key = key.ToLower();
            bool created = false;

            SubChildLevelCollection simpleChildColl = null;
            if(_subChildCollectionsTable.ContainsKey(key))
                simpleChildColl=_subChildCollectionsTable[key];

            if (simpleChildColl == null)
            {
                created = true;

                // The shared collection is owned by the parent level, because it is reused for all
                // children of that parent.
                simpleChildColl = new SubChildLevelCollection(BusinessCore, "SubChildLevels", level.ParentLevel);

                if (onSetConstraints != null)
                    simpleChildColl = onSetConstraints(simpleChildColl, showhidden, showempty, whereparams, levelordering) as SubChildLevelCollection;

                _subChildCollectionsTable.Add(key, simpleChildColl);
            }

            // Lookup is delegated to the cached collection for every call, whether or not it was
            // just created.
            LevelCollection lc = simpleChildColl.GetChildLevels(level);
            // Timing and query text are copied only on the call that created the shared
            // collection. Later hits return lc without them.
            if (created)
            {
                lc.OpeningTime = simpleChildColl.OpeningTime;
                lc.UsedQuery = simpleChildColl.UsedQuery;
            }
            return lc;
        }

        #endregion

        public void RemoveLevelType(EnumLevelType levelType)
        {
            // Walks backwards so that RemoveAt does not shift items that are still to be visited.
            // Null entries are skipped.
            for (int i = Count - 1; i >= 0; i--)                
            {
                Level level = this[i];
                if (level != null && level.Type == (short)levelType)
                    RemoveAt(i);
            }
        }

        public Level FindByTypeAndIDLevel(EnumLevelType levelType, int IDLevel)
        {

            for (int i = 0; i < Count; i++)
            {
                Level level = this[i];
                // Level.Type is a short, so the enum is cast before comparing. The first level
                // matching both ID and type wins.
                if (level.IDLevel == IDLevel && level.Type == (short)levelType)
                    return level;
            }
            return null;
        }


        public Level FindByType(EnumLevelType levelType)
        {

            for (int i = 0; i < Count; i++)
            {
                Level level = this[i];
                // Returns only the first level of the type, in collection order.
                if (level.Type == (short)levelType)
                    return level;
            }
            return null;
        }


        public Level FindByCategorization(int idCategorization)
        {
            for (int i = 0; i < Count; i++)
            {
                Level level = this[i];
                // A level with no categorization throws ELevelHasNotCategorization on access. The
                // catch skips that level so the scan goes on to the next one.
                try
                {
                    if (level.Categorization != null && level.Categorization.IDLevel == idCategorization)
                        return level;
                }
                catch (InShop.Misc.Exceptions.ELevelHasNotCategorization)
                { }
            }

            return null;
        }

        public Level FindByDepartment(int idDepartment)
        {
            for (int i = 0; i < Count; i++)
            {
                Level level = this[i];
                // Compares the department's IDLevel, not the level's own ID. Levels whose
                // Department is null are skipped.
                if (level.Department != null && level.Department.IDLevel == idDepartment)
                    return level;
            }

            return null;
        }

        public Level this[int index]
        {
            // The cast assumes every stored object is a Level.
            get { return (Level)GetObject(index); }
        }
    }
}
