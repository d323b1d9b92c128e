/*
 * Describes a read query: its name, the placeholder tags its SQL text may contain, switches for
 * rights, paging, search and join support, exchange conditions, and the tables whose columns are
 * selected. Each SelectedTable names an object type, which GenerateFields resolves through the
 * shared BusinessLayerConfig to build the combined field list. FindTable and FindTableByObjectType
 * locate a selected table by alias or by type, ignoring case. StoreProcedureConfig derives from
 * this class and replaces the tags in a procedure body.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class SqlReadQueryConfig
	{
        /// <summary>
        /// Placeholder tokens matched literally, braces included;
        /// StoreProcedureConfig.CreateStoreProcedure replaces WHERE, ANDWHERE, ORDERBY, FIELDS,
        /// CURRENTUSERID, PAGESIZE and PAGEINDEX.
        /// </summary>
        public const string TAG_WHERE = "{WHERE}";
		public const string TAG_ANDWHERE = "{ANDWHERE}";

		public const string TAG_ORDERBY = "{ORDERBY}";
		public const string TAG_FIELDS = "{FIELDS}";
		public const string TAG_CURRENTUSER = "{CURRENTUSERID}";

		public const string TAG_PAGESIZE = "{PAGESIZE}";
		public const string TAG_PAGEINDEX = "{PAGEINDEX}";

        public const string TAG_IDOWNER = "{IDOWNER}";
        public const string TAG_CURRENTLANG = "{CURRENTLANGUAGEID}";
		public const string TAG_DEFAULTLANG = "{DEFAULTLANGUAGEID}";

        public const string TAG_PRICECONTEXTID = "{PRICECONTEXTID}";
        public const string TAG_CURRENCYID = "{CURRENCYID}";
        public const string TAG_VATCOUNTRYID = "{VATCOUNTRYID}";

        public const string TAG_INOPERATOR = "{INVALUES}";
        public const string TAG_INOPERATORLIST = "{INVALUESLIST}";

		public const string TAG_ANDEXCHANGECOND = "{ANDEXCHANGECOND}";
        public const string TAG_WHEREEXCHANGECOND = "{WHEREEXCHANGECOND}";
		public const string TAG_EXCHANGECOND = "{EXCHANGECOND}";
		public const string TAG_LASTCHANGE = "{LASTEXCHANGE}";

		public const string TAG_JOINCHANGETABLE = "{JOINCHANGETABLE}";
		public const string TAG_CHANGETABLE = "{CHANGETABLE}";

		public const string TAG_RNDCOND = "{RNDCOND}";

        public const string TAG_PARAMSEARCH = "{PARAMSEARCH}";
        public const string TAG_ANDPARAMSEARCH = "{ANDPARAMSEARCH}";

		public const string TAG_FULLTEXTSEARCH = "{FULLTEXTSEARCH}";

		public const string TAG_WHEREJOINS = "{WHEREJOIN}";
		public const string TAG_INCLUDEJOIN = "{INCLUDEJOIN}";
		public const string TAG_FULLTEXTJOIN = "{FULLTEXTJOIN}";
        public const string TAG_ORDERINGJOIN = "{ORDERINGJOIN}";

        public const string TAG_MAXLEVELSCOUNT = "{MAXLEVELSCOUNT}";

        /// <summary>
        /// Off by default, as are the other feature switches below except IsRightSupported.
        /// </summary>
        private bool _InOperatorSupported = false;
		private string _FullTextSearch;

		public bool InOperatorSupported
		{
			get { return _InOperatorSupported; }
			set { _InOperatorSupported = value; }
		}

		public string FullTextSearch
		{
			get { return _FullTextSearch; }
			set { _FullTextSearch = value; }
		}

		private bool _IsLanguageDepend = false;

		public bool IsLanguageDepend
		{
			get { return _IsLanguageDepend; }
			set { _IsLanguageDepend = value; }
		}
	
		bool _ForExchange = false;
		public bool ForExchange
		{
			get { return _ForExchange; }
			set { _ForExchange = value; }
		}
		EnumServerLocalUsage _ServerLocal = EnumServerLocalUsage.BOTH;

		public EnumServerLocalUsage ServerLocal
		{
			get { return _ServerLocal; }
			set { _ServerLocal = value; }
		}

        public SqlReadQueryConfig(BusinessLayerConfig Config)
		{
            _Config = Config;
		}
        public SqlReadQueryConfig(BusinessLayerConfig Config, System.Xml.XmlNode Node)
		{
            _Config = Config;
            BusinessLayerConfig.LoadFromNode(this, Node);
		}

		string _ExchangeChangesCond = null;
		public string ExchangeChangesCond
		{
			get { return _ExchangeChangesCond; }
			set { _ExchangeChangesCond = value; }
		}
	
		string _ExchangeAllCond = null;
		public string ExchangeAllCond
		{
			get { return _ExchangeAllCond; }
			set { _ExchangeAllCond = value; }
		}

		string _ExportToCond = null;
		public string ExportToCond
		{
			get { return _ExportToCond; }
			set { _ExportToCond = value; }
		}
	
		string _JoinToChangeTable = null;
		public string JoinToChangeTable
		{
			get { return _JoinToChangeTable; }
			set { _JoinToChangeTable = value; }
		}
	
		/// <summary>
		/// Set by both constructors and used to resolve object types and constraints by upper-cased
		/// name.
		/// </summary>
		protected BusinessLayerConfig _Config;
		public BusinessLayerConfig Config
		{
			get { return _Config; }
		}

		private string _Name;
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		bool _IsRightsSuported = true;
		public bool IsRightSupported
		{
			get { return _IsRightsSuported; }
			set { _IsRightsSuported = value; }
		}

		private bool _ParamSearchSuported = false;
		public bool ParamSearchSupported
		{
			get { return _ParamSearchSuported; }
			set { _ParamSearchSuported = value; }
		}

		private bool _WhereJoinSupported = false;
		public bool WhereJoinSupported
		{
			get { return _WhereJoinSupported; }
			set { _WhereJoinSupported = value; }
		}

		private bool _IncludeJoinSupported = false;
		public bool IncludeJoinSupported
		{
			get { return _IncludeJoinSupported; }
			set { _IncludeJoinSupported = value; }
		}

		private bool _OrderingJoinSupported = false;
		public bool OrderingJoinSupported
		{
			get { return _OrderingJoinSupported; }
			set { _OrderingJoinSupported = value; }
		}

		private bool _MaxCountAsParameter = false;
		public bool MaxCountAsParameter
		{
			get { return _MaxCountAsParameter; }
			set { _MaxCountAsParameter = value; }
		}

		private bool _CountOnly = false;
		public bool CountOnly
		{
			get { return _CountOnly; }
			set { _CountOnly = value; }
		}


     
		/// <summary>
		/// The order of this list is the order of the field groups in the output of GenerateFields.
		/// </summary>
		List<SelectedTable> _SelectedTables = new List<SelectedTable>();
		public List<SelectedTable> SelectedTables
		{
			get { return _SelectedTables; }
		}

		/// <summary>
		/// Adds an empty table definition, with null ObjectType and Prefix and an empty alias, and
		/// returns it for the caller to fill in.
		/// </summary>
		public SelectedTable AddNewSelectedTable()
		{
			SelectedTable newSelectedTable = new SelectedTable();
			_SelectedTables.Add(newSelectedTable);
			return newSelectedTable;
		}

		/// <summary>
		/// Shorthand for the full field list, non-required columns included.
		/// </summary>
		public string GenerateFields()
		{
			return GenerateFields(false);
		}

		public string GenerateFields(bool onlyShortData)
		{
            BusinessObjectConfig boCfg;
			StringBuilder sb = new StringBuilder();
			// For each table, the BusinessObjectConfig is looked up by the upper-cased ObjectType,
			// so "Product" becomes "PRODUCT", and the table's fields are appended with a comma and
			// newline between groups.
			foreach (SelectedTable st in _SelectedTables)
			{
				// A table whose own field list is empty is skipped and adds no separator.
				
                 boCfg = ((BusinessObjectConfig)_Config.BusinessObjects[st.ObjectType.ToUpper()]);
				// Passes onlyShortData through, so a short list drops non-required columns from
				// every table.
				string fields = st.GenerateFields(boCfg, onlyShortData);
				if (string.IsNullOrEmpty(fields)) continue;
				if (sb.Length > 0) sb.Append(",\n");
				sb.Append(fields);
			}
			return sb.ToString();
		}


		private bool _IsTreeQuery = false;
		public bool IsTreeQuery
		{
			get { return _IsTreeQuery; }
			set { _IsTreeQuery = value; }
		}

		EnumDataProtection _Protection = EnumDataProtection.NONE;
		public EnumDataProtection Protection
		{
			get { return _Protection; }
			set { _Protection = value; }
		}

		/// <summary>
		/// Compares aliases ignoring case and returns the first match, or null when no table has
		/// that alias.
		/// </summary>
		public SelectedTable FindTable(string tableName)
		{
			foreach (SelectedTable selTable in SelectedTables)
			{
				if (selTable.TableAlias.ToLower() == tableName.ToLower()) return selTable;
			}
			return null;
		}

		/// <summary>
		/// Like FindTable, but matches ObjectType, again ignoring case and returning the first
		/// match or null.
		/// </summary>
		public SelectedTable FindTableByObjectType(string typeName)
		{
			foreach (SelectedTable selTable in SelectedTables)
			{
				if (selTable.ObjectType.ToLower() == typeName.ToLower())
				{
					return selTable;
				}
			}

			return null;
		}

		public bool PriceContextNeeded
		{
			get { return _PriceContextNeeded; }
			set { _PriceContextNeeded = value; }
		}

		private bool _PriceContextNeeded = false;
	}
}
