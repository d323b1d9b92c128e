using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Quaretix.InShop
{
    /// <summary>
    /// Helpers for URL paths: joining parts with '/', application relative ("~/") paths and
    /// absolute URLs of the current request.
    /// </summary>
    public static class UrlPath
    {
        /// <summary>
        /// Joins the parts with single slashes; empty parts are skipped and a leading "~/" or "/"
        /// of the first part is kept.
        /// </summary>
        public static string Combine(params string[] parts)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in parts)
            {
                if (string.IsNullOrEmpty(part)) continue;
                if (sb.Length == 0)
                {
                    sb.Append(part.Replace('\\', '/'));
                    continue;
                }
                string p = part.Replace('\\', '/').TrimStart('/');
                if (p.Length == 0) continue;
                if (sb[sb.Length - 1] != '/') sb.Append('/');
                sb.Append(p);
            }
            return sb.ToString();
        }

        public static string SimpleCombine(string basePath, string relativePath)
        {
            if (string.IsNullOrEmpty(basePath)) return relativePath;
            if (string.IsNullOrEmpty(relativePath)) return basePath;
            return basePath.TrimEnd('/') + "/" + relativePath.TrimStart('/');
        }

        public static string AppendSlashToPathIfNeeded(string path)
        {
            if (path == null) return null;
            return path.EndsWith("/") ? path : path + "/";
        }

        public static string GetParentPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            int pos = path.TrimEnd('/').LastIndexOf('/');
            return pos < 0 ? string.Empty : path.Substring(0, pos);
        }

        public static string GetFileName(string path)
        {
            if (path == null) return null;
            path = StripQuery(path);
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            string name = GetFileName(path);
            if (name == null) return null;
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        public static string UrlEncode(string text)
        {
            return HttpUtility.UrlEncode(text);
        }

        public static bool StartsHttpProtocol(string url)
        {
            return url != null && url.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsHttpsProtocol(string url)
        {
            return url != null && url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the URL has neither a scheme nor starts with "//".
        /// </summary>
        public static bool IsRelativeUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return true;
            if (url.StartsWith("//")) return false;
            int colon = url.IndexOf(':');
            if (colon <= 0) return true;
            int slash = url.IndexOfAny(new char[] { '/', '?', '#' });
            return slash >= 0 && slash < colon;
        }

        /// <summary>
        /// "~/path" becomes the path from the site root ("/app/path"); other paths are returned
        /// unchanged.
        /// </summary>
        public static string MakeVirtualPathAppAbsolute(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith("~")) return path;
            string appPath = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            string rest = path.Substring(1).TrimStart('/');
            return AppendSlashToPathIfNeeded(appPath) + rest;
        }

        /// <summary>
        /// The absolute URL (scheme, host, port) of an application path or "~" path in the current
        /// request.
        /// </summary>
        public static string ResolveAbsoluteUrl(string path)
        {
            if (!IsRelativeUrl(path)) return path;
            Uri current = HttpContext.Current.Request.Url;
            return current.GetLeftPart(UriPartial.Authority) + MakeVirtualPathAppAbsolute(path);
        }

        public static string GetAbsoluteUrl(string path)
        {
            return GetAbsoluteUrl(path, null);
        }

        /// <summary>
        /// The absolute URL of the path on the given domain; without a domain the current request's
        /// is used. A domain without a scheme gets the scheme of the current request (http
        /// outside a request).
        /// </summary>
        public static string GetAbsoluteUrl(string path, string domain)
        {
            if (!IsRelativeUrl(path)) return path;
            HttpContext context = HttpContext.Current;
            if (string.IsNullOrEmpty(domain))
                domain = GetCurrentDomain();
            if (!StartsHttpProtocol(domain) && !StartsHttpsProtocol(domain))
            {
                string scheme = context != null ? context.Request.Url.Scheme : Uri.UriSchemeHttp;
                domain = scheme + "://" + domain;
            }
            string appPath = MakeVirtualPathAppAbsolute(path);
            if (!appPath.StartsWith("/"))
                appPath = "/" + appPath;
            return domain.TrimEnd('/') + appPath;
        }

        /// <summary>
        /// Host (with a non-default port) of the current request, empty outside a request.
        /// </summary>
        public static string GetCurrentDomain()
        {
            HttpContext context = HttpContext.Current;
            if (context == null) return string.Empty;
            return context.Request.Url.Authority;
        }

        /// <summary>
        /// An absolute URL in the current application becomes its "~/" path; any other gives null.
        /// </summary>
        public static string AbsoluteToVirtual(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return null;
            HttpContext context = HttpContext.Current;
            if (context != null && !string.Equals(uri.Authority, context.Request.Url.Authority, StringComparison.OrdinalIgnoreCase))
                return null;
            string appPath = AppendSlashToPathIfNeeded(HttpRuntime.AppDomainAppVirtualPath ?? "/");
            string path = uri.PathAndQuery;
            if (!path.StartsWith(appPath, StringComparison.OrdinalIgnoreCase))
            {
                if (path + "/" == appPath) return "~/";
                return null;
            }
            return "~/" + path.Substring(appPath.Length);
        }

        public static Dictionary<string, string> GetQueryParameters(string url)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(url)) return result;
            int q = url.IndexOf('?');
            if (q < 0) return result;
            string query = url.Substring(q + 1);
            int hash = query.IndexOf('#');
            if (hash >= 0) query = query.Substring(0, hash);
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = HttpUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(eq + 1));
                result[name] = value;
            }
            return result;
        }

        /// <summary>
        /// Sets the query parameter of the URL, replacing its earlier value.
        /// </summary>
        public static string SetUrlParameter(string url, string name, string value)
        {
            string fragment = string.Empty;
            int hash = url.IndexOf('#');
            if (hash >= 0)
            {
                fragment = url.Substring(hash);
                url = url.Substring(0, hash);
            }
            int q = url.IndexOf('?');
            string path = q < 0 ? url : url.Substring(0, q);
            List<string> pairs = new List<string>();
            if (q >= 0)
                foreach (string pair in url.Substring(q + 1).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string n = HttpUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    if (!string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                        pairs.Add(pair);
                }
            pairs.Add(HttpUtility.UrlEncode(name) + "=" + HttpUtility.UrlEncode(value));
            return path + "?" + string.Join("&", pairs.ToArray()) + fragment;
        }

        private static string StripQuery(string path)
        {
            int q = path.IndexOfAny(new char[] { '?', '#' });
            return q < 0 ? path : path.Substring(0, q);
        }
    }
}
