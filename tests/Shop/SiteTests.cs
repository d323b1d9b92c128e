using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace Tests.Shop
{
    [Collection("Site")]
    public class SiteTests
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        // The site as Site/start.sh serves it (nginx + fastcgi-mono-server4 on 127.0.0.1): the shop
        // page runs ShopBasePage -> ShopManager, which opens the configured SQL Server; none runs
        // here, so the request ends in the database layer's SqlException from ShopManager.Initialize,
        // which ShopBasePage.OnError (it handles only request validation and HttpException) leaves
        // to ASP.NET's error page.
        [Fact]
        public void ShopPageRunsTheShopManagerUpToTheDatabase()
        {
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(Root, "Site", "start.sh"));
            start.UseShellExecute = false;
            start.EnvironmentVariables["SITE_BUILD"] = AppDomain.CurrentDomain.BaseDirectory;
            start.EnvironmentVariables["SITE_RUN_DIR"] = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Process site = Process.Start(start);
            try
            {
                string body = null;
                for (int i = 0; i < 60 && body == null; i++)
                {
                    Thread.Sleep(1000);
                    try
                    {
                        new WebClient().DownloadString("http://127.0.0.1:8090/inshop/scripts/shop.aspx");
                    }
                    catch (WebException e)
                    {
                        if (e.Response != null)
                            body = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                    }
                }
                Assert.NotNull(body);
                Assert.Contains("SqlException", body);
                Assert.Contains("Quaretix.InShop.ShopManager.ShopManager.Initialize", body);
            }
            finally
            {
                Process.Start("kill", site.Id.ToString()).WaitForExit();
                site.WaitForExit(10000);
            }
        }
    }
}
