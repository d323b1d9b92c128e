/*
 * Pipeline step that looks up the request path through the stored procedure sp_read_CustomUrl and,
 * when a different target comes back, redirects there with 302 and ends the request. The
 * connection string is read lazily from ConnectionStringAccessor on first use and then cached.
 * Each ProcessRequest opens and disposes its own DBEngine.
 */
using System;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline;
using Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules;

using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace Quaretix.InShop.Modules.FriendlyURL.Micromodules
{
    public class CustomUrlTranslator : IMicromodule
    {
        private string _ConnectionString=string.Empty;

        #region IMicromodule Members

        public Boolean IsThreadSafe
        {
            get { return true; }    // napriklad kvuli tabulce pouziti
        }

        public bool Init(string AppVirtualPath)
        {
            return true;
        }

        public string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(_ConnectionString))
                {
                    _ConnectionString = ConnectionStringAccessor.ConnectionString;
                    if (string.IsNullOrEmpty(_ConnectionString)) throw new Exception("ConnectionString not available!");
                }
                return _ConnectionString;
            }
        }

        public void ProcessRequest(MicroContext Context)
        {

            using (DBEngine engine = new DBEngine(this.ConnectionString))
            {
                    SqlParameter[] parameters = new
                            SqlParameter[1];
                    parameters[0] = new SqlParameter("strRequestUrl", SqlDbType.NVarChar, 400);
                    parameters[0].Value = Context.Url.AbsolutePath;

                    // A DBNull or non-string result becomes null through the as cast, which leaves
                    // the request untouched.
                    string redirect =engine.ExecuteScalar(System.Data.CommandType.StoredProcedure, "sp_read_CustomUrl", parameters) as string ;
                    // Skipping a result equal to the current path keeps a page from redirecting to
                    // itself.
                    if (redirect != null &&  redirect != Context.Url.AbsolutePath)
                    {
                        // A relative target resolves against the current URL, so scheme, host and
                        // port carry over, and an absolute one replaces them.
                        Context.Url = new Uri(Context.Url, redirect);
                        Context.Redirection = RedirectionType.R302_Found;//302 - was moved away, but eventually it will be back
                        Context.EndMicroPipeline = true;
                        Context.EndRequest = true;
                        Context.BypassMicropipelineAfterRedirection = false;
                    }
            }
        }

        #endregion
    }
}
