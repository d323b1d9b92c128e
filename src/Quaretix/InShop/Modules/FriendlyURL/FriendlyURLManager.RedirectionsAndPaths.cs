/*
 * Decides, per requested host, whether a request should move to another protocol or domain, and
 * turns native shop.aspx links into friendly URLs. The redirect checks read the per-host entries
 * of Settings.ProtocolRedirectionSettings and Settings.DomainRedirectionSettings and report their
 * answer through out parameters; the caller performs the redirect itself. Link translation runs
 * from the string NativeURLToFriendlyURL through its URLParser overload into NativeURLToURLData,
 * which reduces the query string to a URLData_Ex, and then into URLDataToFriendlyURL. Category
 * path segments come from TryCreateFriendlyURLPathForLanguage. It shares the parent-path caches
 * _LevelsFriendlyPathCache and _ProductFriendlyPathCache through GetFriendlyPathFromCache and
 * SetFriendlyPathToCache, so those two helpers must choose a cache by the same rule.
 */
namespace Quaretix.InShop.Modules.FriendlyURL
{
    using System;
    using Quaretix.InShop.Misc.FileLog;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.Misc;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.Modules.UrlRewriteMicropipeline;

    /// <summary>
    /// Singleton for FriendlyURLs managment.
    /// </summary>    
    public partial class FriendlyURLManager : IFriendlyURLManager, IDisposable
    {
        /// <summary>
        /// Presmerovani na jiny protocol.
        /// </summary>
        /// <param name="RequestedURL">Pozadovana URL.</param>
        /// <param name="ProtocolRedirectionSettings">Nastaveni presmerovani protokolu.</param>
        /// <returns>Je vyzadovano presmerovani.</returns>
        internal bool IsRequiredProtocolRedirection(URLParser RequestedURL, out ProtocolRedirectionSettings ProtocolRedirectionSettings)
        {
            // The settings entry is looked up by the parser's Host. The out parameter is assigned
            // here, before any return, so callers receive the host's settings even when false
            // comes back.
            string d = RequestedURL.Host;
            ProtocolRedirectionSettings = this.Settings.ProtocolRedirectionSettings[d];

            // Domains listed here opt out of protocol redirection entirely, whatever the per-host
            // entry says.
            string[] disableRedirectToDomains = this.Settings.ProtocolRedirectionSettings.DisableProtocolRedirectionForDomains;
            Uri prURI = RequestedURL.ToUri();

            if (disableRedirectToDomains != null)
            {
                // The opt-out test uses the host of the parsed Uri. string.Compare with ignoreCase
                // true makes the match case-insensitive, so a domain listed in any casing matches.
                string domain = prURI.Host.ToLower();
                foreach (string item in disableRedirectToDomains)
                {
                    if (string.Compare(item, domain, true) == 0)
                    {
                        return false;
                    }
                }
            }

            // Either direction counts as required here. Whether the current scheme actually
            // differs is checked later in IsNecessaryProtocolRedirection, so a host set to
            // ChangeHttpToHttps returns true even for a request that is already https.
            if ((ProtocolRedirectionSettings.ProtocolRedirection == ProtocolRedirectionType.ChangeHttpToHttps) || (ProtocolRedirectionSettings.ProtocolRedirection == ProtocolRedirectionType.ChangeHttpsToHttp))
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Reports whether the given host is configured to move http traffic to https, using the
        /// same per-host lookup and opt-out list as IsRequiredProtocolRedirection. Only
        /// ChangeHttpToHttps yields true; a host set to ChangeHttpsToHttp or any other value yields
        /// false, and so does any host in DisableProtocolRedirectionForDomains.
        /// </summary>
        public bool IsRequiredHTTPS(string domain)
        {
            ProtocolRedirectionSettings prSettings = this.Settings.ProtocolRedirectionSettings[domain];
            string[] disableRedirectToDomains = this.Settings.ProtocolRedirectionSettings.DisableProtocolRedirectionForDomains;

            if (disableRedirectToDomains != null)
            {
                string lcDomain = domain.ToLower();
                foreach (string item in disableRedirectToDomains)
                {
                    if (string.Compare(item, lcDomain, true) == 0)
                    {
                        return false;
                    }
                }
            }

            if ((prSettings.ProtocolRedirection == ProtocolRedirectionType.ChangeHttpToHttps))
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Je nutno provest presmerovani pozadavku;
        /// </summary>
        /// <param name="RequestedURL">Pozadovana URL.</param>
        /// <param name="DesiredRedirectionType">Typ pozadovaneho presmerovani</param>
        /// <param name="DestinationProtocol">Odlisny protocol cilove adresy (Uri.UriSchemeHTTP, UriSchemeHTTPS).</param>
        /// <param name="DestinationPort">Port, na kterem dosahneme stavajici nastaveni.</param>
        /// <returns>Bylo provedeno presmerovani.</returns>
        internal bool IsNecessaryProtocolRedirection(URLParser RequestedURL, out RedirectionType DesiredRedirectionType, out string DestinationProtocol, out int DestinationPort, bool ForcedDebugLog)
        {
            // All out parameters get defaults first (None, port 0, http), so every false return
            // leaves them in this state for the caller.
            DesiredRedirectionType = RedirectionType.None;
            RedirectionType defaultRedirectionType = RedirectionType.Permanent;
            DestinationPort = 0;
            DestinationProtocol = Uri.UriSchemeHttp;

            ProtocolRedirectionSettings prSettings;
            // Hosts without a protocol rule, or on the opt-out list, stop here before the request
            // method or scheme is examined.
            if (!IsRequiredProtocolRedirection(RequestedURL, out prSettings))
            {
                return false;
            }

            // Any method other than GET, compared case-insensitively, returns false. With no
            // current HttpContext the method check is skipped and processing continues.
            if (HttpContext.Current != null && string.Compare(HttpContext.Current.Request.HttpMethod, "GET", true) != 0)
            {
                return false;
            }

            // The scheme comes from the Uri form, where it is lower case like Uri.UriSchemeHttp
            // and Uri.UriSchemeHttps, so the == comparisons below can match.
            Uri url = RequestedURL.ToUri();

            // The rule fires only when the scheme differs from the target: an http request under
            // ChangeHttpToHttps, or an https request under ChangeHttpsToHttp. A request already on
            // the target scheme falls through to the final else and returns false.
            if (prSettings.ProtocolRedirection == ProtocolRedirectionType.ChangeHttpToHttps && url.Scheme == Uri.UriSchemeHttp)
            {
                // Three kinds of http request stay on http even under ChangeHttpToHttps: any .asmx
                // document except one named webadmin, a document whose Name equals
                // friendlyurlstatus.html, and any path containing /webadmin.asmx/runscheduletasks
                // in any casing. The last test catches webadmin.asmx calls that pass the first
                // test.
                FileName fname = RequestedURL.PathItems.Document;
                if ((string.Compare(fname.Extension, "asmx", true) == 0) && (string.Compare(fname.Name, "webadmin", true) != 0))
                {
                    return false;
                }
                else if (string.Compare(fname.Name, "friendlyurlstatus.html", true) == 0)
                {
                    return false;
                }
                else if (RequestedURL.Path.ToLower().IndexOf("/webadmin.asmx/runscheduletasks") != -1)
                {
                    return false;
                }
                else
                {
                    // Worked case: a GET for an http URL on a host set to ChangeHttpToHttps,
                    // naming an ordinary .aspx page, returns true with Permanent, https and the
                    // standard port 443 filled in, so the caller need not derive the port.
                    DesiredRedirectionType = defaultRedirectionType;
                    DestinationProtocol = Uri.UriSchemeHttps;
                    DestinationPort = 443;
                    return true;
                }
            }
            else if (prSettings.ProtocolRedirection == ProtocolRedirectionType.ChangeHttpsToHttp && url.Scheme == Uri.UriSchemeHttps)
            {
                // The https-to-http direction has no page exclusions. Every matching GET gets a
                // permanent redirect to http on port 80.
                DesiredRedirectionType = defaultRedirectionType;
                DestinationProtocol = Uri.UriSchemeHttp;
                DestinationPort = 80;
                return true;
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Je nutno provest presmerovani na jiny domenove jmeno.
        /// </summary>
        /// <param name="RequestedURL">Pozadovana URL.</param>
        /// <param name="DesiredRedirectionType">Typ pozadovaneho presmerovani</param>
        /// <param name="DestinationDomain">Odlisne domenove jmeno cilove adresy</param>
        /// <returns>Bylo provedeno presmerovani.</returns>
        internal bool IsNecessaryDomainRedirection(URLParser RequestedURL, out RedirectionType DesiredRedirectionType, out string DestinationDomain, bool ForcedDebugLog)
        {
            // The outputs start as None and null, so every false return leaves them unset for the
            // caller.
            DesiredRedirectionType = RedirectionType.None;
            DestinationDomain = null;
            RedirectionType defaultRedirectionType = RedirectionType.Permanent;

            string reqDomain = RequestedURL.Host;
            // The per-host entry decides the rule. LeaveUntouched exits before any other test, so
            // the request-method and page checks below run only for hosts that have a rule.
            DomainRedirectionSettings DomainRedirectionSettings = Settings.DomainRedirectionSettings[reqDomain];

            if (DomainRedirectionSettings.DomainRedirection == DomainRedirectionType.LeaveUntouched)
            {
                if (ForcedDebugLog)
                {
                    DebugLog.Write("IsNecessaryDomainRedirection: DomainRedirection=LeaveUntouched, exiting", ForcedDebugLog);
                }
                return (false);
            }
            // When a current HttpContext exists, non-GET requests are never sent to another
            // domain. Without a context this check is skipped.
            if (HttpContext.Current != null && string.Compare(HttpContext.Current.Request.HttpMethod, "GET", true) != 0)
            {
                if (ForcedDebugLog)
                {
                    DebugLog.Write("IsNecessaryDomainRedirection: HttpMethod != GET, exiting", ForcedDebugLog);
                }
                return (false);
            }

            // Pokud je to casovany task nebo service, presmerovani vypnout!
            FileName fname = RequestedURL.PathItems.Document;

            // Web services, the payment and 3-D Secure pages, the status page, opensearch, and
            // scheduled-task or exchange service calls are excluded from domain redirection. Most
            // file names are compared case-insensitively against WholeFileName, but the status
            // page is compared against Name. The two path tests search the lower-cased path for a
            // substring.
            if ((string.Compare(fname.Extension, "asmx", true) == 0) ||
                (string.Compare(fname.WholeFileName, "3DSecure_SelectCard.aspx", true) == 0) ||
                (string.Compare(fname.WholeFileName, "Payment-get.aspx", true) == 0) ||
                (string.Compare(fname.Name, "friendlyurlstatus.html", true) == 0) ||
                (string.Compare(fname.WholeFileName, "opensearch.aspx", true) == 0) ||
                (RequestedURL.Path.ToLower().IndexOf("/webadmin.asmx/runscheduletasks") != -1) ||
                (RequestedURL.Path.ToLower().IndexOf("/exchange.asmx/") != -1))
            {
                if (ForcedDebugLog)
                {
                    DebugLog.Write("IsNecessaryDomainRedirection: special pages, redirecting disabled, exiting", ForcedDebugLog);
                }
                return (false);
            }

            // Po startu aplikace je nekdy pozadavek neosetren.
            if (RequestedURL.IsRelative || string.IsNullOrEmpty(RequestedURL.Host))
            {
                if (DebugLog.PriorityEnabledTest(LoggingPriority.HIGH) || ForcedDebugLog)
                {
                    this.DebugLog.Write("Pozadovanou URL nelze otestovat na korektnost domenoveho jmena. RequestedURL.IsRelative=" + RequestedURL.IsRelative.ToString() + ", RequestedURL.Host=" + RequestedURL.Host, ForcedDebugLog);
                }
                return (false);
            }

            if (ForcedDebugLog)
            {
                this.DebugLog.Write("IsNecessaryDomainRedirection: DomainRedirection=" + DomainRedirectionSettings.DomainRedirection.ToString() + ", host=" + RequestedURL.Host, ForcedDebugLog);
            }

            // Each rule below yields true only when the host differs from what the rule wants.
            // Running the check again on the destination host under the same rule therefore
            // returns false.
            switch (DomainRedirectionSettings.DomainRedirection)
            {
                case DomainRedirectionType.LeaveUntouched:
                    return (false);
                case DomainRedirectionType.RemoveWWW:
                    if (RequestedURL.Host.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                    {
                        DestinationDomain = RequestedURL.Host.Substring(4);
                        DesiredRedirectionType = defaultRedirectionType;
                        if (ForcedDebugLog)
                        {
                            this.DebugLog.Write("IsNecessaryDomainRedirection: domena je s www, melo by se provest presmerovani. DestinationDomain=" + DestinationDomain, ForcedDebugLog);
                        }
                        return (true);
                    }
                    else
                    {
                        if (ForcedDebugLog)
                        {
                            this.DebugLog.Write("IsNecessaryDomainRedirection: domena uz je bez www, nebude se presmerovavat", ForcedDebugLog);
                        }
                        return (false);
                    }
                case DomainRedirectionType.AppendWWW:
                    if (!RequestedURL.Host.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
                    {
                        DestinationDomain = "www." + RequestedURL.Host;
                        DesiredRedirectionType = defaultRedirectionType;
                        if (ForcedDebugLog)
                        {
                            this.DebugLog.Write("IsNecessaryDomainRedirection: v domene neni www, melo by se provest presmerovani. DestinationDomain=" + DestinationDomain, ForcedDebugLog);
                        }
                        return (true);
                    }
                    else
                    {
                        if (ForcedDebugLog)
                        {
                            this.DebugLog.Write("IsNecessaryDomainRedirection: domena uz obsahuje www, nebude se presmerovavat", ForcedDebugLog);
                        }
                        return (false);
                    }
                case DomainRedirectionType.RedirectToSpecifiedDomain:
                    // The host comparison ignores case. An empty or null TargetDomain disables
                    // this rule rather than producing an empty destination.
                    if (string.Compare(DomainRedirectionSettings.TargetDomain, RequestedURL.Host, true) == 0 || string.IsNullOrEmpty(DomainRedirectionSettings.TargetDomain))
                    {
                        if (ForcedDebugLog)
                        {
                            this.DebugLog.Write("IsNecessaryDomainRedirection: jsme na pozadovane domene nebo cilova domena neni zadana", ForcedDebugLog);
                        }
                        return (false);
                    }
                    else
                    {
                        DestinationDomain = DomainRedirectionSettings.TargetDomain;
                        DesiredRedirectionType = defaultRedirectionType;
                        if (ForcedDebugLog)
                        {
                            this.DebugLog.Write("IsNecessaryDomainRedirection: zmenime domenu na pozadovanou cilovou, DestinationDomain=" + DestinationDomain, ForcedDebugLog);
                        }
                        return (true);
                    }
                default:
                    {
                        // Any rule value not handled above is logged and treated as no
                        // redirection.
                        if (ForcedDebugLog || this.DebugLog.PriorityEnabledTest(LoggingPriority.HIGH))
                        {
                            this.DebugLog.Write("Nezname nastaveni typu presmerovani: " + DomainRedirectionSettings.DomainRedirection.ToString(), ForcedDebugLog);
                        }
                        return (false);
                    }
            }
        }

        /// <summary>
        /// Vrati objekt predstavujici Data pro danou adresu.
        /// </summary>
        /// <param name="URL">Adresa, ke ktere se tahne konfigurace.</param>
        /// <returns>Objekt predstavujici ke konfiguraci dane konkretni adresy.</returns>
        private URLData_Ex GetDataFromUrl(Uri URL, string Host)
        {
            // Builds URL data whose Host is the target domain from GetTargetDomain, while Port and
            // Protocol are taken unchanged from the Uri.
            URLData_Ex result = new URLData_Ex();
            result.Host = GetTargetDomain(URL, Host);
            result.Port = URL.Port;
            result.Protocol = URL.Scheme;
            return (result);
        }

        /// <summary>
        /// Vrati cilove domenove jmeno odpovidajici slozce RESIN_WEBAPP v URL.
        /// </summary>
        /// <returns>Domenove jmeno.</returns>
        public string GetTargetDomain()
        {
            // Outside a request, or when the request or its Url is missing, there is nothing to
            // evaluate and null is returned. Otherwise the current request URL is evaluated with
            // no explicit host.
            if ((HttpContext.Current == null) || (HttpContext.Current.Request == null) || (HttpContext.Current.Request.Url == null))
            {
                return (null);
            }
            else
            {
                return (GetTargetDomain(HttpContext.Current.Request.Url, null));
            }
        }

        
        /// <summary>
        /// Evaluuje cilovou domenu (RESIN_WEBAPP) pro danou URL.
        /// </summary>
        /// <param name="URL">Puvodni URL.</param>
        /// <returns>Desired domain..</returns>
        private string GetTargetDomain(Uri URL, string Host)
        {
            // Computes the host a URL ends up on once the domain rule is applied, without deciding
            // whether to redirect. An explicit Host argument wins over everything. Otherwise the
            // URL's own host is the default, and the per-host DomainRedirectionSettings entry may
            // replace it.
            string domain = URL.Host; // defaultni

            if (!string.IsNullOrEmpty(Host))
            {
                domain = Host;
            }
            else
            {
                string reqDomain = URL.Host;
                DomainRedirectionSettings DomainRedirectionSettings = Settings.DomainRedirectionSettings[reqDomain];

                switch (DomainRedirectionSettings.DomainRedirection)
                {
                    case DomainRedirectionType.AppendWWW:
                        if (URL.Host != null)
                        {
                            if (!URL.Host.Trim().ToLower().StartsWith("www."))
                                domain = "www." + URL.Host;
                        }
                        break;
                    case DomainRedirectionType.RedirectToSpecifiedDomain:
                        if (!string.IsNullOrEmpty(DomainRedirectionSettings.TargetDomain))
                            domain = DomainRedirectionSettings.TargetDomain;
                        break;
                    case DomainRedirectionType.RemoveWWW:
                        if (URL.Host != null)
                        {
                            if (URL.Host.Trim().ToLower().StartsWith("www."))
                                domain = URL.Host.Substring(4);
                        }
                        break;
                    case DomainRedirectionType.LeaveUntouched:
                        break;
                }
            }
            return (domain);
        }

        /// <summary>
        /// Zjisti, ke kteremu druhu objektu se dana URL obvykle vztahuje.
        /// </summary>
        /// <param name="O">Objekt k analyze.</param>
        /// <returns>Druh objektu.</returns>
        private ReferenceType GetObjectReferenceType(object O)
        {
            // Classifies an object by runtime type in this order: Product, Level, then an
            // action-or-script rule by its TypeRule. A null, any other type, or a rule whose
            // TypeRule is neither Action nor Script gives Unknown, because the is tests are false
            // for null.
            if (O is Product)
            {
                return (ReferenceType.Product);
            }
            else if (O is Level)
            {
                return (ReferenceType.Level);
            }
            else
            {
                if (O is URLData_ActionOrScriptRule)
                {
                    if ((O as URLData_ActionOrScriptRule).TypeRule == URLData_ActionOrScriptRule.TypeDataRule.Action)
                    {
                        return (ReferenceType.Action);
                    }

                    if ((O as URLData_ActionOrScriptRule).TypeRule == URLData_ActionOrScriptRule.TypeDataRule.Script)
                    {
                        return (ReferenceType.Script);
                    }
                }

                return (ReferenceType.Unknown);
            }
        }

        /// <summary>
        /// Z hashtabulky parametru v URL odstran zname systemove parametry.
        /// </summary>
        /// <param name="QSParams">Hashtabulka s parametry.</param>
        /// <returns>Vycistena hashtabulka s parametry.</returns>
        private QueryStringHashtable GetQueryStringParams(Hashtable QSParams)
        {
            // Copies every parameter except action, productid and level, compared after ToLower,
            // and keeps each key's original casing. When the result already reports a key as
            // present, the later one is skipped, so the first copy wins. The foreach casts keys to
            // string, so a non-string key throws InvalidCastException. A null table yields an
            // empty result.
            QueryStringHashtable results = new QueryStringHashtable();

            if (QSParams != null)
            {
                foreach (string k in QSParams.Keys)
                {
                    string key =k.ToLower();
                    if (key != "action" && key != "productid" && key != "level")
                    {
                        if (!results.ContainsKey(k))
                        {
                            results.Add(k, QSParams[k]);
                        }
                    }
                }
            }
            return (results);
        }

        /// <summary>
        /// Vytvori FriendlyURL z NativeURL.
        /// </summary>
        /// <param name="NativeURL">Puvodni URL.</param>
        /// <param name="Infrastructure">Reference na business core a DataAccessCore.</param>
        /// <param name="URLEncodeResult">Je nutno zakodovat URL pomoci HttpServerUtility.UrlEncode.</param>
        /// <param name="FriendlyURL">Samotna FriendlyURL.</param>
        /// <returns>Povedlo se provest konverzi.</returns>
        public bool NativeURLToFriendlyURL(string NativeURL, object Infrastructure, bool URLEncodeResult, out string FriendlyURL)
        {
            // With friendly URLs disabled, the native URL is returned untouched and the call
            // counts as a success, so callers can use the output without checking the setting.
            if (!Settings.FriendlyURLEnabled)
            {
                FriendlyURL = NativeURL;
                return true;
            }

            URLParser url;
            URLParser nativeURL = new URLParser(NativeURL);
            // UsePreencodedItems carries the URLEncodeResult flag into the parser. The URLParser
            // overload reads it back and passes it to URLDataToFriendlyURL as the encoding flag.
            nativeURL.UsePreencodedItems = URLEncodeResult;

            // On success the friendly URL parser is rendered with ToString. On failure the output
            // is null, and the failure is logged only when the current logging priority is at or
            // below HIGH or the URL requests forced logging.
            if (NativeURLToFriendlyURL(nativeURL, Infrastructure, out url))
            {
                FriendlyURL = url.ToString();
                return (true);
            }
            else
            {
                if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.HIGH || nativeURL.ForcedDebugLog)
                {
                    this.DebugLog.Write("URL " + NativeURL + " se nepodařilo přeložit na pěknou URL.", nativeURL.ForcedDebugLog);
                }
                FriendlyURL = null;
                return (false);
            }
        }

        /// <summary>
        /// Vytvori FriendlyURL z NativeURL (prekonvertovano z URLParser).
        /// </summary>
        /// <param name="NativeURL">Puvodni URL.</param>
        /// <param name="Infrastructure">Reference na business core a DataAccessCore.</param>
        /// <param name="FriendlyURL">Samotna FriendlyURL.</param>
        /// <returns>Povedlo se provest konverzi.</returns>
        public bool NativeURLToFriendlyURL(URLParser NativeURL, object Infrastructure, out URLParser FriendlyURL)
        {
            // The infrastructure arrives as object and must be an InShopModuleInfrastructure.
            // Anything else, including null, fails and increments the creation-failed counter.
            InShopModuleInfrastructure infrastructure = Infrastructure as InShopModuleInfrastructure;
            if (infrastructure == null)
            {
                FriendlyURL = null;
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                return (false);
            }

            // Before the manager is prepared for translating, a copy of the native URL is returned
            // as a success. This path touches neither the created counter nor the failed counter.
            if (!IsPreparedForTranslating)
            {
                FriendlyURL = new URLParser(NativeURL.Url, NativeURL.IsRelative);
                return true;
            }

            URLData_Ex data;
            int LanguageID;

            // The active language is used, with the default language as a fallback. With neither,
            // translation fails and a warning is added to the error queue.
            Language language = infrastructure.BusinessCore.ActiveLanguage ?? infrastructure.BusinessCore.GetDefaultLanguage();

            if (language != null)
            {
                LanguageID = language.IDLanguage;
            }
            else
            {
                DebugLog.Write("WARNING! LanguageID se nepodarilo zjistit.", LoggingPriority.HIGH, NativeURL.ForcedDebugLog);
                GlobalStats._Stats.ErrorQueue.Add("NativeURLToFriendlyURL: WARNING! LanguageID se nepodarilo zjistit.");
                FriendlyURL = null;
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                return (false);
            }

            // Translation has two steps: NativeURLToURLData reduces the query string to a
            // URLData_Ex, then URLDataToFriendlyURL renders it. The created counter increments
            // only when both steps succeed. Each failure branch increments the failed counter once
            // and returns a null FriendlyURL.
            if (NativeURLToURLData(NativeURL, Settings, LanguageID, out data))
            {
                if (URLDataToFriendlyURL(data, infrastructure, NativeURL.UsePreencodedItems, Settings, out FriendlyURL,NativeURL.ForcedDebugLog))
                {
                    GlobalStats._Stats.FriendlyURLCreated.Inc();
                    return (true);
                }
                else
                {
                    DebugLog.Write("WARNING! URLDataToFriendlyURL vrátilo false.", LoggingPriority.HIGH, NativeURL.ForcedDebugLog);
                    GlobalStats._Stats.ErrorQueue.Add("NativeURLToFriendlyURL: " + NativeURL.ToString());
                    FriendlyURL = null;
                    GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                    return (false);
                }
            }
            else
            {
                FriendlyURL = null;
                GlobalStats._Stats.FriendlyURLCreationFailed.Inc();
                return (false);
            }
        }

        /// <summary>
        /// Prevede Native URL requestu na URLData_Ex.
        /// </summary>
        /// <param name="NativeURL">Puvodni URL.</param>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="LanguageID">ID jazyka.</param>
        /// <param name="Data">Vysledne URLData_Ex.</param>
        /// <returns>Nalezeno platne URLData_Ex.</returns>
        private bool NativeURLToURLData(URLParser NativeURL, FriendlyURLSettings Settings, int LanguageID, out URLData_Ex Data)
        {
            // Only links to shop.aspx can be translated, compared case-insensitively on the whole
            // file name. Any other script logs a warning and returns false with Data null.
            bool forcedDebugLog = NativeURL.ForcedDebugLog;

            if (NativeURL.PathItems.Document.WholeFileName.ToLower() != "shop.aspx")
            {
                if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.SPECIAL || forcedDebugLog)
                {
                    this.DebugLog.Write("NativeURLToURLData(" + NativeURL.ToString() + ", Settings, " + LanguageID.ToString() + ", out URLData_Ex Data)", forcedDebugLog);
                }
                DebugLog.Write("WARNING! Skript neni shop.aspx", LoggingPriority.HIGH, forcedDebugLog);
                Data = null;
                return false;
            }

            Data = new URLData_Ex();
            
                // The Action parameter selects the target and is compared in lower case; a missing
                // Action counts as the empty string. Worked example:
                // Action=doViewProductDetail&ProductID=15&color=red gives RefersTo Product, ID 15,
                // and color=red as the only kept parameter. No Action at all gives Homepage.
                string a = NativeURL.QueryStringItems["Action"];
                if (a == null) a = ""; else a = a.ToLower();
                switch (a)
                {
                    case "":
                        #region Homepage
                        Data.RefersTo = ReferenceType.Homepage;
                        break;
                        #endregion
                    case "dochangelevel":
                        #region Level link

                        // When Level does not convert to an int, ID is null, RefersTo is not set
                        // here, and processing continues to the shared steps below.
                        Data.ID = StringUtils.ToNullableInt(NativeURL.QueryStringItems["Level"]);
                        if (Data.ID != null)
                        {
                            Data.RefersTo = ReferenceType.Level;
                        }
                        break;
                        #endregion
                    case "doviewproductdetail":
                        #region Product link
                        // The product ID is read the same way. ProductID must convert to an int
                        // for RefersTo to become Product.
                        Data.ID = StringUtils.ToNullableInt(NativeURL.QueryStringItems["ProductID"]);

                        if (Data.ID != null)
                        {
                            Data.RefersTo = ReferenceType.Product;
                        }
                        break;
                        #endregion
                    default:
                        #region Not recognized action
                        // Any other action value cannot be mapped to a friendly URL, so Data is
                        // cleared and false is returned.
                        DebugLog.Write("WARNING! Neznama akce " + a, LoggingPriority.HIGH, forcedDebugLog);
                        Data = null;
                        return false;
                        #endregion
                }
            
            // The language is set for every recognised action, including the homepage.
            Data.LanguageID = LanguageID;

            // Relative links keep only the relative flag. Absolute links also carry protocol, host
            // and port, so the friendly URL can be rebuilt as absolute.
            if (NativeURL.IsRelative)
            {
                Data.RelativeAddress = true;
            }
            else
            {
                Data.Protocol = NativeURL.Protocol;
                Data.Host = NativeURL.Host;
                Data.Port = NativeURL.Port;
                Data.RelativeAddress = false;
            }

            QueryStringParser_Lazy QSParams = NativeURL.QueryStringItems;

            // The parameters consumed above (action, productid, level, compared
            // case-insensitively) are left out. Every other parameter is copied with its original
            // key casing and value.
            foreach (string Key in QSParams)
            {
                string DefaultKeyItemKey = Key.ToLower();

                if (DefaultKeyItemKey != "action" && DefaultKeyItemKey != "productid" && DefaultKeyItemKey != "level")
                {
                    Data.QueryStringParams.Add(Key, QSParams[Key]);
                }
            }

            return true;
        }

        /// <summary>
        /// Vytvori cestu FriendlyURL, ktera se sklada z nazvu kategorii a podkategorii. Stara se o to, aby v nazvu cesty jako v ceste k adresari nebyly neplatne znaky neakceptovane URL/FriendlyURL strukturou.
        /// </summary>
        /// <param name="LevelID">ID kategorie.</param>
        /// <param name="LanguageID">LanguageID</param>
        /// <param name="RefersTo">Oznacuje, zda se jedna o produktove nebo kategoriove URL.</param>
        /// <param name="URLEncode">Vrati text zakodovany pro URL.</param>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="Infrastructure">Reference na business core a DataAccessCore.</param>
        /// <param name="Path">Cesta rozdelena lomitky, nazvy cest pripadne zakodovany pro URL.</param>
        /// <returns><b>true</b> - Cestu se povedlo vytvorit. <b>false</b> - Kategorii se nepodarilo nevytvorit.</returns>
        private bool CreateFriendlyURLPath(Level LevelObject, int LevelID, int? LanguageID, ReferenceType RefersTo, bool URLEncode, FriendlyURLSettings Settings, InShopModuleInfrastructure Infrastructure, out string Path, bool ForcedDebugLog)
        {
            // Path stays null unless a branch sets it, so every false return gives the caller a
            // null path.
            bool result = false;
            Path = null;

            // With no level object and a LevelID of -1, the value CreateFriendlyURLProductName
            // gives ParentLevelID by default, there is no category. This counts as success with an
            // empty path.
            if (LevelObject == null && LevelID == -1)
            {
                Path = string.Empty;
                return true;
            }

            // Without a language no path is built, and false is returned.
            if (LanguageID != null)
            {
                result = TryCreateFriendlyURLPathForLanguage(LevelObject, LevelID, (int)LanguageID, RefersTo, URLEncode, Settings, Infrastructure, out Path, ForcedDebugLog);
            }

            return result;
        }

        /// <summary>
        /// Vyhleda v cache cestu nadrizenych kategorii.
        /// </summary>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="RefersTo">Urcuje, zda se jedna o adresu kategorie nebo produktu.</param>
        /// <param name="CacheKey">Klic do cache.</param>
        /// <param name="arrayPath">Nalezena cesta.</param>
        /// <returns>Cesta byla v cache nalezena.</returns>
        private bool GetFriendlyPathFromCache(FriendlyURLSettings Settings, ReferenceType RefersTo, LevelsCacheKey CacheKey, out string[] arrayPath)
        {
            // Product links under LevelsStructuredProductsFlat with the department-and-subdivision
            // option use a separate cache from all other links, because their parent paths keep
            // different segments. SetFriendlyPathToCache applies the same test; if the two
            // diverge, lookups miss stored paths.
            bool found = false;

            if (RefersTo == ReferenceType.Product && Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat && Settings.ProductsFlatOptionUseDepartmentAndSubdivision)
            {
                // A found entry may be null, which the caller reads as a cached path with no
                // parent segments.
                if (_ProductFriendlyPathCache.TryGetValue(CacheKey, out arrayPath))
                {
                    found = true;
                }
            }
            else
            {
                if (_LevelsFriendlyPathCache.TryGetValue(CacheKey, out arrayPath))
                {
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Ulozi do cache cestu nadrizenych kategorii.
        /// </summary>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="RefersTo">Urcuje, zda se jedna o adresu kategorie nebo produktu.</param>
        /// <param name="CacheKey">Klic do cache.</param>
        /// <param name="arrayPath">Ukladana cesta.</param>
        private void SetFriendlyPathToCache(FriendlyURLSettings Settings, ReferenceType RefersTo, LevelsCacheKey CacheKey, string[] arrayPath)
        {
            // AddOrUpdate stores or overwrites the entry, so when several builders race for one
            // key, one of their arrays remains. Null is stored for paths with no segments, so a
            // later lookup still counts as a hit.
            if (RefersTo == ReferenceType.Product && Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat && Settings.ProductsFlatOptionUseDepartmentAndSubdivision)
            {
                _ProductFriendlyPathCache.AddOrUpdate(CacheKey, arrayPath, (key, oldPath) => arrayPath);
            }
            else
            {
                _LevelsFriendlyPathCache.AddOrUpdate(CacheKey, arrayPath, (key, oldPath) => arrayPath);
            }
        }

        /// <summary>
        /// Pokusi se vytvorit cestu ke kategorii zadane v levelid.
        /// </summary>
        /// <param name="LevelID">ID kategorie.</param>
        /// <param name="LanguageID">ID jazyka.</param>
        /// <param name="RefersTo">Urcuje, zda se jedna o adresu kategorie nebo produktu.</param>
        /// <param name="URLEncode">Vrati text zakodovany pro URL.</param>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="Infrastructure">Reference na business core a DataAccessCore.</param>
        /// <param name="Path">Cesta rozdelena lomitky, nazvy cest pripadne zakodovany pro URL.</param>
        private bool TryCreateFriendlyURLPathForLanguage(Level LevelObject, int LevelID, int LanguageID, ReferenceType RefersTo, bool URLEncode, FriendlyURLSettings Settings, InShopModuleInfrastructure Infrastructure, out string Path, bool ForcedDebugLog)
        {
            // Builds the slash-separated path for a level: first the qualifying parent levels,
            // then the level itself, each segment a friendly name. A missing name or missing
            // language attributes returns false, and the EdbItmNotExists catch below turns a
            // missing item into false as well.
            if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.DEBUG || ForcedDebugLog)
            {
                this.DebugLog.Write("Vytvarim cestu pro LevelID=" + LevelID.ToString() + ", LanguageID=" + LanguageID.ToString(), ForcedDebugLog);
            }

            bool WholeResult = true;
            Path = null;
            StringBuilder sb;
            try
            {
                Level levelObj;

                // A supplied level object is used as it is. Otherwise the level is loaded by ID
                // from the business core.
                if (LevelObject==null) 
                    levelObj = Infrastructure.BusinessCore.GetLevel(LevelID, false);
                else
                    levelObj = LevelObject;

                sb = new StringBuilder();

                // Product links addressed only by product ID need no category path. This covers
                // flat products without the department-and-subdivision option, and LevelsStructure
                // DoNotUse; both return an empty path as success.
                if (RefersTo == ReferenceType.Product && ((Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat && Settings.ProductsFlatOptionUseDepartmentAndSubdivision == false) || Settings.LevelsStructure == LevelsStructureType.DoNotUse))
                {
                    //V této chvíli cestu nebudeme vůbec sestavovat, protože bude použita jen ID produktu.
                    Path = string.Empty;
                    return (true);
                }

                //je/není Podkategorie/Obor potřeba doplňovat do adresy - se odvíjí od nastavení v administraci pro FURL a produkty nebo celkovém nastavení Struktura URL v administraci FURL
                if (Settings.DepartmentInURL || Settings.SubdivisionInURL || Settings.LevelsStructure == LevelsStructureType.FullStructure || (Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat && RefersTo == ReferenceType.Level))
                {
                    #region Parent Levels
                    // Parent segments are cached under the level's IDParentLevel and the language.
                    // The entry holds raw names and URL encoding is applied after the lookup, so
                    // encoded and unencoded callers share one entry.
                    LevelsCacheKey cacheKey = new LevelsCacheKey(levelObj.IDParentLevel, LanguageID);

                    string[] arrayPath = null;

                    if (!GetFriendlyPathFromCache(Settings, RefersTo, cacheKey, out arrayPath))
                    {
                        // On a cache miss the parent levels are walked and their names collected.
                        // A null collection gives no segments.
                        LevelParentCollection parentLevels = levelObj.ParentLevels;
                        if (parentLevels != null)
                        {
                            if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.DEBUG || ForcedDebugLog)
                            {
                                this.DebugLog.Write("Počet rodičovských kategorií " + parentLevels.Count.ToString(), ForcedDebugLog);
                            }
                        }
                        List<string> pathCollection = new List<string>();

                        bool defaultIsLast = parentLevels != null && parentLevels.Last();
                        // The loop runs from the highest index down to zero, so the entry at index
                        // Count-1 becomes the first path segment and index 0 the last.
                        for (int li = (parentLevels != null ? parentLevels.Count : 0) - 1; li >= 0; li--)
                        {
                            Level lev = parentLevels[li];
                            if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.DETAILED_DEBUG || ForcedDebugLog)
                            {
                                this.DebugLog.Write("zpracovávám kategorii IDLevel=" + lev.IDLevel.ToString() + ", Name=" + lev.Name, ForcedDebugLog);
                            }

                            //je/není Podkategorie/Obor potřeba doplňovat do adresy - se odvíjí od nastavení v administraci pro FURL a produkty nebo celkovém nastavení Struktura URL v administraci FURL
                            // SimpleLevel = 0 , CatalogueHeader = 1 | Department = 3 | Subdivision = 2 | ActionHeader = 10
                            short levelType = lev.Type;
                            // A parent becomes a segment when it is a department and
                            // DepartmentInURL is set, or a categorization and SubdivisionInURL is
                            // set, in both cases for product links or for level links where it is
                            // not the target level itself. A category parent becomes a segment
                            // under FullStructure, or under LevelsStructuredProductsFlat for level
                            // links. Example: a level link under FullStructure with both flags off
                            // keeps only the category parents.
                            if ((levelType == (short)EnumLevelType.DEPARTMENT && Settings.DepartmentInURL && (RefersTo == ReferenceType.Product || (RefersTo == ReferenceType.Level && levelObj.IDLevel != lev.IDLevel)))
                            || (levelType == (short)EnumLevelType.CATEGORIZATION && Settings.SubdivisionInURL && (RefersTo == ReferenceType.Product || (RefersTo == ReferenceType.Level && levelObj.IDLevel != lev.IDLevel)))
                            || (levelType == (short)EnumLevelType.CATEGORY && Settings.LevelsStructure == LevelsStructureType.FullStructure)
                            || (levelType == (short)EnumLevelType.CATEGORY && Settings.LevelsStructure == LevelsStructureType.LevelsStructuredProductsFlat && RefersTo == ReferenceType.Level))
                            {
                                #region Získat jazykovou mutaci a její název úrovně
                                LevelLangAttrs lLangAttrs;
                                // For the active language the preselected attributes are used.
                                // Other languages are looked up by ID, and when none match, the
                                // default attributes stand in. With no attributes at all the whole
                                // path fails.
                                if (Infrastructure.BusinessCore.ActiveLanguage != null && LanguageID == Infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                                {
                                    lLangAttrs = lev.SelectedLevelLangAttrs;
                                }
                                else
                                    lLangAttrs = lev.LevelLangAttrs.FindValueByLanguage(LanguageID);

                                if (lLangAttrs == null)
                                {
                                    lLangAttrs = lev.DefaultLevelLangAttrs;
                                    if (lLangAttrs == null)
                                    {
                                        DebugLog.Write("Prazdne jazykove atributy kategorie. Koncim.", LoggingPriority.LOW, ForcedDebugLog);
                                        return (false);
                                    }
                                }
                                #endregion Získat jazykovou mutaci a její název úrovně

                                // The segment text comes from GetNameAccordingPreferenceAndRename,
                                // given the PreferCustomNames setting, the renamed-levels map and
                                // both the automatic and custom friendly names. An empty result
                                // aborts the whole path. Because this return comes before
                                // SetFriendlyPathToCache, failures are never cached.
                                string levelCaption = this.GetNameAccordingPreferenceAndRename(Settings.PreferCustomNames, lev.IDLevel, LanguageID, this._RenamedLevels,lLangAttrs.IDLanguage, lLangAttrs.AutoFriendlyName, lLangAttrs.FriendlyName, false, null, ForcedDebugLog);

                                if (!string.IsNullOrEmpty(levelCaption))
                                {
                                    pathCollection.Add(levelCaption);
                                }
                                else
                                {
                                    if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.SPECIAL || ForcedDebugLog)
                                    {
                                        this.DebugLog.Write("HINT: Prazdne jmeno kategorie. ID=" + lev.IDLevel.ToString() + ", LanguageID=" + LanguageID.ToString(), ForcedDebugLog);
                                    }
                                    return (false);
                                }
                            }
                            else
                                DebugLog.Write("Nebude v adrese obsaženo.",LoggingPriority.DETAILED_DEBUG, ForcedDebugLog);
                        }
                        // An empty collection is stored as null, so the cached value and the
                        // appended output agree: no segments, nothing appended.
                        if (pathCollection.Count == 0)
                        {
                            arrayPath = null;
                        }
                        else
                        {
                            arrayPath = pathCollection.ToArray();
                        }

                        SetFriendlyPathToCache(Settings, RefersTo, cacheKey, arrayPath);
                    }

                    // Each segment is prefixed with a slash. With URLEncode set,
                    // Uri.EscapeDataString escapes each segment on its own, so a slash inside a
                    // name becomes %2F and cannot split the path.
                    if (arrayPath != null)
                    {
                        for (int pi = 0; pi < arrayPath.Length; pi++)
                        {
                            sb.Append("/");
                            if (URLEncode)
                                sb.Append(Uri.EscapeDataString(arrayPath[pi]));
                            else
                                sb.Append(arrayPath[pi]);
                        }
                    }
                    #endregion
                }


                #region Current Level

                if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.DETAILED_DEBUG || ForcedDebugLog)
                {
                    this.DebugLog.Write("zpracovávám cílovou kategorii IDLevel=" + levelObj.IDLevel.ToString() + ", Name=" + levelObj.Name, ForcedDebugLog);
                }

                //je/není Podkategorie/Obor potřeba doplňovat do adresy - se odvíjí od nastavení v administraci pro FURL a produkty nebo celkovém nastavení Struktura URL v administraci FURL
                // SimpleLevel = 0 , CatalogueHeader = 1 | Department = 3 | Subdivision = 2 | ActionHeader = 10
                short currLevelType = levelObj.Type;
                // The target level is appended for every level link. For product links it is
                // appended only when it is a category under FullStructure or LastLevelOnly, a
                // department with DepartmentInURL, or a categorization with SubdivisionInURL.
                // Example: a product link under LastLevelOnly to a category, with both flags off,
                // skips the parent block and yields the single segment /name.
                if (RefersTo == ReferenceType.Level
                    || (currLevelType == (short)EnumLevelType.CATEGORY && Settings.LevelsStructure == LevelsStructureType.FullStructure)
                    || (currLevelType == (short)EnumLevelType.CATEGORY && Settings.LevelsStructure == LevelsStructureType.LastLevelOnly)
                    || (currLevelType == (short)EnumLevelType.DEPARTMENT && Settings.DepartmentInURL)
                    || (currLevelType == (short)EnumLevelType.CATEGORIZATION && Settings.SubdivisionInURL))
                {
                    // The separator is appended before the name is resolved. On any failure below
                    // the method returns false and the builder is discarded, so a trailing slash
                    // never reaches Path.
                    sb.Append("/");

                    #region Získat jazykovou mutaci a její název úrovně
                    LevelLangAttrs lLangAttrs;
                    if (Infrastructure.BusinessCore.ActiveLanguage != null && LanguageID == Infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                    {
                        lLangAttrs = levelObj.SelectedLevelLangAttrs;
                    }
                    else
                        lLangAttrs = levelObj.LevelLangAttrs.FindValueByLanguage(LanguageID);

                    if (lLangAttrs == null)
                    {
                        lLangAttrs = levelObj.DefaultLevelLangAttrs;
                        if (lLangAttrs == null)
                        {
                            DebugLog.Write("Prazdne jazykove atributy kategorie. Koncim.", LoggingPriority.LOW, ForcedDebugLog);
                            return false;
                        }
                    }
                    #endregion Získat jazykovou mutaci a její název úrovně

                    string sCurrLevelName = this.GetNameAccordingPreferenceAndRename(Settings.PreferCustomNames, levelObj.IDLevel, LanguageID, this._RenamedLevels,lLangAttrs.IDLanguage, lLangAttrs.AutoFriendlyName, lLangAttrs.FriendlyName, false, null, ForcedDebugLog);

                    if (!string.IsNullOrEmpty(sCurrLevelName))
                    {
                        if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.DETAILED_DEBUG || ForcedDebugLog)
                        {
                            this.DebugLog.Write("Pridavam do cesty " + sCurrLevelName, ForcedDebugLog);
                        }

                        // Encoding, when requested, is applied to this final segment in the same
                        // way as to the parents.
                        if (URLEncode) sCurrLevelName = Uri.EscapeDataString(sCurrLevelName);

                        sb.Append(sCurrLevelName);
                    }
                    else
                    {
                        if (this._DebugLogCurrentLoggingPriority <= LoggingPriority.SPECIAL || ForcedDebugLog)
                        {
                            this.DebugLog.Write("HINT: Prazdne jmeno kategorie. ID=" + levelObj.IDLevel.ToString() + ", LanguageID=" + LanguageID.ToString(), ForcedDebugLog);
                        }
                        return (false);
                    }
                }
                else
                    DebugLog.Write("Nebude v adrese obsaženo.",LoggingPriority.DETAILED_DEBUG, ForcedDebugLog);
                #endregion Current Level            
            }
            catch (EdbItmNotExists)
            {
                DebugLog.Write("WARNING: Výjimka EdbItmNotExists", LoggingPriority.ERROR, ForcedDebugLog);
                
                // A missing level or parent raises EdbItmNotExists. The partial builder is
                // replaced and WholeResult cleared, so Path stays null and false is returned.
                // Other exceptions are not caught here and reach the caller.
                sb = new StringBuilder();
                WholeResult = false;
            }

            #region Output
            // WholeResult is false only after the catch above. The early returns inside the try
            // never get here and leave Path as they set it.
            if (WholeResult)
            {
                Path = sb.ToString();
                this.DebugLog.Write("Vypocitana cesta " + Path, LoggingPriority.DETAILED_DEBUG, ForcedDebugLog);
                return (true);
            }
            else
            {
                DebugLog.Write("WARNING! Cestu se nepodařilo vypočítat.", LoggingPriority.DEBUG, ForcedDebugLog);
                return (false);
            }
            #endregion Output
        }

        /// <summary>
        /// Vytvori cast adresy oznacujici produkt, stara se o pouziti pouze platnych znaku, atd.
        /// </summary>
        /// <param name="ProductObject">Objekt produktu.</param>
        /// <param name="ProductID">ID produktu.</param>
        /// <param name="LanguageID">ID jazyka.</param>
        /// <param name="ProductName">Vysledny nazev adresy.</param>
        /// <param name="URLEncode">Vratit nazev zakodovany.</param>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="Infrastructure">Reference na business core a DataAccessCore.</param>
        /// <param name="CatalogueNumber">Katalogove cislo.</param>
        /// <param name="ParentLevelID">ID kategorie, do ktere produkt nalezi.</param>
        /// <returns><b>true</b> - Cestu se povedlo vytvorit, <b>false</b> - Kategorii se nepodarilo nevytvorit.</returns>
        private bool CreateFriendlyURLProductName(Product ProductObject, int ProductID, int? LanguageID, bool URLEncode, FriendlyURLSettings Settings, InShopModuleInfrastructure Infrastructure, out string ProductName, out int ParentLevelID, out Level ParentLevelObject, out string CatalogueNumber, bool ForcedDebugLog)
        {
            // This overload builds the non-canonical name by passing URLCanonical as false.
            return CreateFriendlyURLProductName(ProductObject, ProductID, LanguageID, URLEncode, false, Settings, Infrastructure, out ProductName, out ParentLevelID, out ParentLevelObject, out CatalogueNumber, ForcedDebugLog);
        }

        /// <summary>
        /// Stara se  only nazev produktu.
        /// </summary>
        /// <param name="ProductObject">Objekt produktu.</param>
        /// <param name="ProductID">ID produktu.</param>
        /// <param name="LanguageID">ID jazyka.</param>
        /// <param name="ProductName">Vysledny nazev adresy.</param>
        /// <param name="URLEncode">Vratit nazev zakodovany.</param>
        /// <param name="Settings">Nastaveni modulu.</param>
        /// <param name="Infrastructure">Reference na business core a DataAccessCore.</param>
        /// <param name="CatalogueNumber">Katalogove cislo.</param>
        /// <param name="ParentLevelID">ID kategorie, do ktere produkt nalezi.</param>
        /// <returns><b>true</b> - Cestu se povedlo vytvorit, <b>false</b> - Kategorii se nepodarilo nevytvorit.</returns>
        private bool CreateFriendlyURLProductName(Product ProductObject, int ProductID, int? LanguageID, bool URLEncode, bool URLCanonical, FriendlyURLSettings Settings, InShopModuleInfrastructure Infrastructure, out string ProductName, out int ParentLevelID, out Level ParentLevelObject, out string CatalogueNumber, bool ForcedDebugLog)
        {
            // The outputs default to no name, ParentLevelID -1, no parent object and an empty
            // catalogue number. A null LanguageID returns false with these defaults; otherwise the
            // result and outputs come from TryCreateFriendlyURLProductNameForLanguage.
            bool result = false;
            ProductName = null;
            ParentLevelID = -1;
            ParentLevelObject = null;
            CatalogueNumber = string.Empty;

            BusinessCore BusinessCore = Infrastructure.BusinessCore;

            #region Create name

            if (LanguageID != null)
            {
                result = TryCreateFriendlyURLProductNameForLanguage(ProductObject, ProductID, (int)LanguageID, URLEncode, URLCanonical, Settings, Infrastructure, out ProductName, out ParentLevelID, out ParentLevelObject, out CatalogueNumber, ForcedDebugLog);
            }
            #endregion Create name

            return result;
        }
    }
}
