using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;

using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Threading;
using System.Reflection;
using System.Runtime.Remoting;

using System.Net;

using System.Windows.Forms;

using System.IO;
using Quaretix.InShop.Misc;//ManagerVersion


using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.FileRemoving;
using Quaretix.InShop.DataTransfer;
using ExportFileType = Quaretix.InShop.DataExchange.EnumExchangeFile;
using Quaretix.InShop.DatabaseLayer;

using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Configuration;

using Quaretix.InShop.Designer.FilesRemoving;


using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.Designer.DesignerUtilities;

#if (!PocketPC)
using Quaretix.InShop.Misc.Monitoring;
#endif

// Class for making File export/import.
// Contain events for check status of manager

namespace Quaretix.InShop.DataExchange {
	/// <summary>
	/// Main class for exchanger task.
	/// </summary>
	public class MainExchanger : IDisposable {

		// Name of remote directory on exchange server
		private const string REMOTEINDIR = "..\\Inshop_Data\\in";
		// Name of remote directory on exchange server
		private const string REMOTEOUTDIR = "..\\Inshop_Data\\out";
		// Minimal count of old directories to delete after exchange
		private const int MIN_OLD_DIRECTORIES_TO_DELETE = 10;

		// Central business core
		private BusinessCore _BusinessCore = null;
		/// <summary>
		/// Central business core.
		/// </summary>
		public BusinessCore BusinessCore {
			get {
				return _BusinessCore;
			}
		}

		// Warehouse info parsed from in-Shop config file
		private WarehouseInfo _warehouseInfo = null;

		// Path with data storage info
		private Quaretix.InShop.DataConnectors.Log.File.DataStoreInfo DataStore_ = null;
		/// <summary>
		/// Path with data storage info
		/// </summary>
		public Quaretix.InShop.DataConnectors.Log.File.DataStoreInfo DataStore {
			get {
				return DataStore_;
			}
			set {
				DataStore_ = value;
			}
		}

		// Path with Configuration file
		private string _ConfigExchangeFile = null;

		/// <summary>
		/// Path with configuration file for exchanger
		/// </summary>
		public string ConfigExchangeFile {
			get {
				return _ConfigExchangeFile;
			}
		}

		// Table for save import errors (if Import isn't full)
		private ImportErrorTable _ImportErrorTable = null;

		// Object for begin excahge
		DataTransporter datatransfer = null;

		// Data for exchange
		// Path to exchange output directory for datatransfer
		private string _OutputDir = String.Empty;
		// Path to exchange input directory for datatransfer
		private DataTransfer.UserData _UserData = null;
		/// <summary>
		/// Path to input directory for datatransfer
		/// </summary>
		public Quaretix.InShop.DataTransfer.UserData UserData {
			get {
				return _UserData;
			}
		}

		/// <summary>
		/// Object with user data for sending with result
		/// </summary>
		public object UserState { get; set; }

		/// <summary>
		/// Gets/Sets information about invocation of the exchanger
		/// </summary>
		public ExchangeInvokeInfo InvokeInfo { get; set; }
		
		// Manager version (with your last call in DLL)
		private static string _ManagerVersionID;

		// Indicates that now exchange is running
		private bool _ActionRuning;
		// Indicates that now exchange is canceling
		private bool _CancelAction;

		#region public delegate methods

		/// <summary>
		/// Delegate type for action before exchanger start (action "wait box")
		/// </summary>
		/// <param name="Actions">Input list of name actions</param>
		/// <param name="GuidActions">Output Guild for each action in first parameter</param>
		public delegate void BeforeAction(string[] Actions, out Guid[] GuidActions);
		/// <summary>
		/// Delegate type Async execution run when complete.
		/// </summary>
		/// <param name="resultData"></param>
		public delegate void ExchangeCompleted(ResultData resultData);
		/// <summary>
		/// Methods for old import and export
		/// </summary>
		/// <param name="args">For initialize</param>
		public delegate void InitAction(InitActionArgs args);
		public delegate void FinishAction(FinishActionArgs args);
		public delegate void NextAction(NextActionArgs args);
		public delegate void ProgressAction(ProgressActionArgs args);
		public delegate void FinishSubAction(FinishSubActionArgs args);
		public delegate void ProgressPreloadingAction(ProgressPreloadingActionArgs args);
		public delegate void DurationAction(DurationActionArgs args);
		/// <summary>
		/// Delegate type for reporting import errors after synchronisation
		/// </summary>
		/// <param name="ErrorTable">Table with import errors</param>
		public delegate void SyncImportError(DataTable ErrorTable);

		#endregion

		/// <summary>
		/// Create MainExchanger object with user specified constring and type of exchange
		/// </summary>
		/// <param name="ConfigPath">Path to configuration file</param>
		/// <param name="Storeroom">Name of storeroom</param>
		/// <param name="User">Name of User</param>
		/// <param name="Password">User password</param>
		/// <param name="ServerUser">Server User for ftp</param>
		/// <param name="ServerPassword">Server password for ftp</param>
		/// <param name="exchMethod">Method of exchange</param>
		public MainExchanger(string ConfigPath, string Storeroom,
				string User, string Password, string ServerUser, string ServerPassword, EnumExchangeMethod exchMethod) :
				this(ConfigPath, Storeroom, User, Password, exchMethod) {
			_UserData.ServerPassword = ServerPassword;
			_UserData.ServerUser     = ServerUser;
		}
		/// <summary>
		/// Create MainExchanger object with user specified constring and type of exchange
		/// and with login to CORE witn sessionID and export type
		/// </summary>
		/// <param name="ConfigPath">Path to configuration file</param>
		/// <param name="Storeroom">Name of storeroom</param>
		/// <param name="SessionID">Session ID from CORE</param>
		/// <param name="ServerUser">Server User for ftp</param>
		/// <param name="ServerPassword">Server password for ftp</param>
		/// <param name="exchMethod">Method of exchange</param>
		public MainExchanger(string ConfigPath, string Storeroom,
				int SessionID, string ServerUser, string ServerPassword, EnumExchangeMethod exchMethod) :
				this(ConfigPath, Storeroom, SessionID, exchMethod) {
			_UserData.ServerPassword = ServerPassword;
			_UserData.ServerUser     = ServerUser;
		}

		// Object for begin protocol log
		private ProcessBackgroundWorker processWorker = null;

		// If it is true save protocol to DB usp_Exch.save_protocol (need way how get connectionstring 
		private bool _SaveProtocolToDb = true;

		// Actions are not run in an extra thread while true
		private bool MultiThreadingDisabled = true;

		#region Contructors
		/// <summary>
		/// Create MainExchanger object with user specified constring and type of exchange
		/// and with login to CORE witn sessionID
		///  USE ONLY FOR COMPILIED EXCHANGER
		/// </summary>
		/// <param name="ConfigPath">Path to configuration file</param>
		/// <param name="Storeroom">Name of storeroom</param>
		/// <param name="SessionID">Session ID from CORE</param>
		/// <param name="exchMethod">Method of exchange</param>
		public MainExchanger(string ConfigPath, string Storeroom, int SessionID, EnumExchangeMethod exchMethod) {
			SecureCommunicationManager.Init();

			string connstring = null;
			string logdir = null; 
			string cachedir = null; 
			string configdir = null;
			string personalDataKeyPassword = null;
			ConfigManager cfgMan = null;
			_UserData = ReadConfig(ConfigPath, Storeroom, 
				out connstring, out logdir, out cachedir, out configdir, out _ConfigExchangeFile, out personalDataKeyPassword,out cfgMan,out _warehouseInfo);

			// Create DataStore object
			if (_warehouseInfo != null)
				DataStore_ = new Quaretix.InShop.DataConnectors.Log.File.DataStoreInfo(_warehouseInfo.DBServerName, _warehouseInfo.DBName, _warehouseInfo.ShopName);


			// Create exchanger transport object
			_BusinessCore = InitBusinessCore(connstring, configdir, logdir, cachedir, personalDataKeyPassword, cfgMan, exchMethod);
			BusinessCore.ExchangeID = _UserData.ExchangerID; // ExchangeID pokud exchanger bezi pres SOAP a je prihlasen k danemu sklepu

			ConnectionCore(SessionID);

			// Create exchanger transport object
			datatransfer = InitTransporter();

			_ImportErrorTable = new ImportErrorTable(_BusinessCore,_UserData.ExchangerID);

		}

		/// <summary>
		/// Create MainExchanger object custom user specified constring and type of exchange
		/// and with login to CORE with user and password (and SOAP)
		/// </summary>
		/// <param name="ConfigPath">Path to configuration file</param>
		/// <param name="Storeroom">Name of storeroom</param>
		/// <param name="User">Name of shop user</param>
		/// <param name="Password">User password</param>
		/// <param name="exchMethod">Method of exchange</param>
		public MainExchanger(string ConfigPath, string Storeroom, string User, string Password, EnumExchangeMethod exchMethod) {
			SecureCommunicationManager.Init();

			string connstring = null;
			string logdir = null;
			string cachedir = null;
			string configdir = null;
			string personalDataKeyPassword = null;
			ConfigManager cfgMan = null;
			_UserData = ReadConfig(ConfigPath, Storeroom, 
				out connstring, out logdir, out cachedir, out configdir, out _ConfigExchangeFile, out personalDataKeyPassword, 
				out cfgMan, out _warehouseInfo);

			// Create DataStore object
			if (_warehouseInfo != null)
				DataStore_ = new Quaretix.InShop.DataConnectors.Log.File.DataStoreInfo(_warehouseInfo.DBServerName, _warehouseInfo.DBName, _warehouseInfo.ShopName);


			// Create exchanger transport object
			_BusinessCore = InitBusinessCore(connstring, configdir, logdir, cachedir, personalDataKeyPassword, cfgMan, exchMethod);
			BusinessCore.ExchangeID = _UserData.ExchangerID; // ExchangeID pokud exchanger bezi pres SOAP a je prihlasen k danemu sklepu

			_ImportErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);

			// Login to Core
			LoginToCore(User, Password);

			// Create exchanger transport object
			datatransfer = InitTransporter();

		}
		#endregion

		#region ReadConfig function

		//+++ v1.6
		/// <summary>
		/// Reads configuration file
		/// </summary>
		/// <param name="configPath">Path to configuration file</param>
		/// <param name="storeroom">Storeroom identifier</param>
		/// <returns></returns>
		public static UserData ReadConfig(string configPath, string storeroom) {
			string connstring;
			string logDir;
			string cacheDir;
			string configDir;
			string configExchangeFile;
			string personalDataKeyPassword;
			WarehouseInfo warehouseInfo;

			return ReadConfig(configPath, storeroom, 
				out connstring, out logDir, out cacheDir, out configDir, out configExchangeFile, out personalDataKeyPassword, out warehouseInfo);
		}
		
		//+++ v1.6
		/// <summary>
		/// Reads configuration file
		/// </summary>
		/// <param name="configPath">Path to configuration file</param>
		/// <param name="storeroom">Storeroom identifier</param>
		/// <param name="connstring">Database connection string</param>
		/// <param name="logDir">Log directory</param>
		/// <param name="cacheDir">Cache directory</param>
		/// <param name="configDir">Directory containing config files</param>
		/// <returns></returns>
		public static UserData ReadConfig(string configPath, string storeroom, 
				out string connstring, out string logDir, out string cacheDir, out string configDir, out string configExchangeFile,
				out string personalDataKeyPassword,out WarehouseInfo warehouseInfo) {
			ConfigManager cfgManager = null;

			return ReadConfig(configPath, storeroom, 
				out connstring, out logDir, out cacheDir, out configDir, out configExchangeFile, out personalDataKeyPassword, 
				out cfgManager, out warehouseInfo);
		}

