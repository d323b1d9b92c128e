/*
 * Bundles the application services that task modules receive and derives shop connection details
 * from configuration. Each constructor fills a different subset of the services and leaves the
 * rest null, so a caller gets only what the chosen constructor or a later setter supplied.
 * ShopInfo is read lazily from the configuration section for the current warehouse index and then
 * cached. createDesignerInfrastructure turns these services into a DesignerInfrastructure and,
 * when a BusinessCore is present, fills in the active profile, the active language and the session
 * nest if they are missing.
 */
using System;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Scheduler
{
	/// <summary>
	/// Passed to the five-argument Run of ITaskExtension; both flags start false and are public
	/// fields, so a task can set them during the run.
	/// </summary>
	public class TaskRunInfo
	{
		public bool bRunTaskCalled;
		public bool bNeedSchedulerRestart;

		public TaskRunInfo()
		{
			this.bRunTaskCalled = false;
			this.bNeedSchedulerRestart = false;
		}
	}
	/// <summary>
	/// infrastruktura celé aplikace
	/// </summary>
	public class TaskInfrastructure
	{
		private DBEngine dbEngine = null;
		private LogObject logObject = null;
		private CacheManager cacheManager = null;
		private ConfigManager configManager = null;
		private ConfigManager globalAppSettings = null;
		private BusinessCore businessCore = null;
		private LanguageManager languageManager = null;
		private DesignerPaths designerPaths = null;
		private SQLConfig sqlConfig = null;
		private GlobalUtils globalUtils = null;
		private Language defaultLanguage;
		private Language activeLanguage;

		private Session session = null;
		private InterModuleMethodInvoker interModuleMethodInvoker;
		private Currency defaultCurrency;
		
		/// <summary>
		/// Stays -1 until WarehouseId is set, and loadShopInfo builds its section name from it, so
		/// an unset index looks up "Shop.Connection.-1".
		/// </summary>
		private int warehouseIndex = -1;

		private string uid;
		private string password;
		
		private ShopInfo _shopInfo;
		private WarehouseInfo _warehouseInfo;
		/// <summary>
		/// dbEngine, logObject and cacheManager keep their null defaults here, and sqlConfig and
		/// globalUtils are set to null, so only the five given services are available.
		/// </summary>
		public TaskInfrastructure(ConfigManager configManager, BusinessCore businessCore, 
				LanguageManager languageManager, DesignerPaths designerPaths, 
				ConfigManager globalAppSettings
				)
		{
			
			this.configManager = configManager;
			this.businessCore = businessCore;
			this.languageManager = languageManager;
			this.designerPaths = designerPaths;
			this.globalAppSettings = globalAppSettings;
			this.sqlConfig = null;
			this.globalUtils = null;
		}
		/// <summary>
		/// Copies the services from the designer infrastructure; its warehouse index is not copied,
		/// so WarehouseId stays -1 until set.
		/// </summary>
		public TaskInfrastructure(DesignerInfrastructure dgi)
		{
			this.dbEngine = dgi.DbEngine;
			this.logObject = dgi.LogObject;
			this.cacheManager = dgi.CacheManager;
			this.configManager = dgi.ConfigManager;
			this.businessCore = dgi.BusinessCore;
			this.languageManager = dgi.LanguageManager;
			this.designerPaths = dgi.DesignerPaths;
			this.globalAppSettings = dgi.GlobalAppSettings;
			this.sqlConfig = dgi.SQLConfig;
			this.globalUtils = dgi.GlobalUtils;
		}
		/// <summary>
		/// Only the language manager is set; every other service stays null.
		/// </summary>
		public TaskInfrastructure(LanguageManager langManager) {
			this.languageManager = langManager;
		}
		/// <summary>
		/// konstruktor
		/// </summary>
		/// <param name="dbEngine">databáze</param>
		/// <param name="logObject">log aplikace pro jednotlivé úkoly</param>
		/// <param name="cacheManager">správce cache</param>
		/// <param name="configManager">správce konfigurace</param>
		/// <param name="businessCore">business</param>
		/// <param name="languageManager">jazyky</param>
		/// <param name="designerPaths">cesty v designeru</param>
		/// <param name="globalAppSettings">konfigurace</param>
		public TaskInfrastructure(DBEngine dbEngine, LogObject logObject, CacheManager cacheManager, ConfigManager configManager, BusinessCore businessCore,
			LanguageManager languageManager, DesignerPaths designerPaths, ConfigManager globalAppSettings, SQLConfig sqlConfig, GlobalUtils globalUtils)
		{
			this.dbEngine = dbEngine;
			this.logObject = logObject;
			this.cacheManager = cacheManager;
			this.configManager = configManager;
			this.businessCore = businessCore;
			this.languageManager = languageManager;
			this.designerPaths = designerPaths;
			this.globalAppSettings = globalAppSettings;
			this.sqlConfig = sqlConfig;
			this.globalUtils = globalUtils;
		}

		public BusinessCore BusinessCore
		{
			get
			{
				return this.businessCore;
			}
			set
			{
				this.businessCore = value;
			}
		}
		public DBEngine DBEngine
		{
			get
			{
				return this.dbEngine;
			}
			set
			{
				this.dbEngine = value;
			}
		}
		public LogObject LogObject
		{
			get
			{
				return this.logObject;
			}
		}
		public CacheManager CacheManager
		{
			get
			{
				return this.cacheManager;
			}
		}
		public ConfigManager ConfigManager
		{
			get
			{
				return this.configManager;
			}
		}
		public ConfigManager GlobalAppSettings
		{
			get
			{
				return this.globalAppSettings;
			}
		}
		public LanguageManager LanguageManager
		{
			get
			{
				return this.languageManager;
			}
		}
		public DesignerPaths DesignerPaths
		{
			get
			{
				return this.designerPaths;
			}
		}
		
		public Session Session
		{
			get {
				return session;
			}
			set {
				session = value;
			}
		}

		public GlobalUtils GlobalUtils {
			get {
				return globalUtils;
			}
			set {
				globalUtils = value;
			}
		}

		public SQLConfig SQLConfig {
			get {
				return sqlConfig;
			}
			set {
				sqlConfig = value;
			}
		}

		/// <summary>
		/// ShopInfo is cached on first read, so changing the id after that does not change the
		/// ShopInfo returned.
		/// </summary>
		public int WarehouseId
		{
		  get { return warehouseIndex; }
		  set { warehouseIndex = value; }
		}
		private string userName;
		private string userPassword;
		public string UserName
		{
			get => userName;
			set => userName = value;
		}
		public string Password
		{
			get => userPassword;
			set => userPassword = value;
		}
		/// <summary>
		/// Loads from configuration on the first read; later reads return the same object while
		/// _shopInfo is not null.
		/// </summary>
		public ShopInfo ShopInfo
		{
			get
			{
				if (_shopInfo == null)
					loadShopInfo();
				return _shopInfo;
			}
		}

		private void loadShopInfo()
		{
			// For warehouse index 3 the section is "Shop.Connection.3".
			string secName = "Shop.Connection." + warehouseIndex.ToString();

			
			// If the section is missing, the ShopInfo carries only the warehouse index.
			if (ConfigManager.SectionExists(secName))
			{
				string wwwAddress = ConfigManager.ReadValue(secName, "WWWAddress");
				string ftpAddress = ConfigManager.ReadValue(secName, "FtpAddress");
				string ftpPassword = ConfigManager.ReadValue(secName, "FtpPassword");
				string ftpUser = ConfigManager.ReadValue(secName, "FtpUser");
				string serverUser = ConfigManager.ReadValue(secName, "ServerUser");
				string serverPassword = ConfigManager.ReadValue(secName, "ServerPassword");
				// Both flags go through asBool with a default of false, so a missing or
				// unrecognised value disables them.
				bool httpsIsEnabled = asBool(ConfigManager.ReadValue(secName, "HTTPSIsEnabled"));
				bool ftpsIsEnabled = asBool(ConfigManager.ReadValue(secName, "FTPSIsEnabled"));
				_shopInfo = new ShopInfo(warehouseIndex, wwwAddress, ftpAddress, ftpUser, ftpPassword, serverUser, serverPassword);
				_shopInfo.FTPSIsEnabled = ftpsIsEnabled;
				_shopInfo.HTTPSIsEnabled = httpsIsEnabled;
			}
			else
				_shopInfo = new ShopInfo(warehouseIndex);
		}

		private bool asBool(object value)
		{
			return asBool(value, false);
		}
		/// <summary>
		/// Strings are compared after ToUpper, so "true", "True" and "1" give true, "false" and "0"
		/// give false, and "" or "yes" give defValue. A bool is returned as is and null gives
		/// defValue.
		/// </summary>
		private bool asBool(object value, bool defValue)
		{
			if (value == null)
				return defValue;
			if (value is bool)
				return (bool)value;
			if (value is string)
			{
				string s = (string)value;

				if (s == String.Empty)
					return defValue;

				s = s.ToUpper();

				if (s == "TRUE" || s == "1")
					return true;

				if (s == "FALSE" || s == "0")
					return false;

				return defValue;
			}

			// Other types go through Convert.ToBoolean, so the number 5 gives true and 0 gives
			// false; a value it cannot convert gives defValue instead of an exception.
			try
			{
				return Convert.ToBoolean(value);
			}
			catch
			{
				return defValue;
			}
			
			
		}
		/// <summary>
		/// The form placement manager and the last constructor argument are passed as null; the
		/// warehouse index is copied across.
		/// </summary>
		public DesignerInfrastructure createDesignerInfrastructure()
		{
			FormPlacementManager formPlacementManager = null;
			DesignerInfrastructure dgnInfra = new DesignerInfrastructure(DBEngine, logObject, CacheManager, ConfigManager, BusinessCore,
					LanguageManager, DesignerPaths, GlobalAppSettings, formPlacementManager, SQLConfig, GlobalUtils, null);
			dgnInfra.WarehouseIndex = warehouseIndex;

			if (BusinessCore != null)
			{
				// The profile loop does not stop at the first match, so when several profiles are
				// marked default the last one becomes active; when none is, ActiveProfile stays
				// null.
				if (BusinessCore.ActiveProfile == null)
				{
					LayoutModule.LayoutModule layer = new LayoutModule.LayoutModule(DBEngine, logObject, CacheManager, BusinessCore);
					LayoutModule.ProfileCollection profiles = layer.GetProfiles();
					for (int i = 0; i < profiles.Count; i++)
					{
						if ((profiles[i] as LayoutModule.Profile).IsDefault)
						{
							BusinessCore.ActiveProfile = profiles[i] as Quaretix.InShop.BusinessLayer.ISObjectBase;
						}
					}
				}
				// A missing active language is replaced by the default one from
				// GetDefaultLanguage.
				if (dgnInfra.BusinessCore.ActiveLanguage == null)
					dgnInfra.BusinessCore.ActiveLanguage = dgnInfra.BusinessCore.GetDefaultLanguage();

				// Only a session without a nest gets the nest named "Server"; a session that
				// already has one keeps it.
				if ((dgnInfra.BusinessCore.UserSession != null) && (dgnInfra.BusinessCore.UserSession.UserNest == null))
				{
					//po session.login se uživateli Server neotevře nest
					dgnInfra.BusinessCore.UserSession.UserNest = dgnInfra.BusinessCore.GetNest("Server");
				}
				
			}
			return dgnInfra;
		}

		/// <summary>
		/// Independent of WarehouseId: setting it changes neither warehouseIndex nor the cached
		/// ShopInfo.
		/// </summary>
		public WarehouseInfo Warehouse
		{
			get
			{
				return _warehouseInfo;
			}
			set
			{
				_warehouseInfo = value;
			}
		}
	}
	
}
