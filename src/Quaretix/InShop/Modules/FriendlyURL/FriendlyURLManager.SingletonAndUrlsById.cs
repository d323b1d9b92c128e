/*
 * Part of the friendly-URL manager singleton. It creates the shared instance lazily, regenerates
 * automatic friendly names for levels and products when needed, and builds product and level URLs
 * from ids, trying a friendly form first and falling back to the native one. It also composes
 * internal shop.aspx URLs that lead to a redirection to the friendly URL for objects, action rules
 * and script rules. ID-based translation takes its infrastructure from the current request
 * handler, or outside a request from the one registered by InitTranslationByID and released by
 * DeinitTranslationByID, which share a lock and a usage counter.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.Caching;
using System.IO.IsolatedStorage;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using System.Web.UI;
using Quaretix.InShop.ShopManager;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.FriendlyURL;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// Manager for friendly URLs.
    /// Singleton.
    /// </summary>
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {
        /// <summary>
        /// Signature for handlers of SwitchFriendlyURLManagerInstances; each handler receives two
        /// manager instances, the old one and the new one.
        /// </summary>
        internal delegate void SwitchFriendlyURLManagerInstancesDelegate(FriendlyURLManager OldInstance, FriendlyURLManager NewInstance);

        #region Singleton

        /// <summary>
        /// Backing field of the custom SwitchFriendlyURLManagerInstances event; its add and remove
        /// accessors update this field and log around the change.
        /// </summary>
        internal event SwitchFriendlyURLManagerInstancesDelegate _SwitchFriendlyURLManagerInstances = null;

        #endregion

        #region Pomocne objekty a metody

        #region FriendlyURLManagerProvider

        /// <summary>
        /// Provider singletonu FriendlyUrlManagera.
        /// Predstavuje ersatz za missing Dependency Injection.
        /// </summary>
        class FriendlyURLManagerProvider : IFriendlyURLManagerProvider
        {
            /// <summary>
            /// Reads the static FriendlyURLManager.Current, so the first access through the
            /// provider also triggers lazy creation of the singleton.
            /// </summary>
            public IFriendlyURLManager Current
            {
                get { return FriendlyURLManager.Current; }
            }
        }

        #endregion

        private enum ReadItemsType
        {
            DepartmentSubdivision,
            Level,
            Product,
            Language,
            LevelsParents,
            ProductInLevels,
            CatalogueNumbers
        }

        #region GenerateAutoFriendlyNamesInternal

        /// <summary>
        /// With Force, both regeneration and a full reload are done; otherwise the database decides
        /// through FriendlyUrlGenerate.GetNeccessaryActions. When no full reload is needed, only
        /// the domain settings are refreshed. It throws if the generation settings cannot be loaded
        /// or the reload fails.
        /// </summary>
        private void GenerateAutoFriendlyNamesInternal(BusinessCore Core, bool Force, out bool ClearCacheNeccessary)
        {
            DebugLog.Write("GenerateAutoFriendlyNames(Core, Force=" + Force + ")", LoggingPriority.NORMAL);

            bool GenerateFriendlyNamesAgain, ReloadFriendlyUrlManagerAgain;
            if (Force)
            {
                GenerateFriendlyNamesAgain = true;
                ReloadFriendlyUrlManagerAgain = true;
            }
            else
                FriendlyUrlGenerate.GetNeccessaryActions(Core.DBEngineMod, out GenerateFriendlyNamesAgain, out ReloadFriendlyUrlManagerAgain);

            // ClearCacheNeccessary is true whenever either action will run; if a later step
            // throws, the caller never receives this value.
            if (GenerateFriendlyNamesAgain || ReloadFriendlyUrlManagerAgain)
                ClearCacheNeccessary = true;
            else
                ClearCacheNeccessary = false;

            if (GenerateFriendlyNamesAgain)
            {
                DebugLog.Write("Hromadne pregenerovani vsech peknych nazvu...", LoggingPriority.HIGH);

                // The generation settings must be loaded before FriendlyURLEnabled can be checked;
                // failing to load them aborts the whole method.
                if (!ReloadSettingsForFriendlyNameGenerating())
                    throw (new Exception("Nepodarilo se nacist nastaveni pro hromadne generovani peknych nazvu."));

                if (_FriendlyNamesGenerationSettings.FriendlyURLEnabled)
                {
                    DebugLog.Write("Pekna URL jsou povolena, zacinam pregenerovavat nazvy.", LoggingPriority.HIGH);

                    // The Core's automatic friendly-name flag is switched off for the bulk run;
                    // the finally block turns it back on and drops the generation settings even
                    // when generation throws.
                    Core.GenerateAutoFriendlyNameDisabled = true;
                    try
                    {
                        // Levels are loaded into one exchange collection, renamed, and saved as a
                        // whole with removal from cache disabled.
                        LevelCollection levelCollection = new LevelCollectionForExchange(Core, "Levels for FriendlyUrl", null);
                        GenerateAutoFriendlyNames(levelCollection);
                        levelCollection.DisableRemovingFromCache();
                        levelCollection.SaveCollection();
                        levelCollection = null;

                        ProductCollection productCollection = new ProductCollection(Core, "Product for FriendlyUrl");
                        // Products are processed with a page size of 100; no SaveCollection call
                        // follows for them here, unlike the levels.
                        productCollection.PageSize = 100;
                        productCollection.DisableRemovingFromCache();
                        GenerateAutoFriendlyNames(productCollection);
                        productCollection = null;

                        DebugLog.Write("Hromadne pregenerovani vsech peknych nazvu dokonceno.", LoggingPriority.HIGH);

                        // Records in the database that names were generated; this line is reached
                        // only if both the level and the product passes finish without an
                        // exception.
                        FriendlyUrlGenerate.FriendlyNamesGenerated(Core.DBEngineMod);
                    }
                    finally
                    {
                        Core.GenerateAutoFriendlyNameDisabled = false;
                        // The settings are set to null, so the next regeneration has to reload
                        // them through ReloadSettingsForFriendlyNameGenerating.
                        _FriendlyNamesGenerationSettings = null;
                    }
                }
                else
                {
                    DebugLog.Write("Pekna URL jsou zakazana, neni potreba pregenerovavat nazvy.", LoggingPriority.HIGH);
                }
            }

            // A full reload replaces all manager data; without one, only the domain settings are
            // refreshed from the database.
            if (ReloadFriendlyUrlManagerAgain)
            {
                DebugLog.Write("Je nutne znovu nacist FriendlyURLManagera.", LoggingPriority.NORMAL);
                if (!ReloadFriendlyUrlManager())
                    throw (new Exception("ReloadFriendlyUrlManager() failed!"));
            }
            else
            {
                ReloadDomainSettingsFromDatabase(Core.DBEngineMod);
            }
        }

        #endregion

        #endregion

        #region Metody

        #region Constructor

        /// <summary>
        /// Double-checked locking: the outer null check avoids taking the lock once the instance
        /// exists, and the inner check stops two threads that both passed the outer check from each
        /// constructing an instance.
        /// </summary>
        public static FriendlyURLManager Current
        {
            get
            {
                if (_Current == null)
                {
                    lock (FriendlyURLGlobalSyncObject)
                    {
                        if (_Current == null)
                            _Current = new FriendlyURLManager();
                    }
                }

                return _Current;
            }
        }

        #endregion

        #region ReloadFriendlyUrlManagerFromDatabase

        /// <summary>
        /// Nacte nastaveni zejmena pro aktualni domenu z databaze.
        /// </summary>
        /// <param name="DBEngine"></param>
        /// <returns>
        /// True = uspech
        /// </returns>
        public bool ReloadDomainSettingsFromDatabase(DBEngine DBEngine)
        {
            DebugLog.Write("ReloadDomainSettingsFromDatabase(DBEngine)", LoggingPriority.HIGH);

            LoadSettings(DBEngine, false, true, true);

            // Success is judged by Settings.IsLoaded after the load, not by any result returned
            // from LoadSettings.
            return (Settings.IsLoaded);
        }

        #endregion

        #region Vlastni vypocty...

        #region Events

        /// <summary>
        /// Event pro informovani ostatnich instanci o zmene
        /// </summary>
        internal event SwitchFriendlyURLManagerInstancesDelegate SwitchFriendlyURLManagerInstances
        {
            // Both messages are written only when the current logging priority is LOW or finer;
            // the field is changed between them whatever the priority.
            add
            {
                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                    DebugLog.Write("Pridavam udalost SwitchFriendlyURLManagerInstances do instance " + InstanceID.ToString());
                this._SwitchFriendlyURLManagerInstances += value;
                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                    DebugLog.Write("Udalost SwitchFriendlyURLManagerInstances byla pridana do instance " + InstanceID.ToString());
            }
            remove
            {
                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                    DebugLog.Write("Odebiram udalost SwitchFriendlyURLManagerInstances z instance " + InstanceID.ToString());
                this._SwitchFriendlyURLManagerInstances -= value;
                if (_DebugLogCurrentLoggingPriority <= LoggingPriority.LOW)
                    DebugLog.Write("Udalost SwitchFriendlyURLManagerInstances byla odebrana z instance " + InstanceID.ToString());
            }
        }

        #endregion

        #region Settings

        /// <summary>
        ///  True - Friendly url domain by domain settings Enabled
        /// </summary>
        public bool Enabled { get { return Settings.FriendlyURLEnabled; } }

        /// <summary>
        /// GetUrlFromURLData uses this to decide whether a friendly URL may be attempted at all;
        /// otherwise it goes straight to the native form.
        /// </summary>
        public bool IsPreparedForTranslating { get { return IsInitialized && Settings.FriendlyURLEnabled; } }

        /// <summary>
        /// Priprava pro pouziti metod jako GetProductURL(...) ci GetLevelURL(...)
        /// </summary>
        /// <param name="Infrastructure"></param>
        public void InitTranslationByID(object Infrastructure)
        {
            // The first infrastructure registered is kept, and later calls only raise the counter.
            // For example, Init(A), Init(B) leaves A with a count of 2, and two Deinit calls clear
            // it. A non-InShopModuleInfrastructure argument gives null through 'as', so a later
            // call can still set it.
            CheckIsInitialized();
            lock (this._lock_TranslationByIDInfrastracture)
            {
                if (this._TranslationByIDInfrastracture == null)
                {
                    this._TranslationByIDInfrastracture = Infrastructure as InShopModuleInfrastructure;
                }
                this._usingCounter_TranslationByIDInfrastracture++;
            }
        }

        
        public void DeinitTranslationByID()
        {
            lock (this._lock_TranslationByIDInfrastracture)
            {
                // The counter never drops below zero, so extra Deinit calls just keep the
                // infrastructure null.
                if (this._usingCounter_TranslationByIDInfrastracture > 0)
                {
                    this._usingCounter_TranslationByIDInfrastracture--;
                }
                if (this._usingCounter_TranslationByIDInfrastracture <= 0)
                {
                    this._TranslationByIDInfrastracture = null;
                }
            }
        }

        /// <summary>
        /// Vrati URL produktu.
        /// </summary>
        /// <param name="IDProduct"></param>
        /// <param name="IDLanguage"></param>
        /// <param name="AbsoluteURL"></param>
        /// <param name="ProductURL"></param>
        /// <returns>
        /// True - presello to
        /// </returns>
        public bool GetProductURL(int IDProduct, int IDLanguage, string AbsoluteURL, out string ProductURL)
        {
            URLData_Ex URLData = new URLData_Ex();
            // URLs are built relative; AbsoluteURL, when given, is prefixed afterwards in
            // GetUrlFromURLData. Encoding and forced debug logging are off.
            URLData.RelativeAddress = true;
            URLData.ID = IDProduct;
            URLData.LanguageID = IDLanguage;
            URLData.RefersTo = ReferenceType.Product;

            return GetUrlFromURLData(URLData, AbsoluteURL, false, false, out ProductURL,false);
        }

        /// <summary>
        /// Vrati URL produktu.
        /// </summary>
        /// <param name="IDProduct"></param>
        /// <param name="IDLanguage"></param>
        /// <param name="AbsoluteURL"></param>
        /// <param name="ProductURL"></param>
        /// <returns>
        /// True - presello to
        /// </returns>
        public bool GetProductNativeURL(int IDProduct, int IDLanguage, string AbsoluteURL, out string ProductURL)
        {
            URLData_Ex URLData = new URLData_Ex();
            URLData.RelativeAddress = true;
            URLData.ID = IDProduct;
            URLData.LanguageID = IDLanguage;
            URLData.RefersTo = ReferenceType.Product;

            // NativeURLOutput = true skips the friendly attempt, so this always produces the
            // native URL or fails.
            return GetUrlFromURLData(URLData, AbsoluteURL, false, true, out ProductURL, false);
        }

        /// <summary>
        /// Vrati URL kategorie (urovne).
        /// </summary>
        /// <param name="IDLevel"></param>
        /// <param name="IDLanguage"></param>
        /// <param name="AbsoluteURL"></param>
        /// <param name="LevelURL"></param>
        /// <returns>
        /// True - presello to
        /// </returns>
        public bool GetLevelURL(int IDLevel, int IDLanguage, string AbsoluteURL, out string LevelURL)
        {
            URLData_Ex URLData = new URLData_Ex();
            URLData.RelativeAddress = true;
            URLData.ID = IDLevel;
            URLData.LanguageID = IDLanguage;
            URLData.RefersTo = ReferenceType.Level;

            return GetUrlFromURLData(URLData, AbsoluteURL, false, false, out LevelURL,false);
        }

        /// <summary>
        /// Vrati URL kategorie (urovne).
        /// </summary>
        /// <param name="IDLevel"></param>
        /// <param name="IDLanguage"></param>
        /// <param name="AbsoluteURL"></param>
        /// <param name="LevelURL"></param>
        /// <returns>
        /// True - presello to
        /// </returns>
        public bool GetLevelNativeURL(int IDLevel, int IDLanguage, string AbsoluteURL, out string LevelURL)
        {
            URLData_Ex URLData = new URLData_Ex();
            URLData.RelativeAddress = true;
            URLData.ID = IDLevel;
            URLData.LanguageID = IDLanguage;
            URLData.RefersTo = ReferenceType.Level;

            // Same as GetLevelURL, but with native output forced.
            return GetUrlFromURLData(URLData, AbsoluteURL, false, true, out LevelURL, false);
        }

        /// <summary>
        /// The current request's infrastructure takes precedence; the one registered by
        /// InitTranslationByID is used only when none is found, for example outside an HTTP
        /// request.
        /// </summary>
        InShopModuleInfrastructure GetInfrastructure()
        {
            InShopModuleInfrastructure RetVal = GetInfrastructureFromCurrentRequest();
            return (RetVal != null) ? RetVal : _TranslationByIDInfrastracture;
        }

        InShopModuleInfrastructure GetInfrastructureFromCurrentRequest()
        {
            //Nalezne aktuální infrastrukturu v požadavku.

            HttpContext CurrentContext = HttpContext.Current;
            if (CurrentContext == null)
                return null;

            // The handler is tried first as IIGetShopManager and then as IInShopBasePage; a match
            // whose ShopManager is null falls through to the next check or to null.
            IHttpHandler Handler = CurrentContext.Handler;
            IIGetShopManager ihgsm = Handler as IIGetShopManager;
            if ((ihgsm != null) && (ihgsm.ShopManager != null))
                return ihgsm.ShopManager.Infrastructure;
            else
            {
                IInShopBasePage IBasePage = Handler as IInShopBasePage;
                if ((IBasePage != null) && (IBasePage.ShopManager != null))
                    return IBasePage.ShopManager.Infrastructure;
                else
                    return null;
            }
        }

        /// <summary>
        /// Naparsuje z dat v Models.URLData_Ex URL produktu/kategorie(level).
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="AbsoluteURL"></param>
        /// <param name="URLEncode"></param>
        /// <param name="URL"></param>
        /// <returns>
        /// True - presello to
        /// </returns>
        bool GetUrlFromURLData(URLData_Ex Data, string AbsoluteURL, bool URLEncode, bool NativeURLOutput, out string URL,bool ForcedDebugLog)
        {
            #region Preparations

            URLParser ResultUrl = null;
            // True when either conversion succeeded. The friendly attempt runs only for
            // non-native output with translation prepared and an infrastructure found.
            bool bConverted = false;
            
            if (!NativeURLOutput)
            {
                if (IsPreparedForTranslating)
                {
                    InShopModuleInfrastructure Infrastructure = GetInfrastructure();
                    if (Infrastructure != null)
                        bConverted = URLDataToFriendlyURL(Data, Infrastructure, URLEncode, Settings, out ResultUrl,ForcedDebugLog);
                    else
                        bConverted = false;
                }
            }
            // The native conversion runs when the friendly one was skipped or failed; it
            // overwrites ResultUrl, so a partial friendly result is discarded.
            if (!bConverted)
            {
                bConverted = URLDataToNativeURL(Data, Settings, out ResultUrl);
            }

            #endregion
            // A null result counts as a failure even if a converter reported success; URL is then
            // set to an empty string, not null.
            if ((ResultUrl == null) || (!bConverted))
            {
                URL = string.Empty;
                return false;
            }
            else
            {

                URL = ResultUrl.ToString();
                if (!string.IsNullOrEmpty(AbsoluteURL))
                {
                    // Exactly one trailing slash is removed before concatenating, so "abc/" and
                    // "/x" give "abc/x"; no slash is inserted if the built URL lacks a leading
                    // one.
                    if (AbsoluteURL.EndsWith("/"))
                    {
                        AbsoluteURL = AbsoluteURL.Substring(0, AbsoluteURL.Length - 1);
                    }
                    URL = AbsoluteURL + URL;
                }
                return true;
            }

        }

        /// <summary>
        /// Returns URL for redirection to friendly url.
        /// </summary>
        /// <param name="ObjectId">Product or level identifier.</param>
        /// <param name="ObjectType">product|level</param>
        /// <param name="OriginalQueryString">HTTP querystring of an original request specific for products and levels (not actions)</param>
        /// <returns>URL in the form shop.aspx?action=DoRedirectToFriendlyUrl&objectid={0}&objecttype={1}&{2}</returns>
        public Uri GetUrlForRedirectionToFriendlyUrl(
            string ObjectId, string ObjectType, IDictionary<string, string> QueryStringParams
            , out RedirectionType RedirType)
        {
            // Builds the internal redirection URL and converts it to a Uri; RedirType always comes
            // back as Moved.
            return GetUrlForRedirectionToFriendlyUrlPrivate(ObjectId, ObjectType, QueryStringParams, out RedirType).ToUri();
        }
        URLParser GetUrlForRedirectionToFriendlyUrlPrivate(
            string ObjectId, string ObjectType, IDictionary<string, string> QueryStringParams
            , out RedirectionType RedirType)
        {
            // RedirType is Moved in every case, independent of the status text put into the query
            // string below.
            RedirType = RedirectionType.Moved;

            URLParser RetVal = new URLParser("/inshop/scripts/shop.aspx");
            RetVal.QueryStringItems["action"] = "DoRedirectToFriendlyUrl";
            RetVal.QueryStringItems["objectid"] = ObjectId;
            // Action and script rules always get the fixed "302 Moved Temporarily" status text;
            // products and levels use the status configured in Settings.
            if (!String.IsNullOrEmpty(ObjectType) && 
                ((ObjectType == "actionrule") || (ObjectType == "scriptrule")))
            {
                RetVal.QueryStringItems["redirectionhttpstatus"] = "302 Moved Temporarily";

            }
            else
            {
                RetVal.QueryStringItems["redirectionhttpstatus"] = Settings.RedirectionToFriendlyUrlHttpStatus;
            }
            RetVal.QueryStringItems["objecttype"] = ObjectType;
            // Incoming keys are matched case-insensitively but copied with their original case. An
            // incoming "action" is kept as "oldaction" so it cannot replace
            // DoRedirectToFriendlyUrl. The reserved keys are dropped, for example
            // {Action=DoSearch, q=1, ObjectId=9} adds oldaction=DoSearch and q=1 only.
            if (QueryStringParams != null)
            {
                foreach (string QsKey in QueryStringParams.Keys)
                {
                    string LowerQsKey = (QsKey ?? String.Empty).ToLower();
                    switch (LowerQsKey)
                    {
                        case "action":
                            RetVal.QueryStringItems["oldaction"] = QueryStringParams[QsKey];
                            break;
                        case "objectid":
                        case "redirectionhttpstatus":
                        case "objecttype":
                            break;
                        default:
                            RetVal.QueryStringItems[QsKey] = QueryStringParams[QsKey];
                            break;
                    }
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Builds a DoChangeLevel URL that carries the level id and the remaining path as
        /// filtersurl. Incoming parameters are filtered as in
        /// GetUrlForRedirectionToFriendlyUrlPrivate. A "level" or "filtersurl" key in
        /// QueryStringParams falls to the default case and overwrites the values set here.
        /// </summary>
        URLParser GetUrlForCataloguePrivate(string ObjectId, string remainingPath, IDictionary<string, string> QueryStringParams, out RedirectionType RedirType)
        {
            RedirType = RedirectionType.Moved;

            URLParser RetVal = new URLParser("/inshop/scripts/shop.aspx");
            RetVal.QueryStringItems["action"] = "DoChangeLevel";
            RetVal.QueryStringItems["level"] = ObjectId;
            RetVal.QueryStringItems["filtersurl"] = remainingPath;                      
            
            if (QueryStringParams != null)
            {
                foreach (string QsKey in QueryStringParams.Keys)
                {
                    string LowerQsKey = (QsKey ?? String.Empty).ToLower();
                    switch (LowerQsKey)
                    {
                        case "action":
                            RetVal.QueryStringItems["oldaction"] = QueryStringParams[QsKey];
                            break;
                        case "objectid":
                        case "redirectionhttpstatus":
                        case "objecttype":
                            break;
                        default:
                            RetVal.QueryStringItems[QsKey] = QueryStringParams[QsKey];
                            break;
                    }
                }
            }
            return RetVal;
        }
        
        

        #endregion

        #region Actions

        public string GetFriendlyActionURL(string nativeURL, bool? absoluteURL, object Infrastructure)
        {
            CheckIsInitialized();

            // The native query items are copied into both a dictionary, used for rule lookup, and
            // a Hashtable, passed to CreateFriendlyURLForAction.
            URLParser NativeParser = new URLParser(nativeURL);

            Dictionary<string, string> dict = new Dictionary<string, string>();

            Hashtable ht = new Hashtable();

            foreach (string Key in NativeParser.QueryStringItems.Keys)
            {
                dict.Add(Key, NativeParser.QueryStringItems[Key]);
                ht.Add(Key, NativeParser.QueryStringItems[Key]);
            }

            int ActionRuleID = GetActionIDForFriendlyUrl(dict);

            if (ActionRuleID != -1)
            {
                string URL;
                // An explicit absoluteURL wins. Otherwise the friendly URL is absolute when the
                // native URL was absolute or when the shop manager requires absolute URLs.
                if (!absoluteURL.HasValue)
                {
                    absoluteURL = !NativeParser.IsRelative;

                    if (Infrastructure is InShopModuleInfrastructure)
                    {
                        absoluteURL = (absoluteURL.Value || ((Infrastructure as InShopModuleInfrastructure).BaseShopManager.AbsoluteUrlsRequired));
                    }
                }
                if (CreateFriendlyURLForAction(ActionRuleID,absoluteURL.Value,ht, null, Infrastructure, false, true, out URL))
                {
                    return URL;
                }
            }

            // The native URL is returned unchanged when no action rule matches or the friendly URL
            // cannot be created.
            return nativeURL;
        }

        
        public int GetActionIDForFriendlyUrl(IDictionary<string, string> QueryStringParams)
        {
            int RetVal = -1;
            // Without the action module enabled and native-to-friendly conversion on, the result
            // stays -1; otherwise it is whatever FindAction outputs.
            if (_friendlyURLActions.IsEnabled && _friendlyURLActions.NativeURLToFriendlyURL)
            {
                _friendlyURLActions.FindAction(QueryStringParams, out RetVal);
            }
            return RetVal;
        }

        public bool GetActionUrlForRedirectionToFriendlyUrl(IDictionary<string, string> QueryStringParams, out Uri actionUri, out RedirectionType RedirType, out int ActionRuleID)
        {
            actionUri = null;
            // Initialized to Permanent, but a successful match overwrites it with Moved through
            // GetUrlForRedirectionToFriendlyUrlPrivate.
            RedirType = RedirectionType.Permanent;
            ActionRuleID = -1;

            if (!_friendlyURLActions.IsEnabled || !_friendlyURLActions.NativeURLToFriendlyURL) return (false);

            if (_friendlyURLActions.FindAction(QueryStringParams, out ActionRuleID))
            {
                // The "actionrule" object type forces the 302 status text and puts the rule id in
                // objectid.
                actionUri = GetUrlForRedirectionToFriendlyUrlPrivate(ActionRuleID.ToString(), "actionrule", QueryStringParams, out RedirType).ToUri();

                return true;
            }

            return (false);
        }

        public bool GetScriptsIDForRedirectionToActionURL(string AbsolutePath, out int ScriptID)
        {
            ScriptID = -1;
            if (!_friendlyURLActions.IsEnabled || !_friendlyURLActions.NativeScriptsURLToActionsURL) return (false);

            if (string.IsNullOrEmpty(AbsolutePath))
            {
                return (false);
            }
            
            string FilesName = string.Empty;
            // Only the last path segment is looked up, for example "/inshop/scripts/cart.aspx"
            // gives "cart.aspx"; a path ending in "/" gives an empty name.
            int Pos = AbsolutePath.LastIndexOf('/');
            if (Pos != -1)
            {
                FilesName = AbsolutePath.Substring(Pos + 1);
            }
            else
            {
                FilesName = AbsolutePath;
            }
            if (_friendlyURLActions.FindScript(FilesName, out ScriptID))
            {
                return true;
            }

            return (false);
        }

        /// <summary>
        /// Applies the script rule's mapping to QueryStringParams in place; returns false when no
        /// rule has this id or the rule reports that it did not apply.
        /// </summary>
        public bool ModifyQueryStringByScriptRedirectionToActionURL(int ScriptsID, IDictionary<string, string> QueryStringParams)
        {
            URLActionScriptRule.ScriptDataRule TranslationRow;
            if (_friendlyURLActions.FindScript(ScriptsID, out TranslationRow))
            {
                if (TranslationRow.ApplyRuleToNativeParams(QueryStringParams))
                    return (true);
            }
            return (false);
        }
        
        #endregion

        #region Pomocne

        /// <summary>
        /// Vrati retezec pouzivany pro parametr objecttype v URL pro presmerovani na URL prelozene URL
        /// </summary>
        /// <param name="RT"></param>
        /// <returns></returns>
        private string ConvertItemTypeForRedirectionToFriendlyUrl(ReferenceType RT)
        {
            // Only levels and products have an objecttype string; any other reference type throws
            // a plain Exception.
            switch (RT)
            {
                case ReferenceType.Level:
                    return "level";
                case ReferenceType.Product:
                    return "product";
                default:
                    throw new Exception();
            }
        }

        #endregion

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The Disposed flag makes this run once, so the active-instance counter drops exactly
        /// once. The static DebugLog handler is removed on both paths, so the static event keeps no
        /// reference to this instance. Managed references are cleared only when disposing is true.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                DebugLog.LoggingPriorityChanged -= _WeakLoggingPriorityChangedDelegator;
                DebugLog.Write("FriendlyURLManager " + InstanceID + " si odregistroval udalost zmeny priority logovani.", LoggingPriority.NORMAL);

                if (disposing)
                {
                    this._FriendlyNamesCatalogue = null;
                    this._RenamedLevels = null;
                    this._RenamedProducts = null;
                    this._CatalogueNumbersCatalogue = null;
                    this._ProductIDCatalogue = null;
                    this._FriendlyNamesGenerationSettings = null;
                    this._LanguagesCatalogue = null;
                    this._LevelsFriendlyPathCache = null;
                    this._WeakLoggingPriorityChangedDelegator = null;
                }

                this.Disposed = true;

                GlobalStats._Stats.FriendlyURLManagerActiveInstances.Dec();

                DebugLog.Write("FriendlyUrlManager " + InstanceID + " disposed (disposing=" + disposing + ").");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from calling Dispose(false) on an instance that was already
            // disposed explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion

        ~FriendlyURLManager()
        {
            // Finalizer path: disposing = false, so only the logging handler is removed and the
            // counters are updated.
            Dispose(false);
        }

        #region ILogContainer Members

        public void WriteToLog(string Message)
        {
            // Forwards the message to this instance's DebugLog at its default priority.
            this.DebugLog.Write(Message);
        }

        #endregion
    }
}