		//+++ v1.6
		/// <summary>
		/// Reads configuration file
		/// </summary>
		/// <param name="configPath">Path to configuration file</param>
		/// <param name="storeroom">Storeroom identifier</param>
		/// <param name="connstring">Database connection string</param>
		/// <param name="logDir">Log directory</param>
		/// <param name="cacheDir">Cache directory</param>
		/// <param name="businessConfigDir">Directory containing config files</param>
		/// <returns></returns>
		public static UserData ReadConfig(string configPath, string storeroom, 
				out string connstring, out string logDir, out string cacheDir, out string businessConfigDir, out string configExchangeFile,
				out string personalDataKeyPassword, out ConfigManager configManager,out WarehouseInfo warehouseInfo) {

			// read local paths
			LocalPaths localpth = new LocalPaths();

			ConfigManager cfgMan = new ConfigManager();
			configManager = cfgMan;
			UserData UserData = new UserData(new ConfigTable());
			UserData.ManagerVersion = GetManagerVersion();
			UserData.ClientComputerName = GetComputerName();
			UserData.ClientUserName = GetUserName();

			cfgMan.LoadConfig(configPath);

			UserData.AllowLongPathNames = String.Compare(cfgMan.ReadValue("Shop.Exchange.Config", "AllowLongPathNames"),
						"true", true) == 0;

			string importPagingEnabledStr = cfgMan.ReadValue(
				"Shop.Exchange.Config", "ImportPagingEnabled"
				);
			if (!String.IsNullOrEmpty(importPagingEnabledStr) && ((importPagingEnabledStr == "1") || (importPagingEnabledStr.ToLower() == "true")))
				UserData.ActionParams["ImportPagingEnabled"] = true;

			string importChangeLimitCount = cfgMan.ReadValue(
				"Shop.Exchange.Config", "ImportChangeLimitCount"
				);
			int ilc;
			if (int.TryParse(importChangeLimitCount, out ilc))
				UserData.ActionParams["ImportChangeLimitCount"] = ilc;

			string storeroomstr = "Shop.DatabaseLayer.ConnectionString." + storeroom;
			personalDataKeyPassword = cfgMan.ReadValue(storeroomstr, "PersonalDataKeyPassword");
			connstring = GetConnectionString(cfgMan, storeroomstr);

			// Needed to init DataStore object
			string SQLSERVER = cfgMan.ReadValue(storeroomstr, "SQLSERVER");
			string DATABASENAME = cfgMan.ReadValue(storeroomstr, "DATABASENAME");
			string shopName = cfgMan.ReadValue(storeroomstr, "ShopName");

			int IDWarehouse = int.Parse(storeroom);
			warehouseInfo = new WarehouseInfo(IDWarehouse, SQLSERVER, DATABASENAME, shopName);

			Hashtable rawConfigValues;

			rawConfigValues = cfgMan.ReadValues("Shop.Directories");
			logDir = localpth.LogDir;
			if (!System.IO.Win32.DirectoryFunctions.Exists(logDir, UserData.AllowLongPathNames))
				System.IO.Win32.DirectoryFunctions.CreateDirectory(logDir, UserData.AllowLongPathNames);

			cacheDir = localpth.CacheRootDir;
			if (!System.IO.Win32.DirectoryFunctions.Exists(cacheDir, UserData.AllowLongPathNames))
				System.IO.Win32.DirectoryFunctions.CreateDirectory(cacheDir, UserData.AllowLongPathNames);

			businessConfigDir = cfgMan.ReadValue("Shop.Directories.BusinessCore", "Config");
			if (!businessConfigDir.StartsWith(@"\"))
				businessConfigDir = Path.Combine(InshopInstaller.GetRoot(), businessConfigDir);


			UserData.ConfigTable.NestID = cfgMan.ReadValue("Shop.Exchange.Config", "NestID"); 
			if (UserData.ConfigTable.NestID == String.Empty) {
				UserData.ConfigTable.NestID = System.Guid.NewGuid().ToString();
				cfgMan.WriteValue("Shop.Exchange.Config", "NestID", UserData.ConfigTable.NestID);
				cfgMan.SaveConfig(configPath);
			}


			configExchangeFile = cfgMan.ReadValue("Shop.Exchange.Config", "ConfigFile");
			if (!configExchangeFile.StartsWith(@"\"))
				configExchangeFile = Path.Combine(InshopInstaller.GetRoot(), configExchangeFile);

			UserData.ConfigTable.DataDir = Path.Combine(localpth.LocalUserData, cfgMan.ReadValue("Shop.Exchange.Config", "DataDir"));
			if (!System.IO.Win32.DirectoryFunctions.Exists(UserData.ConfigTable.DataDir, UserData.AllowLongPathNames))
				System.IO.Win32.DirectoryFunctions.CreateDirectory(UserData.ConfigTable.DataDir, UserData.AllowLongPathNames);

			UserData.ExchangerID = Guid.NewGuid().ToString();


			string ConnectionSectionName = "Shop.Connection." + storeroom;
			if (cfgMan.SectionExists(ConnectionSectionName)) {
				rawConfigValues = cfgMan.ReadValues(ConnectionSectionName);

				UserData.ConfigTable.FtpAddress = ((string)rawConfigValues["FtpAddress"]).StartsWith("ftp://") ?
					(string)rawConfigValues["FtpAddress"] + @"/inshop" : "ftp://" + (string)rawConfigValues["FtpAddress"] + @"/inshop";
				UserData.ConfigTable.FtpEnabled = StaticFunctions.BoolFromString((string)rawConfigValues["FtpIsEnabled"]);

				UserData.ConfigTable.FtpUID = (string)rawConfigValues["FtpUser"];
				UserData.ConfigTable.FtpPassword = (string)rawConfigValues["FtpPassword"];

				if (rawConfigValues.ContainsKey("FTPSIsEnabled")) UserData.ConfigTable.FTPSIsEnabled = StaticFunctions.BoolFromString((string)rawConfigValues["FTPSIsEnabled"]);
				if (rawConfigValues.ContainsKey("HTTPSIsEnabled")) UserData.ConfigTable.HTTPSIsEnabled = StaticFunctions.BoolFromString((string)rawConfigValues["HTTPSIsEnabled"]);

				UserData.ConfigTable.WWWAddress = ((string)rawConfigValues["WWWAddress"]).StartsWith("http://") ? 
					((string)rawConfigValues["WWWAddress"]) : ("http://" + (string) rawConfigValues["WWWAddress"]);
				// https support
				if (UserData.ConfigTable.HTTPSIsEnabled) {
					UserData.ConfigTable.WWWAddress = UserData.ConfigTable.WWWAddress.Replace("http:", "https:");
				}
				UserData.ServerPassword = (String)rawConfigValues["ServerPassword"];
				UserData.ServerUser = (String)rawConfigValues["ServerUser"];

				if (rawConfigValues.ContainsKey("PassiveMode")) 
					UserData.ConfigTable.PassiveMode = StaticFunctions.BoolFromString(rawConfigValues["PassiveMode"].ToString());

				if (rawConfigValues.ContainsKey("ProxyMode")) 
					UserData.ConfigTable.ProxySettings.ProxyMode = (ProxyModeEnum) StringToInt32(rawConfigValues["ProxyMode"].ToString(), (Int32)UserData.ConfigTable.ProxySettings.ProxyMode);
				if (rawConfigValues.ContainsKey("ProxyCredentialsMode")) 
					UserData.ConfigTable.ProxySettings.ProxyCredentialsMode = (ProxyCredentialsModeEnum) StringToInt32(rawConfigValues["ProxyCredentialsMode"].ToString(), (Int32) UserData.ConfigTable.ProxySettings.ProxyCredentialsMode);

				if (rawConfigValues.ContainsKey("WwwProxyHost")) 
					UserData.ConfigTable.ProxySettings.WwwProxyHost = rawConfigValues["WwwProxyHost"].ToString();
				if (rawConfigValues.ContainsKey("WwwProxyPort")) 
					UserData.ConfigTable.ProxySettings.WwwProxyPort = StringToInt32(rawConfigValues["WwwProxyPort"].ToString(), UserData.ConfigTable.ProxySettings.WwwProxyPort);

				if (rawConfigValues.ContainsKey("FtpProxyHost")) 
					UserData.ConfigTable.ProxySettings.FtpProxyHost = rawConfigValues["FtpProxyHost"].ToString();
				if (rawConfigValues.ContainsKey("FtpProxyPort")) 
					UserData.ConfigTable.ProxySettings.FtpProxyPort = StringToInt32(rawConfigValues["FtpProxyPort"].ToString(), UserData.ConfigTable.ProxySettings.FtpProxyPort);

				if (rawConfigValues.ContainsKey("ProxyUsername")) 
					UserData.ConfigTable.ProxySettings.ProxyUsername = rawConfigValues["ProxyUsername"].ToString();
				if (rawConfigValues.ContainsKey("ProxyPassword")) 
					UserData.ConfigTable.ProxySettings.ProxyPassword = rawConfigValues["ProxyPassword"].ToString();
				if (rawConfigValues.ContainsKey("ProxyDomain")) 
					UserData.ConfigTable.ProxySettings.ProxyDomain = rawConfigValues["ProxyDomain"].ToString();

				if (rawConfigValues.ContainsKey("FtpProxyEnabled")) 
					UserData.ConfigTable.ProxySettings.FtpProxyEnabled = StaticFunctions.BoolFromString(rawConfigValues["FtpProxyEnabled"].ToString());

				UserData.ConfigTable.ProxySettings.RebuildWWWProxy();
				UserData.ConfigTable.ProxySettings.RebuildFTPProxy();
			}
			return UserData;
		}

		#endregion

		internal static string GetManagerVersion() {
			if (_ManagerVersionID == null) {
				try {

					string sha1FileLocation = Assembly.GetExecutingAssembly().Location;
					sha1FileLocation = System.IO.Path.GetDirectoryName(sha1FileLocation);
					sha1FileLocation = System.IO.Path.Combine(sha1FileLocation, "Manager.exe");
					AssemblyName sha1file = AssemblyName.GetAssemblyName(sha1FileLocation);

					if (sha1file != null) _ManagerVersionID = sha1file.Version.ToString();
				} catch {
					_ManagerVersionID = "UNKNOWN";
				}
			}
			return _ManagerVersionID;
		}

		//+++ v1.6
		private static string GetUserName() {
			return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
		}

		//+++ v1.6
		private static string GetComputerName() {
			return Environment.MachineName;
		}

		//+++ v1.7
		private static Int32 StringToInt32(String S, Int32 Default) { 
			if (String.IsNullOrEmpty(S))
				return Default;				
			else
				return Int32.Parse(S);
		}

		// Create output directory and return its path
		public string CreateOutputDirectory() {
			string tdir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
			tdir = Path.Combine(tdir, _UserData.ExchangerID);
			System.IO.Win32.DirectoryFunctions.CreateDirectory(tdir, _UserData.AllowLongPathNames);
			return tdir;
		}

		/// <summary>
		/// Create input directory and return its path
		/// </summary>
		/// <returns></returns>
		public string CreateInputDirectory() {
			string tdir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
			tdir = Path.Combine(tdir, _UserData.ExchangerID);
			System.IO.Win32.DirectoryFunctions.CreateDirectory(tdir, _UserData.AllowLongPathNames);
			return tdir;
		}

		private List<ImportObjectTable> CreateImportObjectTable(ExchangeConfig exchCfg) {
#region importtableobject

			List<ImportObjectTable> importObjectTable = new List<ImportObjectTable>(exchCfg.Configuration.ChildNodes.Count);
			foreach (XmlNode child in exchCfg.Configuration) {
				importObjectTable.Add(new ImportObjectTable(child.Name));
			}
#endregion

			return importObjectTable;
			}

			/// <summary>
			/// Event is used for showing splash screen in Manager
			/// </summary>
			public event BeforeAction OnBeforeAction;
			/// <summary>
			/// Sends data about actions to client before processing
			/// </summary>
			private void SendActionListToClient(List<BaseExchangeAction> actions) {
				ArrayList strings = new ArrayList();
				for (int i = 0; i < actions.Count; i++)
					strings.Add(actions[i].GetType().Name);

				Guid[] guids;
				OnBeforeAction((string[])strings.ToArray(typeof(string)), out guids);
				for (int i = 0; i < actions.Count; i++)
					actions[i].Guid = guids[i];

				if (OnActionsCreated != null) {
					ActionsCreatedEventArgs args = new ActionsCreatedEventArgs(actions);
					OnActionsCreated(this, args);
				}
			}

			/// <summary>
			/// Run upload to server
			/// </summary>
			public void UploadToServer() { UploadToServer(_UserData.WithPictures); }

			/// <summary>
			/// Delete all directories in directory with data for exchange
			/// </summary>
			private void DeleteOldDirectories() {
				if (!String.IsNullOrEmpty(_UserData.ConfigTable.DataDir)) {
					string InDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
					string OutDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
					string[] InToDelete = GetDirsForDeletion(InDir);
					string[] OutToDelete = GetDirsForDeletion(OutDir);

					if (Math.Max(InToDelete.Length, OutToDelete.Length) >= MIN_OLD_DIRECTORIES_TO_DELETE) {
						foreach (string tDir in InToDelete)
							System.IO.Win32.DirectoryFunctions.Delete(Path.Combine(InDir, tDir), true, _UserData.AllowLongPathNames);
						foreach (string tDir in OutToDelete)
							System.IO.Win32.DirectoryFunctions.Delete(Path.Combine(OutDir, tDir), true, _UserData.AllowLongPathNames);
					}
				}
			}

			/// <summary>
			/// Returns array of directories in directory containing date in name
			/// </summary>
			/// <param name="Path">Path to directory</param>
			/// <returns>Array of directories in directory containing date in name</returns>
			private string[] GetDirsForDeletion(string Path) {
				if (System.IO.Win32.DirectoryFunctions.Exists(Path, _UserData.AllowLongPathNames))
					return System.IO.Win32.DirectoryFunctions.GetDirectories(Path, "*-*-*", SearchOption.TopDirectoryOnly, _UserData.AllowLongPathNames);
				else {
					System.IO.Win32.DirectoryFunctions.CreateDirectory(Path, _UserData.AllowLongPathNames);
					return new string[0];
				}
			}
			
			/// <summary>
			/// Get RemoteInDir property
			/// </summary>
			public static string GetRemoteInDir() {
				return REMOTEINDIR;
			}

			/// <summary>
			/// Get RemoteOutDir property
			/// </summary>
			public static string GetRemoteOutDir() {
				return REMOTEOUTDIR;
			}

			public void UploadStoreToServer() {
				DeleteOldDirectories();

				this._UserData.WithPictures = false;
				_UserData.ExchangeDirect = 0;

					_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
					_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

					_UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

					string remInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
					_UserData.RemoteZipInDir = _UserData.RemoteInDir + @"\zip";

					System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);
					System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.ZipOutputDir, _UserData.AllowLongPathNames);
				
					ExchangeConfig exchCfg = null;
					if (!String.IsNullOrEmpty(_UserData.ExportXmlDocument))
						exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
					else
						exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
					List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.UploadStore, exchCfg);

					processWorker = new ProcessBackgroundWorker();
					processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadStore);
					processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadStore);

