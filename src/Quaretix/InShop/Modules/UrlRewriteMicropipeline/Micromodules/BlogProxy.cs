using System;
using System.Web;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Micromodule that proxies requests under /blog/ to a remote blog through the remote page script.
    /// </summary>
    public class BlogProxy : IMicromodule
    {
        #region Config
        [MicromoduleConfigurationParameter]
        private bool? BypassMicropipelineAfterRedirection = null;
        [MicromoduleConfigurationParameter]
        private bool? EndMicroPipeline = null;
        [MicromoduleConfigurationParameter]
        private bool? EndRequest = null;
        [MicromoduleConfigurationParameter]
        private bool? ForbidRequestModification = null;
        [MicromoduleConfigurationParameter]
        private RedirectionType? Redirection = null;
        [MicromoduleConfigurationParameter]
        private Uri Url = null;

        /// <summary>
        /// Domain of the remote blog.
        /// </summary>
        [MicromoduleConfigurationParameter]
        public string NewDomain = "journal.sample.example"; 
        #endregion Config

        #region IMicromodule implementation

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
            string relPath = Context.Url.PathAndQuery;
            // Reads the current, possibly rewritten URL. The match is case-sensitive, so only a
            // lowercase "/blog/" is proxied.
            if (relPath.StartsWith("/blog/"))
            {
                // URL rewrite for blog proxy
                Context.Redirection = RedirectionType.REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM;
                // Drops the 6-character "/blog/". For example, "/blog/post?id=3&x=1" becomes
                // "post?id=3&x=1", and the next line turns it into "post%3Fid=3%26x=1". The remote
                // query then travels inside the url parameter instead of splitting it.
                relPath = relPath.Substring(6);
                relPath = relPath.Replace("?", "%3F").Replace("&", "%26");

                string pageAddress = UrlPath.Combine(NewDomain, relPath);

                // The handler is addressed on the request's own scheme and host.
                string url = Context.Url.Scheme + "://" + Context.Url.Host + "/inshop/scripts/GetRemotePage.ashx?url=" + pageAddress;
                UriBuilder newUb = new UriBuilder(url);

                Context.Url = newUb.Uri;
                // Unlike Homepage and Page404, no bypass flag is set, so the transferred request
                // can pass through the micropipeline again.
                Context.EndMicroPipeline = true;
            }
        }

        #endregion IMicromodule implementation
    }
}
