using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.WizardPages;
using Quaretix.InShop.Misc.Configuration;
using Xunit;

namespace Tests.Designer
{
    public class SetupWizardTests
    {
        private static IEnumerable<Control> all(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in all(c))
                    yield return d;
            }
        }

        private static void click(Form wizard, string text)
        {
            all(wizard).OfType<Button>().First(b => b.Text == text).PerformClick();
            Application.DoEvents();
        }

        private static Control shown(Form wizard)
        {
            return all(wizard).First(c => c is IWizardPage);
        }

        [Fact]
        public void ConnectingAnExistingWarehouseWritesItForTheNextStart()
        {
            // The Designer's folder with the shipped config.xml, its warehouse moved aside.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "Config"));
            Directory.CreateDirectory(Path.Combine(root, "Languages"));
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(root, "Languages", pack));
            string configFile = Path.Combine(root, "Config", "config.xml");
            string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config", "config.xml"));
            shipped = Regex.Replace(shipped, "<section name=\"Shop.DatabaseLayer.ConnectionString.0\">.*?</section>", "", RegexOptions.Singleline);
            File.WriteAllText(configFile, shipped.Replace("<add key=\"CSCount\" value=\"1\" />", "<add key=\"CSCount\" value=\"0\" />"));
            ConfigManager configManager = new ConfigManager();
            configManager.LoadConfig(configFile);
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(root, "Languages");
            languageManager.LoadLanguages();
            languageManager.SelectLanguage("cs-CZ");
            DesignerPaths paths = new DesignerPaths();
            paths.ApplicationRoot = paths.Config = paths.LocalUser = root;
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, configManager, null, languageManager,
                paths, null, null, null, new GlobalUtils(), new HelpProvider());
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string server = "127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            using (Wizard wizard = new Wizard(infrastructure))
            {
                wizard.Show();
                Application.DoEvents();
                // The new-warehouse choice leads to its parameters (page 2) and back.
                Assert.IsType<WizardPage00>(shown(wizard));
                click(wizard, "Další >");
                Assert.IsType<WizardPage3>(shown(wizard));
                click(wizard, "< Zpět");
                ((RadioButton)all(wizard).First(c => c.Name == "rbAddWarehouse")).Checked = true;
                click(wizard, "Další >");
                Assert.IsType<WizardPage9>(shown(wizard));
                all(wizard).First(c => c.Name == "leServer").Text = server;
                click(wizard, "Další >");

                // Page 8: the server check fails by the installer's SqlException; Back stays open for it.
                Assert.IsType<WizardPage8>(shown(wizard));
                Assert.True(all(wizard).OfType<Button>().First(b => b.Text == "< Zpět").Enabled);
                click(wizard, "Další >");
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }

            // The next start reads the warehouse as the main window does.
            ConfigManager next = new ConfigManager();
            next.LoadConfig(configFile);
            List<FullWarehouseInfo> warehouses = new List<FullWarehouseInfo>();
            FullWarehouseInfo.ReadWareHouses(warehouses, next, "WAREHOUSENAME");
            Assert.Single(warehouses);
            Assert.Equal(server, warehouses[0].DBServerName);
            Assert.Equal("InShop", warehouses[0].DatabaseName);
            Assert.Equal("InShop", warehouses[0].WarehouseName);
        }
    }
}
