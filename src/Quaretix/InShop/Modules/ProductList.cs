/*
 * Renders a product list tag. It resolves ordering, direction and page size from the tag
 * attributes and a named configuration section, asks the shop manager to process the collection,
 * and by default wraps the items in an add-to-cart form. CreateChildControls runs ReadConfig
 * before the base implementation, so the resolved values are in place when the base builds the
 * children. SetCurrentItem and ResetCurrentItem publish and clear the current product through
 * SM.CurrentProductItem. The caching mode comes from the tag or from a default shared by all
 * instances and read once from appSettings. A cached list is rebuilt when application-level
 * timestamps show newer discussion, store-state or ballot activity for its product IDs.
 */
using System;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Data;
using Quaretix.InShop.BusinessLayer;
using System.Web.UI.WebControls;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules {
    [ToolboxData("<{0}:ProductList runat=server></{0}:ProductList>")]
    public class ProductList : InShopBaseCollectionTagProvider {
        public override string CollectionItem {
            // The item tag name that DoProcessCollectionTag hands to SM.ProcessCollectionTag.
            get { return "GetProduct"; }
        }

        public override string CollectionAction {
            get { return "DoChangeLevel"; }
        }

        [Bindable(true)]
        private string _Ordering = string.Empty;
        public string Ordering {
            get  
            {
                return _Ordering;
            }
            set 
            {
                _Ordering = value;
                // The assigned text is replaced by the shop parser's result for ParseType.INT.
                // That result is cast to string, so the parser must hand back a string for this
                // setter to succeed.
                _Ordering = (string)SM.GetParser(SM.Infrastructure).Parse(_Ordering, ParseType.INT);
            }
        }

        private string _searchOrderByRank = null;
        public string SearchOrderByRank { get { return _searchOrderByRank; } set { _searchOrderByRank = value; } }

        public string ShowHidden { get; set; }

        /// <summary>
        /// Direction as text. ReadConfig treats "TRUE" in any case, or "1", as descending, and may
        /// turn the value into a semicolon-separated list with one entry per ordering key.
        /// </summary>
        private string _Descending = string.Empty;
        [Bindable(true)]
        public string Descending
        {
            get { return _Descending; }
            set { _Descending = value; }
        }
        public string ShowAGHidden { get; set; }

        private string _Config = string.Empty;
        public string Config { get { return _Config; } set { _Config = value; } }

        /// <summary>
        /// Kept as raw text; ReadConfig accepts a plain integer or a "shop:" expression and turns
        /// it into PageSize.
        /// </summary>
        private string _ItemsCountOnPage = string.Empty;
        [Bindable(true)]
        public string ItemsCountOnPage
        {
            get
            {
                return _ItemsCountOnPage;
            }
            set
            {
                _ItemsCountOnPage = value;
            }
        }

        private string _LevelID;
        [Category("Data"), Bindable(true), ParsingType(ParseType.ALL)]
        public string Level { get { return _LevelID; } set { _LevelID = value; } }

        private string _PageIndex;
        [Category("Data"), Bindable(true)]
        public string PageIndex { get { return _PageIndex; } set { _PageIndex = value; } }

        private bool _ResetFilters = false;
        [Category("Data"), Bindable(true)]
        public bool ResetFilters
        {
            get { return _ResetFilters; }
            set { _ResetFilters = value; }
        }

        private bool _FormDisabled;
        [Category("Data"), Bindable(true)]
        public bool FormDisabled
        {
            get { return _FormDisabled; }
            set { _FormDisabled = value; }
        }

        /// <summary>
        /// When the form is enabled, a post form to ~/scripts/shop.aspx carrying action=addtocart
        /// is added to this control. Returning the form's own collection makes whatever the caller
        /// adds land inside the form. With FormDisabled the control's own collection is returned
        /// instead.
        /// </summary>
        protected override System.Web.UI.ControlCollection GetTopControl()
        {
            if (!FormDisabled)
            {
                Form frm = new Form();
                frm.Action = "~/scripts/shop.aspx";
                frm.ID = "addtocart";
                frm.Method = MethodEnum.post;

                Hidden hdn = new Hidden();
                hdn.Name = "action";
                hdn.Value = "addtocart";
                frm.Controls.Add(hdn);

                // In HTML an input of type image is a submit button, so this 1-pixel image gives
                // the form a submit control.
                frm.Controls.Add(new LiteralControl("<input type=\"image\" class=\"pixel-image\" src=\"layout/img/1px.gif\" alt=\"\" />"));

                this.Controls.Add(frm);

                return frm.Controls;
            }
            else
                return this.Controls;
        }

        private string _Restrictions;
        /// <summary>
        /// Filter, ktery se aplikuje na vystup kolekce.
        /// </summary>
        [Category("Data"), Bindable(true), ParsingType(ParseType.ALL)]
        public string Restrictions { get { return _Restrictions; } set { _Restrictions = value; } }
        public string RestrictionOperator { get; set; }

        /// <summary>
        /// Comma-separated keys from the PreOrdering config entry. ReadConfig prepends them to
        /// orderings that come from configuration; "none" or an empty value disables this.
        /// </summary>
        private string _PreOrdering = string.Empty;

        public override string PagerAction {
            get { return string.Empty; }
        }

        #region caching

        /// <summary>
        /// Null selects the shared default. "1", or "true" in any case, selects All_actions, and
        /// "auto" selects Auto. Any other text, including an empty string, selects None.
        /// </summary>
        private string _CachingEnabled;
        public string CachingEnabled { get { return _CachingEnabled; } set { _CachingEnabled = value; } }
        /// <summary>
        /// Static, so one value is shared by every ProductList in the application domain; it is
        /// computed on first need and not re-read afterwards.
        /// </summary>
        static Nullable<EnumTagCachingMode> _defaultTagCachingMode = null;

        /// <summary>
        /// Looks up ProductList.DefaultCachingMode, then CollectionTag.DefaultCachingMode. "auto"
        /// in any case gives Auto, and other text goes through Enum.TryParse, which matches names
        /// case-sensitively. Missing or unparsable text also gives Auto. Example: "None" gives
        /// None, but "none" fails to parse and gives Auto.
        /// </summary>
        private EnumTagCachingMode evalDefaultTagCachingMode()
        {
            string result = System.Web.Configuration.WebConfigurationManager.AppSettings["ProductList.DefaultCachingMode"];
            if (string.IsNullOrEmpty(result))
                result = System.Web.Configuration.WebConfigurationManager.AppSettings["CollectionTag.DefaultCachingMode"];

            if (!string.IsNullOrEmpty(result))
            {
                if (result.ToLower() == "auto")
                    return EnumTagCachingMode.Auto;
                else
                {
                    EnumTagCachingMode tPageMode = EnumTagCachingMode.None;
                    if (Enum.TryParse<EnumTagCachingMode>(result, out tPageMode))
                    {
                        return tPageMode;
                    }
                }
            }
            return EnumTagCachingMode.Auto;
        }

        protected override EnumTagCachingMode getTagCachingMode()
        {
            // An explicit attribute always takes precedence over the shared default.
            if (CachingEnabled == null)
            {
                if (!_defaultTagCachingMode.HasValue)
                    _defaultTagCachingMode = evalDefaultTagCachingMode();
                return _defaultTagCachingMode.Value;
            }
            else
                if ((CachingEnabled == "1") || (CachingEnabled.ToLower() == "true"))
                return EnumTagCachingMode.All_actions;
            else
                if (CachingEnabled.ToLower() == "auto")
                return EnumTagCachingMode.Auto;
            else
                return EnumTagCachingMode.None;
        }

        #endregion

        /// <summary>
        /// Sets zpracovavaneho produktu... zatim SELECTED, do budoucna se urci, zda to chceme generalizovat
        /// </summary>
        /// <param name="DataSource"></param>
        protected override void SetCurrentItem(IInShopCollection DataSource) {
            // The current item must be a SelectedProduct or null, otherwise the cast throws.
            SM.CurrentProductItem = (SelectedProduct)DataSource.CurrentItem();
        }

        /// <summary>
        /// Aktualize zpracovavanou polozku... zatim nema smysl.
        /// </summary>
        protected override void ResetCurrentItem()
        {
            SM.CurrentProductItem = null;
        }

        /// <summary>
        /// Reads Property from the section named by Config, which ReadConfig may have filled from
        /// SM.ActualProductListDisplayType.
        /// </summary>
        private object GetConfigValue(string Property, Type Type, object DefaultValue)
        {
            return SM.GetConfigValue(_Config, Property, Type, DefaultValue);
        }

        private void ReadConfig()
        {
            // Unless the base records that ShowFormBeforeHeader was set explicitly, it is reset to
            // false for this pass.
            if (!_ShowFormBeforeHeaderIsSett)
                _ShowFormBeforeHeader = false; // defaultni false pro novy chod.
                
            
            // With no Config attribute, the section name falls back to the shop's current list
            // display type. If that is empty too, the whole block below is skipped and ordering,
            // direction and PageSize keep their current values.
            if (this.Config == string.Empty) this.Config = SM.ActualProductListDisplayType;
               

            if (this.Config != string.Empty) {
                bool temp1 = false;
                //read PreOrdering 
                this._PreOrdering = (string)GetConfigValue("PreOrdering", typeof(string), "none");
                // "inherited" in any case redirects pre-ordering to the Basic1 section; both
                // lookups default to "none".
                if (this._PreOrdering.ToLower() == "inherited") {
                    this._PreOrdering = (string)SM.GetConfigValue("Basic1", "PreOrdering", typeof(string), "none");
                }
                // temp1 records that Ordering came from configuration (an empty attribute or
                // "inherited"). Pre-ordering keys are prepended further down only in that case, so
                // an Ordering given on the tag is never prefixed.
                if (_Ordering == string.Empty) {
                    _Ordering = (string)GetConfigValue("Ordering", typeof(string), string.Empty);
                    temp1 = true;
                }
                if (_Ordering.ToLower() == "inherited") {
                    // "inherited" takes both ordering and direction from Basic1, replacing any
                    // Descending attribute.
                    _Ordering = (string)SM.GetConfigValue("Basic1", "ImplicitOrdering");
                    temp1 = true;
                    _Descending = (string)SM.GetConfigValue("Basic1", "IsDescOrdering", typeof(string), "false");
                }
                // The section's direction entry is read only when no direction was given or
                // inherited.
                if (_Descending == string.Empty) {
                    _Descending = (string)GetConfigValue("Desceding", typeof(string), string.Empty);
                }

                // For these four index orderings the direction is inverted: "TRUE" or "1" becomes
                // "false", and anything else, including empty, becomes "true". Example: Ordering
                // "ProductSaleIndex" ends with Descending "true" when it was "", and "false" when
                // it was "1". This runs before pre-ordering is prepended, so only the final entry
                // is inverted.
                if ((_Ordering.ToLower() == "productpopularityindex") || (_Ordering.ToLower() == "productsaleindex") || (_Ordering.ToLower() == "productvisitsindex") || (_Ordering.ToLower() == "productballotindex")) {
                    if ((_Descending.ToUpper() == "TRUE") || (_Descending == "1")) {
                        _Descending = "false";

                    }
                    else {
                        _Descending = "true";
                    }
                }

                if (temp1 == true) { //zmena v razeni
                    
                    // The pre-ordering keys go first. With "a,b" and Ordering "price", the result
                    // is "a;b;price" with Descending "true;true;<dir>"; each pre-ordering key gets
                    // its own leading "true".
                    if (_PreOrdering != string.Empty && _PreOrdering.ToLower() != "none") { //jen pokud je v konfiguraci zapnuto
                        _Ordering = this._PreOrdering.Replace(",", ";") + ";" + _Ordering;
                        _Descending = string.Join(";", Array.ConvertAll(this._PreOrdering.Split(','), k => "true")) + ";" + _Descending;    //na asc nezaleží, preordering řadí vždycky desc
                    }
                }

                // value stays 0 unless ItemsCountOnPage is an integer, or contains "shop:" in any
                // case and the Parser yields an int or text that parses as one. Example: "24"
                // gives 24, a shop: expression returning "12" gives 12, and "abc" gives 0.
                int value = 0;
                if (!string.IsNullOrEmpty(_ItemsCountOnPage))
                {
                    if (!int.TryParse(_ItemsCountOnPage, out value))
                    {
                        if(_ItemsCountOnPage.ToLower().Contains("shop:"))
                        {
                            var p = new Parser(SM);
                            var result = p.Parse(_ItemsCountOnPage);
                            if (result != null)
                            {
                                if (result is int)
                                    value = (int)result;
                                else
                                {
                                    var tResult = result.ToString();
                                    int.TryParse(tResult, out value);
                                }
                            }
                        }
                    
                    }
                }

                // A positive count wins. Otherwise SM.CountItemsOnPage is used when it is
                // positive, else the section's PageSize entry with 0 as the default.
                if (value > 0)
                {
                    this.PageSize = value;
                }
                else
                {
                    if (SM.CountItemsOnPage > 0)
                        this.PageSize = SM.CountItemsOnPage;
                    else
                        this.PageSize = (int)GetConfigValue("PageSize", typeof(int), 0);
                }
            }
        }

        protected override void DoProcessCollectionTag() {
            // The page type is checked by the interface's full name through reflection; any other
            // page makes the tag throw.
            if (Page.GetType().GetInterface("Quaretix.InShop.ShopManager.IInShopBasePage") == null) {
                throw new Exception("Control must be placed on IInShopBasePage control!");
            }

            // PageIndex resolves like ItemsCountOnPage, except that "shop:" must match
            // case-sensitively here. Any failure leaves idx at 0 or -1, and every value below 1
            // falls back to SM.ProductListPageIndex. Example: "3" gives page 3, while "0" gives
            // the stored page index.
            int idx = -1;
            string strIdx = PageIndex;
            if (!string.IsNullOrEmpty((strIdx))) {
                if (!int.TryParse(strIdx, out idx)) {
                    if (strIdx.Contains("shop:")) {
                        Parser p = new Parser(SM);
                        object tObj = p.Parse(strIdx);
                        if (tObj != null) {
                            if (tObj is int)
                                idx = (int)tObj;
                            else {
                                if (tObj is string) {
                                    strIdx = (string)tObj;
                                } else
                                    strIdx = tObj.ToString();
                                if (!int.TryParse((string)strIdx, out idx))
                                    idx = -1;
                            }
                        }
                    }
                }

            }
            if (idx > 0)
                PageIdx = idx;
            else {
                PageIdx = SM.ProductListPageIndex;
            }

            int t;
            // An integer Size overrides the PageSize computed in ReadConfig.
            if (Size != string.Empty && int.TryParse(Size, out t))
                PageSize = t;

            InshopCollectionItem itm;
            // The type name, the item tag name and the tag's parameters go to the shop manager. It
            // returns the tag identity and, when it produces one, the collection item, whose
            // PageCount and PageSize then replace the values set above.
            identity = SM.ProcessCollectionTag(GetType().Name, CollectionItem, String.Empty, SM.GetTagParams(this), out itm);
            if (itm != null) {
                DataSource = itm.Collection;
                PageCount = itm.PageCount;
                PageSize = itm.PageSize;

                //cachování strany problem!!
                if (itm.Collection is BasicCollection)
                {
                    BasicCollection bc = itm.Collection as BasicCollection;
                    // Collections of SelectedProduct are switched to ActionAndParam caching.
                    if (bc.SubItemType == typeof(SelectedProduct))
                    {
                        bc.CachingType = BasicCollection.EnumCollectionCachingType.ActionAndParam;
                    }
                }
            }
        }

        protected override void CreateChildControls()
        {
            // ReadConfig must run before the base builds the children, so that Ordering,
            // Descending and PageSize are already resolved.
            ReadConfig();
            base.CreateChildControls();
        }

        /// <summary>
        /// Runs the LastDiscussionTimeForProductsIN query with an empty filter and ordering and
        /// with the product IDs as its IN list, then returns the first column of the first row. No
        /// row, or a NULL value, yields DateTime.MinValue, which never counts as newer than a
        /// cache.
        /// </summary>
        private DateTime getLastDiscussionWriteForProducts(List<int> idList)
        {
            DateTime res = DateTime.MinValue;
            SqlReadQueryConfig cfg = SM.BusinessCore.Config.GetSqlQuery("LastDiscussionTimeForProductsIN");

            SqlProcedure p = new SqlProcedure(new FilterRoot(), new OrderingSet(),
                                      cfg, new MappedTableList(),
                                      SM.BusinessCore.UserSession.IDAccount);
            p.SelectedFields = new SelectedFields();

            p.InOperatorList = idList.ToArray();

            CommandType cType;
            SqlParameter[] pList;
            EnumProcedureType epType;

            string sql = p.ToSql(EnumProcedureType.ALL, out cType, out pList, out epType, 0);
            

            using (SqlDataReader reader = SM.DBEngine.ExecuteReader(cType, sql))
            {
                if (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                        res = reader.GetDateTime(0);
                }
            }
            return res;
        }

        /// <summary>
        /// Same steps as the discussion lookup, using the LastBallotTimeForProductsIN query.
        /// </summary>
        private DateTime getLastBallotTimeForProducts(List<int> idList)
        {
            DateTime res = DateTime.MinValue;
            SqlReadQueryConfig cfg = SM.BusinessCore.Config.GetSqlQuery("LastBallotTimeForProductsIN");

            SqlProcedure p = new SqlProcedure(new FilterRoot(), new OrderingSet(),
                                      cfg, new MappedTableList(),
                                      SM.BusinessCore.UserSession.IDAccount);
            p.SelectedFields = new SelectedFields();

            p.InOperatorList = idList.ToArray();

            CommandType cType;
            SqlParameter[] pList;
            EnumProcedureType epType;
 
            string sql = p.ToSql(EnumProcedureType.ALL, out cType, out pList, out epType, 0);


            using (SqlDataReader reader = SM.DBEngine.ExecuteReader(cType, sql))
            {
                if (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                        res = reader.GetDateTime(0);
                }
            }
            return res;
        }

        /// <summary>
        /// Same steps as the discussion lookup, using the LastDateChangeForProductsIN query.
        /// </summary>
        private DateTime getLastDateChangeForProducts(List<int> idList)
        {
            DateTime res = DateTime.MinValue;
            SqlReadQueryConfig cfg = SM.BusinessCore.Config.GetSqlQuery("LastDateChangeForProductsIN");

            SqlProcedure p = new SqlProcedure(new FilterRoot(), new OrderingSet(),
                                      cfg, new MappedTableList(),
                                      SM.BusinessCore.UserSession.IDAccount);
            p.SelectedFields = new SelectedFields();

            p.InOperatorList = idList.ToArray();

            CommandType cType;
            SqlParameter[] pList;
            EnumProcedureType epType;

             string sql = p.ToSql(EnumProcedureType.ALL, out cType, out pList, out epType, 0);

            using (SqlDataReader reader = SM.DBEngine.ExecuteReader(cType, sql))
            {
                if (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                        res = reader.GetDateTime(0);
                }
            }
            return res;
        }

        protected override bool getIsRefreshRequired(CachedCollectionTag cachedData, out bool updateCache)
        {
            // The extra checks below run only when the base sees no need to refresh and the cache
            // holds product IDs.
            bool res = base.getIsRefreshRequired(cachedData, out updateCache);

                            //kontrola na novou diskuzi.
            if(!res && (SM != null) && (SM.Page != null) && (cachedData.IDList!= null))
            {
                // Each check first compares an application-state timestamp with the cache creation
                // time, and queries the database only when the application value is newer. A newer
                // database time for the cached products forces a refresh with a reason; an older
                // one keeps the cache but sets updateCache. Example: a cache built at 10:00,
                // LastDiscussionTime 10:05 and the newest discussion on these products at 9:30
                // give no refresh, and updateCache becomes true.
                DateTime tLastModification = StaticFunctions.ConvertToDateTime(SM.Page.Application["LastDiscussionTime"], cachedData.CreationTime);
                if (tLastModification > cachedData.CreationTime) 
                {
                    DateTime tNewLastDiscussion = getLastDiscussionWriteForProducts(cachedData.IDList);
                    if (tNewLastDiscussion > cachedData.CreationTime)
                    {
                        _noCacheReason = "discussion write";
                        return true;
                    }
                    else
                        updateCache = true;
                }

                // The checks run in order and the first that finds newer data returns, so
                // updateCache may already be true from an earlier check.
                tLastModification = StaticFunctions.ConvertToDateTime(SM.Page.Application["LastStoreStateUpdateTime"], cachedData.CreationTime);
                if (tLastModification > cachedData.CreationTime) 
                {
                    DateTime tNewLastDate = getLastDateChangeForProducts(cachedData.IDList);
                    if (tNewLastDate > cachedData.CreationTime)
                    {
                        _noCacheReason = "store state updated";
                        return true;
                    }
                    else
                        updateCache = true;
                }

                tLastModification = StaticFunctions.ConvertToDateTime(SM.Page.Application["LastBallotTime"], cachedData.CreationTime);
                if (tLastModification > cachedData.CreationTime)
                {
                    DateTime tNewLastBallot = getLastBallotTimeForProducts(cachedData.IDList);
                    if (tNewLastBallot > cachedData.CreationTime)
                    {
                        _noCacheReason = "ballot write";
                        return true;
                    }
                    else
                        updateCache = true;
                }
            }

            // Reached only when none of the three checks forced a refresh.
            return res;
        }
    }
    
}
