/*
 * Decides, per request, from the original URL and the request's file path, whether to pass the
 * request through untouched, rewrite it to a script, or let later micromodules run. The checks run
 * in a fixed order, and the first match ends the micropipeline: the heureka API path, xrds.xml,
 * robots.txt, product pictures when watermarking is enabled, then files that exist on disk.
 * Product pictures become a query to GetProductPicture.ashx. Requests matching nothing leave the
 * context unchanged. The AppSettings flags are read on every request through asBool, and a missing
 * setting counts as true.
 */
using System;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.Configuration;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Micromodule for handling requests for existing physical files, robots.txt, xrds.xml
    /// and for rewriting requests for product pictures to the product picture script.
    /// </summary>
    internal class PhysicalFiles : IMicromodule
    {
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
        /// A literal '+' is encoded as %2B first so decoding keeps it instead of turning it into a
        /// space, for example "a+b.jpg" becomes "a%2Bb.jpg" and decodes back to "a+b.jpg".
        /// HttpContext.Current is used here, so this must run on a request thread.
        /// </summary>
        private string UrlDecode(string fileName)
        {
            // WARNING change in time -> encode for "+"
            return HttpContext.Current.Server.UrlDecode(fileName.Replace("+", "%2B"));
        }

        /// <summary>
        /// Processes the request and modifies its properties.
        /// </summary>
        /// <param name="Context">Context of the request.</param>
        public void ProcessRequest(MicroContext Context)
        {
            try
            {
                string relPath = Context.PhysicalFile;
                // The decoded form is used for picture names and as a second existence check for
                // files whose names contain escaped characters.
                string relPath2 = UrlDecode(relPath);

                // zakaz /inshop/heureka/api/1
                if (Context.OriginalUrl.PathAndQuery.Contains("inshop/heureka/api/1/")) // pro jsontvst api funkcionality
                {
                    // REDIRECT_NONE together with ForbidRequestModification makes Micropipeline
                    // return an empty RedirectionContext, so the request proceeds exactly as
                    // received.
                    Context.Redirection = RedirectionType.REDIRECT_NONE;
                    // zakaz modifikace requestu system by to stejne ignoroval
                    Context.ForbidRequestModification = true;
                    Context.EndMicroPipeline = true;
                    return;
                }

                // IdP/OP
                if (Context.OriginalUrl.PathAndQuery.Contains("xrds.xml"))
                {
                    // UriBuilder keeps the scheme, host and query of Context.Url and replaces only
                    // the path.
                    Context.Redirection = RedirectionType.REDIRECT_REWRITE_PATH;
                    UriBuilder ub = new UriBuilder(Context.Url);
                    ub.Path = "/inshop/scripts/GetOpenIdXrds.ashx";
                    Context.Url = ub.Uri;
                    Context.EndMicroPipeline = true;
                    return;
                }
                // robots
                if (Context.OriginalUrl.PathAndQuery.Contains("robots.txt"))
                {
                    // A per-host file is looked for at the site root, for example host
                    // "shop.example.com" gives "/shop.example.com_robots.txt"; if it is absent,
                    // the request is served unmodified.
                    string subdomainRobotsTxt = "/" + Context.Url.Host + "_robots.txt";
                    if (File.Exists(HttpContext.Current.Server.MapPath(subdomainRobotsTxt)))
                    {
                        UriBuilder ub = new UriBuilder(Context.Url);
                        ub.Path = subdomainRobotsTxt;
                        Context.Redirection = RedirectionType.REDIRECT_REWRITE_PATH;
                        Context.Url = ub.Uri;
                    } 
                    else
                    {
                        Context.Redirection = RedirectionType.REDIRECT_NONE;
                        Context.ForbidRequestModification = true;
                    }
                    Context.EndMicroPipeline = true;
                    return;
                }

                // URL rewrite for thumbs
                bool watermarking = asBool(WebConfigurationManager.AppSettings["Watermarking.Enabled"], true);
                if (watermarking)
                {
                    string relPathLower = Context.OriginalUrl.AbsolutePath.ToLower();
                    bool isProductPicture = relPathLower.Contains("catalogue/products/pictures/") || relPathLower.Contains("catalogue/products/thumbs/") || relPathLower.Contains("catalogue/products/middlepictures/");
                    bool isProductFile = false;
                    // Plain files under a files folder are considered only when the path is not
                    // already a product picture and this setting is on.
                    bool rewritingProductFiles = asBool(WebConfigurationManager.AppSettings["Watermarking.ProductFiles"], true);
                    if (!isProductPicture && rewritingProductFiles)
                    {
                        // "/inshop/files/" produkt obrazek max rozliseni
                        isProductFile = relPathLower.Contains("/files/") && (relPathLower.EndsWith(".jpg") || relPathLower.EndsWith(".png") || relPathLower.EndsWith(".jpeg") || relPathLower.EndsWith(".gif")); 
                    }
                    if (isProductPicture || isProductFile)
                    {
                        Context.Redirection = RedirectionType.REDIRECT_REWRITE_PATH;

                        string productPictureName = string.Empty;
                        // For picture folders only the file name is sent; for product files the
                        // path below /inshop/files/ keeps its subfolders.
                        if(isProductPicture)
                            productPictureName = Path.GetFileName(relPath2);
                        else
                        {
                            if (relPathLower.StartsWith("/inshop/files/"))
                            {
                                // 14 is the length of "/inshop/files/". For example
                                // "/inshop/files/abc/thumbs/x.jpg" gives "abc/thumbs/x.jpg" and
                                // then "abc/x.jpg". The name comes from the lowercased path, and
                                // only the first folder marker found in the if/else chain is
                                // removed.
                                productPictureName = UrlDecode(relPathLower.Substring(14)); // remove realtive part
                                if (productPictureName.Contains("/thumbs/"))
                                {
                                    productPictureName = productPictureName.Replace("/thumbs/", "/");
                                }
                                else if (productPictureName.Contains("/thumb/"))
                                {
                                    productPictureName = productPictureName.Replace("/thumb/", "/");
                                }
                                else if (productPictureName.Contains("/middlepictures/"))
                                    productPictureName = productPictureName.Replace("/middlepictures/", "/");
                                else if (productPictureName.Contains("/middle/"))
                                    productPictureName = productPictureName.Replace("/middle/", "/");
                            }
                        }

                        // Empty when a product file lies outside /inshop/files/, so the request
                        // falls through to the physical file check with Redirection already set to
                        // REDIRECT_REWRITE_PATH.
                        if (!string.IsNullOrEmpty(productPictureName))
                        {
                            string subscript = "/inshop/scripts/GetProductPicture.ashx";// HARDCODED script
                            UriBuilder ub = new UriBuilder(Context.Url);
                            ub.Path = subscript;

                            // The size flag is chosen from the whole original path; for example
                            // "/inshop/files/abc/thumbs/x.jpg?w=5" yields
                            // "name=abc%2Fx.jpg&thumb=1&asfile=1&w=5".
                            string picFileName = "name=" + Uri.EscapeDataString(productPictureName);
                            if (relPathLower.Contains("/thumbs/") || relPathLower.Contains("/thumb/"))
                                picFileName += "&thumb=1";
                            else if (relPathLower.Contains("/middlepictures/") || relPathLower.Contains("/middle/"))
                                picFileName += "&middlepicture=1";

                            if (isProductFile)
                                picFileName += "&asfile=1";

                            if (!string.IsNullOrEmpty(Context.OriginalUrl.Query))
                            {
                                string qstr = Context.OriginalUrl.Query;
                                // Uri.Query includes the leading '?', which is stripped so the
                                // original parameters join the new query with '&'.
                                if (!string.IsNullOrEmpty(qstr) && qstr.StartsWith("?"))
                                    qstr = qstr.Substring(1);

                                picFileName = picFileName + "&" + qstr;
                            }

                            ub.Query = picFileName;

                            Context.Url = ub.Uri;
                            Context.EndMicroPipeline = true;
                            return;
                        }
                    }
                }

                // The raw or the decoded path may exist. Either way the file is served as is, but
                // .aspx pages still allow request modification (compared case-insensitively).
                if (File.Exists(Context.PhysicalFile) || File.Exists(relPath2))
                {
                    Context.Redirection = RedirectionType.REDIRECT_NONE;
                    Context.EndMicroPipeline = true;

                    // Zakazeme modifikaci requestu system by to stejne ingnoroval
                    if (string.Compare(Path.GetExtension(Context.PhysicalFile), ".aspx", true) != 0)
                        Context.ForbidRequestModification = true;
                }
            }
            catch (PathTooLongException)
            { }
        }

        #endregion IMicromodule implementation

        #region Utils
        private bool asBool(object value)
        {
            return asBool(value, false);
        }

        /// <summary>
        /// The value is converted in this order: null gives defValue, a boxed bool is returned as
        /// is, "1" and "0" give true and false, then bool.TryParse accepts "true" or "False" in any
        /// case. Anything else, such as "yes", gives defValue.
        /// </summary>
        private bool asBool(object value, bool defValue)
        {
            if (value == null)
                return defValue;

            if (value is bool) return (bool)value;

            string valueStr = value.ToString();
            if (valueStr == "1") return true;
            if (valueStr == "0") return false;

            bool result;
            if (bool.TryParse(valueStr, out result))
                return result;

            return defValue;
        }
        #endregion Utils
    }
}
