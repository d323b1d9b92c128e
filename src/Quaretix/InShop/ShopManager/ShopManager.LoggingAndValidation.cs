/*
 * Picks the skin and template set for the current request, reads on/off switches from web.config
 * app settings, writes log entries to a file, the Windows event log and the database, and checks
 * posted form entries. Skin selection tries a skin id in session, then a skin unique id in
 * session, then the active profile's skin, and copies the result into the business core and the
 * Actual* template fields. Login sharing links a generated user id to an account through
 * _loginSharingTable: GetAccountLoginUserID registers the id and LoginAccountBySharedUserId
 * resolves it. Entry checks first require the obliged fields listed in a configuration tag, and
 * only when those pass do they run the regular expressions from the "Shop.InputValidation"
 * configuration values, including a per-country zip code mask. Most logging methods catch their
 * own failures, so a logging problem does not stop the request.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Reflection;
using System.Security.Principal;
using System.Diagnostics;

using Quaretix.InShop;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.ShopManager
{
	public partial class ShopManager : IDisposable, IBaseShopManager
	{
        #region Template process

        /// <summary>
        /// Nastaví aktuální skin v dané úrovní businesscore layeru, v závislosti na aktuálním profilu nebo podle session skinid
        /// </summary>
        /// <param name="SaveImages">Uloží obrázky do cache, aby se negenerovaly v každém dalším requestu. Je vhodné into udělat pouze v EditTemplate</param>
        public void SetActiveSkinToBusinessCore(bool SaveImages)
        {
            // The timer started here is stopped in the finally block, so the timing entry is
            // closed even when the skin lookup throws.
            TimeLogStart("SetActiveSkinToBusinessCore");

            try
            {

                Skin actSkin = null;
                EnumSkinSelection sel = EnumSkinSelection.PROFILEDEFAULT;

                // Only an int skin id counts; a session value of any other type falls through to
                // the unique id lookup. The variable sel records which source supplied the skin,
                // and the code uses it only in debug log messages.
                if ((LoadDataFromSession("skinid") != null) && (LoadDataFromSession("skinid") is int))
                {
                    int skinId = (int)LoadDataFromSession("skinid");
                    actSkin = layoutModule.GetSkin(skinId);

                    sel = EnumSkinSelection.SKINIDFROMSESSION;
                }

                // Reached when no int id was in session or GetSkin returned null for it. Any
                // non-null session value is turned into text with ToString before the lookup.
                if (actSkin == null)
                    if (LoadDataFromSession("skinuid") != null)
                    {
                        string skinUId = LoadDataFromSession("skinuid").ToString();
                        actSkin = layoutModule.GetSkin(skinUId);

                        sel = EnumSkinSelection.SKINUIDFROMSESSION;
                    }

                if (actSkin == null)
                {
                    // Last fallback is the skin of the active profile. In this case sel keeps its
                    // initial PROFILEDEFAULT value.
                    actSkin = layoutModule.GetSkin(businessCore.ActiveProfile as Profile);
                }

                businessCore.ActiveSkin = actSkin;

                // Each Actual* value below is written only when it differs from the one already
                // stored.
                if (ActualSkinID != actSkin.IDSkin)
                    ActualSkinID = actSkin.IDSkin;


                // This debug entry is written only when LayoutByDomain.Debug is on, isDomain
                // matches the two hard-coded host names, and the chosen skin is not the one with
                // IDSkin 1 and IDTemplateSet 3.
                if (DebugLayoutByDomain)
                    if (isDomain("customer-shop.example|www.customer-shop.example"))
                        if(!(actSkin.IDSkin==1 && actSkin.IDTemplateSet==3))
                {

                    string domain = HttpContext.Current.Request.Url.Host;
                    // Stays 0 when no level is selected, so the log line always contains a number.
                    int selectedLevelID = 0;
                    if (this.SelectedLevel!=null)
                        selectedLevelID=this.SelectedLevel.IDLevel;

                   LogToDB("customer-shop.example: SKIN selected: " + actSkin.UniqueID + ", IDSkin: "+actSkin.IDSkin+", templateset: " + actSkin.TemplateSet.Name + ", selection: " + sel.ToString()+", domain: "+domain+", selectedLevelID: "+selectedLevelID);

                }



                if (ActualTemplateSetID != actSkin.TemplateSet.IDTemplateSet)
                    ActualTemplateSetID = actSkin.TemplateSet.IDTemplateSet;

                // A new template set directory always brings the skin's variant with it. When the
                // directory is unchanged, the variant is still updated if only it differs. After
                // this block both fields match the skin's template set.
                if (ActualTemplateSetDirectory != actSkin.TemplateSet.Directory)
                {
                    ActualTemplateSetDirectory = actSkin.TemplateSet.Directory;
                    ActualTemplateSetVariant = actSkin.TemplateSet.SelectedVariant;
                }
                else
                    if (ActualTemplateSetVariant != actSkin.TemplateSet.SelectedVariant)
                        ActualTemplateSetVariant = actSkin.TemplateSet.SelectedVariant;


                // Images are cached for the skin's schema in the active language. The summary says
                // this should happen only when editing templates, so that ordinary requests do not
                // regenerate them.
                if (SaveImages)
                    layoutModule.SaveImagesToCache(actSkin.Schema, businessCore.ActiveLanguage);


                //Pokud je INVALID ulaoz do DB logu
                if (DebugLayoutByDomain)
                    if (isDomain("customer-shop.example|www.customer-shop.example"))
                        if (ActualTemplateSetDirectory != "customer-shop.example")
                    {
                        // Reached when, for those hosts, the chosen template set directory differs
                        // from the directory named after the host. Unlike the entry above, this
                        // one also records the raw URL of the request.
                        string domain = HttpContext.Current.Request.Url.Host;

                        int selectedLevelID = 0;
                        if (this.SelectedLevel != null)
                            selectedLevelID = this.SelectedLevel.IDLevel;

                        LogToDB("customer-shop.example: INVALID TemplateSetDirectory! " + ActualTemplateSetDirectory + ", IDSkin: " + actSkin.IDSkin + ", templateset: " + actSkin.TemplateSet.Name + ", selection: " + sel.ToString() + ", domain: " + domain + ", selectedLevelID: " + selectedLevelID + ", url: " + HttpContext.Current.Request.RawUrl);

                    }

            }
            finally
            {
                // Runs on both normal exit and exceptions, keeping TimeLogStart and TimeLogStop
                // paired.
                TimeLogStop("SetActiveSkinToBusinessCore");
            }

        }


        #endregion



        //CART-SHARING RELATED
        public bool CartSharingEnabled
        {
            // The setting is read from configuration on the first access and cached in the
            // nullable _CartSharingEnabled. Later reads on this instance return the cached value
            // even if the configuration changes.
            get
            {
                if(_CartSharingEnabled.HasValue)
                    return _CartSharingEnabled.Value;
                else
                {
                    _CartSharingEnabled = getCartSharingEnabled();
                    return _CartSharingEnabled.Value;
                }
            }
        }

        private bool getCartSharingEnabled()
        {
            // A missing or empty "CartSharing.Enabled" setting means off. Any other text is
            // converted by BoolFromString.
            string appsetting = System.Web.Configuration.WebConfigurationManager.AppSettings["CartSharing.Enabled"];

            if (string.IsNullOrEmpty(appsetting))
                return false;

            return appsetting.BoolFromString();
        }

        //LOGIN-SHARING RELATED
        public bool LoginSharingEnabled
        {
            // Same lazy caching as CartSharingEnabled, stored in _LoginSharingEnabled.
            get
            {
                if (_LoginSharingEnabled.HasValue)
                    return _LoginSharingEnabled.Value;
                else
                {
                    _LoginSharingEnabled = getLoginSharingEnabled();
                    return _LoginSharingEnabled.Value;
                }
            }
        }

        private bool getLoginSharingEnabled()
        {
            // A missing or empty "LoginSharing.Enabled" setting means off. Any other text is
            // converted by BoolFromString.
            string appsetting = System.Web.Configuration.WebConfigurationManager.AppSettings["LoginSharing.Enabled"];

            if (string.IsNullOrEmpty(appsetting))
                return false;

            return appsetting.BoolFromString();
        }

        /// <summary>
        /// Logs in the account behind a shared user id. This happens only when the sharing table
        /// exists, login sharing is enabled and the current user is anonymous. The id must resolve
        /// to a positive account id, and the LoginProtector must then accept first the client IP
        /// and then the account. Only after that is the current session logged out and replaced.
        /// </summary>
        private void LoginAccountBySharedUserId(string user_id)
        {
            //this code is executed only if
            //  _loginSharingTable not null AND LoginSharingEnabled==True
            //  AND IsAnonymousUser == true

            if (_loginSharingTable != null)
                if(LoginSharingEnabled)
            if (IsAnonymousUser)
            {
                string ip_address = HttpContext.Current.Request.UserHostAddress;

                // An id_account of 0 or less means the table has no valid account for this id.
                // That case is recorded through LoginProtector.WriteFailedLogin under
                // "shareduserid", together with the id and the IP.
                int id_account = _loginSharingTable.GetValidIDAccount(user_id);

                if (id_account > 0)
                {
                    // Without a LoginProtector, a valid shared id does not log anyone in.
                    if (this.LoginProtector != null)
                    {
                        bool canLogin = this.LoginProtector.CanLogin(ip_address);

                        if (canLogin)
                        {
                            Account account = new Account(this.businessCore, id_account);

                            // The account check runs only after the IP check has passed. Both must
                            // allow the login.
                            canLogin = this.LoginProtector.CanLogin(account);

                            if (canLogin)
                            {
                                // The current session is logged out before logging in, so the new
                                // session for the account replaces the anonymous one.
                                BusinessCore.LogOut();
                                Session session = BusinessCore.Login(account);

                                // The account's stored currency becomes active only if it is
                                // positive and enabled for the active language. Otherwise the
                                // currency already in use is kept.
                                if (session.UserAccount.IDCurrency > 0)
                                {
                                    if (BusinessCore.ActiveLanguage.EnabledCurrencies.FindByCurrency(session.UserAccount.IDCurrency) != null)
                                    {
                                        ActualCurrencyID = session.UserAccount.IDCurrency;
                                        BusinessCore.PriceModule.ActiveCurrency = new Currency(BusinessCore, ActualCurrencyID);
                                    }
                                }

                                // Session parameters are updated from the new session before the
                                // "Server" nest is attached to it.
                                UpdateSessionParams(session);

                                session.UserNest = BusinessCore.GetNest("Server");
                            }
                        }
                    }
                }
                else
                    LoginProtector.WriteFailedLogin("shareduserid", user_id, ip_address);
            }
        }

        /// <summary>
        /// Vygeneruje log kód pro přihlášeného uživatele
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public string GetAccountLoginUserID(Account account)
        {
            if (_loginSharingTable != null)
            {
                // Format "N" gives 32 hex digits with no hyphens. The id is registered for the
                // account in the sharing table, and LoginAccountBySharedUserId can later resolve
                // it. Returns null when there is no sharing table. LoginSharingEnabled is not
                // checked here.
                string user_id = Guid.NewGuid().ToString("N");

                _loginSharingTable.RegisterUserID(user_id, account.IDAccount);

                return user_id;
            }

            return null;
        }

        /// <summary>
        /// LayoutByDomain.Debug
        /// </summary>
        /// <returns></returns>
        public bool DebugLayoutByDomain
        {
            get
            {
                // Cached on first read like the sharing switches. Defaults to false when the
                // setting is missing or not recognised.
                if (!_DebugLayoutByDomain.HasValue)
                {
                    _DebugLayoutByDomain = getWebConfigValue("LayoutByDomain.Debug", false);
                }

                return _DebugLayoutByDomain.Value;
            }

        }

        /// <summary>
        /// Načte hodnotu z web.config. Vrátí defValue pokud není nastavena
        /// </summary>
        /// <param name="name">název                          ve formátu "namespace.name"</param>
        /// <param name="defValue">defaultní hodnota</param>
        /// <returns></returns>
        public bool getWebConfigValue(string name, bool defValue)
        {
            // Accepts "1" or "true" (any case) as true, and "0" or "false" (any case) as false.
            // Any other text, such as "yes" or " true" with a space, returns defValue, just as a
            // missing key does.
            object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (val != null)
            {
                if (val.ToString() == "1" || val.ToString().ToLower() == "true")
                    return true;
                else
                    if (val.ToString() == "0" || val.ToString().ToLower() == "false")
                        return false;
            }

            return defValue;
        }

        public string getWebConfigValue(string name, string defValue)
        {
            // Returns the setting exactly as stored, including an empty string. defValue is used
            // only when the key is missing.
            object val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
            if (val != null)
            {
                return val.ToString();
            }
            return defValue;
        }

        //---- LOG ------------------------------------
        public void LogToFile(object value)
        {
            try
            {
                // The FileLog is created on the first call and reused afterwards. MapPath resolves
                // "..\Logs\logfile.log" one level above the current request's folder. It uses the
                // Page's Server when the handler is a Page, and the context's Server otherwise.
                if (_fileLog == null)
                {
                    string path;
                    if (HttpContext.Current.CurrentHandler as System.Web.UI.Page != null)
                        path = (HttpContext.Current.CurrentHandler as System.Web.UI.Page).Server.MapPath(@"..\Logs\logfile.log");
                    else
                        path = HttpContext.Current.Server.MapPath(@"..\Logs\logfile.log");

                    // Implicitne povolit logovani pri vyjimkach (velkost 5000 je pouzita i u ostatnich)
                    _fileLog = new FileLog(path, 5000, LoggingPriority.priorityWarning, FileLog.DEF_MAX_LOG_SIZE);
                }

                // Each entry is the local date and time on one line, then the value text, then
                // blank lines that separate it from the next entry.
                string now = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                string vlog = now + "\n" + value.ToString() + "\n\n\n";

                // Writes are made while holding LogFileLock, so callers sharing that lock object
                // do not interleave their entries. Any failure, including a missing HttpContext or
                // a null value, is swallowed and nothing is written.
                lock (LogFileLock)
                {
                    _fileLog.Write(vlog);
                }
            }
            catch (System.Exception)
            {
            }
        }

        public void LogToEventLog(Exception ex)
        {
            try
            {
                // Writes to the "inShopLogWriter" log, using the request host as the event source.
                // The source is registered on first use; creating an event source usually needs
                // administrative rights, and any failure here is swallowed.
                EventLog eLog = new EventLog("inShopLogWriter");
                Uri normalized = HttpContext.Current.Request.Url;
                eLog.Source = normalized.Host;

                if (!EventLog.SourceExists(eLog.Source))
                    EventLog.CreateEventSource(eLog.Source, "inShopLogWriter");

                // The text is "Error in: " plus the full request URL, followed directly by the
                // detail text from GetDetailException.
                string strText = "Error in: " + normalized.ToString();
                eLog.WriteEntry(strText + GetDetailException(ex), EventLogEntryType.Error);
                eLog = null;
            }
            catch { }		//pri zapisu do event logu selhalo zapsani - je nutne ho 
        }

        /// <summary>
        /// A null object is ignored. An Exception supplies its message and a detailed description.
        /// An Error supplies its LastException message and the GetDetailError text. Anything else
        /// is logged by its ToString with an empty description.
        /// </summary>
        public void LogToDB(object obj)
        {
            if (obj == null)
                return;

            string message = string.Empty;
            string description = string.Empty;
            try
            {
                if (obj is Exception)
                {
                    message = (obj as Exception).Message;
                    description = GetDetailException(obj as Exception);
                }
                else
                    if (obj is Quaretix.InShop.Modules.Error)
                    {
                        message = (obj as Quaretix.InShop.Modules.Error).LastException.Message;
                        description = GetDetailError(obj as Quaretix.InShop.Modules.Error);
                    }
                    else
                    {
                        message = obj.ToString();
                    }


                // Logged as a BusinessLayer entry with Short severity, tagged with the active
                // profile key and the session account id. If there is no profile or session, the
                // exception is caught and the entry is silently dropped.
                MessageLogRequest request = new MessageLogRequest(
                    Quaretix.InShop.Misc.Logging.LogFileIdentifier.BusinessLayer,
                    (int)Quaretix.InShop.Misc.Logging.LogFileSeverity.Short,
                    businessCore.ActiveProfile.PrimaryKey,
                    businessCore.UserSession.IDAccount,
                    message,
                    description
                    );

                logObject.WriteMessage(request);
            }
            catch
            {
            }	//pri zapisu do DB selhalo zapsani - je nutne ho ignorovat
        }

        /// <summary>
        /// Same entry shape as the object overload, but the caller supplies both the message and
        /// the description text.
        /// </summary>
        public void LogToDB(string Message, string Description)
        {
            try
            {
                MessageLogRequest request = new MessageLogRequest(
                    Quaretix.InShop.Misc.Logging.LogFileIdentifier.BusinessLayer,
                    (int)Quaretix.InShop.Misc.Logging.LogFileSeverity.Short,
                    businessCore.ActiveProfile.PrimaryKey,
                    businessCore.UserSession.IDAccount,
                    Message,
                    Description
                    );

                logObject.WriteMessage(request);
            }
            catch
            {
            }	//pri zapisu do DB selhalo zapsani - je nutne ho ignorovat

        }

        /// <summary>
        /// Resolves the module name to an id before logging. A null or empty name, a missing
        /// moduleManager, or a failed lookup leaves the id at 0. A lookup failure goes only to
        /// debug output, and the error is still logged.
        /// </summary>
        public void LogError(Exception ex, int severity, string moduleName, string action)
        {
            int idModule = 0;

            if (moduleName != null && moduleName != string.Empty)
            {
                if (moduleManager != null)
                {
                    try
                    {
                        idModule = moduleManager.GetModuleID(moduleName);
                    }
                    catch (Exception ex2)
                    {
                        System.Diagnostics.Debug.WriteLine("Not found module moduleName: " + moduleName + ". Error: " + ex2.ToString());
                    }
                }
            }

            LogError(ex, severity, idModule, action);
        }

        /// <summary>
        /// Stores the error through the stored procedure "sp_write_log_error", including the full
        /// ex.ToString() text. The account id is 0 when there is no session or account. A failure
        /// of the call itself goes to SetLastError instead of being thrown.
        /// </summary>
        public void LogError(Exception ex, int severity, int idmodule, string action)
        {
            try
            {
                int idaccount = 0;
                if (businessCore.UserSession != null && businessCore.UserSession.UserAccount != null)
                    idaccount = businessCore.UserSession.UserAccount.IDAccount;

                dbEngine.ExecuteNonQuery("sp_write_log_error", CommandType.StoredProcedure, "sp_write_log_error",
                    new SqlParameter[]{
									   new SqlParameter("@intSeverity",severity),
									   new SqlParameter("@intIDModule",idmodule),
									   new SqlParameter("@intIDAccount",idaccount),
									   new SqlParameter("@strAction",action),
									   new SqlParameter("@strError",ex.ToString())
								   });
            }
            catch (Exception e)
            {
                SetLastError(e);
            }
        }

        /// <summary>
        /// Writes a Debug entry only when logObject's minimal priority is not below the Debug
        /// severity level and the message is not empty. The entry has no profile or account and is
        /// timestamped with the current local time.
        /// </summary>
        public void DebugToDB(string message, string description)
        {
            if (logObject.MinimalMessagePriority < (int)Quaretix.InShop.Misc.Logging.LogFileSeverity.Debug)
                return;

            if (message == null || message == string.Empty)
                return;
            try
            {
                MessageLogRequest request = new MessageLogRequest(
                    Quaretix.InShop.Misc.Logging.LogFileIdentifier.Debug,
                    (int)Quaretix.InShop.Misc.Logging.LogFileSeverity.Debug,
                    message, description,
                    System.DateTime.Now,
                    LogRequestType.normal
                    );

                logObject.WriteMessage(request);
            }
            catch
            {
            }	//pri zapisu do DB selhalo zapsani - je nutne ho ignorovat
        }

        #region čas loga (Misc)

        /// <summary>
        /// The timing helpers do nothing when no _timeLog exists, so callers need no null check of
        /// their own.
        /// </summary>
        public void TimeLogStart(string name)
        {
            if (_timeLog != null)
                _timeLog.Start(name);
        }

        public void TimeLogStop(string name)
        {
            if (_timeLog != null)
                _timeLog.Stop(name);
        }

        /// <summary>
        /// Returns an empty string when there is no time log or no longest item.
        /// </summary>
        public string GetLongestTimeLongItem()
        {
            string s = string.Empty;

            if (_timeLog != null)
            {
                TimeLogItem item = _timeLog.GetLongestItem(true);
                if (item != null)
                    s = item.ToString();
            }

            return s;
        }

        /// <summary>
        /// Pads text with spaces to exactly len characters. For example, ("ab", 4) gives "ab  " and
        /// ("abcd", 4) gives "abcd". Longer text is returned whole, so ("abcdef", 4) gives
        /// "abcdef".
        /// </summary>
        private static string formatLen(string text, int len)
        {
            if (text.Length > len)
                return text;
            else
                return (text + new string(' ', len)).Substring(0, len);
        }

        /// <summary>
        /// Returns an empty string when no time log exists. Otherwise it returns the log's own
        /// ToString text.
        /// </summary>
        public string GetFullTimeLog()
        {
            string s = string.Empty;

            if (_timeLog != null)
            {
                s = _timeLog.ToString();
            }

            return s;
        }
        #endregion

        /// <summary>
        /// Builds the message from the immediate caller's frame (frame 1) and logs the description
        /// under it. The file name and line come from debug symbols. Without them the path is null
        /// and the line is 0, and the message still shows the method. Example: "Cart.cs (120) -
        /// AddItem".
        /// </summary>
        public void DebugToDB(string description)
        {
            if (logObject == null)
                return;

            if (logObject.MinimalMessagePriority < (int)Quaretix.InShop.Misc.Logging.LogFileSeverity.Debug)
                return;

            try
            {
                MethodBase met;
                string path;

                StackFrame sf = new StackFrame(1, true);
                met = sf.GetMethod();

                string methodName = (met != null ? met.Name : "");
                path = sf.GetFileName();
                if (path != null)
                    path = Path.GetFileName(path);
                int line = sf.GetFileLineNumber();

                // Placeholder order puts the file first, then the line in brackets, then the
                // method name. A null path prints as empty text.
                string message = String.Format("{1} ({2}) - {0}", methodName, Convert.ToString(path), Convert.ToString(line));
                DebugToDB(message, description);
            }
            catch
            {
            }	//pri zapisu do DB selhalo zapsani - je nutne ho ignorovat
        }

        /// <summary>
        /// The message built from the caller's location is never empty, so this call is still
        /// logged with an empty description.
        /// </summary>
        public void DebugToDB()
        {
            DebugToDB(string.Empty);
        }

 #region Metody starajici se o kontrolu entries posilanych v POST requestech ------------------------------------------------------------
		/// <summary>
		/// Checks all posted entries, not only the existing ones, with no prefix filters.
		/// </summary>
		public Error CheckEntriesValidity(string strConfig, string regType, InShopModuleParametersTable parameters)
		{
			return this.CheckEntriesValidity(strConfig, regType, parameters, false);
		}

		/// <summary>
		/// Passes no prefix filters, so every prefix is checked.
		/// </summary>
		public Error CheckEntriesValidity(string strConfig, string regType, InShopModuleParametersTable parameters, bool onlyExisting)
		{
			return this.CheckEntriesValidity(strConfig, regType, parameters, onlyExisting, null, null);
		}

		/// <summary>
		/// Returns null when every check passes. It also returns null when strConfig is null or
		/// empty, or when the named configuration does not exist (EdbItmNotExists). Obliged fields
		/// are checked first. An empty regType uses the overload without a registration type; any
		/// other value, null included, is passed on. Pattern checks run only if no obliged field is
		/// missing.
		/// </summary>
		public Error CheckEntriesValidity(string strConfig, string regType, InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes, string[] omitPrefixes)
		{
			Error retval = null;

			// checknu povinne hodnoty
			if(strConfig != null && strConfig != string.Empty)
			{
				Tag cfgT = null;
				try
				{
					cfgT = (Tag)this.GetConfig(strConfig);
				}
				catch(EdbItmNotExists)
				{
					//o.k. nemame cfg
				}
				if(cfgT != null)
				{
					if(regType == string.Empty)
						retval = this.CheckObligedEntries(cfgT, parameters, onlyExisting, onlyPrefixes, omitPrefixes);
					else
						retval = this.CheckObligedEntries(cfgT, regType, parameters, onlyExisting, onlyPrefixes, omitPrefixes);
					if(retval == null)
					{
						//checknu hodnoty
						bool checkValidityEnabled = false;
						// Pattern checking is on when the tag's "checkvalidity" property is true.
						// If that property is missing or false, the session value "validatezip"
						// decides, and a missing value means off. The omitPrefixes filter is not
						// passed to CheckValidity.
						TagProperties propCheckValidity = cfgT.GetTagProperty("checkvalidity");
						if(propCheckValidity != null && 
						   (bool)propCheckValidity.GetTagPropertyValue())
							checkValidityEnabled = true;
						else
						{
							// zkusime pres session
							object loadObj = LoadDataFromSession("validatezip");
							if(loadObj != null)
								checkValidityEnabled = StaticFunctions.ConvertToBool(loadObj, false);
						}
						if(checkValidityEnabled)
						{
							retval = this.CheckValidity(parameters, onlyExisting, onlyPrefixes);
						}							
					}
				}
			}

			return retval;
		}

		/// <summary>
		/// Email variant of CheckEntriesValidity: only fields ending in ".email" are considered,
		/// and the first acceptable one is enough. Only that field is then checked against its
		/// pattern, and only when "checkvalidity" is true. There is no session fallback. When no
		/// email field was found, CheckFieldValidity returns null.
		/// </summary>
		public Error CheckEntriesEmailValidity(string strConfig, string regType, InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes)
		{
			Error retval = null;

			// checknu povinne hodnoty
			if(strConfig != null && strConfig != string.Empty)
			{
				Tag cfgT = null;
				try
				{
					cfgT = (Tag)this.GetConfig(strConfig);
				}
				catch(EdbItmNotExists)
				{
					//o.k. nemame cfg
				}
				if(cfgT != null)
				{
					string foundField;
					if(regType == string.Empty)
						retval = this.CheckObligedEmailEntries(cfgT, parameters, onlyExisting, onlyPrefixes, true, out foundField);
					else
						retval = this.CheckObligedEmailEntries(cfgT, regType, parameters, onlyExisting, onlyPrefixes, true, out foundField);
					if(retval == null)
					{
						//checknu hodnoty
						TagProperties propCheckValidity = cfgT.GetTagProperty("checkvalidity");
						if(propCheckValidity != null &&	(bool)propCheckValidity.GetTagPropertyValue())
						{
							retval = this.CheckFieldValidity(parameters, foundField);
						}							
					}
				}
			}

			return retval;
		}



		/// <summary>
		/// Checks every posted parameter, with no prefix filter.
		/// </summary>
		public Error CheckValidity(InShopModuleParametersTable parameters)
		{
			return this.CheckValidity(parameters, false, null);
		}

		/// <summary>
		/// Rule keys in "Shop.InputValidation" are field-name endings and the values are regular
		/// expressions. Each posted parameter is tested against each rule whose key its name ends
		/// with, ignoring case and without requiring a dot. For example, key "email" matches both
		/// "Subject.Email" and "SecondaryEmail". After the field rules, the zip code is checked
		/// against the target country's mask.
		/// </summary>
		public Error CheckValidity(InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes)
		{
			Error retval = null;

			Hashtable hash = this.configManager.ReadValues("Shop.InputValidation");
			if(hash != null)
			{
				foreach(DictionaryEntry item in parameters)
				{
					foreach(DictionaryEntry regexpItem in hash)
					{
						string fieldName = item.Key.ToString();
						// jeste fieldname rozparsovat na prefix, pokud byl nastaven onlyPrefixes a je tam prefix, tak ong
						if(onlyPrefixes != null)
						{
							string prefix = this.getPrefix(fieldName);
							if(!this.ArrayContains(onlyPrefixes, prefix))
							{
								continue;
							}
						}
						if(item.Key.ToString().ToLower().EndsWith(regexpItem.Key.ToString().ToLower()))
						{
							bool bDo = false;
							// An optional "<field>_dependant" parameter controls whether a field
							// is checked. A plain value such as "Company" means the field is
							// checked only when that parameter is defined. "Country&CZ&SK" means
							// the field is checked only when Country's value equals CZ or SK,
							// ignoring case. Without a dependant parameter, the field is checked
							// only when its value is not empty.
							string dependantKey = item.Key.ToString() + "_dependant";
							if(parameters.IsDefined(dependantKey, string.Empty))
							{
								// vyparsovat
								string depValue = parameters[dependantKey].ToString();
								int andIndex = depValue.IndexOf("&");
								if(andIndex < 0)
								{
									if(!parameters.IsDefined(depValue, string.Empty))
										bDo = false;
									else
										bDo = true;
								}
								else
								{
									string[] depParams = depValue.Split('&');
									if(parameters.IsDefined(depParams[0], string.Empty))
									{
										for(int i = 1; i < depParams.Length; i++)
										{
											if(string.Compare(depParams[i],	parameters[depParams[0]].ToString(), true) != 0)
												bDo = false;
											else
											{
												bDo = true;
												break;
											}
										}
									}
									else
										bDo = false;
								}
							}
							else
							{
								if((string)item.Value != string.Empty)
									bDo = true;
							}

							// The value is trimmed before matching, and an unanchored pattern can
							// match anywhere in it. Each failure appends the field name and sets
							// ENotValidEntry as LastException. A field matched by several rules
							// can be listed more than once.
							if(bDo && !System.Text.RegularExpressions.Regex.IsMatch(item.Value.ToString().Trim(), 
																					regexpItem.Value.ToString()))
							{
								if(retval == null)
									retval = new Error();
								if(retval.UserArray == null)
									retval.UserArray = new ArrayList();
								retval.LastException = new ENotValidEntry();
								retval.UserArray.Add(item.Key.ToString());
							}
						}
					}
				}


				// The zip check is skipped when there is no target country. The sources are tried
				// in order: DeliveryAddress.ZipCode, then Subject.DeliveryAddress.ZipCode. If the
				// zip is still empty, or an anonymous user's primary address is configured as
				// "invoiceaddress", InvoiceAddress.ZipCode is tried, then
				// Subject.InvoiceAddress.ZipCode or, failing that, Subject.ContactAddress.ZipCode.
				// The country is always taken from the same address as the chosen zip.
				Country foundedCountry = this.businessCore.PriceModule.TargetCountry;
				Country usedCountry = foundedCountry;
				if (foundedCountry != null)
				{

					string zipCode=(string)parameters.GetValue("DeliveryAddress.ZipCode", typeof(string), string.Empty);
					string zipCodeField="DeliveryAddress.ZipCode";
					usedCountry = this.getCountry(parameters, "DeliveryAddress", foundedCountry);
					if (string.IsNullOrEmpty(zipCode)  && parameters.IsDefinedEx("Subject.DeliveryAddress.ZipCode", string.Empty))
					{
						zipCode = (string)parameters.GetValue("Subject.DeliveryAddress.ZipCode", typeof(string), string.Empty);
						zipCodeField = "Subject.DeliveryAddress.ZipCode";
						usedCountry=this.getCountry(parameters, "Subject.DeliveryAddress", foundedCountry);
					}

					// For anonymous users, a PrimaryAddressForUnregistered setting of
					// "invoiceaddress" makes a non-empty invoice zip win over the delivery zip.
					bool given_invoiceAddress_anonymous = false;
					if (IsAnonymousUser)
						given_invoiceAddress_anonymous = GetConfigValue("ShowData", "PrimaryAddressForUnregistered", typeof(string), string.Empty).ToString().ToLower() == "invoiceaddress";
					if (string.IsNullOrEmpty(zipCode) || given_invoiceAddress_anonymous)
					{
						string zipCode2 = (string)parameters.GetValue("InvoiceAddress.ZipCode", typeof(string), string.Empty);
						if (!string.IsNullOrEmpty(zipCode2))
						{
							zipCode = zipCode2;
							zipCodeField="InvoiceAddress.ZipCode";
							usedCountry=this.getCountry(parameters, "InvoiceAddress", foundedCountry);
						}
						else
							if (parameters.IsDefined("Subject.InvoiceAddress.ZipCode", string.Empty))
							{
								zipCode2 = (string)parameters.GetValue("Subject.InvoiceAddress.ZipCode", typeof(string), string.Empty);
								if (!string.IsNullOrEmpty(zipCode2))
								{
									zipCode = zipCode2;
									zipCodeField="Subject.InvoiceAddress.ZipCode";
									usedCountry=this.getCountry(parameters, "Subject.InvoiceAddress", foundedCountry);
								}
							}

							else if (parameters.IsDefined("Subject.ContactAddress.ZipCode", string.Empty))
							{
								zipCode2 = (string)parameters.GetValue("Subject.ContactAddress.ZipCode", typeof(string), string.Empty);
								if (!string.IsNullOrEmpty(zipCode2))
								{
									zipCodeField="Subject.ContactAddress.ZipCode";
									zipCode = zipCode2;
									usedCountry=this.getCountry(parameters, "Subject.ContactAddress", foundedCountry);
								}
							}
					}

					
					// The mask key is "ZipCode_Country_" plus the country's text code, for example
					// "ZipCode_Country_CZ". A missing or empty mask, or an empty zip, skips the
					// check. A failure sets ENotValidZipForCountry as LastException, replacing any
					// earlier exception, while field names added earlier stay in UserArray.
					if (hash.ContainsKey("ZipCode_Country_" + usedCountry.TextCode))
					{
						string zipCodeMask = hash["ZipCode_Country_" + usedCountry.TextCode].ToString();
						if (!string.IsNullOrEmpty(zipCodeMask))
						{
							if (!string.IsNullOrEmpty(zipCode))
							{
								if (!System.Text.RegularExpressions.Regex.IsMatch(zipCode, zipCodeMask))
								{
									if (retval == null)
										retval = new Error();
									if (retval.UserArray == null)
										retval.UserArray = new ArrayList();
									retval.LastException = new ENotValidZipForCountry();
									retval.UserArray.Add(zipCodeField);
								}
							}
						}
					}
				}
			}

			return retval;
		}

		/// <summary>
		/// Returns null when no field name is given. Otherwise it reads the field's value from the
		/// parameters and checks it against the matching rules.
		/// </summary>
		public Error CheckFieldValidity(InShopModuleParametersTable parameters, string fieldName)
		{
			Error retval = null;

			if (string.IsNullOrEmpty(fieldName))
				return retval;

			string fieldValue = (string)parameters.GetValue(fieldName, typeof(string), string.Empty);

			return this.CheckFieldValidity(fieldName, fieldValue);
		}

		/// <summary>
		/// A rule applies when its key equals the field name or the field name ends with "." plus
		/// the key, ignoring case. So "email" matches "Subject.Email" but not "SecondaryEmail".
		/// Unlike CheckValidity, the value is not trimmed, rules with an empty pattern are skipped,
		/// and fieldValue must not be null because Regex.IsMatch throws on null.
		/// </summary>
		public Error CheckFieldValidity(string fieldName, string fieldValue)
		{
			Error retval = null;

			Hashtable hash = this.configManager.ReadValues("Shop.InputValidation");
			if(hash != null)
			{
				string fieldNameL = fieldName.ToLower();
				foreach (DictionaryEntry regexpItem in hash)
				{
					string matchFieldName = regexpItem.Key.ToString().ToLower();
					if (matchFieldName == fieldNameL || fieldNameL.EndsWith("."+matchFieldName))
					{
						string regExp = regexpItem.Value.ToString();
						if (!string.IsNullOrEmpty(regExp))
						{
							bool isOk=System.Text.RegularExpressions.Regex.IsMatch(fieldValue, regExp);
								
							if (!isOk)
							{
								if (retval == null)
									retval = new Error();
								if (retval.UserArray == null)
									retval.UserArray = new ArrayList();
								retval.LastException = new ENotValidEntry();
								retval.UserArray.Add(fieldName);
							}
						}
					}
				}
			}

			return retval;
		}

		/// <summary>
		/// Reads the country from "&lt;prefix&gt;.country". A
		/// "&lt;prefix&gt;.CountryValidationAddress" parameter can redirect the lookup to another
		/// address. For example, if DeliveryAddress.CountryValidationAddress is "InvoiceAddress",
		/// then "InvoiceAddress.country" is read. An unknown or empty country name returns
		/// defCountry.
		/// </summary>
		private Country getCountry(InShopModuleParametersTable parameters, string addressPrefix, Country defCountry)
		{
			string prefix = addressPrefix;
			if (parameters.IsDefined(addressPrefix + ".CountryValidationAddress", string.Empty))
				prefix = (string)parameters.GetValue(addressPrefix + ".CountryValidationAddress", typeof(string), string.Empty);

			if (!prefix.EndsWith("."))
				prefix += ".";

			string countryField=prefix+"country";

			string countryName = (string)parameters.GetValue(countryField, typeof(string), string.Empty);
			if (!string.IsNullOrEmpty(countryName))
			{
				Country foundCountry = this.FindCountryByName(countryName);
				if (foundCountry != null)
					return foundCountry;
			}

			return defCountry;
		}
		
		/// <summary>
		/// Looks through the enabled countries and returns the first whose text code or name equals
		/// StrName, ignoring case. Returns null when none matches. An empty name is treated as
		/// "CZ".
		/// </summary>
		private Country FindCountryByName(string StrName)
		{
			if (string.IsNullOrEmpty(StrName))
				StrName = "CZ";

			CountryCollection countries = this.infrastructure.BusinessCore.GetEnabledCountries();
			Country country = null;
			for (int index = 0; index < countries.Count; index++)
			{
				country = countries[index];
				if ((country.TextCode != null && country.TextCode.Equals(StrName, StringComparison.InvariantCultureIgnoreCase)) || (country.Name != null && country.Name.Equals(StrName, StringComparison.InvariantCultureIgnoreCase)))
				{
					return country;
				}
			}
			return null;
		}

		private Error CheckObligedEntries(Tag config, InShopModuleParametersTable parameters)
		{
			return this.CheckObligedEntries(config, parameters, false);
		}

		private Error CheckObligedEntries(Tag config, InShopModuleParametersTable parameters, bool onlyExisting)
		{
			return this.CheckObligedEntries(config, parameters, onlyExisting, null, null);
		}

		/// <summary>
		/// Each tag property names a field, and its boolean value marks the field as obliged. An
		/// "OmitFields" parameter can be a string array or a ';'-separated string, such as
		/// "A.Email;A.Phone". With onlyExisting, fields that were not posted are skipped. Fields
		/// whose prefix is empty pass the onlyPrefixes filter. The "checkvalidity" property is a
		/// switch, not a field, so it is never reported as missing.
		/// </summary>
		private Error CheckObligedEntries(Tag config, InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes, string[] omitPrefixes)
		{
			Error retval = null;

			string[] omitFields = null;
			if (parameters.ContainsKey("OmitFields"))
			{
				object omObject = parameters["OmitFields"];
				if (omObject is string[])
					omitFields = (string[])omObject;
				else
					if (omObject is string)
					{
						string s = (string)omObject;
						if (!string.IsNullOrEmpty(s))
						{
							omitFields = s.Split(';');
						}
					}
			}

			for (int i = 0; i < config.TagProperties.Count; i++)
			{
				string fieldName = config.TagProperties[i].Name;

				if (onlyExisting && !parameters.ContainsKey(fieldName))
				{
					// nebud to checkovat
				}
				else
				{
					if (omitFields != null && this.ArrayContains(omitFields, fieldName))
						continue;
					string prefix;
					if (onlyPrefixes != null)
					{
						prefix = this.getPrefix(fieldName);
						if (!string.IsNullOrEmpty(prefix) && !this.ArrayContains(onlyPrefixes, prefix))
							continue;
					}
					if (omitPrefixes != null)
					{
						prefix = this.getPrefix(fieldName);
						if (!string.IsNullOrEmpty(prefix) && this.ArrayContains(omitPrefixes, prefix))
							continue;
						// a pripadne prefix.prefix, tedy "Subject.DeliveryAddress.Country" nebo "DeliveryAddress.Country"
						prefix = this.getPrefix2(fieldName);
						if (!string.IsNullOrEmpty(prefix) && this.ArrayContains(omitPrefixes, prefix))
							continue;
					}

					if (
						((bool)config.TagProperties[i].GetTagPropertyValue())
						&& !parameters.IsDefinedEx(fieldName, string.Empty)
						&& config.TagProperties[i].Name.ToLower() != "checkvalidity"
						)
					{
						if (retval == null)
							retval = new Error();
						if (retval.UserArray == null)
							retval.UserArray = new ArrayList();
						// Every missing obliged field is collected in UserArray, with
						// EMissingEntry as the single LastException.
						retval.LastException = new EMissingEntry();
						retval.UserArray.Add(config.TagProperties[i].Name);
					}
				}
			}

			return retval;
		}

		/// <summary>
		/// Same filters as CheckObligedEntries, but there is no OmitFields or omitPrefixes
		/// handling, and only email fields count. Here a field with an empty prefix passes
		/// onlyPrefixes only if the array contains that empty prefix.
		/// </summary>
		private Error CheckObligedEmailEntries(Tag config, InShopModuleParametersTable parameters, bool onlyExisting, string[] onlyPrefixes, bool oneIsEnough, out string foundField)
		{
			Error retval = null;

			string[] omitFields = null;
			foundField = null;

			for (int i = 0; i < config.TagProperties.Count; i++)
			{
				string fieldName = config.TagProperties[i].Name;

				if (onlyExisting && !parameters.ContainsKey(fieldName))
				{
					// nebud to checkovat
				}
				else
				{
					if (omitFields != null && this.ArrayContains(omitFields, fieldName))
						continue;
					string prefix;
					if (onlyPrefixes != null)
					{
						prefix = this.getPrefix(fieldName);
						if (!this.ArrayContains(onlyPrefixes, prefix))
							continue;
					}

					if (!this.isEmailEntry(fieldName))
						continue;

					if (
						((bool)config.TagProperties[i].GetTagPropertyValue())
						&& !parameters.IsDefinedEx(fieldName, string.Empty)
						&& config.TagProperties[i].Name.ToLower() != "checkvalidity"
						)
					{
						if (retval == null)
							retval = new Error();
						if (retval.UserArray == null)
							retval.UserArray = new ArrayList();
						retval.LastException = new EMissingEntry();
						retval.UserArray.Add(config.TagProperties[i].Name);
					}
					else
					{
						// With oneIsEnough, the first email field that is defined or not obliged
						// ends the check with success and is returned in foundField. This discards
						// errors recorded for earlier email fields. For example, a missing obliged
						// A.Email followed by a filled B.Email returns null with foundField
						// "B.Email".
						if (oneIsEnough)
						{
							foundField = fieldName;
							return null;
						}
					}
				}
			}

			return retval;
		}

		/// <summary>
		/// True only for names ending in ".email", ignoring case. "Subject.Email" qualifies, but a
		/// bare "Email" has no dot and does not.
		/// </summary>
		private bool isEmailEntry(string fieldName)
		{
			if (string.IsNullOrEmpty(fieldName))
				return false;
			else
				if (fieldName.ToLower().EndsWith(".email"))
					return true;
			return false;
		}
		#endregion

	}
}
