/*
 * Micropipeline module that redirects requests for legacy URLs. It looks the request path and
 * query up in the old-URL columns of products and shop levels. On a hit it rewrites the context
 * URL to that object's friendly URL with a permanent redirection. The database lookup is a public
 * static method, so it can also be used without the module.
 */
using System;
using Quaretix.InShop.Misc.FileLog;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules {
    #region OldURLTranslator
    public class OldURLTranslator : IMicromodule {

        /// <summary>
        /// Name under which this module is referred to in configuration.
        /// </summary>
        public static string WebConfigName { get { return "OldURL"; } }

        /// <summary>
        /// Cached by the ConnectionString property on first use.
        /// </summary>
        string _ConnectionString = string.Empty;

        public bool IsThreadSafe { get { return true; } }

        /// <summary>
        /// Enables the module only for an application whose virtual path ends with "/inshop",
        /// ignoring case, after one trailing slash is removed. For example, "/Web/InShop/" becomes
        /// "/Web/InShop" and passes.
        /// </summary>
        public bool Init(string AppVirtualPath) {
            AppVirtualPath = VirtualPathUtility.RemoveTrailingSlash(AppVirtualPath);
            return AppVirtualPath.ToLower().EndsWith("/inshop");
        }

        /// <summary>
        /// Fetched lazily from ConnectionStringAccessor and cached for later calls. Throws when no
        /// connection string is available, so a lookup never runs against an empty connection.
        /// </summary>
        public string ConnectionString {
            get {
                if (string.IsNullOrEmpty(_ConnectionString)) {
                    _ConnectionString = ConnectionStringAccessor.ConnectionString;
                    if (string.IsNullOrEmpty(_ConnectionString)) throw new Exception("ConnectionString not available!");
                }
                return _ConnectionString;
            }
        }

        /// <summary>
        /// Requires the FriendlyURLManager to be initialized. The whole PathAndQuery is used as the
        /// old-URL lookup value, so a legacy URL that contains a query string must be stored with
        /// it.
        /// </summary>
        public void ProcessRequest(MicroContext Context) {

            var FriendlyURLMgr = FriendlyURLManager.Current;
            FriendlyURLMgr.CheckIsInitialized();

            var sTemp = Context.Url.PathAndQuery;
            if (FriendlyURLMgr.DebugLogLoggingPriorityTest(LoggingPriority.NORMAL)) {
                FriendlyURLMgr.DebugLog.Write("OldURLTranslator(" + sTemp + ") ...");
            }

            var wasOldUrlTranslation = false;
            try {
                if (!string.IsNullOrEmpty(sTemp)) {
                    string targetObjectType;
                    string targetObjectID;
                    string targetLanguageID;

                    if (GetOldURLTranslatorObjectID(sTemp,
                        ConnectionString, out targetObjectType, out targetObjectID, out targetLanguageID)) {

                        var friendlyUrlParams = new Dictionary<string, string>();
                        // The language ID from the database, a numeric string, is passed as the
                        // "langcode" parameter for building the friendly URL.
                        friendlyUrlParams.Add("langcode", targetLanguageID);

                        // The manager's redirection type goes into Context.Redirection as an out
                        // argument, but it is replaced by Permanent a few lines below.
                        var link = new URLParser(FriendlyURLMgr.GetUrlForRedirectionToFriendlyUrl(targetObjectID, targetObjectType.ToLower(), friendlyUrlParams, out Context.Redirection));

                        link.IsRelative = true;
                        // The built link is made relative and resolved against the current request
                        // URL, so the scheme and host of the request are kept.
                        Context.Url = new Uri(Context.Url, link.ToString());
                        Context.Redirection = RedirectionType.Permanent;
                        Context.BypassMicropipelineAfterRedirection = true;
                        // Ends the micropipeline but not the request, so the redirect to the
                        // friendly URL can be issued.
                        Context.EndMicroPipeline = true;
                        Context.EndRequest = false;

                        wasOldUrlTranslation = true;
                    }
                }
            } finally {
                // Logging runs even when the lookup throws, and any error raised while logging is
                // swallowed so it cannot replace the original exception.
                try {
                    if (FriendlyURLMgr.DebugLogLoggingPriorityTest(LoggingPriority.NORMAL)) {
                        if (!string.IsNullOrEmpty(Context.Url.ToString()))
                            if (wasOldUrlTranslation)
                                FriendlyURLMgr.DebugLog.Write("... " + sTemp + " => " + Context.Url.ToString());
                            else
                                FriendlyURLMgr.DebugLog.Write("... " + sTemp + " => OldURL not found!");
                    }
                } catch { }
            }
        }

        /// <summary>
        /// Returns true only when a row with non-null type, ID and language was found. All three
        /// outputs are empty strings otherwise, including for null or empty input.
        /// </summary>
        public static bool GetOldURLTranslatorObjectID(string strOldUrl, string DBConnectionString, out string targetObjectType, out string targetObjectID, out string targetLanguageID) {
            targetObjectType = string.Empty;
            targetObjectID = string.Empty;
            targetLanguageID = string.Empty;

            if (!string.IsNullOrEmpty(strOldUrl)) {
                // Removes one trailing slash, and the query then matches both forms. For example,
                // "/old/page/" is looked up as "/old/page" and "/old/page/".
                if (strOldUrl[strOldUrl.Length - 1] == '/') { //Pokud bude mít OldUrl na konci lomítko, tak jej zde odříznu
                    strOldUrl = strOldUrl.Substring(0, strOldUrl.Length - 1);
                }

                using (var owner = new DBEngine(DBConnectionString)) {
                    // Matches product old URLs through their base language attributes and level
                    // old URLs, combined with UNION. Only the first returned row is read, so a URL
                    // stored on several objects resolves to whichever row the database returns
                    // first.
                    var sqlCmdText = "SELECT 'Product' as ObjectType, Product.intIDProduct as ID, ProductBase.intIDLanguage as LangID "
                        + "FROM [dbo].[Product] as Product LEFT JOIN [dbo].[ProductBaseLangAttrs] as ProductBase ON ProductBase.intIDProductBase = Product.intIDProductBase "
                        + "WHERE ProductBase.strOldUrl = @OldUrl or ProductBase.strOldUrl = @OldUrlWithSlash "
                        + "UNION SELECT 'Level' as ObjectType, Level.intIDLevel as ID, Level.intIDLanguage as LangID "
                        + "FROM [dbo].[LevelLangAttrs] as Level "
                        + "WHERE [strOldUrl] = @OldUrl or [strOldUrl] = @OldUrlWithSlash";

                    var spOldUrl = new SqlParameter("@OldUrl", strOldUrl);
                    var spOldUrlWithSlash = new SqlParameter("@OldUrlWithSlash", strOldUrl + "/");

                    var reader = owner.ExecuteReader(CommandType.Text, sqlCmdText, new SqlParameter[] { spOldUrl, spOldUrlWithSlash });
                    if (reader != null) {
                        try {
                            if (reader.Read()) {
                                if (!(reader.IsDBNull(0) || reader.IsDBNull(1) || reader.IsDBNull(2))) {
                                    targetObjectType = reader.GetString(0);
                                    targetObjectID = reader.GetInt32(1).ToString();
                                    targetLanguageID = reader.GetInt32(2).ToString();
                                }
                            }
                        } finally {
                            reader.Close();
                        }
                    }
                }
            }

            if (!((string.IsNullOrEmpty(targetObjectType)) ||
               (string.IsNullOrEmpty(targetObjectID)) ||
               (string.IsNullOrEmpty(targetLanguageID)))) return true;

            return false;
        }
    }
    #endregion
}
