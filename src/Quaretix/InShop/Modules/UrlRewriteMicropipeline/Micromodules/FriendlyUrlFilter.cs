using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules
{
    /// <summary>
    /// Micromodule that leaves common requests for static files unmodified
    /// (except product pictures, xrds.xml and robots.txt) and ends the micropipeline for them.
    /// </summary>
    internal class FriendlyUrlFilter : IMicromodule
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
            // parse proxy URLs
            if (!string.IsNullOrEmpty(proxyUrls))
            {
                // Entries are URL path prefixes separated by ';', for example "/blog/;/news/"
                // gives two prefixes. An empty entry, as from a trailing ';', is kept and matches
                // every path.
                ProxyURLs = proxyUrls.Split(';');
            } else
            {
                ProxyURLs = null;
            }

            // Both fields are static, so the last instance to run Init sets them for every
            // instance in the AppDomain. Prefixes only apply when the flag is set and at least one
            // entry exists.
            ProxyUrlEnable = proxyUrlEnable && ProxyURLs != null && ProxyURLs.Length > 0;

            return true;
        }

        /// <summary>
        /// Processes the request and modifies its properties.
        /// </summary>
        /// <param name="Context">Context of the request.</param>
        public void ProcessRequest(MicroContext Context)
        {
            // pokud je povolene presmerovani(proxy) na statickou stranku a slo o URL na tuto stranku, a URL nudi proxy stranku tak end
            if (ProxyUrlEnable && !string.IsNullOrEmpty(Context.Url.AbsolutePath))
            {
                foreach (string proxyUrl in ProxyURLs)
                {
                    // The path is lowercased but the prefixes are not, so prefixes must be
                    // configured in lowercase to match.
                    if (Context.Url.AbsolutePath.ToLower().StartsWith(proxyUrl))
                    {
                        // A proxied path leaves the context untouched and does not end the
                        // pipeline, so later micromodules still handle it.
                        return; // je to proxy URL tak neresime
                    }
                }
            }

            // static files are passed through unmodified
            string extension = VirtualPathUtility.GetExtension(Context.Url.AbsolutePath) ?? string.Empty;
            // GetExtension keeps the leading dot, so ".JPG" becomes ".jpg" and matches
            // StaticFileExtensions.
            extension = extension.ToLower();
            if(StaticFileExtensions.Contains(extension))
            {
                bool thisIsWatermarkedFile = false;

                // test jestli jde o soubor s obrazkem produktu
                bool watermarking = asBool(WebConfigurationManager.AppSettings["Watermarking.Enabled"], true);
                if (watermarking)
                {
                    string relPath = Context.OriginalUrl.AbsolutePath.ToLower();
                    // Uses OriginalUrl, so a path already rewritten by an earlier micromodule
                    // cannot hide a product picture.
                    bool isProductPicture = relPath.Contains("catalogue/products/pictures/") || relPath.Contains("catalogue/products/thumbs/") || relPath.Contains("catalogue/products/middlepictures/");
                    isProductPicture = isProductPicture ||
                        (relPath.Contains("files/") && (relPath.EndsWith(".jpg") || relPath.EndsWith(".png") || relPath.EndsWith(".jpeg") || relPath.EndsWith(".gif"))); // "/inshop/files/" produkt obrazek max rozliseni(bez presmerovani aby je uzivatel mohl videt)
                    if (isProductPicture)
                    {
                        // Returns without ending the pipeline so PhysicalFiles can rewrite the
                        // picture to the picture script. This only happens while watermarking is
                        // enabled, which defaults to true when the setting is missing or
                        // unparsable.
                        return;
                    }
                }
                // IdP OP kontrola aby prosla
                if (Context.OriginalUrl.PathAndQuery.Contains("xrds.xml"))
                {
                    // Left to PhysicalFiles, which rewrites xrds.xml to its handler.
                    return;
                }
                // robots
                if (Context.OriginalUrl.PathAndQuery.Contains("robots.txt"))
                {
                    // Left to PhysicalFiles, which may serve a per-host robots file.
                    return;
                }

                Context.Redirection = RedirectionType.REDIRECT_NONE;

                // Zakazeme modifikaci requestu system by to stejne ingnoroval, ale pri rewritepath by se jiz aplikovalo sobstitute z rewritugralu na doupripsane query stringy, tim by se pak nezobrazil spravny produkt ale pouze skladova dostupnost v 404 stranku, to nechceme.
                Context.ForbidRequestModification = true;

                // Ending the pipeline here means Page404 never sees these static requests.
                Context.EndMicroPipeline = true;
            }
        }

        #endregion IMicromodule implementation
        /// <summary>
        /// Entries must be lowercase with a leading dot, because the checked extension is
        /// normalised that way.
        /// </summary>
        internal static List<string> StaticFileExtensions = new List<string>(new string[] {
                ".ico",
                ".jpg",
                ".jpeg",
                ".gif",
                ".png",
                ".bmp",
                ".css",
                ".js",
                ".xml",
                ".txt",
                ".pdf"
            });

        /// <summary>
        /// Set by reflection from unrecognised configuration attributes after construction and
        /// before Init, which reads it.
        /// </summary>
        [MicromoduleConfigurationParameter]
        public bool proxyUrlEnable = false;
        [MicromoduleConfigurationParameter]
        public string proxyUrls = string.Empty;
        internal static bool ProxyUrlEnable;
        internal static string[] ProxyURLs;

        #region Utils
        private bool asBool(object value)
        {
            return asBool(value, false);
        }

        /// <summary>
        /// Accepts a bool, "1" or "0", or any text bool.TryParse takes, such as "True" or "false".
        /// Null or anything else gives defValue.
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