					processWorker.WorkerReportsProgress = true;
					processWorker.WorkerSupportsCancellation = true;
					processWorker.RunWorkerCompleted +=
						new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
					processWorker.ProgressChanged +=
						new ProgressChangedEventHandler(processWorker_ProgressChanged);
					processWorker.DoWork +=
						new DoWorkEventHandler(processWorker_DoWork);

					if (OnBeforeAction != null) SendActionListToClient(result);
					processWorker.RunWorkerAsync(result);
			}
			/// <summary>
			/// Run upload to server
			/// </summary>
			public void UploadToServer(bool WithPictures) {
				DeleteOldDirectories();

				_UserData.WithPictures = WithPictures;
				_UserData.ExchangeDirect = 0;

				_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
				_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

				_UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

				string remInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
				_UserData.RemoteZipInDir = _UserData.RemoteInDir + @"\zip";

				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);
				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.ZipOutputDir, _UserData.AllowLongPathNames);

				ExchangeConfig exchCfg = null;
				if (_UserData.ExportXmlDocument != String.Empty)
					exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				else
					exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.Upload,exchCfg);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.Upload);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.Upload);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Only export data from DB
			/// </summary>
			public void OnlyExportFromDB() {
				DeleteOldDirectories();

				_UserData.ExchangeDirect = 0;

				_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
				_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);

				ExchangeConfig exchCfg = null;
				if (_UserData.ExportXmlDocument != String.Empty)
					exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				else
					exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.OnlyExportFromDB, exchCfg);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.OnlyExportFromDB);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.OnlyExportFromDB);
				processWorker.WriteProtocolToDbEnabled = false;

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				this._ActionRuning = true;
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Run download from server
			/// </summary>
			public void DownloadFromServer() {
				DownloadFromServer(_UserData.WithPictures);
			}
			/// <summary>
			/// Run test connection to server
			/// </summary>
			public void TestConnection() {
				DeleteOldDirectories();
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.TestConnection, null);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.TestConnection);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.TestConnection);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Run test of FTP connection to server
			/// </summary>
			public void TestFTP() {
				DeleteOldDirectories();
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.TestFTP, null);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.TestFTP);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.TestFTP);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Run data transformation CSV -> XML
			/// </summary>
			public void DataTransformation() {
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.DataTransformation, null);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DataTransformation);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DataTransformation);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Run completion of mailing
			/// </summary>
			public void CompleteMailing() {
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.CompleteMailing, null);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.CompleteMailing);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.CompleteMailing);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			public void UploadAuctions() {
				ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.UploadAuctions, exchCfg);

				processWorker = new ProcessBackgroundWorker();

				_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
				_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

				_UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

				string remInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
				_UserData.RemoteZipInDir = _UserData.RemoteInDir + @"\zip";

				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.UploadAuctions);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.UploadAuctions);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Downloads auction data from server
			/// </summary>
			public void DownloadAuctions() {
				ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.DownloadAuctions, exchCfg);

				processWorker = new ProcessBackgroundWorker();

				_UserData.ExchangeDirect = 1;
				_UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
				_UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
				_UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

				_UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
				_UserData.RemoteZipOutDir = _UserData.RemoteOutDir + @"\zip";

				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadAuctions);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadAuctions);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}


			/// <summary>
			/// Downloads password hashes from server
			/// </summary>
			public void DownloadPasswordHashes() {
				ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.DownloadPasswordHashes, exchCfg);

				processWorker = new ProcessBackgroundWorker();

				_UserData.ExchangeDirect = 1;
				_UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
				_UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
				_UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

				_UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
				_UserData.RemoteZipOutDir = _UserData.RemoteOutDir + @"\zip";

				_UserData.ForcedImportType = 1;

				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DownloadPasswordHashes);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DownloadPasswordHashes);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Uploads mailing data to server
			/// </summary>
			public void SendNewMailing() {
				ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.SendNewMailing, exchCfg);

				processWorker = new ProcessBackgroundWorker();
				_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
				_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

				_UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

				string remInDir = _UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
				_UserData.RemoteZipInDir = _UserData.RemoteInDir + @"\zip";

				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.SendNewMailing);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.SendNewMailing);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Uploads mailing configuration to server
			/// </summary>
			public void SendMailingConfig() {
				ExchangeConfig exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.SendMailingConfig, exchCfg);

				processWorker = new ProcessBackgroundWorker();

				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.SendMailingConfig);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.SendMailingConfig);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Import data from selected directory to DB
			/// </summary>
			public void OnlyImportToDB(string Path) {
				this._UserData.ExchangeDirect = 1;
				this._UserData.LocalInDir = Path;

				ExchangeConfig exchCfg = null;
				if (this.UserData.IDSelectedLanguage > 0) {
					_BusinessCore.ActiveLanguage = this._BusinessCore.GetLanguage(this.UserData.IDSelectedLanguage);
				}

				_UserData.LocalFilesInDir = System.IO.Path.Combine(_UserData.LocalInDir, @"Files\Files");

				if (this.UserData.ExportFileType == ExportFileType.XML) {
					if (_UserData.ImportXmlDocument != String.Empty)
						exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
					else
						exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
				} else
					exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.OnlyImportToDB, exchCfg);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.OnlyImportToDB);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.OnlyImportToDB);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.WriteProtocolToDbEnabled = false;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			private void debugMessage(String msg) {
				if (OnDebug != null) {
					OnDebug(this, new DebugEventArgs() {Message = msg});
				}
			}

			/// <summary>
			/// Run Import from file in selected directory to BusinessCore (DB). Must have all files
			/// </summary>
			public void ImportFromESToInShop(string InputDir) {
				this._UserData.LocalInDir = InputDir;
				this._UserData.ExchangeDirect = 1;

				ExchangeConfig exchCfg = null;
				if (this.UserData.IDSelectedLanguage > 0) {
					_BusinessCore.ActiveLanguage = this._BusinessCore.GetLanguage(this.UserData.IDSelectedLanguage);
				}

				if (this.UserData.ExportFileType == ExportFileType.XML) {
					if (_UserData.ImportXmlDocument != String.Empty)
						exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
					else
						exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
				} else
					exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.ImportFromESToInShop, exchCfg);

				debugMessage(String.Format("starting ImportFromESToInshop, protocolPath: {0}, inputDir: {1}", _UserData.ProtocolPath, InputDir));
				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.ImportFromESToInShop);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.ImportFromESToInShop);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.WriteProtocolToDbEnabled = false;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Run Export from BusinessCore (DB) to selected directory
			/// </summary>
			public void ExportFromInShopToES() {
				this._UserData.ExchangeDirect = 0;

				_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
				_UserData.ESLastExports.Clear();

				_UserData.IsEsExchange = true;
				_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);

				// tohle je reseni pokud se vubec pouzije toto nastaveni z konfiguraku. 
				// na dalsich mistech se application exit mode (aplikace je skrytem modu) zkousi testovat
				// rusi se parametr mode
				UserData.ExchangeMode = EnumExchangeMode.Demand;

				if (this.UserData.IDSelectedLanguage > 0) {
					_BusinessCore.ActiveLanguage = this._BusinessCore.GetLanguage(this.UserData.IDSelectedLanguage);
				}

				ExchangeConfig exchCfg = null;

				if (this.UserData.ExportFileType == ExportFileType.XML) {
					if (_UserData.ExportXmlDocument != String.Empty)
						exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
					else
						exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
				} else
					exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);
				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.ExportFromInShopToES, exchCfg);

				debugMessage(String.Format("starting ExportFromInShopToES, protocolPath: {0}, outputDir: {1}", _UserData.ProtocolPath, _UserData.OutputDir));
				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.ExportFromInShopToES);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.ExportFromInShopToES);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.WriteProtocolToDbEnabled = false;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Fill Demo data for exchanger
			/// </summary>
			public void FillDemoData() {
				this._UserData.ExchangeDirect = 1;
				this._UserData.ExchangeMode = EnumExchangeMode.ServerImport;
				_UserData.InsertDisabled = false;
				_UserData.ForcedImportType = 0;

				_UserData.LocalInDir = System.IO.Path.Combine(System.Windows.Forms.Application.CommonAppDataPath, "demodata");
				_UserData.RemoteOutDir = _UserData.LocalInDir;
				_UserData.ImportXmlDocument = Path.Combine(_UserData.LocalInDir, "activeimport.xml");
				BusinessCore.ActiveLanguage = new Language(BusinessCore, 1);
				_UserData.ImportFileRootDir = System.IO.Path.Combine(_UserData.LocalInDir, "FILES");
				UserData.ImportFileInfoPath = Path.Combine(_UserData.LocalInDir, @"FILES\fileinfos.xml");
				_UserData.CreateImportFileList = false;
				_UserData.WithPictures = true;
				_UserData.LocalFilesInDir = System.IO.Path.Combine(_UserData.LocalInDir, "FILES");

				ExchangeConfig exchCfg = null;
				ExchangeConfig exchCfgFileInfo = null;

				if (this.UserData.ExportFileType == ExportFileType.XML) {
					if (_UserData.ImportXmlDocument != String.Empty)
						exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
					else
						exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
				} else
					exchCfg = new ExchangeConfig(_UserData.ImportCSVSchema);

	
				exchCfgFileInfo = new ExchangeConfig(UserData.ImportFileInfoPath);

				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.DemoData, exchCfg, exchCfgFileInfo);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DemoData);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DemoData);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.WriteProtocolToDbEnabled = false;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			public void DataConsistencyCheck(Boolean isContextCheck) {
		
				if (String.IsNullOrEmpty(this._UserData.ProtocolPath)) {
					this._UserData.ProtocolPath = Path.Combine(Application.LocalUserAppDataPath, "protocol.xml");
				}

				List<BaseExchangeAction> actions = new List<BaseExchangeAction>();
				actions.Add(new DataCheckAction(_BusinessCore, _UserData, isContextCheck));

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.DataCheck);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.DataCheck);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.WriteProtocolToDbEnabled = false;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(actions);
				processWorker.RunWorkerAsync(actions);

			}


			/// <summary>
			/// Indicates that now exchange is running
			/// </summary>
			public bool ActionRuning {
				get {
					return _ActionRuning;
				}
			}

			/// <summary>
			/// Indicates that now exchange is canceling
			/// </summary>
			public bool CancelAction {
				get {
					return _CancelAction;
				}
			}

			/// <summary>
			/// Synchronisation clients database
			/// It is need for by exchange (one client)
			/// </summary>
			public void SynchronisationData() {
				DeleteOldDirectories();

				_ActionRuning = true;
				// tohle je reseni pokud se vubec pouzije toto nastaveni z konfiguraku. 
				// na dalsich mistech se application exit mode (aplikace je skrytem modu) zkousi testovat
				// rusi se parametr mode
				UserData.ExchangeMode = EnumExchangeMode.Demand;

				#region setting directories
				_UserData.ExchangeDirect = 2;

				_UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
				_UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
				_UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");

				_UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
				_UserData.RemoteZipOutDir = _UserData.RemoteOutDir + @"\zip";

				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.LocalInDir, _UserData.AllowLongPathNames);
				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.LocalZipInDir, _UserData.AllowLongPathNames);
				#endregion

				_UserData.ExchangeDirect = 0;

				_UserData.OutputDir = Path.Combine(_UserData.ConfigTable.DataDir, "out");
				_UserData.OutputDir = Path.Combine(_UserData.OutputDir, _UserData.ExchangerID);

				_UserData.ZipOutputDir = Path.Combine(_UserData.OutputDir, "zip");

				_UserData.RemoteInDir = Path.Combine(GetRemoteInDir(), _UserData.ExchangerID);
				_UserData.RemoteZipInDir = _UserData.RemoteInDir + @"\zip";

				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.OutputDir, _UserData.AllowLongPathNames);
				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.ZipOutputDir, _UserData.AllowLongPathNames);
				ExchangeConfig exchCfg = null;
				ExchangeConfig exchCfgDL = null;

				if (_UserData.ExportXmlDocument != String.Empty)
					exchCfg = new ExchangeConfig(_UserData.ExportXmlDocument);
				else
					exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

				if (_UserData.ImportXmlDocument != String.Empty)
					exchCfgDL = new ExchangeConfig(_UserData.ImportXmlDocument);
				else
					exchCfgDL = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);

				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.Synchronisation, exchCfg, exchCfgDL);

				#region run exchanger actions
				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.Synchronisation);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.Synchronisation);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
				#endregion
			}

			/// <summary>
			/// Download pages to selected directory
			/// </summary>
			public void DownloadPages(string PageDirectory) {
				_ActionRuning = true;
				_UserData.WithPictures = false;
				_UserData.ExchangeDirect = 1;

				_UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
				_UserData.ProtocolPath = Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, "protocol.xml");

				_UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");
				_UserData.LocalInDir = PageDirectory;
				_UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);

				_UserData.RemoteZipOutDir = _UserData.RemoteOutDir + @"\zip";

				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.LocalInDir, _UserData.AllowLongPathNames);
				System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.LocalZipInDir, _UserData.AllowLongPathNames);
				ExchangeConfig exchCfg = null;

				List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.WebCopy, exchCfg);

				processWorker = new ProcessBackgroundWorker();
				processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.Download);
				processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.Download);

				processWorker.WorkerReportsProgress = true;
				processWorker.WorkerSupportsCancellation = true;
				processWorker.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
				processWorker.ProgressChanged +=
					new ProgressChangedEventHandler(processWorker_ProgressChanged);
				processWorker.DoWork +=
					new DoWorkEventHandler(processWorker_DoWork);

				if (OnBeforeAction != null) SendActionListToClient(result);
				processWorker.RunWorkerAsync(result);
			}

			/// <summary>
			/// Run download from server
			/// </summary>
			public void DownloadFromServer(bool WithPictures) { 
				if (processWorker != null && processWorker.IsBusy) {
				} else {
					DeleteOldDirectories();
					
					_ActionRuning = true;
					
					_UserData.WithPictures = WithPictures;
					_UserData.ExchangeDirect = 1;
					
					_UserData.LocalInDir = Path.Combine(_UserData.ConfigTable.DataDir, "in");
					_UserData.LocalInDir = Path.Combine(_UserData.LocalInDir, _UserData.ExchangerID);
					_UserData.LocalZipInDir = Path.Combine(_UserData.LocalInDir, "zip");
					
					_UserData.RemoteOutDir = Path.Combine(GetRemoteOutDir(), _UserData.ExchangerID);
					_UserData.RemoteZipOutDir = _UserData.RemoteOutDir + @"\zip";
					
					System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.LocalInDir, _UserData.AllowLongPathNames);
					System.IO.Win32.DirectoryFunctions.CreateDirectory(_UserData.LocalZipInDir, _UserData.AllowLongPathNames);
					ExchangeConfig exchCfg = null;
					
					if (_UserData.ImportXmlDocument != String.Empty)
						exchCfg = new ExchangeConfig(_UserData.ImportXmlDocument);
					else
						exchCfg = new ExchangeConfig(_ConfigExchangeFile, _UserData.ExportType);
					
					List<BaseExchangeAction> result = GetActionList(EnumExchangeMethod.Download, exchCfg);
					
					processWorker = new ProcessBackgroundWorker();
					processWorker.ProtocolWriter = InitProtocol(EnumExchangeMethod.Download);
					processWorker.ProtocolWriterSec = InitProtocolSec(EnumExchangeMethod.Download);
					
					processWorker.WorkerReportsProgress = true;
					processWorker.WorkerSupportsCancellation = true;
					
					processWorker.RunWorkerCompleted +=
						new RunWorkerCompletedEventHandler(processWorker_RunWorkerCompleted);
					processWorker.ProgressChanged +=
						new ProgressChangedEventHandler(processWorker_ProgressChanged);
					processWorker.DoWork +=
						new DoWorkEventHandler(processWorker_DoWork);
					
					if (OnBeforeAction != null) SendActionListToClient(result);
					processWorker.RunWorkerAsync(result);
				}
			}

			#region events

			/// <summary>
			/// Occurs when the background operation has completed, has been canceled, or has raised an exception.
			/// </summary>
			public event ExchangeCompleted onExchangeCompleted;

			/// <summary>
			/// Occurs when the System.Threading.BackgroundWorker.ReportProgress(System.Int32) method is called.
			/// </summary>
			public event EventHandler<ProgressChangedEventArgs> OnProgressChanged;

			public event EventHandler<DebugEventArgs> OnDebug;


			public void processWorker_RunWorkerCompleted(object sender,
				RunWorkerCompletedEventArgs e) {
				_ActionRuning = false;
				if (onExchangeCompleted != null) {
					if (e.Result as ResultData != null)
						(e.Result as ResultData).UserState = UserState;
					onExchangeCompleted(e.Result as ResultData);
				}
			}

			/// <summary>
			/// Cancel Async operation
			/// </summary>
			public void CancelAsyncOperation() {
				if (processWorker != null) {
					_CancelAction = true;
					processWorker.CancelAsync();
					if (processWorker.ExtWorker != null)
						processWorker.ExtWorker.CancelAsync();
				}
			}

			/// <summary>
			/// Init protocol begin
			/// </summary>
			private ProtocolWriter InitProtocol(EnumExchangeMethod method) { 
				ProtocolWriter protocolWriter = null;
				if (!String.IsNullOrEmpty(_UserData.ProtocolPath)) {
					protocolWriter = new ProtocolWriter(_UserData.ProtocolPath, GetManagerVersion());

					if (DataStore != null) {
						protocolWriter.Writer.WriteStartElement("DATASTORE");
						try {
							protocolWriter.Writer.WriteElementString("DBServerName", DataStore.DBServerName);
							protocolWriter.Writer.WriteElementString("DBName", DataStore.DBName);
							protocolWriter.Writer.WriteElementString("ShopName", DataStore.ShopName);
						} finally {
							protocolWriter.Writer.WriteEndElement();
						}
					}
					if (InvokeInfo != null) {

						protocolWriter.Writer.WriteStartElement("INVOKEINFO");
						try {
							protocolWriter.Writer.WriteElementString("INVOKED", InvokeInfo.InvokeType.ToString());
							if (InvokeInfo.InvokeType == Quaretix.InShop.DataConnectors.EnumExchangeInvokeType.Scheduler) {
								protocolWriter.Writer.WriteElementString("IDScheduledTask", InvokeInfo.IDScheduledTask.ToString());
								protocolWriter.Writer.WriteElementString("IDRun", InvokeInfo.IDRun.ToString());

							}
						} finally {
							protocolWriter.Writer.WriteEndElement();
						}
					}

					protocolWriter.Writer.WriteStartElement("SETTINGS");
					try {
						protocolWriter.Writer.WriteElementString("METHOD", method.ToString());
						protocolWriter.Writer.WriteElementString("MODE", _UserData.ExchangeMode.ToString());
						protocolWriter.Writer.WriteElementString("TYPE", _UserData.ExportType); 
						protocolWriter.Writer.WriteElementString("WITHFILES", _UserData.WithPictures.ToString());
						protocolWriter.Writer.WriteElementString("ID", _UserData.ExchangerID);
					} finally {
						protocolWriter.Writer.WriteEndElement();
					}

					protocolWriter.Writer.WriteStartElement("USER-OPTIONS");
					try {
						protocolWriter.Writer.WriteElementString("AllowLongPathNames", _UserData.AllowLongPathNames.ToString());
						protocolWriter.Writer.WriteElementString("DataPacking-MaxSize", _UserData.ConfigTable.ZipMaxSize.ToString() + " B");
						protocolWriter.Writer.WriteElementString("PassiveMode", _UserData.ConfigTable.PassiveMode.ToString());

						protocolWriter.Writer.WriteStartElement("PROXY-OPTIONS");
						try {
							protocolWriter.Writer.WriteElementString("ProxyMode", _UserData.ConfigTable.ProxySettings.ProxyMode.ToString());
							protocolWriter.Writer.WriteElementString("ProxyCredentialsMode", _UserData.ConfigTable.ProxySettings.ProxyCredentialsMode.ToString());
							protocolWriter.Writer.WriteElementString("WwwProxyHost", _UserData.ConfigTable.ProxySettings.WwwProxyHost);
							protocolWriter.Writer.WriteElementString("WwwProxyPort", _UserData.ConfigTable.ProxySettings.WwwProxyPort.ToString());
							protocolWriter.Writer.WriteElementString("FtpProxyHost", _UserData.ConfigTable.ProxySettings.FtpProxyHost);
							protocolWriter.Writer.WriteElementString("FtpProxyPort", _UserData.ConfigTable.ProxySettings.FtpProxyPort.ToString());
							protocolWriter.Writer.WriteElementString("ProxyUsername", _UserData.ConfigTable.ProxySettings.ProxyUsername);
							protocolWriter.Writer.WriteElementString("ProxyPassword", String.IsNullOrEmpty(_UserData.ConfigTable.ProxySettings.ProxyPassword) ? String.Empty : "********");
							protocolWriter.Writer.WriteElementString("ProxyDomain", _UserData.ConfigTable.ProxySettings.ProxyDomain);
							protocolWriter.Writer.WriteElementString("FtpProxyEnabled", _UserData.ConfigTable.ProxySettings.FtpProxyEnabled.ToString());
						} finally {
							protocolWriter.Writer.WriteEndElement();
						}
					} finally {
						protocolWriter.Writer.WriteEndElement();
					}

					protocolWriter.Writer.WriteStartElement("PROXY"); {
						try {
							WriteProxyToProtocol(WebRequest.DefaultWebProxy, WebRequest.DefaultWebProxy, "DEFAULT-PROXY", protocolWriter);
							WriteProxyToProtocol(_UserData.ConfigTable.ProxySettings.WWWProxy, _UserData.ConfigTable.ProxySettings.FTPProxy, "CURRENT-PROXY", protocolWriter);
						} catch (Exception ex) {
							protocolWriter.Writer.WriteElementString("Proxy-Detection-Failed", ex.Message);
						}
					}
					protocolWriter.Writer.WriteEndElement();

					protocolWriter.Writer.Flush();
				}
				return protocolWriter;
			}

			//+++ v1.8
			private void WriteProxyToProtocol(System.Net.IWebProxy WWWProxy, System.Net.IWebProxy FTPProxy, String ProxyName, ProtocolWriter result) {
				result.Writer.WriteStartElement((ProxyName ?? "UnknownProxy"));
				try {
					WriteProxyUriToProtocol(WWWProxy, _UserData.ConfigTable.WWWAddress, "WWW", result);
					WriteProxyUriToProtocol(FTPProxy, _UserData.ConfigTable.FtpAddress, "FTP", result);
				} finally {
					result.Writer.WriteEndElement();
				}
			}

			//+++ v1.8
			private void WriteProxyUriToProtocol(System.Net.IWebProxy Proxy, String URL, String ProxyName, ProtocolWriter result) {
				result.Writer.WriteStartElement((ProxyName ?? "UnknownProxy") + "-Proxy");
				try {
					if (Proxy == null) {
						result.Writer.WriteString("No-Proxy");
					} else {
						if (String.IsNullOrEmpty(URL)) {
							result.Writer.WriteString("Detection failed: Address is empty.");
						} else {
							Uri tmpURI = new Uri(URL);
							String tmpProxyClass = Proxy.GetType().FullName;
							Boolean tmpBypassed = Proxy.IsBypassed(tmpURI);
							String tmpProxyUri= Proxy.GetProxy(tmpURI).ToString();							

							result.Writer.WriteAttributeString("Uri", tmpURI.ToString());
							if (tmpBypassed) {
								result.Writer.WriteElementString("Proxy-Bypassed", "True");
							} else {
								result.Writer.WriteElementString("Proxy-Class", tmpProxyClass);
								result.Writer.WriteElementString("Proxied-Uri", tmpProxyUri);
							}

						}
					}
				} finally {
					result.Writer.WriteEndElement();
				}
			}

			/// <summary>
			/// Init protocol begin
			/// </summary>
			private ProtocolWriter InitProtocolSec(EnumExchangeMethod method) {
				ProtocolWriter protocolWriter = null;
				if (UserData.ProtocolPathSec != String.Empty) {
					protocolWriter = new ProtocolWriter(_UserData.ProtocolPathSec, GetManagerVersion());
					protocolWriter.Flush();
				}
				return protocolWriter;
			}

			public void processWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
				// Take ProtocolWriter value before closing it
				string fileToRead = (sender as ProcessBackgroundWorker).ProtocolWriter.FileName;
				try {
					List<BaseExchangeAction> actions = e.Argument as List<BaseExchangeAction>;

					(sender as ProcessBackgroundWorker).ExThreadRun = false;
					MyBackgroundWorker myWorker = null;
					(sender as ProcessBackgroundWorker).ExActions = new List<BaseExchangeAction>();

					for (int i = 0; i < actions.Count; i++) {
						actions[i].Protocol = (sender as ProcessBackgroundWorker).ProtocolWriter;
						if ((sender as ProcessBackgroundWorker).Continue) {
							if (actions[i].RunInExThread) {
								if ((sender as ProcessBackgroundWorker).ExThreadRun) {
									(sender as ProcessBackgroundWorker).ExActions.Add(actions[i]);
								} else {
									myWorker = (sender as ProcessBackgroundWorker).RunBackgroundWorker(myWorker, actions[i]);
								}
							} else {
								//Waiting task WaitToFinishThread
								while (actions[i].WaitToFinishThread && (sender as ProcessBackgroundWorker).ExThreadRun) {
									Thread.Sleep(100);
								}

								//adding events
								actions[i].OnInitAction +=
									new BaseExchangeAction.InitAction((sender
										as ProcessBackgroundWorker).action_OnInitAction);

								actions[i].OnNext +=
									new BaseExchangeAction.NextSubAction((sender
										as ProcessBackgroundWorker).action_OnNext);

								actions[i].OnProcessing +=
									new BaseExchangeAction.Processing((sender
										as ProcessBackgroundWorker).action_OnProcessing);

								actions[i].OnPreloading +=
									new BaseExchangeAction.Preloading((sender
										as ProcessBackgroundWorker).action_OnPreloading);

								actions[i].OnFinishAction +=
									new BaseExchangeAction.FinishAction((sender
										as ProcessBackgroundWorker).action_OnFinishAction);

								actions[i].OnFinishSubAction +=
									new BaseExchangeAction.FinishSubAction((sender
										as ProcessBackgroundWorker).action_FinishSubAction);


								//run action
								actions[i].RunAction();

								actions[i].RunCheckResult();
								// the actions name their end states in their own words; each is taken as what it means
								switch (actions[i].FinishState) {
									case EnumFinishState.Cancel:
									case EnumFinishState.CANCEL:
									case EnumFinishState.Canceled:
									case EnumFinishState.CANCELED:
									case EnumFinishState.Cancelled:
									case EnumFinishState.CANCELLED:
									case EnumFinishState.CanceledByImportAction:
									case EnumFinishState.UserCancel:
									case EnumFinishState.finUserBreak:
									case EnumFinishState.efsUserInterapt:
									case EnumFinishState.Aborted:
										while ((sender as ProcessBackgroundWorker).ExThreadRun) {
											if (!(sender as ProcessBackgroundWorker).CancellationPending) {
												(sender as ProcessBackgroundWorker).CancelAsync();
											}
											Thread.Sleep(100);
										}
										(sender as ProcessBackgroundWorker).Continue = false;
										(sender as ProcessBackgroundWorker).FinishState =
											EnumFinishState.Cancel;
										break;
									case EnumFinishState.Error:
									case EnumFinishState.error:
									case EnumFinishState.ERROR:
									case EnumFinishState.ErrorFinish:
									case EnumFinishState.ERROR_FINISH:
									case EnumFinishState.FAIL_FINISH:
									case EnumFinishState.Failed:
									case EnumFinishState.efsError:
									case EnumFinishState.efsFailure:
									case EnumFinishState.CriticalError:
									case EnumFinishState.Exception:
									case EnumFinishState.WithException:
									case EnumFinishState.Timeout:
									case EnumFinishState.Denied:
									case EnumFinishState.DeniedAcces:
									case EnumFinishState.CanceledWithError:
										while ((sender as ProcessBackgroundWorker).ExThreadRun) {
											if (!(sender as ProcessBackgroundWorker).CancellationPending) {
												(sender as ProcessBackgroundWorker).CancelAsync();
											}
											Thread.Sleep(100);
										}
										(sender as ProcessBackgroundWorker).FinishState =
												EnumFinishState.Error;
										(sender as ProcessBackgroundWorker).Error = actions[i].Error;
										(sender as ProcessBackgroundWorker).LastPhase = actions[i].LastPhase;
										(sender as ProcessBackgroundWorker).Continue = false;
										break;
									case EnumFinishState.Warning:
									case EnumFinishState.warning:
									case EnumFinishState.WarningFinish:
									case EnumFinishState.finWarnings:
									case EnumFinishState.OKWithErrors:
									case EnumFinishState.WITHERRORS:
									case EnumFinishState.FINISHEDWITHERROR:
										(sender as ProcessBackgroundWorker).FinishState =
												EnumFinishState.Warning;
										if (actions[i].Error != null)
											(sender as ProcessBackgroundWorker).Error = actions[i].Error;
										break;
								}
							}
							if (!((sender as ProcessBackgroundWorker).Continue)) break;
						}
					}
					// Return EnumFinishState
					ResultData FinishedResult = new ResultData();
					if ((sender as ProcessBackgroundWorker).FinishState == EnumFinishState.Unknown)
						(sender as ProcessBackgroundWorker).FinishState = EnumFinishState.OK;

					FinishedResult.Result = (sender as ProcessBackgroundWorker).FinishState;
					FinishedResult.Errors = this._UserData.ErrorTable;
					FinishedResult.Error = (sender as ProcessBackgroundWorker).Error;
					FinishedResult.Phase = (sender as ProcessBackgroundWorker).LastPhase;
					e.Result = FinishedResult;
				} finally {
					if ((sender as ProcessBackgroundWorker).ProtocolWriterSec != null)
						(sender as ProcessBackgroundWorker).ProtocolWriterSec.Close();
					(sender as ProcessBackgroundWorker).ProtocolWriter.Close();

					if ((sender as ProcessBackgroundWorker).WriteProtocolToDbEnabled)
						WriteProtocolToDB((sender as ProcessBackgroundWorker).FinishState, fileToRead,
							(sender as ProcessBackgroundWorker).ProtocolWriterSec != null ? (sender as ProcessBackgroundWorker).ProtocolWriterSec.FileName : null);
				}
			}

			private void WriteProtocolToDB(EnumFinishState totalstate, string protocolFile, string ProtocolSecFile) {
				try {
					SqlParameter[] p = new SqlParameter[5];

					p[0] = new SqlParameter("@strExchangeID", _UserData.ExchangerID);
					p[1] = new SqlParameter("@strProtocol", SqlDbType.NText);
					p[1].Value = System.IO.Win32.FileFunctions.ReadAllText(protocolFile, _UserData.AllowLongPathNames);

					//+++ v1.6
					p[2] = new SqlParameter("@strProtocolSec", SqlDbType.NText);
					p[2].Value = System.IO.Win32.FileFunctions.ReadAllText(ProtocolSecFile, _UserData.AllowLongPathNames);

					p[3] = new SqlParameter("@strDescription", _UserData.ExportType);
					p[4] = new SqlParameter("@intStatus", totalstate);
					_BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure,
							"sp_Exch_create_protocol", p);

					System.IO.Win32.FileFunctions.Delete(protocolFile, _UserData.AllowLongPathNames);
				} catch (Exception) {
				}
			}

			public void processWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
				if (e.UserState is DebugEventArgs) {
					if (OnDebug != null) {
						OnDebug(this, (DebugEventArgs)e.UserState);
					}
				} else {
					ProgressActionArgs progress;

					if (OnProgressChanged != null) {
						if (e.UserState is ProgressActionArgs)
							progress = e.UserState as ProgressActionArgs;
						OnProgressChanged(this, e);
					}

					if (e.UserState is InitActionArgs && OnInitAction != null)
						OnInitAction(e.UserState as InitActionArgs);
					else if (e.UserState is NextActionArgs && OnNextAction != null)
						OnNextAction(e.UserState as NextActionArgs);
					else if (e.UserState is ProgressPreloadingActionArgs && OnProgressPreloadAction != null)
						OnProgressPreloadAction(e.UserState as ProgressPreloadingActionArgs);
					else if (e.UserState is ProgressActionArgs && OnProgressAction != null)
						OnProgressAction(e.UserState as ProgressActionArgs);
					else if (e.UserState is FinishActionArgs && OnFinishAction != null)
						OnFinishAction(e.UserState as FinishActionArgs);
					else if (e.UserState is FinishSubActionArgs && OnFinishSubAction != null)
						OnFinishSubAction(e.UserState as FinishSubActionArgs);
				}
			}

			public void action_OnInitAction(BaseExchangeAction sender) {
				if (OnInitAction != null) {
					InitActionArgs intArg = null;

					intArg = new InitActionArgs();
					intArg.GuidAction = sender.Guid;
					intArg.MaxValue = sender.Count;

					if (sender is LocalExportAction)
						intArg.UserData = (sender as LocalExportAction).Table;

					if (sender is RemoteImportAction)
						intArg.UserData = (sender as RemoteImportAction).Table;

					if (sender is RemoteExportAction)
						intArg.UserData = (sender as RemoteExportAction).Table;

					if (sender is XslTransformAction)
						intArg.UserData = (sender as XslTransformAction).Table;

					OnInitAction(intArg);
				}
			}

			public void action_OnFinishAction(BaseExchangeAction sender) {
				if (OnFinishAction != null)
					OnFinishAction(new FinishActionArgs(sender.FinishState, sender.Guid));
			}

			public void action_OnNext(BaseExchangeAction sender, string ActionName,
				out bool Cancel, long Count, EnumFinishState PreviousState) {
				Cancel = false;

				if (OnNextAction != null) {
					NextActionArgs args = null;
					args = new NextActionArgs();
					args.Action = ActionName;
					args.MaxActionValue = Count;
					args.ParentGuid = sender.Guid;
					args.PreviousState = PreviousState;

					if (sender is LocalExportAction)
						args.Guid = (sender as LocalExportAction).Table[sender.Cursor].guid;
					if (sender is LocalImportAction)
						args.Guid = (sender as LocalImportAction).Table[sender.Cursor].Guid;
					if (sender is RemoteImportAction)
						args.Guid = (sender as RemoteImportAction).Table[sender.Cursor].Guid;
					if (sender is RemoteExportAction)
						args.Guid = (sender as RemoteExportAction).Table[sender.Cursor].guid;
					if (sender is XslTransformAction)
						args.Guid = (sender as XslTransformAction).Table[sender.Cursor].guid;

					OnNextAction(args);
					sender.CurrentGuid = args.Guid;
					Cancel = args.Cancel;
				}
			}

			public void action_OnProcessing(BaseExchangeAction sender,
				long Position, string Description, object Details, out bool Cancel) {
				Cancel = false;

				if (OnProgressAction != null) {
					ProgressActionArgs args = null;
					args = new ProgressActionArgs();
					args.Description = Description;
					args.Position = Position;
					args.Guid = sender.CurrentGuid;
					args.Details = Details;

					OnProgressAction(args);
					Cancel = args.Cancel;
				}
			}

			public void action_OnPreloading(BaseExchangeAction sender,
				long Position, long maxCount, string Description, out bool Cancel) {
				Cancel = false;

				if (OnProgressPreloadAction != null) {
					ProgressPreloadingActionArgs args = null;
					args = new ProgressPreloadingActionArgs();
					args.Description = Description;
					args.Position = Position;
					args.MaxCount = maxCount;
					args.Guid = sender.CurrentGuid;

					OnProgressPreloadAction(args);
					Cancel = args.Cancel;
				}
			}

			private void InitUploadFiles(long Count) {
				if (OnInitAction != null) {
					InitActionArgs args = new InitActionArgs();
					args.MaxValue = (int)Count;
					OnInitAction(args);
				}
			}

			private void InitDownloadFiles(long Count) {
				if (OnInitAction != null) {
					InitActionArgs args = new InitActionArgs();
					args.MaxValue = (int)Count;
					OnInitAction(args);
				}
			}

			/// <summary>
			/// Run for save LID and GUID in bcUserManager.exe.config - SQL procedure sp_update_isobject_versioninfo
			/// </summary>
			/// <param name="dst">DataSet with LID and GUID table</param>
			private void UpdateClientDB(DataSet dst) {
				try {
					int i;
					SqlParameter[] param = new SqlParameter[4];
					DurationActionArgs durActionArgs = null;

					if (dst.Tables.Count > 0) {
						if (OnInitAction != null) {
							InitActionArgs initArgs = new InitActionArgs();
							initArgs.MaxValue = dst.Tables[0].Rows.Count;
							OnInitAction(initArgs);
						}

						if (OnDurationAction != null) durActionArgs = new DurationActionArgs();

						int ColVersion = dst.Tables[0].Columns["intVersion"].Ordinal;
						int ColIsType = dst.Tables[0].Columns["intISobjectType"].Ordinal;
						int ColExtId = dst.Tables[0].Columns["strExternalID"].Ordinal;
						int ColPrimKey = dst.Tables[0].Columns["intIDServerPrimaryKey"].Ordinal;

						for (i = 0; i < dst.Tables[0].Rows.Count; i++) {
							param[0] = new SqlParameter("@intServerVersionID",
								dst.Tables[0].Rows[i][ColVersion]);
							param[1] = new SqlParameter("@intIDISobjectType",
								dst.Tables[0].Rows[i][ColIsType]);
							param[2] = new SqlParameter("@strExternalID",
								dst.Tables[0].Rows[i][ColExtId]);
							param[3] = new SqlParameter("@intServerPrimaryKey",
								dst.Tables[0].Rows[i][ColPrimKey]);

							this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure,
									"sp_update_isobject_versioninfo", param);

							if ((OnDurationAction != null) && (i % 100 == 0)) {
								durActionArgs.Position = i;
								OnDurationAction(durActionArgs);
							}
						}

						if (OnFinishAction != null) OnFinishAction(new FinishActionArgs(EnumFinishState.OK));
					}
				} catch (Exception ex) {
					throw ex;
				}
			}

		#endregion

		/// <summary>
		/// Get connectionstring from section 'Storeroom' in configuration file from parameters
		/// </summary>
		/// <param name="cfgMan">ConfigManager</param>
		/// <param name="storeroom">ID of storeroom</param>
		/// <returns>Connectionstring for SQLServer</returns>
		private static string GetConnectionString(ConfigManager cfgMan, string storeroom) {
			//+++ v1.6
			string ConnectionString = cfgMan.ReadValue(storeroom, "CS");

			ConnectionString = ConnectionString.Replace("%SQLSERVER%",
				cfgMan.ReadValue(storeroom, "SQLSERVER"));

			ConnectionString = ConnectionString.Replace("%DATABASENAME%",
				cfgMan.ReadValue(storeroom, "DATABASENAME"));

			ConnectionString = ConnectionString.Replace("%UID%",
				cfgMan.ReadValue(storeroom, "UID"));

			ConnectionString = ConnectionString.Replace("%PWD%",
				cfgMan.ReadValue(storeroom, "PWD"));

			return ConnectionString;
		}

		/// <summary>
		/// Init Core object
		/// </summary>
		/// <param name="ConnectionString">Connection string to SQLServerdatabase</param>
		/// <param name="BusinessConfigPath">Path to configuration file</param>
		/// <param name="LogDir">Path to directory for logs</param>
		/// <param name="CacheDir">Path to directory for cache</param>
		private BusinessCore InitBusinessCore(string ConnectionString,
			string BusinessConfigPath, string LogDir, string CacheDir, string personalDataKeyPassword, ConfigManager cfgManager, 
			EnumExchangeMethod exchMethod) {
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(ConnectionString);

			if (exchMethod == EnumExchangeMethod.TestConnection || exchMethod == EnumExchangeMethod.TestFTP)
				csb.ApplicationName = "inShopTestConnection";
			else
				csb.ApplicationName = "inShopDataEchanger";

			ConnectionString = csb.ConnectionString;

			LogObject logObj = new LogObject(true, LogDir);
			logObj.MinimalMessagePriority = 10;
			CacheManager CacheMan = new CacheManager("cacheempty", null);
			CacheMan.CacheDirectory = CacheDir;
			DBEngine DBEngineMod = new DBEngine(ConnectionString, personalDataKeyPassword, logObj, (PerformanceCounterProvider) null);
			Hashtable initParams = new Hashtable();
			initParams.Add("ConfigPath", BusinessConfigPath);
			_BusinessCore = new BusinessCore(DBEngineMod, logObj, CacheMan, initParams);
			_BusinessCore.FileRemovers = new Designer.FilesRemoving.ManagerFileRemover(DBEngineMod);


			_BusinessCore.ForExchange = true;

			if (cfgManager != null) {
				createCryptoProvider(this._BusinessCore, cfgManager);
			}

			return _BusinessCore;
		}

		private IInShopCryptoProvider createCryptoProvider(BusinessCore BusinessCore, ConfigManager ConfigManager) {
			try {
				String tmpType = ConfigManager.ReadValue("Shop.CryptoProvider", "Type");

				if (String.IsNullOrEmpty(tmpType))
					tmpType = "IInShopCryptoProvider";

				String tmpAssembly = ConfigManager.ReadValue("Shop.CryptoProvider", "Assembly");

				if (tmpType.Contains(",")) {
					String[] tmpSingleValues = tmpType.Split(new Char[] { ',' });

					if (tmpSingleValues.Length > 1) {
						tmpType = tmpSingleValues[0].Trim();

						if (String.IsNullOrEmpty(tmpAssembly))
							tmpAssembly = tmpSingleValues[1].Trim();
					}
				}

				if (!String.IsNullOrEmpty(tmpAssembly)) {
					ObjectHandle tmpHandle = Activator.CreateInstance(tmpAssembly, tmpType);

					if (tmpHandle != null) {
						IInShopCryptoProvider tmpProvider = tmpHandle.Unwrap() as IInShopCryptoProvider;
						if (tmpProvider != null)
							tmpProvider.Initialize(BusinessCore, this);

						BusinessCore.CryptoProvider = tmpProvider;
					}
				}

				return null;
			} catch (Exception ex) {
				BusinessCore.WriteMessage("Exception initializing CryptoProvider: " + ex.Message, LogLevels.logERROR, LogRequestType.Info);
				return null;
			}
		}

		/// <summary>
		/// Login to Core
		/// </summary>
		/// <param name="User">User name</param>
		/// <param name="Password">Password</param>
		private void LoginToCore(string User, string Password) {

			// Login to BussinesCore
			Session sess = _BusinessCore.Login(User, Password);

			// If you are circumventing BusinessCore.UserNest via Session.UserNest to file DataTable,
			// you must assign common type to BusinessCore.UserNest.
			Nest nest = _BusinessCore.GetNest("Server");

			//Assign Nest
			sess.UserNest = nest;
		}

		/// <summary>
		/// Connect to Core with existing session
		/// </summary>
		/// <param name="IDSession">Session ID from CORE</param>
		private void ConnectionCore(int IDSession) {
			Session sess = _BusinessCore.ConnectSession(IDSession);

			// If you are circumventing BusinessCore.UserNest via Session.UserNest to file DataTable,
			// you must assign common type to BusinessCore.UserNest.
			Nest nest = _BusinessCore.GetNest("Server");

			//Assign Nest
			sess.UserNest = nest;
		}

		// Init transporter
		private DataTransporter InitTransporter() {
			InitExchangeEncryption();
			return new DataTransporter(_UserData);
		}

		/// <summary>
		/// When the shop database keeps personal data encrypted, the protected fields of the exchange
		/// are encrypted too, with a key made for this exchange (the transporter hands it to the shop).
		/// </summary>
		private void InitExchangeEncryption() {
			_UserData.IsExchangeEncryption = _BusinessCore.IsDataEncrypted;
			if (_UserData.IsExchangeEncryption) {
				byte[] key = new byte[32];
				using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
					rng.GetBytes(key);
				_UserData.ExchangeEncryptionKey = key;
			}
		}

		#region old EventHandling
		public event InitAction OnInitAction;
		
		public event NextAction OnNextAction;

		public event DurationAction OnDurationAction;

		public event EventHandler<ActionsCreatedEventArgs> OnActionsCreated;

		public event ProgressAction OnProgressAction;

		public event ProgressPreloadingAction OnProgressPreloadAction;

		public event FinishAction OnFinishAction;

		public event FinishSubAction OnFinishSubAction;
		#endregion

		void IDisposable.Dispose() {
			_BusinessCore.DBEngineMod.DisposeConnection();
		}

		// Assigns this exchanger's handlers to the events of the action
		private void AssignEventMethods(BaseExchangeAction action) {
			action.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
			action.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
			action.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
			action.OnProcessing += new BaseExchangeAction.Processing(action_OnProcessing);
			action.OnPreloading += new BaseExchangeAction.Preloading(action_OnPreloading);
		}

		private List<BaseExchangeAction> GetActionList(EnumExchangeMethod exchangeMethod, ExchangeConfig exchCfg) {
			return this.GetActionList(exchangeMethod, exchCfg, null);
		}

		private List<BaseExchangeAction> GetActionList(EnumExchangeMethod exchangeMethod, ExchangeConfig exchCfg, ExchangeConfig exchCfgImport) {

			List<BaseExchangeAction> coll = new List<BaseExchangeAction>();
			BaseExchangeAction act;

			switch (exchangeMethod) {
				case EnumExchangeMethod.DataCheck:
					break;
				#region Standart Exchange
				case EnumExchangeMethod.Upload:
					coll.Add(new DataCheckAction(_BusinessCore, _UserData));

					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new DBFileExportAction(_UserData, _BusinessCore);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new UploadDataAction(datatransfer, _UserData);
					coll.Add(act);

					act = new RemoteImportAction(datatransfer, _UserData, exchCfg);
					coll.Add(act);

					act = new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore);
					coll.Add(act);

					act = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
					act.WaitToFinishThread = true;
					coll.Add(act);

					if (_UserData.SendNewsLetter) {
						act = new MailingAction(datatransfer, _UserData);
						act.WaitToFinishThread = true;
						coll.Add(act);
					}
					break;
				case EnumExchangeMethod.UploadStore:
					// priprava dat v DB
					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					coll.Add(act);

					// nahrani dat do tablet+xmlfile sl. tablet
					act = new UploadDataAction(datatransfer, _UserData);
					coll.Add(act);

					//import dat na serveru
					act = new RemoteImportAction(datatransfer, _UserData, exchCfg);
					coll.Add(act);


					act = new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore);
					coll.Add(act);

					act = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
					FinishUploadAction finuploadAct = act as FinishUploadAction;

					finuploadAct.DisableUpdateISObject = true;
					act.WaitToFinishThread = true;
					coll.Add(finuploadAct);
					break;
				case EnumExchangeMethod.WebCopy:
					coll.Add(new PageDownloadAction(_UserData, datatransfer));
					break;
				case EnumExchangeMethod.Download:
					coll.Add(new DataCheckAction(_BusinessCore, _UserData));
					if (UserData.ExportType.ToLower().Contains("orders")) {	// nacitaji se informace o vyrizeni aukci
						CreateOrdersFromAuctions newStep = new CreateOrdersFromAuctions(_BusinessCore, _UserData);
						coll.Add(newStep);
					}
					act = new RemoteExportAction(_UserData, datatransfer, exchCfg);
					coll.Add(act);

					_BusinessCore.ImportFromServer = true;
					act = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new DownloadFilesAction(_UserData, exchCfg);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfg);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, this._ImportErrorTable);
					act.WaitToFinishThread = true;
					coll.Add(act);

					if (_UserData.CopyDownloadedXMLs) {
						if (!String.IsNullOrEmpty(_UserData.CopyDownloadedXMLsDestDir)) {
							act = new CopyDownloadedFilesAction(_UserData, exchCfg);
							act.WaitToFinishThread = true;
							coll.Add(act);
						}
					}
					break;
				case EnumExchangeMethod.OnlyExportFromDB:
					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					coll.Add(act);

					if (_UserData.ExportFileType != ExportFileType.XML) {
						act = new ConvertToCSVAction(_UserData, exchCfg, _BusinessCore);
						coll.Add(act);
					}

					if (_UserData.WithPictures) {
						act = new DBFileExportToDir(_UserData, _BusinessCore);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishLocalExportAction(_UserData);
					coll.Add(act);
					break;
				case EnumExchangeMethod.ExportFromInShopToES:
					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					coll.Add(act);

					if (_UserData.ExportFileType != ExportFileType.XML) {
						act = new ConvertToCSVAction(_UserData, exchCfg, _BusinessCore);
						coll.Add(act);
					}

					if (_UserData.WithPictures) {
						act = new DBFileExportToDir(_UserData, _BusinessCore);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishLocalExportAction(_UserData);
					coll.Add(act);

					act = new ExportFromInshopToES(_UserData, exchCfg, _BusinessCore);
					coll.Add(act);

					break;
				case EnumExchangeMethod.OnlyImportToDB:
					if (_UserData.ExportFileType != ExportFileType.XML) {
						act = new CSVTransform(_BusinessCore, _UserData, exchCfg, this._ImportErrorTable);
						coll.Add(act);
					}

					act = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfg);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, this._ImportErrorTable);
					FinishDownloadAction finAct = (FinishDownloadAction)act;
					finAct.WaitToFinishThread = true;
					finAct.OnlyFromFile = true;
					finAct.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);
					coll.Add(act);
					break;
				case EnumExchangeMethod.ImportFromESToInShop:
					act = new ImportFromESToInshop(_UserData, exchCfg, _BusinessCore);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new ImportDownloadFilesWaiting(_UserData, exchCfg, _BusinessCore);
						coll.Add(act);
					}

					act = new LocalImportAction(_UserData, exchCfg, _BusinessCore, this._ImportErrorTable);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfg);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, this._ImportErrorTable);
					FinishDownloadAction finAct1 = (FinishDownloadAction)act;
					finAct1.WaitToFinishThread = true;
					finAct1.OnlyFromFile = true;
					finAct1.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);
					coll.Add(act);
					break;
				case EnumExchangeMethod.TestConnection:
					act = new TestConnectionAction(datatransfer, _UserData, false);
					coll.Add(act);

					break;
				case EnumExchangeMethod.TestFTP:
					act = new TestConnectionAction(datatransfer, _UserData, true);
					coll.Add(act);

					break;
				case EnumExchangeMethod.CompleteMailing:
					_UserData.CompleteMailing = true;
					act = new MailingAction(datatransfer, _UserData);
					coll.Add(act);
					break;
				case EnumExchangeMethod.SendNewMailing:
					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					coll.Add(act);

					act = new UploadDataAction(datatransfer, _UserData);
					(act as UploadDataAction).AlreadyLogin = true;
					coll.Add(act);

					act = new RemoteImportAction(datatransfer, _UserData, exchCfg);
					coll.Add(act);

					_UserData.WithPictures = true;


					act = new DBFileExportAction(_UserData, _BusinessCore);
					act.RunInExThread = !MultiThreadingDisabled;
					coll.Add(act);

					_UserData.ExportType = "MAILING";

					act = new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore);
					coll.Add(act);

					act = new MailingAction(datatransfer, _UserData);
					coll.Add(act);
					break;
				case EnumExchangeMethod.DownloadAuctions:
					act = new RemoteExportAction(_UserData, datatransfer, exchCfg);
					coll.Add(act);

					_BusinessCore.ImportFromServer = true;
					act = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
					coll.Add(act);

					act = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
					coll.Add(act);

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
					act.WaitToFinishThread = true;
					coll.Add(act);
					break;
				case EnumExchangeMethod.UploadAuctions:
					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					coll.Add(act);

					act = new UploadDataAction(datatransfer, _UserData);
					(act as UploadDataAction).AlreadyLogin = true;
					coll.Add(act);

					act = new RemoteImportAction(datatransfer, _UserData, exchCfg);
					coll.Add(act);

					act = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
					coll.Add(act);

					act = new AuctionPublishAction(_BusinessCore, _UserData);
					act.WaitToFinishThread = true;
					coll.Add(act);
					break;
				case EnumExchangeMethod.DownloadPasswordHashes:
					act = new RemoteExportAction(_UserData, datatransfer, exchCfg);
					coll.Add(act);

					_BusinessCore.ImportFromServer = true;
					act = new DownLoadDataAction(_UserData, datatransfer, exchCfg);
					coll.Add(act);

					act = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
					coll.Add(act);

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
					act.WaitToFinishThread = true;
					coll.Add(act);
					break;

				case EnumExchangeMethod.SendMailingConfig:
					// Config mailingu
					coll.Add(new LocalExportAction(_BusinessCore, _UserData, exchCfg));
					UploadDataAction uploadAct;

					uploadAct = new UploadDataAction(datatransfer, _UserData);
					uploadAct.AlreadyLogin = true;
					coll.Add(uploadAct);

					coll.Add(new RemoteImportAction(datatransfer, _UserData, exchCfg));
					break;
				#endregion
				#region HomeOffice Exchange
				case EnumExchangeMethod.Synchronisation:
					coll.Add(new DataCheckAction(_BusinessCore, _UserData));
					act = new LocalExportAction(_BusinessCore, _UserData, exchCfg);
					((LocalExportAction)act).ForceDirection = EnumExchangeDirect.Export;
					coll.Add(act);
					if (_UserData.WithPictures) {
						act = new DBFileExportAction(_UserData, _BusinessCore);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}
					act = new UploadDataAction(datatransfer, _UserData);
					(act as UploadDataAction).AlreadyLogin = true;
					coll.Add(act);

					act = new RemoteImportAction(datatransfer, _UserData, exchCfg);
					coll.Add(act);

					act = new FinishUploadAction(datatransfer, _UserData, exchCfg, _BusinessCore);
					act.WaitToFinishThread = true;
					coll.Add(act);

					coll.Add(new RemotePregenerateAction(datatransfer, _UserData, _BusinessCore));

					_BusinessCore.ImportFromServer = true;
					act = new RemoteExportAction(_UserData, datatransfer, exchCfgImport);
					((RemoteExportAction)act).ForceDirection = EnumExchangeDirect.Import;
					coll.Add(act);
					if (_UserData.WithPictures) {
						act = new DownloadFilesAction(_UserData, exchCfgImport);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}
					act = new DownLoadDataAction(_UserData, datatransfer, exchCfgImport);
					coll.Add(act);

					act = new LocalImportAction(_UserData, exchCfgImport, _BusinessCore, _ImportErrorTable);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfgImport);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
					act.WaitToFinishThread = true;
					act.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);
					coll.Add(act);

					if (_UserData.SendNewsLetter) {
						act = new MailingAction(datatransfer, _UserData);
						act.WaitToFinishThread = true;
						coll.Add(act);
					}
					break;
				#endregion

				#region Other

				// CSV -> XML transformation
				case EnumExchangeMethod.DataTransformation:
					coll.Add(new XslTransformAction(_UserData));
					break;

				// Import of demo data
				case EnumExchangeMethod.DemoData:
					act = new LocalImportAction(_UserData, exchCfg, _BusinessCore, _ImportErrorTable);
					coll.Add(act);

					if (_UserData.WithPictures) {
						act = new UploadDBFilesAction(_UserData, _BusinessCore, exchCfgImport);
						act.RunInExThread = !MultiThreadingDisabled;
						coll.Add(act);
					}

					act = new FinishDownloadAction(_BusinessCore, _UserData, datatransfer, _ImportErrorTable);
					act.WaitToFinishThread = true;
					((FinishDownloadAction)act).OnlyFromFile = true;
					act.OnCheckResult += new BaseExchangeAction.CheckResult(CheckServerSyncResult);
					coll.Add(act);
					break;
				#endregion
			}
			return coll;
		}

		public event SyncImportError OnSyncImportError;

		/// <summary>
		/// Checks whether there is an operation running (called from the Manager).
		/// </summary>
		/// <param name="isRemoteExchange">
		/// True if further processing of detected remove Exchange is needed.
		/// </param>
		/// <param name="hostnames">List of hostnames for remote Exchanges. If no remote Exchange is found, this value is null.</param>
		/// <returns>True if an exchange is running; false otherwise</returns>
		public bool ExchangeAlreadyRuning(out bool isRemoteExchange, out List<string> hostnames, ILogger logger) {
			isRemoteExchange = false;
			hostnames = null;
			bool result = _ActionRuning;
			if (!result) {
				CheckConnection connTest = new CheckConnection(_BusinessCore.DBEngineMod);
				List<string> remoteList = connTest.GetExchangeCount(logger);
				result = (remoteList.Count > 1);
				hostnames = remoteList;
				if (result) isRemoteExchange = true;
			}
			return result;
		}

		// Vraci true, pokud je v nastaveni importu nastaven export do e-shopu
		public bool IsESEnabled() {
			bool result = false;
			GlobalSettSection objESSettings = _BusinessCore.GetGlobalSettSection("ESSETTINGS");
			if (objESSettings != null) {
				object tmpResult = objESSettings.FindValue("ESSETTINGS", "ESEnabled");
				if (tmpResult != null && tmpResult is Boolean)
					result = (Boolean)tmpResult;

				if (result) {
					tmpResult = objESSettings.FindValue("ESSETTINGS", "DEFLANG");
					if (tmpResult != null)
						UserData.IDSelectedLanguage = _BusinessCore.GetISObjectByExternalID(_BusinessCore.GetISObjectType(11), tmpResult.ToString()).PrimaryKey;
				}
			}
			return result;
		}

		public void CheckServerSyncResult(BaseExchangeAction Action) {
			if (OnSyncImportError != null)
				OnSyncImportError(((FinishDownloadAction)Action).UserData.ErrorTable);
		}

		[Serializable]
		public class ActionInfoList : List<ActionInfo> {
			public ActionInfo FindGuid(Guid value) {
				foreach (ActionInfo action in this) {
					if (action.GUID.Equals(value))
						return action;
				}
				return null;
			}

			public ActionInfo FindGuidDeep(Guid value) {
				foreach (ActionInfo action in this) {
					ActionInfo res = action.FindSubactionGuid(value);

					if (res != null)
						return res;
				}
				return null;
			}
		}

		[Serializable]
		public class ActionInfo {
			public Guid GUID;
			public Guid ParentGUID;
			public string Name;
			public string Label;
			public long MaxValue = -1;
			public ActionInfoList Subactions;

			public ActionInfo(BaseExchangeAction action) {
				GUID = action.Guid;
				Name = action.GetType().Name;

				// Exchange tables
				List<ObjectTable> exchangeTable = null;
				// Import tables
				List<ImportObjectTable> importTable = null;

				// Only local exporter
				if (action is LocalExportAction) {
					exchangeTable = (action as LocalExportAction).Table;
				} else
				// Only local importer
				if (action is LocalImportAction) {
					importTable = (action as LocalImportAction).Table;
				} else
				// Only remote exporter
				if (action is RemoteExportAction) {
					exchangeTable = (action as RemoteExportAction).Table;
				} else
				// Only remote importer
				if (action is RemoteImportAction) {
					importTable = (action as RemoteImportAction).Table;
				} else
				// Only XSLT exporter
				if (action is XslTransformAction) {
					exchangeTable = (action as XslTransformAction).Table;
				}

				// Is exchange export table
				if (exchangeTable != null) {
					Subactions = new ActionInfoList();

					foreach (ObjectTable tbl in exchangeTable) {
						ActionInfo newAction = new ActionInfo(tbl);
						newAction.ParentGUID = action.Guid;
						this.Subactions.Add(newAction);
					}
				}

				// Is importtable
				if (importTable != null) {
					Subactions = new ActionInfoList();

					foreach (ImportObjectTable tbl in importTable) {
						ActionInfo newAction = new ActionInfo(tbl);
						newAction.ParentGUID = action.Guid;
						this.Subactions.Add(newAction);
					}
				}
			}

			public ActionInfo(ObjectTable table) {
				this.GUID = table.guid;
				this.Name = table.ConfigName;
				this.Label = table.Description;
			}

			public ActionInfo(ImportObjectTable importTable) {
				this.GUID = importTable.Guid;
				this.Name = importTable.ConfigName;
				this.Label = importTable.Description;
			}

			internal ActionInfo FindSubactionGuid(Guid value) {
				if (GUID.CompareTo(value) == 0)
					return this;

				if (Subactions != null) {
					foreach (ActionInfo action in Subactions) {
						ActionInfo res = action.FindSubactionGuid(value);

						if (res != null)
							return res;
					}
				}

				return null;
			}
		}

		/// <summary>
		///  This class store information about object for export and count of exported isobject
		/// </summary>
		public class ObjectTable {
			/// <summary>
			/// Reference to action cell.
			/// </summary>
			public Guid guid;
			/// <summary>
			/// Name of action.
			/// </summary>
			public string ConfigName = String.Empty;
			/// <summary>
			/// Visible of action (html text).
			/// </summary>
			public string Description;
			/// <summary>
			/// Total units for this action.
			/// </summary>
			public long MaxCount = System.Int32.MinValue;
			public string DescriptionID;

			/// <summary>
			/// Current count of processed isobject.
			/// </summary>
			public long position = 0;

			public ObjectTable(string name) {
				ConfigName = name;
			}

			//+++ v1.6
			public ObjectTable() {
			}
		}

		/// <summary>
		/// This class store information about object for import and count saved isobject to BusinessCore (DB)
		/// </summary>
		public class ImportObjectTable {
			/// <summary>
			/// Reference to action cell.
			/// </summary>
			public Guid Guid;
			/// <summary>
			/// Name of action.
			/// </summary>
			public string ConfigName = String.Empty;
			/// <summary>
			/// Visible of action (html text).
			/// </summary>
			public string Description;
			public string UniqueImportTag;
			public Boolean Skip;
			/// <summary>
			/// Saved isobject without errors
			/// </summary>
			public int SuccessUpdate = 0;
			/// <summary>
			/// Current count of isobject with errors.
			/// </summary>
			public int UnSuccessUpdate = 0;
			/// <summary>
			/// Saved isobject without errors
			/// </summary>
			public int SuccessInserted = 0;
			/// <summary>
			/// Current count of isobject with errors.
			/// </summary>
			public int UnSuccessInserted = 0;
			/// <summary>
			/// Owerall count of all isobject for save to DB.
			/// </summary>
			public int CountForUpdate = System.Int32.MinValue;
			/// <summary>
			/// Owerall count of all isobject for save to DB.
			/// </summary>
			public int CountForInsert = System.Int32.MinValue;
			/// <summary>
			/// Actual row #
			/// </summary>
			public int Updated = 0;
			/// <summary>
			/// Actual row #
			/// </summary>
			public int Inserted = 0;
			/// <summary>
			/// Current count of saved isobject with errors.
			/// </summary>
			public int MaxProgress = System.Int32.MinValue;

			public int Position = 0;
			public int PreloadingPosition = 0;
			public int PreloadingMaxCount = 0;
			public int State = 0;

			public ImportObjectTable(string name) {
				ConfigName = name;
			}
		}

		public class InitActionArgs : System.EventArgs {
			/// <summary>
			/// Reference to action cell.
			/// </summary>
			public Guid GuidAction;
			/// <summary>
			/// Total units for this action.
			/// </summary>
			public int MaxValue;
			
			public bool Cancel;
			public object UserData;

			public readonly AutoResetEvent InitFinishedSignal = new AutoResetEvent(false);
		}

		public class ImportInitActionArgs : InitActionArgs {
			public List<ImportObjectTable> Table = new List<ImportObjectTable>();
		}

		public class ExportInitActionArgs : InitActionArgs {
			public List<ObjectTable> Table = new List<ObjectTable>();
		}

		/// <summary>
		/// Max value is set or changed
		/// </summary>
		[Serializable]
		public class MaxActionValueSetEventArgs : System.EventArgs {
			public Guid GuidAction;
			public long MaxValue;
		}

		/// <summary>
		/// Event is used for showing splash screen in Manager
		/// </summary>
		[Serializable]
		public class ActionsCreatedEventArgs : EventArgs {
			/// <summary>
			/// Puts here one or more(now unused) actions which will run in event
			/// </summary>
			public ActionInfoList Actions;

			public ActionsCreatedEventArgs(List<BaseExchangeAction> actions) {
				Actions = new ActionInfoList();
				foreach (BaseExchangeAction action in actions) {
					ActionInfo ai = new ActionInfo(action);
					Actions.Add(ai);
				}
			}
		}


		public class NextActionArgs : System.EventArgs {
			public string Action;
			/// <summary>
			/// Maximum value
			/// </summary>
			public long MaxActionValue;

			private Guid _Guid;
			public Guid Guid {
				get {
					return _Guid;
				}
				set {
					_Guid = value;
				}
			}

			public object UserData;
			public bool Cancel;

			public EnumFinishState PreviousState;
			public Guid ParentGuid;

		}

		public class FinishSubActionArgs : System.EventArgs {
			public EnumFinishState State;
			public bool Cancel;
			public Guid ParentGuid;

			private Guid _Guid;
			public Guid Guid {
				get {
					return _Guid;
				}
				set {
					_Guid = value;

				}
			}
		}

		/// <summary>
		/// Progress of action event
		/// </summary>
		public class ProgressActionArgs : System.EventArgs {
			/// <summary>
			/// Current position.
			/// </summary>
			public long Position;
			/// <summary>
			/// Description.
			/// </summary>
			public string Description;
			/// <summary>
			/// Cancel actual action.
			/// </summary>
			public bool Cancel;
			/// <summary>
			/// Action reference.
			/// </summary>
			public Guid Guid;
			public object Details;
		}
		/// <summary>
		/// Progress of action event at preloading subaction.
		/// </summary>
		public class ProgressPreloadingActionArgs : ProgressActionArgs {
			/// <summary>
			/// Max value.
			/// </summary>
			public long MaxCount;
		}

		public class DurationActionArgs : System.EventArgs {
			public int Position;
			public bool Cancel;
			public string Description;
		}

		public class FinishActionArgs : System.EventArgs {
			public EnumFinishState FinishState = EnumFinishState.Unknown;
			public string Description = String.Empty;
			public Guid Guid;

			public FinishActionArgs(EnumFinishState state) : this(state, Guid.NewGuid(), null) {
			}

			public FinishActionArgs(EnumFinishState state, Guid guid) : this(state, guid, null) {
			}

			public FinishActionArgs(EnumFinishState state, string description) : this(state, Guid.NewGuid(), description) {
			}

			public FinishActionArgs(EnumFinishState state, Guid guid, string description) {
				FinishState = state;
				Guid = guid;
				Description = description;
			}
		}
	}
}
