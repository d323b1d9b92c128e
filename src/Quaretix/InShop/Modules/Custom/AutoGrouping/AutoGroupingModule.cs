/*
 * Runs automatic product grouping as a shop module and starts it in two ways: by named actions,
 * and at the end of a server import. ProcessAction sends five action names to private handlers.
 * OnFinishServerImport reads the time of the last successful grouping from SVR_Garbage and scans
 * EXCH_Exchange for catalogue or store uploads made since then. From those uploads it picks a full
 * regroup, a changes-only regroup or a stock-state refresh. Options come from an XML file under
 * the application root, or else from a global settings section. Each regroup stores its outcome
 * under LASTAUTOGROUPING-* keys, which doCheckGrouping reads back, so Initialize must run first to
 * set _infrastructure and _appPath.
 */
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using Quaretix.InShop.Misc.General;
using System.Resources;
using System.Reflection;
using System;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Cache;
using System.Web;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Modules.Events;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    public partial class AutoGroupingModule
        : IInShopModule, IExchangeEventProcessor2, IInShopModuleActionProcessor
    {
        /// <summary>
        /// Logging priority passed to every FileLog this class creates.
        /// </summary>
        const LoggingPriority DEFAULT_LOGGING_PRIORITY = LoggingPriority.NORMAL;

        private InShopModuleInfrastructure _infrastructure;
        private string _moduleName = "AutoGroupingModule";
        private string _appPath;
        /// <summary>
        /// Only OnFinishServerImport and doGrouping create this logger. The logging helpers below
        /// swallow any exception thrown while writing, so a message sent before either of them has
        /// run is dropped instead of thrown.
        /// </summary>
        private FileLog _Logger;
        /// <summary>
        /// When true, DebugMessage writes at normal priority; when false, it writes at VERBOSE.
        /// checkStatus switches it on for the rest of this instance's life.
        /// </summary>
        private bool _debugEnabled = true;
        /// <summary>
        /// Set only from the withprofile parameter in doGrouping.
        /// </summary>
        private bool _profileEnabled = false;

        public string GetModuleName()
        {
            return _moduleName;
        }

        public string GetModuleDescription()
        {
            return "Po aktualizaci katalogu provede automaticke seskupeni vyrobku do CoupledProduct.";
        }

        public string GetAuthor()
        {
            return "Example Author";
        }

        public string GetCompany()
        {
            return "Quaretix software, a.s.";
        }

        public string GetCopyright()
        {
            return "Quaretix software 2013";
        }

        public int GetMajorVersion()
        {
            return 1;
        }

        public int GetMinorVersion()
        {
            return 0;
        }

        public string GetActivationKey()
        {
            return "ABCD";
        }

        public bool RegisterActionProcessor()
        {
            return true;
        }

        /// <summary>
        /// Finds the physical application root, first from the current HTTP request and otherwise
        /// through Server.MapPath("~") on the shop manager's page. Returns false when neither is
        /// available, which leaves _appPath unset; the config path and the log path are both built
        /// from it.
        /// </summary>
        public bool Initialize(InShopModuleInfrastructure infrastructure)
        {
            _infrastructure = infrastructure;
            if (HttpContext.Current != null)
                _appPath = HttpContext.Current.Request.PhysicalApplicationPath;
            else if (_infrastructure.BaseShopManager.Page != null
                && _infrastructure.BaseShopManager.Page.Server != null)
                _appPath = _infrastructure.BaseShopManager.Page.Server.MapPath("~");
            else return false;
            return true;
        }

        /// <summary>
        /// úvodní procesor
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters)
        {
            // Lowercasing makes action names case-insensitive, so "DoGrouping" and "dogrouping"
            // both reach doGrouping.
            switch (actionName.ToLower())
            {
                case "checkgrouping":
                    return doCheckGrouping(parameters);

                case "dogrouping":
                    return doGrouping(parameters);

                case "checkproductgrouping":
                    return checkProduct(parameters);

                case "cleargrouping":
                    return doClearGrouping(parameters);

                case "checkgroupingstatus":
                    return checkStatus(parameters);

                // An unknown action name produces a failed result with a message rather than an
                // exception.
                default:
                    return new InShopModuleActionProcessorResult()
                    {
                        Result = false,
                        SystemMessage = "unsupported action"
                    };
            }
        }

        /// <summary>
        /// Diagnostic only: logs the last grouping date and the merged exchange attributes that an
        /// import-triggered run would act on. It changes no data and always returns success.
        /// </summary>
        private InShopModuleActionProcessorResult checkStatus(InShopModuleParametersTable parameters)
        {
            // This assignment is never reset, so every later DebugMessage on this instance also
            // logs at normal priority.
            _debugEnabled = true;

            DateTime lastGroupingDate = getLastGroupingDate();
            DebugMessage("..LastGroupingDate: {0:s}", lastGroupingDate);

            ExchangeAttributes maxExchangeAttrs = getMaxExchangeAttrs(lastGroupingDate);
            if (maxExchangeAttrs != null)
            {
                DebugMessage("..maxExchangeAttrs.Mode: " + maxExchangeAttrs.ExchangeMode.ToString()
                    + ", type: " + maxExchangeAttrs.ExchangeType.ToString());
            }

            return new InShopModuleActionProcessorResult(true, null);
        }

        /// <summary>
        /// zkontroluje seskupení: nastavení a výsledek posledního běhu (LASTAUTOGROUPING-* v SVR_Garbage)
        /// </summary>
        private InShopModuleActionProcessorResult doCheckGrouping(InShopModuleParametersTable parameters)
        {
            InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult();
            // ResultData starts with Enabled and ActiveRules. Every stored LASTAUTOGROUPING-*
            // value is then added under its suffix, so LASTAUTOGROUPING-Mode appears as Mode.
            AllGroupingOptions options = initOptions();
            result.ResultData.Add("Enabled", options.Enabled);
            result.ResultData.Add("ActiveRules", options.GetActiveRulesCount());

            const string prefix = "LASTAUTOGROUPING-";
            string commandText = "Select strKey, strValue from SVR_Garbage where strKey like @Prefix";
            using (var reader = _infrastructure.DBEngine.ExecuteReader(System.Data.CommandType.Text, commandText,
                new SqlParameter("Prefix", prefix + "%")))
            {
                while (reader.Read())
                    result.ResultData[reader.GetString(0).Substring(prefix.Length)] = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
            }

            // Success requires options that are both enabled and not missing. When both conditions
            // fail, the message reports the missing options, because Missing is tested first.
            result.Result = options.Enabled && !options.Missing;
            if (!result.Result)
                result.SystemMessage = options.Missing ? "Autogrouping Options missing" : "Grouping disabled";
            return result;
        }

        /// <summary>
        /// Hands the current options to AutoGrouping.RemoveAllGroupings and reports success
        /// whenever that call returns without throwing.
        /// </summary>
        private InShopModuleActionProcessorResult doClearGrouping(InShopModuleParametersTable parameters)
        {
            InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult();

            AutoGrouping grouping = new AutoGrouping(_infrastructure.BusinessCore, _appPath, _Logger);
            AllGroupingOptions options = initOptions();
            grouping.RemoveAllGroupings(options);
            result.Result = true;

            return result;
        }

        public List<InShopModuleActionInfo> GetSupportedActions()
        {
            List<InShopModuleActionInfo> result = new List<InShopModuleActionInfo>();

            // The descriptions are published under the same five names that ProcessAction routes.
            InShopModuleActionInfo info = new InShopModuleActionInfo("dogrouping", "vytvoří nebo zaktualizuje automatické seskupení výrobků podle nastavení");
            result.Add(info);

            info = new InShopModuleActionInfo("checkgrouping", "zkontroluje automatické seskupení výrobků");
            result.Add(info);

            info = new InShopModuleActionInfo("checkproductgrouping", "zkontroluje automatické seskupení výrobků");
            result.Add(info);

            info = new InShopModuleActionInfo("cleargrouping", "odstraní automatické seskupení výrobků");
            result.Add(info);

            info = new InShopModuleActionInfo("checkgroupingstatus", "zkontroluje stav");
            result.Add(info);

            return result;
        }

        public List<InshopModulePageIdentifierInfo> GetSupportedPageIdentifiers()
        {
            return new List<InshopModulePageIdentifierInfo>();
        }

        /// <summary>
        /// Called after a server import. It finds the last grouping date, merges the uploads made
        /// since then, loads the options, and then refreshes stock states or regroups. Result is
        /// false when there was no catalogue or store upload. Any exception is logged and rethrown
        /// to the import.
        /// </summary>
        public InShopModuleEventProcessorResult OnFinishServerImport(object Sender, ExchangeEventArgs EventArgs)
        {
            // Creates a fresh log at Logs/AutoGrouping.log under the application root for this
            // run.
            _Logger = new FileLog(Path.Combine(_appPath, "Logs", "AutoGrouping.log"), 5000, DEFAULT_LOGGING_PRIORITY, 5 * 1000 * 1000);
            try
            {
                DebugMessage("Starting OnFinishServerImport");
                InShopModuleEventProcessorResult result = getEventProcessorResult(true);

                DateTime lastGroupingDate = getLastGroupingDate();
                DebugMessage("..LastGroupingDate: {0:s}", lastGroupingDate);

                ExchangeAttributes maxExchangeAttrs = getMaxExchangeAttrs(lastGroupingDate);
                if (maxExchangeAttrs != null)
                {
                    DebugMessage("..maxExchangeAttrs.Mode: " + maxExchangeAttrs.ExchangeMode.ToString()
                        + ", type: " + maxExchangeAttrs.ExchangeType.ToString());

                    // Only an upload whose type contains CATALOGUE or STORE leads to any work;
                    // anything else sets Result to false.
                    if (maxExchangeAttrs.isCatalogUpload() || maxExchangeAttrs.isStoreUpload())
                    {
                        DebugMessage("..calling initOptions");
                        AllGroupingOptions options = initOptions();
                        if (options.ManualMode)
                        {
                            DebugMessage("..manual mode, exiting");
                            // In manual mode the run stops here and returns the initial successful
                            // result unchanged.
                            return result;
                        }

                        DateTime fromDate = lastGroupingDate;
                        // Works incrementally only when the merged mode is changes and an earlier
                        // grouping date exists. With no earlier date, getMaxExchangeAttrs already
                        // returns a full catalogue upload.
                        bool changes = maxExchangeAttrs.ExchangeMode == ExchangeModeEnum.changes && fromDate > DateTime.MinValue;
                        // Settings edited after the last grouping force a full regroup even after
                        // a changes-mode import. For example, last grouping at 10:00 and options
                        // changed at 11:00 give changes = false.
                        if (options.LastChanged > fromDate)
                        {
                            DebugMessage("..Setting change detected, full update required. Section.ChangedOn=" + options.LastChanged.ToString());
                            changes = false;
                        }
                        AutoGroupingResult processResult = null;
                        // A store-only upload refreshes only the stock states. Any catalogue
                        // upload, including one combined with a store upload, goes to
                        // processGrouping.
                        if (maxExchangeAttrs.isStoreUpload() && !maxExchangeAttrs.isCatalogUpload())
                        {
                            DebugMessage("calling refreshGroupingStates");
                            processResult = refreshGroupingStates(options);
                        }
                        else
                        {
                            DebugMessage("..calling processGrouping, changes=" + changes + ", fromDate=" + fromDate.ToString("s"));
                            processResult = processGrouping(options, changes, fromDate);
                        }
                        result.Result = processResult.Result;

                    }
                    else
                    {
                        result.Result = false;
                        DebugMessage(" was not catalog upload, yet");
                    }
                }
                else
                {
                    result.Result = false;
                    DebugMessage(".. maxExchangeAttrs is null");
                }
                return result;
            }
            catch (Exception Ex)
            {
                LogException("OnFinishServerImport", Ex);
                throw;
            }
        }


        /// <summary>
        /// Merges uploads newer than fromDate into one summary. Without an earlier grouping it
        /// returns a full catalogue upload. Otherwise it starts from STORE in changes mode and
        /// reads up to 500 of the newest matching rows. It adopts a catalogue type the first time
        /// one appears, and lets any all-mode row raise the mode. For example, rows read newest
        /// first as STORE/changes, CATALOGUE/changes, STORE/all give CATALOGUE/changes after the
        /// second row, and CATALOGUE/all is returned at the third.
        /// </summary>
        private ExchangeAttributes getMaxExchangeAttrs(DateTime fromDate)
        {
            if (fromDate == DateTime.MinValue) return new ExchangeAttributes(true);

            // Direction keeps its default value, upload, so this seed counts as a store upload
            // even when no row matches.
            ExchangeAttributes result = new ExchangeAttributes(false);
            result.ExchangeType = "STORE";
            result.ExchangeMode = ExchangeModeEnum.changes;

            // intExchangeDirect = 0 is the value that asExchangeDirection maps to upload.
            string commandText = @"Select top 500 strExchangeID, strExchangeType, intExchangeDirect, intExchangeMode, intExchangeStatus, "
                + "datDateTime, intNestID, intAccountID, intAttempt, datExportedTo "
                + "from EXCH_Exchange "
                + "where intExchangeDirect = 0 and datDateTime > @DateFrom "
                + "and (strExchangeType like '%CATALOGUE%' or strExchangeType like '%STORE%') "
                + "order by intIDRow desc";
            DebugMessage("getMaxExchangeAttrs: " + commandText);

            using (var reader = _infrastructure.DBEngine.ExecuteReader(System.Data.CommandType.Text, commandText,
                new SqlParameter("DateFrom", fromDate)))
            {
                while (reader.Read())
                {
                    ExchangeAttributes current = new ExchangeAttributes(false);
                    current.load(reader);
                    // A full catalogue upload covers every case, so scanning stops there.
                    if (current.isCatalogUpload() && current.ExchangeMode == ExchangeModeEnum.all)
                        return current;

                    //if !catalog upload yet, and catalog upload in this row, set result mode
                    if (current.isCatalogUpload() && !result.isCatalogUpload())
                    {
                        result.ExchangeType = current.ExchangeType;
                    }
                    //if result mode is changes, and change is not changes, set result mode
                    if (current.ExchangeMode == ExchangeModeEnum.all)
                        result.ExchangeMode = ExchangeModeEnum.all;

                    //if catalog was uploaded and mode is all, retirn result
                    if (result.isCatalogUpload() && result.ExchangeMode == ExchangeModeEnum.all)
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the AUTOGROUPINGDATE key is absent or its value does not
        /// parse. Callers treat MinValue as "never grouped", which leads to a full regroup.
        /// </summary>
        private DateTime getLastGroupingDate()
        {
            string commandText = "Select strValue from SVR_Garbage where strKey = 'AUTOGROUPINGDATE'";
            using (var reader = _infrastructure.DBEngine.ExecuteReader(System.Data.CommandType.Text, commandText))
            {
                if (reader.Read())
                {
                    string value = reader.GetString(0);
                    DateTime result;
                    if (DateTime.TryParse(value, out result))
                    {
                        return result;
                    }
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Loads a single exchange row by its ID, or returns null when no row has that ID.
        /// </summary>
        private ExchangeAttributes getExchangeAttrs(string exchangeID)
        {
            string commandText = @"Select strExchangeID, strExchangeType, intExchangeDirect, intExchangeMode, intExchangeStatus, "
                + "datDateTime, intNestID, intAccountID, intAttempt, datExportedTo from EXCH_Exchange where strExchangeID=@ExchangeID";
            using (var reader = _infrastructure.DBEngine.ExecuteReader(System.Data.CommandType.Text, commandText,
                new SqlParameter("ExchangeID", exchangeID)))
            {
                if (reader.Read())
                {
                    ExchangeAttributes result = new ExchangeAttributes(false);
                    result.load(reader);
                    return result;
                }
            }
            return null;
        }



        public InShopModuleEventProcessorResult AfterClearCache(object Sender, ExchangeEventArgs EventArgs)
        {
            return getEventProcessorResult(true);
        }

        public InShopModuleEventProcessorResult BeforeClearCache(object Sender, ExchangeEventArgs EventArgs)
        {
            return getEventProcessorResult(true);
        }

        /// <summary>
        /// The pass-through event handlers below all return this result: success, with regular
        /// continuation.
        /// </summary>
        private InShopModuleEventProcessorResult getEventProcessorResult(bool resValue)
        {
            InShopModuleEventProcessorResult result = new InShopModuleEventProcessorResult(_moduleName);
            result.Result = resValue;
            result.Continue = InShopModuleEventProcessorResult.EnumContinue.CONTINUE_REGULAR;
            return result;
        }

        public InShopModuleEventProcessorResult AfterGenerateFriendlyUrl(object Sender, ExchangeEventArgs EventArgs)
        {
            return getEventProcessorResult(true);
        }

        public InShopModuleEventProcessorResult AfterGeneratePriceOrdering(object Sender, ExchangeEventArgs EventArgs)
        {
            return getEventProcessorResult(true);
        }

        public InShopModuleEventProcessorResult AfterGenerateInLevels(object Sender, ExchangeEventArgs EventArgs)
        {
            return getEventProcessorResult(true);
        }

        public string GetDescription()
        {
            return "reaguje na událost datové výměny";
        }

        public bool IsEnabled()
        {
            return true;
        }

        public bool RegisterEventProcessor()
        {
            return true;
        }


        /// <summary>
        /// The XML file takes precedence, and Missing records whether it failed to load. Without
        /// the file, the Autogrouping settings section is used. If that section is absent too, the
        /// options are disabled and Missing keeps its default value.
        /// </summary>
        private AllGroupingOptions initOptions()
        {
            try
            {
                AllGroupingOptions options = new AllGroupingOptions();

                string configPath = Path.Combine(_appPath, @"Bin\Config\AutoGrouping_cfg.xml");
                if (File.Exists(configPath))
                {
                    bool loaded = options.LoadFromXml(configPath);
                    options.Missing = !loaded;
                }
                else
                {
                    GlobalSettSection settSection = _infrastructure.BusinessCore.GetGlobalSettSection("Autogrouping");
                    if (settSection != null) options.Load(settSection);
                    else options.Enabled = false;
                }
                return options;
            }
            catch (Exception Ex)
            {
                LogException("initOptions", Ex);
                throw;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance in the process. doGrouping refuses to start
        /// while it is set and clears it in its finally block.
        /// </summary>
        private static bool _running = false;

        /// <summary>
        /// spustí grouping
        /// </summary>
        private InShopModuleActionProcessorResult doGrouping(InShopModuleParametersTable parameters)
        {
            // Each manual run gets a new logger, just as import-triggered runs do.
            _Logger = new FileLog(Path.Combine(_appPath, "Logs", "AutoGrouping.log"), 5000, DEFAULT_LOGGING_PRIORITY, 5 * 1000 * 1000);
            InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult();
            DebugMessage("action DoGrouping invoked");

            AllGroupingOptions options = initOptions();
            if (options.Enabled)
            {
                if (_running)
                {
                    LogMessage("Grouping already running");
                    result.Result = false;
                    result.SystemMessage = "Seskupování právě běží";
                    return result;
                }
                else _running = true;
                try
                {
                    // The defaults are from = MinValue, changes = false and withprofile = false,
                    // so a call without parameters does a full regroup.
                    DateTime fromDate = (DateTime)parameters.GetValue("from", typeof(DateTime), DateTime.MinValue);
                    bool changes = (bool)parameters.GetValue("changes", typeof(bool), false);
                    _profileEnabled = (bool)parameters.GetValue("withprofile", typeof(bool), false);
                    AutoGroupingResult processResult = processGrouping(options, changes, fromDate);
                    result.Result = processResult.Result;
                    // Puts the whole result into the page cache under AutoGroupingResult, so it
                    // can be read after the action returns.
                    _infrastructure.BaseShopManager.PageCache.Add("AutoGroupingResult", processResult);
                    if (processResult.Result)
                    {
                        result.SystemMessage = "Seskupení dokončeno úspěšně. Počet skupin: " + processResult.TotalCounts.GroupingsCount
                            + ", počet položek: " + processResult.TotalCounts.CoupledProductCount;
                    }
                    else
                    {
                        result.SystemMessage = "Seskupení selhalo. " + processResult.Reason;
                    }
                }
                finally
                {
                    // Runs even when processGrouping throws, so the flag does not block later
                    // runs.
                    _running = false;
                }
            }
            else
            {
                // The disabled path only logs its reason; the caller receives Result false with no
                // SystemMessage.
                if (options.Missing)
                    DebugMessage("Autogrouping Options missing");
                else
                    DebugMessage("Grouping disabled");
                result.Result = false;
            }
            return result;
        }

        /// <summary>
        /// Looks up the product by the code parameter and copies CheckProduct's values into
        /// ResultData. When the code is empty or no product has it, the result is a failure with an
        /// Error text.
        /// </summary>
        private InShopModuleActionProcessorResult checkProduct(InShopModuleParametersTable parameters)
        {
            InShopModuleActionProcessorResult result = new InShopModuleActionProcessorResult();
            string code = (string)parameters.GetValue("code", typeof(string), string.Empty);
            Product product = null;
            if (!string.IsNullOrEmpty(code))
                product = _infrastructure.BusinessCore.GetProduct(code);
            if (product != null)
            {
                AllGroupingOptions options = initOptions();
                AutoGrouping grouping = new AutoGrouping(_infrastructure.BusinessCore, _appPath, _Logger);
                CheckProductResult checkResult = grouping.CheckProduct(options, product);
                result.Result = checkResult.Succeeded;
                result.Error = checkResult.Error;
                Hashtable productValues = checkResult.ToHashtable();
                foreach (object key in productValues.Keys) result.ResultData.Add(key, productValues[key]);
                return result;
            }
            result.Result = false;
            if (string.IsNullOrEmpty(code)) result.Error = "CatalogueNumber missing";
            else result.Error = string.Format("Product '{0}' not found", code);
            return result;
        }


        private Dictionary<string, string> getUserTexts()
        {
            return null;
        }

        /// <summary>
        /// Keeps a reference to the shared cache manager, then gives BusinessCore an empty,
        /// disabled cache for the run. The outcome is always saved, but the grouping date is saved
        /// only on success, so a failed run is retried later from the same point. When any grouping
        /// was affected, the shared cache is cleared and product segmentation is rebuilt.
        /// </summary>
        private AutoGroupingResult processGrouping(AllGroupingOptions options, bool changes, DateTime fromDate)
        {
            CacheManager cacheManager = _infrastructure.CacheManager;
            _infrastructure.BusinessCore.Cache = new CacheManager("CacheEmpty", "CacheEmpty");
            _infrastructure.BusinessCore.Cache.Enabled = false;
            setNestForAutogrouping();

            // Taken before the run starts and saved as the next fromDate. Exchanges recorded while
            // the run is in progress therefore fall inside the next changes-mode window.
            DateTime runTime = DateTime.Now;
            AutoGrouping grouping = new AutoGrouping(_infrastructure.BusinessCore, _appPath, _Logger);
            AutoGroupingResult processResult = grouping.DoGroupings(options, changes, fromDate);

            saveGroupingResult(runTime, processResult, fromDate, changes);
            if (processResult.Result)
            {
                saveGroupingDate(runTime);
            }

            if (processResult.AffectedCounts.GroupingsCount > 0)
            {
                cacheManager.ClearCache();
                _infrastructure.BusinessCore.RebuildProductSegmentation();
            }
            return processResult;

        }

        /// <summary>
        /// Fetches the AUTOGROUPING nest, creating it if it does not exist, and makes it the
        /// session's user nest, so later business calls in this session run under it.
        /// </summary>
        private void setNestForAutogrouping()
        {
            Nest nest = _infrastructure.BusinessCore.GetNest("AUTOGROUPING");
            if (nest == null) nest = _infrastructure.BusinessCore.CreateNest("AUTOGROUPING");
            _infrastructure.BusinessCore.UserSession.UserNest = nest;
        }


        /// <summary>
        /// Aktualizuje skladové stavy u hlavních produktů
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        private AutoGroupingResult refreshGroupingStates(AllGroupingOptions options)
        {
            DateTime runTime = DateTime.Now;
            setNestForAutogrouping();

            AutoGrouping grouping = new AutoGrouping(_infrastructure.BusinessCore, _appPath, _Logger);
            return grouping.RefreshStoreStates(options);
        }

        /// <summary>
        /// Stores the date in the sortable "s" format (yyyy-MM-ddTHH:mm:ss), which
        /// getLastGroupingDate reads back with DateTime.TryParse.
        /// </summary>
        private void saveGroupingDate(DateTime groupingDate)
        {
            string commandText = "SVR_Insert_Garbage";
            SqlParameter par1 = new SqlParameter("strKey", "AUTOGROUPINGDATE");
            SqlParameter par2 = new SqlParameter("strValue", groupingDate.ToString("s"));
            _infrastructure.DBEngine.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, commandText, par1, par2);
        }

        /// <summary>
        /// Writes eleven keys, one stored-procedure call each. Mode is ALL or CHANGES. Duration is
        /// measured at save time, so it includes the grouping itself.
        /// </summary>
        private void saveGroupingResult(DateTime runTime, AutoGroupingResult result, DateTime fromDate, bool changes)
        {
            saveResultItem("DateExecuted", runTime);
            string mode = "ALL";
            if (changes) mode = "CHANGES";
            saveResultItem("Mode", mode);
            saveResultItem("FromDate", fromDate);
            saveResultItem("Result", result.Result);
            saveResultItem("Reason", result.Reason);
            saveResultItem("LastAction", result.LastAction);
            saveResultItem("AffectedGroupings", result.AffectedCounts.GroupingsCount);
            saveResultItem("AffectedItems", result.AffectedCounts.CoupledProductCount);
            saveResultItem("TotalGroupings", result.TotalCounts.GroupingsCount);
            saveResultItem("TotalItems", result.TotalCounts.CoupledProductCount);
            TimeSpan timeSpan = DateTime.Now - runTime;
            saveResultItem("Duration", timeSpan);
        }


        /// <summary>
        /// Formats values for storage. DateTime uses "s", TimeSpan uses "g" (65 seconds becomes
        /// "0:01:05"), other values use ToString (true becomes "True"), and null becomes an empty
        /// string.
        /// </summary>
        private void saveResultItem(string name, object value)
        {
            string svalue = string.Empty;
            if (value != null)
            {
                if (value is DateTime) svalue = ((DateTime)value).ToString("s");
                else if (value is TimeSpan) svalue = ((TimeSpan)value).ToString("g");
                else svalue = value.ToString();
            }

            string commandText = "SVR_Insert_Garbage";
            SqlParameter par1 = new SqlParameter("strKey", "LASTAUTOGROUPING-" + name);
            SqlParameter par2 = new SqlParameter("strValue", svalue);
            _infrastructure.DBEngine.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, commandText, par1, par2);
        }


        private void doClearCache()
        {
            _infrastructure.CacheManager.ClearCache();
        }

        /// <summary>
        /// Flushes so the error reaches the file at once. Any failure while logging is swallowed,
        /// so it cannot replace the exception that callers rethrow.
        /// </summary>
        private void LogException(string FunctionName, Exception E)
        {
            try
            {
                _Logger.Write("ERROR! Při " + FunctionName + " nastala vyjimka: " + StaticFunctions.ExceptionsToString(E, false, true, false));
                _Logger.Flush();
            }
            catch
            {
            }
        }

        private void LogMessage(string message, params object[] values)
        {
            string logMessage = string.Format(message, values);
            LogMessage(logMessage);
        }

        private void LogMessage(string message)
        {
            try
            {
                _Logger.Write(message);
            }
            catch { }
        }

        private void DebugMessage(string message, params object[] values)
        {
            string logMessage = string.Format(message, values);
            DebugMessage(logMessage);
        }

        /// <summary>
        /// The flag chooses the priority: normal through LogMessage when set, VERBOSE otherwise.
        /// Either way, write failures are ignored.
        /// </summary>
        private void DebugMessage(string message)
        {
            if (_debugEnabled)
                LogMessage(message);
            else
            {
                try
                {
                    _Logger.Write(message, LoggingPriority.VERBOSE);
                }
                catch { }
            }
        }

        /// <summary>
        /// Writes a command text framed by its phase label.
        /// </summary>
        private void logQuery(string command, string phase)
        {
            LogMessage(">> COMMAND (" + phase + ") <<: \n\t" + command + "\n");
        }

        /// <summary>
        /// One EXCH_Exchange row in typed form. With full = true it starts as a catalogue upload in
        /// all mode, which stands for "never grouped". With full = false every field keeps its
        /// default until load or direct assignment.
        /// </summary>
        internal class ExchangeAttributes
        {
            public string ExchangeID;
            public string ExchangeType;
            public ExchangeDirectionEnum Direction;
            public ExchangeModeEnum ExchangeMode;
            public int ExchangeStatus;
            public DateTime DateStarted;

            public ExchangeAttributes(bool full)
            {
                if (full)
                {
                    ExchangeType = "_SETTINGS_CATALOGUE";
                    Direction = ExchangeDirectionEnum.upload;
                    ExchangeMode = ExchangeModeEnum.all;
                }
            }

            public bool isCatalogUpload()
            {
                // Substring match: "_SETTINGS_CATALOGUE" counts as a catalogue upload, and a type
                // containing both words counts as both kinds of upload.
                return Direction == ExchangeDirectionEnum.upload && ExchangeType.Contains("CATALOGUE");
            }

            public bool isStoreUpload()
            {
                return Direction == ExchangeDirectionEnum.upload && ExchangeType.Contains("STORE");
            }

            static internal ExchangeDirectionEnum asExchangeDirection(int value)
            {
                // Only 0 means upload; every other value means download.
                if (value == 0) return ExchangeDirectionEnum.upload;
                else return ExchangeDirectionEnum.download;
            }

            static internal ExchangeModeEnum asExchangeMode(int value)
            {
                // Only 0 means all; every other value means changes.
                if (value == 0)
                {
                    return ExchangeModeEnum.all;
                }
                else
                    return ExchangeModeEnum.changes;
            }

            internal void load(SqlDataReader reader)
            {
                // Columns are read by position, matching the SELECT order of both queries; columns
                // 6 to 9 are not read. A NULL status becomes -1.
                ExchangeID = reader.GetString(0);
                ExchangeType = reader.GetString(1);
                Direction = asExchangeDirection(reader.GetInt32(2));
                ExchangeMode = asExchangeMode(reader.GetInt32(3));
                if (!reader.IsDBNull(4))
                    ExchangeStatus = reader.GetInt32(4);
                else
                    ExchangeStatus = -1;
                DateStarted = reader.GetDateTime(5);
            }
        }


        /// <summary>
        /// Member order matters: default values are upload and all, which the seed in
        /// getMaxExchangeAttrs relies on.
        /// </summary>
        public enum ExchangeDirectionEnum { upload, download };
        public enum ExchangeModeEnum { all, changes }
    }
}
