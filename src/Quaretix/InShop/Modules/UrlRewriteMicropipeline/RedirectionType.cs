using System;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
    /// <summary>
    /// The Type of the Redirection
    /// </summary>
    public enum RedirectionType
    {
        // Internal Redirection Types
        /// <summary>
        /// No redirection
        /// </summary>
        REDIRECT_NONE,
        /// <summary>
        /// Use Rewrite Path to new target Url.
        /// </summary>
        REDIRECT_REWRITE_PATH,
        /// <summary>
        /// Use Server.Transfer() to new target Url and discard current.
        /// </summary>
        REDIRECT_SERVER_TRANSFER,
        /// <summary>
        /// Use Server.Transfer() to new target Url with preserving request.
        /// </summary>
        REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM,
        /// <summary>
        /// Use Server.Transfer() to new target Url ignoring existing request.
        /// </summary>
        REDIRECT_TRANSFER_REQUEST_REMOVE_FORM,
        /// <summary>
        /// Use Response.Redirect() to to new target.
        /// </summary>
        REDIRECT_RESPONSE_REDIRECT,
        /// <summary>
        /// Invoke HTTP Status Code 301 (moved permanently) to target Url.
        /// </summary>
        REDIRECT_HTTP_301,
        /// <summary>
        /// Invoke HTTP Status Code 302 (moved temporarily) to target Url.
        /// </summary>
        REDIRECT_HTTP_302,
        /// <summary>
        /// Invoke HTTP Status Code 307 (moved temporarily) to target Url.
        /// </summary>
        REDIRECT_HTTP_307,
        /// <summary>
        /// Invoke HTTP Status Code 404 (Object Not Found)
        /// </summary>
        REDIRECT_HTTP_404,
        /// <summary>
        /// Use HTML Meta-Tag Autoredirection.
        /// </summary>
        REDIRECT_HTML_META,
        /// <summary>
        /// Use HTML with JavaScript Autoredirection.
        /// </summary>
        REDIRECT_HTML_JAVASCRIPT,
        // Names the FriendlyURL module uses for the same redirections
        None = REDIRECT_NONE,
        No = REDIRECT_NONE,
        RewritePath = REDIRECT_REWRITE_PATH,
        ServerTransfer = REDIRECT_SERVER_TRANSFER,
        Transfer = REDIRECT_SERVER_TRANSFER,
        /// <summary>
        /// Transfer of the request to the new Url, which runs the pipeline again.
        /// </summary>
        InternalRedirectRepeatMicropipeline = REDIRECT_TRANSFER_REQUEST_PRESERVE_FORM,
        RedirectLocation = REDIRECT_RESPONSE_REDIRECT,
        Permanent = REDIRECT_HTTP_301,
        HTTPMovedPermanently = REDIRECT_HTTP_301,
        Moved = REDIRECT_HTTP_302,
        R302_Found = REDIRECT_HTTP_302,
        HTTPFoundRedirection = REDIRECT_HTTP_302,
        HTTPInformOfTemporaryRedirection = REDIRECT_HTTP_307,
        HTTP404FileNotFound = REDIRECT_HTTP_404,
        HTMLMetaRedirection = REDIRECT_HTML_META,
        HTMLJavascriptRedirection = REDIRECT_HTML_JAVASCRIPT,
    }
}
