using System;
using System.Web;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Micromodule that replaces requested URL with URL of page404.aspx unless some changes to request were made before by some other micromodule.
    /// </summary>
    public class Page404 : IMicromodule
    {
        /// <summary>
        /// URL of page404.aspx absolute relative to VirtualPath.
        /// </summary>
        private static readonly Uri Page404Uri = new Uri(VirtualPathUtility.ToAbsolute("/inshop/scripts/page404.aspx"), UriKind.Relative);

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
            // Acts only if no earlier micromodule chose a redirection, so this micromodule must
            // come last in the configured order.
            if (Context.Redirection == RedirectionType.REDIRECT_NONE)
            {
                Context.Redirection = RedirectionType.REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM;
                // Page404Uri is resolved once when the type is initialised and is a relative URI
                // holding only the path.
                Context.Url = Page404Uri;
                Context.EndMicroPipeline = true;
                // Without this flag, the transferred request to page404.aspx would pass through
                // the micropipeline again.
                Context.BypassMicropipelineAfterRedirection = true;
            }
        }
        #endregion IMicromodule implementation
    }
}
