/*
 * Intercepts every request of an ASP.NET application as an IHttpModule and decides, at
 * BeginRequest, whether to redirect it to another domain, translate a friendly URL into a native
 * shop URL, rewrite an old-style shop.aspx GET into a friendly-URL redirect action, serve a
 * built-in diagnostic status page, or leave it unchanged. Translation and all settings come from a
 * shared FriendlyURLManager, which can be replaced at run time; the module follows the replacement
 * through an event, under SyncRoot. Requests that nothing handled and that have no file on disk
 * are rewritten to page404.aspx. EndRequest records timing into GlobalStats, which the status page
 * reads back. Init must run before any request is seen, and Dispose undoes the event
 * subscriptions.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using Quaretix.InShop.Misc.General;
using System.Diagnostics;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using System.Security.Principal;
using System.Reflection;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// OldURL and NewURL are instance fields, overwritten at the start of each BeginRequest, so
    /// they describe only the request this module instance is currently handling. The manager
    /// reference can change between requests, so request-time code copies it into a local first.
    /// </summary>
    public class FriendlyURLHTTPModule : IHttpModule
    {
        /// <summary>
        /// Definuje možné jednotky pro zobrazení velikosti objektu (zejména paměti a disků).
        /// </summary>
        private enum SizeUnits
        {
            /// <summary>
            /// 1 bajt [B]
            /// </summary>
            BYTES,
            /// <summary>
            /// 1 kilobajt [kB] =1000 <see cref="BYTES"/>
            /// </summary>
            KILOBYTES,
            /// <summary>
            /// 1 megabajt [MB] =10002 <see cref="BYTES"/>
            /// </summary>
            MEGABYTES,
            /// <summary>
            /// 1 gigabajt [GB] =10003 <see cref="BYTES"/>
            /// </summary>
            GIGABYTES,
            /// <summary>
            /// 1 terabajt [TB] =10004 <see cref="BYTES"/>
            /// </summary>
            TERABYTES,
            /// <summary>
            /// 1 kibibajt [KiB] = 2^10 <see cref="BYTES"/>
            /// </summary>
            KIBIBYTES,
            /// <summary>
            /// 1 mebibajt [MiB] = 2^20 <see cref="BYTES"/>
            /// </summary>
            MEBIBYTES,
            /// <summary>
            /// 1 gebibajt [GiB] = 2^30 <see cref="BYTES"/>
            /// </summary>
            GIBIBYTES,
            /// <summary>
            /// 1 tebibajt [TiB] = 2^40 <see cref="BYTES"/>
            /// </summary>
            TEBIBYTES
        }

        /// <summary>
        /// Chooses how GetPerformanceCounterValueString renders a counter value: AutoBytes picks a
        /// binary unit by magnitude, MebiBytes always uses MiB, Integer rounds to a whole number,
        /// and Float prints the raw float.
        /// </summary>
        private enum PerformanceCounterStringFormat
        {
            AutoBytes,
            MebiBytes,
            Integer,
            Float
        }

        /// <summary>
        /// Compared, lowercased, against the requested document name in every branch of
        /// BeginRequest; a match renders ShowStats instead of normal routing. The same name is the
        /// action of the management form, so submitting the form comes back to this page.
        /// </summary>
        public const string FriendlyURLStatus = "friendlyurlstatus.html";
        /// <summary>
        /// Looked up with a case-sensitive IndexOf in the request path, and only when translation
        /// is not prepared and the document is not .ashx; a match sets ProcessedForStatus so that
        /// the page404 fallback leaves the request alone.
        /// </summary>
        public const string HeurekaCartRequest = "heureka/api/";        
        /// <summary>
        /// Assigned in Init and in the switch handler, both under SyncRoot, and set to null by
        /// Dispose. BeginRequest, EndRequest and ShowStats read it once into a local, so a switch
        /// that happens during a request does not change the instance that request uses.
        /// </summary>
        private FriendlyURLManager _FriendlyURLManager;

        /// <summary>
        /// OldURL holds the parsed incoming URL and may be edited in place, for example when its
        /// path is replaced before a 301 redirect. NewURL holds the target built by the domain
        /// redirection or returned by the manager's translation.
        /// </summary>
        private URLParser OldURL;
        private URLParser NewURL;

        /// <summary>
        /// Random value used only to tell module instances apart in the log and in the status
        /// title; two instances can draw the same number.
        /// </summary>
        public readonly int InstanceID;
        public readonly DateTime CreatedTime;

        /// <summary>
        /// Taken from FriendlyURLLog.Log, a shared log. MinPriority on it can be changed at run
        /// time from the status page form, which affects every module instance that uses the same
        /// log.
        /// </summary>
        private readonly FileLog DebugLog = FriendlyURLLog.Log;
        private static readonly char[] DividerCharArray = new char[] { '/' };
        /// <summary>
        /// Serialises changes to the manager subscription and to _FriendlyURLManager across Init,
        /// the switch handler and Dispose.
        /// </summary>
        private readonly object SyncRoot = new object();

        /// <summary>
        /// Static, so all module instances share them. ShowStats resolves and overwrites both on
        /// every call before reading any counter; an empty string means no matching worker process
        /// instance was found.
        /// </summary>
        private static string PerformanceCounterCLRMemoryInstanceName;
        private static string PerformanceCounterProcessInstanceName;

        public FriendlyURLHTTPModule()
            : base()
        {
            DebugLog.Write("FRIENDLY URL HTTP MODULE - START", LoggingPriority.LOW);
            // Random.Next treats its upper bound as exclusive, so the ID falls between 1110000 and
            // 1119998.
            InstanceID = RandomGenerator.Random.Next(1110000, 1119999);
            this.CreatedTime = DateTime.Now;
        }

        /// <summary>
        /// Subscribes this module to the application's BeginRequest, EndRequest and Disposed events
        /// and to the manager's switch event. InitializedHTTPModules is counted here and compared
        /// with DisposedHTTPModules on the status page to show how many modules are active.
        /// </summary>
        public void Init(HttpApplication application)
        {
            DebugLog.Write("Inicializace FriendlyUrlHttpModule ID=" + InstanceID.ToString(), LoggingPriority.NORMAL);
            GlobalStats._Stats.InitializedHTTPModules.Inc();
            lock (SyncRoot)
            {
                // Takes the manager that is current at Init time; later replacements reach the
                // module only through the SwitchFriendlyURLManagerInstances subscription on the
                // next line.
                _FriendlyURLManager = FriendlyURLManager.Current;
                _FriendlyURLManager.SwitchFriendlyURLManagerInstances += new FriendlyURLManager.SwitchFriendlyURLManagerInstancesDelegate(_FriendlyURLManager_SwitchFriendlyURLManagerInstances);
                application.BeginRequest += new EventHandler(this.Application_BeginRequest);
                application.EndRequest += new EventHandler(this.Application_EndRequest);
                application.Disposed += new EventHandler(application_Disposed);
            }
        }

        /// <summary>
        /// Writes a closing log line and flushes the log when the application object is disposed.
        /// Any exception is swallowed so a logging failure cannot propagate out of the
        /// application's disposal.
        /// </summary>
        private void application_Disposed(object sender, EventArgs e)
        {
            try
            {
                DebugLog.Write("HttpModul " + InstanceID + " obdržel událost Application_Disposed.", LoggingPriority.NORMAL);
                DebugLog.Flush();
            }
            catch { }
        }

        /// <summary>
        /// Called by the old manager when it is replaced. The module unsubscribes from the old
        /// instance and, unless already disposed, subscribes to the new one, so it keeps following
        /// later replacements. _FriendlyURLManager is updated even after Dispose, but no further
        /// switch notifications arrive then.
        /// </summary>
        private void _FriendlyURLManager_SwitchFriendlyURLManagerInstances(FriendlyURLManager OldInstance, FriendlyURLManager NewInstance)
        {
            lock (SyncRoot)
            {
                OldInstance.SwitchFriendlyURLManagerInstances -= new FriendlyURLManager.SwitchFriendlyURLManagerInstancesDelegate(this._FriendlyURLManager_SwitchFriendlyURLManagerInstances);
                // Read under the same SyncRoot lock that Dispose takes for its own unsubscribe, so
                // this check and that unsubscribe cannot interleave.
                if (!Disposed)
                {
                    NewInstance.SwitchFriendlyURLManagerInstances += new FriendlyURLManager.SwitchFriendlyURLManagerInstancesDelegate(this._FriendlyURLManager_SwitchFriendlyURLManagerInstances);
                }
                _FriendlyURLManager = NewInstance;
            }
            DebugLog.Write("HTTPModule " + InstanceID.ToString() + " Nahradil instanci FriendlyURLManageru " + OldInstance.InstanceID + " za " + NewInstance.InstanceID, LoggingPriority.NORMAL);
        }

        /// <summary>
        /// Main routing step. RequestCompleted means a full response has been produced, and
        /// Response.End is called at the bottom. ProcessedForStatus marks requests that must bypass
        /// the page404 fallback. Order: parse and log, domain redirection, then either translation
        /// (when the manager is prepared) or the disabled path, and finally the 404 fallback for
        /// unhandled requests whose file is missing.
        /// </summary>
        private void Application_BeginRequest(object source, EventArgs e)
        {
            bool RequestCompleted = false;
            bool ProcessedForStatus = false;
            // Local copy, so every step of this request uses the same manager even if a switch
            // replaces the field meanwhile.
            FriendlyURLManager _FURLManager = this._FriendlyURLManager;

            // Called before the try block, so an exception thrown here is not caught by the
            // handler below and leaves BeginRequest.
            _FURLManager.CheckIsInitialized();

            bool ForcedDebugLog = false;
            try
            {
                HttpRequest CurrentRequest = ((HttpApplication)source).Context.Request;
                string url = CurrentRequest.Url.ToString();

                // Runs before parsing so that URLParser sees the restored dots. For example, a
                // path segment written as name_DotCount=3_ext reaches the parser as name...ext.
                RestoreMultipleDots(ref url);
                // PathInfo is passed separately because Request.Url does not carry it as a
                // distinct part.
                this.OldURL = new URLParser(url, CurrentRequest.PathInfo);
                // A case-sensitive substring test on the raw query string. When it matches, the
                // flag is passed to every log call for this request and also makes the separator
                // and header lines below be written even when MinPriority is above LOW.
                ForcedDebugLog = this.OldURL.QueryString != null && this.OldURL.QueryString.Contains("ForcedDebugLog=1");

                if (DebugLog.MinPriority <= LoggingPriority.LOW || ForcedDebugLog)
                {
                    DebugLog.Write("", ForcedDebugLog);                                                   // prazdny radek jako oddelovac

                    DebugLog.Write("---------------------- " + InstanceID.ToString() + " --------------------------", ForcedDebugLog);
                    DebugLog.Write("Nový požadavek " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " - " + HttpContext.Current.Request.Url.ToString(), ForcedDebugLog);
                }
                GlobalStats._Stats.Requests.Inc();
                // The request object is the key; EndRequest reads its start time from PendingURLs
                // and then removes the entry. The status page lists what is still present as
                // current requests.
                GlobalStats._Stats.PendingURLs.Add(CurrentRequest);

                //Presmerovani na cizi domenu
                bool IsRedirectedToForeignDomain = false;
                string ForeignHost;
                RedirectionType DomainRedirectionType;
                // The manager decides whether the host must change and returns the target host and
                // the redirection kind through out parameters.
                if (_FURLManager.IsNecessaryDomainRedirection(OldURL, out DomainRedirectionType, out ForeignHost, ForcedDebugLog))
                {
                    // Built from OldURL's string form as a separate parser, so the host and path
                    // edits below leave OldURL intact for the same-host comparison and the log
                    // messages.
                    NewURL = new URLParser(OldURL.ToString());

                    // For .ashx documents the redirected URL gets Document.Name as its whole file
                    // name instead of the .ashx form. The /inshop/ segment is removed as well, but
                    // only when friendly URLs are enabled and the friendly application directory
                    // does not contain it.
                    if (NewURL.PathItems.Document.Extension.ToLower() == "ashx")
                    {
                        if(_FURLManager.Settings.FriendlyURLEnabled &&
                            !_FURLManager.Settings.FriendlyApplicationDirContainsInShop)
                        {
                            int InShopPos = NewURL.Path.ToLower().IndexOf("/inshop/");
                            if (InShopPos >= 0)
                            {
                                // Removes the seven characters of "/inshop" and keeps the
                                // following slash. Example: "/eshop/inshop/shoes.ashx" has
                                // InShopPos 6, so the result is "/eshop/shoes.ashx". Only the
                                // first occurrence is removed.
                                NewURL.Path = NewURL.Path.Remove(InShopPos, 7);                                
                            }
                        }

                        NewURL.PathItems.Document.WholeFileName = NewURL.PathItems.Document.Name;
                    }

                    // The URL is made absolute so that ToString includes the new host in the
                    // Location sent to the client.
                    NewURL.Host = ForeignHost;
                    NewURL.IsRelative = false;

                    // An empty target host, or one equal to the current host (compared
                    // case-insensitively on the next branch), blocks the domain redirection. In
                    // either case the request falls through to normal processing instead of
                    // looping back to the same domain.
                    if (string.IsNullOrEmpty(NewURL.Host))
                    {
                        DebugLog.Write("Blokuji pokus o presmerovani na jinou domenu - prazdny retezec cilove domeny.", LoggingPriority.HIGH, ForcedDebugLog);
                        IsRedirectedToForeignDomain = false;
                    }
                    else if (string.Compare(OldURL.Host, NewURL.Host, true) == 0)
                    {
                        DebugLog.Write("Blokuji pokus o presmerovani domeny z " + OldURL.Host + " na tu samou.", LoggingPriority.HIGH, ForcedDebugLog);
                        IsRedirectedToForeignDomain = false;
                    }
                    else
                    {
                        DebugLog.Write("Požadavek " + OldURL.ToString() + " přesměrovávám na doménu " + ForeignHost + " pomocí " + DomainRedirectionType.ToString(), LoggingPriority.HIGH, ForcedDebugLog);
                        GlobalStats._Stats.RedirectedRequests.Inc();
                        // The redirect only sets up the response; RequestCompleted makes the
                        // bottom of the method call Response.End and also skips the page404
                        // fallback.
                        this.Redirect(NewURL.ToString(), DomainRedirectionType);
                        RequestCompleted = true;
                        IsRedirectedToForeignDomain = true;
                    }
                }

                // Normal processing happens only when no foreign-domain redirect was issued,
                // including the blocked cases above.
                if (!IsRedirectedToForeignDomain)
                {
                    // When the manager is prepared, .ashx documents are translated. Otherwise the
                    // else branch further down handles the status page, the server or shop root
                    // redirect and counting of disabled requests.
                    if (_FURLManager.IsPreparedForTranslating)
                    {
                        DebugLog.Write("Zpracovávám FriendlyURL " + OldURL.ToString(), LoggingPriority.LOW, ForcedDebugLog);
                        RedirectionType nativeURLMode;
                        // Any .ashx document is treated as a friendly URL unless its full path
                        // equals one of the two captcha paths, compared case-insensitively;
                        // captcha handlers are passed to the non-friendly branch below and kept
                        // unchanged.
                        if (OldURL.PathItems.Document.Extension.ToLower() == "ashx" &&
                                string.Compare(OldURL.Path, _FURLManager.CaptchaPath, true) != 0 &&
                                string.Compare(OldURL.Path, _FURLManager.Captcha2Path, true) != 0)
                        {
                            DebugLog.Write("Pravděpodobně jde o FriendlyURL.", LoggingPriority.DEBUG, ForcedDebugLog);
                            // The whole file name is set to Document.Name before the status-name
                            // comparison and before translation, so both see the name as the
                            // friendly URL uses it.
                            OldURL.PathItems.Document.WholeFileName = OldURL.PathItems.Document.Name;
                            if (OldURL.PathItems.Document.WholeFileName.ToLower() == FriendlyURLStatus)
                            {
                                GlobalStats._Stats.OtherRequests.Inc();
                                this.ShowStats();
                                RequestCompleted = true;
                                // Both flags are set: the status page is a complete response, and
                                // it must not be replaced by page404.aspx even though no such file
                                // exists on disk.
                                ProcessedForStatus = true;
                            }
                            else
                            {
                                // On success the manager fills NewURL and the redirection mode
                                // through out parameters. On failure only the counters below
                                // change, and the mode the manager returned still decides whether
                                // a redirect happens.
                                if (_FURLManager.FriendlyURLToNativeURL(OldURL, out nativeURLMode, out NewURL))
                                {
                                    GlobalStats._Stats.TranslatedRequests.Inc();
                                }
                                else
                                {
                                    // An untranslated name that is one of these legacy .asp
                                    // document names is counted as an InShop3 request; other
                                    // untranslated names are not counted here.
                                    switch (OldURL.PathItems.Document.WholeFileName.ToLower())
                                    {
                                        case "set.asp":
                                        case "show.asp":
                                        case "login.asp":
                                        case "set_catalogue.asp":
                                        case "set_list.asp":
                                        case "shopping_cart.asp":
                                        case "checkout.asp":
                                        case "submit.asp":
                                        case "submit_order.asp":
                                        case "add.asp":
                                            GlobalStats._Stats.InShop3Requests.Inc();
                                            break;
                                    }
                                }

                                if (nativeURLMode == RedirectionType.None)
                                {
                                    DebugLog.Write("Bez přesměrování.", LoggingPriority.LOW, ForcedDebugLog);
                                }
                                else
                                {
                                    // Set to relative so NewURL.ToString yields a path for the
                                    // rewrite, transfer or redirect, not a full URL with a host.
                                    NewURL.IsRelative = true;
                                    DebugLog.Write("Přesměrovávám pomocí " + nativeURLMode.ToString() + " na " + NewURL.ToString(), LoggingPriority.NORMAL, ForcedDebugLog);
                                    this.Redirect(NewURL.ToString(), nativeURLMode);
                                    // RewritePath and ServerTransfer leave RequestCompleted false,
                                    // so Response.End is not called and the pipeline continues
                                    // with the rewritten or transferred target; every other mode
                                    // produces a final response and ends the request.
                                    if (nativeURLMode != RedirectionType.RewritePath && nativeURLMode != RedirectionType.ServerTransfer)
                                        RequestCompleted = true;
                                }
                            }
                        }
                        else
                        {
                            // Non-friendly documents are routed by their lowercased whole file
                            // name; nothing in this branch ends the response, so every outcome may
                            // still reach the page404 fallback.
                            HttpRequest Request = HttpContext.Current.Request;
                            switch (OldURL.PathItems.Document.WholeFileName.ToLower())
                            {
                                // test.aspx is always left unchanged and only counted.
                                case "test.aspx":
                                    DebugLog.Write("Testovací URL " + OldURL.ToString() + ". Ponechávám beze změny.", LoggingPriority.NORMAL, ForcedDebugLog);
                                    GlobalStats._Stats.TestRequests.Inc();
                                    break;
                                case "shop.aspx":
                                    // Requests from the local machine to shop.aspx are left
                                    // unchanged, so shop.aspx can be called directly from the
                                    // server without being redirected.
                                    if (Request != null && Request.IsLocal)
                                    {
                                        GlobalStats._Stats.LocalTestRequests.Inc();
                                        DebugLog.Write("Testovací URL " + OldURL.ToString() + ". Ponechávám beze změny.", LoggingPriority.NORMAL, ForcedDebugLog);
                                    }
                                    else
                                    {
                                        string RedirectAction = null;
                                        string RedirectObjectID = null;
                                        bool? RedirectedObjectIsProduct = null;
                                        bool RedirectToFriendlyURL = false;

                                        // The redirect to a friendly URL is considered only when
                                        // the setting is on, the path ends with
                                        // /inshop/scripts/shop.aspx and the method is GET; other
                                        // methods, such as POST, keep the native URL.
                                        if (_FURLManager.Settings.RedirectToFriendlyUrl &&
                                                OldURL.Path.ToLower().EndsWith("/inshop/scripts/shop.aspx") &&
                                                String.Compare(Request.HttpMethod, "GET", true) == 0)
                                        {
                                            // The action value is matched case-insensitively: the
                                            // product detail action takes its ID from ProductID,
                                            // and the level change action takes it from Level. Any
                                            // other action leaves RedirectToFriendlyURL false.
                                            string ActionParam = OldURL.QueryStringItems["action"];
                                            if (!string.IsNullOrEmpty(ActionParam))
                                            {
                                                switch (ActionParam.ToLower())
                                                {
                                                    case "doviewproductdetail":
                                                        RedirectObjectID = OldURL.QueryStringItems["ProductID"];
                                                        RedirectAction = "product";
                                                        RedirectedObjectIsProduct = true;
                                                        RedirectToFriendlyURL = true;
                                                        break;
                                                    case "dochangelevel":
                                                        RedirectObjectID = OldURL.QueryStringItems["Level"];
                                                        RedirectAction = "level";
                                                        RedirectedObjectIsProduct = false;
                                                        RedirectToFriendlyURL = true;
                                                        break;
                                                }
                                            }
                                        }

                                        // Rebuilds the query string for the
                                        // DoRedirectToFriendlyUrl action. Example:
                                        // action=DoViewProductDetail&ProductID=42&lang=1 becomes
                                        // lang=1 plus Action=DoRedirectToFriendlyUrl, objectid=42,
                                        // objecttype=product and redirectionhttpstatus taken from
                                        // the settings. Parameters the action does not use are
                                        // carried over unchanged.
                                        if (RedirectToFriendlyURL && RedirectObjectID != null && RedirectAction != null)
                                        {
                                            QueryStringHashtable RedirectQueryString = new QueryStringHashtable();
                                            foreach (string key in OldURL.QueryStringItems.AllKeys)
                                            {
                                                RedirectQueryString.Add(key, OldURL.QueryStringItems[key]);
                                            }
                                            RedirectQueryString.Remove("action");
                                            if (RedirectedObjectIsProduct.HasValue)
                                            {
                                                if (RedirectedObjectIsProduct.Value)
                                                    RedirectQueryString.Remove("ProductID");
                                                else
                                                    RedirectQueryString.Remove("Level");
                                            }
                                            RedirectQueryString["Action"] = "DoRedirectToFriendlyUrl";
                                            RedirectQueryString["objectid"] = RedirectObjectID;
                                            RedirectQueryString["objecttype"] = RedirectAction;
                                            RedirectQueryString["redirectionhttpstatus"] = _FURLManager.Settings.RedirectionToFriendlyUrlHttpStatus;

                                            // Rewrites to the application's shop.aspx with empty
                                            // PathInfo and the new query string, so shop.aspx runs
                                            // the redirect action itself instead of this module
                                            // issuing the redirect.
                                            Redirect_RewritePath(ShopAspxPath, string.Empty, RedirectQueryString.ToString());

                                            // Left false so the rewritten request continues
                                            // through the pipeline to shop.aspx.
                                            RequestCompleted = false;
                                            DebugLog.Write("Pro URL " + OldURL.ToString() + " volam akci DoRedirectToFriendlyUrl.", LoggingPriority.NORMAL, ForcedDebugLog);
                                            GlobalStats._Stats.RedirectedToFriendlyUrlRequests.Inc();
                                        }
                                        else
                                        {
                                            DebugLog.Write("URL " + OldURL.ToString() + " ponechávám beze změny.", LoggingPriority.NORMAL, ForcedDebugLog);
                                            GlobalStats._Stats.UnchangedRequests.Inc();
                                        }
                                    }
                                    break;
                                default:
                                    // Web service calls are only logged and counted. The
                                    // SOAPAction header is used for the log line: "?" when there
                                    // is no request, "NULL" when the header is missing, and
                                    // otherwise the value with surrounding quotes and a fixed
                                    // namespace prefix removed.
                                    if (OldURL.PathItems.Document.Extension.ToLower() == "asmx")
                                    {
                                        string Act;
                                        if (Request != null)
                                            Act = Request.Headers["SOAPAction"];
                                        else
                                            Act = "?";
                                        if (Act == null) Act = "NULL";
                                        Act = Act.Trim(new char[] { '"' });
                                        Act = Act.Replace("http://tempuri.org/", "");

                                        DebugLog.Write("WebService " + OldURL.ToString() + ":" + Act + ". Ponechávám beze změny.", LoggingPriority.NORMAL, ForcedDebugLog);
                                        GlobalStats._Stats.WebServiceRequests.Inc();
                                    }
                                    else
                                    {
                                        DebugLog.Write("URL " + OldURL.ToString() + " ponechávám beze změny.", LoggingPriority.NORMAL, ForcedDebugLog);
                                        GlobalStats._Stats.UnchangedRequests.Inc();
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Reached when the manager is not prepared for translating. .ashx requests
                        // can still get the status page or, for the application root, a 301 to
                        // shop.aspx; everything else is only logged and counted.
                        if (OldURL.PathItems.Document.Extension.ToLower() == "ashx")
                        {
                            if (OldURL.PathItems.Document.Name.ToLower() == FriendlyURLStatus)
                            {
                                GlobalStats._Stats.OtherRequests.Inc();
                                this.ShowStats();
                                RequestCompleted = true;
                            }
                            else
                            {
                                // The log message depends on IsInitialized, separating friendly
                                // URLs that are switched off from a manager that cannot translate.
                                if (_FURLManager.IsInitialized)
                                    DebugLog.Write("Požadavek na pěknou URL, ale pěkná URL jsou vpnutá.", LoggingPriority.NORMAL, ForcedDebugLog);
                                else
                                    DebugLog.Write("Požadavek na pěknou URL, ale pěkná URL nemohou překládat.", LoggingPriority.NORMAL, ForcedDebugLog);
                                GlobalStats._Stats.FriendlyURLDisabledRequests.Inc();

                                OldURL.PathItems.Document.WholeFileName = OldURL.PathItems.Document.Name;

                                // Paths are compared lowercased and without leading or trailing
                                // slashes. Example: ApplicationPath "/Shop" gives Root "/shop",
                                // AppRoot "shop" and AppRootInshop "shop/inshop"; a request for
                                // "/Shop/" has CurPath "shop", matches, and is sent a 301 to
                                // "/shop/scripts/shop.aspx".
                                string CurFU = StringUtils.IsNull((object)OldURL.PathItems.Document.WholeFileName, "").ToLower();
                                string Root = StringUtils.IsNullOrEmpty(HttpContext.Current.Request.ApplicationPath, "/").ToLower();
                                string CurPath = OldURL.Path.ToString().ToLower().Trim(SlashCharArray);
                                string AppRoot = Root.Trim(SlashCharArray);

                                string AppRootInshop = (AppRoot + "/inshop").Trim(SlashCharArray);
                                if (CurPath == AppRoot || CurPath == AppRootInshop)
                                {
                                    OldURL.Path = Root + "/scripts/shop.aspx";
                                    string FixedExternalUrl = OldURL.ToString();
                                    DebugLog.Write("Jedna se o root serveru nebo root inshopu, takze presmerovavam na shop.aspx pomoci URL " + FixedExternalUrl, LoggingPriority.NORMAL, ForcedDebugLog);
                                    Redirect(FixedExternalUrl, RedirectionType.HTTPMovedPermanently);
                                    RequestCompleted = true;
                                    // Returns directly, so the 404 fallback and the Response.End
                                    // call at the end of the method are not reached on this path.
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // For non-.ashx requests, the status page or a path containing
                            // HeurekaCartRequest is handled first. The disabled log line and
                            // counter below run in all three cases, including after the status
                            // page.
                            if (OldURL.PathItems.Document.Name.ToLower() == FriendlyURLStatus)
                            {
                                GlobalStats._Stats.OtherRequests.Inc();
                                this.ShowStats();
                                RequestCompleted = true;
                            }
                            else if (OldURL.PathItems.Path.IndexOf(HeurekaCartRequest) > -1)
                            {
                                ProcessedForStatus = true;
                                //Skip this processing for heureka/api URL
                            }

                            DebugLog.Write("FriendlyURL jsou zakázaná, ponechávám požadavek " + HttpContext.Current.Request.Url.ToString() + " beze změny.", LoggingPriority.NORMAL, ForcedDebugLog);
                            GlobalStats._Stats.FriendlyURLDisabledRequests.Inc();
                        }
                    }

                    // The closing log line depends only on MinPriority, unlike the opening block,
                    // which also honours ForcedDebugLog.
                    if (DebugLog.MinPriority <= LoggingPriority.LOW)
                    {
                        DebugLog.Write("Konec požadavku " + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " - " + HttpContext.Current.Request.Url.ToString(), ForcedDebugLog);
                        DebugLog.Write("--------------------------------------------", ForcedDebugLog);
                    }
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    DebugLog.Write("ERROR! Pri zpracovani pozadavku doslo k vyjimce: " + Ex.Message + Ex.StackTrace, LoggingPriority.HIGH, ForcedDebugLog);
                    DebugLog.Write("URL zpracovanana pri chybe: " + HttpContext.Current.Request.Url.ToString(), LoggingPriority.HIGH, ForcedDebugLog);
                    GlobalStats._Stats.ErrorQueue.Add("FriendlyURLToNativeURL => " + Ex.Message + Ex.StackTrace);
                }
                catch { }
            }

            //Pokud neboli namapovano, snazim se F->H existenci souboru ...
            if (!RequestCompleted && !ProcessedForStatus && !File.Exists(HttpContext.Current.Request.PhysicalPath))
            {
                // Runs when no branch completed the request or marked it for bypass and no file
                // exists at the request's physical path. The request is then rewritten to
                // page404.aspx under the manager's virtual application path, so unknown URLs are
                // handled by the shop's own not-found page.
                Redirect_RewritePath(VirtualPathBuilder.CombineVirtualPaths(_FURLManager.VirtualAppPath, "/scripts/page404.aspx"), string.Empty, string.Empty);
                GlobalStats._Stats.Page404Requests.Inc();
            }
            // Only requests whose complete response was produced above are ended here; rewritten
            // requests continue through the pipeline.
            if (RequestCompleted) HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Records the finished request: its start time comes from the PendingURLs entry made in
        /// BeginRequest and its end time is now. The item goes into LastURLs and the request is
        /// removed from PendingURLs. A duration is logged when MinPriority is LOW or below, or when
        /// the request took more than 30 seconds.
        /// </summary>
        private void Application_EndRequest(object source, EventArgs e)
        {
            HttpContext context = HttpContext.Current;
            if (context != null)
            {
                HttpRequest request = context.Request;
                URLQueueItem processedURL = new URLQueueItem();
                processedURL.ProcessingStart = GlobalStats._Stats.PendingURLs[request];
                processedURL.ProcessingEnd = DateTime.Now;
                processedURL.URL = request.Url.ToString();
                FriendlyURLManager TempFriendlyURLManager = this._FriendlyURLManager;
                if ((TempFriendlyURLManager != null) && (processedURL.ProcessingStart != null) && (processedURL.ProcessingEnd != null))
                {
                    TimeSpan duration = processedURL.ProcessingEnd.Subtract(processedURL.ProcessingStart);
                    if (DebugLog.MinPriority <= LoggingPriority.LOW || duration.TotalSeconds > 30) DebugLog.Write("URL " + request.Url.ToString() + " finished in " + duration.TotalSeconds.ToString("0.##") + " s");
                }

                GlobalStats._Stats.LastURLs.Add(processedURL);
                GlobalStats._Stats.PendingURLs.Remove(request);
            }
        }

        /// <summary>
        /// Set once by Dispose; also read by the switch handler to stop re-subscribing to new
        /// manager instances.
        /// </summary>
        private bool Disposed = false;
        /// <summary>
        /// Runs its body only once. It unsubscribes BeginRequest and EndRequest from the current
        /// application instance, if a context exists, and the switch handler from the manager under
        /// SyncRoot, with any failure swallowed. It then clears the manager reference. Removing a
        /// freshly created delegate works because delegates compare equal by target and method.
        /// </summary>
        void IHttpModule.Dispose()
        {
            if (!Disposed)
            {
                Disposed = true;
                GlobalStats._Stats.DisposedHTTPModules.Inc();
                FriendlyURLManager TempFriendlyURLManager = _FriendlyURLManager;
                if (TempFriendlyURLManager != null)
                {
                    this.DebugLog.Write("Provádím Dispose FriendlyURLHTTPModulu " + this.InstanceID.ToString() + " používajícího FURLM " + TempFriendlyURLManager.InstanceID.ToString(), LoggingPriority.NORMAL);
                    HttpContext CurrentContext = HttpContext.Current;
                    if (CurrentContext != null)
                    {
                        CurrentContext.ApplicationInstance.BeginRequest -= new EventHandler(Application_BeginRequest);
                        CurrentContext.ApplicationInstance.EndRequest -= new EventHandler(Application_EndRequest);
                    }
                    try
                    {
                        lock (SyncRoot)
                        {
                            TempFriendlyURLManager.SwitchFriendlyURLManagerInstances -= new FriendlyURLManager.SwitchFriendlyURLManagerInstancesDelegate(this._FriendlyURLManager_SwitchFriendlyURLManagerInstances);
                        }
                    }
                    catch { }
                    _FriendlyURLManager = null;
                }
            }
        }

        /// <summary>
        /// Finds the performance counter instance name of this worker process. It probes "w3wp",
        /// then "w3wp#1" up to "w3wp#49" (50 names in all) and returns the first one whose PID
        /// counter equals the current process ID. It returns an empty string when none matches or
        /// when anything fails.
        /// </summary>
        private string GetPerformanceCounterInstanceName(string Category, string PIDCounterName)
        {
            try
            {
                int PID = Process.GetCurrentProcess().Id;
                string InstanceName;
                for (int lpa = 0; lpa < 50; lpa++)
                {
                    InstanceName = "w3wp";
                    if (lpa > 0) InstanceName = InstanceName + "#" + lpa.ToString();
                    if (PIDMatchesInstanceName(PID, InstanceName, Category, PIDCounterName)) return InstanceName;
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the PID counter of the named instance through a read-only counter and compares the
        /// rounded value with the given PID. A missing instance or any exception gives false, so
        /// the probing loop simply moves on.
        /// </summary>
        private bool PIDMatchesInstanceName(int PID, string InstanceName, string Category, string PIDCounterName)
        {
            try
            {
                if (PerformanceCounterCategory.InstanceExists(InstanceName, Category))
                {
                    using (PerformanceCounter pc = new PerformanceCounter(Category, PIDCounterName, InstanceName, true))
                    {
                        int TempPID = Convert.ToInt32(Math.Round(pc.NextValue()));
                        return TempPID == PID;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the response with an HTML diagnostics page: manager state and settings, module
        /// and request counters, assembly, process, CLR memory, cache, loaded assemblies,
        /// AppDomain, recent errors, and optional detail lists selected by query parameters. It
        /// ends with a management form that can translate a URL, change the log priority and force
        /// a garbage collection. The caller ends the response afterwards.
        /// </summary>
        public void ShowStats()
        {
            // This local shadows the field so the whole page uses one manager instance; the
            // connection string and settings lines below read FriendlyURLManager.Current instead,
            // which may differ from this module's instance.
            FriendlyURLManager _FriendlyURLManager = this._FriendlyURLManager;
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.StatusCode = 200;
            CurrentContext.Response.StatusDescription = "OK";
            CurrentContext.Response.ContentType = "text/html";
            CurrentContext.Response.Write("<HTML>");
            CurrentContext.Response.Write("<HEAD>");
            CurrentContext.Response.Write("<TITLE>Prodejna " + CurrentContext.Request.Url.Host + _FriendlyURLManager.VirtualServerPath + " - FriendlyURL Status</TITLE>");
            CurrentContext.Response.Write("</HEAD>");
            CurrentContext.Response.Write("<BODY>");
            // Instance names are looked up again on every call and stored in the shared static
            // fields, because the matching worker process instance can change between calls.
            PerformanceCounterCLRMemoryInstanceName = GetPerformanceCounterInstanceName(".NET CLR Memory", "Process ID");
            PerformanceCounterProcessInstanceName = GetPerformanceCounterInstanceName("Process", "ID Process");
            CurrentContext.Response.Write("<H2>FriendlyURL Status</H2>");
            CurrentContext.Response.Write("<H4>FriendlyURLManager</H4>");
            CurrentContext.Response.Write("FriendlyURLEnabled: " + _FriendlyURLManager.Settings.FriendlyURLEnabled.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyURLManagerAge: " + GlobalStats._Stats.FriendlyURLManagerStart.Timer.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyURLLoadingTime: " + GlobalStats._Stats.FriendlyURLLoadingTime.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyURLLoadingOccurrances: " + GlobalStats._Stats.FriendlyURLLoadingOccurrances.Value.ToString() + "<BR />");
            // The connection string is shown with everything from the first password key onward
            // removed; see RemovePasswordFromCS.
            CurrentContext.Response.Write("ConnectionString: " + RemovePasswordFromCS(FriendlyURLManager.Current.ConnectionString) + "<BR />");
            CurrentContext.Response.Write("Settings: " + FriendlyURLManager.Current.Settings.ToString() + "<BR />");
            HttpResponse RESPONSE = CurrentContext.Response;
            RESPONSE.Write("LevelsParents: " + GlobalStats._Stats.LevelsParentsOK.Value.ToString() + " OK, " + GlobalStats._Stats.LevelsParentsKO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Levels: " + GlobalStats._Stats.LevelsOK.Value.ToString() + " OK, " + GlobalStats._Stats.LevelsKO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Products: " + GlobalStats._Stats.ProductsOK.Value.ToString() + " OK, " + GlobalStats._Stats.ProductsKO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("CatalogueNumbers: " + GlobalStats._Stats.CatalogueNumbersOK.Value.ToString() + " OK, " + GlobalStats._Stats.CatalogueNumbersKO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("InLevels: " + GlobalStats._Stats.InlevelsOK.Value.ToString() + " OK, " + GlobalStats._Stats.InlevelsKO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Languages: " + GlobalStats._Stats.LanguagesOK.Value.ToString() + " OK, " + GlobalStats._Stats.LanguagesKO.Value.ToString() + " ERRORS<BR />");

            // A null collection is shown as 0 rather than skipped.
            int RenamedLevels = 0;
            if (_FriendlyURLManager.RenamedLevels != null)
                RenamedLevels = _FriendlyURLManager.RenamedLevels.Keys.Count;
            CurrentContext.Response.Write("RenamedLevels: " + RenamedLevels.ToString() + "<BR />");

            int RenamedProducts = 0;
            if (_FriendlyURLManager.RenamedProducts != null)
                RenamedProducts = _FriendlyURLManager.RenamedProducts.Keys.Count;
            CurrentContext.Response.Write("RenamedProducts: " + RenamedProducts.ToString() + "<BR />");

            CurrentContext.Response.Write("FriendlyULRManager_SwtchInstances: " + GlobalStats._Stats.FriendlyURLManager_SwitchInstances.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyULRManagerCreatedInstances: " + GlobalStats._Stats.FriendlyURLManagerCreatedInstances.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyULRManagerActiveInstances: " + GlobalStats._Stats.FriendlyURLManagerActiveInstances.Value.ToString() + "<BR />");

            // Adds the log's size and age, in whole days since its creation time, when the log
            // file exists. Example: a 5,242,880-byte file becomes "5 MiB". Any file access error
            // leaves the extra text empty.
            string LogInfo = "";
            try
            {
                if (!string.IsNullOrEmpty(DebugLog.FileName))
                {
                    if (File.Exists(DebugLog.FileName))
                    {
                        FileInfo LogInfoSubj = new FileInfo(DebugLog.FileName);
                        TimeSpan AgeOfCurrentLog = DateTime.Now.Subtract(LogInfoSubj.CreationTime);
                        LogInfo = ", " + AutoFormatByteSize(LogInfoSubj.Length, true) + " in " + Math.Round(AgeOfCurrentLog.TotalDays) + " days";
                    }
                }
            }
            catch
            {
            }
            CurrentContext.Response.Write("Log: " + DebugLog.FileName + " (" + (DebugLog.Enabled ? "Enabled" : "Disabled") + LogInfo + ")<BR />");

            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>Application</H4>");
            CurrentContext.Response.Write("ApplicationAge: " + GlobalStats._Stats.ApplicationStart.Timer.ToString() + "<BR />");
            CurrentContext.Response.Write("VirtualPath: " + _FriendlyURLManager.VirtualServerPath + "<BR />");
            if (CurrentContext.Request != null)
                CurrentContext.Response.Write("PhysicalApplicationPath: " + CurrentContext.Request.PhysicalApplicationPath + "<BR />");
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>HTTP Modules</H4>");
            CurrentContext.Response.Write("InitializedHTTPModules: " + GlobalStats._Stats.InitializedHTTPModules.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("DisposedHTTPModules: " + GlobalStats._Stats.DisposedHTTPModules.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("FinishedHTTPModules: " + GlobalStats._Stats.FinishedHTTPModules.Value.ToString() + "<BR />");
            // Active is initialized minus disposed; dead is disposed minus finalized, counting
            // modules that were disposed but not yet collected.
            CurrentContext.Response.Write("ActiveHTTPModules: " + (GlobalStats._Stats.InitializedHTTPModules.Value - GlobalStats._Stats.DisposedHTTPModules.Value).ToString() + "<BR />");
            CurrentContext.Response.Write("DeadHTTPModules: " + (GlobalStats._Stats.DisposedHTTPModules.Value - GlobalStats._Stats.FinishedHTTPModules.Value).ToString() + "<BR />");
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>Requests</H4>");
            CurrentContext.Response.Write("TotalRequests: " + GlobalStats._Stats.Requests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("TranslatedRequests: " + GlobalStats._Stats.TranslatedRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("UnchangedRequests: " + GlobalStats._Stats.UnchangedRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("UntranslatedRequests: " + GlobalStats._Stats.UntranslatedRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyURLDisabledRequests: " + GlobalStats._Stats.FriendlyURLDisabledRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("InShop3Requests: " + GlobalStats._Stats.InShop3Requests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("TestRequests: " + GlobalStats._Stats.TestRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("LocalTestRequests: " + GlobalStats._Stats.LocalTestRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("WebServiceRequests: " + GlobalStats._Stats.WebServiceRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("RedirectedRequests: " + GlobalStats._Stats.RedirectedRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("Page404Requests: " + GlobalStats._Stats.Page404Requests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("RedirectedToFriendlyUrlRequests: " + GlobalStats._Stats.RedirectedToFriendlyUrlRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("OtherRequests: " + GlobalStats._Stats.OtherRequests.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("<BR />");
            CurrentContext.Response.Write("<H4>FriendlyURL creation</H4>");
            CurrentContext.Response.Write("FriendlyURLCreated: " + GlobalStats._Stats.FriendlyURLCreated.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("FriendlyURLCreationFailed: " + GlobalStats._Stats.FriendlyURLCreationFailed.Value.ToString() + "<BR />");

            // The cache count is written only when the manager has a levels path cache.
            LevelsCache LevelsPathCache = _FriendlyURLManager.LevelsFriendlyPathCache;
            if (LevelsPathCache != null)
            {
                CurrentContext.Response.Write("Paths in cache: " + LevelsPathCache.Count.ToString() + "<BR />");
            }
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>FriendlyNames generation</H4>");
            CurrentContext.Response.Write("Hromadnych prejmenovani vyrobku: " + GlobalStats._Stats.BatchProductsRenamingCalls.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("Hromadnych prejmenovani kategorii: " + GlobalStats._Stats.BatchLevelsRenamingCalls.Value.ToString() + "<BR />");
            CurrentContext.Response.Write("<BR />");
            CurrentContext.Response.Write("Vyrobku (objektu) hromadne celkem: " + GlobalStats._Stats.BatchAutoFriendlyNames_ProductObjects.OK.Value.ToString() + " OK, " + GlobalStats._Stats.BatchAutoFriendlyNames_ProductObjects.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Vyrobku (nazvu) hromadne celkem: " + GlobalStats._Stats.BatchAutoFriendlyNames_ProductNames.OK.Value.ToString() + " OK, " + GlobalStats._Stats.BatchAutoFriendlyNames_ProductNames.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Kategorii (objektu) hromadne celkem: " + GlobalStats._Stats.BatchAutoFriendlyNames_LevelObjects.OK.Value.ToString() + " OK, " + GlobalStats._Stats.BatchAutoFriendlyNames_LevelObjects.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Kategorii (nazvu) hromadne celkem: " + GlobalStats._Stats.BatchAutoFriendlyNames_LevelNames.OK.Value.ToString() + " OK, " + GlobalStats._Stats.BatchAutoFriendlyNames_LevelNames.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("<BR />");
            CurrentContext.Response.Write("Vyrobku (objektu) jednotlive celkem: " + GlobalStats._Stats.AutoFriendlyNames_ProductObjects.OK.Value.ToString() + " OK, " + GlobalStats._Stats.AutoFriendlyNames_ProductObjects.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Vyrobku (nazvu) jednotlive celkem: " + GlobalStats._Stats.AutoFriendlyNames_ProductNames.OK.Value.ToString() + " OK, " + GlobalStats._Stats.AutoFriendlyNames_ProductNames.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Kategorii (objektu) jednotlive celkem: " + GlobalStats._Stats.AutoFriendlyNames_LevelObjects.OK.Value.ToString() + " OK, " + GlobalStats._Stats.AutoFriendlyNames_LevelObjects.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("Kategorii (nazvu) jednotlive celkem: " + GlobalStats._Stats.AutoFriendlyNames_LevelNames.OK.Value.ToString() + " OK, " + GlobalStats._Stats.AutoFriendlyNames_LevelNames.KO.Value.ToString() + " ERRORS<BR />");
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>Assembly</H4>");
            CurrentContext.Response.Write("Location: " + System.Reflection.Assembly.GetExecutingAssembly().Location + "<BR />");
            CurrentContext.Response.Write("FullName: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().FullName + "<BR />");
            CurrentContext.Response.Write("Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4) + "<BR />");
            CurrentContext.Response.Write("GAC: " + System.Reflection.Assembly.GetExecutingAssembly().GlobalAssemblyCache.ToString() + "<BR />");
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>FriendlyURLExtension</H4>");
            // The FURLE_ values are not computed here; they are echoed from the query string,
            // HTML-encoded, so another component can pass its own counters into this page.
            CurrentContext.Response.Write("Version: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_Version"]) + "<BR />");
            CurrentContext.Response.Write("Active: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_Active"]) + "<BR />");
            CurrentContext.Response.Write("TotalRequests: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_TotalRequests"]) + "<BR />");
            CurrentContext.Response.Write(" - successful: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_SuccessfulRequests"]) + "<BR />");
            CurrentContext.Response.Write(" - unsuccessful: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_UnsuccessfulRequests"]) + "<BR />");
            CurrentContext.Response.Write("ExcludedFromProcessingRequests: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_FURLEDisabledRequests"]) + "<BR />");
            CurrentContext.Response.Write("ProcessedRequests: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_ProcessedRequests"]) + "<BR />");
            CurrentContext.Response.Write(" - PhysicalFileRequests: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_PhysicalFiles"]) + "<BR />");
            CurrentContext.Response.Write(" - FriendlyURL(possible): " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_FriendlyURLs"]) + "<BR />");
            CurrentContext.Response.Write(" - 404 Requests: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_404s"]) + "<BR />");
            string FURLE_LogInfo = "";
            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["FURLE_Log"]))
                {
                    // The log size is shown only when the given path resolves under the
                    // application's physical path, compared case-insensitively, and the file
                    // exists; otherwise only the encoded path is printed.
                    if (Path.GetFullPath(CurrentContext.Request.QueryString["FURLE_Log"]).StartsWith(CurrentContext.Request.PhysicalApplicationPath, StringComparison.OrdinalIgnoreCase)
                        && File.Exists(CurrentContext.Request.QueryString["FURLE_Log"]))
                    {
                        FileInfo FURLE_LogInfoSubj = new FileInfo(CurrentContext.Request.QueryString["FURLE_Log"]);
                        TimeSpan FURLE_AgeOfCurrentLog = DateTime.Now.Subtract(FURLE_LogInfoSubj.CreationTime);
                        FURLE_LogInfo = "(" + AutoFormatByteSize(FURLE_LogInfoSubj.Length, true) + " in " + Math.Round(FURLE_AgeOfCurrentLog.TotalDays) + " days)";
                    }
                }
            }
            catch
            {
            }
            CurrentContext.Response.Write("Log: " + HttpUtility.HtmlEncode(CurrentContext.Request.QueryString["FURLE_Log"]) + FURLE_LogInfo + "<BR />");

            CurrentContext.Response.Write("<H4>Last Requests</H4>");
            CurrentContext.Response.Write(GlobalStats._Stats.LastURLs.ToString());

            try
            {
                CurrentContext.Response.Write("<H4>Current Requests</H4>");
                CurrentContext.Response.Write("Count: " + GlobalStats._Stats.PendingURLs.Count.ToString() + "<BR />");
                CurrentContext.Response.Write(GlobalStats._Stats.PendingURLs.ToString(true));
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            // Process details are read inside one try, so an exception from any property stops
            // this section and its message and stack trace are written instead.
            try
            {
                Process CurrentProcess = Process.GetCurrentProcess();
                CurrentProcess.Refresh();
                CurrentContext.Response.Write("<H4>Process</H4>");
                CurrentContext.Response.Write("PID: " + CurrentProcess.Id + "<BR />");
                CurrentContext.Response.Write("ProcessName: " + CurrentProcess.ProcessName + "<BR />");
                CurrentContext.Response.Write("MachineName: " + Environment.MachineName + "<BR />");
                CurrentContext.Response.Write("ApplicationPool: " + HttpUtility.HtmlEncode(StringUtils.IsNullOrEmpty(CurrentContext.Request.ServerVariables["APP_POOL_ID"], CurrentContext.Request.QueryString["FURLE_AppPool"])) + "<BR />");
                CurrentContext.Response.Write("Account: " + WindowsIdentity.GetCurrent().Name + "<BR />");
                CurrentContext.Response.Write("ProcessMainModule: " + CurrentProcess.MainModule.FileName + "<BR />");
                CurrentContext.Response.Write("<BR />");
                CurrentContext.Response.Write("StartTime: " + CurrentProcess.StartTime.ToString() + "<BR />");
                CurrentContext.Response.Write("Age: " + DateTime.Now.Subtract(CurrentProcess.StartTime).ToString() + "<BR />");
                CurrentContext.Response.Write("PriorityClass: " + CurrentProcess.PriorityClass + "<BR />");
                CurrentContext.Response.Write("BasePriority: " + CurrentProcess.BasePriority + "<BR />");
                CurrentContext.Response.Write("ProcessorTime: " + CurrentProcess.TotalProcessorTime.ToString() + " (UserMode: " + CurrentProcess.UserProcessorTime.ToString() + ", KernelMode: " + CurrentProcess.PrivilegedProcessorTime.ToString() + ")" + "<BR />");
                CurrentContext.Response.Write("ProcessHandleCount: " + CurrentProcess.HandleCount.ToString() + "<BR />");
                // The affinity mask is printed as eight hex digits, one bit per processor the
                // process may run on.
                CurrentContext.Response.Write("ProcessorAffinity: 0x" + CurrentProcess.ProcessorAffinity.ToString("X8") + "<BR />");
                CurrentContext.Response.Write("<BR />");
                CurrentContext.Response.Write("VirtualMemory: " + AutoFormatByteSize(CurrentProcess.VirtualMemorySize64, true) + " (peak: " + AutoFormatByteSize(CurrentProcess.PeakVirtualMemorySize64, true) + ")<BR />");
                CurrentContext.Response.Write("WorkingSet: " + AutoFormatByteSize(CurrentProcess.WorkingSet64, true) + " (peak: " + AutoFormatByteSize(CurrentProcess.PeakWorkingSet64, true) + ")<BR />");
                CurrentContext.Response.Write("MinWorkingSet: " + AutoFormatByteSize(CurrentProcess.MinWorkingSet.ToInt64(), true) + ", MaxWorkingSet: " + AutoFormatByteSize(CurrentProcess.MaxWorkingSet.ToInt64(), true) + "<BR />");
                CurrentContext.Response.Write("PagedMemory: " + AutoFormatByteSize(CurrentProcess.PagedMemorySize64, true) + " (peak: " + AutoFormatByteSize(CurrentProcess.PeakPagedMemorySize64, true) + ")<BR />");
                CurrentContext.Response.Write("PagedSystemMemory: " + AutoFormatByteSize(CurrentProcess.PagedSystemMemorySize64, true) + "<BR />");
                CurrentContext.Response.Write("NonpagedSystemMemory: " + AutoFormatByteSize(CurrentProcess.NonpagedSystemMemorySize64, true) + "<BR />");
                CurrentContext.Response.Write("PrivateMemory: " + AutoFormatByteSize(CurrentProcess.PrivateMemorySize64, true) + "<BR />");

                CurrentContext.Response.Write("<BR />");
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace + "<BR />");
            }

            CurrentContext.Response.Write("<H4>.NET Performance Counters</H4>");
            // Captured before any collection, so the forced collection further down can report how
            // much it released by subtracting from this value.
            long TotalMemory = GC.GetTotalMemory(false);
            // Each of these returns 0 when the counter or instance cannot be read, so missing
            // counters show as "0 MiB" rather than "N/A".
            long GCHeap0_Bytes = GetPerformanceCounterLongValue(".NET CLR Memory", "Gen 0 heap size", PerformanceCounterCLRMemoryInstanceName);
            long GCHeap1_Bytes = GetPerformanceCounterLongValue(".NET CLR Memory", "Gen 1 heap size", PerformanceCounterCLRMemoryInstanceName);
            long GCHeap2_Bytes = GetPerformanceCounterLongValue(".NET CLR Memory", "Gen 2 heap size", PerformanceCounterCLRMemoryInstanceName);
            long GCHeap3_Bytes = GetPerformanceCounterLongValue(".NET CLR Memory", "Large Object Heap size", PerformanceCounterCLRMemoryInstanceName);
            long GCHeapBytes = GetPerformanceCounterLongValue(".NET CLR Memory", "# Bytes in all Heaps", PerformanceCounterCLRMemoryInstanceName);
            long PrivateBytes = GetPerformanceCounterLongValue("Process", "Private Bytes", PerformanceCounterProcessInstanceName);

            CurrentContext.Response.Write("Performance Counter InstanceName - .NET CLR Memory : " + PerformanceCounterCLRMemoryInstanceName + "<BR />");
            CurrentContext.Response.Write("Performance Counter InstanceName - Process: " + PerformanceCounterProcessInstanceName + "<BR />");
            CurrentContext.Response.Write("<BR />");
            // Shows the CLR's own heap total next to the sum of the three generations plus the
            // large object heap, and the sum without generation 0, so the two figures can be
            // compared.
            CurrentContext.Response.Write("# Bytes in all Heaps: " + FormatByteSize(GCHeapBytes, SizeUnits.MEBIBYTES)
                                                                   + " (Sum of heaps: " + FormatByteSize(GCHeap0_Bytes + GCHeap1_Bytes + GCHeap2_Bytes + GCHeap3_Bytes, SizeUnits.MEBIBYTES)
                                                                   + ", Sum w/o Gen0: " + FormatByteSize(GCHeap1_Bytes + GCHeap2_Bytes + GCHeap3_Bytes, SizeUnits.MEBIBYTES) + ")<BR />");
            CurrentContext.Response.Write("# Total committed Bytes: " + GetPerformanceCounterValueString(".NET CLR Memory", "# Total committed Bytes", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.MebiBytes) + "<BR />");
            CurrentContext.Response.Write("# Total reserved Bytes: " + GetPerformanceCounterValueString(".NET CLR Memory", "# Total reserved Bytes", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.MebiBytes) + "<BR />");

            CurrentContext.Response.Write("GC.TotalMemory: " + AutoFormatByteSize(TotalMemory, true) + "<BR />");
            // The unmanaged estimate is private bytes minus all managed heaps, and it is shown
            // only when both counters read above zero. Example: 300 MiB private and 120 MiB in
            // heaps gives "180 MiB".
            if (GCHeapBytes > 0 && PrivateBytes > 0)
            {
                CurrentContext.Response.Write("Unmanaged objects commited (estimated): " + FormatByteSize((PrivateBytes - GCHeapBytes), SizeUnits.MEBIBYTES) + " (Private bytes: " + FormatByteSize(PrivateBytes, SizeUnits.MEBIBYTES) + ")<BR />");
            }
            CurrentContext.Response.Write("<BR />");
            CurrentContext.Response.Write("Gen 0 heap size: " + FormatByteSize(GCHeap0_Bytes, SizeUnits.MEBIBYTES) + "<BR />");
            CurrentContext.Response.Write("Gen 1 heap size: " + FormatByteSize(GCHeap1_Bytes, SizeUnits.MEBIBYTES) + "<BR />");
            CurrentContext.Response.Write("Gen 2 heap size: " + FormatByteSize(GCHeap2_Bytes, SizeUnits.MEBIBYTES) + "<BR />");
            CurrentContext.Response.Write("Large Object Heap size: " + FormatByteSize(GCHeap3_Bytes, SizeUnits.MEBIBYTES) + "<BR />");
            CurrentContext.Response.Write("<BR />");
            CurrentContext.Response.Write("# Gen 0 Collections: " + GetPerformanceCounterValueString(".NET CLR Memory", "# Gen 0 Collections", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("# Gen 1 Collections: " + GetPerformanceCounterValueString(".NET CLR Memory", "# Gen 1 Collections", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("# Gen 2 Collections: " + GetPerformanceCounterValueString(".NET CLR Memory", "# Gen 2 Collections", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("<BR />");
            CurrentContext.Response.Write("# of Pinned Objects: " + GetPerformanceCounterValueString(".NET CLR Memory", "# of Pinned Objects", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("# of Sink Blocks in use: " + GetPerformanceCounterValueString(".NET CLR Memory", "# of Sink Blocks in use", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("# GC Handles: " + GetPerformanceCounterValueString(".NET CLR Memory", "# GC Handles", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("# Induced GC: " + GetPerformanceCounterValueString(".NET CLR Memory", "# Induced GC", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("<BR />");
            // These counters come from the loading category but are read with the instance name
            // found for the memory category.
            CurrentContext.Response.Write("Current appdomains: " + GetPerformanceCounterValueString(".NET CLR Loading", "Current appdomains", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("Current Assemblies: " + GetPerformanceCounterValueString(".NET CLR Loading", "Current Assemblies", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("Current Classes Loaded: " + GetPerformanceCounterValueString(".NET CLR Loading", "Current Classes Loaded", PerformanceCounterCLRMemoryInstanceName, "N/A", PerformanceCounterStringFormat.Integer) + "<BR />");
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>Cache</H4>");
            CurrentContext.Response.Write("Cache.Count: " + CurrentContext.Cache.Count.ToString() + "<BR />");
            CurrentContext.Response.Write("Cache.EffectivePrivateBytesLimit: " + AutoFormatByteSize(CurrentContext.Cache.EffectivePrivateBytesLimit, true) + "<BR />");
            CurrentContext.Response.Write("<BR />");

            CurrentContext.Response.Write("<H4>Assemblies in current AppDomain</H4>");
            foreach (Assembly aa in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    // Dynamic assemblies are detected by their exact runtime type and printed by
                    // full name, because reading Location on a dynamic assembly throws. Any other
                    // failure is written in red, both in full and as the message.
                    if (aa.GetType() == typeof(System.Reflection.Emit.AssemblyBuilder))
                        CurrentContext.Response.Write("Dynamic assembly: " + aa.FullName + "<BR />");
                    else
                        CurrentContext.Response.Write(aa.Location + "<BR />");
                }
                catch (Exception Ex)
                {
                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">" +

                                                  Ex.ToString() + "</SPAN><BR />");

                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">" +
                                                  Ex.Message +
                                                  "</SPAN><BR />");
                }
            }
            CurrentContext.Response.Write("<BR />");

            // AppDomain details are written inside a try; on failure the message and stack trace
            // replace the rest of the section.
            try
            {
                AppDomain adom = AppDomain.CurrentDomain;
                CurrentContext.Response.Write("<H4>Application Domain</H4>");
                CurrentContext.Response.Write("ID: " + adom.Id + "<BR />");
                CurrentContext.Response.Write("FriendlyName: " + adom.FriendlyName + "<BR />");
                CurrentContext.Response.Write("IsDefaultAppDomain: " + adom.IsDefaultAppDomain() + "<BR />");
                CurrentContext.Response.Write("IsFinalizingForUnload: " + adom.IsFinalizingForUnload() + "<BR />");
                CurrentContext.Response.Write("ShadowCopyFiles: " + adom.ShadowCopyFiles + "<BR />");
                if (adom.ApplicationIdentity != null) CurrentContext.Response.Write("ApplicationFullName: " + adom.ApplicationIdentity.FullName + "<BR />");
                CurrentContext.Response.Write("BaseDirectory: " + adom.BaseDirectory + "<BR />");
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace + "<BR />");
            }
            CurrentContext.Response.Write("<H4>Last Errors</H4>");
            CurrentContext.Response.Write(GlobalStats._Stats.ErrorQueue.ToString());

            // Each optional list is printed only when its query parameter is non-empty, which a
            // checked checkbox in the form below supplies; errors are written into the page
            // instead of propagating.
            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["RenamedLevels"]))
                {
                    CurrentContext.Response.Write("<H4>Renamed Levels</H4>");
                    if (_FriendlyURLManager.RenamedLevels != null)
                    {

                        foreach (RenamedItemValue renamedItem in _FriendlyURLManager.RenamedLevels.Values)
                        {
                            CurrentContext.Response.Write(string.Format("ItemID={0}, LanguageID={1}, RenamedAutoFriendlyName=\"{2}\", RenamedFriendlyName=\"{3}\"<BR />", renamedItem.ItemID, renamedItem.LanguageID, renamedItem.RenamedAutoFriendlyName, renamedItem.RenamedFriendlyName));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["RenamedProducts"]))
                {
                    CurrentContext.Response.Write("<H4>Renamed Products</H4>");
                    if (_FriendlyURLManager.RenamedProducts != null)
                    {
                        foreach (RenamedItemValue renamedItem in _FriendlyURLManager.RenamedProducts.Values)
                        {
                            CurrentContext.Response.Write(string.Format("ItemID={0}, LanguageID={1}, RenamedAutoFriendlyName=\"{2}\", RenamedFriendlyName=\"{3}\"<BR />", renamedItem.ItemID, renamedItem.LanguageID, renamedItem.RenamedAutoFriendlyName, renamedItem.RenamedFriendlyName));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["FriendlyNamesCatalogue"]))
                {
                    CurrentContext.Response.Write("<H4>FriendlyNames Catalogue</H4>");
                    CurrentContext.Response.Write("AllStoreID: " + _FriendlyURLManager.AllStoreID + "<BR />");
                    CurrentContext.Response.Write("UltimateRootParentID: " + _FriendlyURLManager.UltimateRootParentID + "<BR />");
                    if (_FriendlyURLManager.FriendlyNamesCatalogue != null)
                    {
                        foreach (ItemsTreeKey curKey in _FriendlyURLManager.FriendlyNamesCatalogue.Keys)
                        {
                            ItemsTreeValue curValue = _FriendlyURLManager.FriendlyNamesCatalogue[curKey];
                            CurrentContext.Response.Write(string.Format("ParentID={0}, Name=\"{1}\", Type={2}, ItemID={3}, LanguageIDs={4}<BR />", curKey.ParentID, curKey.Name, curValue.ItemType, curValue.ID, curValue.LanguagesString()));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["CatalogueNumbers"]))
                {
                    CurrentContext.Response.Write("<H4>Catalogue Numbers</H4>");
                    if (_FriendlyURLManager.CatalogueNumbersCatalogue != null)
                    {
                        foreach (string curKey in _FriendlyURLManager.CatalogueNumbersCatalogue.Keys)
                        {
                            int curValue = _FriendlyURLManager.CatalogueNumbersCatalogue[curKey];
                            CurrentContext.Response.Write(string.Format ("CatalogueNumber=\"{0}\", ID={1}<BR />",curKey,curValue));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["Languages"]))
                {
                    CurrentContext.Response.Write("<H4>Languages</H4>");
                    if (_FriendlyURLManager.LanguagesCatalogue != null)
                    {
                        foreach (LanguageItem curValue in _FriendlyURLManager.LanguagesCatalogue)
                        {                            
                            CurrentContext.Response.Write(string.Format("LanguageID={0}, LanguageText=\"{1}\"<BR />", curValue.LanguageID, curValue.LanguageText));
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            try
            {
                if (!string.IsNullOrEmpty(CurrentContext.Request.QueryString["LevelsPathCache"]))
                {
                    CurrentContext.Response.Write("<H4>LevelsPathCache</H4>");
                    LevelsPathCache = _FriendlyURLManager.LevelsFriendlyPathCache;
                    if (LevelsPathCache != null)
                    {
                        string AssembledPath;
                        foreach (LevelsCacheKey curKey in LevelsPathCache.Keys)
                        {
                            // A null path is shown as the root "/"; otherwise the segments are
                            // joined. Example: segments "shoes" and "men" give "/shoes/men".
                            if (LevelsPathCache[curKey] == null) AssembledPath = "/";
                            else AssembledPath = "/" + string.Join("/", LevelsPathCache[curKey]);
                            CurrentContext.Response.Write(curKey.ToString() + "  =>  " + AssembledPath + "<br/>");
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                CurrentContext.Response.Write(Ex.Message + Ex.StackTrace);
            }

            // The form submits by GET to the status page itself, so every field and checkbox
            // returns as a query parameter that this method reads on the next call.
            CurrentContext.Response.Write("<H4>Management</H4>");
            CurrentContext.Response.Write("<FORM Action=\"friendlyurlstatus.html\" Method=\"GET\">");
            // Translates a friendly URL typed into the form. If the path does not already start
            // with the virtual server path followed by /inshop, "/inshop" is inserted right after
            // that path. Example: server path "/shop" and "/shop/shoes/red" give
            // "/shop/inshop/shoes/red"; with an empty server path, "/inshop" is put at the front.
            // A path outside a non-empty server path raises an exception, whose text is shown as
            // the result.
            String FU_To_NU = CurrentContext.Request.QueryString["FU_To_NU"];
            CurrentContext.Response.Write("FriendlyURLToNativeURL <INPUT TYPE=\"text\" NAME=\"FU_To_NU\" Value=\"" + HttpUtility.HtmlAttributeEncode(FU_To_NU) + "\"/><BR />");
            if (!string.IsNullOrEmpty(FU_To_NU))
            {
                string FNUresult;
                try
                {
                    //Serial of hacky actions to convert given FU into URL friendly format
                    //  1] separated given Url into host|path|query parts
                    //  2] ascertain virtual dir is on place
                    //  3] call method for url parser    
                    URLParser FNU = new URLParser(FU_To_NU);
                    string FurlPath = FNU.Path;

                    int virLength = 0;
                    String w3Root = _FriendlyURLManager.VirtualServerPath.ToLower();
                    String furlDir = _FriendlyURLManager.Settings.FriendlyApplicationDir.ToLower();

                    if (!FurlPath.StartsWith(w3Root + "/inshop"))
                    {
                        if (!(string.IsNullOrEmpty(w3Root)))
                        {
                            if (!(FurlPath.StartsWith(w3Root)))
                            {
                                throw new Exception("Path " + FurlPath + " doesn't start with VirtualPath " + w3Root);
                            }
                        }

                        virLength = StringUtils.IsNullOrEmpty(w3Root, string.Empty).Length;
                        FurlPath = StringUtils.Insert(FurlPath, "/inshop", virLength);

                        FNU.Path = FurlPath;
                    }

                    FU_To_NU = FNU.ToString();

                    // Uses the string overload of the translation, which puts its result text into
                    // FNUresult.
                    _FriendlyURLManager.FriendlyURLToNativeURL(FU_To_NU, out FNUresult);
                }
                catch (Exception Ex)
                {
                    FNUresult = Ex.Message + Ex.StackTrace;
                }
                // Both the input and the result are HTML-encoded because they come from the query
                // string or contain its content.
                CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">" + HttpUtility.HtmlEncode(FU_To_NU) + " => " + HttpUtility.HtmlEncode(FNUresult) + "</SPAN><BR />");
            }

            // "-1" and an empty value leave MinPriority unchanged. Any other value is parsed as an
            // integer and cast to LoggingPriority, so a number without a named level is accepted
            // as well. A parse error is shown together with the level that remains in force.
            string newDebugLogPriority = CurrentContext.Request.QueryString["LoggingPriority"];
            CurrentContext.Response.Write("LoggingPriority <SELECT NAME=\"LoggingPriority\">");
            CurrentContext.Response.Write("<OPTION value=\"-1\" selected>No change</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"0\">ALL</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"10\">DETAILED_DEBUG</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"20\">DEBUG</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"50\">LOW</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"100\">NORMAL</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"150\">HIGH</OPTION>");
            CurrentContext.Response.Write("<OPTION value=\"200\">ERROR</OPTION>");
            CurrentContext.Response.Write("</SELECT><BR />");
            if (!string.IsNullOrEmpty(newDebugLogPriority) && newDebugLogPriority != "-1")
            {
                try
                {
                    DebugLog.MinPriority = (LoggingPriority)int.Parse(newDebugLogPriority);
                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">Current LoggingPriority: " + DebugLog.MinPriority.ToString() + "</SPAN><BR />");
                }
                catch (Exception Ex)
                {
                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">Error " + Ex.Message + " during setting of LoggingPriority. Current LoggingPriority: " + DebugLog.MinPriority.ToString() + "</SPAN><BR />");
                }
            }

            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"RenamedLevels\" /> Renamed Levels<BR />");
            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"RenamedProducts\" /> Renamed Products<BR />");
            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"FriendlyNamesCatalogue\" />FriendlyNames Catalogue<BR />");
            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"CatalogueNumbers\" />Catalogue Numbers<BR />");
            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"Languages\" />Language<BR />");
            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"LevelsPathCache\" />LevelsPathCache<BR />");
            // When requested, the manager forces a collection and returns the total memory
            // afterwards. The released amount is the earlier GC.GetTotalMemory figure minus that
            // value; if memory grew meanwhile, the difference is negative and is formatted by its
            // magnitude.
            bool performGarbageCollection = !string.IsNullOrEmpty(CurrentContext.Request.QueryString["ForceGarbageCollection"]);
            CurrentContext.Response.Write("<INPUT type=\"checkbox\" name=\"ForceGarbageCollection\" />ForceGarbageCollection<BR />");
            if (performGarbageCollection)
            {
                try
                {
                    long TotalAfterGarbageCollection = _FriendlyURLManager.ForceGarbageCollection(true);
                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">TotalMemory after Garbage collecton: " + AutoFormatByteSize(TotalAfterGarbageCollection, true) + "</SPAN><BR />");
                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">Released by Garbage collection: " + AutoFormatByteSize(TotalMemory - TotalAfterGarbageCollection, true) + "</SPAN><BR />");
                }
                catch (Exception Ex)
                {
                    CurrentContext.Response.Write("<SPAN style=\"color: #ff0000\">Error " + Ex.Message + " during garbage collection.</SPAN><BR />");
                }
            }
            CurrentContext.Response.Write("<INPUT type=\"submit\" name=\"Management\" value=\"Send\" />");
            CurrentContext.Response.Write("</FORM>");

            CurrentContext.Response.Write("</BODY>");
            CurrentContext.Response.Write("</HTML>");
        }

        /// <summary>
        /// Opens the counter read-only and returns one NextValue sample. Any failure, such as a
        /// missing category, counter or an empty instance name, gives null so callers can print a
        /// default or use 0.
        /// </summary>
        private float? GetPerformanceCounterValue(string Category, string Name, string Instance)
        {
            try
            {
                using (PerformanceCounter pc = new PerformanceCounter(Category, Name, Instance, true))
                {
                    return pc.NextValue();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A missing counter yields DefaultString; otherwise the value is rounded as needed and
        /// formatted as selected. Example: 3,670,016 with MebiBytes gives "3.5 MiB", and 12.6 with
        /// Integer gives "13".
        /// </summary>
        private string GetPerformanceCounterValueString(string Category, string Name, string Instance, string DefaultString, PerformanceCounterStringFormat Format)
        {
            float? Value = GetPerformanceCounterValue(Category, Name, Instance);
            if (!Value.HasValue)
                return DefaultString;
            switch (Format)
            {
                case (PerformanceCounterStringFormat.AutoBytes):
                    return AutoFormatByteSize(Convert.ToInt64(Math.Round(Value.Value)), true);
                case (PerformanceCounterStringFormat.MebiBytes):
                    return FormatByteSize(Convert.ToInt64(Math.Round(Value.Value)), SizeUnits.MEBIBYTES);
                case (PerformanceCounterStringFormat.Integer):
                    return Math.Round(Value.Value).ToString();
                case (PerformanceCounterStringFormat.Float):
                default:
                    return Value.Value.ToString();
            }
            
        }

        /// <summary>
        /// Returns 0 both for a missing counter and for a counter that really reads 0; callers such
        /// as the unmanaged-memory estimate rely on a positive value to tell them apart.
        /// </summary>
        private long GetPerformanceCounterLongValue(string Category, string Name, string Instance)
        {
            try
            {
                float? cnt = GetPerformanceCounterValue(Category, Name, Instance);
                if (!cnt.HasValue)
                    return 0;                
                return Convert.ToInt64(Math.Round(cnt.Value));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Zformátuje daný velikostní údaj do podoby se správnými jednotkami, přesností a zalomením tisíců.
        /// </summary>
        /// <param name="Size">Velikost objektu, např. velikost paměti, velikost souboru nebo diskového prostoru</param>
        /// <param name="BinaryUnits"><code>true</code> = binární jednotky (mebibajt, kibibajt), <code>false</code> = decimální jednotky (megabajty, kilobajty)</param>
        private string AutoFormatByteSize(long Size, bool BinaryUnits)
        {
            // Units are chosen from the absolute value, so negative sizes, such as a negative
            // released amount, get the same unit as their magnitude, for example -2048 gives "-2
            // KiB". Math.Abs throws OverflowException for long.MinValue.
            long SizeSign = Math.Abs(Size);
            if (BinaryUnits)
            {
                if (SizeSign < 1024) return FormatByteSize(Size, SizeUnits.BYTES);
                else if (SizeSign < 1048576) return FormatByteSize(Size, SizeUnits.KIBIBYTES);
                else if (SizeSign < 1073741824) return FormatByteSize(Size, SizeUnits.MEBIBYTES);
                else if (SizeSign < 1099511627776) return FormatByteSize(Size, SizeUnits.GIBIBYTES);
                else return FormatByteSize(Size, SizeUnits.TEBIBYTES);

            }
            else
            {
                if (SizeSign < 1000) return FormatByteSize(Size, SizeUnits.BYTES);
                else if (SizeSign < 1000000) return FormatByteSize(Size, SizeUnits.KILOBYTES);
                else if (SizeSign < 1000000000) return FormatByteSize(Size, SizeUnits.MEGABYTES);
                else if (SizeSign < 1000000000000) return FormatByteSize(Size, SizeUnits.GIGABYTES);
                else return FormatByteSize(Size, SizeUnits.TERABYTES);
            }
        }

        /// <summary>
        /// Zformátuje daný velikostní údaj do podoby se správnými jednotkami, přesností a zalomením tisíců.
        /// </summary>
        /// <param name="Size">Velikost objektu, např. velikost paměti, velikost souboru nebo diskového prostoru</param>
        /// <param name="Unit">Jednotka velikosti objektu</param>
        private string FormatByteSize(long Size, SizeUnits Unit)
        {
            // Decimal units use .NET custom formats in which each comma directly before the
            // decimal point divides by 1000. Example: 2,500,000 with two such commas and MEGABYTES
            // gives "2.5 MB". Binary units divide by a power of 1024 as a double instead, so
            // 3,670,016 bytes gives "3.5 MiB". Up to two decimals are kept, and separators follow
            // the current culture.
            string Result;
            switch (Unit)
            {
                case SizeUnits.BYTES:
                    Result = Size.ToString("#,#,#,#,#,0") + " B";
                    break;
                case SizeUnits.KILOBYTES:
                    Result = Size.ToString("#,#,#,#,0,.##") + " kB";
                    break;
                case SizeUnits.KIBIBYTES:
                    Result = ((double)Size / 1024).ToString("#,#,#,#,0.##") + " KiB";
                    break;
                case SizeUnits.MEGABYTES:
                    Result = Size.ToString("#,#,#,0,,.##") + " MB";
                    break;
                case SizeUnits.MEBIBYTES:
                    Result = ((double)Size / 1048576).ToString("#,#,#,0.##") + " MiB";
                    break;
                case SizeUnits.GIGABYTES:
                    Result = Size.ToString("#,#,0,,,.##") + " GB";
                    break;
                case SizeUnits.GIBIBYTES:
                    Result = ((double)Size / 1073741824).ToString("#,#,0.##") + " GiB";
                    break;
                case SizeUnits.TERABYTES:
                    Result = Size.ToString("#,0,,,,.##") + " TB";
                    break;
                case SizeUnits.TEBIBYTES:
                    Result = ((double)Size / 1099511627776).ToString("#,0.##") + " TiB";
                    break;
                default:
                    Result = Size.ToString("#,#,#,#,#,0") + " B";
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Cuts the string at the first "pwd=", or, if there is none, at the first "password=",
        /// both found case-insensitively. Everything after that point is dropped as well. Example:
        /// "Server=x;Password=z;Timeout=5" becomes "Server=x;". A null input is returned as null.
        /// </summary>
        private string RemovePasswordFromCS(string CS)
        {
            if (CS == null) return null;
            int PwdPos = CS.IndexOf("pwd=", StringComparison.OrdinalIgnoreCase);
            if (PwdPos < 0) PwdPos = CS.IndexOf("password=", StringComparison.OrdinalIgnoreCase);
            if (PwdPos >= 0) return CS.Remove(PwdPos);
            else return CS;
        }

        /// <summary>
        /// Dispatches to one redirect technique per RedirectionType. An empty or null URL is
        /// rejected for every type except None and HTTP404FileNotFound, which do not use it. Types
        /// not listed in the switch do nothing.
        /// </summary>
        public void Redirect(string NewURL, RedirectionType RedirectionType)
        {
            if (string.IsNullOrEmpty(NewURL) && (RedirectionType != RedirectionType.None && RedirectionType != RedirectionType.HTTP404FileNotFound))
            {
                throw new ArgumentException("Nepřípustné parametry přesměrování: LevelType=" + RedirectionType.ToString() + ", FriendlyURL=" + NewURL);
            }
            switch (RedirectionType)
            {
                case RedirectionType.None:
                    break;
                case RedirectionType.RewritePath:
                    Redirect_RewritePath(NewURL);
                    break;
                case RedirectionType.ServerTransfer:
                    Redirect_ServerTransfer(NewURL);
                    break;
                case RedirectionType.RedirectLocation:
                    Redirect_ResponseRedirect(NewURL);
                    break;
                case RedirectionType.HTTPMovedPermanently:
                    Redirect_HTTP301(NewURL);
                    break;
                case RedirectionType.HTTPFoundRedirection:
                    Redirect_HTTP302(NewURL);
                    break;
                case RedirectionType.HTTPInformOfTemporaryRedirection:
                    Redirect_HTTP307(NewURL);
                    break;
                case RedirectionType.HTTP404FileNotFound:
                    Redirect_HTTP404(null);
                    break;
                case RedirectionType.HTMLMetaRedirection:
                    Redirect_HTMLMeta(NewURL);
                    break;
                case RedirectionType.HTMLJavascriptRedirection:
                    Redirect_HTMLJavaScript(NewURL);
                    break;
            }
        }

        /// <summary>
        /// Without an explicit type the redirect is an internal path rewrite, so the client's URL
        /// stays unchanged.
        /// </summary>
        public void Redirect(string NewURL)
        {
            Redirect(NewURL, RedirectionType.RewritePath);
        }

        /// <summary>
        /// Changes the path the rest of the pipeline serves within the same request; no response is
        /// sent to the client.
        /// </summary>
        private void Redirect_RewritePath(string NewURL)
        {
            HttpContext.Current.RewritePath(NewURL);
        }

        private void Redirect_RewritePath(string NewURL, string PathInfo, string QueryString)
        {
            HttpContext.Current.RewritePath(NewURL, PathInfo, QueryString);
        }

        /// <summary>
        /// Server.Transfer executes the target page within the current request on the server.
        /// </summary>
        private void Redirect_ServerTransfer(string NewURL)
        {
            HttpContext.Current.Server.Transfer(NewURL);
        }

        /// <summary>
        /// The false argument asks Response.Redirect not to end the response, so the caller decides
        /// through RequestCompleted whether Response.End runs.
        /// </summary>
        private void Redirect_ResponseRedirect(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.Redirect(NewURL, false);
        }

        /// <summary>
        /// Clears the buffered output and sets the Location header and status 301 by hand; the
        /// response is sent when the caller ends the request. Redirect_HTTP302 and Redirect_HTTP307
        /// follow the same steps with their own status codes.
        /// </summary>
        private void Redirect_HTTP301(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.RedirectLocation = NewURL;
            CurrentContext.Response.StatusCode = 301;
            CurrentContext.Response.StatusDescription = "Moved Permanently";
        }

        private void Redirect_HTTP302(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.RedirectLocation = NewURL;
            CurrentContext.Response.StatusCode = 302;
            CurrentContext.Response.StatusDescription = "Moved Temporarily";
        }

        private void Redirect_HTTP307(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.RedirectLocation = NewURL;
            CurrentContext.Response.StatusCode = 307;
            CurrentContext.Response.StatusDescription = "Temporary Redirect";
        }

        /// <summary>
        /// The NewURL argument is not used; the response is a fixed plain 404 page.
        /// </summary>
        private void Redirect_HTTP404(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.StatusCode = 404;
            CurrentContext.Response.StatusDescription = "Not Found";
            CurrentContext.Response.ContentType = "text/html";
            CurrentContext.Response.Write("404 Page Not Found.");
        }

        /// <summary>
        /// The target URL sits inside an HTML attribute, so it is attribute-encoded; a refresh
        /// delay of 0 navigates at once when the page loads.
        /// </summary>
        private void Redirect_HTMLMeta(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.Write("<HTML><HEAD><META http-equiv=\"REFRESH\" content=\"0;url=" + HttpUtility.HtmlAttributeEncode(NewURL) + "\"></HEAD><BODY></BODY></HTML>");
        }

        /// <summary>
        /// The URL is first encoded for a JavaScript string literal and then for the HTML attribute
        /// that contains that script, in that order, because the attribute is decoded before the
        /// script runs.
        /// </summary>
        private void Redirect_HTMLJavaScript(string NewURL)
        {
            HttpContext CurrentContext = HttpContext.Current;
            CurrentContext.Response.Clear();
            CurrentContext.Response.Write("<HTML><HEAD></HEAD><BODY OnLoad=\"window.location='" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(NewURL)) + "';\"></BODY></HTML>");
        }

        /// <summary>
        /// Calls to a method marked Conditional("DEBUG") are omitted unless the DEBUG symbol is
        /// defined at the call site.
        /// </summary>
        [Conditional("DEBUG")]
        private void GetDebugURL(string URL)
        {
            this.OldURL = new URLParser(URL);
        }

        /// <summary>
        /// Replaces each "_DotCount=N_" token with N dots, at most 50. Example: "a_DotCount=3_b":
        /// i=1, the closing underscore is at 12, and the digits at 11..11 parse to 3, so the string
        /// becomes "a...b". A token without a closing underscore or with a non-numeric N is left as
        /// it is. A negative N removes the token without adding dots. The search resumes at i+1 in
        /// the rebuilt string.
        /// </summary>
        private void RestoreMultipleDots(ref string S)
        {
            if (string.IsNullOrEmpty(S))
                return;

            for (int i = S.IndexOf("_DotCount="); i >= 0; i = S.IndexOf("_DotCount=", i + 1))
            {
                int i2 = S.IndexOf("_", i + 1);
                if (i2 >= 0)
                {
                    int DotCount;
                    if (int.TryParse(S.Substring(i + 10, i2 - i - 10), out DotCount))
                    {
                        DotCount = Math.Min(DotCount, 50);
                        StringBuilder NewString = new StringBuilder();
                        for (int lpa = 0; lpa < DotCount; lpa++)
                            NewString.Append(".");
                        if (i > 0) NewString.Insert(0, S.Substring(0, i));
                        if (i2 < S.Length - 1) NewString.Append(S.Substring(i2 + 1, S.Length - i2 - 1));
                        S = NewString.ToString();
                    }
                }
            }
        }


        /// <summary>
        /// The finalizer counts modules that have been collected; the status page subtracts this
        /// count from disposed modules to show dead ones. Any exception is swallowed because an
        /// exception escaping a finalizer would end the process.
        /// </summary>
        ~FriendlyURLHTTPModule()
        {
            try
            {
                GlobalStats._Stats.FinishedHTTPModules.Inc();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Computed once per AppDomain by the static constructor: the application's virtual path
        /// combined with /scripts/shop.aspx, used as the rewrite target for the friendly-URL
        /// redirect action.
        /// </summary>
        private static readonly string ShopAspxPath;
        /// <summary>
        /// Slash array for trimming paths in the root detection of BeginRequest.
        /// </summary>
        private static readonly char[] SlashCharArray;
        static FriendlyURLHTTPModule()
        {
            ShopAspxPath = VirtualPathBuilder.CombineVirtualPaths(HttpRuntime.AppDomainAppVirtualPath, "/scripts/shop.aspx");
            SlashCharArray = new char[] { '/' };
        }
    }
}
