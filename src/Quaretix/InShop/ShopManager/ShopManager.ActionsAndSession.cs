namespace Quaretix.InShop.ShopManager
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Remoting;
using System.Web;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Modules;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Exceptions.Framework;
    /// <summary>
/// Summary description for ShopManager.
/// </summary>
        public partial class ShopManager : IDisposable,
                IBaseShopManager
	{
        /// <summary>
        /// Executes pre-action processor
        /// </summary>
        public InShopModuleActionProcessorResult ProcessPreAction()
        {
            // Stays null unless one of the change actions below runs, and each action overwrites
            // it. When level, language and currency all change, the currency action's result is
            // the one returned.
            InShopModuleActionProcessorResult actionProcessor = null;

            TimeLogStart("ProcessPreAction");
            // These defaults come from the current state, so keys missing from the start
            // conditions leave level and language unchanged and trigger no language change.
            int levelID = Infrastructure.BaseShopManager.ActualLevelID;
            string levelTextID = String.Empty ;
            int languageID = Infrastructure.BaseShopManager.ActualLanguageID;

            // Processing happens only when the page cache holds an InShopModuleParametersTable
            // under this key; null or any other type skips everything and returns null.
            object o = infrastructure.BaseShopManager.LoadDataFromPageCache("STARTCONDITIONS");
            if ((o != null))
                if ((o is InShopModuleParametersTable))
                {
                    InShopModuleParametersTable parameters = (o as InShopModuleParametersTable);
                    // The table's text form is built only so it can go into the domain debug log
                    // entry below.
                    string t = parameters.ToString();
                    if (DebugLayoutByDomain)
                    {
                        // temporary debugging only
                        string x = System.Web.HttpContext.Current.Request.RawUrl;
                        string host = System.Web.HttpContext.Current.Request.Url.Host;
                        infrastructure.BaseShopManager.LogToDB (
                                String.Format("STARTCONDITIONS (domain={0}): {1},  RawURL: {2}",host,t,x));
                    }


                    // Set only when LevelTextID resolves to a level; the numeric "Level" key is
                    // consulted only while this remains null.
                    Level level = null;

                    if (parameters.ContainsKey("skinid"))
                    {
                        // A skin ID of zero or below is ignored; a positive one is stored in the
                        // session and the skin is then re-applied to the business core.
                        int skinID = Convert.ToInt32(parameters.GetValue("skinid", typeof(int), 0));
                        if ((skinID > 0))
                        {
                            FrontEndSession["skinid"] = skinID;
                            SetActiveSkinToBusinessCore();
                        }
                    }

                    // Independent of "skinid": when both keys are present, both values are stored
                    // and the skin is re-applied twice.
                    if (parameters.ContainsKey("skinuid"))
                    {
                        string skinUID = Convert.ToString(parameters.GetValue("skinuid", typeof(string), String.Empty));
                        if (!String.IsNullOrEmpty(skinUID))
                        {
                            FrontEndSession["skinuid"] = skinUID;
                            SetActiveSkinToBusinessCore();
                        }
                    }

                    if (parameters.ContainsKey("country"))
                    {
                        // The country code is kept in the session under "defaultcountry", not
                        // under the parameter's own name.
                        string countryCode = Convert.ToString(parameters.GetValue("country", typeof(string), String.Empty));
                        if (!String.IsNullOrEmpty(countryCode))
                        {
                            FrontEndSession["defaultcountry"] = countryCode;
                            SetDefaultCountryToBusinessCore();
                        }
                    }

                    if (parameters.ContainsKey("targetcountry"))
                    {
                        string countryCode = Convert.ToString(parameters.GetValue("targetcountry", typeof(string), String.Empty));
                        if (!String.IsNullOrEmpty(countryCode))
                        {
                            // An unknown code raises EdbItmNotExists, which is logged and
                            // otherwise ignored; a null result also leaves the target country
                            // untouched.
                            try
                            {
                                Country c = businessCore.GetCountry(countryCode);
                                if (c != null)
                                {
                                    ActualTargetCountryID = c.IDCountry;
                                    businessCore.PriceModule.TargetCountry = c;
                                }
                            }
                            catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
                            {
                                infrastructure.BaseShopManager.LogToDB("Neexistujici TargetCountry v InputCondition: " + countryCode);
                            }
                        }
                    }

                    // The external text ID takes priority over a numeric level. For example, if
                    // LevelTextID resolves to level 42, levelID becomes 42 and parameters["Level"]
                    // is overwritten with 42, so DoChangeLevel uses the resolved level.
                    if (parameters.ContainsKey("LevelTextID"))
                    {
                        levelTextID = Convert.ToString(parameters.GetValue("LevelTextID", typeof(string), levelTextID));
                        level = infrastructure.BaseShopManager.BusinessCore.GetLevelByExternalID(levelTextID);
                    }
                    if (level == null)
                    {
                        if (parameters.ContainsKey("Level"))
                            levelID = Convert.ToInt32(parameters.GetValue("Level", typeof(int), levelID));
                    }
                    else
                    {
                        levelID = level.IDLevel;
                        parameters["Level"] = levelID; // vite v budoucnu se tim budeme ridit
                    }
                    

                    Language language = null;
                    // Language follows the same pattern as level: the text ID is tried first, and
                    // an unknown one is logged and leaves language null.
                    if (parameters.ContainsKey("LangTextID"))
                    {
                        string test = string.Empty;
                            test = Convert.ToString(parameters.GetValue("LangTextID", typeof(string),test ));
                        try
                        {
                            language = infrastructure.BaseShopManager.BusinessCore.GetLanguageByExtID(test);
                            if(language != null)
                                    languageID = language.IDLanguage;
                        }
                        catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists)
                        {
                            infrastructure.BaseShopManager.LogToDB("Neexistujici langTextID v InputCondition: " + test);
                        }
                    }

                    // Dej prednost TextIDcku - nejlepší bude vlezt do parametru a ve skinu se vždy ptát synonyma (a nikdy id)
                    if (language == null)
                    {
                        // The numeric LangID is used only when no language was found by text ID.
                        if (parameters.ContainsKey("LangID"))
                            languageID = Convert.ToInt32(parameters.GetValue("LangID", typeof(int), languageID));
                    }

                    // DoChangeLevel runs whenever "Level" is present, even if it equals the
                    // current level. The domain default is then set from ActualLevelID as it
                    // stands after the action, not from the parameter.
                    if (parameters.ContainsKey("Level"))
                    {
                        //pokud je nastavena potreba zmenit level, provedu to
                        actionProcessor = ProcessAction("DoChangeLevel", parameters);
                        (infrastructure.BaseShopManager as ShopManager).SetDefaultLevelForDomain(infrastructure.BaseShopManager.ActualLevelID);
                    }

                    // Runs only when the resolved language differs from the current one. LangID is
                    // filled in only when the parameters do not already define it.
                    if (languageID != infrastructure.BaseShopManager.ActualLanguageID)
                    {
                        // pokud je nastavena potreba zmenit jazyk, provedu to
                        // ale jen pokud to nemam v parametru - tam jsem to dal v ifu vyse pro synonymum
                        if (!parameters.IsDefined("LangID", 0))
                            parameters["LangID"] = languageID;
                        actionProcessor = ProcessAction("DoChangeLanguage", parameters);
                    }


                    // Starts from the current currency, so without a Currency or CurrID key no
                    // change action runs.
                    int currencyID = infrastructure.BaseShopManager.ActualCurrencyID;

                    if (parameters.ContainsKey("Currency"))
                    {
                        // Priorita 1 Cislo dane meny
                        string currencyCode = Convert.ToString(parameters.GetValue("Currency", typeof (string), String.Empty));
                        if (!string.IsNullOrEmpty(currencyCode))
                        {
                            // The lookup by code runs only when the requested code differs from
                            // the current currency's code. An unknown code returns null, gets
                            // logged and keeps the current ID.
                            var currencyx = infrastructure.BaseShopManager.BusinessCore.GetCurrency(infrastructure.BaseShopManager.ActualCurrencyID);
                            if (currencyx.Code != currencyCode)
                            {
                                var currency = infrastructure.BaseShopManager.BusinessCore.GetCurrency(currencyCode) ;
                                if (currency != null)
                                    currencyID = currency.IDCurrency;
                                else
                                    infrastructure.BaseShopManager.LogToDB("Neexistujici currency v InputCondition: " + currencyCode);
                            }
                        }
                    }
                    else
                        if (parameters.ContainsKey("CurrID"))
                        {    // Priorita 2 / Pokud neni v InputConditions, pak to jestli to je tam - pak se nastavi IDCurrency bez kontroly. Nema smysl vice dohledavat 
                            // CurrID is consulted only when no Currency key exists, and it is
                            // taken without any lookup.
                            currencyID = Convert.ToInt32(parameters.GetValue("CurrID", typeof(int), 0));
                        }


                    // Example: the current currency is 1 and CurrID is 3, so 3 differs from 1 and
                    // DoChangeCurrency runs with CurrID 3 in the parameters.
                    if (currencyID != infrastructure.BaseShopManager.ActualCurrencyID)
                    {
                        // pokud je nastavena potreba zmenit měnu, provedu to
                        if (!parameters.IsDefined("CurrID", 0))
                            parameters.Add("CurrID", currencyID);
                        actionProcessor = ProcessAction("DoChangeCurrency", parameters);
                    }


                    // Any exception while resolving the delivery code is logged as a missing code;
                    // a null method leaves DefaultDeliveryID unchanged.
                    if (parameters.IsDefined("DefaultDelivery", string.Empty))
                    {
                        string deliveryCode = Convert.ToString(parameters.GetValue("DefaultDelivery", typeof (string), String.Empty));
                        if (!string.IsNullOrEmpty(deliveryCode))
                        {

                            try
                            {
                                DeliveryMethod dm = infrastructure.BusinessCore.GetDeliveryMethod(deliveryCode);
                                if (dm != null)
                                    {
                                        infrastructure.BaseShopManager.DefaultDeliveryID = dm.IDDeliveryMethod;
                                    }
  
                            }
                            catch (Exception ex)
                            {
                                infrastructure.BaseShopManager.LogToDB("Neexistujici DefaultDelivery v InputCondition: " + deliveryCode);
                            }
                        }
                    }


                    // Same handling as DefaultDelivery, except that a successful assignment is
                    // also logged.
                    if (parameters.IsDefined("DefaultPayment", string.Empty))
                    {
                        string paymentCode = Convert.ToString(parameters.GetValue("DefaultPayment", typeof (string), String.Empty));
                        if (!string.IsNullOrEmpty(paymentCode))
                        {

                            try
                            {
                                PaymentMethod pm = infrastructure.BusinessCore.GetPaymentMethod(paymentCode);
                                if (pm != null)
                                {
                                    infrastructure.BaseShopManager.DefaultPaymentID = pm.IDPaymentMethod;
                                    infrastructure.BaseShopManager.LogToDB("DefaultPayment nastaven podle InputCondition: " + paymentCode);
                                }
  
                            }
                            catch (Exception)
                            {
                                infrastructure.BaseShopManager.LogToDB("Neexistujici DefaultPayment v InputCondition: " + paymentCode);
                            }
                        }
                    }

                }

            TimeLogStop("ProcessPreAction");

            return actionProcessor;
        }

		/// <summary>
		/// Executes requested action on requested module
		/// </summary>
		/// <param name="actionName">Action name</param>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters, bool IgnoreSetLastError)
        {
            // Delegates with no pre-action result, so an empty action name yields the "welcome"
            // result.
            return ProcessAction(actionName, parameters, IgnoreSetLastError, null);
        }

        /// <summary>
        /// Executes requested action on requested module with pre-action processor result
        /// </summary>
        /// <param name="actionName">Action name</param>
        /// <param name="parameters">Action parameters</param>
        /// <param name="IgnoreSetLastError">Clear last error</param>
        /// <param name="PreAction">Pre-action processor result</param>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters, bool IgnoreSetLastError, InShopModuleActionProcessorResult PreAction)
        {

            // The timing label carries the action name, and the finally stops it on every path,
            // including the system-check returns.
            TimeLogStart("ProcessAction " + actionName);
            try
            {
                // Matching is case-insensitive through ToLower. "performsystemchecks" and names
                // starting with "systemcheck-" bypass the last-error reset, the anti-forgery check
                // and the exception-to-result conversion below.
                if (!String.IsNullOrEmpty(actionName) && (actionName.ToLower() == "performsystemchecks"))
                {
                 return   ProcessActionSystemChecks(parameters);
                }
                else
                    if (!String.IsNullOrEmpty(actionName) 
                        && actionName.ToLower().StartsWith("systemcheck-"))
                    {
                        return ProcessActionSystemCheck(actionName, parameters);
                    }
                    else
                    {
                        // Starts as the pre-action result, so when actionName is empty, whatever
                        // ProcessPreAction produced is returned unchanged.
                        InShopModuleActionProcessorResult retval = PreAction;

                        // The last error is cleared before dispatch unless the caller asks to keep
                        // it.
                        if (!IgnoreSetLastError) SetLastError((Error)null);

                        try
                        {

                            if (!String.IsNullOrEmpty(actionName))
                            {
                                // Runs before dispatch; its token exceptions are caught below and
                                // become an ordinary failed result.
                                DoAntiForgeryCheck(parameters);

                                DebugToDB(string.Format("{0} - Started",actionName));
                                retval = moduleManager.ProcessAction(actionName, parameters);
                                DebugToDB(string.Format("{0} - Completed", actionName));
                                // LayoutNotIncluded only removes a layout the action included; the
                                // result is then flagged as disabled by parameter so callers can
                                // tell why.
                                if ((retval.LayoutIncluded) &&
                                    (parameters.IsDefined("LayoutNotIncluded",string.Empty)) &&
                                     ((bool)parameters.GetValue("LayoutNotIncluded", typeof (bool), true)))
                                {
                                    retval.LayoutIncluded = false;
                                    retval.LayoutDisabledByParameter = true;
                                }
                            }
                            else
                            {
                                if (PreAction == null)
                                {
                                        retval = new InShopModuleActionProcessorResult(true, "welcome");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure, including an unknown action or a token mismatch, is
                            // recorded as the last error and replaced by a failed result that
                            // points to DEFAULT_ERROR_PAGEIDENTIFIER.
                            SetLastError(e);

                            retval = new InShopModuleActionProcessorResult(false, DEFAULT_ERROR_PAGEIDENTIFIER);
                            retval.ActionError = new Error(e, "Neznama akce", null);
                        }
                        return retval;
                    }
            }
            finally
            {
                TimeLogStop("ProcessAction " + actionName);
            }

        }

        /// <summary>
        /// Checks only POST requests, and only when AntiForgery.Check.Enabled is true in web
        /// config. It tests CurrectAction, not the name passed to ProcessAction, against a
        /// semicolon-separated, case-insensitive list, where "*" means every action. Example: with
        /// the list "dologin;dochangepassword" and CurrectAction "DoLogin", the lowercased
        /// "dologin" is found.
        /// </summary>
        private void DoAntiForgeryCheck(InShopModuleParametersTable parameters)
        {
            if (System.Web.HttpContext.Current != null
                && System.Web.HttpContext.Current.Request != null
                && System.Web.HttpContext.Current.Request.HttpMethod.ToUpper() == "POST")
            {
                bool check = getWebConfigValue("AntiForgery.Check.Enabled", false);
                if (check)
                {
                    string actions = getWebConfigValue("AntiForgery.Actions", "dologin;doeditsubject;docreateaccount;docreatesubaccount;dologinasadmin;dochangepassword;processpasswordrequest");
                    bool checkAll = actions == "*";
                    bool found = false;
                    if (!checkAll)
                    {
                        string action = CurrectAction.ToLower();
                        string[] actionsValues = actions.ToLower().Split(';');
                        found = Array.IndexOf(actionsValues, action) != -1;
                    }
                    if (checkAll || found)
                    {
                        // Every parameter whose key begins with "_AntiForgeryToken" is a
                        // candidate. One candidate whose value equals the cookie of the same name
                        // is enough to pass; if none matches, a mismatch is thrown, and if none
                        // exist, a missing-token exception is thrown.
                        Hashtable tokensTable = parameters.GetParamsWithKeyPrefix("_AntiForgeryToken");
                        if (tokensTable != null && tokensTable.Count > 0)
                        {
                            foreach (string tokenName in tokensTable.Keys)
                            {
                                string cookieValue = getCookie(tokenName);
                                string hiddenValue = tokensTable[tokenName].ToString();
                                // A missing cookie comes back as null, and String.Compare never
                                // reports null equal to a non-null string, so that token cannot
                                // pass.
                                if (String.Compare(cookieValue, hiddenValue) == 0)
                                    return; // OK
                            }
                            // nenasel jsem shodu
                            throw new EAntiForgeryTokenCheckMismatch();
                        }
                        else
                        {
                            throw new EAntiForgeryTokenMissing();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no current request, when the name is null, or when no cookie
        /// has that name.
        /// </summary>
        private string getCookie(string name)
        {
            if (System.Web.HttpContext.Current != null
               && System.Web.HttpContext.Current.Request != null
               && (name != null))
            {
                HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies[name];
                if (cookie != null)
                    return cookie.Value;
            }
            return null;
        }

		/// <summary>
        /// Executes request event on registered modules
		/// </summary>
		/// <param name="InterfaceName">Interface name</param>
		/// <param name="Sender">Sender</param>
		/// <param name="EventName">Event name</param>
		/// <param name="EventArgs">Event arguments</param>
        public InShopModuleActionProcessorResult ProcessEvent(String InterfaceName, object Sender, String EventName, InshopEventArgs EventArgs)
        {
            // Delegates by interface name; the finally stops the timer even when the module
            // manager throws.
            TimeLogStart("ProcessEvent-" + EventName);
            try
            {
                return moduleManager.ProcessEvent(InterfaceName, Sender, EventName, EventArgs);
            }
            finally
            {
                TimeLogStop("ProcessEvent-" + EventName);
            }

        }

        /// <summary>
        /// Unlike the string overload, this one hands the time log to the module manager before
        /// dispatch, and only when timing is explicitly enabled.
        /// </summary>
        public InShopModuleActionProcessorResult ProcessEvent(Type Interface, object Sender, String EventName, InshopEventArgs EventArgs)
        {
            TimeLogStart("ProcessEvent-" + EventName);
            try
            {
                if (_timeLogEnabled.HasValue && _timeLogEnabled.Value)
                    moduleManager.TimeLog = _timeLog;
                return moduleManager.ProcessEvent(Interface, Sender, EventName, EventArgs);
            }
            finally
            {
                TimeLogStop("ProcessEvent-" + EventName);
            }

        }

        /// <summary>
        /// Enables actions
        /// </summary>
        /// <param name="actionName">Action name</param>
        public bool EnableAction(string actionName)
        {
            // Returns whatever SetActionState reports for the named action.
            return moduleManager.SetActionState(actionName, true);
        }

        /// <summary>
        /// Disables action
        /// </summary>
        /// <param name="actionName">Action name</param>
        public bool DisableAction(string actionName)
        {
            return moduleManager.SetActionState(actionName, false);
        }



        public IList<ISystemCheckRunResult> PerformSystemChecks(int Freq, bool isPlanned, int IDScheduledTaskRun, InShopModuleParametersTable parameters)
        {
            IList<ISystemCheckRunResult> Result = new List<ISystemCheckRunResult>();
            List<SystemCheck> systemChecks = loadSystemChecks(Freq);

            ISystemCheckRunResult runResult;
            foreach (var SysCheckClass in systemChecks)
            {
                runResult = PerformSystemCheck(SysCheckClass, isPlanned, IDScheduledTaskRun, parameters);
                Result.Add(runResult);
            }


            TimeLogStop("PerformSystemChecks");
            return Result;
        }

        /// <summary>
        /// Convenience overload for an unplanned run, with scheduled task run ID 0.
        /// </summary>
        public ISystemCheckRunResult PerformSystemCheck(string checkIdent,InShopModuleParametersTable parameters)
        {
            return PerformSystemCheck(checkIdent, false, 0,parameters);
        }

        /// <summary>
        /// Returns -200 for an unknown identifier and -100 for a disabled check; neither early
        /// return reaches the run log.
        /// </summary>
        public ISystemCheckRunResult PerformSystemCheck(string checkIdent, bool isPlanned, int IDScheduledTaskRun, InShopModuleParametersTable parameters)
        {
            SystemCheckRunResult runResult = new SystemCheckRunResult();     

            SystemCheck systemCheck = getSystemCheck(checkIdent);
            if (systemCheck == null)
            {
                runResult.Result = -200;
                return runResult;
            }

            if (!systemCheck.Enabled)
            {
                runResult.Result = -100;
                return runResult;
            }

            ISystemCheckRunResult result = PerformSystemCheck(systemCheck, isPlanned, IDScheduledTaskRun, parameters);
                 

            return result;
        }

        /// <summary>
        /// Reads only the first matching row, so if several rows share an identifier, only one is
        /// used.
        /// </summary>
        private SystemCheck getSystemCheck(string checkIdent)
        {
            using (SqlDataReader reader = DBEngine.ExecuteReader(CommandType.Text,
                           "select intIDSystemCheck, strCheckIdent, strDescription, bitEnabled, datInserted, datChangedOn, intFreqType, intMinHours, strAction, strClassName, strParams from dbo.SystemCheck where strCheckIdent=@strCheckIdent", new SqlParameter("@strCheckIdent",checkIdent)))
            {
                if (reader.Read())
                {
                    SystemCheck check = createSystemCheck(reader);
                    return check;
                }
            }
            return null;
        }

        /// <summary>
        /// Columns are read by ordinal and must match the select lists in getSystemCheck and
        /// loadSystemChecks. The ID and identifier are read without null checks, while every other
        /// null column leaves the property at its default.
        /// </summary>
        private SystemCheck createSystemCheck(SqlDataReader reader)
        {
            SystemCheck check = new SystemCheck();
            check.IDSystemCheck = reader.GetInt32(0);
            check.CheckIdent = reader.GetString(1);
            if (!reader.IsDBNull(2))
                check.Description = reader.GetString(2);
            if (!reader.IsDBNull(3))
                check.Enabled = reader.GetBoolean(3);
            if (!reader.IsDBNull(4))
                check.Inserted = reader.GetDateTime(4);
            if (!reader.IsDBNull(5))
                check.ChangedOn = reader.GetDateTime(5);
            if (!reader.IsDBNull(6))
                check.FrequencyType = asEnumFrequencyType(reader.GetInt32(6));
            if (!reader.IsDBNull(7))
                check.MinHours = reader.GetInt32(7);
            if (!reader.IsDBNull(8))
                check.Action = reader.GetString(8);
            if (!reader.IsDBNull(9))
                check.ClassName = reader.GetString(9);
            if (!reader.IsDBNull(10))
                check.Params = reader.GetString(10);

            // A check with neither an action nor a class name runs the action named after itself;
            // for example, identifier "DbSize" with both columns empty runs action "DbSize".
            if (string.IsNullOrEmpty(check.Action) && string.IsNullOrEmpty(check.ClassName))
                    check.Action = check.CheckIdent;


            return check;
        }

        private List<SystemCheck> loadSystemChecks(int Freq)
        {
            List<SystemCheck> result = new List<SystemCheck>();
            string e = "select intIDSystemCheck, strCheckIdent, strDescription, bitEnabled, datInserted, datChangedOn, intFreqType, intMinHours, strAction, strClassName, strParams from dbo.SystemCheck where (intFreqType=@intFreqType or @intFreqType=0) and bitEnabled=1";
            using (SqlDataReader reader = DBEngine.ExecuteReader(CommandType.Text,e
                 , new SqlParameter("@intFreqType",Freq))) {
                while (reader.Read())
                {
                    SystemCheck check = createSystemCheck(reader);

                    result.Add(check);
                }
            }

            return result;
        }

        /// <summary>
        /// Values outside the enum map to stNone; for example, a stored 99 that the enum does not
        /// define becomes stNone.
        /// </summary>
        private EnumSystemCheckFrequencyType asEnumFrequencyType(int value)
        {
            if (Enum.IsDefined(typeof(EnumSystemCheckFrequencyType), value))
                return (EnumSystemCheckFrequencyType)value;
            return EnumSystemCheckFrequencyType.stNone;

        }
        /// <summary>
        /// Result codes set here are 1 for success, -1 for failure, -2 when the action does not
        /// exist, -10 when skipped and -100 when disabled. The disabled return happens before the
        /// try, so it is not logged; every later path is logged by the finally.
        /// </summary>
        private ISystemCheckRunResult PerformSystemCheck(SystemCheck check, bool isPlanned, int IDScheduledTaskRun, InShopModuleParametersTable parameters)
        {

            SystemCheckRunResult runResult = new SystemCheckRunResult();
            if (!check.Enabled)
            {
                runResult.Result = -100;
                return runResult;
            }

            try
            {

                DateTime actualDate = DateTime.Now;

                try
                {

                    // Example: with hoursSinceLastRun 24 and a last run 10 hours ago, 10 is below
                    // 24, so the check is skipped with -10, and the skip is still logged.
                    int hrs = (int)parameters.GetValue("hoursSinceLastRun", typeof (int), 0);
                    if (hrs > 0)
                    {
                        DateTime LastRun = check.GetLastRun(dbEngine);
                        TimeSpan span = DateTime.Now - LastRun;
                        if (span.TotalHours < hrs)
                        {
                            runResult.Message = "Skipped, Last run was " + LastRun.ToString() ;
                            runResult.Result = -10;
                            return runResult;
                        }
                    }

                    // The table the check builds from the caller's parameters is what both the
                    // action and the checker class receive.
                    InShopModuleParametersTable p = check.GetParametersTable(parameters);

                    if (!string.IsNullOrEmpty(check.Action))
                    {
                        // Action-based checks go through the normal action pipeline, so its error
                        // handling turns failures into a result rather than an exception here.
                        InShopModuleActionProcessorResult res = ProcessAction(check.Action, p);

                        if (res.SystemMessage != null)
                            runResult.Message = res.SystemMessage.ToString();


                        bool isProblem = false;
                        if (res.ResultData["IsProblem"] != null && (res.ResultData["IsProblem"] is bool))
                            isProblem = Convert.ToBoolean( res.ResultData["IsProblem"]);
                        if (res is InShopModuleCheckActionProcessorResult)
                        {

                            var csRes = res as InShopModuleCheckActionProcessorResult;
                        }


                        // Start and end dates are recorded on both outcomes, so the log always has
                        // a duration for action-based runs.
                        if (res.Result)
                        {
                            runResult.Result = 1;
                            runResult.StartDate = actualDate;
                            runResult.EndDate = DateTime.Now;
                        }
                        else
                        {
                            runResult.EndDate = DateTime.Now;                           
                            runResult.StartDate = actualDate;
                            runResult.Result = -1;
                            // When both are present, the exception text overrides the user
                            // message. Without an ActionError, the result's Error is used, and if
                            // that is empty too, the system message becomes the error.
                            if (res.ActionError != null)
                            {
                                if (!String.IsNullOrEmpty(res.ActionError.UserMessage))
                                    runResult.Error = res.ActionError.UserMessage;
                                if (res.ActionError.LastException != null)
                                    runResult.Error = res.ActionError.LastException.ToString() ; 
                            }
                            else
                                runResult.Error = res.Error;

                            if (string.IsNullOrEmpty(runResult.Error))
                            {
                                runResult.Error = runResult.Message;
                            }
                        }
                    }
                    else
                    {
                        // The class path requires a class name; a missing one throws a config
                        // error, which the catch below turns into -1.
                        if (string.IsNullOrEmpty(check.ClassName))
                            throw new ESystemCheckConfigError("System check '" + check.CheckIdent + "' Missing classname");

                        string assembly = check.GetAssembly();
                        string typeName = check.GetTypeName();
                        // A type name without an assembly is loaded from the "BusinessLayer"
                        // assembly.
                        if (string.IsNullOrEmpty(assembly) && !string.IsNullOrEmpty(typeName))
                            assembly = "BusinessLayer";
                        
                        // Activator.CreateInstance with assembly and type names returns an
                        // ObjectHandle, which must be unwrapped to get the instance; a type that
                        // is not an ISystemChecker gives null.
                        ObjectHandle o = Activator.CreateInstance(assembly,typeName);
                        ISystemChecker checker = o.Unwrap() as ISystemChecker;
                        if (checker != null)
                        {
                            // A result returned by an ISystemChecker is passed through directly.
                            // The finally logs its outcome with this run's dates.
                            ISystemCheckRunResult r = checker.PerformCheck(p);
                            runResult.StartDate = actualDate;
                            runResult.EndDate = DateTime.Now;
                            // When r is null, the logged entry carries only this run's dates, and
                            // the caller receives null.
                            if (r != null)
                            {
                                runResult.Result = r.Result;
                                runResult.Error = r.Error;
                                runResult.Message = r.Message;
                            }
                            return r;
                        }
                        // The error text set here is replaced by the exception's full text in the
                        // catch below, while the result stays -1.
                        runResult.Result = -1;
                        runResult.Error = "Class '" + check.ClassName + "' doesnt implement interface ISystemChecker";
                        throw new ESystemCheckConfigError(runResult.Error);                        
                    }

                }
                catch (Exception e)
                {
                    // Any exception becomes -1 with the full exception text and is recorded as the
                    // last error; a missing action is told apart as -2.
                    runResult.Result = -1;
                    SetLastError(e);

                    runResult.Error = e.ToString();

                    if (e is EInShopModuleActionIsNotExists)
                        runResult.Result = -2;

                }
            }
            finally
            {
                LogSystemCheckRun(check, runResult, isPlanned, IDScheduledTaskRun);
            }
            return runResult;
        }

        /// <summary>
        /// SQL datetime cannot hold DateTime.MinValue or DateTime.MaxValue, so unset dates are
        /// clamped to the SqlDateTime limits before the procedure call. A logging failure is only
        /// recorded as the last error, so it never changes or hides the check result.
        /// </summary>
        private void LogSystemCheckRun(SystemCheck check, SystemCheckRunResult runResult, bool isPlanned, int IDScheduledTaskRun)
        {
            try
            {
                if (runResult.EndDate == DateTime.MaxValue)
                    runResult.EndDate = System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
                if (runResult.StartDate == DateTime.MinValue)
                    runResult.StartDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

                string e = "sp_write_SystemCheckLog";
                dbEngine.ExecuteProcedureNonQuery(e
                    , new SqlParameter("@intIDSystemCheck", check.IDSystemCheck)
                    , new SqlParameter("@strCheckIdent", check.CheckIdent)
                     , new SqlParameter("@bitIsPlanned", isPlanned)
                    , new SqlParameter("@intIDScheduledTaskRun", IDScheduledTaskRun)
                    , new SqlParameter("@datStartDate", runResult.StartDate)
                    , new SqlParameter("@datEndDate", runResult.EndDate)
                    , new SqlParameter("@intResult", runResult.Result)
                    , new SqlParameter("@strError", runResult.Error)
                    , new SqlParameter("@strMessage", runResult.Message)
                    );
            }
            catch (Exception ex)
            {
                SetLastError(ex);
            }
        }

        /// <summary>
        /// A null profile counts as unchanged.
        /// </summary>
        private bool ProfileChanged(Profile profile)
        {
            return (profile != null) &&
                (this.ActualProfileID != profile.IDProfile);
            }

        /// <summary>
        /// A session with no stored skin ID reads as 0, which differs from any skin with a non-zero
        /// ID, so that case counts as changed.
        /// </summary>
        private bool SkinChanged()
        {
            return ((int)LoadDataFromSession("Skin.IDSkin", 0) != ((Skin)this.businessCore.ActiveSkin).IDSkin);
        }

        public void UpdateSessionParams(Session session)
        {
            UpdateSessionParams(session, true);
        }

        /// <summary>
        /// Session and account IDs are always stored. With withLanguage set, a signed-in account
        /// that has a language makes it the active language. Any failure while loading the account
        /// is swallowed, so a language problem never blocks the session update.
        /// </summary>
        public void UpdateSessionParams(Session session, bool withLanguage)
        {

            SaveDataToSession("BusinessCore.Session.IDSession", session.IDSession);
            SaveDataToSession("BusinessCore.Session.IDAccount", session.IDAccount);
            // pokud je prihlasen, nacteme i nastaveni
            if (withLanguage)
            {
                try
                {
                    Account account = this.businessCore.GetAccount(session.IDAccount);
                    if (!account.IsAnonymous && account.IDLanguage != Int32.MinValue)
                        SetActiveLanguageToBusinessCore(account.Language);
                }
                catch
                {
                }
            }

        }

        #region Session functions

        public void SaveDataToSession(String name, object value)
        {
            // A missing session silently discards the value. An existing key is detected by a
            // non-null stored value.
            if ((this.FrontEndSession != null))
            {
                // uz zde jsou data, tak je prepiseme
                if ((this.FrontEndSession[name] != null))
                {
                    this.FrontEndSession[name] = value;
                }
                else
                {
                    this.FrontEndSession.Add(name, value);
                }
            }
        }

        public object LoadDataFromSession(String name)
        {
            // vratime data z session
            if ((this.FrontEndSession != null))
            {
                return this.FrontEndSession[name];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Because of the null-coalescing operator, a key stored with a null value also yields the
        /// default.
        /// </summary>
        public object LoadDataFromSession(String name, object defaultvalue)
        {
            if ((this.FrontEndSession != null))
            {
                object retval = this.FrontEndSession[name];
                return retval??defaultvalue;
            }
            else
                return defaultvalue;
        }

        /// <summary>
        /// Keys are matched by prefix, ignoring case, and copied with their values into a new
        /// Hashtable. The session must exist, because it is enumerated without a null check.
        /// </summary>
        public object LoadAllDataFromSessionWithKeyPrefix(String prefix)
        {
            Hashtable result = new Hashtable();

            IEnumerator e = this.FrontEndSession.GetEnumerator();
            while (e.MoveNext())
            {
                String keyName = (String)e.Current;
                if (keyName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    result.Add(keyName, this.FrontEndSession[keyName]);
            }

            return result;
        }
        public void PrepareTempSession()
        {
            _sessionState.CopyToInternal();
        }

        /// <summary>
        /// Only keys holding a non-null value are removed; a missing session is ignored.
        /// </summary>
        public void RemoveDataFromSession(String name)
        {
            if ((this.FrontEndSession != null))
            {
                if ((this.FrontEndSession[name] != null))
                {
                    this.FrontEndSession.Remove(name);
                }
            }
        }

        public void RemoveAllDataFromSessionWithKeyPrefix(String prefix)
        {
            // The keys are copied to an array first so entries can be removed without changing the
            // collection being enumerated.
            string[] arName = new string[this.FrontEndSession.Count];
            FrontEndSession.CopyTo(arName, 0);
            foreach (string keyName in arName)
            {
                if (keyName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    FrontEndSession.Remove(keyName);
            }

        }
        #endregion

        #region Get parents
        public Level GetParentForActualLevel(EnumLevelType levelType)
        {
            Level retval = null;

            return retval;
        }

        #endregion

        #region Levels Configuration

        public int RootLevelID
        {
            get
            {
                // The default is evaluated before the session is read, so GetLevelRoot is called
                // on every get even when the session already holds a value.
                return (int)LoadDataFromSession("BusinessLayer.RootLevel.IDLevel", businessCore.GetLevelRoot().IDLevel);
            }
            set
            {
                SaveDataToSession("BusinessLayer.RootLevel.IDLevel", value);
            }
        }

        /// <summary>
        /// After the first read the value is cached in _ActualDepartmentID and the session is not
        /// read again. The setter updates both, so direct session writes to this key are not seen
        /// by later gets.
        /// </summary>
        public int ActualDepartmentID
        {
            get
            {
                if (!_ActualDepartmentID.HasValue)
                    _ActualDepartmentID = getActualDepartmentID();
                return _ActualDepartmentID.Value;
            }
            set
            {
                SaveDataToSession("BusinessLayer.Level.Department.IDLevel", value);
                _ActualDepartmentID = value;
            }
        }

            /// <summary>
            /// The session value is parsed from its text form, which covers both the string stored
            /// here and the int stored by the setter. With nothing stored, it derives the
            /// department of the actual level, or the level itself when it has no department, and
            /// stores it; any failure returns ActualLevelID without storing anything.
            /// </summary>
            private int getActualDepartmentID()
            {
                if (this.FrontEndSession != null)
                {
                    if (this.FrontEndSession["BusinessLayer.Level.Department.IDLevel"] != null)
                        return Int32.Parse(this.FrontEndSession["BusinessLayer.Level.Department.IDLevel"].ToString());
                    else
                    {
                        //ulozime do session
                        try
                        {
                            Level level = businessCore.GetLevel(ActualLevelID, true);
                            int retval = (level.Department != null) ? level.Department.IDLevel : level.IDLevel;

                            this.FrontEndSession.Add("BusinessLayer.Level.Department.IDLevel", retval.ToString());
                            return retval;
                        }
                        catch
                        {
                            return ActualLevelID;
                        }
                    }
                }
                else
                    return ActualLevelID;
            }

            /// <summary>
            /// Cached the same way as ActualDepartmentID, in _ActualCategorizationID.
            /// </summary>
            public int ActualCategorizationID
            {
                get
                {
                    if (!_ActualCategorizationID.HasValue)
                       _ActualCategorizationID = getActualCategorizationID();
                    return _ActualCategorizationID.Value;
                }
                set
                {
                    SaveDataToSession("BusinessLayer.Level.Categorization.IDLevel", value);
                    _ActualCategorizationID = value;
                }
            }

            /// <summary>
            /// Mirrors getActualDepartmentID, using the level's categorization instead of its
            /// department.
            /// </summary>
            private int getActualCategorizationID()
            {
                if (this.FrontEndSession != null)
                {
                    if (this.FrontEndSession["BusinessLayer.Level.Categorization.IDLevel"] != null)
                        return Int32.Parse(this.FrontEndSession["BusinessLayer.Level.Categorization.IDLevel"].ToString());
                    else
                    {
                        //ulozime do session
                        try
                        {
                            Level level = businessCore.GetLevel(ActualLevelID, true);
                            int retval = (level.Categorization != null) ? level.Categorization.IDLevel : level.IDLevel;

                            this.FrontEndSession.Add("BusinessLayer.Level.Categorization.IDLevel", retval.ToString());
                            return retval;
                        }
                        catch
                        {
                            return ActualLevelID;
                        }
                    }
                }
                else
                    return ActualLevelID;
            }


            public int DefaultLevelID
            {
                get
                {

                    // Reads 0 until SetDefaultLevel stores a value.
                    return (int)LoadDataFromSession("BusinessLayer.DefaultLevel.IDLevel", 0);
                }

            }

            public int DefaultLevelIDForDomain
            {
                get
                {
                    // A domain value of zero or below falls back to the shop-wide default; for
                    // example, a domain value of 0 with DefaultLevelID 5 gives 5.
                    int id = (int)LoadDataFromSession("Domain.DefaultLevel.IDLevel", 0);
                    if (id <= 0)
                        id = DefaultLevelID;
                    return id;
                }
            }
            
		
            /// <summary>
            /// Cached in _ActualLevelID after the first session read, with 0 when nothing is
            /// stored. The setter is private, so outside code changes the level through
            /// SetActualLevelID, which also updates the derived IDs.
            /// </summary>
            public int ActualLevelID
            {
                get { 
                    if (!_ActualLevelID.HasValue)
                        _ActualLevelID = (int)LoadDataFromSession("BusinessLayer.Level.IDLevel", 0);
                    return _ActualLevelID.Value;
                }
                private set
                {
                    SaveDataToSession("BusinessLayer.Level.IDLevel", value);
                    _ActualLevelID = value;
                }
            }
		
			public string ActualCampaign
			{
				// The as cast returns null for any stored value that is not a string.
				get { return LoadDataFromSession("ActualVisitCampaign", null) as string; }
				set { SaveDataToSession("ActualVisitCampaign", value); }
			}
		
            /// <summary>
            /// Held only on this instance and not in the session.
            /// </summary>
            private int _idMailAddress;
            public int IDMailAddress
            {
                get { return _idMailAddress; }
                set { _idMailAddress = value; }
            }

            private void SetDefaultLevel(int LevelID)
            {
                SaveDataToSession("BusinessLayer.DefaultLevel.IDLevel", LevelID);
            }

            /// <summary>
            /// Stores the domain default level and logs it together with the current host when a
            /// request is available.
            /// </summary>
            private void SetDefaultLevelForDomain(int LevelID)
            {
                SaveDataToSession("Domain.DefaultLevel.IDLevel", LevelID);
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                {
                    string host = System.Web.HttpContext.Current.Request.Url.Host;
                    this.LogToDB("Setting DefaultLevelForDomain=" + LevelID.ToString() + ", current domain: "+ host);
                }
            }

		public void SetActualLevelID(int LevelID)
		{
			SetActualLevelID(LevelID, true);
		}

        /// <summary>
        /// Stores the level first and reloads actualLevel only when it is missing or holds another
        /// ID. Categorization and department then fall back to the level itself; for example, level
        /// 42 with department 7 and no categorization gives department 7 and categorization 42.
        /// Both go through their setters, so cache and session stay in step, and the skin is
        /// re-applied unless SetActiveSkin is false.
        /// </summary>
        public void SetActualLevelID(int LevelID, bool SetActiveSkin)
        {
            TimeLogStart("SetActualLevelID");
            try
            {
                this.ActualLevelID = LevelID;
                if (actualLevel == null || actualLevel.IDLevel != LevelID)
                    actualLevel = this.BusinessCore.GetLevel(LevelID, true);

                this.ActualCategorizationID = (actualLevel.Categorization != null) ? actualLevel.Categorization.IDLevel : actualLevel.IDLevel;
                this.ActualDepartmentID = (actualLevel.Department != null) ? actualLevel.Department.IDLevel : actualLevel.IDLevel;

                if (SetActiveSkin)
                    SetActiveSkinToBusinessCore();
            }
            finally
            {
                TimeLogStop("SetActualLevelID");
            }

        }
        #endregion
	}
}
