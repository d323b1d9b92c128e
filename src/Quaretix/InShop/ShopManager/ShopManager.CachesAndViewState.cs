/*
 * Builds dynamic-SQL filters and orderings from select-condition tree nodes, maps the active
 * language to a SQL language term, and wraps three stores. The stores are a shared CacheManager
 * keyed by the stored object's upper-cased type name plus a hash code, a per-request Hashtable
 * page cache, and a StateBag kept in the front-end session as view state. The product properties
 * layer these stores. ActualSelectedProduct keeps a field, a page-cache entry and a session list
 * of viewed products, and reloads from the business layer when the cached product's ID no longer
 * matches ActualProductID. Small nested helpers keep the latest update time per level and default
 * currency and language codes per country.
 */
namespace Quaretix.InShop.ShopManager {
    using System;
    using System.Collections;
    using System.Data;
    using System.Security.Cryptography;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using Quaretix.InShop.Misc;
    using Exceptions=Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.Cache;
    using Quaretix.InShop.Misc.Logging;
    using Quaretix.InShop.Modules;
    using StatLog = Quaretix.InShop.Modules.StatLog;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.LayoutModule;
    using DynSql = Quaretix.InShop.BusinessLayer.DynSql;
    using BusinessConfig=Quaretix.InShop.BusinessLayer.BusinessConfig;
    using DynSqlDef=Quaretix.InShop.BusinessLayer.DynSql;

    public partial class ShopManager : IDisposable, Quaretix.InShop.Modules.IBaseShopManager {
        #region ActionDefined Handler

        public delegate void ActionDefinedHandler(ActionDefinedArgs args);

        #endregion

        #region ParamsDefined Handler

        public delegate void ParamsDefinedHandler(InShopModuleParametersTable parameters);

        #endregion

        /// <summary>
        /// Static, so one table is shared by every ShopManager instance in the process.
        /// </summary>
        private static LoginSharingTable _loginSharingTable = new LoginSharingTable();

        private static object LogFileLock = new object();

        /// <summary>
        /// Names are in lower case, the form in which SetViewFilterValue compares the
        /// onlyConstraints and omitConstraints lists against a node's Constraint.
        /// </summary>
        private static string[] ProductTextConstraints = new string[] { "productcataloguenumber", "productname", "productdescription", "enhanceddescription", "productenhanceddescription", "productkeywords", "usertext1", "usertext2", "usertext3", "usertext4", "usertext5", "usertext6", "usertext7", "usertext8", "usertext9", "usertext10" };

        /// <summary>
        /// Handles one tree node and returns the bind operator that later nodes can attach to. A
        /// node with null Data returns parentBind unchanged. A SelectCondition leaf may add a
        /// where-value to parentBind and returns the same bind, so parentBind must be non-null for
        /// a leaf. A SelectConditionNode creates a new AND/OR-style operator and returns it.
        /// </summary>
        private DynSql.FilterBindOperator SetViewFilterValue(BasicCollection collection, DynSql.FilterRoot filterRoot, DynSql.FilterBindOperator parentBind, 
                                                             InshopTreeNode parentNode, Property exceptProperty, string[] onlyConstraints, string[] omitConstraints) {
            if (parentNode.Data != null) {
                if (parentNode.Data is SelectCondition) {
                    SelectCondition actNodeData=(SelectCondition)parentNode.Data;
                    bool useThisData = true;
                    if (exceptProperty != null)
                    {
                        // Example: exceptProperty.IDProperty 12 and a node with Constraint
                        // "PropertyID" and PossibleValues "12" is skipped, while PossibleValues
                        // "13" is kept.
                        if ((actNodeData.Constraint == "PropertyID") && (actNodeData.PossibleValues == exceptProperty.IDProperty.ToString()))
                        {
                            //hack!!!!
                            useThisData = false; //vynechavam elemnet vazbou na property, pokud je jiz uzivatelem pouzita
                        }
                    }
                    if (useThisData && onlyConstraints != null)
                    {
                        // The constraint name is lower-cased before the lookup, so the list must
                        // hold lower-case entries: "ProductName" becomes "productname" and matches
                        // an entry "productname".
                        useThisData = (Array.IndexOf(onlyConstraints, actNodeData.Constraint.ToLower()) != -1);
                    }
                    if (useThisData && omitConstraints != null)
                    {
                        // The omit list is checked after the only list, so a constraint named in
                        // both lists is dropped.
                        useThisData = Array.IndexOf(omitConstraints, actNodeData.Constraint.ToLower()) == -1;
                    }
                    if (useThisData)
                    {
                        BusinessConfig.ConstraintDef constraint = businessCore.Config.GetConstraint(actNodeData.Constraint);
                        // For DeliveryTime with settings present, the configured constraint is
                        // wrapped in a ConstraintDefEx whose FieldSQL comes from the delivery-time
                        // settings. The filter then compares against that SQL expression, not the
                        // constraint's usual field.
                        if (actNodeData.Constraint == "DeliveryTime")
                        {
                            if (businessCore.DeliveryTimeSettings.IsSetting)
                            {
                                constraint = new BusinessConfig.ConstraintDefEx(constraint, businessCore.Config);
                                ((BusinessConfig.ConstraintDefEx)constraint).FieldSQL = businessCore.DeliveryTimeSettings.getFieldSQL();
                            }
                        }
                        DynSql.WhereFilterValue filterWherevalue = parentBind.AddFilterValue(constraint);
                        // Enum.ToObject turns the stored number into the enum without validating
                        // it, so an undefined number yields an undefined operator value rather
                        // than an exception.
                        filterWherevalue.CompareOperator = (DynSql.EnumCompareOperator)Enum.ToObject(typeof(DynSql.EnumCompareOperator), actNodeData.SearchOperator);
                        // When PossibleValues is null, Value is left unset on the new where-value.
                        if (actNodeData.PossibleValues != null) {
                            filterWherevalue.Value = actNodeData.PossibleValues;
                            // dynamicke SQL - Filter vkladat do AssemblyParameters
                            if (constraint.IsTextConstraint() && actNodeData.ValueAsParameter) filterWherevalue.ValueAsParameter = actNodeData.ValueAsParameter;
                        }

                        // Set on every added where-value, including those without a value.
                        filterWherevalue.CurrentLanguageTerm = GetLanguageTerm();
                    }
                }
                else {
                    SelectConditionNode actNodeData = (SelectConditionNode)parentNode.Data;
                    DynSql.EnumBindOperator enumBindOperator = (DynSql.EnumBindOperator)Enum.ToObject(typeof(DynSql.EnumBindOperator), actNodeData.Operator);
                    // The first operator of a tree hangs directly on the filter root; deeper ones
                    // nest under the current bind.
                    parentBind = (parentBind == null) ? filterRoot.AddFilterOperator(enumBindOperator) :
                                                         parentBind.AddFilterOperator(enumBindOperator);
                }
            }
            return parentBind;
        }

