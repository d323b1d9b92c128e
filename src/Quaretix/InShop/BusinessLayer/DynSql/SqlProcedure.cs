/*
 * Builds the SQL text and parameter array for a read query from a filter tree, an ordering set and
 * a query configuration, and builds a key string that describes the same inputs. Callers construct
 * an instance with the filters, ordering, configuration, tables and current user, then set
 * optional properties such as language, owner, selected fields, IN values, random row numbers,
 * export window and mode, and price context. ToSql first reduces the requested procedure kind to
 * one the configuration supports. It then either names a stored procedure and assembles its
 * parameters, or takes a dynamic query body and fills its brace placeholders step by step. ToHash
 * and ToText write the same state into a semicolon-separated string, and ToHash returns the MD5
 * hex of it.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Text;
using System.Collections;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
	/// <summary>
	/// Holds the state of one query request, read by ToSql, ToHash and ToText. Most fields are set
	/// through constructors or properties, but ToSql can raise ExportFrom in Change mode, and the
	/// encryption flag is cached after its first read.
	/// </summary>
	public class SqlProcedure
	{
		/// <summary>
		/// Main filter tree that supplies the WHERE text, the full-text join, the stored procedure
		/// parameters, the where joins and the replacement pairs; ToSql, ToText and ToHash read it
		/// without a null check.
		/// </summary>
		private FilterRoot _FilterRoot;
		/// <summary>
		/// Parameter-search filter, left null by the first constructor; ToText and ToHash skip it
		/// when null, but ToSql reads it whenever the dynamic configuration has
		/// ParamSearchSupported set.
		/// </summary>
		private FilterRoot _ParamsFilterRoot;
		private int _CurrentLanguageID=0;
		private int _DefaultLanguageID=0;
		/// <summary>
		/// Row numbers for a random selection; when set they are written into {RNDCOND} and, unless
		/// excluded, into the hash key.
		/// </summary>
		private int[] _Rnds;
		private bool _ForExchange;
        private DateTime _ExportFrom;
        /// <summary>
        /// MaxValue marks an open upper bound, because ToSql appends the export-to condition only
        /// when ExportTo is below MaxValue.
        /// </summary>
        private DateTime _ExportTo = DateTime.MaxValue;
		/// <summary>
		/// Expected to hold an int[] or a string[], the only array types CreateListForInOperator
		/// turns into text; any other type gives an empty list.
		/// </summary>
		private Array _InOperatorList;
		private OrderingSet _Ordering;
		private int _OwnerID=0;
		private SelectedFields _SelectedFields;
		private MappedTableList _Tables;
		private SqlReadQueryConfig _QueryConfig;
		private int _CurrentUserID;
        /// <summary>
        /// Extra parameters supplied by the caller; ToSql copies them into the parameter array of a
        /// dynamic query, and ToText and ToHash add each name and value to the key.
        /// </summary>
        private System.Collections.Generic.List<System.Data.SqlClient.SqlParameter> _sqlParameters;
		private int _priority;
		private bool _SearchInAllGroup=false;
        /// <summary>
        /// SQL fragment put as it is into {INCLUDEJOIN}; ToText writes its full text while ToHash
        /// writes only its GetHashCode value.
        /// </summary>
        string _IncludeJoin;
		private bool _useCommonFullTextField = false;
        private int _LevelsCount;
        private EnumExportMode _ExportMode;
        private int _PriceContextID;
        private int _CurrencyID;
        private int _VatCountryID;
		/// <summary>
		/// Leaves the parameter-search filter null and the priority at zero, so this instance only
		/// suits configurations without parameter search in ToSql.
		/// </summary>
		public SqlProcedure( FilterRoot inFilterRoot, OrderingSet inOrderingSet, SqlReadQueryConfig inQueryConfig, MappedTableList Tables, int CurrentUserID)
		{
			_FilterRoot=inFilterRoot;
			_Ordering=inOrderingSet;
			_QueryConfig=inQueryConfig;
			_Tables=Tables;
			_CurrentUserID=CurrentUserID;
		}

		public SqlProcedure( FilterRoot inFilterRoot, FilterRoot inParamsFilterRoot, OrderingSet inOrderingSet, SqlReadQueryConfig inQueryConfig, MappedTableList Tables, int CurrentUserID)
		{
			_FilterRoot=inFilterRoot;
			_ParamsFilterRoot=inParamsFilterRoot;
			_Ordering=inOrderingSet;
			_QueryConfig=inQueryConfig;
			_Tables=Tables;
			_CurrentUserID=CurrentUserID;
		}

		/// <summary>
		/// Same as the constructor above, but also stores a priority; nothing else shown here reads
		/// it.
		/// </summary>
		public SqlProcedure( FilterRoot inFilterRoot, FilterRoot inParamsFilterRoot, OrderingSet inOrderingSet, SqlReadQueryConfig inQueryConfig, MappedTableList Tables, int CurrentUserID, int priority)
		{
			_FilterRoot=inFilterRoot;
			_ParamsFilterRoot=inParamsFilterRoot;
			_Ordering=inOrderingSet;
			_QueryConfig=inQueryConfig;
			_Tables=Tables;
			_CurrentUserID=CurrentUserID;
			_priority=priority;
		}

		public FilterRoot FilterRoot
		{
			get{return _FilterRoot;}
		}

		public FilterRoot ParamsFilterRoot
		{
			get{return _ParamsFilterRoot;}
		}

		public int[] Rnds
		{
			get{return _Rnds;}
			set{_Rnds=value;}
		}

		public int CurrentLanguageID
		{
			set{_CurrentLanguageID=value;}
			get{return _CurrentLanguageID;}
		}

		public int DefaultLanguageID
		{
			set{_DefaultLanguageID=value;}
			get{return _DefaultLanguageID;}
		}

		public bool ForExchange
		{
			set{_ForExchange=value;}
			get{return _ForExchange;}
		}

        public DateTime ExportFrom
		{
			set{_ExportFrom=value;}
			get{return _ExportFrom;}
		}

        /// <summary>
        /// Upper bound of the export window, used in Exchange mode only when ForExchange is set and
        /// the configuration has an ExportToCond.
        /// </summary>
        public DateTime ExportTo
        {
            set { _ExportTo = value; }
            get { return _ExportTo; }
        }

		public Array InOperatorList
		{
			get{return _InOperatorList;}
			set{_InOperatorList=value;}
		}

		public OrderingSet Ordering
		{
			get{return _Ordering;}
		}

		public int OwnerID
		{
			set{_OwnerID=value;}
			get{return  _OwnerID;}
		}

		public SelectedFields SelectedFields
		{
			set{_SelectedFields=value;}
			get{return _SelectedFields;}
		}

		public MappedTableList Tables
		{
			get{return _Tables;}
		}

		public SqlReadQueryConfig QueryConfig
		{
			get{return _QueryConfig;}
		}

		public int CurrentUserID
		{
			get{return _CurrentUserID;}
		}

		public int Priority
		{
			set{_priority=value;}
		    get { return _priority; }
		}
		public string IncludeJoin
		{
			set{_IncludeJoin=value;}
			get{return _IncludeJoin;}
		}

       

        #region Hash and text
        //-----------------------    

        public string ToHash()
        {
            return ToHash(0);
        }
        /// <summary>
        /// Writes the same state as ToHash in readable form without hashing, for example
        /// "Products;5;filter;;ordering;". It differs from ToHash in that it writes the whole
        /// IncludeJoin text, always includes ordering and random rows, leaves out price context and
        /// tree levels, and writes MaxCount with no trailing separator.
        /// </summary>
        public string ToText(int MaxCount)
        {
            System.Text.StringBuilder sbRetVal = new System.Text.StringBuilder();

            // The configuration name and owner come first, so the same filters under another
            // configuration or owner give a different text.
            sbRetVal.Append(_QueryConfig.Name);
            sbRetVal.Append(";");

            sbRetVal.Append(_OwnerID.ToString());
            sbRetVal.Append(";");


            sbRetVal.Append(this.FilterRoot.ToText());
            sbRetVal.Append(";");

            // The separator is written even when the parameter filter is null, so later fields
            // keep their place; with no parameter filter the text reads
            // "name;owner;filter;;ordering;".
            if (this.ParamsFilterRoot != null)
                sbRetVal.Append(this.ParamsFilterRoot.ToText());
            sbRetVal.Append(";");

            if (this.Ordering != null)
            {
                sbRetVal.Append(this.Ordering.ToText());
            }
            sbRetVal.Append(";");

            if (!string.IsNullOrEmpty(_IncludeJoin))
            {
                sbRetVal.Append(_IncludeJoin);
                sbRetVal.Append(";");
            }

            if (this.SelectedFields != null)
            {
                sbRetVal.Append(this.SelectedFields.ToText());
                sbRetVal.Append(";");
            }

            // ExportFrom is written only when it has been set to something other than its default
            // MinValue.
            if (_ExportFrom != DateTime.MinValue)
            {
                sbRetVal.Append(_ExportFrom.ToString());
                sbRetVal.Append(";");
            }

            // The mode appears only when it is not Export, so requests in Export mode and requests
            // that never set the mode give the same text when Export is the enum's default.
            if (_ExportMode != EnumExportMode.Export)
            {
                sbRetVal.Append(this._ExportMode.ToString());
                sbRetVal.Append(";");
            }

            if (this.SqlParameters != null && this.SqlParameters.Count > 0)
            {
                foreach (SqlParameter item in this.SqlParameters)
                {
                    // Every parameter must have a non-null Value, because ToString is called on
                    // it.
                    sbRetVal.Append(item.ParameterName + "=" + item.Value.ToString());
                    sbRetVal.Append(";");
                }
            }

            if (MaxCount > 0)
                sbRetVal.Append(string.Format("MaxCount {0}", MaxCount));

            if (_InOperatorList != null)
                sbRetVal.Append("IN (" + CreateListForInOperator() + ")");

            if (Rnds != null)
                sbRetVal.Append("RND (" + CreateListRndOperator() + ")");

            return sbRetVal.ToString();
        }
        /// <summary>
        /// Includes both the random row numbers and the ordering, so every difference in them gives
        /// a different key.
        /// </summary>
        public string ToHash(int MaxCount)
        {
            return ToHash(MaxCount, true, true);
        }
        /// <summary>
        /// Collects the request state into one text and passes it to getMD5Hash, returning that
        /// result as the key. With withRndIndexes false, requests that differ only in their random
        /// rows share a key. With withOrdering false, the ordering text is left out but its
        /// separator stays, so the positions of the other fields do not change.
        /// </summary>
        public string ToHash(int MaxCount,bool withRndIndexes, bool withOrdering)
        {
            System.Text.StringBuilder sbRetVal = new System.Text.StringBuilder();

            sbRetVal.Append(_QueryConfig.Name);
            sbRetVal.Append(";");

            sbRetVal.Append(_OwnerID.ToString());
            sbRetVal.Append(";");


            // FilterRoot must be set. The first constructor leaves ParamsFilterRoot null, and
            // then only its separator is written.
            sbRetVal.Append(this.FilterRoot.ToText());
            sbRetVal.Append(";");

            if (this.ParamsFilterRoot != null)
                sbRetVal.Append(this.ParamsFilterRoot.ToText());
            sbRetVal.Append(";");

            if (withOrdering && this.Ordering != null)
            {
                sbRetVal.Append(this.Ordering.ToText());
            }
            sbRetVal.Append(";");

            if (!string.IsNullOrEmpty(_IncludeJoin))
            {
                // Only the hash code of the join text goes into the key, which keeps the key text
                // short when the join is long.
                sbRetVal.Append(_IncludeJoin.GetHashCode().ToString());
                sbRetVal.Append(";");
            }

            if (this.SelectedFields != null)
            {
                sbRetVal.Append(this.SelectedFields.ToText());
                sbRetVal.Append(";");
            }

            if (_ExportFrom != DateTime.MinValue)
            {
                sbRetVal.Append(_ExportFrom.ToString());
                sbRetVal.Append(";");
            }
            
            if (_ExportMode != EnumExportMode.Export)
            {
                sbRetVal.Append(_ExportMode.ToString());
                sbRetVal.Append(";");
            }

            if (this.SqlParameters != null && this.SqlParameters.Count > 0)
            {
                foreach (SqlParameter item in this.SqlParameters)
                {
                    sbRetVal.Append(item.ParameterName + "=" + item.Value.ToString());
                    sbRetVal.Append(";");
                }
            }


            // The three IDs matter only when the configuration needs a price context; for example
            // context 3, currency 1 and VAT country 2 add "PriceCtx_3_1_2;".
            if (this.QueryConfig.PriceContextNeeded)
            {
                sbRetVal.Append("PriceCtx_" + this.PriceContextID + "_" + this.CurrencyID + "_" + this.VatCountryID);
                sbRetVal.Append(";");
            }



            if (MaxCount > 0)
            {
                sbRetVal.Append(string.Format("MaxCount {0}", MaxCount));
                sbRetVal.Append(";");
            }
            
            // Tree queries differ by their depth limit, so the level count is part of their key.
            if (_QueryConfig.IsTreeQuery)
            {
                sbRetVal.Append(string.Format("MaxLevels {0}", this.LevelsCount));
                sbRetVal.Append(";");
            }
            
            // Values are listed in array order, so the same set given in another order produces a
            // different key.
            if (_InOperatorList != null)
                sbRetVal.Append("IN (" + CreateListForInOperator() + ")");

            // Left out when withRndIndexes is false, even if Rnds is set.
            if (withRndIndexes && Rnds != null)
                sbRetVal.Append("RND (" + CreateListRndOperator() + ")");

            
            string textHash = sbRetVal.ToString();
            string md5hex = Misc.General.StringUtils.getMD5Hash(textHash);

            return md5hex;
        }

        //-----------------------
        #endregion

        #region Pomocné funkce pro ToHash a ToSql
        //-------------------
        //Vytvoří seznam hodnot pro In operator
        private string CreateListForInOperator()
        {
            string retVal = string.Empty;

            if (_InOperatorList is Int32[])
            {
                int[] _intArray = _InOperatorList as int[];
                for (int i = 0; i < _intArray.Length; i++)
                {
                    // An empty result means no item has been written yet; each written item is
                    // never empty, because a number has digits and a string has at least its
                    // quotes.
                    if (retVal != string.Empty)
                        retVal = retVal + ",";

                    retVal += _intArray[i].ToString();
                }
            }

            if (_InOperatorList is string[])
            {
                string[] _strArray = _InOperatorList as string[];
                for (int i = 0; i < _strArray.Length; i++)
                {
                    if (retVal != string.Empty)
                        retVal = retVal + ",";

                    retVal = retVal + "'" + _strArray[i].ToString().Replace("'","''") + "'";
                }
            }

            return retVal;
        }

        //Vytvoøí seznam hodnot pro Rnd operátor
        private string CreateListRndOperator()
        {
            string retVal = string.Empty;

            for (int i = 0; i < Rnds.Length; i++)
            {
                if (retVal != string.Empty) retVal += ",";
                retVal += Rnds[i].ToString();
            }

            return retVal;
        }
        //-------------------
        #endregion

        #region Not Found Methods
        /// <summary>
        /// Vrací zda se používá Stored Procedura nebo Dynamicky Sestavený SQL
        /// </summary>
        public bool IsStoreProcedure()
        {
            if (this._QueryConfig is StoreProcedureConfig)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Vrací zda je možno pro danou operaci provést count
        /// </summary>
        public bool IsSupportedCountMethod()
        {
            //TreeQuery nemùže mít count (0-nekone,1-nejmenší pole)
            if (_QueryConfig.IsTreeQuery)
                return false;

            if (IsStoreProcedure())
            {
                StoreProcedureConfig sp = (StoreProcedureConfig)this._QueryConfig;
                if (sp.SqlCountProcedureName != null && sp.SqlCountProcedureName != string.Empty)
                    return true;
                else
                    return false;
            }
            else
            {
                DynSqlConfig dyn = (DynSqlConfig)this._QueryConfig;
                if (dyn.CountQueryBody != null && dyn.CountQueryBody != string.Empty)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Vrací zda je možno požít Random metodu (Metoda pro vrácení určitého rozmezí hodnot je subset All operatoru)
        /// </summary>
        public bool IsSupportedRndMethod()
        {
            if (IsStoreProcedure())
            {
                return false;
            }
            else
            {
                DynSqlConfig dyn = (DynSqlConfig)this._QueryConfig;
                if (Rnds != null && Rnds.Length > 0)
                {
                    return dyn.RandomQueryBody != null;
                }
                else
                    return false;

            }
        }

        /// <summary>
        /// Vrací zda je možno použít stránkování
        /// </summary>
        public bool IsSupportedPageMethod()
        {
            //TreeQuery nemùže vracet stránkovaný seznam (0-nekone,1-nejmenší pole)
            if (_QueryConfig.IsTreeQuery)
                return false;

            if (this.IsStoreProcedure())
            {
                StoreProcedureConfig sp = (StoreProcedureConfig)this._QueryConfig;
                if (sp.SqlProcedureNameByPage != null && sp.SqlProcedureNameByPage != string.Empty)
                    return true;
                else
                    return false;
            }
            else
            {
                DynSqlConfig dyn = (DynSqlConfig)this._QueryConfig;
                if (dyn.PageQueryBody != null && dyn.PageQueryBody != string.Empty)
                    return true;
                else
                    return false;

            }
        }
        #endregion

        /// <summary>
        /// Calls the full overload with page 0 and size 0, so a PAGE request becomes ALL, because
        /// GetSupportedProcedure needs a positive page size.
        /// </summary>
        public string ToSql(EnumProcedureType procType, out System.Data.CommandType comType, out System.Data.SqlClient.SqlParameter[] Params, out EnumProcedureType realType, int MaxCount)
		{
            return ToSql(procType, out comType, out Params, 0, 0, out realType, MaxCount);
		}

        public EnumExportMode ExportMode
        {
            get { return _ExportMode; }
            set { _ExportMode = value; }
        }
        /// <summary>
        /// Vytvoøí parametry do Stored Procedury
        /// </summary>
        private System.Collections.Generic.List<SqlParameter> CreateParams()
        {
            if (!this._FilterRoot.CompareFilterOperator(((StoreProcedureConfig)this.QueryConfig).BindOperator))
                throw new Exception("Error CreateSQLProcedure");

            System.Collections.Generic.List<SqlParameter> sqlParameters = new System.Collections.Generic.List<SqlParameter>();

            this.FilterRoot.CreateParams(sqlParameters, ((StoreProcedureConfig)this.QueryConfig).BindOperator);

            return sqlParameters;
        }

        /// <summary>
        /// Slouží k pøevodu pole pro operátor IN na text
        /// </summary>
        /// <param name="values"></param>
        private string InArrayToStr(Array values)
        {
            System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();

            for (int i = 0; i < values.Length; i++)
            {
                // The opening parenthesis is added before the first item, and a comma before each
                // later one, decided by whether anything has been written yet.
                if (sbWhere.ToString() != string.Empty) sbWhere.Append(","); else sbWhere.Append("(");
                object _value = values.GetValue(i);
                if (_value is Int32)
                {
                    sbWhere.Append(_value);
                }
                else if (_value is string)
                {
                    sbWhere.Append("'" + _value.ToString().Replace("'","''") + "'");
                }
            }
            sbWhere.Append(")");

            return sbWhere.ToString();
        }

        /// <summary>
        /// Pøiøadí vybraným polím z dostupné polí jejich SQL definici
        /// </summary>
        public void AssignSqlDefinitionsToSelectedFields()
        {
            if (IsStoreProcedure())
                this.SelectedFields.ToDynSql(((StoreProcedureConfig)this._QueryConfig).SelectFields);
            else
                this.SelectedFields.ToDynSql(((DynSqlConfig)this._QueryConfig).AvalaibleSelectFields);
        }

        private bool _ServerMode = false;
        /// <summary>
        /// When true in Change mode, the exchange ID is added to the name of the change table.
        /// </summary>
        public bool ServerMode
        {
            get { return _ServerMode; }
            set { _ServerMode = value; }
        }

        //ID exchange procedury (pro server mode)
        private string _ExchangeID;
        public string ExchangeID
        {
            get { return _ExchangeID; }
            set { _ExchangeID = value; }
        }


        /// <summary>
        /// Passed to ParamSearchToDynSql when the parameter-search text is built.
        /// </summary>
        public bool ParamsSearchInAllGroup
        {
            get { return _SearchInAllGroup; }
            set { _SearchInAllGroup = value; }
        }

        /// <summary>
        /// Indikuje že se bude používat FullText hledání
        /// </summary>
        public bool FullTextNeeded
        {
            get
            {
                FilterBindOperator bindOperator = this.FilterRoot;
                return IsFullTextFilter(bindOperator);
            }
        }

        /// <summary>
        /// Depth-first search that returns true as soon as it finds a contains bind operator or a
        /// where value using CONTAINS or FREETEXT. For example, AND(x = 1, OR(name CONTAINS 'a'))
        /// returns true from the nested call, and children of other kinds are ignored.
        /// </summary>
        private static bool IsFullTextFilter(FilterBindOperator bindOperator)
        {
            // Prochází filtr a zjištuje zda obsahuje operaci Full text search

            if (bindOperator is FilterContainsBindOperator)
                return true;

            foreach(IFilter item in bindOperator.ChildItems)
            {
                if (item is WhereFilterValue)
                {
                    WhereFilterValue item2 = item as WhereFilterValue;
                    if (item2.CompareOperator == EnumCompareOperator.CONTAINS || item2.CompareOperator == EnumCompareOperator.FREETEXT)
                        return true;
                }
                else if (item is FilterBindOperator)
                    if (SqlProcedure.IsFullTextFilter(item as FilterBindOperator))
                        return true;
            }
            return false;
        }

        //metoda pøevádìjící procedure na SQL
        public string ToSql(EnumProcedureType procType, out System.Data.CommandType comType, out System.Data.SqlClient.SqlParameter[] Params, int PageID, int PageSize, out EnumProcedureType realType, int maxCount)
		{
            // Calls the full overload with onlyShortData false, so GenerateFields is asked for the
            // full field set.
            return ToSql(procType, false, out comType, out Params, PageID, PageSize, out realType, maxCount);
		}
        public string ToSql(EnumProcedureType procType, bool onlyShortData, out System.Data.CommandType comType, out System.Data.SqlClient.SqlParameter[] Params, int PageID, int PageSize, out EnumProcedureType realType, int maxCount)
        {

            string sqlText = string.Empty;
            System.Collections.Generic.List<SqlParameter> sqlParameters = null;

            //vyber o jaký procedure se bude jednat
            realType = GetSupportedProcedure(procType, PageSize);

            string selectedFieldsAsSql;




            if (IsStoreProcedure())
            {




                // The returned text is the procedure name, and every value travels in Params.
                comType = System.Data.CommandType.StoredProcedure;



                selectedFieldsAsSql = this.SelectedFields.ToDynSql(((StoreProcedureConfig)this._QueryConfig).SelectFields);


                //vytvoøení parametrù
                sqlParameters = CreateParams();
                // Set to null first because out parameters must be assigned; it is replaced once
                // all parameters have been added.
                Params = null;

                //predat nazev parametru a konverzni string pro hodnotu
                switch (realType)
                {
                    case EnumProcedureType.ALL:
                        sqlText = ((StoreProcedureConfig)this._QueryConfig).SqlName;
                        break;

                    case EnumProcedureType.COUNT:
                        sqlText = ((StoreProcedureConfig)this._QueryConfig).SqlCountProcedureName;
                        break;

                    case EnumProcedureType.MINMAX:
                        sqlText = ((StoreProcedureConfig)this._QueryConfig).SqlMinMaxProcedureName;
                        break;

                    case EnumProcedureType.PAGE: 
                        sqlText = ((StoreProcedureConfig)this._QueryConfig).SqlProcedureNameByPage;
                        // Paging parameters follow the filter parameters, with size before index.
                        sqlParameters.Add(new SqlParameter("@pagesize", PageSize));
                        sqlParameters.Add(new SqlParameter("@pageindex", PageID));
                        break;
                }

                // The IN values are sent as one text parameter built by InArrayToStr, so
                // InOperatorList must be set for such procedures.
                if (((StoreProcedureConfig)this.QueryConfig).InOperatorSupported)
                    sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@strInOperator", InArrayToStr(this._InOperatorList)));

                //Procedury jež mají QueryString obsahující IDOWNER používají @intidowner. 
                //Ostatní procedury budou postrádat tento parametr, protože IDOWNER je bez root podmínek bezvýznamný
                if (((StoreProcedureConfig)this.QueryConfig).IsOwnerDepend && !((StoreProcedureConfig)this.QueryConfig).InOperatorSupported)
                    sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@intidowner", this._OwnerID));

                // Language-dependent procedures get both the current and the default language so
                // they can fall back from one to the other.
                if (((SqlReadQueryConfig)(StoreProcedureConfig)this.QueryConfig).IsLanguageDepend)
                {
                    sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@idlanguage", this._CurrentLanguageID));
                    sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@iddefaultlanguage", _DefaultLanguageID));
                }

                // Procedures that check rights get the current user's account ID.
                if (this._QueryConfig.IsRightSupported)
                    sqlParameters.Add(new System.Data.SqlClient.SqlParameter("@intSessionAccountID", this._CurrentUserID));

                Params = sqlParameters.ToArray();

            }
            else
            {
                //určení zda se jedná o zabezpečený dotaz
                bool IsProtected = (this._QueryConfig.Protection == EnumDataProtection.YES || this.UsesDataEncryption);

                comType = System.Data.CommandType.Text;
                Params = null;


                //naplní se pole parametrù, pokud existují
                if (this.SqlParameters != null && this.SqlParameters.Count > 0)
                {
                    sqlParameters = new System.Collections.Generic.List<SqlParameter>();
                    sqlParameters.AddRange(this.SqlParameters);
                }

                //získání samotného SQL textu
                string _sqlTextTmp = string.Empty;
                // Request types that have no case here leave the body empty.
                switch (realType)
                {
                    case EnumProcedureType.ALL:
                        _sqlTextTmp = ((DynSqlConfig)this._QueryConfig).QueryBody;
                        break;
                    case EnumProcedureType.RANDOM:
                        _sqlTextTmp = ((DynSqlConfig)this._QueryConfig).RandomQueryBody;
                        break;
                    case EnumProcedureType.COUNT:
                        _sqlTextTmp = ((DynSqlConfig)this._QueryConfig).CountQueryBody;
                        break;
                    case EnumProcedureType.PAGE:
                        _sqlTextTmp = ((DynSqlConfig)this._QueryConfig).PageQueryBody;
                        break;
                    case EnumProcedureType.MINMAX:
                        _sqlTextTmp = ((DynSqlConfig)this._QueryConfig).MinMaxQueryBody;
                        break;
                }


                //StringBuilder finální SQL
                StringBuilder sbSql = new StringBuilder(sqlText);
                sbSql.Append(_sqlTextTmp);


                // SqlParams
                string dynSql = string.Empty;
                //Param Search
                if (((SqlReadQueryConfig)((DynSqlConfig)this._QueryConfig)).ParamSearchSupported)
                {
                    // The same text fills both placeholders: {PARAMSEARCH} gets it as it is, and
                    // {ANDPARAMSEARCH} gets it with "AND " in front. For example "x" gives "x" and
                    // "AND x", and an empty result clears both, which is why the plain form is
                    // replaced before the prefix is added.
                    dynSql = this._ParamsFilterRoot.ParamSearchToDynSql(
                        ((DynSqlConfig)this._QueryConfig).AvalaibleWhereConstraints, _SearchInAllGroup);

                    sbSql.Replace("{PARAMSEARCH}", dynSql);

                    if (!string.IsNullOrEmpty(dynSql))
                    {
                        dynSql = "AND " + dynSql;
                    }
                    sbSql.Replace("{ANDPARAMSEARCH}", dynSql);
                }

                // The configuration's full-text fragment is put in only when the filter tree has a
                // full-text condition; otherwise the placeholder is removed.
                if (this.FullTextNeeded)
                    sbSql.Replace("{FULLTEXTSEARCH}", ((DynSqlConfig)this._QueryConfig).FullTextSearch);
                else
                    sbSql.Replace("{FULLTEXTSEARCH}", string.Empty);



                // These flags link the full-text join to the steps after it: inserting the join
                // turns off protection in the WHERE build and allows ordering by rank.
                bool shouldApplyDataProtection = true;
                bool resultsOrderableByRank = false;
                // Rank ordering needs a request type other than RANDOM and an order-by constraint
                // named searchrank in the configuration.
                bool isSearchRankOrderingPossible = (realType != EnumProcedureType.RANDOM) && this.GetIsSearchRankOrderingPossible();
                // Multilanguage mode is used whenever the current language differs from the
                // default one.
                bool useInMultilanguageMode = this.DefaultLanguageID != this.CurrentLanguageID;
                bool useCommonFullTextField = this._useCommonFullTextField;

                // The join is built before the WHERE and ORDER BY text, because whether it can be
                // inserted decides the flags those steps receive.
                dynSql = this._FilterRoot.ToDynSqlJoin(((DynSqlConfig)this._QueryConfig).AvalaibleWhereConstraints
                    , IsProtected, isSearchRankOrderingPossible, useInMultilanguageMode, 0, useCommonFullTextField);
                if (!string.IsNullOrEmpty(dynSql))
                {
                    //jen v pøípadì že je joinœ místo pro nèj v query 
                    //tipulek pro joiny nemusí být vždycky, proto, pokud není,tak se sem nenapíše a pøidají se do wherecause
                    if (_sqlTextTmp.Contains("{FULLTEXTJOIN}"))
                    {
                        shouldApplyDataProtection = false;
                        resultsOrderableByRank = isSearchRankOrderingPossible;
                    }
                    else
                        dynSql = string.Empty;
                }
                // Runs even when the join was dropped or empty, so the placeholder never stays in
                // the SQL.
                sbSql.Replace("{FULLTEXTJOIN}", dynSql);

                // The same WHERE text fills both forms, so a body can use whichever one fits its
                // shape; "a = 1" becomes "\n AND a = 1" for {ANDWHERE} and "\n WHERE a = 1" for
                // {WHERE}.
                dynSql = this._FilterRoot.ToDynSql(((DynSqlConfig)this._QueryConfig).AvalaibleWhereConstraints, IsProtected, 
                    shouldApplyDataProtection);
                if (dynSql != string.Empty)
                    sbSql.Replace("{ANDWHERE}", "\n AND " + dynSql);
                else
                    sbSql.Replace("{ANDWHERE}", dynSql);

                if (dynSql != string.Empty)
                    sbSql.Replace("{WHERE}", "\n WHERE " + dynSql);
                else
                    sbSql.Replace("{WHERE}", dynSql);



                
                // Ordering must be non-null here, unlike in ToHash and ToText; ranking by search
                // rank is allowed only when the full-text join was inserted.
                dynSql = this.Ordering.ToDynSql(((DynSqlConfig)this._QueryConfig).AvalaibleOrderByConstraints,
                    resultsOrderableByRank, IsProtected);
                if (dynSql != string.Empty)
                    sbSql.Replace("{ORDERBY}", "\n ORDER BY " + dynSql);
                else
                    sbSql.Replace("{ORDERBY}", dynSql);



                //fields
                dynSql = string.Empty;

                // TOP is written only when the row limit goes straight into the text; maxCount 50
                // gives " TOP 50 " before the generated fields. When the limit is a parameter,
                // @maxCount is replaced near the end instead.
                if (maxCount > 0 && !this.QueryConfig.MaxCountAsParameter)
                    dynSql = " TOP " + maxCount + " ";

                dynSql += this.QueryConfig.GenerateFields(onlyShortData);
                // SelectedFields must be set, because its text is appended after the generated
                // fields.
                string selectedFields = this.SelectedFields.ToDynSql(((DynSqlConfig)this._QueryConfig).AvalaibleSelectFields);

                // A comma goes between the two field groups only when both are non-empty; for
                // example " TOP 50 " with "a, b" gives " TOP 50  , a, b".
                if (selectedFields != String.Empty && dynSql != string.Empty)
                    dynSql += " , ";

                dynSql += selectedFields;
                sbSql.Replace("{FIELDS}", "\n " + dynSql);


                //invalues
                if (_InOperatorList != null)
                {
                    dynSql = CreateListForInOperator();
                    sbSql.Replace("{INVALUES}", "IN (" + dynSql + ")");
                    sbSql.Replace("{INVALUESLIST}", "'" + dynSql + "'");
                }

                //max levels
                if (_QueryConfig.IsTreeQuery)
                {
                    // Only tree queries have their depth limit put into the text.
                    sbSql.Replace("{MAXLEVELSCOUNT}", _LevelsCount.ToString());
                }


                //exchange              
                //"{JOINCHANGETABLE}", "WHEREEXCHANGECOND}" a ANDEXCHANGECOND}"                

                string _changeCond, _exportToCond, _joinToChangeCond, _changeTableName;
                // vymen  p∫ipad i export dat, ekvivalent vymeny product jet, jen by se dosadila konkretni doba od_do (viz proc_eshop_exchange_d2s)
                if (this.ExportMode == EnumExportMode.Exchange || this.ExportMode == EnumExportMode.Export)
                {
                    _changeCond = this._QueryConfig.ExchangeAllCond;
                    if (this.ForExchange && ExportMode == EnumExportMode.Exchange && !String.IsNullOrEmpty(this._QueryConfig.ExportToCond))
                    {
                        if (this.ExportTo < DateTime.MaxValue)
                        {
                            _exportToCond = this._QueryConfig.ExportToCond;
                            if (_exportToCond.Contains("{DATEXPORTTO}"))
                                _exportToCond = _exportToCond.Replace("{DATEXPORTTO}", this.getExportToDateAsSqlString());
                            if (!string.IsNullOrEmpty(_changeCond)) _changeCond += " ";
                            _changeCond += _exportToCond;
                        }

                    }
                    // These modes do not join the change table, so its placeholder is cleared.
                    sbSql.Replace("{JOINCHANGETABLE}", "");
                    if (_changeCond != string.Empty)
                        sbSql.Replace("{ANDEXCHANGECOND}", " AND " + _changeCond);
                    else
                        sbSql.Replace("{ANDEXCHANGECOND}", string.Empty);

                    // Unlike the AND and WHERE forms, {EXCHANGECOND} is replaced even when the
                    // condition is empty, leaving only a space.
                    sbSql.Replace("{EXCHANGECOND}", " " + _changeCond);
                    if (_changeCond != string.Empty)
                        sbSql.Replace("{WHEREEXCHANGECOND}", " WHERE " + _changeCond);
                    else
                        sbSql.Replace("{WHEREEXCHANGECOND}", string.Empty);
                }


                else if (this.ExportMode == EnumExportMode.Change)
                {
                    // Change mode joins the temporary table of changed objects, which in T-SQL is
                    // a global temporary table because of the ## prefix. In server mode the
                    // exchange ID is added to the name with any ] doubled, so ID 7 gives
                    // "[##tmp_change_isobjects7]" and the bracketed name stays closed.
                    _changeTableName = "[##tmp_change_isobjects";
                    if (ServerMode)
                        _changeTableName += (this.ExchangeID ?? string.Empty).Replace("]", "]]");
                    _changeTableName += "]";
                    _joinToChangeCond = this._QueryConfig.JoinToChangeTable.Replace("{CHANGETABLE}", _changeTableName);

                    sbSql.Replace("{JOINCHANGETABLE}", " " + _joinToChangeCond + " ");
                    if (this._QueryConfig.ExchangeChangesCond != string.Empty)
                    {
                        sbSql.Replace("{ANDEXCHANGECOND}", " AND " + this._QueryConfig.ExchangeChangesCond);
                        sbSql.Replace("{WHEREEXCHANGECOND}", " WHERE " + this._QueryConfig.ExchangeChangesCond);
                        sbSql.Replace("{EXCHANGECOND}", "  " + this._QueryConfig.ExchangeChangesCond);
                        // Pokud chci data od nejmensiho data (kvuli pouziti indexu), zmen d∫ive predane ExportFrom
                        if (this.ExportFrom < System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                        {
                            this.ExportFrom = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                        }
                        // The last exchange time is written in an invariant, sortable form with
                        // milliseconds, after SqlDateTime rounds it to its own precision.
                        sbSql.Replace("{LASTEXCHANGE}", "'" + new System.Data.SqlTypes.SqlDateTime(this.ExportFrom).Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "'");
                    }
                    else
                    {
                        // Without a changes condition, the three condition placeholders are
                        // cleared.
                        sbSql.Replace("{ANDEXCHANGECOND}", string.Empty);
                        sbSql.Replace("{WHEREEXCHANGECOND}", string.Empty);
                        sbSql.Replace("{EXCHANGECOND}", string.Empty);
                    }
                }

                //CurrentUserID
                sbSql.Replace("{CURRENTUSERID}", this._CurrentUserID.ToString());

                //PageIndex & PageSize
                sbSql.Replace("{PAGEINDEX}", PageID.ToString());
                sbSql.Replace("{PAGESIZE}", PageSize.ToString());

                //ID Owner
                sbSql.Replace("{IDOWNER}", this._OwnerID.ToString());

                //Language
                sbSql.Replace("{CURRENTLANGUAGEID}", this._CurrentLanguageID.ToString());
                sbSql.Replace("{DEFAULTLANGUAGEID}", this._DefaultLanguageID.ToString());

                sbSql.Replace("{PRICECONTEXTID}", this.PriceContextID.ToString());
                sbSql.Replace("{CURRENCYID}", this.CurrencyID.ToString());
                // The price context IDs are put into the body here, but not into the ordering
                // join, which is inserted later and fills them itself.
                sbSql.Replace("{VATCOUNTRYID}", this.VatCountryID.ToString());

                //Rnd
                if (Rnds != null)
                    sbSql.Replace("{RNDCOND}", " RowNum in " + InArrayToStr(Rnds));

                // Each key of the filter's parameter dictionary is replaced by its value anywhere
                // in the SQL, after all named placeholders are done. The result depends on
                // enumeration order when one key's text appears inside another key or value.
                if (this._FilterRoot.Parametres != null)
                {
                    foreach (DictionaryEntry item in this._FilterRoot.Parametres)
                    {
                        sbSql = sbSql.Replace(item.Key.ToString(), item.Value.ToString());
                    }
                }

                // Each where join goes on its own line with a tab in front; joins "J1" and "J2"
                // give "\tJ1\n\tJ2\n", and no joins clear the placeholder.
                if (QueryConfig.WhereJoinSupported)
                {
                    string strTemp = string.Empty;


                    if (_FilterRoot.WhereJoins != null)
                    {
                        foreach (string str in this._FilterRoot.WhereJoins)
                        {
                            string whereJoin = str;
                            strTemp += "\t" + whereJoin + "\n";
                        }
                    }

                    sbSql.Replace("{WHEREJOIN}", strTemp);

                }

                // StringBuilder.Replace treats a null new value as empty, so an unset include join
                // just removes the placeholder.
                if (QueryConfig.IncludeJoinSupported)
                {
                    string strIncludeJoin = _IncludeJoin;
                    sbSql.Replace("{INCLUDEJOIN}", strIncludeJoin);
                }

                if (QueryConfig.OrderingJoinSupported)
                {
                    // The ordering join is inserted after the general price-context replacement,
                    // so its own price placeholders are filled here before it goes in.
                    string orderingJoin = this.Ordering.GetJoin(((DynSqlConfig)this._QueryConfig).AvalaibleOrderByConstraints);
                    if (!string.IsNullOrEmpty(orderingJoin))
                    {
                        orderingJoin = orderingJoin.Replace("{PRICECONTEXTID}", this.PriceContextID.ToString());
                        orderingJoin = orderingJoin.Replace("{CURRENCYID}", this.CurrencyID.ToString());
                        orderingJoin = orderingJoin.Replace("{VATCOUNTRYID}", this.VatCountryID.ToString());
                    }
                    sbSql.Replace("{ORDERINGJOIN}", orderingJoin);
                }

                // When the limit is a parameter, the @maxCount name in the text is replaced by the
                // number, so no SqlParameter for it is needed.
                if (maxCount > 0 && this.QueryConfig.MaxCountAsParameter)
                {
                    sbSql.Replace("@maxCount", maxCount.ToString());
                }


                sqlText = sbSql.ToString();

                // Params stays null when the caller supplied no parameters.
                if (sqlParameters != null)
                    Params = sqlParameters.ToArray();

            }
            return sqlText;
        }

        /// <summary>
        /// Looks for an order-by constraint named searchrank, ignoring case; stored procedure
        /// configurations always give false.
        /// </summary>
        private bool GetIsSearchRankOrderingPossible()
        {
            if (this._QueryConfig is DynSqlConfig)
                foreach (AvalaibleOrderByConstraint item in ((DynSqlConfig)this._QueryConfig).AvalaibleOrderByConstraints)
                    if (item.Constraint.ToLower() == "searchrank")
                        return true;
            return false;
        }

        /// <summary>
        /// Bounds at or above SqlDateTime's maximum are written as a fixed quoted literal, while
        /// other values go through DateTimeToSql.
        /// </summary>
        private string getExportToDateAsSqlString()
        {
            if (this.ExportTo >= System.Data.SqlTypes.SqlDateTime.MaxValue.Value)
                return "'9999-12-31T00:00:00'";
            else
            {
                string retVal = Misc.General.StaticFunctions.DateTimeToSql(this.ExportTo);

                return retVal;
            }
        }

        /// <summary>
        /// Tree queries always get ALL. COUNT stays COUNT only when the configuration supports it,
        /// and PAGE stays PAGE only when paging is supported and PageSize is positive, so PAGE with
        /// PageSize 0 gives ALL. ALL, RANDOM and MINMAX pass through unchanged, and any other value
        /// gives ALL.
        /// </summary>
        private EnumProcedureType GetSupportedProcedure(EnumProcedureType requiredType, int PageSize)
        {
            EnumProcedureType realType = EnumProcedureType.ALL;

            //TreeQuery nemùže používat specifické typy procedur  
            if (!_QueryConfig.IsTreeQuery)
            {

                switch (requiredType)
                {
                    case EnumProcedureType.COUNT:
                        if (IsSupportedCountMethod())
                            realType = EnumProcedureType.COUNT;
                        else
                            realType = EnumProcedureType.ALL;
                        break;

                    case EnumProcedureType.ALL:
                        realType = EnumProcedureType.ALL;
                        break;

                    case EnumProcedureType.RANDOM:
                        realType = EnumProcedureType.RANDOM;
                        break;

                    case EnumProcedureType.PAGE:
                        if (!IsSupportedPageMethod())
                            realType = EnumProcedureType.ALL;
                        else
                        {
                            if (PageSize > 0)
                                realType = EnumProcedureType.PAGE;
                            else
                                realType = EnumProcedureType.ALL;
                        }
                        break;

                    case EnumProcedureType.MINMAX:
                        realType = EnumProcedureType.MINMAX;
                        break;

                }
            }
            return realType;
        }

        /// <summary>
        /// Pomocná funkce pro debug SQL procedur. Pro další správné použití je nutno připsat SELECT \n
        /// Exec procedure @param1, @param2, @param3, ...
        /// </summary>
        /// <param name="myParams">Pole parametrů</param>

        public static string ParamsToString(System.Data.SqlClient.SqlParameter[] myParams)
        {
            string parametry = string.Empty;

            foreach (System.Data.SqlClient.SqlParameter item in myParams)
            {
                if (!string.IsNullOrEmpty(parametry)) parametry += ", ";
                parametry = parametry + item.ParameterName + "=";
                string hodnota = item.Value.ToString();
                if (item.DbType == System.Data.DbType.String || item.Value is string)
                    hodnota = "'" + hodnota.Replace("'", "''") + "'";
                parametry += hodnota;
            }

            return parametry;
        }

        /// <summary>
        /// Pomocná funkce pro debug SQL procedur. Pro další správné použití je nutno připsat ...
        /// Select @result=procedure @param1, @param2, @param3, ...
        /// </summary>
        /// <param name="myParams">Pole parametrů</param>
        public static string SetParamsToString(System.Data.SqlClient.SqlParameter[] myParams)
        {
            string parametrySet = string.Empty;
            string parametry = string.Empty;

            foreach (System.Data.SqlClient.SqlParameter item in myParams)
            {
                if (!string.IsNullOrEmpty(parametry)) parametry += ", ";
                parametry = parametry + item.ParameterName + " " + AsSqlDBTypeString(item.SqlDbType);
                parametrySet = parametrySet + "Set " + item.ParameterName + "=";
                string hodnota = item.Value.ToString();
                if (item.DbType == System.Data.DbType.String || item.Value is string)
                    hodnota = "'" + hodnota.Replace("'", "''") + "'";
                parametrySet = parametrySet + hodnota + "; \r\n";
            }

            parametrySet = "Declare " + parametry + "; \r\n" + parametrySet;

            return parametrySet;

        }

        /// <summary>
        /// Maps common types to T-SQL type names; other types give their lower-case enum name, for
        /// example SmallInt gives "smallint".
        /// </summary>
        private static string AsSqlDBTypeString(System.Data.SqlDbType sqlDbType)
        {
            switch (sqlDbType)
            {
                case System.Data.SqlDbType.BigInt: return "bigint";
                case System.Data.SqlDbType.NVarChar: return "nvarchar(255)";
                case System.Data.SqlDbType.Int: return "int";
                case System.Data.SqlDbType.Float: return "float";
                case System.Data.SqlDbType.DateTime: return "datetime";
                case System.Data.SqlDbType.Bit: return "bit";
                case System.Data.SqlDbType.Decimal: return "decimal";
                default: return sqlDbType.ToString().ToLower();
            }
        }


        #region props
        /// <summary>
        /// Caller-supplied parameters for dynamic queries, also part of the hash key.
        /// </summary>
        public System.Collections.Generic.List<SqlParameter> SqlParameters
        {
            get { return _sqlParameters; }
            set { _sqlParameters = value; }
        }
        /// <summary>
        /// Pokud je true, je možno použít atribut SqlConfig.UseCommonFullTextField pro dotazy typu Contains nebo Freetext
        /// </summary>
        public bool UseCommonFullTextField
        {
            get { return _useCommonFullTextField; }
            set { _useCommonFullTextField = value; }
        }
        #endregion

        /// <summary>
        /// Depth limit for tree queries, used for {MAXLEVELSCOUNT} and the hash key.
        /// </summary>
        public int LevelsCount
        {
            get { return _LevelsCount; }
            set { _LevelsCount = value; }
        }

        /// <summary>
        /// Together with CurrencyID and VatCountryID, fills the price placeholders in the body and
        /// the ordering join, and goes into the hash when the configuration needs a price context.
        /// </summary>
        public int PriceContextID
        {
            get { return _PriceContextID; }
            set { _PriceContextID = value; }
        }
        public int CurrencyID
        {
            get { return _CurrencyID; }
            set { _CurrencyID = value; }
        }
        public int VatCountryID
        {
            get { return _VatCountryID; }
            set { _VatCountryID = value; }
        }

        /// <summary>
        /// Null until first read; after that the cached value is returned, so later changes to the
        /// configuration do not change it.
        /// </summary>
        private bool? _UsesDataEncryption;

        public bool UsesDataEncryption
        {
            get
            {
                if (!_UsesDataEncryption.HasValue)
                    _UsesDataEncryption = getUsesDataEncryption();
                return _UsesDataEncryption.Value;
            }
        }

        /// <summary>
        /// True when the configuration is protected, or when any selected table's business object,
        /// looked up by its upper-case object type, uses encryption. The loop stops at the first
        /// such table, and each selected type must have an entry in BusinessObjects.
        /// </summary>
        private bool getUsesDataEncryption()
        {
            bool retVal = false;

            if (this.QueryConfig.Protection == EnumDataProtection.YES)
                retVal = true;
            else
                foreach (SelectedTable item in this.QueryConfig.SelectedTables)
                {
                    BusinessObjectConfig boc = (BusinessObjectConfig) this.QueryConfig.Config.BusinessObjects[item.ObjectType.ToUpper()];
                    if (boc.UsesDataEncryption)
                    {
                        retVal = true;
                        break;
                    }
                }
            return retVal;
        }
    }

}
