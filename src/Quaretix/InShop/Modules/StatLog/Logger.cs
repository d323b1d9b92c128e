/*
 * Records shop visits and visitor actions in a statistics database through stored procedures, with
 * visit state kept in the user's session. LogAction is the entry point: getActionInfo merges the
 * caller's data with the shop's current product, level, campaign, account and request values, and
 * getIDActionByName maps the action name to a LogActionEnum code. Actions with NoLog=1 or an
 * unknown code are dropped before anything is written. On the first logged action of a session,
 * initVisit sets the "visited" cookie, takes a new visit ID under a process-wide lock and writes
 * the visit row; every action then goes through callDBLogAction. The session keys "Log-IDVisit",
 * "Log-IDAccount" and "Log-IsNewRegistration" link the calls, and a changed account on a
 * registered user triggers updateVisitAccount. GetCountryCodeByIP is a separate lookup.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Threading;
using System.Web;
using Quaretix.InShop.DatabaseLayer;
using System.Linq;

namespace Quaretix.InShop.Modules.StatLog
{
    enum LogActionEnum
    {
        home = 0,
        category = 1,
        product = 2,
        simplesearch = 3,
        detailsearch = 4,
        additemtocart = 5,
        visitpage = 6,
        entershoppingcart = 7,
        newcustomerregistration = 8,
        customerlogin = 9,
        entercheckout = 10,
        submitcheckout = 11,
        unknown = 12,
        blockedaccount = 13,
        passwordchange = 14,
        passwordresetrequest = 15,
        passwordreset = 16,
        customeredit = 17,
        openmailing = 99,
        unsubscribemailing = 100
    }


    /// <summary>
    /// Keeps no per-visit state in its fields; everything tied to a visit lives in session or
    /// cookies reached through fInfrastructure.
    /// </summary>
    public class Logger : IStatLogger
    {
        #region Private members
        Quaretix.InShop.Modules.InShopModuleInfrastructure fInfrastructure;
        /// <summary>
        /// Static, so one lock is shared by every Logger instance in the process and serialises
        /// calls to VLOG_spGetNewVisitID.
        /// </summary>
        static object _newIDLocker = new object();


        //bots list
        private string [] robots = new string [] {
	            "googlebot",
	            "seznambot",
	            "msnbot",
                        "alexa",
                        "yahoo!",
                        "speedy+spider",
                        "intelix",
                        "kalooga",
                        "naverbot",
                        "bingbot",
                        "facebookexternalhit",
                        "stackrambler",
                        "morfeo.centrum",
                        "holmes",
                        "msrbot",
                        "mmcrawler",
                        "adsbot-google",
                        "gigabot",
                        "yetibot",
                        "ia_archiver",
                        "jyxobot",
                        "webarchiv.cz_bot",
                        "egothor",
                        "twiceler",
                        "+rv:",
                        "+exabot",
                        "snapbot",
                        "mj12bot",
                        "cazoodlebot",
                        "nrsbot",
                        "voyager",
                        "ccubee",
                        "ask+jeeves/teoma",
                        "rgnutch",
                        "pluggd/nutch",
                        "vadixbot",
                        "heritrix",
                        "beast/nutch",
                        "cydralspider",
                        "sitemap+generator",
                        "sitemaps+generator",
                        "gaisbot",
                        "visbot",
                        "surveybot",
                        "kompassbot",
                        "disco/nutch",
                        "ask jeeves",
                        "ask+jeeves",
                        "netcraft",
                        "harvest",
                        "compatible;+indy+library", 
                        "crawler",
                        "zoohoobot",
                        "+pogodak.co.yu",
                        "w3c-checklink",
                        "spider",
                        "bot/",
                        "bot+",
                        "bot)"
        };

        /// <summary>
        /// Lowercases the user agent and returns the 1-based position of the first robot fragment
        /// it contains, or 0 when there is no request or user agent or nothing matches. Earlier
        /// entries win, so a generic fragment such as "spider" only counts when no more specific
        /// entry matched, and reordering the list changes the stored codes. Example: a user agent
        /// containing "Googlebot/2.1" lowercases to contain "googlebot" and returns 1.
        /// </summary>
        private int getRobotIndex()
        {
            if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.UserAgent != null)
            {
                string userAgent = HttpContext.Current.Request.UserAgent.ToLower();

                int i = 0;
                foreach (string s in robots)
                {
                    // Incrementing before the test makes the first entry 1, leaving 0 free for
                    // "not a robot".
                    i++;
                    if (userAgent.Contains(s))
                        return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Checks for cookie and returns new ID of visit in the log
        /// </summary>
        /// <returns></returns>
        int initVisit(InternalActionInfo info)
        {
            // Unlike getRobotIndex, this method does not check HttpContext.Current, so it needs a
            // live request. The visitor counts as old when a "visited" cookie arrives with a
            // non-empty value. The method returns the new visit ID, or -1 when no ID could be
            // obtained.
            if (HttpContext.Current.Request.Cookies["visited"] != null)
            {
                var cookie = HttpContext.Current.Request.Cookies["visited"].Value;
                info.isOldVisitor = (cookie != null && cookie != "") ? true : false;
            }
            else
            {
                info.isOldVisitor = false;
            }

            info.Robot = getRobotIndex();


            // Rewritten on every new visit, so the two-year expiry runs from the latest visit
            // start, and its value "1" makes the next visit count as an old visitor.
            HttpCookie visitedCookie = new HttpCookie("visited");
            visitedCookie.Path = "/";
            visitedCookie.Value = "1";
            visitedCookie.Expires = DateTime.Now.AddYears(2);
            visitedCookie.HttpOnly = true;
            HttpContext.Current.Response.SetCookie(visitedCookie);

            // Stays -1 when the lock is not obtained within 1000 ms or the reader yields no row;
            // then no visit row is written.
            int newID = -1;

            //id má svůj thread-safe generátor

            if (Monitor.TryEnter(_newIDLocker, 1000))
            {
                // The lock covers only the ID query, and the finally block releases it even when
                // the query throws.
                try
                {
                    string cmdText = "VLOG_spGetNewVisitID";
                    // Uses a timeout value of 5; the first column of the first row is taken as the
                    // new ID.
                    using (SqlDataReader reader = fInfrastructure.DBEngine.ExecuteReaderWithTimeout(CommandType.StoredProcedure, cmdText, 5))
                    {
                        if (!reader.IsClosed)
                        {
                            if (reader.Read())
                            {
                                newID = Convert.ToInt32(reader[0]);
                            }
                            reader.Close();
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(_newIDLocker);
                }
            }
            // Only a positive ID counts; zero or a negative value from the procedure means no
            // visit row and no session entries.
            if (newID > 0)
            {
                info.IDVisit = newID;

                var parList = new List<SqlParameter>();
                SqlParameter parameter;

                parameter = new SqlParameter("@IDVisit", SqlDbType.Int);
                parameter.Value = info.IDVisit;
                parList.Add(parameter);

                parameter = new SqlParameter("@entryPoint", SqlDbType.Int);
                parameter.Value = (int)info.IDAction;
                parList.Add(parameter);
 
                parameter = new SqlParameter("@entryPointIDItem", SqlDbType.Int);
                // The entry item depends on the first action: a category action stores IDLevel, a
                // product action stores IDItem, anything else 0. Example: first action product
                // with IDItem 42 gives @entryPointIDItem 42.
                switch (info.IDAction)
                {
                    case LogActionEnum.category:
                        parameter.Value = info.IDLevel;
                        break;
                    case LogActionEnum.product:
                        parameter.Value = info.IDItem;
                        break;
                    default:
                        parameter.Value = 0;
                        break;

                }
                parList.Add(parameter);

                string referer = info.Referer;
                // getActionInfo caps the referer at 1000 characters; here it is cut further to the
                // 255 of the NVarChar parameter, and the campaign to 50.
                if (referer != null && referer.Length > 255) referer = referer.Substring(0, 255);

                string campaign = info.Campaign;
                if (campaign != null && campaign.Length > 50) campaign = campaign.Substring(0, 50);

                parameter = new SqlParameter("@IPAddress", SqlDbType.NVarChar, 255);
                parameter.Value = info.IPAddress;
                parList.Add(parameter);

                parameter = new SqlParameter("@isRegistered", SqlDbType.Bit);
                parameter.Value = info.isRegistered;
                parList.Add(parameter);

                parameter = new SqlParameter("@Referer", SqlDbType.NVarChar, 255);
                parameter.Value = referer;
                parList.Add(parameter);

                parameter = new SqlParameter("@Account", SqlDbType.Int);
                parameter.Value = info.IDAccount;
                parList.Add(parameter);

                parameter = new SqlParameter("@AccountPartner", SqlDbType.Int);
                parameter.Value = info.IDAccountPartner;
                parList.Add(parameter);    

                parameter = new SqlParameter("@Profile", SqlDbType.Int);
                parameter.Value = info.IDProfile;
                parList.Add(parameter);

                parameter = new SqlParameter("@Campaign", SqlDbType.NVarChar, 50);
                parameter.Value = campaign;
                parList.Add(parameter);

                parameter = new SqlParameter("@isOldVisitor", SqlDbType.Bit);
                parameter.Value = info.isOldVisitor;
                parList.Add(parameter);

                parameter = new SqlParameter("@Robot", SqlDbType.Int);
                parameter.Value = info.Robot;
                parList.Add(parameter);

                // The mailing address parameter is added only for a non-empty campaign with a
                // positive address ID; otherwise it is left out of the call altogether.
                if (!String.IsNullOrEmpty(campaign))
                {
                    int idMail = info.IDMailingAddress;

                    if (idMail > 0)
                    {
                        parameter = new SqlParameter("@intIDMailingAddress", SqlDbType.Int);
                        parameter.Value = idMail;
                        parList.Add(parameter);
                    }
                }

                // Writes the visit row with a timeout value of 2. If it throws, the exception
                // reaches LogAction's catch before the session keys below are set, so the next
                // action tries to start a visit again.
                int resID = Convert.ToInt32(fInfrastructure.DBEngine.ExecuteScalarWithTimeout("VLOG_spAddVisit", CommandType.StoredProcedure, "VLOG_spAddVisit",2,parList.ToArray()));

                //save the IDVisit to session
                fInfrastructure.BaseShopManager.SaveDataToSession("Log-IDVisit", info.IDVisit);
                var t = fInfrastructure.BaseShopManager.LoadDataFromSession("Log-IDVisit");
                //save the current IDAccount to session
                fInfrastructure.BaseShopManager.SaveDataToSession("Log-IDAccount", info.IDAccount);
            }

            // Returns -1 or the new ID; LogAction stores it in the action info either way.
            return newID;
        }
        
        /// <summary>
        /// Stock procedura pro scalar Visit Action s timeoutem
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        bool callDBLogAction(InternalActionInfo info)
        {
            // The eleven parameters are addressed by index below, so their order here and the
            // assignments must stay in step. The method returns true whenever the call completes;
            // failures propagate as exceptions to LogAction.
            SqlParameter[] parameters = 
            {
                new SqlParameter("@IDVisit", SqlDbType.Int),
                new SqlParameter("@Action", SqlDbType.Int),

                new SqlParameter("@IDProduct", SqlDbType.Int),
                new SqlParameter("@IDLevel", SqlDbType.Int),
                new SqlParameter("@IDAccount", SqlDbType.Int),

                new SqlParameter("@Par1", SqlDbType.Int),
                new SqlParameter("@Par2", SqlDbType.Int),
                new SqlParameter("@Par3", SqlDbType.Int),
                new SqlParameter("@numValue1", SqlDbType.Float),
                new SqlParameter("@strValue1", SqlDbType.NVarChar, 255),

                new SqlParameter("@Result", SqlDbType.Bit)
            };

            parameters[0].Value = info.IDVisit;
            parameters[1].Value = (int)info.IDAction;

            parameters[2].Value = info.IDItem;
            parameters[3].Value = info.IDLevel;
            parameters[4].Value = info.IDAccount;

            parameters[5].Value = info.Par1;
            parameters[6].Value = info.Par2;
            parameters[7].Value = info.Par3;

            // AddedCount goes into the float @numValue1.
            parameters[8].Value = info.AddedCount;

            if (info.Remark != null && info.Remark.Length > 255)
            {
                //remark is limited to 255 chars on stored proc side
                parameters[9].Value = info.Remark.Substring(1, 255);
            }
            else
            {
                parameters[9].Value = info.Remark;
            }

            // ActionResult is sent as the bit @Result.
            parameters[10].Value = info.ActionResult;

            int resID = Convert.ToInt32(fInfrastructure.DBEngine.ExecuteScalarWithTimeout("VLOG_spAddVisitAction", CommandType.StoredProcedure, "VLOG_spAddVisitAction", 2, parameters));
            return true;
        }

        /// <summary>
        /// Vrací ID akce určené v logu v závislosti na textovém popisu
        /// </summary>
        /// <param name="actionName"></param>
        /// <returns></returns>
        LogActionEnum getIDActionByName(string actionName, LogActionInfo info)
        {
            // Lowercasing makes the match case-insensitive; a null name throws, which LogAction
            // catches. Several aliases map to one code, and any unmatched name gives unknown,
            // which LogAction drops without writing anything.
            switch (actionName.ToLower())
            {
                case "home": return LogActionEnum.home;
                case "dochangelevel": return LogActionEnum.category;
                case "doviewproductdetail": return LogActionEnum.product;
                case "dosearch":
                    {
                        // Par1 decides the search type: 0 is a simple search, any other value a
                        // detailed one. Example: Par1 = 3 gives detailsearch.
                        if (info.Par1 == 0) //jedná se o běžné hledání
                        {
                            return LogActionEnum.simplesearch;
                        }
                        else //detailní hledání
                        {
                            return LogActionEnum.detailsearch;
                        }
                    }

                case "addproducttocart":
                case "addallproductstocart":
                case "addtocart":
                case "addquickordertocart":
                case "addconfigurableassemblytocart":
                    return LogActionEnum.additemtocart;

                case "doregisternewsubject": return LogActionEnum.newcustomerregistration;
                case "dologin": return LogActionEnum.customerlogin;
                case "doeditsubject": return LogActionEnum.customeredit;

                case "showshoppingcart": return LogActionEnum.entershoppingcart;
                case "showcheckout": return LogActionEnum.entercheckout;
                case "dosubmitorder":
                case "submitorder":
                    return LogActionEnum.submitcheckout;

                case "blockedaccount":
                case "blockingaccount":
                    return LogActionEnum.blockedaccount;

                case "passwordchange":
                    return LogActionEnum.passwordchange;

                case "passwordresetrequest":
                case "passwordresetrequested":
                    return LogActionEnum.passwordresetrequest;

                case "passwordreset":
                    return LogActionEnum.passwordreset;

                case "openmailing": return LogActionEnum.openmailing;
                case "newsunsubscribe":
                case "unsubscribemailing":
                    return LogActionEnum.unsubscribemailing;
                default: return LogActionEnum.unknown;
            }
        }

        /// <summary>
        /// Vrací nově vytvořenou instanci InternalActionInfo s naplněnými hodnotami
        /// </summary>
        /// <param name="action"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        InternalActionInfo getActionInfo(string action, LogActionInfo info)
        {
            // Builds a new info object instead of changing the caller's, merging explicit values
            // from info with the shop's current state.
            InternalActionInfo ia = new InternalActionInfo();

            // Requires UserSession.UserAccount to be present; otherwise this throws and LogAction
            // records the error.
            ia.IDAccount = fInfrastructure.BusinessCore.UserSession.UserAccount.IDAccount;
            // The partner account is always 0 on this path.
            ia.IDAccountPartner = 0;

            ia.IPAddress = fInfrastructure.BaseShopManager.ClientIPAddress;

            ia.isRegistered = !fInfrastructure.BaseShopManager.IsAnonymousUser;


            ia.IDProfile = fInfrastructure.BaseShopManager.ActualProfileID;


            //info.IDItem has higher priority, this way we can log product that is not current when we're viewing product by specific URL
            //ie. /xyz.html while this product does not belong to any particular category
            if (info.IDItem == 0)
            {
                ia.IDItem = fInfrastructure.BaseShopManager.ActualProductID;
            }
            else
            {
                ia.IDItem = info.IDItem;
            }

            // Same rule as IDItem: 0 means no level was given, so the shop's current level is
            // used.
            if (info.IDLevel == 0)
            {
                ia.IDLevel = fInfrastructure.BaseShopManager.ActualLevelID;
            }
            else
            {
                ia.IDLevel = info.IDLevel;
            }


            ia.Remark = info.Remark;

            ia.Campaign = fInfrastructure.BaseShopManager.ActualCampaign;
            ia.IDMailingAddress = fInfrastructure.BaseShopManager.IDMailAddress;

            // Trimmed to 255 before it can be copied into Campaign below, so a campaign taken from
            // the remark is at most 255 characters here and is cut to 50 in initVisit.
            if (ia.Remark != null && ia.Remark.Length > 255)
                ia.Remark = ia.Remark.Substring(0, 255);

            // Mapped before the mailing checks below, which depend on the resulting code.
            ia.IDAction = getIDActionByName(action, info);

            // Mailing actions fall back to the remark as campaign. Example: action "openmailing",
            // ActualCampaign empty, Remark "spring" gives Campaign "spring".
            if (ia.IDAction == LogActionEnum.openmailing || ia.IDAction == LogActionEnum.unsubscribemailing)
            {
                if (String.IsNullOrEmpty(ia.Campaign))
                {
                    ia.Campaign = ia.Remark;
                }
            }

            // With a campaign but no positive mailing address ID from the shop, Par3 supplies the
            // address ID.
            if (ia.IDMailingAddress <= 0 && !String.IsNullOrEmpty(ia.Campaign))
            {
                ia.IDMailingAddress = info.Par3;
            }


            ia.AddedCount = info.AddedCount;
            ia.ActionResult = info.ActionResult;

            ia.Par1 = info.Par1;
            ia.Par2 = info.Par2;
            ia.Par3 = info.Par3;

            // Without a page, isNoLog stays false and Referer stays null.
            if (fInfrastructure.BaseShopManager.Page != null)
            {
                string isNoLogString = fInfrastructure.BaseShopManager.Page.Request.QueryString["NoLog"];
                // Only "1" suppresses logging; any other non-empty value sets isNoLog to false.
                if (!String.IsNullOrEmpty(isNoLogString)) ia.isNoLog = isNoLogString == "1";
                ia.Referer = fInfrastructure.BaseShopManager.Page.Request.ServerVariables["HTTP_Referer"];
                if (ia.Referer != null && ia.Referer.Length > 1000) ia.Referer = ia.Referer.Substring(0, 1000);
            }

            return ia;
        }

        /// <summary>
        /// Volá SP VLOG_spUpdateVisitAccount
        /// </summary>
        /// <param name="info"></param>
        void updateVisitAccount(InternalActionInfo info)
        {
            // The flag is set by LogAction on registration, and this class never resets it, so
            // later account updates in the same session also send isNew as true.
            bool bIsNew = false;
            object newReg = fInfrastructure.BaseShopManager.LoadDataFromSession("Log-IsNewRegistration");
            if (newReg != null) bIsNew = (bool)newReg;

            int cnt = 4;

            SqlParameter[] parameters = new SqlParameter[cnt];
            parameters[0] = new SqlParameter("@IDVisit", SqlDbType.Int);
            parameters[0].Value = info.IDVisit;

            parameters[1] = new SqlParameter("@NewAccount", SqlDbType.Int);
            parameters[1].Value = info.IDAccount;

            parameters[2] = new SqlParameter("@isRegistered", SqlDbType.Bit);
            parameters[2].Value = info.isRegistered;

            parameters[3] = new SqlParameter("@isNew", SqlDbType.Bit);
            parameters[3].Value = bIsNew;

            // The cast passes the array itself as the argument list, with a timeout value of 3.
            // Storing the account in session afterwards keeps the same account from triggering
            // another update.
            fInfrastructure.DBEngine.ExecuteSPWithTimeout("VLOG_spUpdateVisitAccount", 3, (object[])parameters);

            //update ID in session
            fInfrastructure.BaseShopManager.SaveDataToSession("Log-IDAccount", info.IDAccount);
        }
        #endregion

        #region Object model

        /// <summary>
        /// Every member reaches the database and session through this infrastructure, including
        /// LogAction's error handler.
        /// </summary>
        public Logger(Quaretix.InShop.Modules.InShopModuleInfrastructure infrastructure)
        {
            fInfrastructure = infrastructure;
        }
        #endregion

        #region IStatLogger Members
        /// <summary>
        /// Returns IDVisit for current visit
        /// </summary>
        public int IDVisit
        {
            get
            {
                // Returns -1 when no visit has been started in this session or the stored value is
                // not an int.
                object visit = fInfrastructure.BaseShopManager.LoadDataFromSession("Log-IDVisit");

                if (visit != null && visit is int)
                    return (int)visit;
                else
                    return -1;

            }
        }

        /// <summary>
        /// Logs the action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="info"></param>
        public void LogAction(string action, LogActionInfo info)
        {
            // NoLog and unknown actions return before any cookie, visit or database call, so they
            // never start a visit.
            try
            {
                InternalActionInfo ia = getActionInfo(action, info);
                if (ia.isNoLog) return;

                if (ia.IDAction == LogActionEnum.unknown)
                {
                    return;
                }

                // A null value means no visit has been started in this session yet.
                object visit = fInfrastructure.BaseShopManager.LoadDataFromSession("Log-IDVisit");

                //novy visit?
                if (visit == null)
                {
                    // If initVisit returns -1, the action is still written with IDVisit -1 and the
                    // session stays empty, so the next action tries to start a visit again.
                    ia.IDVisit = initVisit(ia);
                }
                else
                {
                    // The cast assumes initVisit stored an int under this key.
                    ia.IDVisit = (int)visit;
                }

                // The return value is not used; database failures arrive as exceptions in the
                // catch below.
                callDBLogAction(ia);

                //the visitor has registered - we have to update the log_visit table to mark the new ID of Account
                bool accUpdateNeeded = false;
                //but only if newly registered
                if (ia.IDAction == LogActionEnum.newcustomerregistration)
                {
                    // Stays set for the session and is read by updateVisitAccount as @isNew.
                    fInfrastructure.BaseShopManager.SaveDataToSession("Log-IsNewRegistration", true);
                    accUpdateNeeded = true;
                }

                //find change in account status
                object actualAccount = fInfrastructure.BaseShopManager.LoadDataFromSession("Log-IDAccount");
                // A stored account differing from the current one marks an account change.
                // Example: saved 0 while anonymous, 1234 after login, so the visit's account is
                // updated. Without a stored account there is no comparison.
                if (actualAccount != null)
                {
                    int savedAccount = Convert.ToInt32(actualAccount);
                    accUpdateNeeded = accUpdateNeeded || !(savedAccount == ia.IDAccount);
                }

                // Anonymous sessions never update the visit's account, even after a registration
                // action.
                if (accUpdateNeeded && ia.isRegistered)
                {
                    updateVisitAccount(ia);
                }
            }
            catch (Exception ex)
            {
                // Errors are recorded through SetLastError and not rethrown, so a failed log call
                // does not end the caller's request.
                fInfrastructure.BaseShopManager.SetLastError(new Error(ex, "Error in LogAction", null));
            }

        }

        #endregion

        /// <summary>
        /// Returns the procedure's scalar as a string, or null when it returns nothing or raises a
        /// SqlException; the timeout value is 1.
        /// </summary>
        public string GetCountryCodeByIP(string ipAddress)
        {
            var cmdText = "spVLOG_GetCountryByIP";

            try
            {
                var result = fInfrastructure.DBEngine.ExecuteScalarWithTimeout(
                    cmdText, CommandType.StoredProcedure, cmdText, 1, new SqlParameter("@IP", ipAddress));

                if (result != null)
                {
                    return result.ToString();
                }
            }
            catch (SqlException) { }
            catch (Exception)
            {
                // Any other exception is rethrown with its stack trace intact.
                throw;
            }

            return null;
        }
    }
}
