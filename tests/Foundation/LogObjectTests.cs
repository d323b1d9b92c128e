/*
 * Checks two paths of LogObject: queued messages are filtered by priority and, after FlushQueue,
 * written into a per-identifier file in the given directory, while DebugToDB opens a database
 * connection only once MinimalSQLMessagePriority is high enough. The second test sees that
 * connection as a pending accept on a loopback listener that never answers as a database.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Quaretix.InShop.Misc.Logging;
using Xunit;

namespace Tests.Foundation
{
    public class LogObjectTests
    {
        /// <summary>
        /// A random name under the temp path gives each run a fresh folder for LogObject to write
        /// into.
        /// </summary>
        private static string NewDirectory()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        [Fact]
        public void WritesMessagesUpToTheMinimalPriorityIntoTheirLogFile()
        {
            string dir = NewDirectory();
            LogObject log = new LogObject(true, dir);
            // Lower numbers pass: with a limit of 3, priorities 2 and 3 are written and 4 is
            // dropped.
            log.MinimalMessagePriority = 3;
            // The expected line below shows where the arguments go: priority 2 in brackets, then
            // message and detail joined by " - ", then user 5 and shop 7, so the third argument is
            // the shop and the fourth the user.
            log.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 2, 7, 5, "order failed", "no stock"));
            log.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 3, 0, 0, "at limit", null));
            log.WriteMessage(new MessageLogRequest(LogFileIdentifier.BusinessLayer, 4, 0, 0, "too detailed", null));
            // The reads below depend on the queued messages having been written out first.
            log.FlushQueue();

            // The file is named after the identifier plus ".log", inside the directory given to
            // the constructor.
            string text = File.ReadAllText(Path.Combine(dir, "BusinessLayer.log"));
            Assert.Contains("[2] order failed - no stock (user 5, shop 7)", text);
            Assert.Contains("[3] at limit", text);
            Assert.DoesNotContain("too detailed", text);
        }

        // As DBEngine logs a failed command: DebugToDB writes into the database log at the shop's connection
        // string once MinimalSQLMessagePriority reaches Debug; the server (a listener here) is then called.
        [Fact]
        public void DebugToDBCallsTheDatabaseWithinTheSQLPriority()
        {
            // Port 0 lets the system pick a free port, and Pending then only shows whether some
            // client tried to connect.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                LogObject log = new LogObject(false, null);
                // Pooling is off so each call opens its own socket, and the one-second timeout
                // keeps the failing connect short.
                log.ConnectionString = "Data Source=127.0.0.1," + ((IPEndPoint)server.LocalEndpoint).Port + ";Initial Catalog=Shop;User ID=sa;Password=x;Connect Timeout=1;Pooling=false";
                // At 3 the debug message is below the threshold, so no connection is tried and
                // nothing waits on the listener.
                log.MinimalSQLMessagePriority = 3;
                log.DebugToDB("DBEngine: timeout", "SELECT 1");
                Assert.False(server.Pending());
                // At 6 the Debug level is reached, so the call tries the database and the connect
                // attempt shows up as pending.
                log.MinimalSQLMessagePriority = 6;
                log.DebugToDB("DBEngine: timeout", "SELECT 1");
                Assert.True(server.Pending());
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
