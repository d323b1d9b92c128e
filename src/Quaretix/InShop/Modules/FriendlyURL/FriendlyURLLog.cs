/*
 * Holds one shared log, created on first use, that writes to the Logs folder under the application
 * root with a 5000 ms flush interval and the module's size limit.
 */
using System.IO;
using Quaretix.InShop.Misc.FileLog;
using System.Web;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    internal static class FriendlyURLLog
    {
        static FriendlyURLLog()
        {
            string LogFileName = Path.Combine(HttpRuntime.AppDomainAppPath, "Logs", Constants.DEBUG_LOG_FILE);
            Log = new FileLog(LogFileName, 5000, LoggingPriority.NORMAL, Constants.MAX_LOG_SIZE);
        }

        public readonly static FileLog Log;
    }
}
