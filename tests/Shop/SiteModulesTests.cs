using System;
using System.Data;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using NorteMex;
using Xunit;

namespace Tests.Shop
{
    // Runs a temporary copy of Site/ through Site/start.sh (127.0.0.1:8090, as SiteTests does; the
    // "Site" collection keeps the two from running at the same time).
    [Collection("Site")]
    public class SiteModulesTests
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
        private const string ScriptsUrl = "http://127.0.0.1:8090/inshop/scripts/";

        // The micropipeline takes its micromodules from web.config: one AlwaysRedirect configured
        // to rewrite the path sends a request for the shop page to page404.aspx. The request
        // carries the OriginalUrl header (as on the micropipeline's second pass), because Mono
        // refuses the header write the first pass makes.
        [Fact]
        public void MicropipelineRewritesTheRequestThroughItsConfiguredMicromodule()
        {
            RunSite(site =>
            {
                string config = Path.Combine(site, "inshop", "web.config");
                File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "<micromodules>.*</micromodules>",
                    "<micromodules><add name=\"To404\" type=\"Quaretix.InShop.Modules.UrlRewriteMicropipeline.Micromodules.AlwaysRedirect\" assembly=\"Quaretix.InShop\" " +
                    "Redirection=\"REDIRECT_REWRITE_PATH\" Url=\"/inshop/scripts/page404.aspx\" EndMicroPipeline=\"true\" /></micromodules>", RegexOptions.Singleline));
            }, () =>
            {
                WebClient client = new WebClient();
                client.Headers["OriginalUrl"] = ScriptsUrl + "shop.aspx";
                WebException e = Assert.Throws<WebException>(() => client.DownloadString(ScriptsUrl + "shop.aspx"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)e.Response).StatusCode);
                Assert.Contains("<h1>404 Not Found</h1>", new StreamReader(e.Response.GetResponseStream()).ReadToEnd());
            });
        }

        // FriendlyURLHTTPModule answers its status page (friendlyurlstatus.html, handed on as .ashx
        // as the friendly-URL extension does) itself in BeginRequest, also while it cannot load its
        // settings from the database; its last requests list the request it saw before. The log
        // it is handed is sized only inside the application's folder.
        [Fact]
        public void FriendlyUrlModuleAnswersItsStatusPage()
        {
            string siteFolder = null;
            RunSite(site => siteFolder = site, () =>
            {
                WebClient client = new WebClient();
                Assert.Throws<WebException>(() => client.DownloadString(ScriptsUrl + "page404.aspx?seen=1"));
                string status = client.DownloadString("http://127.0.0.1:8090/inshop/friendlyurlstatus.html.ashx");
                Assert.Contains("FriendlyURL Status", status);
                Assert.Contains(ScriptsUrl + "page404.aspx?seen=1 (processing time", status);

                string inside = Path.Combine(siteFolder, "inshop", "web.config");
                string outside = Path.Combine(Root, "README.md");
                Assert.Contains("Log: " + inside + "(", client.DownloadString("http://127.0.0.1:8090/inshop/friendlyurlstatus.html.ashx?FURLE_Log=" + Uri.EscapeDataString(inside)));
                Assert.Contains("Log: " + outside + "<BR />", client.DownloadString("http://127.0.0.1:8090/inshop/friendlyurlstatus.html.ashx?FURLE_Log=" + Uri.EscapeDataString(outside)));
            });
        }

        // ValletraChart on a page, as the statistics pages place it: rendering writes the chart of
        // five days of visits to its Url and links it; the image is a 350 x 250 PNG with the
        // coloured plot on it.
        [Fact]
        public void ChartDrawsAnImageFromASmallDataSet()
        {
            RunSite(site => File.WriteAllText(Path.Combine(site, "inshop", "scripts", "chart.aspx"),
@"<%@ Page Language=""C#"" %>
<%@ Register TagPrefix=""nm"" Namespace=""NorteMex"" Assembly=""Quaretix.InShop"" %>
<%@ Import Namespace=""System.Data"" %>
<script runat=""server"">
void Page_Load(object sender, EventArgs e)
{
    DataTable visits = new DataTable(""visits"");
    visits.Columns.Add(""Date1"", typeof(DateTime));
    visits.Columns.Add(""VisitsCount"", typeof(double));
    for (int i = 0; i < 5; i++)
        visits.Rows.Add(new DateTime(2024, 3, 1).AddDays(i), 10 + 5 * i);
    DataSet ds = new DataSet();
    ds.Tables.Add(visits);
    Chart.DataSource = ds;
}
</script>
<html><body><nm:ValletraChart ID=""Chart"" runat=""server"" Url=""0-chart.png"" XColField=""Date1"" YColFields=""VisitsCount"" /></body></html>
"), () =>
            {
                WebClient client = new WebClient();
                Assert.Contains("<img src=\"0-chart.png\"", client.DownloadString(ScriptsUrl + "chart.aspx"));
                using (Bitmap image = new Bitmap(new MemoryStream(client.DownloadData(ScriptsUrl + "0-chart.png"))))
                {
                    Assert.Equal(new Size(350, 250), image.Size);
                    int coloured = 0;
                    for (int x = 0; x < image.Width; x += 2)
                        for (int y = 0; y < image.Height; y += 2)
                        {
                            Color c = image.GetPixel(x, y);
                            if (c.R != c.G || c.G != c.B)
                                coloured++;
                        }
                    Assert.True(coloured > 1000, "coloured pixels: " + coloured);
                }
            });
        }

        // The same chart drawn within a request, without the site: without an X field (the
        // default), with more days than plot pixels, and as a pie without an X field, it still
        // comes out as a 350 x 250 PNG.
        [Theory]
        [InlineData(5, false, false)]
        [InlineData(600, true, false)]
        [InlineData(5, false, true)]
        public void ChartDrawsWithoutXFieldAndWithMoreDaysThanPixels(int days, bool withXField, bool pie)
        {
            DataTable visits = new DataTable("visits");
            visits.Columns.Add("Date1", typeof(DateTime));
            visits.Columns.Add("VisitsCount", typeof(double));
            for (int i = 0; i < days; i++)
                visits.Rows.Add(new DateTime(2024, 3, 1).AddDays(i), 10 + 5 * i);
            DataSet ds = new DataSet();
            ds.Tables.Add(visits);
            ValletraChart chart = new ValletraChart();
            chart.Url = "/0-chart.png";
            if (withXField)
                chart.XColField = "Date1";
            chart.YColFields = "VisitsCount";
            if (pie)
                chart.MainStyle = ChartStyle.Pie;
            chart.DataSource = ds;

            HttpContext.Current = new HttpContext(new HttpRequest("chart.aspx", "http://127.0.0.1/chart.aspx", ""), new HttpResponse(TextWriter.Null));
            try
            {
                MemoryStream png = new MemoryStream();
                chart.WriteImageToStream(png);
                using (Bitmap image = new Bitmap(png))
                    Assert.Equal(new Size(350, 250), image.Size);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        // DateSelect's script posts the picked date day first ("13.05.2024") in the "_string"
        // field; the control reads it so also on a server whose culture puts the month first.
        [Fact]
        public void DateSelectReadsThePostedDateDayFirstUnderAMonthFirstCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Quaretix.InShop.Modules.DateSelect select = new Quaretix.InShop.Modules.DateSelect();
                select.ID = "delivery";
                NameValueCollection form = new NameValueCollection();
                form["delivery"] = "20240513";
                form["delivery_string"] = "13.05.2024";
                select.LoadPostData("delivery", form);
                Assert.Equal(new DateTime(2024, 5, 13), select.DatePicked);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static void RunSite(Action<string> prepare, Action requests)
        {
            string temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string site = Path.Combine(temp, "Site");
            Directory.CreateDirectory(temp);
            Process.Start("cp", "-r \"" + Path.Combine(Root, "Site") + "\" \"" + site + "\"").WaitForExit();
            prepare(site);

            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(site, "start.sh"));
            start.UseShellExecute = false;
            start.EnvironmentVariables["SITE_BUILD"] = AppDomain.CurrentDomain.BaseDirectory;
            start.EnvironmentVariables["SITE_RUN_DIR"] = Path.Combine(temp, "run");
            Process process = Process.Start(start);
            try
            {
                for (int i = 0; i < 60; i++)
                {
                    Thread.Sleep(1000);
                    try
                    {
                        WebRequest.Create("http://127.0.0.1:8090/inshop/web.config").GetResponse().Close();
                        break;
                    }
                    catch (WebException e)
                    {
                        if (e.Response != null)
                            break;
                    }
                }
                requests();
            }
            finally
            {
                Process.Start("kill", process.Id.ToString()).WaitForExit();
                process.WaitForExit(10000);
                Directory.Delete(temp, true);
            }
        }
    }
}
