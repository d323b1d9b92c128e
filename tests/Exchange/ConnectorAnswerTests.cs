/*
 * Checks that exchange data providers report failure through UpdateCompleted when the other side
 * answers with an error, and that database access finds its commands by name. Each update test
 * builds a Channel by hand and records the States value the event carries. It asserts right after
 * Update returns, so the event must have been raised by then. The first test leaves an answer file
 * in the folder that the channel's metadata names. The second serves HTTP 500 with a body from a
 * one-shot HttpListener, and its stylesheet turns that body into the result word. The last test
 * points the database access at loopback port 1.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneyS5Connectors;
using Quaretix.InShop.MoneyS5Connectors.Utils;
using Quaretix.InShop.PohodaConnectors;
using Xunit;

namespace Tests.Exchange
{
    public class ConnectorAnswerTests
    {
        // Item 4: Pohoda run with the channel's binding answers into the download folder; an item it
        // refused (state="error") makes the update Error, not a success.
        [Fact]
        public void PohodaUpdateEndsInErrorWhenPohodaRefusesAnItem()
        {
            string answers = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(answers);
            // The pack itself is ok while its one item is in error, so an Error result has to come
            // from the item states.
            File.WriteAllText(Path.Combine(answers, "response.xml"),
                "<rsp:responsePack xmlns:rsp=\"http://www.stormware.cz/schema/version_2/response.xsd\" state=\"ok\">"
                + "<rsp:responsePackItem id=\"ORD1\" state=\"error\" note=\"Unknown stock item\" /></rsp:responsePack>");
            Channel channel = new Channel();
            channel.Binding.Address = "/bin/true";
            channel.Binding.Metadata.Add(new Metadata(MetadataTypes.DownloadPath, "DownloadPath", answers));
            PohodaConnector connector = new PohodaConnector(new Configuration(), new XmlRelationDatabase(), null);
            // GetDataProvider is non-public, so the provider is reached by reflection.
            DataProvider provider = (DataProvider)typeof(PohodaConnector).GetMethod("GetDataProvider", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(connector, null);
            // Nullable, so an event that never fires leaves null and fails the assertion
            // differently from a wrong state.
            States? state = null;
            provider.UpdateCompleted += delegate(object sender, EventArgs<States> e) { state = e.Value; };

            provider.Update(channel);

            Assert.Equal(States.Error, state);
        }

        // The universal XML connector posts the order file to the shop's web service, which answers
        // an HTTP error with a body; the answer's stylesheet makes that Error, and so does the
        // update, not a completed one.
        [Fact]
        public void UniversalXmlUpdateEndsInErrorWhenTheWebServiceAnswersAnError()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "orders.xml"), "<ORDERS />");
            // The stylesheet reads the saved answer orders.xml.res by its file URI; for example,
            // the body <answer state="error" /> yields the text Error, and any other answer yields
            // UpdateCompleted.
            File.WriteAllText(Path.Combine(dir, "orders.xslt"),
                "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:output method=\"text\" />"
                + "<xsl:template match=\"/\"><xsl:choose><xsl:when test=\"document('" + new Uri(Path.Combine(dir, "orders.xml.res")).AbsoluteUri
                + "')/answer/@state = 'error'\">Error</xsl:when><xsl:otherwise>UpdateCompleted</xsl:otherwise></xsl:choose></xsl:template></xsl:stylesheet>");
            // A free port is picked and released, then reused as the HttpListener prefix.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/";
            freePort.Stop();
            HttpListener service = new HttpListener();
            service.Prefixes.Add(address);
            service.Start();
            // BeginGetContext serves a single request and answers status 500 with an XML body, so
            // the body has to be read despite the error status.
            service.BeginGetContext(delegate(IAsyncResult ar)
            {
                HttpListenerContext context = service.EndGetContext(ar);
                byte[] answer = Encoding.UTF8.GetBytes("<answer state=\"error\" />");
                context.Response.StatusCode = 500;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }, null);
            try
            {
                UniversalBinding binding = new UniversalBinding();
                binding.Name = "orders";
                binding.enumConnectionType = UniversalBinding.eConnectionType.WebService_POST_XML;
                binding.Address = address;
                // Names the file in the request location that is posted to the service.
                binding.Metadata.Add(new Metadata(MetadataTypes.String, "output_file", "orders.xml"));
                QueryParameter query = new QueryParameter();
                query.Value = "send";
                query.UniversalBindings.Add(binding);
                ExchangeEntity entity = new ExchangeEntity();
                entity.Exchange = new EntityExchange();
                entity.Exchange.Parameters.Add(query);
                Channel channel = new Channel();
                channel.Entites.Add(entity);
                // All three locations share one folder, so the stylesheet, the posted file and the
                // saved answer sit side by side.
                channel.Locations.StylesheetLocation = dir;
                channel.Locations.RequestLocation = dir;
                channel.Locations.TargetDataLocation = dir;
                DataProvider provider = new Quaretix.InShop.UniversalXMLConnectors.UniversalXMLDataProvider(new Configuration(), new XmlRelationDatabase());
                States? state = null;
                provider.UpdateCompleted += delegate(object sender, EventArgs<States> e) { state = e.Value; };

                provider.Update(channel);

                Assert.Equal(States.Error, state);
            }
            finally
            {
                // Closing in finally also stops the listener if the update never posted.
                service.Close();
            }
        }

        // Item 4: Money S5's code lists are read by the connector's named commands from its database.
        [Fact]
        public void MoneyS5PriceListsAreReadFromItsDatabase()
        {
            // Port 1 on loopback has nothing listening, so running a command fails with
            // SqlException when it tries to connect.
            MoneyS5Access access = new MoneyS5Access("S5", "127.0.0.1,1", false, "x", "sa");
            // Only GetPrices is defined, so the lookup for currencies has no command to find and
            // throws InvalidOperationException instead of SqlException.
            access.SQLAccesCommands = new MoneyS5SQLAccessCommands(new List<SQLAccess> { new SQLAccess { Name = "GetPrices", Command = "SELECT ID, Kod FROM Ceniky WHERE Eshop = @GUIeShop" } });
            access.SelectedEShop = "'E1'";

            Assert.Throws<SqlException>(() => access.GetPrices());
            Assert.Throws<InvalidOperationException>(() => access.GetCurrencies());
        }
    }
}
