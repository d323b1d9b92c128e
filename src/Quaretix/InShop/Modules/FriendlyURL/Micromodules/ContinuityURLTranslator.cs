/*
 * Micromodule of the URL-rewrite pipeline that turns a continuity URL into a permanent redirect to
 * the matching friendly URL. ProcessRequest asks FriendlyURLManager.Current to map the request URL
 * to item data. On a hit it builds the friendly URL, resolves it against the request URL, marks a
 * permanent redirect and ends the micropipeline; otherwise the context is left as it was. Debug
 * logging of the outcome runs in a finally block.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules
{
    public class ContinuityURLTranslator : IMicromodule
    {
        public static string WebConfigName
        {
            get
            {
                return "ContinuityURL";
            }
        }

        public bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }

        public bool Init(string AppVirtualPath)
        {
            // Example: "/Shop/InShop/" becomes "/Shop/InShop", lowercases to "/shop/inshop" and
            // ends with "/inshop", so the result is true; "/inshop/admin" gives false.
            AppVirtualPath = System.Web.VirtualPathUtility.RemoveTrailingSlash(AppVirtualPath);//nemusi byt zakoncene lomitkem

            return AppVirtualPath.ToLower().EndsWith("/inshop");
        }

        public void ProcessRequest(MicroContext Context)
        {
            FriendlyURLManager Mgr = FriendlyURLManager.Current;
            Mgr.CheckIsInitialized();

            URLParser Url = new URLParser(Context.Url);

            URLData_Ex Data = null;
            if (Mgr.DebugLogLoggingPriorityTest(Quaretix.InShop.Misc.FileLog.LoggingPriority.NORMAL))
            {
                Mgr.DebugLog.Write("ContinuityURLTranslator(" + Url.ToString() + ") ...");
            }

            bool Result = false;
            try
            {
                if (Mgr.ContinuityURLToDataURL(Url, out Data))
                {
                    // URL mame, presmerujeme
                    URLParser Redirect = new URLParser(Mgr.GetUrlForRedirectionToFriendlyUrl(Data.ID.ToString(), Data.RefersTo.ToString().ToLower(), Data.QueryStringParamsAsDictionary, out Context.Redirection));
                    Redirect.IsRelative = true;
                    // The redirect string is resolved against the current request URL, so it takes
                    // its scheme and host from the request.
                    Context.Url = new Uri(Context.Url, Redirect.ToString());
                    Context.Redirection = RedirectionType.Permanent;
                    Context.BypassMicropipelineAfterRedirection = true;
                    Context.EndMicroPipeline = true;
                    Context.EndRequest = false;
                    Result = true;
                }
            }
            finally
            {
                // An exception from the lookup still reaches this logging with Result false and
                // then propagates. Exceptions from the logging itself are swallowed so they cannot
                // replace it.
                try
                {
                    if (Mgr.DebugLogLoggingPriorityTest(Quaretix.InShop.Misc.FileLog.LoggingPriority.NORMAL))
                    {
                        if (!string.IsNullOrEmpty(Context.Url.ToString()))
                        {
                            if (Result)
                                Mgr.DebugLog.Write("... " + Url.ToString() + " => " + Context.Url.ToString());
                            else
                                Mgr.DebugLog.Write("... " + Url.ToString() + " => continuity not found!");
                        }
                    }
                }
                catch { }
            }
        }
    }
}
