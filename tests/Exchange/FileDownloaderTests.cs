/*
 * Checks that two FileDownloader instances keep separate waits. A local listener that never
 * answers keeps one asynchronous web request pending. A file URI gives the other instance a
 * download that finishes quickly.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Quaretix.InShop.DataConnectors;
using Xunit;

namespace Tests.Exchange
{
    public class FileDownloaderTests
    {
        // Two downloaders at once: the one that finishes its file does not release the waiter of
        // the other one, whose download is still pending.
        [Fact]
        public void WaitOfOneDownloaderIsNotReleasedByAnotherOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            File.WriteAllText(Path.Combine(dir, "picture.txt"), "data");
            // Port 0 lets the system choose a free port. The listener is never read from, so the
            // request sent to it gets no reply and stays unfinished while the assertions run.
            TcpListener silentServer = new TcpListener(IPAddress.Loopback, 0);
            silentServer.Start();
            try
            {
                FileDownloader pending = new FileDownloader();
                pending.Download(new Uri("http://127.0.0.1:" + ((IPEndPoint)silentServer.LocalEndpoint).Port + "/never.xml"),
                    dir, "never.xml", FileDownloader.eDownloadType.WebRequest_Async, 60000);
                FileDownloader quick = new FileDownloader();
                quick.Download(new Uri(Path.Combine(dir, "picture.txt")).AbsoluteUri, Path.Combine(dir, "in"));

                Assert.True(quick.WaitingForAllDownloaded(TimeSpan.FromSeconds(10)));
                Assert.Equal(1, quick.CountFileDownloadedWithSuccess);
                // With a zero timeout the wait returns at once. It must report the pending
                // download as not finished, even though the other instance's wait has already
                // succeeded.
                Assert.False(pending.WaitingForAllDownloaded(TimeSpan.Zero));
            }
            finally
            {
                silentServer.Stop();
            }
        }
    }
}
