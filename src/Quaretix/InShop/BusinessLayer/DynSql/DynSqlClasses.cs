/*
 * Picks which configured read query, either a stored procedure or a dynamic SQL template, will
 * serve a collection request, and passes it the runtime settings. DynSql holds the request
 * conditions: filters, parameter filters, ordering, selected fields, tree depth and the
 * IN-argument list. It caches the chosen SqlProcedure. The filter roots, OrderingSet and
 * SelectedFields raise OnChangedAttrs, and DynSql handles that by dropping the cache, so the next
 * SqlProcedure read selects again. Selection gathers candidates in two passes, keeps those
 * covering the selected fields, orders them with one of the IComparer classes and takes one.
 * OrderingSet keeps orderings unique by constraint name and renders them to ORDER BY and join
 * text.
 */
using System;
using System.Collections;
using System.Text;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Thrown by AddParameter when getDBType has no SqlDbType for the given CLR type; the message
    /// carries the parameter name and the type's Name.
    /// </summary>
    public class EUnknownParameterType : Exception
    {
        public EUnknownParameterType(string paramName, string paramType) :
            base(string.Format("Unknown db type of parameter {0}: {1}",paramName, paramType))
        {

        }
    }

    public class SqlParameters : List<SqlParameter>
    {
        /// <summary>
        /// Builds new SqlParameter objects carrying each parameter's name and value, so the two
        /// lists never hold the same parameter instance.
        /// </summary>
        public SqlParameters Copy()
        {
            SqlParameters newItem = new SqlParameters();
            foreach (SqlParameter item in this)
            {
                SqlParameter i = new SqlParameter(item.ParameterName, item.DbType);
                i.Value = item.Value;
                newItem.Add(i);
            }
            return newItem;
        }
    }


	/// <summary>
	/// All query conditions live here, and the chosen procedure is rebuilt lazily from them; the
	/// runtime settings are written onto that procedure each time it is read.
	/// </summary>
	public class DynSql
	{
        #region Members

        public delegate void ChangeAttrs(EventArgs Args);

        /// <summary>
        /// Resolved once in the constructor; its SqlQueries list supplies the candidates, and
        /// GetQuery resolves each one to its config.
        /// </summary>
        private BusinessCollectionConfig _CollConfig;
        private int _IDOwner = 0;
        private int _CurrentLangID = 0;
        private int _DefaultLanguageID = 0;
        private int _PriceContextID = 1;
        private int _RandomCount = 0;
        /// <summary>
        /// Forwarded to the chosen procedure as Rnds on every SqlProcedure read.
        /// </summary>
        private int[] _RndIndexs = null;
        private bool _ForCurrentLang = false;
        private bool _ForExchange = false;
        /// <summary>
        /// Whether this is null decides which candidates qualify: a non-null list admits only
        /// configs with InOperatorSupported, and null admits only those without it.
        /// </summary>
        private System.Array _InArgs;
        /// <summary>
        /// Any value above zero admits only tree queries; zero admits only non-tree queries.
        /// </summary>
        private int _LevelsCount = 0;
        /// <summary>
        /// Cached selection; null means the next SqlProcedure read runs the full selection again.
        /// </summary>
        private SqlProcedure _SqlProcedure = null;
        private int _CurrentUserID;
        private FilterRoot _FilterRoot = new FilterRoot();
        /// <summary>
        /// When it has child items, selection takes the first candidate whose config has
        /// ParamSearchSupported instead of using the server-local rules.
        /// </summary>
        private FilterRoot _ParamsFilterRoot = new FilterRoot();
        private SelectedFields _SelectedFields = new SelectedFields();
        private OrderingSet _OrderingSet = new OrderingSet();
        private string _ExchangeID;
        private bool _ServerMode;
        private DateTime _ExportFrom;
        /// <summary>
        /// With _ExportFrom left at its default of DateTime.MinValue, the default export range is
        /// unbounded at both ends.
        /// </summary>
        private DateTime _ExportTo = DateTime.MaxValue;
        private EnumExportMode _ExportMode;
        private SqlParameters _sqlParameters;

        private string _ParamsCombinedKey;

        private string _IncludeJoin;
        private bool _IsCombinedPropertyKeyQueryEnabled;
        /// <summary>
        /// Count-only dynamic SQL configs are candidates only while this is true.
        /// </summary>
        private bool _CountOnly;
       
        #endregion


        #region Properties
        public BusinessCollectionConfig CollConfig
		{
			get {return _CollConfig;}
		}
		
		/// <summary>
		/// Setting this or the other plain properties does not clear the cached procedure; the
		/// values are still copied onto it on every SqlProcedure read.
		/// </summary>
		public int IDOwner
		{
			get {return _IDOwner;}
			set {_IDOwner = value;}
		}
		
		public int CurrentLangID
		{
			get {return _CurrentLangID;}
			set {_CurrentLangID = value;}
		}

        public int DefaultLangID
        {
            get { return _DefaultLanguageID; }
            set { _DefaultLanguageID = value; }
        }

        public int PriceContextID
        {
            get { return _PriceContextID; }
            set { _PriceContextID = value; }
        }

		public int RandomCount
		{
			get {return _RandomCount;}
			set {_RandomCount = value;}
		}
		
		public int[] RndIndexs
		{
			get {return _RndIndexs;}
			set {_RndIndexs = value;}
		}
		
		/// <summary>
		/// Used only while sorting during selection; its setter does not clear the cache, so a
		/// change takes effect only after some other change drops the cached procedure. LevelsCount
		/// and ForExchange behave the same way.
		/// </summary>
		public bool ForCurrentLang
		{
			get {return _ForCurrentLang;}
			set {_ForCurrentLang = value;}
		}

		public int LevelsCount
		{
			get {return _LevelsCount;}
			set {_LevelsCount = value;}
		}
		
		public bool ForExchange
		{
			get {return _ForExchange;}
			set {_ForExchange = value;}
		}
		
		/// <summary>
		/// Ordering.Clear raises OnChangedAttrs, which drops the cached procedure, so the next read
		/// selects again from an empty condition set. RandomCount becomes -1 here, while a new
		/// instance starts at 0.
		/// </summary>
		public void ClearConditions()
		{
			this.FilterRoot.ChildItems.Clear();
			this.FilterRoot.EnumOperator = EnumBindOperator.AND;
			this.FilterRoot.Parametres = null;

            this.ParamsFilterRoot.ChildItems.Clear();
            this.ParamsFilterRoot.EnumOperator = EnumBindOperator.AND;

            this.Ordering.Clear();
			this.SelectedFields.Clear();
			this.LevelsCount = 0;
			this.ForCurrentLang = false;
			this.RandomCount = -1;
		}

		/// <summary>
		/// The order of this list becomes each candidate's Priority within its pass, and that
		/// Priority breaks ties in every comparer.
		/// </summary>
		public List<CollectionSqlQuery> AvalaibleQueries
		{
			get {return _CollConfig.SqlQueries;}
		}

		public FilterRoot FilterRoot
		{
			get { return _FilterRoot;}
		}

        public FilterRoot ParamsFilterRoot
        {
            get { return _ParamsFilterRoot; }
        }

        public string ParamsCombinedKey
        {
            get { return _ParamsCombinedKey; }
            set { _ParamsCombinedKey = value; }
        }

		/// <summary>
		/// Setting InArgs, to null or to a list, clears the cached procedure and raises the change.
		/// </summary>
		public System.Array InArgs
		{
			get {return _InArgs;}
			set 
			{
				_InArgs = value;
				ServeChangedAttrs(EventArgs.Empty);
			}
		}

		public SelectedFields SelectedFields
		{
			get {return _SelectedFields;}
		}

		public OrderingSet Ordering
		{
			get {return _OrderingSet;}
		}


        public int CurrentUserID
        {
            get { return _CurrentUserID; }
        }



        /// <summary>
        /// Every read goes through SelectProcedure, which reuses the cache but reapplies the
        /// runtime settings; the result is null when no candidate qualifies.
        /// </summary>
        public SqlProcedure SqlProcedure
        {
			get
			{
				return this.SelectProcedure();
			}
        }

		#endregion

		#region Constructor
        /// <summary>
        /// The collection identity is upper-cased before lookup. Subscribing to all four condition
        /// objects lets any change to them clear the cached procedure.
        /// </summary>
        public DynSql(Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessLayerConfig Config, string CollectionIdentity,int CurrentUserID, int IDOwner, int CurrentLangID)
		{
            this._CollConfig = (BusinessCollectionConfig)Config.Collections[CollectionIdentity.ToUpper()];
            _CurrentUserID = CurrentUserID;
			this._IDOwner = IDOwner;
            this._FilterRoot.OnChangedAttrs += new FilterBindOperator.ChangeAttrs(ServeChangedAttrs);
            this._ParamsFilterRoot.OnChangedAttrs += new FilterBindOperator.ChangeAttrs(ServeChangedAttrs);
            this._OrderingSet.OnChangedAttrs += new OrderingSet.ChangeAttrs(ServeChangedAttrs);
            this._SelectedFields.OnChangedAttrs += new SelectedFields.ChangeAttrs(ServeChangedAttrs);
            this._CurrentLangID = CurrentLangID;
        }

        /// <summary>
        /// Keeps the caller's filter, ordering and field objects by reference. Changes made through
        /// the caller's references therefore also clear this instance's cache. ParamsFilterRoot
        /// stays the instance's own fresh one.
        /// </summary>
        public DynSql(Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessLayerConfig Config, string CollectionIdentity,int CurrentUserID, int IDOwner, int CurrentLangID,
            FilterRoot FilterRoot, OrderingSet Ordering, SelectedFields selFields)
        {
            this._CollConfig = (BusinessCollectionConfig)Config.Collections[CollectionIdentity.ToUpper()];
            _CurrentUserID = CurrentUserID;
            this._IDOwner = IDOwner;
            this._FilterRoot = FilterRoot;
            this._OrderingSet = Ordering;
            this._SelectedFields = selFields;

            this._SelectedFields.OnChangedAttrs += new SelectedFields.ChangeAttrs(ServeChangedAttrs);
            this._FilterRoot.OnChangedAttrs += new FilterBindOperator.ChangeAttrs(ServeChangedAttrs);
            this._ParamsFilterRoot.OnChangedAttrs += new FilterBindOperator.ChangeAttrs(ServeChangedAttrs);
            this._OrderingSet.OnChangedAttrs += new OrderingSet.ChangeAttrs(ServeChangedAttrs);

            this._CurrentLangID = CurrentLangID;
        }

        /// <summary>
        /// Same as the previous constructor, but the parameter filter root is supplied by the
        /// caller too.
        /// </summary>
        public DynSql(Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessLayerConfig Config, string CollectionIdentity,int CurrentUserID, int IDOwner, int CurrentLangID,
            FilterRoot FilterRoot, FilterRoot ParamsFilterRoot, OrderingSet Ordering, SelectedFields selFields)
        {
            this._CollConfig = (BusinessCollectionConfig)Config.Collections[CollectionIdentity.ToUpper()];
            _CurrentUserID = CurrentUserID;
            this._IDOwner = IDOwner;
            this._FilterRoot = FilterRoot;
            this._ParamsFilterRoot = ParamsFilterRoot;
            this._OrderingSet = Ordering;
            this._SelectedFields = selFields;

            this._SelectedFields.OnChangedAttrs += new SelectedFields.ChangeAttrs(ServeChangedAttrs);
            this._FilterRoot.OnChangedAttrs += new FilterBindOperator.ChangeAttrs(ServeChangedAttrs);
            this._ParamsFilterRoot.OnChangedAttrs += new FilterBindOperator.ChangeAttrs(ServeChangedAttrs);
            this._OrderingSet.OnChangedAttrs += new OrderingSet.ChangeAttrs(ServeChangedAttrs);

            this._CurrentLangID = CurrentLangID;
        }
		#endregion		

        #region Methods
		/// <summary>
		/// Drops the cache first, so a handler of OnChangedAttrs that reads SqlProcedure already
		/// gets a fresh selection.
		/// </summary>
		private void ServeChangedAttrs(EventArgs Args)
		{
			this._SqlProcedure = null;
			if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
		}

		public event ChangeAttrs OnChangedAttrs;

		/// <summary>
		/// Returns the cached choice while one exists; any change to filters, ordering, selected
		/// fields or InArgs clears the cache through ServeChangedAttrs, so the next call
		/// chooses again.
		/// </summary>
		private SqlProcedure SelectProcedure()
		{
			if (this._SqlProcedure == null)
			{
				// RichProcedures gathers candidates from both passes, with stored procedures
				// first. SmallProcedures keeps those whose field list also covers the selected
				// fields.
				ArrayList RichProcedures = new ArrayList();
                ArrayList SmallProcedures = new ArrayList();
                foreach (CollectionSqlQuery Query in AvalaibleQueries)
				{
                    CollectionSqlQuery collQuery = Query;
					SqlReadQueryConfig currQuery = this._CollConfig.GetQuery(collQuery);
					// A query named by the collection but unknown to the query config stops
					// selection entirely. This pass visits every query, so the second pass never
					// meets an unresolved one.
					if (currQuery == null)
						throw new EQueryMissing(string.Format("SQL Query '{0}' assigned to collection '{1}' not defined in sqlquery_cfg.xml.",
							collQuery.Identity,this._CollConfig.Name));

					// Example: LevelsCount 2 makes the right side true, so only configs with
					// IsTreeQuery pass; LevelsCount 0 admits only non-tree configs.
					if (currQuery.IsTreeQuery == (this._LevelsCount > 0))
					{
						if (currQuery is StoreProcedureConfig)
						{
							if ((this._InArgs != null && currQuery.InOperatorSupported) ||
								(this._InArgs == null && !currQuery.InOperatorSupported))
							{
                                // Stored procedures need an exact match: the same filter bind
                                // operator and the same ordering list, item by item in order.
                                if (CompareToProcedure(this._FilterRoot, this._OrderingSet, (StoreProcedureConfig)currQuery))
                                {
                                    RichProcedures.Add(new SqlProcedure(this._FilterRoot,this._ParamsFilterRoot,  this._OrderingSet, currQuery, Query.MappedTables, this._CurrentUserID));
                                }
							}
						}
					}
				}

                foreach (CollectionSqlQuery Query in AvalaibleQueries)
                {
                    CollectionSqlQuery collQuery = Query;
                    SqlReadQueryConfig currQuery = this._CollConfig.GetQuery(collQuery);
                    if (currQuery.IsTreeQuery == (this._LevelsCount > 0))
                    {
                        if (currQuery is DynSqlConfig)
                        {
                            // A count-only config is skipped unless this request has CountOnly
                            // set.
                            if (currQuery.CountOnly && !this.CountOnly)
                            {
                                continue;
                            }
                            if ((this._InArgs != null && currQuery.InOperatorSupported) ||
                                (this._InArgs == null && !currQuery.InOperatorSupported))
                            {
                                // Dynamic SQL is looser than stored procedures: each filter and
                                // each ordering only has to appear among the config's available
                                // constraints.
                                if (this.CompareToDynSql(_FilterRoot, _OrderingSet, (DynSqlConfig)currQuery))
                                    RichProcedures.Add(new SqlProcedure(this._FilterRoot, this._ParamsFilterRoot, this._OrderingSet, currQuery, Query.MappedTables, this._CurrentUserID));
                            }
                        }
                    }
                }
				
				bool ActiveServerLocalSqlProcedures = false;
                // Priority records the gathering order. Example: two stored procedures and one
                // dynamic config get 0, 1 and 2, so stored procedures win ties in the comparers.
                for (int i = 0; i < RichProcedures.Count; i++)
				{
					SqlProcedure Proc = (SqlProcedure)RichProcedures[i];
					Proc.Priority = i;
					if (Proc.IsStoreProcedure())
					{
                        // The field check uses the stored procedure's fixed SelectFields and,
                        // below, the dynamic config's AvalaibleSelectFields.
                        if (this._SelectedFields.CompareToAvailableSelectFields(((StoreProcedureConfig)Proc.QueryConfig).SelectFields))
						{
							SmallProcedures.Add(Proc);
							if (Proc.QueryConfig.ServerLocal != EnumServerLocalUsage.NONE) ActiveServerLocalSqlProcedures = true;
						}
					}
					else
					{
                        if (this._SelectedFields.CompareToAvailableSelectFields(((DynSqlConfig)Proc.QueryConfig).AvalaibleSelectFields))
						{
							SmallProcedures.Add(Proc);
							if (Proc.QueryConfig.ServerLocal != EnumServerLocalUsage.NONE) ActiveServerLocalSqlProcedures = true;
						}
					}
				}
				// At most one of these sorts runs, and the language sort wins when both flags are
				// set. Ties fall back to Priority, so the unstable ArrayList.Sort still yields a
				// fixed order.
				if (this.ForCurrentLang)
				{
					ProceduresLanguageDependedComparer comparer = new ProceduresLanguageDependedComparer();
					SmallProcedures.Sort(comparer);
				}
				else if (this._ForExchange)
				{
					ProceduresForExchangeComparer comparer = new ProceduresForExchangeComparer();
					SmallProcedures.Sort(comparer);
				}
                // The cache is still null inside this block, so this only checks that a candidate
                // exists; with none, the method returns null.
                if (this._SqlProcedure == null && SmallProcedures.Count > 0)
                {
                    //if procedure isnt already choosed

                    if (_ParamsFilterRoot.ChildItems != null && _ParamsFilterRoot.ChildItems.Count > 0)
                    {
                        //try to search first query which has the paramValue implementation
                        for (int i = 0; i < SmallProcedures.Count; i++)
                        {

                            // If no candidate supports parameter search, nothing is chosen and
                            // null is returned even though candidates exist.
                            if (((SqlProcedure)SmallProcedures[i]).QueryConfig.ParamSearchSupported)
                            {
                                _SqlProcedure = (SqlProcedure)SmallProcedures[i];
                                _SqlProcedure.SelectedFields = this._SelectedFields;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The server-local ordering applies only when some candidate is
                        // server-local, there is a choice among several, and the request is not
                        // for exchange.
                        if (ActiveServerLocalSqlProcedures && SmallProcedures.Count > 1 && !this._ForExchange)
                        {
                            IComparer comparer = new ProceduresServerLocalComparer();
                            // The language-aware variant also puts language-dependent procedures
                            // first within each server-local kind.
                            if (this.ForCurrentLang) comparer = new ProceduresServerLangLocalComparer();
                            SmallProcedures.Sort(comparer);
                            for (int i = 0; i < SmallProcedures.Count; i++)
                            {
                                SqlProcedure candProc = (SqlProcedure)SmallProcedures[i];
                                // NONE always qualifies. ONSERVERLOCAL needs the candidate's
                                // ServerMode to be true, and ONSERVERLOCALCONST needs it to be
                                // false.
                                if (candProc.QueryConfig.ServerLocal == EnumServerLocalUsage.NONE || (candProc.QueryConfig.ServerLocal == EnumServerLocalUsage.ONSERVERLOCAL && candProc.ServerMode)
                                    || (candProc.QueryConfig.ServerLocal == EnumServerLocalUsage.ONSERVERLOCALCONST && !candProc.ServerMode))
                                {
                                    this._SqlProcedure = (SqlProcedure)SmallProcedures[i];
                                }
                                // The break runs after the first sorted candidate whether or not
                                // it qualified.
                                break;
                            }
                        }

                        // The fallback is the first entry of the sorted list.
                        if (this._SqlProcedure == null) this._SqlProcedure = (SqlProcedure)SmallProcedures[0];
                        this._SqlProcedure.SelectedFields = this._SelectedFields;
                    }
                }
                
				
			}
			
			// This runs on every call, cached or not, so settings changed since the selection
			// reach the procedure.
			if (this._SqlProcedure != null)
			{
                this._SqlProcedure.Rnds = this.RndIndexs;
				this._SqlProcedure.OwnerID = this._IDOwner;
				this._SqlProcedure.InOperatorList = this._InArgs;
                this._SqlProcedure.CurrentLanguageID = this._CurrentLangID;
                this._SqlProcedure.DefaultLanguageID = this._DefaultLanguageID;
                this._SqlProcedure.ForExchange = this._ForExchange;
				this._SqlProcedure.ExportMode = this.ExportMode;
				this._SqlProcedure.ExportFrom = this.ExportFrom;
				this._SqlProcedure.ExportTo = this.ExportTo;
				this._SqlProcedure.ExchangeID = this.ExchangeID;
				this._SqlProcedure.ServerMode = this.ServerMode;
                this._SqlProcedure.IncludeJoin = this.IncludeJoin;
                // Fresh copies are handed over on each read, so later AddParameter calls do not
                // alter parameter objects already given to the procedure.
                if (this.SqlParameters != null)
                    this._SqlProcedure.SqlParameters = this.SqlParameters.Copy();
                else this._SqlProcedure.SqlParameters = null;                
			}
			return this._SqlProcedure;
		}

		public string ExchangeID
		{
			get {return _ExchangeID;}
			set{_ExchangeID = value;}
		}

		public bool ServerMode
		{
			get {return _ServerMode;}
			set{_ServerMode = value;}
		}

		public DateTime ExportFrom
		{
			get{return _ExportFrom;}
			set{_ExportFrom = value;}
		}

		public DateTime ExportTo
		{
			get{return _ExportTo;}
			set{_ExportTo = value;}
		}

		public EnumExportMode ExportMode
		{
			get {return _ExportMode;}
			set {_ExportMode = value;}
		}

        /// <summary>
        /// Both checks must pass. The ordering check runs only when the filters fit the config's
        /// available where constraints.
        /// </summary>
        private bool CompareToDynSql(FilterBindOperator inpFilterBindOperator, OrderingSet Ordering, DynSqlConfig DynSqlCfg)
        {
            bool Result;
            Result = inpFilterBindOperator.CompareToAvalaibleConstraints(DynSqlCfg.AvalaibleWhereConstraints);
            if (Result)
            {
                Result = Ordering.CompareToAvalaibleOrdering(DynSqlCfg.AvalaibleOrderByConstraints);
            }
            return Result;
        }
        /// <summary>
        /// The filter tree must match the procedure's bind operator, and the ordering must match
        /// its OrderByConstraints exactly.
        /// </summary>
        private bool CompareToProcedure(FilterBindOperator inpFilterBindOperator,  OrderingSet Ordering, StoreProcedureConfig storeProcCfg)
		{
			bool Result;
			Result = inpFilterBindOperator.CompareFilterOperator(storeProcCfg.BindOperator);
			if (Result)
			{
				Result = this.CompareOrdering(Ordering, storeProcCfg.OrderByConstraints);
			}
			return Result;
		}

		/// <summary>
		/// Count and position must both match. Example: ordering [Name, Price] against constraints
		/// [Price, Name] fails at index 0.
		/// </summary>
		private bool CompareOrdering(OrderingSet inOrdering, List<OrderByConstraint> OrderByConstraints)
		{
			bool Result = inOrdering.Count == OrderByConstraints.Count;
			if (Result)
			{
				for (int i = 0; i < inOrdering.Count; i++)
				{
					if (!inOrdering[i].CompareToOrdering(OrderByConstraints[i])) return false;
				}
			}
			return Result;
		}

        public string IncludeJoin
        {
            get { return _IncludeJoin; }
            set { _IncludeJoin = value; }
        }

        public SqlParameters SqlParameters
        {
            get
            {
                return _sqlParameters;
            }
            set
            {
                _sqlParameters = value;
            }
        }

        /// <summary>
        /// Adds a parameter to collection of Sql input parameters.
        /// If parameter exists, it's value is replaced.
        /// </summary>
        /// <param name="paramName">Wanted parameter name.
        /// Set name to complete match with stored procedure.</param>
        /// <param name="paramValue">Value of the parameter</param>
        /// <param name="type">Type of given parameter.</param>
        /// <exception cref="EUnknownParameterType">When unknown type of parameter is added.</exception>
        public void AddParameter(string paramName, object paramValue, Type type)
        {
            if (this._sqlParameters == null)
                this._sqlParameters = new SqlParameters();

            //Find parameter
            foreach (SqlParameter param in this._sqlParameters)
            {
                // The name match ignores case, so "@Id" replaces "@ID". The new value is stored as
                // given, without conversion, and the type argument is ignored.
                if (param.ParameterName.ToLower() == paramName.ToLower())
                {
                    param.Value = paramValue;
                    return;
                }            
            }
            // The type is checked only for new parameters; an unmapped type throws, though the
            // list may already have been created above.
            SqlDbType? dbtype = getDBType(type);
            if(dbtype.HasValue)
            {
                SqlParameter newParam = new SqlParameter(paramName,
                    dbtype.Value);
                // The value is converted to the stated CLR type, for example "42" with typeof(int)
                // becomes 42; if the conversion fails, ChangeType throws and nothing is added.
                newParam.Value = Convert.ChangeType(paramValue, type);

                this._sqlParameters.Add(newParam);
            }
            else
                throw new EUnknownParameterType(paramName, type.Name);

        }

        /// <summary>
        /// Maps exactly six CLR types. Example: typeof(long) is Int64 and gives BigInt, while
        /// typeof(decimal) gives null.
        /// </summary>
        private SqlDbType? getDBType(Type type)
        {
            if(type == typeof(string))
                return SqlDbType.NVarChar;
            if(type == typeof(int))
                return SqlDbType.Int;
            if (type == typeof(double))
                return SqlDbType.Float;
            if(type == typeof(DateTime))
                return SqlDbType.DateTime;
            if(type == typeof(bool))
                return SqlDbType.Bit;
            if (type == typeof(Int64))
                return SqlDbType.BigInt;
            return null;
        }

        public bool IsCombinedPropertyKeyQueryEnabled
        {
          get { return _IsCombinedPropertyKeyQueryEnabled; }
          set {_IsCombinedPropertyKeyQueryEnabled = value;}
        }

        /// <summary>
        /// Reports whether a procedure is cached, without triggering selection.
        /// </summary>
        public bool SqlProcedureSelected
        {
            get
            {
                return !(this._SqlProcedure == null);
            }
        }

        public bool CountOnly
        {
            get { return _CountOnly; }
            set { _CountOnly = value; }
        }

        #endregion
	}

    /// <summary>
    /// Puts language-dependent procedures before the others; within each group the lower Priority
    /// comes first.
    /// </summary>
    public class ProceduresLanguageDependedComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            SqlProcedure spl1, spl2;
            if (x is SqlProcedure)
                spl1 = x as SqlProcedure;
            else throw new ArgumentException("Object is not of type SqlProcedure.");
            if (y is SqlProcedure)
                spl2 = y as SqlProcedure;
            else throw new ArgumentException("Object is not of type SqlProcedure.");

            // Example: with A independent at Priority 0 and B dependent at Priority 3, B sorts
            // first; if both are dependent, A sorts first.
            if (spl1.QueryConfig.IsLanguageDepend && spl2.QueryConfig.IsLanguageDepend || (!spl1.QueryConfig.IsLanguageDepend && !spl2.QueryConfig.IsLanguageDepend))
            {
                if (spl1.Priority < spl2.Priority) return -1;
                else if (spl1.Priority > spl2.Priority) return 1;
                else return 0;
            }
            else return (spl1.QueryConfig.IsLanguageDepend) ? -1 : 1;
        }
    }

    /// <summary>
    /// Same scheme as the language comparer, keyed on the config's ForExchange flag.
    /// </summary>
    public class ProceduresForExchangeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            SqlProcedure spl1, spl2;
            if (x is SqlProcedure)
                spl1 = x as SqlProcedure;
            else throw new ArgumentException("Object is not of type SqlProcedure.");
            if (y is SqlProcedure)
                spl2 = y as SqlProcedure;
            else throw new ArgumentException("Object is not of type SqlProcedure.");

            if (spl1.QueryConfig.ForExchange && spl2.QueryConfig.ForExchange || (!spl1.QueryConfig.ForExchange && !spl2.QueryConfig.ForExchange))
            {
                if (spl1.Priority < spl2.Priority) return -1;
                else if (spl1.Priority > spl2.Priority) return 1;
                else return 0;
            }
            else return (spl1.QueryConfig.ForExchange) ? -1 : 1;
        }
    }

	/// <summary>
	/// Puts server-local kinds ahead of NONE; otherwise the lower Priority goes first.
	/// </summary>
	public class ProceduresServerLocalComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			SqlProcedure spl1,spl2;
			if (x is SqlProcedure)
				spl1 = x as SqlProcedure;
			else throw new ArgumentException("Object is not of type SqlProcedure.");
			if (y is SqlProcedure)
				spl2 = y as SqlProcedure;
			else throw new ArgumentException("Object is not of type SqlProcedure.");
			
			if (spl1.QueryConfig.ServerLocal == spl2.QueryConfig.ServerLocal)
			{
				if (spl1.Priority < spl2.Priority) return -1;
				else if (spl1.Priority > spl2.Priority) return 1;
				else return 0;
			}
			else
			{
				// Two different kinds that are both not NONE are ordered by Priority alone, not by
				// kind.
				if (spl1.QueryConfig.ServerLocal == EnumServerLocalUsage.NONE) return 1;
				else if (spl2.QueryConfig.ServerLocal == EnumServerLocalUsage.NONE) return -1;
				else if (spl1.Priority < spl2.Priority) return -1;
				else if (spl1.Priority > spl2.Priority) return 1;
				else return 0;
			}
		}
	}

	/// <summary>
	/// Used instead of ProceduresServerLocalComparer when the request is for the current language.
	/// </summary>
	public class ProceduresServerLangLocalComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			SqlProcedure spl1,spl2;
			if (x is SqlProcedure)
				spl1 = x as SqlProcedure;
			else throw new ArgumentException("Object is not of type SqlProcedure.");
			if (y is SqlProcedure)
				spl2 = y as SqlProcedure;
			else throw new ArgumentException("Object is not of type SqlProcedure.");

			// Within the same server-local kind, language-dependent procedures come first, as in
			// ProceduresLanguageDependedComparer.
			if (spl1.QueryConfig.ServerLocal == spl2.QueryConfig.ServerLocal)
			{
				if (spl1.QueryConfig.IsLanguageDepend && !spl2.QueryConfig.IsLanguageDepend)
				{
					return -1;
				}
				else if (!spl1.QueryConfig.IsLanguageDepend && spl2.QueryConfig.IsLanguageDepend)
				{
					return 1;
				}
				else if (spl1.Priority < spl2.Priority)
				{
					return -1;
				}
				else if (spl1.Priority > spl2.Priority)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				// Across different kinds, NONE goes last, as in ProceduresServerLocalComparer.
				if (spl1.QueryConfig.ServerLocal == EnumServerLocalUsage.NONE) return 1;
				else if (spl2.QueryConfig.ServerLocal == EnumServerLocalUsage.NONE) return -1;
				else if (spl1.Priority < spl2.Priority) return -1;
				else if (spl1.Priority > spl2.Priority) return 1;
				else return 0;
			}
		}
	}
	/// <summary>
	/// Keeps the ORDER BY items in sequence and forwards each item's changes through its own
	/// OnChangedAttrs, which DynSql listens to.
	/// </summary>
	public class OrderingSet
	{
        public delegate void ChangeAttrs(EventArgs Args);
		private List<Ordering> _Orderings = new List<Ordering>();

		public Ordering this[int index]
		{
			get{return _Orderings[index];}
		}

		/// <summary>
		/// The copy gets new Ordering objects sharing each Constraint reference and IsDesc flag; it
		/// starts with no subscribers to its event.
		/// </summary>
		public OrderingSet Copy()
		{
			OrderingSet newSet = new OrderingSet();
			Ordering newOrder;
			foreach (Ordering order in _Orderings)
			{
				newOrder = new Ordering(order.Constraint);
				newOrder.IsDesc = order.IsDesc;
				newSet.Add(newOrder);
			}
			return newSet;
		}

		/// <summary>
		/// Null is ignored. An ordering whose constraint name is already present is dropped
		/// silently, so the first ordering for a constraint keeps its direction.
		/// </summary>
		public void Add(Ordering newOrdering)
		{
			if (newOrdering != null) 
			{
				for (int i = 0; i < _Orderings.Count; i++)
				{
					// Existing entries without a constraint are skipped during the duplicate
					// check.
					if (_Orderings[i].Constraint != null && _Orderings[i].Constraint.Name == newOrdering.Constraint.Name) return;
				}
				_Orderings.Add(newOrdering);
				newOrdering.OnChangedAttrs += new Ordering.ChangeAttrs(ServeChanges);
				if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
			}

		}

        /// <summary>
        /// Same duplicate rules as Add, but places the item at index, which must lie within 0 to
        /// Count for List.Insert.
        /// </summary>
        public void Insert(Ordering newOrdering, int index)
        {
            if (newOrdering != null)
            {
                for (int i = 0; i < _Orderings.Count; i++)
                {
                    if (_Orderings[i].Constraint != null && _Orderings[i].Constraint.Name == newOrdering.Constraint.Name) return;
                }
                _Orderings.Insert(index,newOrdering);
                newOrdering.OnChangedAttrs += new Ordering.ChangeAttrs(ServeChanges);
                if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
            }
        }

		public int Count
		{
			get{return _Orderings.Count;}
		}

		/// <summary>
		/// Raises the change event even when the set was already empty.
		/// </summary>
		public void Clear()
		{
			_Orderings.Clear();
			if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
		}
		
		/// <summary>
		/// Every ordering must find a match among the available constraints; an empty set always
		/// passes.
		/// </summary>
		public bool CompareToAvalaibleOrdering(List<AvalaibleOrderByConstraint> availConstrs)
		{
			foreach (Ordering order in _Orderings)
				if (order.CompareToAvailOrdering(availConstrs) == null) return false;
			return true;
		}

        public string ToDynSql(List<AvalaibleOrderByConstraint> availConstrs)
        {
            return ToDynSql(availConstrs, true, false);
        }
		/// <summary>
		/// Joins the rendered orderings with commas. When searchRankEnabled is false, any ordering
		/// named SEARCHRANK, in any letter case, is left out.
		/// </summary>
		public string ToDynSql(List<AvalaibleOrderByConstraint> availConstrs, bool searchRankEnabled, bool useEncryption)
		{
			StringBuilder build = new StringBuilder();
			foreach (Ordering order in _Orderings)
			{
				// The comma goes in only after a previous item has been rendered, so skipping
				// SEARCHRANK leaves no stray separator.
				if (searchRankEnabled || order.Constraint.Name.ToUpper() != "SEARCHRANK")
				{
					if (build.Length > 0) build.Append(",");
					build.Append(order.ToDynSql(availConstrs, useEncryption));
				}
			}
			return build.ToString();
		}

        /// <summary>
        /// Gives a compact text key of the ordering.
        /// </summary>
        public string ToText()
        {
            StringBuilder build = new StringBuilder();
            foreach (Ordering order in _Orderings)
            {
                if (build.Length > 0)
                    build.Append(",");
                build.Append(order.Constraint.Name);
                // No space is added. Example: Name ascending then Price descending gives
                // "Name,PriceDESC".
                if(order.IsDesc)
                    build.Append("DESC");                
            }
            return build.ToString();
        }

		public event ChangeAttrs  OnChangedAttrs;

		/// <summary>
		/// Re-raises a child ordering's change, which lets DynSql drop its cached procedure.
		/// </summary>
		public void ServeChanges(EventArgs Args)
		{
			if (OnChangedAttrs != null) OnChangedAttrs(new EventArgs());
		}

		/// <summary>
		/// Gathers each ordering's join text, one per line, skipping empty ones; with none it
		/// returns String.Empty.
		/// </summary>
		internal string GetJoin(List<AvalaibleOrderByConstraint> list)
		{
			bool exists = false;
			StringBuilder sb = new StringBuilder();
			foreach (Ordering order in _Orderings)
			{
				string join  =order.GetJoin(list);
				if (!String.IsNullOrEmpty(join))
				{
					if (sb.Length > 0) sb.Append("\n");
					sb.Append(join);
					exists = true;
				}
			}
			if (exists) return sb.ToString();
			else return String.Empty;
		}
	}
}