        /// <summary>
        /// Same node handling as the BasicCollection overload, but a leaf's value is never marked
        /// ValueAsParameter here.
        /// </summary>
        private DynSql.FilterBindOperator SetViewFilterValue(SubQueryCollection collection, DynSql.FilterRoot filterRoot, DynSql.FilterBindOperator parentBind,
                                                     InshopTreeNode parentNode, Property exceptProperty, string[] onlyConstraints, string[] omitConstraints) {
            if (parentNode.Data != null) {
                if (parentNode.Data is SelectCondition) {
                    var actNodeData = (SelectCondition)parentNode.Data;
                    bool useThisData = true;
                    if (exceptProperty != null) {
                        if ((actNodeData.Constraint == "PropertyID") && (actNodeData.PossibleValues == exceptProperty.IDProperty.ToString())) {
                            //hack!!!!
                            useThisData = false; //vynechavam elemnet vazbou na property, pokud je jiz uzivatelem pouzita
                        }
                    }
                    if (useThisData && onlyConstraints != null) {
                        useThisData = (Array.IndexOf(onlyConstraints, actNodeData.Constraint.ToLower()) != -1);
                    }
                    if (useThisData && omitConstraints != null) {
                        useThisData = Array.IndexOf(omitConstraints, actNodeData.Constraint.ToLower()) == -1;
                    }
                    if (useThisData) {
                        BusinessConfig.ConstraintDef constraint = businessCore.Config.GetConstraint(actNodeData.Constraint);
                        if (actNodeData.Constraint == "DeliveryTime") {
                            if (businessCore.DeliveryTimeSettings.IsSetting) {
                                constraint = new BusinessConfig.ConstraintDefEx(constraint, businessCore.Config);
                                ((BusinessConfig.ConstraintDefEx)constraint).FieldSQL = businessCore.DeliveryTimeSettings.getFieldSQL();
                            }
                        }
                        DynSql.WhereFilterValue filterWherevalue = parentBind.AddFilterValue(constraint);
                        filterWherevalue.CompareOperator = (DynSql.EnumCompareOperator)Enum.ToObject(typeof(DynSql.EnumCompareOperator), actNodeData.SearchOperator);
                        if (actNodeData.PossibleValues != null) filterWherevalue.Value = actNodeData.PossibleValues;
                        filterWherevalue.CurrentLanguageTerm = GetLanguageTerm();
                    }
                } else {
                    var actNodeData = (SelectConditionNode)parentNode.Data;
                    DynSql.EnumBindOperator enumBindOperator = (DynSql.EnumBindOperator)Enum.ToObject(typeof(DynSql.EnumBindOperator), actNodeData.Operator);
                    parentBind = (parentBind == null) ? filterRoot.AddFilterOperator(enumBindOperator) :
                                                         parentBind.AddFilterOperator(enumBindOperator);
                }
            }
            return parentBind;
        }

