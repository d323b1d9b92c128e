/*
 * Redirects GET requests that use native query-string URLs to the internal shop.aspx redirection
 * URL built by FriendlyURLManager. There are three cases: an object id with an action other than
 * product detail or change level, an action matching an action rule, or another script file
 * matching a script rule. It acts only when friendly URLs are enabled and redirection is switched
 * on, either in settings or by the ForcedRedirectToFriendlyUrl parameter, and never for JSONResult
 * requests. Init activates the module only for an application path ending in /inshop.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using System.Web;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules
{
    /// <summary>
    /// This micromodule redirects native urls to friendly urls.
    /// Is is called before is called NavigationTracingMicromodule.
    /// </summary>
    public class NativeUrlToFriendlyUrl : Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules.IMicromodule
    {
        public bool IsThreadSafe
        {
            get { return (true); }
        }

        /// <summary>
        /// Replaced in Init by the application path without a trailing slash, and used to recognise
        /// requests for scripts/shop.aspx.
        /// </summary>
        private string _appVirtualPath = "/inshop";

        public bool Init(string AppVirtualPath)
        {
            //Provede se pouze pokud je cesta ve WebRoot 
            //dělá se to pro to aby se neprováděla tato rutina stokrát v rámci galerie

            AppVirtualPath = VirtualPathUtility.RemoveTrailingSlash(AppVirtualPath);
            _appVirtualPath = AppVirtualPath;
            // Case-insensitive, so "/InShop/" becomes "/InShop" and activates the module, while
            // any other root returns false.
            return (AppVirtualPath.ToLower().EndsWith("/inshop"));
        }

        public void ProcessRequest(MicroContext Context)
        {

            FriendlyURLManager FUManager = FriendlyURLManager.Current;

            if ((FUManager == null) || (!FUManager.Enabled)) return;
     
            QueryStringItemsCollection QueryStringItems = Context.QueryStringItems;

            /// Přesměrování se provádí podle nastavení v adminu - obecně
            /// Může se provést vynutit přesměrování - skyrozesílači nebo nastavením v admininistraci konkrétního scriptu
            if ( (!FUManager.Settings.RedirectToFriendlyUrl) && (!getForcedRedirectToFriendlyUrlParam(QueryStringItems)) ) return;
            
         
            //conversion is disabled for request with JSON result
            if (getIsJsonParam(QueryStringItems)) return;
            
            bool IsToBeForcedRedirectToFriendlyUrlConversion = false;

            int ScriptID = -1;
            // True for every path other than <app>/scripts/shop.aspx, case-insensitive. Such
            // requests continue only when a script rule matches the file name. The rule then
            // rewrites the local query items in place and marks a script redirection; a new
            // collection created here does not replace Context.QueryStringItems.
            bool IsExistFilesUrl = (String.Compare(Context.Url.AbsolutePath, _appVirtualPath + "/scripts/shop.aspx", true) != 0);
            if (IsExistFilesUrl)
            {
                if (FUManager.GetScriptsIDForRedirectionToActionURL(Context.Url.AbsolutePath, out ScriptID))
                {
                    if (QueryStringItems == null) QueryStringItems = new QueryStringItemsCollection();

                    FUManager.ModifyQueryStringByScriptRedirectionToActionURL(ScriptID, QueryStringItems);

                    IsToBeForcedRedirectToFriendlyUrlConversion = true;
                }
                else
                {
                    return;
                }
                
            }

            // The method check comes after the script lookup, so even a script match on a non-GET
            // request ends here without redirecting.
            if (String.Compare(Context.HttpMethod, "GET", true) != 0)
            {
                return;
            }

            if (QueryStringItems == null || QueryStringItems.Count == 0)
            {
                return;
            }

            NativeUrlQueryStringParser parsedQsParams = new NativeUrlQueryStringParser(QueryStringItems);

            Uri UriForActionRedirect;
            RedirectionType ActionRedirectionHttpStatus;
            int ActionID;

            // Product detail and change-level actions are excluded from this object-id branch, so
            // such requests continue through the action-rule check below.
            if (parsedQsParams.ObjectId.HasValue && 
                parsedQsParams.Action != InShopActionEnum.DoViewProductDetail &&
                parsedQsParams.Action != InShopActionEnum.DoChangeLevel
                )
            {
                FUManager.DebugLog.Write("Nativni URL \"" + Context.Url + "\" bude presmerovana na peknou. ObjectIdString=" + parsedQsParams.ObjectIdString +
                    ", ObjectType=" + parsedQsParams.ObjectType, LoggingPriority.NORMAL);

                Context.Url = FUManager.GetUrlForRedirectionToFriendlyUrl(parsedQsParams.ObjectIdString, parsedQsParams.ObjectType, parsedQsParams.OtherParams, out Context.Redirection);
                Context.BypassMicropipelineAfterRedirection = true;
                Context.EndMicroPipeline = true;
                Context.EndRequest = false;
                // Clears the script flag so that the script redirection below cannot overwrite
                // this redirection.
                IsToBeForcedRedirectToFriendlyUrlConversion = false;

            }
            else
            {
                if (!String.IsNullOrEmpty(parsedQsParams.ActionString))
                {
                    // Passes the possibly script-modified QueryStringItems, so a script rule's
                    // mapping can lead to an action-rule match.
                    if (FUManager.GetActionUrlForRedirectionToFriendlyUrl(QueryStringItems, out UriForActionRedirect, out ActionRedirectionHttpStatus, out ActionID))
                    {

                        FUManager.DebugLog.Write("Nativni URL \"" + Context.Url + "\" bude presmerovana na peknou. ObjectIdString=" + ActionID +
                            ", ObjectType=ActionRule", LoggingPriority.NORMAL);
                        
                        Context.Url = UriForActionRedirect;
                        Context.Redirection = ActionRedirectionHttpStatus;
                        Context.BypassMicropipelineAfterRedirection = true;
                        Context.EndMicroPipeline = true;
                        Context.EndRequest = false;
                        IsToBeForcedRedirectToFriendlyUrlConversion = false;
                    }
                }
            }

            // Reached only when neither the object nor the action branch redirected; the rewritten
            // query items are passed with the "scriptrule" object type, which forces the 302
            // status text.
            if (IsToBeForcedRedirectToFriendlyUrlConversion && ScriptID != -1)
            {
                FUManager.DebugLog.Write("Nativni URL \"" + Context.Url + "\" bude presmerovana na peknou. ObjectIdString=" + ScriptID +
                    ", ObjectType=ScriptRule", LoggingPriority.NORMAL);

                Context.Url = FUManager.GetUrlForRedirectionToFriendlyUrl(ScriptID.ToString(), "scriptrule", QueryStringItems, out Context.Redirection);
                Context.BypassMicropipelineAfterRedirection = true;
                Context.EndMicroPipeline = true;
                Context.EndRequest = false;

            }
            
        }
        private static bool IsParamEnabledFromQS(QueryStringItemsCollection qs, string paramName)
        {
            string sJsonResult = null;
            if (qs != null && qs.ContainsKey(paramName)) sJsonResult = qs[paramName];
            // Enabled only for "1" or a case-insensitive "true"; a missing key, an empty value or
            // any other value counts as off.
            bool JsonResult = !string.IsNullOrEmpty(sJsonResult) && (sJsonResult == "1" || sJsonResult.ToLower() == "true");
            return JsonResult;
        }

        private static bool getIsJsonParam(QueryStringItemsCollection qs)
        {
            return IsParamEnabledFromQS(qs, "JSONResult");
        }
        private static bool getForcedRedirectToFriendlyUrlParam(QueryStringItemsCollection qs)
        {
            return IsParamEnabledFromQS(qs, "ForcedRedirectToFriendlyUrl");
        }
    }
}
