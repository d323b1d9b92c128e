/*
 * Rewrites an incoming friendly URL to its native form in the URL-rewrite micropipeline, using the
 * singleton FriendlyURLManager. When FriendlyURLToNativeURL recognises the URL, the context
 * receives the relative native URL and an internal redirect that repeats the pipeline, and the
 * current pass ends. Otherwise the request continues unchanged.
 */
using System;
using Quaretix.InShop.Modules.FriendlyURL;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules
{
    /// <summary>
    /// This micromodule translate friendly urls to a native urls.
    /// Is is called before is called NavigationTracingMicromodule.
    /// </summary>
    public class FriendlyUrlTranslator: Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules.IMicromodule
    {
        public bool IsThreadSafe
        {
            get { return (true); }
        }

        public bool Init(string AppVirtualPath)
        {
            return (true);
        }

        public void ProcessRequest(MicroContext Context)
        {
            FriendlyURLManager FUManager = FriendlyURLManager.Current;

            FUManager.CheckIsInitialized();

            URLParser ParsedUrl = new URLParser(Context.Url);
            URLParser RedirectionUrl;
            RedirectionType RedirType;
            if (FUManager.FriendlyURLToNativeURL(ParsedUrl, out RedirType, out RedirectionUrl))
            {
                Context.Redirection = RedirectionType.InternalRedirectRepeatMicropipeline;

                // The URL is made relative so that it can be built with UriKind.Relative, which
                // fails for an absolute string.
                RedirectionUrl.IsRelative = true;
                Context.Url = new Uri(RedirectionUrl.ToString(), UriKind.Relative);
                Context.EndMicroPipeline = true;
                Context.BypassMicropipelineAfterRedirection = true;

                return;
            }

            return;
        }

    }
}
