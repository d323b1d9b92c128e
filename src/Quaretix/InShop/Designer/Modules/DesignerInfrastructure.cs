/*
 * Holds the services every Designer module shares, passed in once at construction, plus the
 * mutable state they read: the chosen warehouse, shop and warehouse details built lazily from the
 * configuration sections for that warehouse, the shop connection state, agend sync statuses and a
 * small keyed object store. Changing WarehouseIndex drops the cached details and raises
 * OnShopInfoChanged, so the next access reads the sections of the new warehouse.
 * ShopConnectionState raises its event only when the value actually changes. BusinessCore and
 * ModuleManager are assigned after construction; members that use them depend on that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Designer.Modules
{
    public enum ServiceConnectionStateEnum
    {
        Unknown,
        Connected,
        Disconnected,
        Disabled
    }

    public class ShopConnectionStateEventArgs : EventArgs
    {
        private ServiceConnectionStateEnum state;

        /// <summary>
        /// Carries the new connection state to OnShopConnectionStateChanged handlers.
        /// </summary>
        public ShopConnectionStateEventArgs(ServiceConnectionStateEnum state)
        {
            this.state = state;
        }

        public ServiceConnectionStateEnum State { get { return state; } }
    }

    /// <summary>
    /// Synchronisation state of one agend (sync type) as the shop server reports it.
    /// </summary>
    public class AgendStatus
    {
        public string SyncType;
        public DateTime LastSyncDate;
        public DateTime LastServerChanged;
        public bool IsChangedOnServer;
        public bool IsEditedOnServer;
    }

    public class AgendStatusCollection : List<AgendStatus>
    {
        public DateTime LastUpdated;

        /// <summary>
        /// Returns the first status whose SyncType matches case-insensitively, or null when none
        /// does; e.g. "orders" finds an entry stored as "Orders".
        /// </summary>
        public AgendStatus GetAgendStatus(string syncType)
        {
            return Find(delegate(AgendStatus s) { return String.Equals(s.SyncType, syncType, StringComparison.OrdinalIgnoreCase); });
        }
    }

    /// <summary>
    /// The services of the Designer handed to every module.
    /// </summary>
    public class DesignerInfrastructure : IDisposable
    {
        /// <summary>
        /// Keys of the object store reached through GetObjectFromHashtable and
        /// SetObjectToHashtable.
        /// </summary>
        public enum ObjectIdentifier
        {
            FilterManager,
            ExchFilterManagerObject
        }

        private DBEngine dbEngine;
        private LogObject logObject;
        private CacheManager cacheManager;
        private ConfigManager configManager;
        private BusinessCore businessCore;
        private LanguageManager languageManager;
        private DesignerPaths designerPaths;
        private ConfigManager globalAppSettings;
        private FormPlacementManager formPlacementManager;
        private SQLConfig sqlConfig;
        private GlobalUtils globalUtils;
        private HelpProvider helpProvider;
        private ModuleManager moduleManager;
        private Hashtable objects = new Hashtable();
        private AgendStatusCollection agendsStatus = new AgendStatusCollection();
        /// <summary>
        /// Starts as Unknown, so IsShopConnected is false until something sets Connected.
        /// </summary>
        private ServiceConnectionStateEnum shopConnectionState = ServiceConnectionStateEnum.Unknown;
        /// <summary>
        /// -1 until a warehouse is chosen; it selects the "Shop.Connection.&lt;n&gt;" and
        /// "Shop.DatabaseLayer.ConnectionString.&lt;n&gt;" config sections.
        /// </summary>
        private int warehouseIndex = -1;
        private ShopInfo shopInfo;
        private WarehouseInfo warehouseInfo;

        /// <summary>
        /// MinValue means no download has been recorded; the server tile shows a dash for it.
        /// </summary>
        public DateTime LastOrdersDownloadDate = DateTime.MinValue;
        public DateTime PrevOrdersDownloadDate = DateTime.MinValue;

        public event EventHandler<ShopConnectionStateEventArgs> OnShopConnectionStateChanged;
        public event EventHandler OnShopInfoChanged;

        public DesignerInfrastructure(DBEngine dbEngine, LogObject logObject, CacheManager cacheManager, ConfigManager configManager,
            BusinessCore businessCore, LanguageManager languageManager, DesignerPaths designerPaths, ConfigManager globalAppSettings,
            FormPlacementManager formPlacementManager, SQLConfig sqlConfig, GlobalUtils globalUtils, HelpProvider helpProvider)
        {
            this.dbEngine = dbEngine;
            this.logObject = logObject;
            this.cacheManager = cacheManager;
            this.configManager = configManager;
            this.businessCore = businessCore;
            this.languageManager = languageManager;
            this.designerPaths = designerPaths;
            this.globalAppSettings = globalAppSettings;
            this.formPlacementManager = formPlacementManager;
            this.sqlConfig = sqlConfig;
            this.globalUtils = globalUtils;
            this.helpProvider = helpProvider;
        }

        public DBEngine DbEngine { get { return dbEngine; } }
        public LogObject LogObject { get { return logObject; } }
        public CacheManager CacheManager { get { return cacheManager; } }
        public ConfigManager ConfigManager { get { return configManager; } }
        /// <summary>
        /// Set by the main window once it has logged in to the warehouse; null without a connection.
        /// </summary>
        public BusinessCore BusinessCore
        {
            get { return businessCore; }
            set { businessCore = value; }
        }
        public LanguageManager LanguageManager { get { return languageManager; } }
        public DesignerPaths DesignerPaths { get { return designerPaths; } }
        public ConfigManager GlobalAppSettings { get { return globalAppSettings; } }
        public FormPlacementManager FormPlacementManager { get { return formPlacementManager; } }
        public SQLConfig SQLConfig { get { return sqlConfig; } }
        public GlobalUtils GlobalUtils { get { return globalUtils; } }
        public HelpProvider HelpProvider { get { return helpProvider; } }
        public AgendStatusCollection AgendsStatus { get { return agendsStatus; } }

        /// <summary>
        /// Assigned after construction; until then InterModuleMethodInvoker returns null and
        /// ActiveLanguage does not broadcast.
        /// </summary>
        public ModuleManager ModuleManager
        {
            get { return moduleManager; }
            set { moduleManager = value; }
        }

        public InterModuleMethodInvoker InterModuleMethodInvoker
        {
            get { return moduleManager == null ? null : moduleManager.InterModuleMethodInvoker; }
        }

        public int WarehouseIndex
        {
            get { return warehouseIndex; }
            set
            {
                // Setting the same index keeps both cached objects and raises no event.
                if (warehouseIndex == value)
                    return;
                warehouseIndex = value;
                // Both are read again for the new warehouse on next access.
                shopInfo = null;
                warehouseInfo = null;
                // Raised after the caches are cleared, so handlers that read ShopInfo or
                // WarehouseInfo get the new warehouse's data.
                if (OnShopInfoChanged != null)
                    OnShopInfoChanged(this, EventArgs.Empty);
            }
        }

        public WarehouseInfo WarehouseInfo
        {
            get
            {
                if (warehouseInfo == null)
                {
                    // Built once per index from its config section, e.g. index 2 reads
                    // "Shop.DatabaseLayer.ConnectionString.2"; before a warehouse is chosen the
                    // section name ends in "-1".
                    string section = "Shop.DatabaseLayer.ConnectionString." + warehouseIndex.ToString();
                    warehouseInfo = new WarehouseInfo(warehouseIndex, configManager.ReadValue(section, "SQLSERVER"),
                        configManager.ReadValue(section, "DATABASENAME"), configManager.ReadValue(section, "ShopName"));
                }
                return warehouseInfo;
            }
        }

        public ShopInfo ShopInfo
        {
            get
            {
                if (shopInfo == null)
                {
                    string section = "Shop.Connection." + warehouseIndex.ToString();
                    // Without a connection section the shop info holds only the index, so it is
                    // never null; e.g. at index -1 there is normally no such section.
                    if (configManager.SectionExists(section))
                    {
                        shopInfo = new ShopInfo(warehouseIndex, configManager.ReadValue(section, "WWWAddress"), configManager.ReadValue(section, "FtpAddress"),
                            configManager.ReadValue(section, "FtpUser"), configManager.ReadValue(section, "FtpPassword"),
                            configManager.ReadValue(section, "ServerUser"), configManager.ReadValue(section, "ServerPassword"));
                        // Flags are read with asBool, so a missing or unrecognised value means
                        // disabled.
                        shopInfo.HTTPSIsEnabled = asBool(configManager.ReadValue(section, "HTTPSIsEnabled"));
                        shopInfo.FTPSIsEnabled = asBool(configManager.ReadValue(section, "FTPSIsEnabled"));
                        shopInfo.NestID = configManager.ReadValue(section, "NestID");
                    }
                    else
                        shopInfo = new ShopInfo(warehouseIndex);
                }
                return shopInfo;
            }
        }

        private static bool asBool(string value)
        {
            // "1" and "true" in any casing give true; null, "0", "yes" and everything else give
            // false.
            return value != null && (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Setting it tells every module through its ActiveLanguageChanged method.
        /// </summary>
        public Language ActiveLanguage
        {
            get { return businessCore.ActiveLanguage; }
            set
            {
                // The language is set on the business core first, so modules handling
                // ActiveLanguageChanged already read the new value from it.
                businessCore.ActiveLanguage = value;
                if (moduleManager != null)
                    moduleManager.Broadcast("ActiveLanguageChanged", value);
            }
        }

        public Language DefaultLanguage
        {
            get { return businessCore.GetDefaultLanguage(); }
        }

        /// <summary>
        /// Null while nobody is logged in (the warehouse not reached).
        /// </summary>
        public Currency DefaultCurrency
        {
            // Checks IsLoggedIn as well as null, so a business core that exists but is not logged
            // in also gives null.
            get { return businessCore != null && businessCore.IsLoggedIn ? businessCore.PriceModule.DefaultCurrency : null; }
        }

        public ServiceConnectionStateEnum ShopConnectionState
        {
            get { return shopConnectionState; }
            set
            {
                if (shopConnectionState == value)
                    return;
                shopConnectionState = value;
                // Handlers run synchronously on the thread that set the state; UI subscribers must
                // marshal to their own thread.
                if (OnShopConnectionStateChanged != null)
                    OnShopConnectionStateChanged(this, new ShopConnectionStateEventArgs(value));
            }
        }

        public bool IsShopConnected
        {
            get { return shopConnectionState == ServiceConnectionStateEnum.Connected; }
        }

        public void WriteDebug(string message)
        {
            if (logObject != null)
                logObject.DebugToDB(message, "Designer");
        }

        /// <summary>
        /// Errors are written to the error log (ERROR_LOG.log) whatever message level the log is set to.
        /// </summary>
        public void WriteError(string message)
        {
            if (logObject != null)
                logObject.WriteMessage(new MessageLogRequest(LogFileIdentifier.ERROR_LOG, 0, message, "Designer", DateTime.Now, LogRequestType.Error));
        }

        public void SetHelpTopic(Control control, string topic)
        {
            // Without a help provider the control gets no F1 help; otherwise F1 opens the topic in
            // the provider's help namespace.
            if (helpProvider == null)
                return;
            helpProvider.SetShowHelp(control, true);
            helpProvider.SetHelpNavigator(control, HelpNavigator.Topic);
            helpProvider.SetHelpKeyword(control, topic);
        }

        public object GetObjectFromHashtable(ObjectIdentifier identifier)
        {
            // The Hashtable indexer returns null for an identifier that was never set.
            return objects[identifier];
        }

        public void SetObjectToHashtable(ObjectIdentifier identifier, object value)
        {
            objects[identifier] = value;
        }

        public void Dispose()
        {
            // Empties the object store and disposes the help provider.
            objects.Clear();
            if (helpProvider != null)
                helpProvider.Dispose();
        }
    }
}
