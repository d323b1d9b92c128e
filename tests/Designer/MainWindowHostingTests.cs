/*
 * Builds the designer's infrastructure the way the main window does when the SQL Server cannot be
 * reached, then loads the modules and checks what the main window hosts for them. The tests cover
 * error reporting for window events, the error log, the status bar with and without a login or
 * business core, the agenda navigator across a language switch and when following a link, and
 * calls passed between modules. Many checks run module code that fails on the database and opens a
 * dialog, so they run inside closingDialogs, whose timer closes those dialogs and collects their
 * messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.ContentPanel;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;
using Xunit;

namespace Tests.Designer
{
    /// <summary>
    /// What the main window hosts for the modules, built as the main window builds it when the
    /// warehouse's SQL Server is not reached.
    /// </summary>
    public class MainWindowHostingTests
    {
        /// <summary>
        /// Each call makes a new temp folder for the language packs, the logs and the cache, so
        /// tests share no files. Czech is selected, and the DBEngine points at an unreachable
        /// server, so database calls fail.
        /// </summary>
        internal static DesignerInfrastructure createInfrastructure()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "Languages"));
            foreach (string pack in new[] { "Czech.dll", "English.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pack), Path.Combine(folder, "Languages", pack));
            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = Path.Combine(folder, "Languages");
            languageManager.LoadLanguages();
            languageManager.SelectLanguage("cs-CZ");
            // The log writes into the same folder that paths.Log names below, which is where
            // errorLog reads.
            LogObject logObject = new LogObject(true, folder);
            DBEngine dbEngine = new DBEngine(Tests.Foundation.DBEngineTests.UnreachableServer(), null, logObject, null);
            SQLConfig sqlConfig = new SQLConfig(dbEngine);
            CacheManager cache = new CacheManager("CacheEmpty", "CacheInMemoryBase", folder);
            // The path climbs four levels from the test output folder, so it depends on where the
            // build puts the test assembly.
            string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Programs", "Designer", "Config");
            ConfigManager configManager = new ConfigManager();
            configManager.LoadConfig(Path.Combine(configPath, "config.xml"));
            DesignerPaths paths = new DesignerPaths();
            paths.Log = folder;
            DesignerInfrastructure infrastructure = new DesignerInfrastructure(dbEngine, logObject, cache, configManager, null, languageManager,
                paths, null, new FormPlacementManager(sqlConfig), sqlConfig, new GlobalUtils(), new HelpProvider());
            // The business core gets the same config folder through a Hashtable under the
            // ConfigPath key.
            Hashtable config = new Hashtable();
            config.Add("ConfigPath", configPath);
            infrastructure.BusinessCore = new BusinessCore(dbEngine, logObject, cache, config);
            return infrastructure;
        }

        /// <summary>
        /// Runs the action, closing the error dialogs it opens; gives their messages. A modal window
        /// the answering function takes (returns true for) is left open to it.
        /// </summary>
        internal static List<string> closingDialogs(Action action, Func<Form, bool> answering = null)
        {
            // A Windows Forms timer ticks on the UI thread only while messages are pumped. A modal
            // dialog runs its own message loop, so the ticks still fire while the action is
            // blocked inside ShowDialog.
            List<string> messages = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    // The open forms are copied to a list first, because closing a form removes it
                    // from Application.OpenForms during the loop.
                    foreach (Form form in new List<Form>(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
                        if (form is StandardHTMLDialog)
                        {
                            // The message is the text of the first RichTextBox that find reaches
                            // inside the dialog.
                            messages.Add(find<RichTextBox>(form).Text);
                            form.Close();
                        }
                        else if (form.Modal && (answering == null || !answering(form)))
                            form.Close();   // the data protection wizard the start agenda opens without a database
                };
                timer.Start();
                // The action runs inside the using block, so the timer is disposed and stops
                // ticking once the action returns.
                action();
            }
            // The list is empty when the action opened no error dialog.
            return messages;
        }

        /// <summary>
        /// Searches depth first. Each child is returned if it is a T; otherwise its own children
        /// are searched before its next sibling, and null comes back when nothing matches. For
        /// example, a form holding a Panel that holds a RichTextBox gives that RichTextBox.
        /// </summary>
        internal static T find<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                T found = control as T ?? find<T>(control);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static string errorLog(DesignerInfrastructure infrastructure)
        {
            // Log entries are queued, so the queue is flushed first and the entries just written
            // are in the file before it is read.
            infrastructure.LogObject.FlushQueue();
            // The file is ERROR_LOG.log in the folder createInfrastructure set as paths.Log;
            // File.ReadAllText throws if no error has been written yet.
            return File.ReadAllText(Path.Combine(infrastructure.DesignerPaths.Log, "ERROR_LOG.log"));
        }

        [Fact]
        public void AnErrorInAWindowsLoadIsShownAndLoggedAndTheMainWindowStays()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            using (Form mainWindow = new Form())
            {
                ModuleManager manager = new ModuleManager(infrastructure, new Panel());
                manager.LoadModules();
                // The main window is shown so the test can check afterwards that the error did not
                // close it.
                mainWindow.Show();
                // As the Designer's start hands the window events' errors to the main window.
                System.Threading.ThreadExceptionEventHandler handler = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { ModuleManager.ShowError(infrastructure, mainWindow.Text, e.Exception); };
                // Application.ThreadException is raised for exceptions that escape event handlers
                // run by the message loop. The event is static, so the handler is removed in
                // finally and cannot reach later tests.
                Application.ThreadException += handler;
                try
                {
                    // The auto-grouping settings read their section in their Load, which raises the database's error.
                    MenuItemInfo settings = manager.MenuItems.Items.Find(m => m.ModuleID == new Guid("{3E6B1F0A-52C4-4D8E-A7B3-9C0D2E4F6A18}"));
                    // The click opens the settings window, whose Load fails. The error returns
                    // through the handler as an error dialog, which closingDialogs closes and
                    // records.
                    Assert.NotEmpty(closingDialogs(settings.MenuItem.PerformClick));
                }
                finally
                {
                    Application.ThreadException -= handler;
                }
                Assert.True(mainWindow.Visible);
                // The log entry names the Load handler that failed.
                Assert.Contains("FormAGSettings_Load", errorLog(infrastructure));
            }
        }

        [Fact]
        public void ErrorsTheModulesCatchAreWrittenToTheErrorLog()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            // The manager is not kept; the tests only need the modules loaded, so that the
            // broadcast below has modules to reach.
            new ModuleManager(infrastructure, new Panel()).LoadModules();
            // Once the start agenda is shown, the wizard module reads the data protection state; it
            // catches the database's error and opens the wizard.
            closingDialogs(delegate { infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("__$$ModuleBroadcast$_", "StartupAgendaShown"); });
            string log = errorLog(infrastructure);
            // The log must hold both the exception type and the method that caught it.
            Assert.Contains("SqlException", log);
            Assert.Contains("DataProtectionWizard.ShowWhenNotFinished", log);
        }

        [Fact]
        public void StatusBarShowsWithoutProfileAndAgendaContentShowsClientContentMenuItems()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            Panel clientArea = new Panel();
            Panel statusArea = new Panel();
            // The module manager is given the client area, where agendas show their controls.
            ModuleManager manager = new ModuleManager(infrastructure, clientArea);
            manager.LoadModules();

            // The login failed: no active profile, yet the status bar shows and answers the codebooks' calls.
            manager.ShowModules(DesignerModuleLayoutType.Status, statusArea);
            // The status area must end up with exactly one control, and it must be a StatusStrip.
            StatusStrip strip = Assert.IsType<StatusStrip>(Assert.Single(statusArea.Controls));
            // The label is set through the invoker, by the module's GUID, as another module would
            // set it.
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "UpdateStatusLabelInfo", "12 records");
            // Passing true to Find makes it search nested items as well.
            Assert.Contains(strip.Items.Find("statusLabelInfo", true), item => item.Text == "12 records");

            // The external shop import belongs to a module without content; it is offered while an agenda is shown.
            MenuItemInfo import = manager.MenuItems.Items.Find(m => m.ModuleID == new Guid("7a085f21-4f31-4bb5-ac00-16d5eaf040be"));
            import.MenuItem.Available = false;
            // Activating an agenda module through the core must make the hidden import item
            // available again.
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod("core", "ActivateModule", new object[] { new Guid("{FDFE6679-F551-4773-96A9-3E84B009E92F}"), null });
            Assert.True(import.MenuItem.Available);
        }

        [Fact]
        public void AnExpiredMessageGivesWayToTheDefaultStatus()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            ModuleManager manager = new ModuleManager(infrastructure, new Panel());
            manager.LoadModules();
            Panel statusArea = new Panel();
            // Only the status layout is shown, into its own panel.
            manager.ShowModules(DesignerModuleLayoutType.Status, statusArea);
            StatusStrip strip = Assert.IsType<StatusStrip>(Assert.Single(statusArea.Controls));
            // The label must show the temporary text at once, before any timer tick.
            infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(new Guid("{C24814E8-9D31-457d-9C64-5C9665ADB07E}"), "ShowTempStatus", "Saving", 1);
            ToolStripItem label = strip.Items.Find("statusLabelInfo", true)[0];
            Assert.Equal("Saving", label.Text);

            // A one-second message with nothing under it: the status bar's timer takes it away.
            DateTime end = DateTime.Now.AddSeconds(2.5);
            // Sleeping alone would not run a Windows Forms timer. DoEvents pumps the messages so
            // its ticks fire during the 2.5 seconds, well past the message's lifetime.
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            // Nothing was shown before the temporary message, so the label goes back to empty.
            Assert.True(string.IsNullOrEmpty(label.Text));
        }

        [Fact]
        public void StatusBarShowsWithoutACore()
        {
            // The setup wizard cancelled: no warehouse, so no business core.
            DesignerInfrastructure infrastructure = createInfrastructure();
            // The core is cleared after the infrastructure is built and before LoadModules, so the
            // modules start without a core.
            infrastructure.BusinessCore = null;
            ModuleManager manager = new ModuleManager(infrastructure, new Panel());
            manager.LoadModules();
            Panel statusArea = new Panel();
            manager.ShowModules(DesignerModuleLayoutType.Status, statusArea);
            // Even without a core, the area must still hold a single StatusStrip.
            Assert.IsType<StatusStrip>(Assert.Single(statusArea.Controls));
        }

        [Fact]
        public void NavigatorHoldsAgendasUnderTheirGroupsRebuildsWithoutActivatingAndFollowsLinks()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            using (Form form = new Form())
            {
                Panel navigatorArea = new Panel();
                Panel clientArea = new Panel();
                // Both panels sit on the form, so showing the form also shows the navigator and
                // the client area.
                form.Controls.Add(navigatorArea);
                form.Controls.Add(clientArea);
                ModuleManager manager = new ModuleManager(infrastructure, clientArea);
                manager.LoadModules();
                // ShowNavigator must place a single ContentPanelControl into the navigator area.
                manager.ShowNavigator(navigatorArea);
                ContentPanelControl navigator = Assert.IsType<ContentPanelControl>(Assert.Single(navigatorArea.Controls));
                // The navigator marks agendas new in the program's version; the test runner has no entry assembly to give it.
                typeof(ContentPanelControl).GetField("_currentVersion", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(navigator, new Version(1, 0, 0, 0));
                // Showing the form may open dialogs; DoEvents processes the pending messages while
                // the timer closes any dialogs that open.
                closingDialogs(delegate { form.Show(); Application.DoEvents(); });

                TreeView tree = find<TreeView>(navigator);
                Dictionary<int, int> parents = new Dictionary<int, int>();
                // For each item ID, the matching tree item supplies the module ID that FindItem
                // needs. The Tag on the node's parent is a TreeItemInfo whose ItemID is recorded.
                // An ID that is not among the tree items leaves node null, and the test fails on
                // it.
                foreach (int itemID in new[] { 2001, 1002, 900122, 710000101, 100522, 900120, 600100300 })
                {
                    TreeNode node = null;
                    foreach (TreeItemInfo item in manager.TreeItems.Items)
                        if (item.ItemID == itemID)
                            node = navigator.FindItem(tree, item.ModuleID, itemID);
                    parents[itemID] = ((TreeItemInfo)node.Parent.Tag).ItemID;
                }
                // The expected parent for each item; for example, item 2001 hangs under 10002 and
                // 600100300 under 100001.
                Assert.Equal(new Dictionary<int, int> { { 2001, 10002 }, { 1002, 10002 }, { 900122, 600000300 }, { 710000101, 100001 },
                    { 100522, 100501 }, { 900120, 2000 }, { 600100300, 100001 } }, parents);

                // A language switch rebuilds the tree; the agenda shown stays and no agenda is activated.
                // The favourites header and the lists' menus follow the switch.
                Control shown = clientArea.Controls.Count > 0 ? clientArea.Controls[0] : null;
                // Switching to English must succeed before the tree is rebuilt.
                Assert.True(infrastructure.LanguageManager.SelectLanguage("en-US"));
                // Rebuilding the tree must open no error dialog.
                Assert.Empty(closingDialogs(manager.RecreateTreeItems));
                // The client area keeps the same control, or stays empty if it was empty before.
                Assert.Same(shown, clientArea.Controls.Count > 0 ? clientArea.Controls[0] : null);
                // After the rebuild, the first root node must again carry its TreeItemInfo.
                Assert.NotNull(tree.Nodes[0].Tag);
                // The header text keeps its leading space.
                Assert.Equal(" Favourites", navigator.Controls.Find("avThinPanelFavorite", true)[0].Text);
                // ContextMenu belongs to the older Menu API, so its items are MenuItem objects;
                // they are cast before their texts are compared in order.
                Menu favouritesMenu = ((ListView)navigator.Controls.Find("ltvFavorite", true)[0]).ContextMenu;
                Assert.Equal(new[] { "Remove from favourites", "Set as the start agenda", "Open the last agenda at start" },
                    System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<MenuItem>(favouritesMenu.MenuItems), item => item.Text));
                Assert.Equal("Add to favourites", ((ListView)navigator.Controls.Find("ltvResult", true)[0]).ContextMenu.MenuItems[0].Text);

                // A link chooses its agenda in the navigator, which opens it (here up to its error without a login).
                closingDialogs(delegate { infrastructure.InterModuleMethodInvoker.FollowLink("configtexts"); });
                // The selected node is one of the items whose parent was checked above.
                Assert.Equal(600100300, ((TreeItemInfo)tree.SelectedNode.Tag).ItemID);
                // DisposingInstance is called on this module before the form is disposed.
                manager.GetModuleInfo(new Guid("{5B0E42D1-8C43-4F7A-9E2B-6A1C3D9F0E11}")).Module.DisposingInstance();
            }
        }

        [Fact]
        public void InterModuleCallsReachTheirModules()
        {
            DesignerInfrastructure infrastructure = createInfrastructure();
            ModuleManager manager = new ModuleManager(infrastructure, new Panel());
            manager.LoadModules();
            InterModuleMethodInvoker invoker = infrastructure.InterModuleMethodInvoker;

            // CheckAgendsStatus must refresh AgendsStatus.LastUpdated; a time within the last
            // minute counts as refreshed.
            invoker.InvokeModuleMethod(new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8AAA}"), "CheckAgendsStatus");
            Assert.True(infrastructure.AgendsStatus.LastUpdated > DateTime.Now.AddMinutes(-1));
            // There is no assertion here: the help call only has to return without throwing.
            invoker.InvokeModuleMethod(new Guid("88f9b369-720f-4483-ab45-06c92c4941aa"), "ShowHelp", @"manual\cleneni.html");
            // Both stop at their own error paths without a login or a reachable server.
            Assert.Single(closingDialogs(delegate { invoker.InvokeModuleMethod("Exchange", "RunExchangeFromAgendEx", "ORDERS", false, 2, true); }));
            Assert.Single(closingDialogs(delegate { invoker.InvokeModuleMethod("AboutBox", "ShowCustomizeForm", new object[] { "OwnFields-nproductsigns" }); }));
        }
    }
}
