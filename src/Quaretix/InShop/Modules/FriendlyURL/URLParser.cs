/*
 * Keeps a URL both as one string and as parts (protocol, host, port, a path parser and a query
 * string parser) and converts between them lazily. IsValidParsedURL says whether the parts match
 * the string, and IsValidWholeURL whether the string matches the parts. Reading or writing a part
 * parses first when needed, writing a part marks the string stale, and reading Url reassembles it
 * through AssembleURL. Setting Url does the reverse and invalidates both lazy parsers, which later
 * ask GetActualValue for their piece and report edits through SlaveChangedNotification.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class URLParser : ILazyMaster<string>
    {
        public bool UsePreencodedItems = false;

        /// <summary>
        /// Creates both lazy parsers eagerly and treats the empty string and the empty parts as
        /// already in sync.
        /// </summary>
        public URLParser()
        {
            _URL = "";
            _Path = new PathParser_Lazy(this);
            _QueryString = new QueryStringParser_Lazy(this);
            _Port = null;
            IsValidWholeURL = true;
            IsValidParsedURL = true;
        }

        private static char[] PathInfoSplitChars = new char[] { '/' };

        public URLParser(string Url)
            : this(Url, null)
        { }

        /// <summary>
        /// The parts are left unparsed, and both parsers are created by the first parse. PathInfo
        /// only supplies a segment count for the path parser; for example "/a/b/" splits into 2
        /// non-empty segments.
        /// </summary>
        public URLParser(string Url, string PathInfo)
        {
            _URL = Url;
            // Anything that doesn't start with "http" in any letter case counts as relative, so
            // "/shop/item.aspx" is relative and an HTTPS URL is absolute.
            _IsRelative = !String.IsNullOrEmpty(Url) && !Url.ToLower().StartsWith("http");
            _PathInfoSegmentsCount = String.IsNullOrEmpty(PathInfo) ? 0 : PathInfo.Split(PathInfoSplitChars, StringSplitOptions.RemoveEmptyEntries).Length;
            _Port = null;
            IsValidWholeURL = true;
            IsValidParsedURL = false;
        }

        /// <summary>
        /// The segment count stays 0, and the relative flag given here holds only until the first
        /// parse, which recomputes it from the text.
        /// </summary>
        public URLParser(string Url, bool Relative)
        {
            _URL = Url;
            _Port = null;
            _IsRelative = Relative;
            IsValidWholeURL = true;
            IsValidParsedURL = false;
        }

        public URLParser(Uri URI) : this(StringUtils.SafeToString(URI))
        { }

        #region Public properties

        private bool _IsRelative;
        public bool IsRelative
        {
            get
            {
                return _IsRelative;
            }
            set
            {
                if (_IsRelative != value)
                {
                    // Parsing before the flag changes captures the parts from the old string; the
                    // next Url read then reassembles them with or without scheme and host.
                    if (!IsValidParsedURL) Parse();
                    IsValidWholeURL = false;
                    _IsRelative = value;
                }
            }
        }

        private string _Protocol;
        public string Protocol
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _Protocol;
            }
            set
            {
                if (!IsValidParsedURL) Parse();
                _Protocol = value;
                IsValidWholeURL = false;
            }
        }

        private string _Host;
        public string Host
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _Host;
            }
            set
            {
                if (!IsValidParsedURL) Parse();
                _Host = value;
                IsValidWholeURL = false;
            }
        }
        private int? _Port;
        public int? Port
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _Port;
            }
            set
            {
                if (!IsValidParsedURL) Parse();
                // Null, zero or negative ports become 80, because a lifted comparison with null is
                // false.
                if (value > 0)
                    _Port = value;
                else
                    _Port = 80;
                IsValidWholeURL = false;
            }
        }

        #region Path
        private PathParser_Lazy _Path;

        public string Path
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _Path.Path;
            }
            set
            {
                if (!IsValidParsedURL) Parse();
                // A leading slash marks the URL relative; otherwise it becomes absolute and a
                // slash is prefixed, so "shop/a.aspx" is stored as "/shop/a.aspx". The whole URL
                // is marked stale by the path parser's change notification, not here.
                if (value.StartsWith("/"))
                {
                    _IsRelative = true;
                    _Path.Path = value;
                }
                else
                {
                    _IsRelative = false;
                    _Path.Path = '/' + value;
                }
            }
        }

        public PathParser PathItems
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _Path;
            }
        }

        public string Document
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _Path.Document.WholeFileName;
            }
            set
            {
                if (!IsValidParsedURL) Parse();
                _Path.Document.WholeFileName = value;
            }
        }
        #endregion

        #region QueryString
        private QueryStringParser_Lazy _QueryString;
        public string QueryString
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _QueryString.QueryString;
            }
            set
            {
                if (!IsValidParsedURL) Parse();
                _QueryString.QueryString = value;
            }
        }
        public QueryStringParser_Lazy QueryStringItems
        {
            get
            {
                if (!IsValidParsedURL) Parse();
                return _QueryString;
            }
        }
        #endregion

        #region URL
        private string _URL;
        public string Url
        {
            get
            {
                if (!IsValidWholeURL)
                {
                    // Rebuilds from the cached fields directly; the parts were parsed when they
                    // were edited, so no Parse call is needed.
                    _URL = AssembleURL(_Protocol, _Host, _Port, _Path.Path, _QueryString.QueryString, _IsRelative);
                    IsValidWholeURL = true;
                }
                return _URL;
            }
            set
            {
                // A new string makes the parts stale and invalidates both parsers, which reload on
                // their next access.
                _URL = StringUtils.IsNull(value, "");
                IsValidWholeURL = true;
                IsValidParsedURL = false;
                if (_QueryString != null)
                    ((ILazySlave)_QueryString).Invalidate();
                if (_Path != null)
                    ((ILazySlave)_Path).Invalidate();
            }
        }
        #endregion
        #endregion

        #region Additional public logging support methods
        bool? _ForcedDebugLog = null;
        public bool ForcedDebugLog
        {
            get
            {
                // Computed once from the query string: true only when the ForcedDebugLog item
                // equals "1", false when it differs or is missing. Assigning the property
                // overrides the cached value.
                if (!_ForcedDebugLog.HasValue)
                {
                    _ForcedDebugLog = false;
                    if (QueryStringItems["ForcedDebugLog"] != null)
                    {
                        _ForcedDebugLog = (QueryStringItems["ForcedDebugLog"] == "1");
                    }
                }
                return _ForcedDebugLog.Value;
            }
            set { _ForcedDebugLog = value; }
        }
        #endregion

        #region Parsing methods

        /// <summary>
        /// Parses the _URL to several strings.
        /// </summary>
        private void Parse()
        {
            string RawPath;
            string RawQueryString;
            // Overwrites protocol, host, port and the relative flag. Existing parsers get their
            // text assigned instead of being recreated, so references handed out through PathItems
            // and QueryStringItems stay current.
            ParseURL(_URL, out _Protocol, out _Host, out _Port, out RawPath, out RawQueryString, out _IsRelative);
            if (_Path == null)
                _Path = new PathParser_Lazy(RawPath, _PathInfoSegmentsCount, this);
            else
                _Path.Path = RawPath;
            if (_QueryString == null)
                _QueryString = new QueryStringParser_Lazy(RawQueryString, this);
            else
                _QueryString.QueryString = RawQueryString;
            IsValidParsedURL = true;
        }

        /// <summary>
        /// For an absolute URL, a missing host or protocol is taken from the current HTTP request,
        /// which requires an HttpContext. The port is written only when it is not the scheme's
        /// default, so http with 8080 gives ":8080" and http with 80 gives nothing. A relative URL
        /// gets only path and query: path "a/b" with query "x=1" yields "/a/b?x=1".
        /// </summary>
        public static string AssembleURL(string Protocol, string Host, int? Port, string Path, string QueryString, bool IsRelative)
        {
            StringBuilder Result = new StringBuilder();
            if (!IsRelative)
            {
                if (string.IsNullOrEmpty(Host))
                    Host = HttpContext.Current.Request.Url.Host;
                if (string.IsNullOrEmpty(Protocol))
                    Protocol = HttpContext.Current.Request.Url.Scheme;
                Result.Append(Protocol);
                Result.Append("://");
                Result.Append(Host);
                if (Port != null)
                {
                    string LowerProtocol = Protocol.ToLower();
                    bool IsDefaultPort = (LowerProtocol == "http" && Port.Value == 80)
                        || (LowerProtocol == "https" && Port.Value == 443)
                        || (LowerProtocol == "ftp" && Port.Value == 21);
                    if (!IsDefaultPort)
                    {
                        Result.Append(":");
                        Result.Append(Port.ToString());
                    }
                }
            }
            if (!string.IsNullOrEmpty(Path))
            {
                if (!Path.StartsWith("/"))
                    Result.Append("/");
            }
            if (!string.IsNullOrEmpty(Path) || Path == "/")
                Result.Append(Path);
            if (!string.IsNullOrEmpty(QueryString))
            {
                Result.Append("?");
                Result.Append(QueryString);
            }

            return Result.ToString();
        }

        /// <summary>
        /// Takes the same inputs as AssembleURL but builds the result with UriBuilder instead of
        /// string concatenation.
        /// </summary>
        public static Uri AssembleURI(string Protocol, string Host, int? Port, string Path, string QueryString, bool IsRelative)
        {
            UriBuilder Result = new UriBuilder();
            if (!IsRelative)
            {
                if (string.IsNullOrEmpty(Host))
                    Host = HttpContext.Current.Request.Url.Host;
                if (string.IsNullOrEmpty(Protocol))
                    Protocol = HttpContext.Current.Request.Url.Scheme;
                Result.Scheme = Protocol;
                Result.Host = Host;
                if (Port != null)
                    Result.Port = Port.Value;
            }
            Result.Path = Path;
            if (!string.IsNullOrEmpty(QueryString))
                Result.Query = QueryString;
            return Result.Uri;
        }

        /// <summary>
        /// Parses Url to Protocol, Host, Port, Path and QueryString.
        /// Handles both relative and absolute URL.
        /// </summary>
        public static void ParseURL(string Url, out string Protocol, out string Host, out int? Port, out string Path, out string QueryString, out bool IsRelative)
        {
            // An empty URL yields an absolute result with root path, port 80 and empty protocol,
            // host and query.
            if (string.IsNullOrEmpty(Url))
            {
                Protocol = "";
                Host = "";
                Port = 80;
                Path = "/";
                QueryString = "";
                IsRelative = false;
            }
            else
            {
                IsRelative = !Url.ToLower().StartsWith("http");
                // A relative URL gets a leading slash and a placeholder scheme and host so that
                // UriBuilder can parse it; protocol, host and port are then returned as null. For
                // "shop/a+b.aspx?q=x+y" the path comes out as "/shop/a+b.aspx" and the query as
                // "q=x+y".
                if (IsRelative)
                {
                    if (!Url.StartsWith("/"))
                        Url = "/" + Url;
                    Url = "http://null" + Url;
                }

                // HttpUtility.UrlDecode turns "+" into a space. Escaping it first keeps a literal
                // "+" in the decoded path. The query is left as is, where "+" stands for a space.
                int QueryStart = Url.IndexOf('?');
                Url = (QueryStart < 0) ? Url.Replace("+", "%2B") : Url.Substring(0, QueryStart).Replace("+", "%2B") + Url.Substring(QueryStart);
                UriBuilder U = new UriBuilder(Url);
                if (!IsRelative)
                {
                    Protocol = U.Scheme;
                    Host = U.Host;
                    Port = U.Port;
                }
                else
                {
                    Protocol = null;
                    Host = null;
                    Port = null;
                }
                // The path is decoded but the query keeps its encoding; a leading "?" from
                // UriBuilder is stripped.
                Path = HttpUtility.UrlDecode(U.Path);
                QueryString = U.Query;
                if (U.Query.StartsWith("?"))
                    QueryString = U.Query.Remove(0, 1);
                else
                    QueryString = U.Query;
            }
        }
        #endregion

        #region Overloaded Methods

        public override string ToString()
        {
            return Url;
        }

        public Uri ToUri()
        {
            // Builds from the parts when they are current, otherwise from the stored string; when
            // neither is current an exception is thrown.
            if (IsValidParsedURL)
            {
                return AssembleURI(_Protocol, _Host, _Port, _Path.Path, _QueryString.QueryString, _IsRelative);
            }
            else
            {
                if (IsValidWholeURL)
                {
                    return new Uri(_URL, (_IsRelative) ? UriKind.Relative : UriKind.Absolute);
                }
                else
                    throw new Exception("URLParser is in invalid state");
            }
        }
        #endregion

        private bool IsValidWholeURL;
        /// <summary>
        /// Passed to the path parser when a parse creates it.
        /// </summary>
        private int _PathInfoSegmentsCount;

        /// <summary>
        /// Both methods go through the Url property, so the parts become stale and are parsed again
        /// from the converted string on the next access.
        /// </summary>
        public void UrlDecode()
        {
            Url = Uri.UnescapeDataString(Url);
        }

        public void UrlEncode()
        {
            Url = Uri.EscapeUriString(Url);
        }

        #region ILazyMaster<string> Members
        private bool IsValidParsedURL;

        /// <summary>
        /// The first parser to ask after Url changes triggers the parse. The other piece is pushed
        /// straight into its sibling, the parts are marked current, and the asker gets its own raw
        /// text. If the parts are already current, or the sender is neither parser, an empty string
        /// is returned.
        /// </summary>
        string ILazyMaster<string>.GetActualValue(object Sender)
        {
            if (!IsValidParsedURL)
            {
                string RawPath;
                string RawQueryString;
                ParseURL(_URL, out _Protocol, out _Host, out _Port, out RawPath, out RawQueryString, out _IsRelative);
                if (Sender == _Path)
                {
                    if (_QueryString == null)
                        _QueryString = new QueryStringParser_Lazy(RawQueryString, this);
                    else
                        _QueryString.QueryString = RawQueryString;
                    IsValidParsedURL = true;
                    return RawPath;
                }
                else if (Sender == _QueryString)
                {
                    if (_Path == null)
                        _Path = new PathParser_Lazy(RawPath, _PathInfoSegmentsCount, this);
                    else
                        _Path.Path = RawPath;
                    IsValidParsedURL = true;
                    return RawQueryString;
                }
            }

            return "";
        }

        void ILazyMaster<string>.SlaveChangedNotification(object Sender)
        {
            // Parsing first keeps the remaining parts from the old string before the whole URL is
            // marked for reassembly.
            if (!IsValidParsedURL) Parse();
            IsValidWholeURL = false;
        }
        #endregion
    }
}
