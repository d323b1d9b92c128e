using System;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Micromodule for handling requests to the root page.
    /// Typical URL it is handling is server_root/ (for
    /// server_root/inshop/scripts/shop.aspx?mode=1 rewrite URL) and it also handles
    /// requests for server_root/inshop (for redirect to server 
    /// root).
    /// </summary>
    public class Homepage : IMicromodule
    {
        /// <summary>
        /// Gets a value indicating whether this instance of Micromodule is thread safe.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance of Micromodule is thread safe; otherwise, <c>false</c>.
        /// </value>
        public bool IsThreadSafe
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes Micromodule after instantiation.
        /// </summary>
        /// <param name="AppVirtualPath">Application virtual path.</param>
        /// <returns>True - initailization successfull.
        /// False - initialization failed.</returns>
        public bool Init(string AppVirtualPath)
        {
            return true;
        }

        /// <summary>
        /// Processes the request and modifies its properties.
        /// </summary>
        /// <param name="Context">Context of the request.</param>
        public void ProcessRequest(MicroContext Context)
        {
            // Matches the current, possibly rewritten path, lowercased. The query is ignored here.
            switch (Context.Url.AbsolutePath.ToLower())
            {
                case "":
                case "/":
                    {
                        // Root request --> rewrite URL
                        UriBuilder newUb = new UriBuilder(Context.Url);
                        // UriBuilder keeps the scheme, host, port and query. For example, "/?a=1"
                        // becomes "/inshop/scripts/shop.aspx?a=1".
                        newUb.Path = "/inshop/scripts/shop.aspx";
                        Context.Url = newUb.Uri;
                        Context.Redirection = RedirectionType.REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM;
                        Context.EndMicroPipeline = true;
                        // Without this flag, the transfer to shop.aspx would pass through the
                        // micropipeline again.
                        Context.BypassMicropipelineAfterRedirection = true;
                        return;
                    }

                case "/inshop":
                case "/inshop/":
                    {
                        // Redirect to root page
                        UriBuilder newUb = new UriBuilder(Context.Url);
                        newUb.Path = "/";
                        Context.Url = newUb.Uri;
                        // A permanent redirect to the root that keeps the query. For example,
                        // "/inshop/?a=1" goes to "/?a=1".
                        Context.Redirection = RedirectionType.REDIRECT_HTTP_301;
                        Context.EndMicroPipeline = true;
                        // Ends the request right after the redirect response, so no page handler
                        // runs.
                        Context.EndRequest = true;
                        return;
                    }
            }
        }
    }
}
