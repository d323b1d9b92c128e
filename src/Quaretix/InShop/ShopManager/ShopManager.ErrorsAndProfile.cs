/*
 * Finds the shop manager for the current request, records when store state and catalog data last
 * changed for each level, keeps and formats error lists, and applies a profile with its language,
 * currency, skin, level and target country to the business core. EnsureProfileChanges is the
 * central path. When ProfileChanged reports a switch, it sets the profile, the language, an
 * optional IP-based target country, the default and actual level, the skin, the filters and a
 * shared cart. Otherwise it only fills business-core values that are still missing. Language
 * changes pass through SetLanguageAndCurrency into SetActiveCurrencyToBusinessCore, so the
 * currency follows the language. The HTTPS and debug flags are cached in fields after their first
 * lookup, and the debug and show-templates flags also persist in the session.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;

using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Modules.StatLog;
using Quaretix.InShop.BusinessLayer;



namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// Owns all shop-wide behaviours
    /// </summary>
    public partial class ShopManager : System.IDisposable, IBaseShopManager
    {
        /// <summary>
        /// Returns a ShopManager instance from current HttpHandler
        /// </summary>
        /// <returns></returns>
        public static ShopManager GetFromCurrentHttpHandler()
        {
            ShopManager shopManager = null;
            // HttpContext.Current is null when no request context exists, so the method returns
            // null there. Inside a request it tries the page handling the request first, then
            // falls back to the ShopManager stored in HttpContext.Items under "ShopManager".
            if (System.Web.HttpContext.Current != null)
            {
                System.Web.IHttpHandler currentHandler = System.Web.HttpContext.Current.CurrentHandler;
                if (currentHandler is IInShopBasePage) shopManager = ((IInShopBasePage)currentHandler).ShopManager;
                if (shopManager == null && System.Web.HttpContext.Current.Items["ShopManager"] is ShopManager)
                    shopManager = System.Web.HttpContext.Current.Items["ShopManager"] as ShopManager;
            }
            return shopManager;
        }

        /// <summary>
        /// Returns IFriendlyFilterTranslator - /fitra/{2,3}/r157_5 
        /// </summary>
        /// <returns></returns>
        public IFriendlyFilterTranslator GetFriendlyFilterTranslator()
        {
            // Delegates to the tag processor with an empty parameter table. The as cast yields
            // null when the tag result is not an IFriendlyFilterTranslator.
            return ProcessTag("GetFriendlyFilterTranslator", new InShopModuleParametersTable()) as IFriendlyFilterTranslator;
        }

        /// <summary>
        /// Writes to application state, which every session of the web application shares.
        /// StoreStateUpdateTimeForLevels keeps the first start time recorded, while
        /// LastStoreStateUpdateTime is refreshed on every call outside a request-less context.
        /// </summary>
        public void SetStoreStateUpdated(DateTime updateStartTime)
        {
            if (System.Web.HttpContext.Current == null) return;
            // DateTime.MinValue is the fallback and serves as the marker for no start time stored
            // yet. Only in that case is updateStartTime written, so a later call cannot move the
            // stored start time.
            DateTime storeUpdated = StaticFunctions.ConvertToDateTime(System.Web.HttpContext.Current.Application["StoreStateUpdateTime"], DateTime.MinValue);
            if (storeUpdated == DateTime.MinValue)
                System.Web.HttpContext.Current.Application["StoreStateUpdateTime"] = updateStartTime;

            System.Web.HttpContext.Current.Application["LastStoreStateUpdateTime"] = DateTime.Now;
        }

        public void SetStoreStateUpdatedForInlevelsOfProduct(Product product, DateTime updateTime)
        {
            // The product's own levels are stamped first. With auto-grouping enabled, each grouped
            // product is then handled by the same method, so its levels and its own grouped
            // products get the same time.
            SetStoreStateUpdatedForInlevels(product.Inlevels, updateTime);
            if (BusinessCore.AutoGroupingEnabled && product.GroupedWithProducts.Count > 0)
            {
                for (int i = 0; i < product.GroupedWithProducts.Count; i++)
                {
                    CoupledProduct groupedWith = product.GroupedWithProducts[i];
                    SetStoreStateUpdatedForInlevelsOfProduct(groupedWith.Product, updateTime);
                }
            }
        }

        /// <summary>
        /// Stamps every distinct level of the collection, and each entry of its ParentLevels, with
        /// updateTime in the cached store-state dictionary. Example: inlevels on levels 5 and 7,
        /// both with parent 1, produce updates for 5, 1 and 7, and parent 1 is skipped the second
        /// time.
        /// </summary>
        public void SetStoreStateUpdatedForInlevels(InlevelsCollection inlevels, DateTime updateTime)
        {
            // Must run before the property below is read, so that the cache entry the
            // StoreStateUpdateTimeForLevels getter loads has been created.
            EnsureStoreStateUpdateTimeForLevels();
            Dictionary<int, bool> checkedInlevels = new Dictionary<int, bool>();
            for (int i = 0; i < inlevels.Count; i++)
            {
                Level lvl = inlevels[i].Level;
                // checkedInlevels ensures each level ID is updated at most once per call. A level
                // already seen is skipped together with its parents, because they were handled on
                // its first visit.
                if (!checkedInlevels.ContainsKey(lvl.IDLevel))
                {
                    checkedInlevels.Add(lvl.IDLevel, true);
                    StoreStateUpdateTimeForLevels.Update(lvl.IDLevel, updateTime);
                    for (int j = 0; j < lvl.ParentLevels.Count; j++)
                    {
                        Level parentLevel = lvl.ParentLevels[j];
                        if (!checkedInlevels.ContainsKey(parentLevel.IDLevel))
                        {
                            checkedInlevels.Add(parentLevel.IDLevel, true);
                            StoreStateUpdateTimeForLevels.Update(parentLevel.IDLevel, updateTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as SetStoreStateUpdatedForInlevels, but it writes into the catalog dictionary
        /// that GetCatalogUpdateTimeForLevel reads.
        /// </summary>
        public void SetCatalogUpdatedForInlevels(InlevelsCollection inlevels, DateTime updateTime)
        {
            EnsureCatalogUpdateTimeForLevels();
            Dictionary<int, bool> checkedInlevels = new Dictionary<int, bool>();
            for (int i = 0; i < inlevels.Count; i++)
            {
                Level lvl = inlevels[i].Level;
                if (!checkedInlevels.ContainsKey(lvl.IDLevel))
                {
                    checkedInlevels.Add(lvl.IDLevel, true);
                    CatalogUpdateTimeForLevels.Update(lvl.IDLevel, updateTime);
                    for (int j = 0; j < lvl.ParentLevels.Count; j++)
                    {
                        Level parentLevel = lvl.ParentLevels[j];
                        if (!checkedInlevels.ContainsKey(parentLevel.IDLevel))
                        {
                            checkedInlevels.Add(parentLevel.IDLevel, true);
                            CatalogUpdateTimeForLevels.Update(parentLevel.IDLevel, updateTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty UpdateTimeForLevelsDict under the store-state key only when the cache
        /// holds none, so times already recorded are kept. The key must be built from the same
        /// string as in the StoreStateUpdateTimeForLevels getter, or the two would address
        /// different entries.
        /// </summary>
        private void EnsureStoreStateUpdateTimeForLevels()
        {
            int cacheKey = "StoreStateUpdateTimeForLevelsDict".GetHashCode();
            object ret = LoadDataFromCache(typeof(UpdateTimeForLevelsDict), cacheKey);
            UpdateTimeForLevelsDict result = null;
            if (ret == null)
            {
                result = new UpdateTimeForLevelsDict();
                SaveDataToCache(cacheKey, result);
            }
        }

        /// <summary>
        /// Catalog counterpart of EnsureStoreStateUpdateTimeForLevels. Its key string must match
        /// the one in the CatalogUpdateTimeForLevels getter.
        /// </summary>
        private void EnsureCatalogUpdateTimeForLevels()
        {
            int cacheKey = "CatalogUpdateTimeForLevelsDict".GetHashCode();
            object ret = LoadDataFromCache(typeof(UpdateTimeForLevelsDict), cacheKey);
            UpdateTimeForLevelsDict result = null;
            if (ret == null)
            {
                result = new UpdateTimeForLevelsDict();
                SaveDataToCache(cacheKey, result);
            }
        }

        /// <summary>
        /// Loads the dictionary from the cache on every access instead of holding it in a field. It
        /// returns null until EnsureStoreStateUpdateTimeForLevels has stored one, so every reader
        /// checks for null.
        /// </summary>
        private UpdateTimeForLevelsDict StoreStateUpdateTimeForLevels
        {
            get
            {
                int cacheKey = "StoreStateUpdateTimeForLevelsDict".GetHashCode();
                object ret = LoadDataFromCache(typeof(UpdateTimeForLevelsDict), cacheKey);
                UpdateTimeForLevelsDict result = null;
                if (ret != null)
                {
                    result = (UpdateTimeForLevelsDict)ret;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null when no dictionary is cached. Otherwise it returns whatever GetTime gives
        /// for the level.
        /// </summary>
        public DateTime? GetStoreStateUpdateTimeForLevel(int idLevel)
        {
            if (StoreStateUpdateTimeForLevels != null)
                return StoreStateUpdateTimeForLevels.GetTime(idLevel);
            return null;
        }

        /// <summary>
        /// Picks the level of the collection with the oldest store-state time. It returns 0 when
        /// the dictionary is missing, when the collection is empty, or when any level has no time.
        /// Example: level 4 at 10:00 and level 9 at 09:30 gives 9. If level 9 had no time, the
        /// result would be 0 even though level 4 has one.
        /// </summary>
        public int GetLevelWithMinStoreStateUpdateTime(InlevelsCollection inlevels)
        {
            DateTime minUpdateTime = DateTime.MaxValue;
            int minLevel = 0;
            if (StoreStateUpdateTimeForLevels == null) return 0;
            for (int i = 0; i < inlevels.Count; i++)
            {
                int idLevel = inlevels[i].IDLevel;
                DateTime? updateTime = GetStoreStateUpdateTimeForLevel(idLevel);
                // One level without a time ends the search with 0, because the oldest time of the
                // set would then be unknown.
                if (!updateTime.HasValue) return 0;
                // The strict comparison keeps the first of several equal times.
                if (updateTime.Value < minUpdateTime)
                {
                    minUpdateTime = updateTime.Value;
                    minLevel = idLevel;
                }
            }
            return minLevel;
        }

        /// <summary>
        /// Catalog counterpart of StoreStateUpdateTimeForLevels. It is null until
        /// EnsureCatalogUpdateTimeForLevels has run.
        /// </summary>
        private UpdateTimeForLevelsDict CatalogUpdateTimeForLevels
        {
            get
            {
                int cacheKey = "CatalogUpdateTimeForLevelsDict".GetHashCode();
                object ret = LoadDataFromCache(typeof(UpdateTimeForLevelsDict), cacheKey);
                UpdateTimeForLevelsDict result = null;
                if (ret != null)
                {
                    result = (UpdateTimeForLevelsDict)ret;
                }
                return result;
            }
        }

        public DateTime? GetCatalogUpdateTimeForLevel(int idLevel)
        {
            if (CatalogUpdateTimeForLevels != null)
                return CatalogUpdateTimeForLevels.GetTime(idLevel);
            return null;
        }

        public bool IsHttpsRequired
        {
            get
            {
                // The lookup runs only while _IsHttpsRequired has no value. If no friendly-URL
                // manager is current, the lookup yields null, the field stays unset, false is
                // returned, and the next read tries again.
                if (!_IsHttpsRequired.HasValue)
                {
                    string currentDomain = getCurrentDomain();
                    _IsHttpsRequired = getIsHttpsRequired(currentDomain);
                }
                if (_IsHttpsRequired.HasValue)
                    return _IsHttpsRequired.Value;
                return false;
            }
        }

        private bool? getIsHttpsRequired(string domain)
        {
            // A null result means no IFriendlyURLManager is available, and the caller treats that
            // as not decided yet.
            IFriendlyURLManager furlm = FriendlyURLManagerAccessor.Current;
            if (furlm != null)
            {
                return furlm.IsRequiredHTTPS(domain);
            }
            return null;
        }

        /// <summary>
        /// Returns flag to indicate if templates should be shown as comment in HTML code.
        /// </summary>
        public bool ShowTemplatesEnabled
        {
            get
            {
                // A showtemplates query value both sets the answer and is saved in the session, so
                // later requests without the parameter keep the last choice. With neither a query
                // value nor a session value, templates are not shown.
                if (this.Page != null && this.Page.Request != null && this.Page.Request.QueryString["showtemplates"] != null)
                {
                    bool flag = Convert.ToBoolean(ConvertToSystemType(this.Page.Request.QueryString["showtemplates"], typeof(bool)));
                    SaveDataToSession("ParameterShowTemplates", flag);
                    return flag;
                }

                object oFlag = LoadDataFromSession("ParameterShowTemplates");
                // The is check keeps a value of another type in the session key from being cast,
                // and such a value counts as false.
                if (oFlag != null && oFlag is bool)
                {
                    return (bool)oFlag;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets a list with last raised errors. Default count of items is 10. Use SetLastError() method to raise an error an
        /// add it to this list.
        /// </summary>
        public ErrorList ErrorList { get { return errorList; } }

        /// <summary>
        /// Gets a list with last raised errors in Tags processing. Default count of items is 10. Use SetLastTagError() method to raise an error an
        /// add it to this list.
        /// </summary>
        public ErrorList TagErrorList { get { return tagErrorList; } }

        /// <summary>
        /// Return first error in last requests (first error to last 10)
        /// </summary>
        /// <returns></returns>
        public Error GetFirstError()
        {
            Error result = null;
            // Guards against a missing errorList. The choice of which error counts as first is
            // left to ErrorList.
            if (errorList != null)
                result = errorList.GetFirstError();
            return result;
        }

        /// <summary>
        /// Return last error in last requests
        /// </summary>
        /// <returns></returns>
        public Error GetLastError()
        {
            Error result = null;
            if (errorList != null)
                result = errorList.GetLastError();
            return result;
        }
        /// <summary>
        /// Adds error to the list of last errors. If LogToTB is true, error will be logger to file, or to database
        /// if LogToFile is false
        /// </summary>
        /// <param name="lastException"></param>
        public void SetLastError(Exception lastException)
        {
            SetLastError(lastException, true);
        }

        /// <summary>
        /// Adds error to the list of last errors. If LogToTB is true, error will be logger to file, or to database
        /// if LogToFile is false
        /// </summary>
        /// <param name="lastException"></param>
        /// <param name="LogToTB"></param>
        public void SetLastError(Exception lastException, bool LogToTB)
        {
            // A null exception clears the whole list instead of adding to it, which lets callers
            // reset the errors. Otherwise the exception is added, and it is passed to LogToDB only
            // when LogToTB is true.
            if (lastException == null)
                errorList.Clear();
            else
            {
                errorList.Add(lastException);
                if (LogToTB)
                    LogToDB(lastException);
            }
        }


        /// <summary>
        /// Add Error Exception to Tag Error List
        /// </summary>
        /// <param name="lastException"></param>
        public void SetLastTagError(Exception lastException)
        {
            // Tag errors go only to the separate tag list and are not passed to LogToDB here.
            tagErrorList.Add(lastException);
        }

        /// <summary>
        /// Add new error to the error list
        /// </summary>
        /// <param name="error"></param>
        public void SetLastError(Error error)
        {
            // Same rule as the exception overload: null clears the list. A non-null Error is
            // always logged, with no flag to turn logging off.
            if (error == null)
                errorList.Clear();
            else
            {
                errorList.Add(error);
                LogToDB(error);
            }
        }

        /// <summary>
        /// Adds a user-message to last error. (Method may be used after any exception)
        /// </summary>
        /// <param name="lastException"></param>
        /// <param name="userMessage"></param>
        public void SetLastError(Exception lastException, string userMessage)
        {
            // This overload has no null check, so it never clears the list. The list entry and the
            // logged Error are built separately from the same exception and message.
            errorList.Add(lastException, userMessage);
            Error error = new Error(lastException, userMessage, null);
            LogToDB(error);
        }

        /// <summary>
        ///  Adds an user array to last error. (Method may be used after any exception)
        /// </summary>
        /// <param name="lastException"></param>
        /// <param name="userArray"></param>
        public void SetLastError(Exception lastException, ArrayList userArray)
        {
            // Like the message overload, but it carries the user array, and the logged Error has
            // no message.
            errorList.Add(lastException, userArray);
            Error error = new Error(lastException, null, userArray);
            LogToDB(error);
        }

        /// <summary>
        /// Adds an user array to last error. (Method may be used after any exception)
        /// </summary>
        /// <param name="lastException"></param>
        /// <param name="userMessage"></param>
        /// <param name="userArray"></param>
        public void SetLastError(Exception lastException, string userMessage, ArrayList userArray)
        {
            // Combines message and array. The list entry and the logged Error are built
            // independently from the same three values.
            errorList.Add(lastException, userMessage, userArray);
            Error error = new Error(lastException, userMessage, userArray);
            LogToDB(error);
        }

        /// <summary>
        /// Adds an user array item to last error. (Method may be used after any exception)
        /// </summary>
        /// <param name="exc"></param>
        /// <param name="userArrayItem"></param>
        public void UpdateLastError(ref Error error, Exception exc, string userArrayItem)
        {
            // Works on the caller's Error variable, not on the error list. When that variable is
            // null, a new Error holding exc is created and handed back through ref, so a caller
            // can start with null and gather several items. exc is used only in that case, and an
            // existing Error keeps its own exception.
            if (error == null)
            {
                error = new Error();
                error.LastException = exc;
            }
            if (error.UserArray == null) error.UserArray = new ArrayList();
            error.UserArray.Add(userArrayItem);
        }

        /// <summary>
        /// Adds a user table item to last error. (Method may be used after any exception).
        /// </summary>
        /// <param name="exc"></param>
        /// <param name="tableKey"></param>
        /// <param name="tableValue"></param>
        public void UpdateLastError(ref Error error, Exception exc, object tableKey, object tableValue)
        {
            // Uses the same ref pattern for the key/value table. An existing key is removed first,
            // so the new value replaces it instead of Hashtable.Add throwing on the duplicate key.
            if (error == null)
            {
                error = new Error();
                error.LastException = exc;
            }
            if (error.UserTable == null) error.UserTable = new Hashtable();
            if (error.UserTable.Contains(tableKey)) error.UserTable.Remove(tableKey);
            error.UserTable.Add(tableKey, tableValue);
        }


        #region SetLastError

        /// <summary>
        /// Builds a text report by walking the exception and then each InnerException. For each one
        /// it appends the message, the stack trace when present, and either the Data entries or,
        /// when Data is empty, the page's TemplateControl text and the full exception text. A null
        /// exception gives an empty string.
        /// </summary>
        private string GetDetailException(System.Exception ex)
        {
            string msg = string.Empty;
            Exception currEx = ex;

            // Any exception raised while building the text, such as from a null Page, is
            // swallowed. The text gathered up to that point is returned, so a report is still
            // produced.
            try
            {
                while (currEx != null)
                {
                    if (currEx.StackTrace != null)
                        msg += "\nError Message:" + currEx.Message.ToString() + "\nStack Trace:" + currEx.StackTrace.ToString();
                    else
                        msg += "\nError Message:" + currEx.Message.ToString();
                    msg += "\nExtra details:\n";
                    if (currEx.Data != null && currEx.Data.Count > 0)
                        foreach (System.Collections.DictionaryEntry de in currEx.Data)
                            msg += string.Format("Variable '{0}' has value: {1}\n", de.Key, de.Value);
                    else
                    {
                        msg += this.Page.TemplateControl.ToString();
                        msg += currEx.ToString();
                    }
                    currEx = currEx.InnerException;
                }
            }
            catch
            {
            }
            return msg;
        }

        /// <summary>
        /// Puts the user array lines, then the user message, in front of the exception report, and
        /// each block ends with blank lines. With neither present, the report is returned alone.
        /// Example: UserArray {"a","b"} with message "m" yields the array heading, a, b, the
        /// message heading, m, and then the exception text. error must not be null.
        /// </summary>
        public string GetDetailError(Error error)
        {
            string result = GetDetailException(error.LastException);
            StringBuilder sb = null;
            if (error.UserArray != null && error.UserArray.Count > 0)
            {
                sb = new StringBuilder();
                sb.Append("Uživatelské pole:\r\n");
                // The foreach casts every item to string, so the user array must hold only
                // strings.
                foreach (string s in error.UserArray)
                {
                    sb.Append(s + "\r\n");
                }
                sb.Append("\r\n\r\n");
            }
            if (!string.IsNullOrEmpty(error.UserMessage))
            {
                if (sb == null) sb = new StringBuilder();
                sb.Append("Uživatelská zpráva:\r\n");
                sb.Append(error.UserMessage + "\r\n");
                sb.Append("\r\n\r\n");
            }
            if (sb == null)
                return result;
            else
                return sb.ToString() + result;
        }
        #endregion


        public object SystemMessage
        {
            get { return _SystemMessage; }
            set { _SystemMessage = value; }
        }

        /// <summary>
        /// Gets a system message usable inside templates.
        /// </summary>
        public Hashtable SystemMessageConsts
        {
            get { return _SystemMessageConsts; }
            // Assigning null stores an empty Hashtable instead, so after any set, readers get a
            // table rather than null.
            set
            {
                _SystemMessageConsts = value;
                if (_SystemMessageConsts == null) _SystemMessageConsts = new Hashtable();
            }
        }

        /// <summary>
        /// Sets profile to BusinessCore
        /// </summary>
        /// <param name="request"></param>
        public void SetActiveProfileToBusinessCore(System.Web.HttpRequest request)
        {
            // The layout module chooses the profile for this request. EnsureProfileChanges then
            // applies it, doing the full switch only when the profile differs.
            Profile profile = this.layoutModule.GetProfile(request);
            EnsureProfileChanges(profile);
        }

        /// <summary>
        /// Sets profile to BusinessCore
        /// </summary>
        /// <param name="IDProfile"></param>
        public void SetActiveProfileToBusinessCore(int IDProfile)
        {
            // Same as the request overload, but the profile is chosen by ID.
            Profile profile = layoutModule.GetProfile(IDProfile);
            EnsureProfileChanges(profile);
        }

        /// <summary>
        /// Returns currently active profile
        /// </summary>
        public Profile CurrentProfile { get { return layoutModule.GetProfile(ActualProfileID); } }

        /// <summary>
        /// Makes profile-level-language-currency-country-skin changes
        /// </summary>
        /// <param name="profile"></param>
        private void EnsureProfileChanges(Profile profile)
        {
            // Timing for the whole method is logged. The finally block stops the timer even when
            // an exception such as ENoLanguageForProfile leaves the method.
            TimeLogStart("EnsureProfileChanges");
            try
            {
                // ProfileChanged decides between the full switch below and the lighter else
                // branch. The else branch only repairs business-core values that are missing or,
                // for the currency, that disagree with ActualCurrencyID.
                bool profileChanged = ProfileChanged(profile);
                if (profileChanged)
                {
                    Stopwatch stoppwatch = Stopwatch.StartNew();
                    businessCore.ActiveProfile = profile;
                    this.ActualProfileID = profile.IDProfile;
                    // The language falls back from the profile default to the first profile
                    // language. A profile with neither throws before anything else runs, although
                    // ActiveProfile and ActualProfileID have already been changed by then.
                    Language language = profile.DefaultLanguage;
                    if (language == null)
                    {
                        if (profile.ProfileLanguages.Count > 0)
                            language = profile.ProfileLanguages[0].Language;
                        else
                            throw new ENoLanguageForProfile();
                    }
                    stoppwatch.Stop();
                    if (stoppwatch.ElapsedMilliseconds > 50)
                    {
                    }

                    stoppwatch = Stopwatch.StartNew();
                    // Sets the language only when the business core has none yet, so a language
                    // already active survives the profile switch.
                    SetDefaultLanguageFromProfileToBusinessCore(language);
                    stoppwatch.Stop();
                    if (stoppwatch.ElapsedMilliseconds > 50)
                    {
                    }
                    // The IP-based target country needs the CountryByIP config flag, the passed
                    // restriction check and a non-empty client address. It runs after the default
                    // language is set, so it can still replace the language and the currency.
                    bool isTargetCountryByIPEnabled = (bool)GetConfigValue("CountryByIP", "Enabled", typeof(bool), false);
                    if (isTargetCountryByIPEnabled)
                    {
                        isTargetCountryByIPEnabled = CheckRestriction("CountryByIP_Enabled");
                        if (isTargetCountryByIPEnabled)
                        {
                            string ipAddress = getCurrentIPAddress();
                            if (!string.IsNullOrEmpty(ipAddress))
                            {
                                SetTargetCountryByIPAddress(profile, ipAddress);
                            }
                        }
                    }

                    stoppwatch = Stopwatch.StartNew();
                    // The profile's default level is written through SetDefaultLevel only when it
                    // differs from DefaultLevelID.
                    Level defLevel = layoutModule.GetDefaultLevel(profile);
                    if (DefaultLevelID != defLevel.IDLevel) SetDefaultLevel(defLevel.IDLevel);
                    stoppwatch.Stop();
                    if (stoppwatch.ElapsedMilliseconds > 50)
                    {
                    }
                    // In DebugLayoutByDomain mode, a default level other than 200 on the listed
                    // hosts is only logged together with the raw URL, and nothing is changed.
                    if (DebugLayoutByDomain)
                    {
                        if (defLevel.IDLevel != 200 && isDomain("storefront.example|www.storefront.example"))
                        {
                            string url = string.Empty;
                            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                                url = System.Web.HttpContext.Current.Request.RawUrl;
                            LogToDB("storefront.example: INVALID DEFAULT LEVEL IDLevel:" + defLevel.IDLevel + ", url: " + url);
                        }
                    }

                    stoppwatch = Stopwatch.StartNew();
                    // An ActualLevelID of 0 is treated as unset, so the default level becomes the
                    // actual level. Otherwise the stored ID is reloaded into actualLevel.
                    if (ActualLevelID == 0)
                    {
                        SetActualLevelID(defLevel.IDLevel, false);
                    }
                    else
                    {
                        actualLevel = businessCore.GetLevel(ActualLevelID, true);
                    }
                    // Passes false, whereas the parameterless overload used in the else branch
                    // passes true.
                    SetActiveSkinToBusinessCore(false);
                    stoppwatch.Stop();
                    if (stoppwatch.ElapsedMilliseconds > 50)
                    {
                    }

                    stoppwatch = Stopwatch.StartNew();
                    SetFullTimeFilters(profile);
                    stoppwatch.Stop();
                    if (stoppwatch.ElapsedMilliseconds > 50)
                    {
                    }

                    // With cart sharing enabled, a share_id query value becomes MainCartSessionID
                    // only when the session has no non-empty MainCartSessionID yet. An existing
                    // shared cart is therefore not replaced.
                    if (CartSharingEnabled && System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                    { //share cart: hack
                        //prenes kosik jen v pripade, kdy v session neexistuje share_id
                        if (LoadDataFromSession("MainCartSessionID") == null || String.IsNullOrEmpty(LoadDataFromSession("MainCartSessionID").ToString()))
                        {
                            string lastId = System.Web.HttpContext.Current.Request.QueryString["share_id"];
                            if (!string.IsNullOrEmpty(lastId)) MainCartSessionID = lastId;
                        }
                    }
                }
                else
                {
                    // When the profile is unchanged and login sharing is enabled, a user_id value
                    // triggers the shared login on every such request. HttpRequest's indexer
                    // searches the query string, the form, cookies and server variables for it.
                    if (LoginSharingEnabled && System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                    {
                        string lastId = System.Web.HttpContext.Current.Request["user_id"];
                        if (!string.IsNullOrEmpty(lastId))
                        {
                            LoginAccountBySharedUserId(lastId);
                        }
                    }

                    // Each of the following steps only fills a value the business core lacks, so
                    // on a warm core they do little work.
                    if (businessCore.ActiveProfile == null) businessCore.ActiveProfile = profile;
                    if (businessCore.DefaultCountry == null) SetDefaultCountryToBusinessCore();
                    if (businessCore.ActiveLanguage == null)
                    {
                        Language defLanguage = profile.DefaultLanguage;
                        if (defLanguage == null) 
                            defLanguage = businessCore.GetDefaultLanguage();
                        // The profile default, or the core default when the profile has none, is
                        // used directly if its ID equals ActualLanguageID. Otherwise the language
                        // with ActualLanguageID is loaded.
                        if (ActualLanguageID == defLanguage.IDLanguage)
                            businessCore.ActiveLanguage = defLanguage;
                        else
                            businessCore.ActiveLanguage = businessCore.GetLanguage(ActualLanguageID);
                    }
                    // The currency is reloaded whenever none is active or its ID differs from
                    // ActualCurrencyID, so the stored ID takes precedence over the core's value.
                    if (businessCore.PriceModule.ActiveCurrency == null || businessCore.PriceModule.ActiveCurrency.IDCurrency != ActualCurrencyID)
                        businessCore.PriceModule.ActiveCurrency = (Currency)businessCore.PriceModule.Currencies.FindByPrimaryKey(ActualCurrencyID);
                    if (actualLevel == null) actualLevel = businessCore.GetLevel(ActualLevelID, true);
                    if (businessCore.ActiveSkin == null)
                    {
                        // An ActualSkinID of 0 lets SetActiveSkinToBusinessCore choose the skin.
                        // Any other ID loads that skin directly.
                        if (ActualSkinID == 0)
                            SetActiveSkinToBusinessCore();
                        else
                            businessCore.ActiveSkin = this.layoutModule.GetSkin(ActualSkinID);
                    }
                    // A positive ActualTargetCountryID restores the target country that an earlier
                    // IP lookup stored.
                    if (ActualTargetCountryID > 0)
                        businessCore.PriceModule.TargetCountry = businessCore.GetCountry(ActualTargetCountryID);
                }

                // Both branches end here, caching images for the active skin schema and language
                // and texts for the profile. This expects ActiveSkin and ActiveLanguage to be set
                // by now, and ActiveSkin to be a Skin.
                layoutModule.SaveImagesToCache(((Skin)businessCore.ActiveSkin).Schema, businessCore.ActiveLanguage);
                layoutModule.SaveTextsToCache(profile, businessCore.ActiveLanguage, 0);
            }
            finally
            {
                TimeLogStop("EnsureProfileChanges");
            }
        }

        internal TargetCountryByIPSetting GetTargetCountryByIPSetting()
        {
            // Reads the CountryByIP currency and language codes from config, with EUR and EN as
            // fallbacks. SetLanguage, SetCurrency and GetDefCurrencyCode belong to
            // TargetCountryByIPSetting itself.
            var setting = new TargetCountryByIPSetting()
            {
                DefCurrencyCode = (string)GetConfigValue("CountryByIP", "DefCurrencyCode", typeof(string), "EUR"),
                DefLangCode = (string)GetConfigValue("CountryByIP", "DefLangCode", typeof(string), "EN")
            };
            return setting;
        }

        private void SetTargetCountryByIPAddress(Profile profile, string ip)
        {
            // A found country is always stored as the target country. Language and currency change
            // only when isCountryChange holds and the matching setting flag allows it. Example: no
            // target is set, the default country is A, and the IP maps to B. isCountryChange is
            // then true, so B's default language is tried first.
            Country country = getCountryByIP(ip);
            if (country != null)
            {
                TargetCountryByIPSetting setting = GetTargetCountryByIPSetting();
                // && binds tighter than ||, so this reads as: no target and a differing default
                // country, or a target set and differing.
                bool isCountryChange = businessCore.PriceModule.TargetCountry == null && businessCore.PriceModule.DefaultCountry.IDCountry != country.IDCountry
                                       || businessCore.PriceModule.TargetCountry != null && businessCore.PriceModule.TargetCountry.IDCountry != country.IDCountry;
                debugToDB("SetTargetCountryByIPAddress: isCountryChange=" + isCountryChange.ToString());
                this.ActualTargetCountryID = country.IDCountry;
                businessCore.PriceModule.TargetCountry = country;

                Language targetLang = null;
                if (isCountryChange && setting.SetLanguage)
                {
                    // The country's default language counts only if the profile enables it.
                    // Otherwise the first used language the profile enables is taken, in list
                    // order.
                    if (country.DefaultLanguage != null && profile.IsLanguageEnabled(country.DefaultLanguage))
                    {
                        targetLang = country.DefaultLanguage;
                    }
                    else if (country.UsedLanguages.Count > 0)
                    {
                        for (int i = 0; i < country.UsedLanguages.Count; i++)
                            if (profile.IsLanguageEnabled(country.UsedLanguages[i].Language))
                            {
                                targetLang = country.UsedLanguages[i].Language;
                                break;
                            }
                    }
                    // DefLangCode is the last resort. An exception from GetLanguage is logged and
                    // leaves targetLang null, and an empty code is logged as well.
                    if (targetLang == null)
                    {
                        if (!string.IsNullOrEmpty(setting.DefLangCode))
                        {
                            debugToDB("SetTargetCountryByIPAddress: jazyk podle zeme neni urcen, beru DefLangCode:" + setting.DefLangCode);
                            try
                            {
                                targetLang = businessCore.GetLanguage(setting.DefLangCode);
                            }
                            catch (Exception)
                            {
                                LogToDB("SetTargetCountryByIPAddress: neexistujici jazyk urceny v DefLangCode: " + setting.DefLangCode);
                            }
                        }
                        else
                            LogToDB("SetTargetCountryByIPAddress: neni nastaven DefLangCode");
                    }
                    else
                    {
                        debugToDB("SetTargetCountryByIPAddress: selected language=" + targetLang.Code);
                    }
                }
                Currency targetCur = null;
                // The currency is chosen in order: the country's currency if the profile enables
                // it, then the chosen language's currency, then the configured default for the
                // country's TextCode.
                if (isCountryChange && setting.SetCurrency)
                {
                    if (country.Currency != null)
                        debugToDB("SetTargetCountryByIPAddress: country.Currency=" + country.Currency.Code + ", isCurrencyEnabled=" + profile.IsCurrencyEnabled(country.Currency));
                    if (country.Currency != null && profile.IsCurrencyEnabled(country.Currency))
                    {
                        targetCur = country.Currency;
                    }
                    else if (targetLang != null)
                    {
                        targetCur = targetLang.Currency;
                        if (targetCur != null)
                            debugToDB("SetTargetCountryByIPAddress: taking currency by language: " + targetCur.Code);
                    }
                    if (targetCur == null)
                    {
                        targetCur = businessCore.GetCurrency(setting.GetDefCurrencyCode(country.TextCode));
                        if (targetCur != null)
                            debugToDB("SetTargetCountryByIPAddress: taking defcurrency: " + targetCur.Code);
                    }
                }
                // Only the non-null parts are applied. A language found without any currency
                // therefore changes the language alone.
                if (targetLang != null || targetCur != null)
                    SetLanguageAndCurrencyToBusinessCore(targetLang, targetCur);
            }
            else
            {
                debugToDB("SetTargetCountryByIPAddress: country by IP is NULL");
            }
        }

        private string getCurrentDomain()
        {
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
            {
                // The host name of the request URL, with no port. IsHttpsRequired passes it
                // unchanged to the friendly-URL manager.
                string currentDomain = System.Web.HttpContext.Current.Request.Url.Host;
                return currentDomain;
            }
            else
                return null;
        }

        private string getCurrentIPAddress()
        {
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
            {
                string ipAddress = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                // A REMOTE_ADDR starting with 10. is replaced by the fixed address below before
                // the country lookup, and other addresses pass through unchanged.
                if (ipAddress != null && ipAddress.StartsWith("10."))
                    ipAddress = "203.0.113.12";
                return ipAddress;
            }
            else
                return null;
        }
        /// <summary>
        /// Returns country by IP address
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        private Country getCountryByIP(string ipAddress)
        {
            Country ret = null;
            // Any exception from the lookup is logged and yields null, so a failed IP detection
            // does not stop profile setup.
            try
            {
                string countryCode = statLogger.GetCountryCodeByIP(ipAddress);
                // In debug mode, the loopback address is mapped to the code CZ so the lookup has a
                // country to work with.
                if (getIsDebugEnabled() && ipAddress == "127.0.0.1")
                    countryCode = "CZ";
                debugToDB("getCountryByIP(" + ipAddress + ")=" + countryCode);
                // The raw code is kept in CountryByIPAddress even when no country matches it or it
                // is empty.
                this.CountryByIPAddress = countryCode;
                if (!string.IsNullOrEmpty(countryCode))
                    ret = businessCore.GetCountry(countryCode);
            }
            catch (Exception e)
            {
                LogToDB(e);
            }
            return ret;
        }

        /// <summary>
        /// Sets active language by its ID to BusinessCore and saves texts and images of the language to cache
        /// </summary>
        /// <param name="IDLanguage"></param>
        public void SetActiveLanguageToBusinessCore(int IDLanguage)
        {
            // Loads the language by ID and hands it to the Language overload.
            Language lang = businessCore.GetLanguage(IDLanguage);
            SetActiveLanguageToBusinessCore(lang);
        }

        /// <summary>
        /// Sets active language
        /// </summary>
        /// <param name="language"></param>
        public void SetActiveLanguageToBusinessCore(Language language)
        {
            // Unlike SetDefaultLanguageFromProfileToBusinessCore, this always replaces the
            // language, then reselects the skin and caches texts and images for it. The skin is
            // set before the image cache, which reads ActiveSkin.
            TimeLogStart("SetActiveLanguageToBusinessCore");
            try
            {
                SetLanguageAndCurrency(language);
                SetActiveSkinToBusinessCore(false);
                layoutModule.SaveTextsToCache((Profile)businessCore.ActiveProfile, language, 0);
                layoutModule.SaveImagesToCache(((Skin)businessCore.ActiveSkin).Schema, language);
            }
            finally
            {
                TimeLogStop("SetActiveLanguageToBusinessCore");
            }
        }

        /// <summary>
        /// Nastavi defaultni jazyk pokud jazyk neni nastaven
        /// </summary>
        /// <param name="language"></param>
        private void SetDefaultLanguageFromProfileToBusinessCore(Language language)
        {
            // Leaves an already active language untouched, so it only fills in a missing language.
            if (businessCore.ActiveLanguage == null) SetLanguageAndCurrency(language);
        }

        /// <summary>
        /// Sets active language and active currency to both BusinessCore and ShopManager properties.
        /// </summary>
        /// <param name="language"></param>
        private void SetLanguageAndCurrency(Language language)
        {
            // The currency is forced to follow the language only when ActualLanguageID really
            // changes. Example: with ActualLanguageID 1, applying language 2 stores 2 and replaces
            // the currency. Applying language 1 again only sets a currency if none is active.
            TimeLogStart("SetLanguageAndCurrency");
            try
            {
                businessCore.ActiveLanguage = language;
                bool forceCurrency = false;
                if (ActualLanguageID != language.IDLanguage)
                {
                    ActualLanguageID = language.IDLanguage;
                    forceCurrency = true;
                }
                SetActiveCurrencyToBusinessCore(forceCurrency);
            }
            finally
            {
                TimeLogStop("SetLanguageAndCurrency");
            }
        }

        private bool getIsDebugEnabled()
        {
            // Computed at most once per ShopManager and then kept in _debugEnabled.
            if (_debugEnabled.HasValue)
                return _debugEnabled.Value;
            else
            {
                bool isDebug = false;
                
                // The session value is the default. A non-empty debug query value overrides it,
                // with only "1" meaning on, and is written back to the session. Example: ?debug=0
                // turns off a flag that an earlier request had set.
                object oIsDebug = LoadDataFromSession("IsDebug");
                if (oIsDebug != null && oIsDebug is bool)
                    isDebug = (bool)oIsDebug;
                
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                {
                    try
                    {
                        string debugQuery = System.Web.HttpContext.Current.Request.QueryString["debug"];
                        if (!string.IsNullOrEmpty(debugQuery))
                        {
                            isDebug = debugQuery == "1";
                            SaveDataToSession("IsDebug", isDebug);
                        }
                    }
                    catch { }
                }
                _debugEnabled = isDebug;
                return isDebug;
            }
        }

        public void debugToDB(string msg)
        {
            // Writes msg through LogToDB only in debug mode, which keeps the IP and language trace
            // messages out of ordinary logging.
            bool isDebug = getIsDebugEnabled();
            if (isDebug)
            LogToDB(msg);
        }

        /// <summary>
        /// Method enables you the set language and currency upon another logic then Language.Currency configuration.
        /// If language is set Language.Currency configuration is accepted.
        /// </summary>
        /// <param name="language"></param>
        /// <param name="currency"></param>
        private void SetLanguageAndCurrencyToBusinessCore(Language language, Currency currency)
        {
            // Applies each non-null argument on its own and keeps ActualLanguageID and
            // ActualCurrencyID in step. Unlike SetLanguageAndCurrency, it never derives the
            // currency from the language.
            if (language != null)
            {
                debugToDB("SetLanguageAndCurrencyToBusinessCore: Nastavuji Language=" + language.Code);
                businessCore.ActiveLanguage = language;
                if (ActualLanguageID != language.IDLanguage)
                {
                    ActualLanguageID = language.IDLanguage;
                }
            }
            if (currency != null)
            {
                debugToDB("SetLanguageAndCurrencyToBusinessCore: Nastavuji Currency=" + currency.Code);
                businessCore.PriceModule.ActiveCurrency = currency;
                if (ActualCurrencyID != currency.IDCurrency)
                    ActualCurrencyID = currency.IDCurrency;
            }
        }

        /// <summary>
        /// Uses the language's currency when it has one, and the price module default otherwise. In
        /// both cases the active currency is replaced only when none is set or force is true, and
        /// ActualCurrencyID follows. ActiveLanguage must already be set.
        /// </summary>
        private void SetActiveCurrencyToBusinessCore(bool force)
        {
            if (businessCore.ActiveLanguage.Currency != null)
            {
                if (businessCore.PriceModule.ActiveCurrency == null || force)
                {
                    businessCore.PriceModule.ActiveCurrency = businessCore.ActiveLanguage.Currency;
                    if (ActualCurrencyID != businessCore.ActiveLanguage.IDCurrency)
                        ActualCurrencyID = businessCore.ActiveLanguage.IDCurrency;
                }
            }
            else
            {
                if (businessCore.PriceModule.ActiveCurrency == null || force)
                {
                    businessCore.PriceModule.ActiveCurrency = businessCore.PriceModule.DefaultCurrency;
                    if (ActualCurrencyID != businessCore.PriceModule.DefaultCurrency.IDCurrency)
                        ActualCurrencyID = businessCore.PriceModule.DefaultCurrency.IDCurrency;
                }
            }
        }

        private void SetDefaultCurrencyToBusinessCore()
        {
            // Forces the language-based choice only when no currency is active, so an existing
            // currency is kept.
            if (businessCore.PriceModule.ActiveCurrency == null)
            {
                SetActiveCurrencyToBusinessCore(true);
            }
        }

        public bool IsAnonymousUser
        {
            get
            {

                int anonymousMode;
                // True only for the account named guest, compared after ToLower, so "Guest" also
                // counts. UserSession, UserAccount and Username must all be non-null.
                if (businessCore.UserSession.UserAccount.Username.ToLower().CompareTo("guest") != 0)

                    anonymousMode = 0;

                else

                    anonymousMode = 1;

                return anonymousMode != 0;

            }
        }

        public void SetActiveSkinToBusinessCore()
        {
            // Passes true to the flag overload, whereas EnsureProfileChanges and
            // SetActiveLanguageToBusinessCore pass false.
            SetActiveSkinToBusinessCore(true);
        }

        public void SetDefaultCountryToBusinessCore()
        {
            // The session value is used as an external country ID. Without it nothing changes, and
            // an exception during the lookup or assignment is swallowed, leaving DefaultCountry as
            // it was.
            if (LoadDataFromSession("defaultcountry") != null)
            {
                try
                {
                    string defaultCountryCode = LoadDataFromSession("defaultcountry").ToString();
                    Country defaultCountry = BusinessCore.GetCountryByExternalID(defaultCountryCode);
                    BusinessCore.DefaultCountry = defaultCountry;
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns true if the host of the current request is one of the given domains
        /// </summary>
        public bool isDomain(string domains)
        {
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
            {
                string currentDomain = System.Web.HttpContext.Current.Request.Url.Host.ToLower();
                string[] allDomains = domains.ToLower().Split(new char[] { '|', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string d in allDomains)
                    if (d == currentDomain) return true;
            }
            // Outside a request there is no host, so the answer is false.
            return false;
        }
    }
}