        /// <summary>
        /// Uses the infrastructure's business core when one is set, otherwise this instance's
        /// BusinessCore. The switch is case-sensitive, so "EN", "CS", "SK" and "DE" are the only
        /// matches. Any other ID, including "cs" or "", gives English.
        /// </summary>
        public DynSql.EnumLanguageTerm GetLanguageTerm() {
            string actLanguageId = string.Empty;
            if (infrastructure != null) actLanguageId = infrastructure.BusinessCore.ActiveLanguage.UniqueID;
            else actLanguageId = BusinessCore.ActiveLanguage.UniqueID;
            
            switch(actLanguageId) {
                case "EN": return BusinessLayer.DynSql.EnumLanguageTerm.English;
                // The ID "CS" maps to the term Czech.
                case "CS": return BusinessLayer.DynSql.EnumLanguageTerm.Czech;
                case "SK": return BusinessLayer.DynSql.EnumLanguageTerm.Slovak;
                case "DE": return BusinessLayer.DynSql.EnumLanguageTerm.German;

                default: return BusinessLayer.DynSql.EnumLanguageTerm.English;
            }
        }

        /// <summary>
        /// Simpler variant with no except/only/omit filtering and no language term. The root is
        /// taken from the collection's own ViewFilter. A leaf that arrives without a parent bind
        /// first gets an AND operator on the root, so a lone condition still has a bind to live
        /// under.
        /// </summary>
        private BusinessLayer.DynSql.FilterBindOperator SetViewFilterValue(BasicCollection collection, DynSql.FilterBindOperator parentBind,
                                             InshopTreeNode parentNode)
        {
            if (parentNode.Data != null)
            {
                if (parentNode.Data is SelectCondition)
                {
                    SelectCondition actNodeData = (SelectCondition)parentNode.Data;
                    BusinessConfig.ConstraintDef constraint = businessCore.Config.GetConstraint(actNodeData.Constraint);
                    if (actNodeData.Constraint == "DeliveryTime")
                    {
                        if (businessCore.DeliveryTimeSettings.IsSetting)
                        {
                            constraint = new BusinessConfig.ConstraintDefEx(constraint, businessCore.Config);
                            ((BusinessConfig.ConstraintDefEx)constraint).FieldSQL = businessCore.DeliveryTimeSettings.getFieldSQL();
                        }
                    }
                    // The newly created AND is returned to the caller, so following sibling leaves
                    // passed this result join the same AND.
                    if (parentBind == null) parentBind = collection.ViewFilter.FilterRoot.AddFilterOperator(DynSql.EnumBindOperator.AND);
                    DynSql.WhereFilterValue filterWhereValue = parentBind.AddFilterValue(constraint);
                    filterWhereValue.CompareOperator = (DynSql.EnumCompareOperator)Enum.ToObject(typeof(DynSql.EnumCompareOperator), actNodeData.SearchOperator);
                    if (actNodeData.PossibleValues != null) filterWhereValue.Value = actNodeData.PossibleValues;
                }
                else
                {
                    SelectConditionNode actNodeData = (SelectConditionNode)parentNode.Data;
                    DynSql.EnumBindOperator enumBindOperator = (DynSql.EnumBindOperator)Enum.ToObject(typeof(DynSql.EnumBindOperator), actNodeData.Operator);
                    parentBind = (parentBind == null) ? collection.ViewFilter.FilterRoot.AddFilterOperator(enumBindOperator) :
                                                         parentBind.AddFilterOperator(enumBindOperator);
                }
            }
            return parentBind;
        }

        /// <summary>
        /// Rebuilds the collection's ordering from a list of OrderCondition items, in list order. A
        /// null or empty list returns before Clear, so the existing ordering stays. The default
        /// column comes from config key Basic1/ImplicitOrdering, falling back to "ProductName". The
        /// default direction comes from Basic1/IsDescOrdering.
        /// </summary>
        private void SetViewFilterOrdering(BasicCollection collection, ArrayList orderingList)
        {
            if (orderingList == null || orderingList.Count == 0) return;
            collection.ViewFilter.Ordering.Clear();
            string orderByDefault = (string)GetConfigValue("Basic1", "ImplicitOrdering");
            if (String.IsNullOrEmpty(orderByDefault)) orderByDefault = "ProductName";
            bool isDescByDefault = (bool)GetConfigValue("Basic1", "IsDescOrdering");

            OrderCondition oneOrdering = null;
            string columnNameToOrderBy;
            bool isDescOrderingType;
            foreach (object o in orderingList)
            {
                oneOrdering = (OrderCondition)o;
                // An empty Constraint means "order by the default column".
                columnNameToOrderBy = (oneOrdering.Constraint != string.Empty) ? oneOrdering.Constraint : orderByDefault;

                // Direction rules: an explicit OrderType always wins. A named constraint without
                // OrderType uses getDefaultOrderingType. An empty constraint without OrderType
                // uses the configured default. Example: Constraint "DateAdd", OrderType null gives
                // descending; Constraint "", OrderType null gives IsDescOrdering.
                if ((oneOrdering.OrderType == null) && (oneOrdering.Constraint != string.Empty))
                {
                    isDescOrderingType = getDefaultOrderingType(columnNameToOrderBy);
                }
                else isDescOrderingType = (oneOrdering.OrderType != null) ? (bool)oneOrdering.OrderType : isDescByDefault;

                BusinessConfig.ConstraintDef constraint = businessCore.Config.GetConstraint(columnNameToOrderBy);
                // A name unknown to the config falls back to the default column. The direction was
                // already derived from the unknown name, so for it that direction is always
                // ascending.
                if (constraint == null)
                {
                    constraint = businessCore.Config.GetConstraint(orderByDefault);
                }
                DynSql.Ordering ordering = new DynSql.Ordering(constraint);
                ordering.IsDesc = isDescOrderingType;
                collection.ViewFilter.Ordering.Add(ordering);
            }
        }

