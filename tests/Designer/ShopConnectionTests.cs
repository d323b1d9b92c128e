/*
 * Checks that the loyalty connector sends its first request to the shop address in config.xml. The
 * test rewrites that address to a loopback listener and reads the request line the listener
 * receives. The listener closes the connection without answering, so the test expects the
 * connector's constructor to end in a WebException and then checks the captured line.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Misc.Configuration;
using Xunit;

namespace Tests.Designer
{
    public class ShopConnectionTests
    {
        [Fact]
        public void LoyaltyCallGoesToTheShopAddressOfTheShippedConfiguration()
        {
            // The shipped config.xml with its shop address pointed at a listener on this machine.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config", "config.xml"));
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The shipped base address is replaced as literal text; the web service path is
            // appended after it.
            File.WriteAllText(file, shipped.Replace("http://127.0.0.1:8090", "http://127.0.0.1:" + port));
            ConfigManager configManager = new ConfigManager();
            configManager.LoadConfig(file);
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, configManager, null, null,
                new DesignerPaths(), null, null, null, new GlobalUtils(), new HelpProvider());
            infrastructure.WarehouseIndex = 0;

            // The accept runs on a pool thread because the connector's constructor blocks on its
            // request; ReadLine takes only the HTTP request line, and disposing the client then
            // drops the connection.
            Task<string> request = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                    return new StreamReader(client.GetStream()).ReadLine();
            });
            // As the accounts agenda activates loyalty accounts: the connector logs in to the service first.
            Assert.ThrowsAny<WebException>(() => new Quaretix.InShop.Designer.Modules.Loyalty.LoyaltyConnector(
                infrastructure.ShopInfo.getWebServiceUrl("LoyaltyService.asmx"),
                configManager.ReadValue("Shop.Connection." + infrastructure.WarehouseIndex, "ServerUser"),
                configManager.ReadValue("Shop.Connection." + infrastructure.WarehouseIndex, "ServerPassword")));
            listener.Stop();
            // Result waits for the accept task, so the line is checked only after the connector's
            // request has arrived.
            Assert.Equal("POST /inshop/webservices/LoyaltyService.asmx HTTP/1.1", request.Result);
        }
    }
}
