/*
 * Checks DBEngine without a database. Commands sent to a closed local port must fail with
 * SqlException, and GetParametersString must format its parameters the same way under a culture
 * that uses a decimal comma.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Quaretix.InShop.DatabaseLayer;
using Xunit;

namespace Tests.Foundation
{
    public class DBEngineTests
    {
        /// <summary>
        /// A listener started on port 0 and stopped at once yields a port on which nothing should
        /// answer. Connect Timeout=1 and Pooling=false keep each failed attempt short and unpooled.
        /// </summary>
        internal static string UnreachableServer()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "Data Source=127.0.0.1," + port + ";Initial Catalog=Shop;User ID=sa;Password=x;Connect Timeout=1;Pooling=false";
        }

        [Fact]
        public void CommandOnUnreachableServerFailsWithSqlException()
        {
            using (DBEngine db = new DBEngine(UnreachableServer()))
            {
                Assert.Throws<SqlException>(() => db.ExecuteScalar(CommandType.Text, "SELECT 1"));
                Assert.Throws<SqlException>(() => db.ExecuteSP("spGetProduct", 1));
                Assert.Throws<SqlException>(() => db.BeginTransaction());
                // After BeginTransaction has failed, no transaction is left marked as active.
                Assert.False(db.IsTransactionActive);
            }
        }

        [Fact]
        public void ParametersStringQuotesTextAndWritesNumbersCultureIndependent()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // cs-CZ would write 1.5 as 1,5 and format dates its own way, so matching the expected
            // text shows the formatter ignores the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                SqlParameter[] parameters =
                {
                    new SqlParameter("@strName", "O'Brien"),
                    new SqlParameter("@intID", 12),
                    new SqlParameter("@fltPrice", 1.5m),
                    new SqlParameter("@dtFrom", new DateTime(2020, 1, 2, 3, 4, 5, 6)),
                    new SqlParameter("@bitActive", true),
                    new SqlParameter("@strNote", DBNull.Value),
                    null
                };
                // Text is quoted with its inner apostrophe doubled, the date carries milliseconds,
                // true becomes 1 and DBNull becomes NULL. The trailing null array entry adds
                // nothing to the string.
                Assert.Equal("@strName='O''Brien', @intID=12, @fltPrice=1.5, @dtFrom='2020-01-02 03:04:05.006', @bitActive=1, @strNote=NULL",
                    DBEngine.GetParametersString(parameters));
            }
            finally
            {
                // Restoring the culture keeps cs-CZ from leaking into later tests that run on this
                // thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