        /// <summary>
        /// Returns true (descending) for isnew, dateadd, tip and productaction, compared
        /// case-insensitively through ToLower; every other name sorts ascending. Example: "IsNew"
        /// gives true, "ProductName" gives false.
        /// </summary>
        private bool getDefaultOrderingType(string constraint)
        {
            string lowerConstraint = constraint.ToLower();
            switch (lowerConstraint)
            {
                case "isnew": 
                case "dateadd":
                case "tip":
                case "productaction":
                    return true;
                default: return false;
            }
        }

        public int GetLevelID() {
            // Only the two product-list page identifiers use the current level. The comparison is
            // case-sensitive, so any other identifier, including a differently cased one, gets the
            // root level.
            if (LastPageIdentifier.CompareTo("productlist_catalogue")==0 || LastPageIdentifier.CompareTo("productlist_pricelist")==0) return ActualLevelID;
            else return RootLevelID;
        }

        #region CacheManager Management

        /// <summary>
        /// Removes object from cache
        /// </summary>
        /// <param name="DataType">type of object</param>
        /// <param name="HashCode">value of generated key</param>
        public void RemoveFromCache(Type DataType, int HashCode) {
            // The cache key has two parts: the upper-cased full type name wrapped in a fixed
            // prefix/suffix format, and the hash code as a string. The five trailing zeros leave
            // user, language and the other key dimensions unset, matching entries saved through
            // the overloads that default them to 0.
            string keyDataType = DataType.ToString().ToUpper();
            keyDataType = String.Format("$$__{0}_&_", keyDataType);
            CacheManager.Remove(keyDataType, HashCode.ToString(), 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Looks up the entry stored for user 0.
        /// </summary>
        public object LoadDataFromCache(Type DataType, int HashCode) {
            return this.LoadDataFromCache(DataType, HashCode, 0);
        }

        /// <summary>
        /// DataType must be the exact runtime type of the saved object, because SaveDataToCache
        /// builds its key from Data.GetType(). Passing a base type or interface produces a
        /// different key and misses.
        /// </summary>
        public object LoadDataFromCache(Type DataType, int HashCode, int IDUser) {
            string keyDataType = DataType.ToString().ToUpper();
            keyDataType = String.Format("$$__{0}_&_", keyDataType);
            return CacheManager.Get(keyDataType, HashCode.ToString(), IDUser, 0, 0, 0, 0);
        }

        /// <summary>
        /// Language joins the key as well, so an entry saved with IDLanguage 3 is found only when 3
        /// is passed here.
        /// </summary>
        public object LoadDataFromCache(Type DataType, int HashCode, int IDUser, int IDLanguage) {
            string keyDataType = DataType.ToString().ToUpper();
            keyDataType = String.Format("$$__{0}_&_", keyDataType);
            return CacheManager.Get(keyDataType, HashCode.ToString(), IDUser, IDLanguage, 0, 0, 0);
        }

        /// <summary>
        /// Defaults IDUser to 0 and, through the chained overloads, IDLanguage to 0 and the
        /// lifetime to 20 minutes.
        /// </summary>
        public void SaveDataToCache(int HashCode, object Data) { 
            this.SaveDataToCache(HashCode, Data, 0);
        }

        public void SaveDataToCache(int HashCode, object Data, int IDUser) {
            this.SaveDataToCache(HashCode, Data, IDUser, 0);
        }

        /// <summary>
        /// Expiry is absolute: DateTime.Now plus validTime, so an entry saved with a 5-minute span
        /// expires 5 minutes after this call regardless of reads. Priority is always NORMAL.
        /// </summary>
        public void SaveDataToCache(int HashCode, object Data, int IDUser, int IDLanguage, TimeSpan validTime) {
            string keyDataType = Data.GetType().ToString().ToUpper();
            keyDataType = String.Format("$$__{0}_&_", keyDataType);
            CacheManager.Add(keyDataType, HashCode.ToString(), Data, IDUser, IDLanguage, 0, 0, 0, (int)CacheEntryPriorityLevel.NORMAL, DateTime.Now + validTime);
        }

        public void SaveDataToCache(int HashCode, object Data, int IDUser, int IDlanguage) {
            // Default lifetime of 20 minutes for the four-argument and shorter overloads.
            this.SaveDataToCache(HashCode, Data, IDUser, IDlanguage, TimeSpan.FromMinutes(20));
        }

        #endregion

        #region PageCache Managemnt
        /// <summary>
        /// Per-request Hashtable behind all page-cache helpers. It may be null, which most helpers
        /// here check before use.
        /// </summary>
        public Hashtable PageCache {
            get { return pageCache; }
            set { pageCache = value; }
        }

        /// <summary>
        /// String keys are lower-cased and non-string keys are used as given. Removing before Add
        /// replaces an existing entry instead of throwing on a duplicate key.
        /// </summary>
        public void UpdatePageCache(object key, object value) {
            if(PageCache != null) {
                if(key is string) key = ((string)key).ToLower();
                if(PageCache.Contains(key)) PageCache.Remove(key);
                PageCache.Add(key, value);
            }
        }
        /// <summary>
        /// Uses the same lower-casing as UpdatePageCache, so a key stored as "Foo" through it is
        /// removed by "FOO".
        /// </summary>
        public void RemovePageCache(object key) {
            if(PageCache != null) {
                if(key is string) key = ((string)key).ToLower();
                if(PageCache.Contains(key)) PageCache.Remove(key);
            }
        }

        /// <summary>
        /// Returns false when there is no page cache.
        /// </summary>
        public bool IsPageCache(object key) {
            if(PageCache != null) {
                if(key is string) key = ((string)key).ToLower();
                return PageCache.Contains(key);
            } else return false;
        }

        /// <summary>
        /// Module parameters live in an InShopModuleParametersTable stored under "parameters" and
        /// are read through its Hashtable view. Unlike UpdatePageCache, the key is not lower-cased.
        /// A null key, a missing table or a missing key all give null.
        /// </summary>
        public object LoadParamFromPageCache(string key) {
            object value = null;
            if(key != null) {
                if(PageCache != null && PageCache.Contains("parameters") 
                && ((Hashtable)((InShopModuleParametersTable)PageCache["parameters"])).Contains(key)) 
                    value = ((Hashtable)((InShopModuleParametersTable)PageCache["parameters"]))[key];
            }

            return value;
        }

        /// <summary>
        /// The prefix is matched case-insensitively by lower-casing both sides. The result is null,
        /// not an empty table, when nothing matches or there are no parameters. Example: prefix
        /// "Sort" picks "sort_by" and "SORTDIR".
        /// </summary>
        public Hashtable LoadPrefixedParamFromPageCache(string prefix) {
            Hashtable tbl = null;

            if(PageCache != null && PageCache.Contains("parameters")) {
                var p = (InShopModuleParametersTable)PageCache["parameters"];
                foreach(DictionaryEntry o in (Hashtable)p) {
                    if(o.Key.ToString().ToLower().StartsWith(prefix.ToLower())) {
                        if(tbl == null) tbl = new Hashtable();
                        tbl.Add(o.Key,o.Value);
                    }
                }
            }
            return tbl;
        }

        /// <summary>
        /// Collects the parameter named exactly name plus every parameter starting with prefix,
        /// both ignoring case. Example: name "filter" and prefix "filter_" return "Filter" and
        /// "filter_price". The result is null when nothing matches.
        /// </summary>
        public Hashtable LoadPrefixedParamFromPageCache(string name, string prefix)
        {
            Hashtable tbl = null;

            if (PageCache != null && PageCache.Contains("parameters"))
            {
                var p = (InShopModuleParametersTable)PageCache["parameters"];
                foreach (DictionaryEntry o in (Hashtable)p)
                {
                    if (o.Key.ToString().Equals(name, StringComparison.OrdinalIgnoreCase) || o.Key.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        if (tbl == null) tbl = new Hashtable();
                        tbl.Add(o.Key, o.Value);
                    }
                }
            }
            return tbl;
        }

        /// <summary>
        /// Does nothing when the page cache, the parameters table or the key is missing.
        /// </summary>
        public void RemoveParamFromPageCache(string key) {
            if(PageCache != null && PageCache.Contains("parameters") 
            && ((Hashtable)((InShopModuleParametersTable)PageCache["parameters"])).Contains(key)) 
                ((InShopModuleParametersTable)PageCache["parameters"]).Remove(key);
        }

        /// <summary>
        /// Overwrites an existing parameter in place or adds a new one. Nothing is stored when the
        /// parameters table does not exist yet.
        /// </summary>
        public void UpdateParamInPageCache(string key, object value) {
            if(PageCache != null && PageCache.Contains("parameters")) {
                var p = (InShopModuleParametersTable)PageCache["parameters"];
                if(((Hashtable)p).Contains(key)) ((Hashtable)p)[key] = value;
                else ((InShopModuleParametersTable)PageCache["parameters"]).Add(key,value);
            }
        }

        /// <summary>
        /// Removes the key in its given form and in lower case, then stores it lower-cased. A value
        /// saved earlier under "Foo" or "foo" is thus replaced by a single "foo" entry.
        /// </summary>
        public void SaveDataToPageCache(object key, object value) { 
            if(pageCache.Contains(key)) pageCache.Remove(key);
            if(pageCache.Contains(key.ToString().ToLower())) pageCache.Remove(key.ToString().ToLower());
            pageCache.Add(key.ToString().ToLower(), value);
        }

        /// <summary>
        /// Looks up the lower-cased key, matching how SaveDataToPageCache stores it.
        /// </summary>
        public object LoadDataFromPageCache(string key) {
            object result = null;
            if (PageCache != null && PageCache.Contains(key.ToLower())) {
                result = pageCache[key.ToLower()];
            }
            return result;
        }

        public bool IsDataInPageCache(string name) { 
            bool result = false;
            if(pageCache != null) result = pageCache.Contains(name.ToLower()); 
            return result;
        }

        /// <summary>
        /// Stored keys are compared as they are while only the prefix is lower-cased. Only keys
        /// kept in lower case, as SaveDataToPageCache keeps them, can match. The result is null
        /// when none match.
        /// </summary>
        public Hashtable LoadPrefixedDataFromPageCache(string prefix) {
            Hashtable tbl = null;

            foreach (DictionaryEntry o in pageCache) {
                if (o.Key.ToString().StartsWith(prefix.ToLower())) {
                    if(tbl == null) tbl = new Hashtable();
                    tbl.Add(o.Key,o.Value);
                }
            }
            return tbl;
        }
        #endregion

        #region InShop Attributes
        /// <summary>
        /// Zde jsou ulozeny informace o aktualnim produktu
        /// </summary>
        public SelectedProduct ActualSelectedProduct {
            // Returns the field when it holds the product with ActualProductID. Otherwise it tries
            // the page-cache entry and discards it if it belongs to another product. Then it loads
            // the product by ID, treating EdbItmNotExists as "no product". When ActualProductID is
            // 0 or less, any cached entry is returned unchecked. The outcome, even null, is kept
            // in the field.
            get {
                if ((_actualSelectedProduct != null)
                    && (_actualSelectedProduct.IDProduct == ActualProductID)) return _actualSelectedProduct;
                else {
                    SelectedProduct result = null;
                    if (PageCache != null && PageCache.Contains("ActualSelectedProduct"))
                        result = (SelectedProduct)PageCache["ActualSelectedProduct"];
                    if (result != null && this.ActualProductID > 0 && result.IDProduct != ActualProductID) result = null;
                    if (result == null && this.ActualProductID > 0) {
                        try {
                            Product product = new Product(this.BusinessCore, ActualProductID);
                            if (product != null) {
                                result =
                                    new SelectedProduct(this.BusinessCore, product);
                                this.UpdatePageCache("ActualSelectedProduct", result);
                            }
                        }
                        catch (Exceptions.EdbItmNotExists) {
                            result = null;
                        }
                    }
                    _actualSelectedProduct = result;
                    return result;
                }
            }
            // The page-cache entry is replaced when the new value is null, the stored one is null,
            // or the product IDs differ. The same product keeps its existing cached object.
            set {
                _actualSelectedProduct = value;
                if (PageCache != null) {
                    if (PageCache.Contains("ActualSelectedProduct")) {
                        if (value == null || PageCache["ActualSelectedProduct"] == null) PageCache["ActualSelectedProduct"] = value;
                        else if (((SelectedProduct)PageCache["ActualSelectedProduct"]).IDProduct != value.IDProduct)
                            PageCache["ActualSelectedProduct"] = value;
                    }
                    else PageCache.Add("ActualSelectedProduct", value);
                }

                // Records the product in the session's LastViewedProducts history, creating and
                // storing the history on first use.
                if (FrontEndSession != null && value != null) {
                    int vyrobekId = value.IDProduct;
                    History<int> prohlizene = null;
                    if (FrontEndSession["LastViewedProducts"] != null) {
                        prohlizene = (History<int>)FrontEndSession["LastViewedProducts"];
                    }
                    if (prohlizene == null) {
                        prohlizene = new History<int>();
                        FrontEndSession["LastViewedProducts"] = prohlizene;
                    }

                    // Removing every variant of the product's grouping first means a family of
                    // variants occupies one history entry, that of the product just viewed.
                    if (value.MainGroupingProduct != null) {
                        RemoveProductVariantsFromHistory(value, prohlizene);
                    }
                    prohlizene.Add(vyrobekId);
                }
                // Logs a DoViewProductDetail statistic for the product. Any exception from logging
                // is caught and ignored, so setting the property does not fail because of
                // statistics.
                try {
                    if (value != null) {
                        StatLog.LogActionInfo logInfo = new StatLog.LogActionInfo();
                        logInfo.IDItem = value.IDProduct;
                        statLogger.LogAction("DoViewProductDetail" ,logInfo);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Each grouped product contributes two IDs, IDCoupledProduct and IDProduct, and both are
        /// removed from the history.
        /// </summary>
        private static void RemoveProductVariantsFromHistory(SelectedProduct selProduct, History<int> history) {
            for (int i = 0; i < selProduct.MainGroupingProduct.GroupedProducts.Count; i++) {
                CoupledProduct cpl = selProduct.MainGroupingProduct.GroupedProducts[i];
                history.Remove(cpl.IDCoupledProduct);
                history.Remove(cpl.IDProduct);
            }

        }

        /// <summary>
        /// A session without history yields a new empty history that is not stored back.
        /// </summary>
        public List<int> LastViewedProducts {
            get {
                History<int> prohlizene = null;
                if (FrontEndSession["LastViewedProducts"] != null)
                    prohlizene = (History<int>)FrontEndSession["LastViewedProducts"];
                else prohlizene = new History<int>();

                // On the product-detail action, when the newest history entry is the product being
                // shown, TrimFirst drops it, so the list shows only other products. A zero first
                // entry is never trimmed.
                if (prohlizene.Count > 0
                  && ActualSelectedProduct != null
                  && ActualSelectedProduct.IDProduct == prohlizene.FirstValue
                  && prohlizene.FirstValue != 0
                  && CurrectAction.ToLower() == "doviewproductdetail") {

                    return prohlizene.TrimFirst();
                }
                else return prohlizene;
            }
        }

        #region CurrentProductItem
        /// <summary>
        /// Informace pro produktovou polozku pri iteraci pres vsechny produkty
        /// </summary>
        public SelectedProduct CurrentProductItem {
            // The field is checked first, then the page cache. A null result leaves the field
            // null, so the next read checks the page cache again.
            get {
                if (_currentSelectedProduct != null) return _currentSelectedProduct;
                else {

                    SelectedProduct result = null;
                    if (PageCache != null && PageCache.Contains("CurrentProductItem"))
                        result = (SelectedProduct)PageCache["CurrentProductItem"];
                    _currentSelectedProduct = result;
                    return result;
                }
            }
            // Writes both the field and the page-cache entry, including null.
            set {
                _currentSelectedProduct = value;
                if (PageCache != null) {
                    if (PageCache.Contains("CurrentProductItem")) PageCache["CurrentProductItem"] = value;
                    else PageCache.Add("CurrentProductItem", value);
                }
            }
        }

        public SelectedProduct ActualDetailedProduct {
            // A Hashtable indexer yields null for a missing key, so a missing entry and a stored
            // null both lead to a reload through GetSelectedProduct. The result is null without a
            // page cache or when ActualProductID is 0.
            get {
                if (PageCache != null) {
                    // pokud je v PageCache, vracime
                    if (PageCache["ActualDetailedProduct"] != null) {
                        return (SelectedProduct)PageCache["ActualDetailedProduct"];
                    }

                    if (ActualProductID != 0) {
                        PageCache["ActualDetailedProduct"] = businessCore.GetSelectedProduct(ActualProductID);
                        return (SelectedProduct)PageCache["ActualDetailedProduct"];
                    }
                }
                return null;
            }

            set {
                if (PageCache != null) {
                    // Add is used only when the key is missing, so a stored null is replaced too.
                    if (PageCache.Contains("ActualDetailedProduct")) PageCache["ActualDetailedProduct"] = value;
                    else PageCache.Add("ActualDetailedProduct", value);
                }
            }
        }

        /// <summary>
        /// Sets the field and page-cache entry unconditionally. Unlike the ActualSelectedProduct
        /// setter, it neither records history nor logs a statistic.
        /// </summary>
        public void UpdateActualSelectedProduct(SelectedProduct selProduct) {
            _actualSelectedProduct = selProduct;
            if(PageCache != null) {
                if(PageCache.Contains("ActualSelectedProduct")) {
                    PageCache["ActualSelectedProduct"] = selProduct;
                } else PageCache.Add("ActualSelectedProduct",selProduct);
            }

        }

        #endregion

        #region CurrentControl
        /// <summary>
        /// Kept only in the page cache, so without a page cache reads return null and writes are
        /// dropped.
        /// </summary>
        public System.Web.UI.Control CurrentControl {
            get {
                if(PageCache != null && PageCache["CurrentControl"] != null) return (System.Web.UI.Control)PageCache["CurrentControl"];
                else return null;
            }
            set {
                if(PageCache != null) {
                    if(PageCache.Contains("CurrentControl")) PageCache["CurrentControl"] = value;
                    else PageCache.Add("CurrentControl", value);
                }
            }
        }
        #endregion

        #region Session - Application - ViewState wrappery

        /// <summary>
        /// View state is a StateBag held in the front-end session under "InshopViewState". The
        /// stored value is converted with Convert.ChangeType: a stored "42" read as int gives 42.
        /// Any failure, including a failed conversion, returns false with value left null.
        /// </summary>
        public bool TryLoadViewState(string key, System.Type valuetype, out object value) {
            bool isLoaded = false;
            value = null;
            try {
                if (FrontEndSession != null && FrontEndSession["InshopViewState"] != null) {
                    System.Web.UI.StateBag viewState = (System.Web.UI.StateBag)FrontEndSession["InshopViewState"];
                    if (viewState[key] != null) {
                        value = Convert.ChangeType(viewState[key], valuetype);
                        isLoaded = true;
                    }
                }
            }
            catch {
            }
            return isLoaded;
        }

        /// <summary>
        /// Same lookup as TryLoadViewState, but conversion exceptions propagate to the caller. A
        /// missing session, bag or key gives null.
        /// </summary>
        public object LoadViewState(string key, System.Type valuetype) {
            object value = null;
            if (FrontEndSession != null && FrontEndSession["InshopViewState"] != null) {
                System.Web.UI.StateBag viewState = (System.Web.UI.StateBag)FrontEndSession["InshopViewState"];
                if (viewState[key] != null) value = Convert.ChangeType(viewState[key], valuetype);
            }
            return value;
        }

        public void SaveViewState(string key, object value) {
            if (FrontEndSession != null) {
                // The StateBag is created with ignoreCase true, so view-state keys are
                // case-insensitive.
                if (FrontEndSession["InshopViewState"] == null) FrontEndSession["InshopViewState"] = new System.Web.UI.StateBag(true);
                System.Web.UI.StateBag viewState = (System.Web.UI.StateBag)FrontEndSession["InshopViewState"];
                viewState[key] = value;
            }
        }

        /// <summary>
        /// key and prefix act independently; either may be null or empty to skip that step. Keys
        /// are copied into an ArrayList first so entries can be removed without changing the
        /// collection being enumerated. Prefix matching ignores case through ToLower.
        /// </summary>
        public void RemoveFromViewState(string key, string prefix) {
            if (FrontEndSession != null) {
                if (FrontEndSession["InshopViewState"] != null) {
                    System.Web.UI.StateBag viewState = null;
                    if (!string.IsNullOrEmpty(key)) {
                        viewState = (System.Web.UI.StateBag)FrontEndSession["InshopViewState"];
                        viewState.Remove(key);
                    }
                    if (!string.IsNullOrEmpty(prefix)) {
                        viewState = (System.Web.UI.StateBag)FrontEndSession["InshopViewState"];
                        ArrayList toRemoveKeys = new ArrayList(viewState.Keys);
                        foreach (object o in toRemoveKeys) {
                            if (o.ToString().ToLower().StartsWith(prefix.ToLower())) viewState.Remove(o.ToString());
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// SKINIDFROMSESSION is 0; the others follow as 1 and 2.
        /// </summary>
        private enum EnumSkinSelection { SKINIDFROMSESSION=0, SKINUIDFROMSESSION, PROFILEDEFAULT }

        /// <summary>
        /// Thread-safe map from level ID to a time, which only ever moves forward.
        /// </summary>
        private class UpdateTimeForLevelsDict : ConcurrentDictionary<int, DateTime> {
            public void Update(int idLevel, DateTime time) {
                // When a time exists, the later of the two is kept: a stored 10:00 stays on Update
                // with 09:00 and becomes 11:00 on Update with 11:00.
                AddOrUpdate(idLevel, time, (k, v) => time>v ? time : v);
            }

            /// <summary>
            /// Null means no time has been recorded for that level.
            /// </summary>
            public DateTime? GetTime(int idLevel) {
                DateTime time;
                if (TryGetValue(idLevel, out time)) return time;
                else return null;
            }
        }

        #region TargetCountryByIPSetting

        /// <summary>
        /// Per-country default currency and language codes, with general fallbacks to EUR and EN.
        /// The SetLanguage and SetCurrency flags default to true.
        /// </summary>
        internal class TargetCountryByIPSetting {
            public bool SetLanguage = true;
            public bool SetCurrency = true;
            public string DefCurrencyCode="EUR";
            public string DefLangCode="EN";
            public Dictionary<string,string> DefCurrencyCodeForCountry=new Dictionary<string, string>();
            public Dictionary<string, string> DefLangCodeForCountry = new Dictionary<string, string>();

            /// <summary>
            /// Keys are upper-case two-letter country codes. Dictionary lookups are case-sensitive,
            /// so "cz" falls back to the general defaults.
            /// </summary>
            public TargetCountryByIPSetting() {
                DefCurrencyCodeForCountry.Add("CZ","CZK");
                DefCurrencyCodeForCountry.Add("SK", "CZK");
                DefLangCodeForCountry.Add("CZ", "CS");
                DefLangCodeForCountry.Add("SK", "SK");
            }

            /// <summary>
            /// Example: "CZ" gives "CZK", "DE" gives "EUR".
            /// </summary>
            internal string GetDefCurrencyCode(string countryCode) {
                if (DefCurrencyCodeForCountry.ContainsKey(countryCode)) return DefCurrencyCodeForCountry[countryCode];
                else return DefCurrencyCode;
            }
            /// <summary>
            /// Example: "SK" gives "SK", "AT" gives "EN".
            /// </summary>
            internal string GetDefLangCode(string countryCode) {
                if (DefLangCodeForCountry.ContainsKey(countryCode)) return DefLangCodeForCountry[countryCode];
                else return DefLangCode;
            }
        }

        #endregion

    }
}
