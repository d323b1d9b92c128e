using System;
using System.Web;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Configuration;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline
{
    /// <summary>
    /// Static class normalizing URLs of application contexts.
    /// </summary>
    public static class VirtualPathNormalizer
    {
        /// <summary>
        /// Gets the precomputed/cached normalized name of path to current application.
        /// </summary>
        /// <value>
        /// The precomputed normalized app path.
        /// </value>
        public static readonly string PrecomputedNormalizedAppPath;

        /// <summary>
        /// Initializes the <see cref="VirtualPathNormalizer"/> class.
        /// </summary>
        static VirtualPathNormalizer()
        {
            string path = HttpRuntime.AppDomainAppVirtualPath;
            // AppDomainAppVirtualPath is normally "/" or "/app". The prefix guarantees a leading
            // slash.
            if (!path.StartsWith("/")) path = "/" + path;
            // Normalize runs while PrecomputedNormalizedAppPath is still null. This works only
            // because the path already starts with "/".
            PrecomputedNormalizedAppPath = Normalize(path);
        }

        /// <summary>
        /// Normalizes path directed to actually running web application.
        /// Removes trailing slash (for root no trailing slash is removed), transforms to lowercase, etc.
        /// </summary>
        public static string Normalize(string Path)
        {
            if (string.IsNullOrEmpty(Path))
                return PrecomputedNormalizedAppPath;

            // A relative path is taken as relative to the application. For example, app "/shop"
            // and "Img/" give "/shop/img".
            if (!Path.StartsWith("/"))
                Path = Combine(PrecomputedNormalizedAppPath, Path);

            // RemoveTrailingSlash leaves a bare "/" unchanged.
            Path = VirtualPathUtility.RemoveTrailingSlash(Path);
            Path = Path.ToLower();

            return Path;
        }

        /// <summary>
        /// Combines the specified virtual paths.
        /// </summary>
        /// <param name="Path1">Path 1.</param>
        /// <param name="Path2">Path 2.</param>
        /// <returns></returns>
        public static string Combine(string Path1, string Path2)
        {
            if (string.IsNullOrEmpty(Path1))
                return Path2;

            if (string.IsNullOrEmpty(Path2))
                return Path1;

            // Keeps exactly one slash at the joint. For example, "a/" + "/b" and "a" + "b" both
            // give "a/b".
            if (Path1.EndsWith("/") && Path2.StartsWith("/"))
                Path2 = Path2.Substring(1);
            else if (!Path1.EndsWith("/") && !Path2.StartsWith("/"))
                Path2 = "/" + Path2;

            return Path1 + Path2;
        }
    }
}
