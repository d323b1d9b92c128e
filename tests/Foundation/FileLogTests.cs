/*
 * Checks FileLog on temporary files: filtering by priority, the Enabled switch, and moving a full
 * log to a .old file. Each test writes, calls Flush and disposes the log before reading the file.
 */
using System.IO;
using Quaretix.InShop.Misc.FileLog;
using Xunit;

namespace Tests.Foundation
{
    public class FileLogTests
    {
        [Fact]
        public void WritesEntriesAtOrAboveTheMinimalPriorityToItsFile()
        {
            string path = Path.GetTempFileName();
            // ERROR is the minimal priority here, so the DEBUG entry written below is filtered
            // out.
            using (FileLog log = new FileLog(path, 60000, LoggingPriority.ERROR, FileLog.DEF_MAX_LOG_SIZE))
            {
                log.Write("kept entry", LoggingPriority.ERROR);
                log.Write("dropped entry", LoggingPriority.DEBUG);
                log.Flush();
            }
            string text = File.ReadAllText(path);
            // The leading space and dash are expected just before the message text.
            Assert.Contains(" - kept entry", text);
            Assert.DoesNotContain("dropped entry", text);
        }

        [Fact]
        public void DisabledLogWritesNothing()
        {
            string path = Path.GetTempFileName();
            using (FileLog log = new FileLog(path, 60000, LoggingPriority.ALL, FileLog.DEF_MAX_LOG_SIZE))
            {
                log.Enabled = false;
                log.Write("anything", LoggingPriority.ERROR);
                log.Flush();
            }
            // GetTempFileName creates an empty file, so reading back an empty string shows that
            // nothing was appended.
            Assert.Equal(string.Empty, File.ReadAllText(path));
        }

        [Fact]
        public void FullLogIsMovedToOldBeforeTheNextFlush()
        {
            string path = Path.GetTempFileName();
            // A size limit of 10 is shorter than the first flushed entry. The file therefore
            // counts as full, and before the second flush it is moved to the path with .old
            // appended.
            using (FileLog log = new FileLog(path, 60000, LoggingPriority.ALL, 10))
            {
                log.Write("first entry", LoggingPriority.ERROR);
                log.Flush();
                log.Write("second entry", LoggingPriority.ERROR);
                log.Flush();
            }
            Assert.Contains("first entry", File.ReadAllText(path + ".old"));
            Assert.DoesNotContain("first entry", File.ReadAllText(path));
            Assert.Contains("second entry", File.ReadAllText(path));
        }
    }
}
