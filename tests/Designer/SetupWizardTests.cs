/*
 * Drives the Designer's setup wizard by clicking its buttons, found by caption in the control
 * tree, and checks what the wizard leaves behind. The helpers walk the control tree depth first,
 * click a button and then pump the message loop, and take the page on show as the first control
 * implementing IWizardPage. Both tests start from the shipped config.xml with its only warehouse
 * section removed and its count set to zero. Both point the wizard at a loopback port where
 * nothing listens. The first test reads the written file back with a fresh ConfigManager. The
 * second runs the main window and answers the wizard that appears from inside the dialog-closing
 * hook.
 */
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
        /// <summary>
        /// Yields every descendant depth first, each parent before its children, so First() stops
        /// at the topmost match in that order; visibility is not checked.
        /// </summary>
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
            // Matches the caption exactly and ignores visibility, so the first button in tree
            // order with that text is clicked; if no button has it, First throws
            // InvalidOperationException.
            all(wizard).OfType<Button>().First(b => b.Text == text).PerformClick();
            // Pumps pending window messages so that whatever the click queued has run before the
            // next lookup of the page on show.
            Application.DoEvents();
        }

        private static Control shown(Form wizard)
        {
            // The assertions that follow treat the first IWizardPage in tree order as the current
            // page.
            return all(wizard).First(c => c is IWizardPage);
        }

        /// <summary>
        /// The shipped config.xml with its warehouse moved aside.
        /// </summary>
        private static string shippedWithoutWarehouse()
        {
            // Four levels up from the test output folder is taken as the repository root, where
            // the shipped Designer configuration lives.
            string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config", "config.xml"));
            // Singleline lets the dot match line breaks, so a section spread over several lines is
            // removed; the lazy .*? stops at the first closing tag, so only section 0 goes and not
            // everything up to the last </section>.
            shipped = Regex.Replace(shipped, "<section name=\"Shop.DatabaseLayer.ConnectionString.0\">.*?</section>", "", RegexOptions.Singleline);
            // With section 0 gone, the count is set to 0 so that it agrees with the sections left
            // in the file.
            return shipped.Replace("<add key=\"CSCount\" value=\"1\" />", "<add key=\"CSCount\" value=\"0\" />");
        }

        /// <summary>
        /// A server address on this host where nothing listens.
        /// </summary>
        private static string unusedServer()
        {
            // Port 0 lets the system pick a free port; the port is read back and the listener is
            // stopped, which leaves an address where nothing listens.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string server = "127.0.0.1," + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return server;
        }

        /// <summary>
        /// Page 1 (connect an existing warehouse), page 9 with the server, page 8 fails to reach it, Next ends the wizard.
        /// </summary>
        private static void connectExisting(Form wizard, string server)
        {
            ((RadioButton)all(wizard).First(c => c.Name == "rbAddWarehouse")).Checked = true;
            // The radio button is set directly rather than clicked; the wizard picks its branch
            // from that state when Next is pressed.
            click(wizard, "Další >");
            Assert.IsType<WizardPage9>(shown(wizard));
            // The server box is found by its Name and not by its type, because only its Text is
            // needed.
            all(wizard).First(c => c.Name == "leServer").Text = server;
            click(wizard, "Další >");
            Assert.IsType<WizardPage8>(shown(wizard));
            Assert.True(all(wizard).OfType<Button>().First(b => b.Text == "< Zpět").Enabled);
            // This third Next comes after the failed server check, and the callers then expect the
            // wizard closed with OK.
            click(wizard, "Další >");
        }

        [Fact]
        public void ConnectingAnExistingWarehouseWritesItForTheNextStart()
        {
            // The Designer's folder with the shipped config.xml, its warehouse moved aside.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // These subfolders mirror the Designer's layout; only the two language packs are
            // copied from the test output.
            Directory.CreateDirectory(Path.Combine(root, "Config"));
            Directory.CreateDirectory(Path.Combine(root, "Languages"));
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(root, "Languages", pack));
            string configFile = Path.Combine(root, "Config", "config.xml");
            File.WriteAllText(configFile, shippedWithoutWarehouse());
            ConfigManager configManager = new ConfigManager();
            configManager.LoadConfig(configFile);
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(root, "Languages");
            languageManager.LoadLanguages();
            // Czech is selected because click() finds buttons by their Czech captions; with
            // another language, First would throw.
            languageManager.SelectLanguage("cs-CZ");
            DesignerPaths paths = new DesignerPaths();
            // All three paths share the temp root, so anything the wizard writes lands there and
            // not in the user's profile.
            paths.ApplicationRoot = paths.Config = paths.LocalUser = root;
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(null, null, null, configManager, null, languageManager,
                paths, null, null, null, new GlobalUtils(), new HelpProvider());
            string server = unusedServer();

            // Show rather than ShowDialog keeps the wizard modeless, so the test keeps control and
            // pumps messages itself.
            using (Wizard wizard = new Wizard(infrastructure))
            {
                wizard.Show();
                Application.DoEvents();
                // The new-warehouse choice leads to its parameters (page 2) and back.
                Assert.IsType<WizardPage00>(shown(wizard));
                click(wizard, "Další >");
                // The new-warehouse parameters are the WizardPage3 class, although they are the
                // second page shown.
                Assert.IsType<WizardPage3>(shown(wizard));
                click(wizard, "< Zpět");
                // Page 8: the server check fails by the installer's SqlException; Back stays open for it.
                connectExisting(wizard, server);
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }

            // The next start reads the warehouse as the main window does.
            ConfigManager next = new ConfigManager();
            // A fresh ConfigManager reads from disk, so this passes only if the wizard saved the
            // file and did not just change the in-memory config.
            next.LoadConfig(configFile);
            List<FullWarehouseInfo> warehouses = new List<FullWarehouseInfo>();
            FullWarehouseInfo.ReadWareHouses(warehouses, next, "WAREHOUSENAME");
            Assert.Single(warehouses);
            Assert.Equal(server, warehouses[0].DBServerName);
            // The test typed only the server, so both names come from the wizard itself.
            Assert.Equal("InShop", warehouses[0].DatabaseName);
            Assert.Equal("InShop", warehouses[0].WarehouseName);
        }

        [Fact]
        public void TheMainWindowLogsInToTheWarehouseTheWizardConnects()
        {
            // The Designer's root is taken from the folder of its program (here the tests'), with the
            // shipped config.xml without a warehouse; language packs, log and business configuration from elsewhere.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Languages"));
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(folder, "Languages", pack));
            string businessConfig = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config"));
            // BaseDirectory ends in a separator, so GetDirectoryName returns that folder itself
            // and the file lands in Config under the test output.
            string configFile = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "Config", "config.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(configFile));
            // Three relative folder settings become absolute paths: language packs from the temp
            // folder, the log into it, and the business configuration from the shipped Config
            // folder.
            File.WriteAllText(configFile, shippedWithoutWarehouse()
                .Replace("<add key=\"Languages\" value=\"Languages\" />", "<add key=\"Languages\" value=\"" + Path.Combine(folder, "Languages") + "\" />")
                .Replace("<add key=\"Log\" value=\"Log\" />", "<add key=\"Log\" value=\"" + folder + "\" />")
                .Replace("<add key=\"Config\" value=\"Config\" />", "<add key=\"Config\" value=\"" + businessConfig + "\" />"));
            string server = unusedServer();
            try
            {
                using (MainForm mainWindow = new MainForm())
                {
                    // As the Designer's start hands the window events' errors to the main window.
                    System.Threading.ThreadExceptionEventHandler handler = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { mainWindow.ShowError(e.Exception); };
                    // The handler is detached in finally, so errors raised later in the process
                    // are not sent to this window.
                    Application.ThreadException += handler;
                    // Guards against driving the wizard twice, because the callback can be called
                    // for the same wizard more than once.
                    bool answered = false;
                    List<string> messages;
                    try
                    {
                        messages = MainWindowHostingTests.closingDialogs(delegate { mainWindow.Show(); Application.DoEvents(); }, delegate(Form form)
                        {
                            // Forms other than the wizard get false from the callback; every
                            // Wizard gets true.
                            if (!(form is Wizard))
                                return false;
                            // After the search for servers, the welcome page.
                            if (!answered && shown(form) is WizardPage00)
                            {
                                answered = true;
                                connectExisting(form, server);
                            }
                            return true;
                        });
                    }
                    finally
                    {
                        Application.ThreadException -= handler;
                    }

                    // In the same run the login to the warehouse written ends at the server's error, and the status bar module shows.
                    string state = ((StatusStrip)mainWindow.Controls["statusStrip"]).Items["lblState"].Text;
                    string warehouse = "InShop (" + server + "\\InShop): ";
                    Assert.StartsWith(warehouse, state);
                    Assert.Contains(state.Substring(warehouse.Length), messages);
                    Assert.Single(mainWindow.Controls["pnlStatus"].Controls);
                    // The status bar module is found by its GUID, and its instance is disposed
                    // before the window closes.
                    InstanceInfo.Infrastructure.ModuleManager.GetModuleInfo(new Guid("{5B0E42D1-8C43-4F7A-9E2B-6A1C3D9F0E11}")).Module.DisposingInstance();
                    mainWindow.Close();
                }
            }
            finally
            {
                // Removes the Config folder made beside the tests, together with the config.xml
                // the wizard wrote into it.
                Directory.Delete(Path.GetDirectoryName(configFile), true);
            }
        }
    }
}
