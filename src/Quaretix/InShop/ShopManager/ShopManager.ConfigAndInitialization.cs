/*
 * Sets up and serves a per-request shop manager. The constructors fetch application-wide shared
 * objects (configuration, cache manager, performance counters, business layer configuration) from
 * ASP.NET Application state, creating and storing each one when it is absent. Initialize then
 * builds the database engine, business core, user session and the tag, module and layout managers,
 * in that order. Configuration must come first because nearly every later step reads settings from
 * it, and the business core must exist before the guest login and the layout module. Most config
 * and text lookups are thin wrappers over the layout module, and several of them turn exceptions
 * into null. RenderFromString turns markup into controls on a page and returns the rendered text,
 * while Dispose drops the held references and finishes and disposes the database engine.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.SessionState;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Monitoring;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.StatLog;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.ShopManager
{
    public partial class ShopManager:IDisposable, Quaretix.InShop.Modules.IBaseShopManager
    {        
        private InShopModuleParametersTable _ActionParams = null;
        private Dictionary<string, string> statsParams = null;

        private Stack<string> _templateChain = new Stack<string>();
        private Stack<Control> _collTagChain = new Stack<Control>();
        private ErrorList tagErrorList = new ErrorList();
        private Hashtable _SystemMessageConsts = new Hashtable();

        /// <summary>
        /// Holds result of the modules action.
        /// </summary>
        private InShopModuleActionProcessorResult actionResult = null;

        /// <summary>
        /// Action error
        /// </summary>
        private Error actionError = null;

        /// <summary>
        /// Taken by the field initializer when the object is created, before any constructor body
        /// runs; ElapsedTime measures from this moment.
        /// </summary>
        private DateTime _startTime = DateTime.Now;
        /// <summary>
        /// This is the default tree; InitTimeLog swaps in a fresh one only when time logging is
        /// switched on in the application settings.
        /// </summary>
        private TimeLogTree _timeLog = new TimeLogTree();

        /// <summary>
        /// Created by the field initializer, so FrontEndSession already returns this object when
        /// Initialize checks it for a stored session id.
        /// </summary>
        private InshopSessionState _sessionState = new InshopSessionState();
        private bool _ResponseExpirySet = false;

        /// <summary>
        /// Read only through BasicSearchQueryForListing, which copies it; a null value yields an
        /// empty table there.
        /// </summary>
        private Dictionary<string, string> basicSearchQueryForListing = null;
        private Hashtable _OrderingQueryString = null;
        private Hashtable _OrderingTypeQueryString = null;

        private bool _jsonResult = false;
        private Level actualLevel = null;
        private bool _AppliedFiltersLoaded = false;
        private bool _SearchFiltersLoaded = false;

        /// <summary>
        /// Parses the given markup into a control tree, renders it and returns the text. When the
        /// current handler is a page and no post processing is running, the live page hosts the
        /// controls; otherwise a throwaway ShopBasePage bound to this manager does.
        /// </summary>
        public string RenderFromString(string InputString)
        {
            // Paired with TimeLogStop in the finally block, so the timing entry is closed even
            // when parsing or rendering fails.
            TimeLogStart("RenderFromString");
            string result = string.Empty;
            StringBuilder sb = new StringBuilder();
            
            using (StringWriter sw = new StringWriter(sb))
            using (HtmlTextWriter output = new HtmlTextWriter(sw))
            {
                try
                {
                    // When IsPostProcessing is set, the live page is not reused even if it is the
                    // handler, and the throwaway page path runs instead.
                    if (HttpContext.Current.Handler is Page && !IsPostProcessing)
                    {
                        ShopBasePage page = HttpContext.Current.Handler as ShopBasePage;
                        page.IsTextTemplate = true;
                        Control rootControl = page.ParseControl(InputString);
                        // The root control is attached to the page before rendering so it renders
                        // within the page, and it is removed right afterwards so the live page's
                        // control collection ends as it began.
                        page.Controls.Add(rootControl);                        
                        rootControl.RenderControl(output);
                        page.Controls.Remove(rootControl);
                    }
                    else
                    {
                        ShopBasePage page = new ShopBasePage();
                        page.IsTextTemplate = true;
                        page.ShopManager = this;
                        // ParseControl works relative to the page's virtual path, so an empty one
                        // is replaced with the application root.
                        if (string.IsNullOrEmpty(page.AppRelativeVirtualPath))
                            page.AppRelativeVirtualPath = "~/";
                        // The current handler is swapped for the temporary page while parsing and
                        // rendering, so code that reads HttpContext.Current.Handler during this
                        // render finds the page bound to this manager.
                        IHttpHandler orighandler = HttpContext.Current.Handler;
                        HttpContext.Current.Handler = page;
                        try
                        {
                            Control rootControl = page.ParseControl(InputString);
                            page.Controls.Add(rootControl);
                            rootControl.RenderControl(output);
                            page.Controls.Remove(rootControl);
                        }
                        finally
                        {
                            // This runs even when parsing or rendering throws, so the original
                            // handler is always put back for the rest of the request.
                            HttpContext.Current.Handler = orighandler;
                        }
                    }
                    // Assigned only after a complete render, and the catch below swallows every
                    // exception, so any failure returns the empty string.
                    result = sb.ToString();
                }
                catch
                {
                }
                finally
                {
                    sw.Dispose();
                    output.Dispose();
                    
                    TimeLogStop("RenderFromString");
                }
            }
            
            return result;
        }
        /// <summary>
        /// Return loaded configuration
        /// </summary>
        /// <param name="config">string with the configuration name</param>
        /// <returns>returns Tag config object or null if the config is not found</returns>
        public object GetConfig(string config)
        {
            // A null or empty name skips the layout module and gives null.
            object result = null;
            if (config != null && config != string.Empty)
                result = layoutModule.GetTag(config);

            return result;
        }

        /// <summary>
        /// Returns requested property value from selected config 
        /// </summary>
        /// <param name="config">configuration name</param>
        /// <param name="property">requested value name</param>
        /// <returns>desired property value</returns>
        public object GetConfigValue(string config, string property)
        {
            // Every exception from the layout lookup is swallowed, so a failed lookup and a
            // missing value both come back as null.
            try
            {
                return layoutModule.GetConfigValue(config, property);
            }
            catch
            {
            }
            return null;

        }

        /// <summary>
        /// Unlike the neighbouring overloads, this one does not catch exceptions. The lookup is
        /// made with a null fallback; a null answer returns DefaultValue unconverted, and any other
        /// value goes through ConvertValue to the requested type, with DefaultValue passed along.
        /// </summary>
        public object GetConfigValue(string config, string property, Type type, object DefaultValue)
        {
            object dot = layoutModule.GetConfigValue(config, property, null);
            if (dot == null)
                dot = DefaultValue;
            else
                dot = ConvertValue(dot, type, DefaultValue);
            return dot;
        }
        /// <summary>
        /// Returns requested property value from selected config 
        /// </summary>
        /// <param name="config">configuration object</param>
        /// <param name="property">requested value name</param>
        /// <returns>desired property value</returns>
        public object GetConfigValue(object config, string property)
        {
            try
            {
                // The cast to Tag sits inside the try, so passing an object that is not a Tag also
                // gives null rather than throwing.
                return layoutModule.GetConfigValue((Tag)config, property);
            }
            catch
            {
            }
            return null;
        }
        
        /// <summary>
        /// Returns requested property value from selected config 
        /// </summary>
        /// <param name="configs">list of configuration objects</param>
        /// <param name="property">requested value name</param>
        /// <returns>desired property value</returns>
        public object GetConfigValue(List<object> configs, string property)
        {
            try
            {
                // Uses the same catch-all-to-null handling as the single-config overload, here for
                // a list of config objects.
                return layoutModule.GetConfigValue(configs, property);
            }
            catch
            {
            }

            return null;

        }

        public object GetConfigValue(List<object> configs, string property, string IgnoreValue)
        {
            try
            {
                return layoutModule.GetConfigValue(configs, property, IgnoreValue);
            }
            catch
            {
            }

            return null;

        }


        /// <summary>
        /// returns text value from text id
        /// </summary>
        /// <param name="textID">name of required text</param>
        /// <returns>string with requested text</returns>
        public string GetTextValue(string textID)
        {
            // layoutModule is null until Initialize creates it and again after Dispose, so text
            // lookups during those windows return the empty string instead of throwing.
            if (layoutModule != null)
                return layoutModule.GetTextValue(textID);
            else
                return String.Empty;
        }

        public object GetProfile(int IDProfile)
        {
            // Unlike GetTextValue, this has no null guard, so a call made while layoutModule is
            // null throws.
            return layoutModule.GetProfile(IDProfile);
        }

        /// <summary>
        /// Looks for filePathSuffix under the active skin's schema directory first and then under
        /// the original schema's directory, checking the physical file on disk each time. For
        /// example, suffix "css/main.css" with schema directory "blue" returns
        /// "~/layout/schemata/blue/css/main.css" if that file exists. Otherwise it returns the
        /// original schema's path if that file exists, else the empty string.
        /// </summary>
        public string GetSchemaExistsFilePath(string filePathSuffix)
        {
            Schema sch = (businessCore.ActiveSkin as Skin).Schema;
            Schema orgSchema = sch.OriginalSchema;
            string schemaBasedPath = UrlPath.Combine(new string[] { "~/layout/schemata", sch.Directory, filePathSuffix });
            // With no original schema the fallback path stays empty and the second existence check
            // is skipped.
            string orgSchemaBasedPath = orgSchema == null ? string.Empty : UrlPath.Combine(new string[] { "~/layout/schemata", sch.OriginalSchema.Directory, filePathSuffix });
            if (System.IO.File.Exists(Page.Server.MapPath(schemaBasedPath)))
                return schemaBasedPath;
            else if (orgSchemaBasedPath != string.Empty && System.IO.File.Exists(Page.Server.MapPath(orgSchemaBasedPath)))
                return orgSchemaBasedPath;
            return string.Empty;
        }

        private bool _isPostProcessing;
        /// <summary>
        /// Read by RenderFromString to decide whether the live page may host the parsed controls.
        /// </summary>
        public bool IsPostProcessing
        {
            get { return _isPostProcessing; }
            set { _isPostProcessing = value; }
        }

        private bool _precompiling;
        public bool Precompilling
        {
            get { return _precompiling; }
            set { _precompiling = value; }
        }


        /// <summary>
        /// Wall-clock time since this manager object was constructed, measured from the _startTime
        /// field.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get { return DateTime.Now - _startTime; }
        }

        #region properties
        /// <summary>
        /// Page to wich manager belongs
        /// </summary>
        public Page Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// Null when there is no current HTTP context.
        /// </summary>
        public HttpSessionState HttpFrontEndSession
        {
            get {
                if (HttpContext.Current != null)
                    return HttpContext.Current.Session;
                else return null;
            }
        }

        public InshopSessionState FrontEndSession
        {
            get { return _sessionState; }
        }

        public DBEngine DBEngine
        {
            get { return dbEngine; }
        }

        public CacheManager CacheManager
        {
            get { return cacheManager; }
        }
        public IInShopLoginProtector LoginProtector
        {
            get { return _LoginProtector; }
            set { _LoginProtector = value; }
        }


        public BusinessCore BusinessCore
        {
            get { return businessCore; }
        }

        /// <summary>
        /// Copies form routing parameters onto an action result. A defined formpageidentifier sets
        /// the page identifier. A defined formtemplate puts that template into the "mainbar" slot
        /// of TemplatesPath, creating the table if needed, and sets the page identifier to
        /// "staticpage" only when no formpageidentifier was given. For example, formtemplate
        /// "contact" alone gives PageIdentifier "staticpage" and mainbar "contact", while adding
        /// formpageidentifier "form1" keeps "form1".
        /// </summary>
        public static void AssignActionResult(InShopModuleActionProcessorResult result, InShopModuleParametersTable parameters)
        {
            bool actionAssigned = false;

            if (parameters.IsDefined("formpageidentifier", string.Empty))
            {
                result.PageIdentifier = (string)parameters.GetValue("formpageidentifier", typeof(string), string.Empty);
                actionAssigned = true;
            }
            if (parameters.IsDefined("formtemplate", string.Empty))
            {
                if(!actionAssigned) 
                    result.PageIdentifier = "staticpage";
                if(result.TemplatesPath == null)
                    result.TemplatesPath = new Hashtable();
                result.TemplatesPath["mainbar"] = (string)parameters.GetValue("formtemplate", typeof(string), string.Empty);
            }
        }
        /// <summary>
        /// Return object for layout manipulation
        /// </summary>
        public Quaretix.InShop.LayoutModule.LayoutModule LayoutModule
        {
            get { return layoutModule; }
        }

        public ConfigManager ConfigManager
        {
            get { return configManager; }
        }

        public LogObject LogObject
        {
            get { return logObject; }
        }
        public Image GetImage(string ExternalID)
        {
            return layoutModule.GetImage(ExternalID);
        }
        /// <summary>
        /// Built on first read and reused afterwards; it captures the HTTP session that is current
        /// at that first read.
        /// </summary>
        public InShopModuleInfrastructure Infrastructure
        {
            get
            {
                if (infrastructure == null)
                {
                    infrastructure = new InShopModuleInfrastructure(dbEngine, logObject, cacheManager, businessCore, this.HttpFrontEndSession, this);
                }
                return infrastructure;
            }
        }

        public Logger StatLogger
        {
            get { return statLogger; }
            set { statLogger = value; }
        }
        /// <summary>
        /// Returns a new parser on each call, bound to the infrastructure passed in rather than to
        /// this manager's own.
        /// </summary>
        public IInshopParser GetParser(InShopModuleInfrastructure infrastructure)
        {
            return new Parser(infrastructure);
        }
        #endregion

        /// <summary>
        /// Constructor for use inside a web request. The application path comes from the request,
        /// or from the process working directory when there is no HTTP context. The cache manager
        /// is built from "Shop.Cache" settings and shared through Application state under
        /// "objectCacheManager", so later managers in the same application reuse it.
        /// </summary>
        public ShopManager()
        {
            string physicalAppPath;
            if (HttpContext.Current != null)
                physicalAppPath = HttpContext.Current.Request.PhysicalApplicationPath;
            else
                physicalAppPath = Path.GetFullPath(".");

            // Must run first, because every cache setting below is read from configManager.
            InitConfigManager(physicalAppPath);

            if (HttpContext.Current != null)
            {
                cacheManager = (CacheManager)HttpContext.Current.Application.Get("objectCacheManager");
                if (cacheManager == null)
                {
                    // The Application lock is held only while the cache manager is created and
                    // stored; the finally block releases it even if a setting fails to parse.
                    HttpContext.Current.Application.Lock();
                    try
                    {
                        cacheManager = new CacheManager(
                            configManager.ReadValue("Shop.Cache", "DiskImplementationName"),
                            configManager.ReadValue("Shop.Cache", "MemoryImplementationName"),
                            Path.Combine(physicalAppPath, configManager.ReadValue("Shop.Cache", "CacheDirectory")),
                            null);
                        // Convert.ToInt32 turns a missing (null) setting into 0 but throws on a
                        // non-numeric string, which aborts construction.
                        cacheManager.MaxCacheMemoryCapacity = Convert.ToInt32(configManager.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
                        cacheManager.MaxCacheDiskCapacity = Convert.ToInt32(configManager.ReadValue("Shop.Cache", "DiskCacheCapacity"));

                        string setting = configManager.ReadValue("Shop.Cache", "RemoveUnsavedCollection");
                        // These flags accept "1", "0" or anything Convert.ToBoolean can read, and
                        // a missing value counts as false. Other text throws FormatException. For
                        // example, "1" gives true, "0" gives false and "TRUE" gives true.
                        if (string.IsNullOrEmpty(setting))
                            setting = "false";
                        cacheManager.RemoveUnsavedCollection = setting == "1" || (setting != "0" && Convert.ToBoolean(setting));

                        setting = configManager.ReadValue("Shop.Cache", "CacheRandomCollection");
                        // Unlike the neighbouring flags, a missing CacheRandomCollection value
                        // leaves the cache manager's own default in place.
                        if (!string.IsNullOrEmpty(setting))
                            cacheManager.RandomCollectionCaching = setting == "1" || (setting != "0" && Convert.ToBoolean(setting));

                        setting = configManager.ReadValue("Shop.Cache", "CollectionSaveUsedQuery");
                        if (string.IsNullOrEmpty(setting))
                            setting = "false";
                        cacheManager.CollectionSaveUsedQuery = setting == "1" || (setting != "0" && Convert.ToBoolean(setting));

                        cacheManager.RemoveFactorMemory = Convert.ToInt32(configManager.ReadValue("Shop.Cache", "MemoryCacheRemoveFactor"));
                        cacheManager.RemoveFactorDisk = Convert.ToInt32(configManager.ReadValue("Shop.Cache", "DiskCacheRemoveFactor"));
                        cacheManager.UsageWeight = Convert.ToInt32(configManager.ReadValue("Shop.Cache", "CacheUsageWeight"));
                        cacheManager.PriorityWeight = Convert.ToInt32(configManager.ReadValue("Shop.Cache", "CachePriorityWeight"));
                        // Only the exact string "1" enables these two options; "true" does not.
                        cacheManager.UseMemoryTableTypes = configManager.ReadValue("Shop.Cache", "UseMemoryTableTypes") == "1";
                        cacheManager.UseDiskTableTypes = configManager.ReadValue("Shop.Cache", "UseDiskTableTypes") == "1";
                        if (logObject != null)
                            cacheManager.LogObject = logObject;

                        HttpContext.Current.Application.Add("objectCacheManager", cacheManager);
                    }
                    finally
                    {
                        HttpContext.Current.Application.UnLock();
                    }
                }
            }
            DebugToDB("CacheManager initialized");

            Initialize(physicalAppPath);
        }

        /// <summary>
        /// For callers that supply their own application path and cache manager, bypassing
        /// Application state for the cache; configuration is then loaded inside Initialize.
        /// </summary>
        public ShopManager(string physicalAppPath, CacheManager cacheManager)
        {
            this.cacheManager = cacheManager;
            Initialize(physicalAppPath);
        }

        /// <summary>
        /// Builds the per-request object graph in dependency order: configuration, log object,
        /// performance counters, database engine, business layer config, business core, session,
        /// then the tag, module and layout managers and the active profile. Timing entries are
        /// opened and closed around each phase, but the outer "ShopManager" entry is not closed in
        /// this method.
        /// </summary>
        private void Initialize(string physicalAppPath)
        {
            InitTimeLog();
            TimeLogStart("ShopManager");
            TimeLogStart("ShopManager.Constructor");
            TimeLogStart("ShopManager.Constructor.INIT MAIN OBJECTS");

            errorList = new ErrorList();
            // Only the second constructor reaches this point without a config manager.
            if (configManager == null)
                InitConfigManager(physicalAppPath);

            // The minimal priority settings go through Convert.ToInt32, so a missing value becomes
            // 0.
            if (logObject == null)
            {
                logObject = new LogObject();
                logObject.ConnectionString = configManager.ReadValue("Shop.DatabaseLayer", "SqlConnectionString");
                logObject.WMIEventsEnabled = configManager.ReadValue("Shop.Monitoring", "EnableWMIEvents") == "1";
                logObject.MinimalMessagePriority = Convert.ToInt32(configManager.ReadValue("Shop.Monitoring", "MinimalMessagePriority"));
                logObject.MinimalSQLMessagePriority = Convert.ToInt32(configManager.ReadValue("Shop.Monitoring", "MinimalSQLMessagePriority"));
                logObject.MinimalWMIMessagePriority = Convert.ToInt32(configManager.ReadValue("Shop.Monitoring", "MinimalWMIMessagePriority"));
            }
            DebugToDB("Log object initialized");

            PerformanceCounterProvider counterProvider = null;
            // Shared application-wide under "objectPerformanceCounterProvider"; with no HTTP
            // context, the database engine receives a null provider.
            if (HttpContext.Current != null)
            {
                counterProvider = (PerformanceCounterProvider)HttpContext.Current.Application.Get("objectPerformanceCounterProvider");
                if (counterProvider == null)
                {
                    counterProvider = new PerformanceCounterProvider(
                        configManager.ReadValue("Shop.Info", "ShopName"),
                        configManager.ReadValue("Shop.Monitoring", "EnablePerformanceCounters") == "1");
                    HttpContext.Current.Application.Add("objectPerformanceCounterProvider", counterProvider);
                }
            }
            DebugToDB("Performance counter initialized");

            string personalDataKeyPassword = configManager.ReadValue("Shop.DatabaseLayer", "PersonalDataKeyPassword");
            dbEngine = new DBEngine(configManager.ReadValue("Shop.DatabaseLayer", "SqlConnectionString"), personalDataKeyPassword, logObject, counterProvider);
            // The value is published through the type itself, so it reflects the connection string
            // of the most recently constructed manager.
            Modules.FriendlyURL.ConnectionStringAccessor.ConnectionString = dbEngine.ConnectionString;
            // Restrictions are loaded from the database on each construction, before
            // CheckRestriction is consulted at the end of this method.
            RestrictionManager.Instance.LoadRestrictions(dbEngine);

            Hashtable businessParams = new Hashtable();
            businessParams.Add("ConfigPath", Path.Combine(physicalAppPath, configManager.ReadValue("Shop.Modules", "ConfigPath")));

            BusinessLayerConfig businessLayerConfig = null;
            if (HttpContext.Current != null)
            {
                // Follows the same lookup-then-create pattern as the cache manager, under
                // "objectBLConfig"; without an HTTP context, a fresh config is read from disk each
                // time.
                businessLayerConfig = (BusinessLayerConfig)HttpContext.Current.Application.Get("objectBLConfig");
                if (businessLayerConfig == null)
                {
                    HttpContext.Current.Application.Lock();
                    try
                    {
                        businessLayerConfig = new BusinessLayerConfig(businessParams["ConfigPath"].ToString());
                        HttpContext.Current.Application.Add("objectBLConfig", businessLayerConfig);
                    }
                    finally
                    {
                        HttpContext.Current.Application.UnLock();
                    }
                }
            }
            else
                businessLayerConfig = new BusinessLayerConfig(businessParams["ConfigPath"].ToString());

            TimeLogStop("ShopManager.Constructor.INIT MAIN OBJECTS");

            TimeLogStart("ShopManager.Constructor.CREATE BusinessCore");
            // Receives every shared piece built so far, so it must follow the database engine, log
            // object, cache manager and business layer config.
            businessCore = new BusinessCore(dbEngine, logObject, cacheManager, businessParams, businessLayerConfig);
            businessCore.FileRemovers = ServerFileRemover.Instance;
            TimeLogStop("ShopManager.Constructor.CREATE BusinessCore");

            Session session = null;
            TimeLogStart("ShopManager.Constructor.GetSession");
            // Without a stored session id the visitor gets a fresh guest login; with one, that
            // stored session is reconnected.
            if (FrontEndSession != null)
            {
                if (FrontEndSession["BusinessCore.Session.IDSession"] == null)
                {
                    try
                    {
                        TimeLogStart("ShopManager.Constructor.Login");
                        session = businessCore.Login("Guest", "guest");
                        TimeLogStop("ShopManager.Constructor.Login");
                    }
                    catch (EUserAlreadyLogin ex)
                    {
                        // An already-logged-in error is recorded and construction continues with
                        // no session, so the nest and session parameters below are skipped.
                        SetLastError(ex);
                    }
                    catch (Exception ex)
                    {
                        // Any other login failure is recorded and rethrown, so the manager is not
                        // constructed.
                        SetLastError(ex);
                        throw;
                    }
                }
                else
                {
                    try
                    {
                        TimeLogStart("ShopManager.Constructor.ConnectSession");
                        // The stored value must be a boxed int, and the cast throws for any other
                        // type. Only a deactivated session is handled below; other errors
                        // propagate out of the constructor.
                        session = businessCore.ConnectSession((int)FrontEndSession["BusinessCore.Session.IDSession"]);
                        TimeLogStop("ShopManager.Constructor.ConnectSession");
                    }
                    catch (ESessionDeactivated ex)
                    {
                        // A deactivated session is logged out and replaced by a new guest login;
                        // if that also fails, the error is only recorded and session stays null.
                        SetLastError(ex);
                        try
                        {
                            TimeLogStart("ShopManager.Constructor.ReLogin");
                            businessCore.LogOut();
                            session = businessCore.Login("Guest", "guest");
                            TimeLogStop("ShopManager.Constructor.ReLogin");
                        }
                        catch (Exception reloginException)
                        {
                            SetLastError(reloginException);
                        }
                    }
                }
            }

            // Only a session obtained above gets the "Server" nest and has its parameters updated.
            if (session != null)
            {
                TimeLogStart("ShopManager.Constructor.GetNest");
                session.UserNest = businessCore.GetNest("Server");
                TimeLogStop("ShopManager.Constructor.GetNest");

                TimeLogStart("ShopManager.Constructor.UpdateSessionParams");
                UpdateSessionParams(session, false);
                TimeLogStop("ShopManager.Constructor.UpdateSessionParams");
            }
            TimeLogStop("ShopManager.Constructor.GetSession");

            // Set after the session work, so the login and reconnect above run before server mode
            // is switched on.
            businessCore.ServerMode = true;

            TimeLogStart("ShopManager.Constructor.Init other objects");
            // Both come from configuration. The crypto provider may end up null, while the login
            // protector falls back to BaseLoginProtector.
            BusinessCore.CryptoProvider = createCryptoProvider(physicalAppPath);
            LoginProtector = createLoginProtector(physicalAppPath);
            tagManager = new InshopTagManager(dbEngine, cacheManager, logObject, configManager, businessCore, FrontEndSession, this);
            CollectionTable = new InshopCollectionTable();
            pageCache = new Hashtable();
            // statLogger is created before moduleManager and the layout module because both of
            // them are handed it.
            statLogger = new Logger(new InShopModuleInfrastructure(dbEngine, logObject, cacheManager, businessCore, HttpFrontEndSession, this));
            moduleManager = new InShopModuleManager(dbEngine, cacheManager, logObject, configManager, businessCore, FrontEndSession, this, statLogger);

            // Null outside a web request, in which case the layout module and profile selection
            // receive no request.
            HttpRequest request = HttpContext.Current != null ? HttpContext.Current.Request : null;
            layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(
                new InShopModuleInfrastructure(dbEngine, logObject, cacheManager, businessCore, HttpFrontEndSession, this, statLogger),
                request);
            TimeLogStop("ShopManager.Constructor.Init other objects");

            TimeLogStart("ShopManager.Constructor.SetActiveProfileToBusinessCore");
            // Uses the request and runs after the layout module has been created.
            SetActiveProfileToBusinessCore(request);
            TimeLogStop("ShopManager.Constructor.SetActiveProfileToBusinessCore");

            // When the "vateurules_enabled" restriction check fails, the business core's EU VAT
            // rules are switched off.
            if (!CheckRestriction("vateurules_enabled"))
                businessCore.VATEURulesDisabled = true;

            TimeLogStop("ShopManager.Constructor");
        }

        /// <summary>
        /// Reuses the application-wide config manager stored under "objectConfigManager" when one
        /// exists. Otherwise it loads bin\config\config.xml under the application path and, inside
        /// a web request, stores the result for later managers.
        /// </summary>
        private void InitConfigManager(string physicalAppPath)
        {
            if (HttpContext.Current != null)
            {
                try
                {
                    // A failing Application lookup is treated as not found and falls through to a
                    // fresh load.
                    configManager = (ConfigManager)HttpContext.Current.Application.Get("objectConfigManager");
                }
                catch
                {
                    configManager = null;
                }

                if (configManager == null)
                {
                    configManager = new ConfigManager();
                    configManager.LoadConfig(Path.Combine(physicalAppPath, "bin\\config\\config.xml"));
                    HttpContext.Current.Application.Add("objectConfigManager", configManager);
                }
            }
            else
            {
                configManager = new ConfigManager();
                configManager.LoadConfig(Path.Combine(physicalAppPath, "bin\\config\\config.xml"));
            }
        }

        private void InitTimeLog()
        {
            if (getTimeLogEnabled())
                _timeLog = new TimeLogTree();
        }

        /// <summary>
        /// Reads the "ShopManager.TimeLog.Enabled" app setting once per manager and caches it in
        /// the nullable field; a missing value means disabled.
        /// </summary>
        private bool getTimeLogEnabled()
        {
            if (!_timeLogEnabled.HasValue)
                _timeLogEnabled = StaticFunctions.ConvertToBool(WebConfigurationManager.AppSettings["ShopManager.TimeLog.Enabled"], false);
            return _timeLogEnabled.Value;
        }

        /// <summary>
        /// Builds the crypto provider named in "Shop.CryptoProvider". The Type setting may carry
        /// the assembly after a comma, and an explicit Assembly setting wins over that part. For
        /// example, Type "Ns.Provider, ProvAsm" with no Assembly setting loads "Ns.Provider" from
        /// "ProvAsm". Without an assembly name, or on any exception (which is written to the
        /// business core log as an error), the result is null.
        /// </summary>
        private IInShopCryptoProvider createCryptoProvider(string physicalAppPath)
        {
            try
            {
                string typeName = ConfigManager.ReadValue("Shop.CryptoProvider", "Type");
                if (string.IsNullOrEmpty(typeName))
                    typeName = "IInShopCryptoProvider";
                string assemblyName = ConfigManager.ReadValue("Shop.CryptoProvider", "Assembly");

                // Only the first two comma-separated parts are used; any parts after them are
                // ignored.
                if (typeName.Contains(","))
                {
                    string[] parts = typeName.Split(',');
                    if (parts.Length > 1)
                    {
                        typeName = parts[0].Trim();
                        if (string.IsNullOrEmpty(assemblyName))
                            assemblyName = parts[1].Trim();
                    }
                }

                if (!string.IsNullOrEmpty(assemblyName))
                {
                    System.Runtime.Remoting.ObjectHandle handle = Activator.CreateInstance(assemblyName, typeName);
                    if (handle != null)
                    {
                        // An object that does not implement the interface yields null, and
                        // Initialize is called only on a provider that does.
                        IInShopCryptoProvider provider = handle.Unwrap() as IInShopCryptoProvider;
                        if (provider != null)
                            provider.Initialize(BusinessCore, this);
                        return provider;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                BusinessCore.WriteMessage("Exception initializing CryptoProvider: " + ex.Message, 1, LogRequestType.Error);
                return null;
            }
        }

        /// <summary>
        /// Uses the same type and assembly resolution as createCryptoProvider, reading from
        /// "Shop.LoginProtector", but has no exception handling. It falls back to
        /// BaseLoginProtector when no assembly is configured or no instance handle comes back. The
        /// protector is initialised with this manager and the application path.
        /// </summary>
        private IInShopLoginProtector createLoginProtector(string physicalAppPath)
        {
            bool enabled = false;
            bool enabledConfigured = false;
            string enabledSetting = ConfigManager.ReadValue("Shop.LoginProtector", "Enabled");
            // Enabled accepts "1" or "true" and "0" or "false", with the words matched
            // case-insensitively. A present but unrecognised value still counts as configured and
            // switches the protector off, while an absent value leaves the protector's own
            // default.
            if (!string.IsNullOrEmpty(enabledSetting))
            {
                if (enabledSetting == "0" || enabledSetting.ToLower() == "false")
                    enabled = false;
                if (enabledSetting == "1" || enabledSetting.ToLower() == "true")
                    enabled = true;
                enabledConfigured = true;
            }

            string typeName = ConfigManager.ReadValue("Shop.LoginProtector", "Type");
            if (string.IsNullOrEmpty(typeName))
                typeName = "IInShopCryptoProvider";
            string assemblyName = ConfigManager.ReadValue("Shop.LoginProtector", "Assembly");

            if (typeName.Contains(","))
            {
                string[] parts = typeName.Split(',');
                if (parts.Length > 1)
                {
                    typeName = parts[0].Trim();
                    if (string.IsNullOrEmpty(assemblyName))
                        assemblyName = parts[1].Trim();
                }
            }

            if (!string.IsNullOrEmpty(assemblyName))
            {
                System.Runtime.Remoting.ObjectHandle handle = Activator.CreateInstance(assemblyName, typeName);
                if (handle != null)
                {
                    IInShopLoginProtector protector = handle.Unwrap() as IInShopLoginProtector;
                    if (protector != null)
                        protector.Initialize(this, physicalAppPath);
                    if (enabledConfigured)
                        protector.IsEnabled = enabled;
                    return protector;
                }
            }

            IInShopLoginProtector defaultProtector = Activator.CreateInstance(typeof(BaseLoginProtector)) as IInShopLoginProtector;
            if (defaultProtector != null)
                defaultProtector.Initialize(this, physicalAppPath);
            if (enabledConfigured)
                defaultProtector.IsEnabled = enabled;
            return defaultProtector;
        }

        /// <summary>
        /// Drops the held references first. Then, in the finally block, it finishes the database
        /// engine's page work and disposes the engine, and disposal runs even if PageFinished
        /// throws. Setting dbEngine to null makes a second Dispose call skip the database part.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Page = null;
                moduleManager = null;
                businessCore = null;
                layoutModule = null;
                cacheManager = null;
                infrastructure = null;
                logObject = null;
                pageCache = null;
            }
            finally
            {
                if (dbEngine != null)
                {
                    try
                    {
                        dbEngine.PageFinished();
                    }
                    finally
                    {
                        dbEngine.Dispose();
                        dbEngine = null;
                    }
                }
            }
        }

        /// <summary>
        /// A module counts as activated when SMA_InshopModule has a row matching its name. The
        /// lowercased name is looked up in the cache first. On a miss the database is queried, and
        /// if nothing matches and the name lacks the "module" suffix, the query is retried with the
        /// suffix appended. For example, "Search" becomes "search", finds no row, and is retried as
        /// "searchmodule". The bool result is cached under the name last queried.
        /// </summary>
        public bool ModuleIsActivated(string moduleName)
        {
            moduleName = moduleName.ToLower();
            if (cacheManager != null)
            {
                object cached = cacheManager.Get("IsModuleActivated", moduleName, 0, 0, 0, 0, 0);
                // Only a cached bool counts as a hit; any other cached value falls through to the
                // database.
                if (cached is bool)
                    return (bool)cached;
            }

            // LIKE is used, so "%" or "_" in the name act as wildcards; the name is passed as a
            // parameter rather than placed in the SQL text.
            string query = "select intModuleID from SMA_InshopModule WHERE strModuleName like @moduleName";
            object moduleId = BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, query,
                new SqlParameter[] { new SqlParameter("@moduleName", moduleName) });

            if (moduleId == null && !moduleName.EndsWith("module"))
            {
                moduleName += "module";
                moduleId = BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, query,
                    new SqlParameter[] { new SqlParameter("@moduleName", moduleName) });
            }

            bool activated = moduleId != null;
            if (cacheManager != null)
                cacheManager.Add("IsModuleActivated", moduleName, activated, 0, 0, 0, 0, 0, 5, 6);
            return activated;
        }

        public bool ResponseExpirySet
        {
            get { return _ResponseExpirySet; }
            set { _ResponseExpirySet = value; }
        }

        /// <summary>
        /// Returns a fresh Hashtable copy on each read, so callers may change it without touching
        /// the stored dictionary; an unset dictionary gives an empty table.
        /// </summary>
        public Hashtable BasicSearchQueryForListing
        {
            get
            {
                Hashtable result = new Hashtable();
                if (basicSearchQueryForListing != null)
                {
                    foreach (string key in basicSearchQueryForListing.Keys)
                        result[key] = basicSearchQueryForListing[key];
                }
                return result;
            }
        }

        public Hashtable OrderingQueryString
        {
            get { return _OrderingQueryString; }
            set { _OrderingQueryString = value; }
        }

        /// <summary>
        /// True when the search filters have constraints and at least one of them, anywhere in the
        /// constraint tree, has a lowercased name listed in ProductTextConstraints.
        /// </summary>
        public bool IsTextSearch
        {
            get
            {
                return SearchFilters != null && SearchFilters.HasConstraints && hasTextConstraints(SearchFilters.Constraints);
            }
        }

        /// <summary>
        /// Walks the top-level nodes and stops at the first subtree that matches.
        /// </summary>
        private bool hasTextConstraints(InshopTreeContainer constraints)
        {
            foreach (InshopTreeNode node in constraints.Nodes)
            {
                if (hasTextConstraints(node))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Works depth-first: it checks this node's own condition, then each child subtree. A node
        /// whose data is not a SelectCondition is only searched below.
        /// </summary>
        private bool hasTextConstraints(InshopTreeNode node)
        {
            if (node.Data is SelectCondition)
            {
                SelectCondition condition = node.Data as SelectCondition;
                if (Array.IndexOf<string>(ProductTextConstraints, condition.Constraint.ToLower()) != -1)
                    return true;
            }

            foreach (InshopTreeNode child in node.Nodes)
            {
                if (hasTextConstraints(child))
                    return true;
            }
            return false;
        }
    }
}
