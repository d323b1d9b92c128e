/*
 * Hosts the main window and drives its startup. OnLoad builds the shared infrastructure from the
 * configuration file, fills the language menu, then logs in to the first configured warehouse.
 * Next, a ModuleManager loads modules into the client panel before the menu, tool bar, navigator
 * and status modules are placed. If building the infrastructure fails, the window reports the
 * error and closes; a failed login only leaves it without data. The infrastructure is rebuilt
 * after the setup wizard and disposed when the window closes. A language change is saved and
 * re-applied to the window and the modules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Exceptions;
using Quaretix.InShop.Designer.FilesRemoving;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// The Designer's main window: the navigator module (the agenda tree) on the left, the chosen module's
    /// control in the client area, the modules' menu items and toolbars above, the status bar
    /// module below. The infrastructure is built from Config\config.xml beside the program.
    /// </summary>
    [Localisation(ControlName = "MainForm", TableName = "Normal")]
    public class MainForm : Form
    {
        /// <summary>
        /// This code is used when the saved language code is missing or cannot be selected. If this
        /// pack is absent too, the first available pack is selected.
        /// </summary>
        private const string DEFAULT_LANGUAGE = "cs-CZ";
        private const string SETTINGS_SECTION = "Designer";
        private const string LANGUAGE_KEY = "LanguageCode";

        private DesignerInfrastructure infrastructure;
        private ModuleManager moduleManager;
        private List<FullWarehouseInfo> warehouses = new List<FullWarehouseInfo>();
        /// <summary>
        /// Set in createInfrastructure; languageItem_Click saves the chosen language to this file.
        /// </summary>
        private string globalAppSettingsFile;

        private MenuStrip menuStrip;
        private ToolStripMenuItem miFile;
        private ToolStripMenuItem miExit;
        private ToolStripMenuItem miLanguage;
        private ToolStrip toolStrip;
        private SplitContainer splitContainer;
        private Panel pnlClient;
        private Panel pnlStatus;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblState;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Docked controls are laid out from the last added to the first. The status strip
        /// therefore takes the very bottom with the status panel above it, the menu strip takes the
        /// top with the tool strip below it, and the split container fills the rest. Because Panel1
        /// is fixed, resizing the window only changes the module area.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new MenuStrip();
            this.miFile = new ToolStripMenuItem();
            this.miExit = new ToolStripMenuItem();
            this.miLanguage = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.splitContainer = new SplitContainer();
            this.pnlClient = new Panel();
            this.pnlStatus = new Panel();
            this.statusStrip = new StatusStrip();
            this.lblState = new ToolStripStatusLabel();

            this.miFile.Name = "miFile";
            this.miFile.Text = "Soubor";
            this.miFile.DropDownItems.Add(this.miExit);
            this.miExit.Name = "miExit";
            this.miExit.Text = "Konec";
            this.miExit.Click += new EventHandler(miExit_Click);
            this.miLanguage.Name = "miLanguage";
            this.miLanguage.Text = "Jazyk";
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.miFile, this.miLanguage });

            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Visible = false;

            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Dock = DockStyle.Fill;
            this.pnlClient.AutoScroll = true;

            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.SplitterDistance = 250;
            this.splitContainer.Panel2.Controls.Add(this.pnlClient);

            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Dock = DockStyle.Bottom;
            this.pnlStatus.AutoSize = true;

            this.lblState.Name = "lblState";
            this.lblState.Spring = true;
            this.lblState.TextAlign = ContentAlignment.MiddleLeft;
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Items.Add(this.lblState);

            this.Name = "MainForm";
            this.Text = "Quaretix inShop Manager";
            this.ClientSize = new Size(1024, 700);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.pnlStatus);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                createInfrastructure();
            }
            catch (Exception exc)
            {
                // Without configuration or language packs there is nothing to run.
                ProtocolSender.Instance.LogException(exc);
                // No language manager is passed because none exists yet.
                StandardHTMLDialog.Show(this.Text, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Closing here leaves infrastructure null, which OnFormClosed checks for.
                Close();
                return;
            }
            createLanguageMenu();
            infrastructure.LanguageManager.LocalizeControl(this);

            // The login runs before the module manager is created. The infrastructure handed to
            // the manager therefore already carries the business core or, after the wizard, is the
            // rebuilt one.
            connectWarehouse();

            moduleManager = new ModuleManager(infrastructure, pnlClient);
            // The handler is attached before loading, so every item the manager announces through
            // this event from then on is placed by addMenuItem.
            moduleManager.MenuItemAdded += new Action<MenuItemInfo>(moduleManager_MenuItemAdded);
            moduleManager.LoadModules();
            // The folder overload runs only when the configured Modules folder exists; startup
            // does not create that folder.
            if (Directory.Exists(infrastructure.DesignerPaths.Modules))
                moduleManager.LoadModules(infrastructure.DesignerPaths.Modules);
            buildMenu();
            buildToolBar();
            // The navigator takes the left part; agendas are chosen through it.
            moduleManager.ShowNavigator(splitContainer.Panel1);
            moduleManager.ShowModules(DesignerModuleLayoutType.Status, pnlStatus);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // infrastructure is assigned only as the last step of createInfrastructure, so after a
            // failed first build it is still null here.
            if (infrastructure != null)
                infrastructure.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Paths, configuration, log, cache and language packs, as the scheduler service builds
        /// them; the database part follows in connectWarehouse.
        /// </summary>
        private void createInfrastructure()
        {
            DesignerPaths designerPaths = new DesignerPaths();
            // BaseDirectory usually ends with a separator, so GetDirectoryName returns that folder
            // itself. A trailing bin or Bin folder (4 characters with the separator) is cut off so
            // the root becomes its parent: C:\App\bin\ gives C:\App.
            designerPaths.ApplicationRoot = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            if (designerPaths.ApplicationRoot.EndsWith(Path.DirectorySeparatorChar + "bin") || designerPaths.ApplicationRoot.EndsWith(Path.DirectorySeparatorChar + "Bin"))
                designerPaths.ApplicationRoot = designerPaths.ApplicationRoot.Substring(0, designerPaths.ApplicationRoot.Length - 4);
            // GetDirectoryName drops the last folder of these Application paths, which is the
            // version folder. Data is therefore shared across versions; the Log path below still
            // uses the full LocalUserAppDataPath.
            designerPaths.Appdata = Path.GetDirectoryName(Application.CommonAppDataPath);
            designerPaths.LocalUser = Path.GetDirectoryName(Application.LocalUserAppDataPath);
            // The configuration file is looked for at <root>\Config\config.xml. A missing file
            // throws, and OnLoad turns that into an error message and closes the window.
            designerPaths.Config = designerPaths.ApplicationRoot;

            string configFileName = Path.Combine(Path.Combine(designerPaths.Config, "Config"), "config.xml");
            if (!File.Exists(configFileName))
                throw new EConfigFileNoExists(configFileName);
            ConfigManager configManager = new ConfigManager();
            configManager.LoadConfig(configFileName);
            // Path.Combine returns the second part unchanged when it is rooted, so an absolute
            // folder in the configuration overrides these bases.
            designerPaths.Bin = Path.Combine(designerPaths.ApplicationRoot, configManager.ReadValue("Shop.Directories", "Bin"));
            designerPaths.Modules = Path.Combine(designerPaths.ApplicationRoot, configManager.ReadValue("Shop.Directories", "Modules"));
            designerPaths.Languages = Path.Combine(designerPaths.ApplicationRoot, configManager.ReadValue("Shop.Directories", "Languages"));
            designerPaths.Log = Path.Combine(Application.LocalUserAppDataPath, configManager.ReadValue("Shop.Directories", "Log"));
            designerPaths.Temp = Path.Combine(Path.GetTempPath(), configManager.ReadValue("Shop.Directories", "Temp"));
            designerPaths.Cache = Path.Combine(Path.GetTempPath(), configManager.ReadValue("Shop.Directories", "Cache"));
            // Only these five folders are created; Bin, Modules and Languages must already exist.
            foreach (string path in new string[] { designerPaths.Appdata, designerPaths.LocalUser, designerPaths.Log, designerPaths.Temp, designerPaths.Cache })
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

            LogObject logObject = new LogObject(true, designerPaths.Log);
            CacheManager cacheManager = new CacheManager(configManager.ReadValue("Shop.Cache", "DiskImplementationName"), configManager.ReadValue("Shop.Cache", "MemoryImplementationName"), designerPaths.Cache);
            // int.Parse throws on a missing or non-numeric value, which stops startup through
            // OnLoad's catch.
            cacheManager.MaxCacheMemoryCapacity = int.Parse(configManager.ReadValue("Shop.Cache", "MemoryCacheCapacity"));
            cacheManager.MaxCacheDiskCapacity = int.Parse(configManager.ReadValue("Shop.Cache", "DiskCacheCapacity"));
            cacheManager.RemoveFactorMemory = int.Parse(configManager.ReadValue("Shop.Cache", "MemoryCacheRemoveFactor"));
            cacheManager.RemoveFactorDisk = int.Parse(configManager.ReadValue("Shop.Cache", "DiskCacheRemoveFactor"));
            cacheManager.PriorityWeight = int.Parse(configManager.ReadValue("Shop.Cache", "CachePriorityWeight"));
            cacheManager.UsageWeight = int.Parse(configManager.ReadValue("Shop.Cache", "CacheUsageWeight"));
            // Only the exact text 1 turns these flags on; any other value, including true, leaves
            // them off.
            cacheManager.UseMemoryTableTypes = (configManager.ReadValue("Shop.Cache", "UseMemoryTableTypes") == "1");
            cacheManager.UseDiskTableTypes = (configManager.ReadValue("Shop.Cache", "UseDiskTableTypes") == "1");

            ConfigManager globalAppSettings = new ConfigManager(true);
            // The settings file is optional. When it is absent, the settings start empty, and the
            // first language change saves them to this path.
            globalAppSettingsFile = Path.Combine(designerPaths.Appdata, configManager.ReadValue("Shop.Files", "GlobalApplicationSettings"));
            if (File.Exists(globalAppSettingsFile))
                globalAppSettings.LoadConfig(globalAppSettingsFile);

            LanguageManager languageManager = new LanguageManager();
            languageManager.LanguageDirectory = designerPaths.Languages;
            languageManager.LoadLanguages();
            // Selection falls back in three steps: the saved code, then cs-CZ, then the first
            // available pack. An empty saved code skips straight to cs-CZ without being tried.
            string languageCode = globalAppSettings.ReadValue(SETTINGS_SECTION, LANGUAGE_KEY);
            if (String.IsNullOrEmpty(languageCode) || !languageManager.SelectLanguage(languageCode))
                if (!languageManager.SelectLanguage(DEFAULT_LANGUAGE))
                    languageManager.SelectLanguage(languageManager.AvailableLanguages[0].LanguageCode);

            FullWarehouseInfo.ReadWareHouses(warehouses, configManager, "WAREHOUSENAME");

            // The database objects are made for the first warehouse; nothing connects before
            // connectWarehouse logs in.
            string connectionString = String.Empty;
            if (warehouses.Count > 0)
            {
                FullWarehouseInfo wi = warehouses[0];
                // The template's placeholders are filled from the warehouse entry; for example,
                // %SQLSERVER% takes DBServerName and %PWD% takes ServerPassword. With no
                // warehouse, the engine gets an empty connection string and no key password.
                connectionString = wi.ConnectionString.Replace("%DATABASENAME%", wi.DatabaseName).Replace("%SQLSERVER%", wi.DBServerName)
                    .Replace("%UID%", wi.ServerLogin).Replace("%PWD%", wi.ServerPassword);
            }
            DBEngine dbEngine = new DBEngine(connectionString, warehouses.Count > 0 ? warehouses[0].PersonalDataKeyPassword : null, logObject, null);
            SQLConfig sqlConfig = new SQLConfig(dbEngine);
            // The connectors' application settings are kept in SQLConfig, as in the scheduler service.
            DBEngine.SqlSettingsProvider.SqlConfig = sqlConfig;

            infrastructure = new DesignerInfrastructure(dbEngine, logObject, cacheManager, configManager, null, languageManager, designerPaths,
                globalAppSettings, new FormPlacementManager(sqlConfig), sqlConfig, new GlobalUtils(), new HelpProvider());
        }

        /// <summary>
        /// Logs in to the first warehouse as the scheduler service does. When the SQL Server cannot
        /// be reached the error is shown and logged and the window stays open without data.
        /// </summary>
        private void connectWarehouse()
        {
            // After the wizard, the old infrastructure is disposed and the whole build repeated,
            // so the configuration and warehouse list are read from disk again. If the list is
            // still empty, the status bar says so and no business core is set.
            if (warehouses.Count == 0)
            {
                // No warehouse yet: the setup wizard creates or connects one. The Designer goes on
                // with the warehouse it has written as a start with it does.
                using (Wizard wizard = new Wizard(infrastructure))
                    wizard.ShowDialog(this);
                infrastructure.Dispose();
                createInfrastructure();
                if (warehouses.Count == 0)
                {
                    lblState.Text = infrastructure.LanguageManager.GetString("MainForm.NoWarehouse");
                    return;
                }
            }
            FullWarehouseInfo wi = warehouses[0];
            infrastructure.WarehouseIndex = wi.SectionID;
            // The status bar shows, for example, Main (SRV\SHOP) for warehouse Main on server SRV
            // with database SHOP. A failed login appends the error text.
            lblState.Text = wi.WarehouseName + " (" + wi.DBServerName + "\\" + wi.DatabaseName + ")";
            try
            {
                Hashtable hashtable = new Hashtable();
                string temp = infrastructure.ConfigManager.ReadValue("Shop.Directories.BusinessCore", "Config");
                // A value containing a double backslash (a network path) or a colon (a drive) is
                // used as it is. Anything else is taken relative to the application root, so
                // Config gives <root>\Config.
                if (!(temp.IndexOf("\\\\") < 0 && temp.IndexOf(":") < 0))
                    hashtable.Add("ConfigPath", temp);
                else
                    hashtable.Add("ConfigPath", Path.Combine(infrastructure.DesignerPaths.ApplicationRoot, temp));
                BusinessCore businessCore = new BusinessCore(infrastructure.DbEngine, infrastructure.LogObject, infrastructure.CacheManager, hashtable);
                businessCore.FileRemovers = new ManagerFileRemover(infrastructure.DbEngine);
                businessCore.PersonalDataKeyPassword = wi.PersonalDataKeyPassword;
                // The modules use the core without checking it; with the login failed their own
                // calls meet the unreachable server.
                infrastructure.BusinessCore = businessCore;

                // The warehouse's user password is used with the fixed name shopadmin. Only when
                // that password is empty and AutomaticLogin is 1 do the configured UID and PWD
                // replace both.
                string userName = "shopadmin";
                string password = wi.UserPassword;
                if (String.IsNullOrEmpty(password) && infrastructure.ConfigManager.ReadValue("Shop.BusinessLayer.Login", "AutomaticLogin") == "1")
                {
                    userName = infrastructure.ConfigManager.ReadValue("Shop.BusinessLayer.Login", "UID");
                    password = infrastructure.ConfigManager.ReadValue("Shop.BusinessLayer.Login", "PWD");
                }
                // An exception from any step in this block skips the remaining steps and goes to
                // the catch.
                Session session = businessCore.Login(userName, password);
                // AccountID is taken from the new session before the SQL settings are loaded.
                infrastructure.SQLConfig.AccountID = session.IDAccount;
                infrastructure.SQLConfig.LoadConfig();

                Language language = null;
                if (infrastructure.SQLConfig.ValueExists("core.Settings", "ActiveLanguage"))
                    language = businessCore.GetLanguage(infrastructure.SQLConfig.ReadInteger("core.Settings", "ActiveLanguage"));
                // The stored language is used when the setting exists and GetLanguage returns one;
                // otherwise the default language is used.
                businessCore.ActiveLanguage = language ?? businessCore.GetDefaultLanguage();

                // The default profile is the active one, as the scheduler's task infrastructure sets it.
                LayoutModule.ProfileCollection profiles = new LayoutModule.LayoutModule(infrastructure.DbEngine, infrastructure.LogObject, infrastructure.CacheManager, businessCore).GetProfiles();
                // Each profile marked default is assigned in turn, so with several the last one
                // wins; with none, ActiveProfile is left as it was.
                for (int i = 0; i < profiles.Count; i++)
                    if ((profiles[i] as LayoutModule.Profile).IsDefault)
                        businessCore.ActiveProfile = profiles[i] as ISObjectBase;
            }
            catch (Exception exc)
            {
                // The error is logged with the database name, appended to the status text and
                // shown in the current language, and the window stays open.
                ProtocolSender.Instance.LogException(exc, infrastructure, wi.DatabaseName);
                lblState.Text += ": " + exc.Message;
                StandardHTMLDialog.Show(wi.WarehouseName, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error, infrastructure.LanguageManager);
            }
        }

        /// <summary>
        /// One item per language pack; choosing one switches the texts of the window and rebuilds
        /// the agenda tree and the modules' menu items in that language. The choice is kept in the global application settings.
        /// </summary>
        private void createLanguageMenu()
        {
            miLanguage.DropDownItems.Clear();
            foreach (LanguageInfo info in infrastructure.LanguageManager.AvailableLanguages)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(info.LanguageName, info.LanguageFlag);
                item.Tag = info;
                // The check mark shows the pack selected at this moment. Each item keeps its
                // LanguageInfo in Tag for the click handler.
                item.Checked = info == infrastructure.LanguageManager.SelectedLanguage;
                item.Click += new EventHandler(languageItem_Click);
                miLanguage.DropDownItems.Add(item);
            }
        }

        private void languageItem_Click(object sender, EventArgs e)
        {
            LanguageInfo info = (LanguageInfo)((ToolStripMenuItem)sender).Tag;
            // A pack that cannot be selected changes nothing and is not saved.
            if (!infrastructure.LanguageManager.SelectLanguage(info.LanguageCode))
                return;
            // The choice is saved at once, and createInfrastructure reads it back at the next
            // start.
            infrastructure.GlobalAppSettings.WriteValue(SETTINGS_SECTION, LANGUAGE_KEY, info.LanguageCode);
            infrastructure.GlobalAppSettings.SaveConfig(globalAppSettingsFile);
            foreach (ToolStripMenuItem item in miLanguage.DropDownItems)
                item.Checked = item.Tag == info;
            infrastructure.LanguageManager.LocalizeControl(this);
            // moduleManager is null until OnLoad has created it, so a change before then only
            // re-localises the window.
            if (moduleManager != null)
            {
                moduleManager.RecreateTreeItems();
                moduleManager.RecreateMenuItems();
            }
        }

        /// <summary>
        /// Module menu items go under the item their ParentItemID names, else to the top level
        /// before the language menu, in the order of their rank.
        /// </summary>
        private void buildMenu()
        {
            // The list is copied before sorting so the manager's own order is kept. List.Sort is
            // not stable, so items of equal rank may come in either order.
            List<MenuItemInfo> items = new List<MenuItemInfo>(moduleManager.MenuItems.Items);
            items.Sort(delegate(MenuItemInfo a, MenuItemInfo b) { return a.Rank.CompareTo(b.Rank); });
            foreach (MenuItemInfo item in items)
                addMenuItem(item);
        }

        private void moduleManager_MenuItemAdded(MenuItemInfo menuItem)
        {
            addMenuItem(menuItem);
        }

        private void addMenuItem(MenuItemInfo menuItem)
        {
            if (menuItem.MenuItem == null)
                return;
            if (menuItem.Visibility == MenuItemVisibility.ClientContent)
                menuItem.MenuItem.Visible = false;
            // The parent is the first item whose ItemID equals this item's ParentItemID, excluding
            // the item itself. A parent without a menu item counts as none.
            MenuItemInfo parent = moduleManager.MenuItems.Items.Find(delegate(MenuItemInfo m) { return m.ItemID == menuItem.ParentItemID && m != menuItem; });
            if (parent != null && parent.MenuItem != null)
                parent.MenuItem.DropDownItems.Add(menuItem.MenuItem);
            else
                menuStrip.Items.Insert(menuStrip.Items.IndexOf(miLanguage), menuItem.MenuItem);
        }

        private void buildToolBar()
        {
            // Tool bars are added in ascending order of their keys, and the strip is shown only
            // when at least one was added.
            List<int> ids = new List<int>(moduleManager.ToolBars.Items.Keys);
            ids.Sort();
            foreach (int id in ids)
                toolStrip.Items.Add(moduleManager.ToolBars.Items[id]);
            toolStrip.Visible = toolStrip.Items.Count > 0;
        }

        /// <summary>
        /// An error raised in a window event, shown in the host's error dialog and written to the
        /// error log as the module manager does an agenda's error.
        /// </summary>
        public void ShowError(Exception exc)
        {
            ModuleManager.ShowError(infrastructure, Text, exc);
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
