/*
 * Installs and upgrades the application's SQL Server database. It runs SQL scripts split at GO
 * lines, feeds XML seed files to stored procedures, imports further data through exchange actions
 * and applies XML SQL patches that carry a hash check and are recorded in a tracking table. It
 * also registers plug-in assemblies and rehashes account passwords. One BusinessCore, built from a
 * config file or passed in, is the shared database and session handle, while the InstallDir and
 * _UserData fields carry paths and exchange settings from the entry points down to the helpers.
 * Install and upgrade entry points put object scripts, seed data and the version row in one
 * transaction, then run data imports and password rehashing after it commits. Progress goes out
 * through OnProgressInstall as value/maximum pairs whose maximum is computed up front from script
 * line counts plus OTHER_ACTIONS.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Globalization;

//DLL
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Modules;
using System.Collections.Generic;
using System.Security.Cryptography;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Utils;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// Instance fields are shared by every entry point. InstallDir is overwritten by each public
  /// method before the helpers read it. _UserData is only created by the config-file constructor,
  /// UpgradeServerData and InstallTemplates, so methods that read _UserData.InstallDBDir expect one
  /// of those to have run first on this instance.
  /// </summary>
  public class InshopInstaller
  {

    /// <summary>
    /// Value is the current step and Max is the total for the current phase. Description is one of
    /// the phase texts declared below. Subscribers get the calls on the thread that runs the
    /// install.
    /// </summary>
    public delegate void ProgressInstall(int Value, int Max, string Description);
    public event ProgressInstall OnProgressInstall;
    /// <summary>
    /// Three-part database or application version plus the DataSuccess flag read from APP_Version.
    /// The default value 0.0.0 is what the Empty property and CheckVersion treat as "no version".
    /// </summary>
    public struct VersionInfo {
      public int MajorVersion;
      public int MinorVersion;
      public int SubVersion;
      public bool DataSuccess;

      /// <summary>
      /// A struct constructor must assign every field, so DataSuccess is set to false explicitly
      /// here.
      /// </summary>
      public VersionInfo(int major, int minor, int sub) {
        this.MajorVersion = major;
        this.MinorVersion = minor;
        this.SubVersion = sub;
        this.DataSuccess = false;
      }

      /// <summary>
      /// True only when all three parts are zero. InstallOtherData uses it to leave
      /// _UserData.DBVersion untouched when a caller passes new VersionInfo(), as UpgradeData(user,
      /// password) does.
      /// </summary>
      public bool Empty {
        get {
          return ((MajorVersion == 0) && (MinorVersion == 0) && (SubVersion == 0));
        }
      }

      public override string ToString() {
        return MajorVersion.ToString() + "." + MinorVersion.ToString() + "." + SubVersion.ToString();
      }

      public static VersionInfo FromString(string value) {
        if (string.IsNullOrEmpty(value))
          throw new FormatException("Version is not in correct format: " + value);

        string[] parts = value.Split('.');
        if (parts.Length < 3 || parts.Length > 4)
          throw new FormatException("Version is not in correct format: " + value);

        return new VersionInfo() {
          MajorVersion = Convert.ToInt32(parts[0]),
          MinorVersion = Convert.ToInt32(parts[1]),
          SubVersion = Convert.ToInt32(parts[2])
        };
      }

      /// <summary>
      /// Compares part by part and stops at the first difference. For example 2.10.0 against 2.9.5
      /// decides on minor 10 &gt; 9 and returns a positive value without looking at the sub
      /// version. A zero result means all three parts match, and DataSuccess is not compared.
      /// </summary>
      public int CompareTo(VersionInfo item) {
        int ret = MajorVersion.CompareTo(item.MajorVersion);
        if (ret == 0) {
          ret = MinorVersion.CompareTo(item.MinorVersion);
          if (ret == 0)
            ret = SubVersion.CompareTo(item.SubVersion);
        }
        return ret;
      }

    }

    /// <summary>
    /// File names are resolved against InstallDir. SQL_UPGRADEDB is only a prefix: upgrade scripts
    /// are found as upgradedb*.sql and their version is parsed from the rest of the name, as in
    /// upgradedb2_5_17.sql.
    /// </summary>
    const string SQL_INSTALLDB = "installdb.sql";
    const string SQL_INSTALLDBKEYS = "installdbkeys.sql";
    const string SQL_OBJECTSDB = "objectsdb.sql";
    const string SQL_UPGRADEDB = "upgradedb";
    const string SQL_FULLTEXTDB = "fulltextdb.sql";
    const string XML_ISOBJECTTYPES = "isobjecttype.xml";
    const string XML_DSGGRID = "DSG_Grid.xml";
    const string XML_DSGGRIDCOLUMN = "DSG_GridColumn.xml";
    const string XML_DSGFILTERCONSTRAINT = "DSG_Filters_Constraints.xml";
    const string XML_DSGFILTERS = "DSG_Filters.xml";
    const string XML_DSGFILTERSCONDITIONS = "DSG_Filters_Conditions.xml";
    const string XML_DSGFILTERSLEVELS = "DSG_Filters_Levels.xml";
    const string XML_RESTRICTIONS = "GlobalRestrictions.xml";

    /// <summary>
    /// Fixed number of progress steps besides script lines. InstallStartData advances the counter
    /// exactly thirteen times, and install and upgrade add this value to the line counts when they
    /// compute the progress maximum.
    /// </summary>
    const int OTHER_ACTIONS = 13;//pocet akci na zapisu dat //Konfigurace 1 + servra 4 + System 8

    /// <summary>
    /// Phase texts passed as Description to OnProgressInstall: creating objects, creating keys,
    /// writing data and rehashing passwords.
    /// </summary>
    const string INSTALLOBJECTS = "Vytvářím objekty databáze...";
    const string INSTALLINGKEYS = "Vytvářím šifrovací klíče...";
    const string WRITEDATA = "Zapisuji data aplikace...";
    const string REHASHINGPASSWORDS = "Zabezpečuji hesla...";


    /// <summary>
    /// One patch read from a patchsql*.xml file. ApplySqlPatches and ApplySqlPatch run it only when
    /// the current version lies in [MinVersion, MaxVersion], no tracking row for Id exists and
    /// GetCheckCode equals the stored CheckCode.
    /// </summary>
    public class SqlPatch
    {
      public Guid Id;
      public string Name;
      public VersionInfo MaxVersion;
      public VersionInfo MinVersion;
      public string CommandText;
      public string CheckCode;
      public string Condition;

      /// <summary>
      /// Expects a root element "patch" with an "id" attribute and child nodes name, maxversion,
      /// minversion, sql, checkcode and condition. A malformed id makes the Guid constructor throw,
      /// and a missing or malformed version makes FromString throw, so one bad file aborts
      /// readPatchesForVersion.
      /// </summary>
      public void LoadFromFile(string fileName) {
        XmlDocument xd = new XmlDocument();
        xd.Load(fileName);

        XmlNode xnode = xd.SelectSingleNode("patch");

        this.Id = new Guid(StaticFunctions.GetAttributeValue(xnode, "id"));
        this.Name = StaticFunctions.GetNodeValue(xnode, "name");

        string maxVersionString = StaticFunctions.GetNodeValue(xnode, "maxversion");
        this.MaxVersion = VersionInfo.FromString(maxVersionString);
        string minVersionString = StaticFunctions.GetNodeValue(xnode, "minversion");
        this.MinVersion = VersionInfo.FromString(minVersionString);
        this.CommandText = StaticFunctions.GetNodeValue(xnode, "sql");
        this.CheckCode = StaticFunctions.GetNodeValue(xnode, "checkcode");
        this.Condition = StaticFunctions.GetNodeValue(xnode, "condition");
      }

      /// <summary>
      /// Normalises whitespace so the check code does not change with tabs, repeated spaces or
      /// line-ending style. Each loop repeats Replace because a single pass halves runs: four
      /// spaces become two, not one. Worked case: "a\t\tb\r\n\r\nc" becomes "a  b\r\n\r\nc", then
      /// "a b\r\n\r\nc", then "a b\r\rc", and finally "a b\rc".
      /// </summary>
      private string toCanonical(string sql) {
        string ret = sql.Replace("\t", " ");
        while (true) {
          string tret = ret.Replace("  ", " ");
          if (tret == ret)
            break;
          else
            ret = tret;
        }
        ret = ret.Replace("\r\n", "\r");
        ret = ret.Replace("\n", "\r");
        while (true) {
          string tret = ret.Replace("\r\r", "\r");
          if (tret == ret)
            break;
          else
            ret = tret;
        }
        return ret;
      }

      /// <summary>
      /// Exact, case-sensitive comparison of the computed hash text with the CheckCode from the
      /// file.
      /// </summary>
      public bool IsValidCheckCode() {
        string s = GetCheckCode();
        if (s == this.CheckCode)
          return true;
        return false;
      }

      public string GetCheckCode() {
        // The hash covers id, name, both versions and the canonical SQL joined with '|'. Condition
        // is not part of it, so editing a patch's condition leaves the check code valid, while any
        // change to the SQL beyond whitespace and line breaks makes it fail.
        string s = Id + "|" + Name + "|" + MaxVersion.ToString() + "|" + MinVersion.ToString() + "|" + toCanonical(this.CommandText);
        string ret = s.GetSHA256Hash();
        return ret;
      }

      /// <summary>
      /// Both bounds are inclusive. With MinVersion 2.1.0 and MaxVersion 2.3.0, version 2.3.0
      /// matches and 2.3.1 does not.
      /// </summary>
      public bool IsForVersion(VersionInfo version) {
        if (version.CompareTo(this.MinVersion) >= 0 && version.CompareTo(this.MaxVersion) <= 0)
          return true;
        else
          return false;
      }

    }

    /// <summary>
    /// Full or GetRoot-relative path of the exchange configuration that the data-import methods
    /// pass to ExchangeConfig.
    /// </summary>
    private string _ConfigExchangeFile = string.Empty;

    private Quaretix.InShop.BusinessLayer.BusinessCore _BusinessCore;
    private Quaretix.InShop.DataTransfer.UserData _UserData;
    /// <summary>
    /// Directory holding the install scripts and XML seed files. Public entry points set it, and
    /// InsertData, FillISObjectTypes and InsertDesignerData read it.
    /// </summary>
    private string InstallDir;

    /// <summary>
    /// When true, InstallDBObjects asks the user through a message box whether to go on after SQL
    /// Server reports that an object already exists, instead of failing.
    /// </summary>
    private bool _canContinueOnExistingObject = false;

    #region Constructor
    /// <summary>
    /// Vstupni bod pro EXE instalaci
    /// </summary>
    /// <param name="ConfigPath">Cesta ke konfiguracnimu souboru (config.xml)</param>
    /// <param name="Storeroom">Databaze, kterou instaluji (Default)</param>
    /// <param name="User">Uzivatel databaze</param>
    /// <param name="Password">Heslo uzivatele</param>
    public InshopInstaller(string ConfigPath, string Storeroom, string User, string Password)
    {
      string connectionString, strLogDir, strCacheDir, strBusinessConfigDir, personalDataKeyPassword;
      // ReadConfig must run before InitBusinessCore. It produces the connection string,
      // directories and key password that the core is built from, and it also creates _UserData.
      ReadConfig(ConfigPath, Storeroom, out connectionString, out strLogDir, out strCacheDir, out strBusinessConfigDir, out personalDataKeyPassword);
      _BusinessCore = InitBusinessCore(connectionString, strBusinessConfigDir, strLogDir, strCacheDir, personalDataKeyPassword);
    }
    /// <summary>
    /// Vstupni bod pro DLL instalaci
    /// </summary>
    /// <param name="core">BusinessCore</param>
    /// <param name="ConfigPath">Cesta ke konfiguracnimu souboru (config.xml)</param>
    public InshopInstaller(BusinessCore core, string ConfigPath)
    {
      // This constructor reuses the caller's core and does not create _UserData.
      _BusinessCore = core;
      // The exchange file is expected as exchange_cfg.xml inside the given directory.
      _ConfigExchangeFile = Path.Combine(ConfigPath, "exchange_cfg.xml");
    }
    #endregion

    #region Inicializace
    /// <summary>
    /// Inicializace BusinessCore
    /// </summary>
    /// <param name="ConnectionString">ConnectionString</param>
    /// <param name="ConfigPath">
    ///   Cesta ke konfiguracnimu souboru
    ///   Bud cela cesta ke konfiguracnimu souboru pro instalaci z EXE
    ///   nebo cesta k adresari pro instalaci z BusinessCore
    /// </param>
    /// <param name="LogDir">Adresar kam se zapisuji logy</param>
    /// <param name="CacheDir">Adresar kam se ukladaji cache soubory</param>
    /// <returns>BusinessCore</returns>
    private BusinessCore InitBusinessCore(string ConnectionString, string ConfigPath, string LogDir, string CacheDir, string personalDataKeyPassword)
    {
      Quaretix.InShop.Misc.Logging.LogObject logObject;

      // Logging uses priority 10 as the minimum, and the cache manager gets only a directory. The
      // database engine gets the connection string together with the personal-data key password.
      logObject = new Quaretix.InShop.Misc.Logging.LogObject(true, LogDir);
      logObject.MinimalMessagePriority = 10;
      Quaretix.InShop.Misc.Cache.CacheManager cacheManager = new Quaretix.InShop.Misc.Cache.CacheManager(null,null);
      cacheManager.CacheDirectory = CacheDir;
      Quaretix.InShop.DatabaseLayer.DBEngine dbEngine = new Quaretix.InShop.DatabaseLayer.DBEngine(ConnectionString, personalDataKeyPassword, logObject, null);
      
      Hashtable hst = new Hashtable();
      // The business configuration directory reaches BusinessCore through this hashtable under the
      // key "ConfigPath".
      hst.Add("ConfigPath", ConfigPath);
      _BusinessCore = new BusinessCore(dbEngine, logObject, cacheManager, hst);
      // Assigns the field as well as returning it. The config-file constructor stores the same
      // instance again.
      _BusinessCore.ForExchange = true;
      return _BusinessCore;
    }

    private string GetConnectionString(Quaretix.InShop.Misc.Configuration.ConfigManager cfgMan, string storeroom) {
      // The CS value is a template. Each %NAME% token is replaced with the value of the same-named
      // key in the section. For example, "Data Source=%SQLSERVER%;Initial Catalog=%DATABASENAME%"
      // with SQLSERVER=db1 and DATABASENAME=shop becomes "Data Source=db1;Initial Catalog=shop".
      string connstring = cfgMan.ReadValue(storeroom, "CS");

      connstring = connstring.Replace("%SQLSERVER%", cfgMan.ReadValue(storeroom, "SQLSERVER"));
      connstring = connstring.Replace("%DATABASENAME%", cfgMan.ReadValue(storeroom, "DATABASENAME"));
      connstring = connstring.Replace("%UID%", cfgMan.ReadValue(storeroom, "UID"));
      connstring = connstring.Replace("%PWD%", cfgMan.ReadValue(storeroom, "PWD"));

      return connstring;
    }

    /// <summary>
    /// Cteni konfigu ze souboru
    /// </summary>
    /// <param name="ConfigPath">Cesta na soubor s konfigem</param>
    /// <param name="Storeroom">Databaze, kterou instaluji v danem konfigu</param>
    /// <param name="connstring"></param>
    /// <param name="LogDir"></param>
    /// <param name="CacheDir"></param>
    /// <param name="businessConfigDir"></param>
    private void ReadConfig(string ConfigPath, string Storeroom, out string connstring,
      out string LogDir, out string CacheDir, out string businessConfigDir, out string personalDataKeyPassword) {

      // Reads one storeroom's section from the config file and fills the out values. It creates
      // _UserData and sets NestID, InstallDBDir, DataDir and a fresh ExchangerID on it. It creates
      // the log, cache and data directories on disk and may write the config file back.
      LocalPaths lp = new LocalPaths();

      Quaretix.InShop.Misc.Configuration.ConfigManager cfgManager = new Quaretix.InShop.Misc.Configuration.ConfigManager();

      _UserData = new UserData(new ConfigTable());

      cfgManager.LoadConfig(ConfigPath);

      // The storeroom name selects the section, for example "Default" reads
      // Shop.DatabaseLayer.ConnectionString.Default.
      string sectionName = "Shop.DatabaseLayer.ConnectionString." + Storeroom;
      connstring = GetConnectionString(cfgManager, sectionName);
      personalDataKeyPassword = cfgManager.ReadValue(sectionName, "PersonalDataKeyPassword");

      //read other directories
      Hashtable hst = cfgManager.ReadValues("Shop.Directories");

      // Log and cache directories come from LocalPaths, not the config file. CreateDirectory does
      // nothing when they already exist.
      LogDir = lp.LogDir;
      Directory.CreateDirectory(LogDir);

      CacheDir = Path.Combine(lp.CacheRootDir, "Cache");
      Directory.CreateDirectory(CacheDir);

      businessConfigDir = cfgManager.ReadValue("Shop.Directories.BusinessCore", "Config");
      // A value that does not start with a backslash is combined with GetRoot, so "Config" becomes
      // "<exe dir>\..\Config". A drive-rooted value such as "D:\cfg" is returned unchanged,
      // because Path.Combine keeps the second path when it is rooted.
      if (!businessConfigDir.StartsWith(@"\"))
        businessConfigDir = Path.Combine(InshopInstaller.GetRoot(), businessConfigDir);

      this._UserData.ConfigTable.NestID = cfgManager.ReadValue("Shop.Exchange.Config", "NestID");
      this._UserData.InstallDBDir = cfgManager.ReadValue("Shop.Directories", "UpgradeDB");

      // A missing NestID is generated once and saved back into the config file, so later runs
      // against the same config reuse the same identifier.
      if (this._UserData.ConfigTable.NestID == string.Empty) {
        this._UserData.ConfigTable.NestID = Guid.NewGuid().ToString();
        cfgManager.WriteValue("Shop.Exchange.Config", "NestID", this._UserData.ConfigTable.NestID);
        cfgManager.SaveConfig(ConfigPath);
      }

      this._ConfigExchangeFile = cfgManager.ReadValue("Shop.Exchange.Config", "ConfigFile");
      if (!this._ConfigExchangeFile.StartsWith(@"\"))
        this._ConfigExchangeFile = Path.Combine(InshopInstaller.GetRoot(), this._ConfigExchangeFile);

      this._UserData.ConfigTable.DataDir = Path.Combine(lp.LocalUserData, cfgManager.ReadValue("Shop.Exchange.Config", "DataDir"));
      Directory.CreateDirectory(this._UserData.ConfigTable.DataDir);

      // New for every instance. ImportErrorTable is created under this id, so parallel installers
      // do not share error rows.
      this._UserData.ExchangerID = Guid.NewGuid().ToString();
    }
    #endregion

    #region Version
    /// <summary>
    /// Kontrola verze z XML a databaze
    /// </summary>
    /// <param name="MajorVersion"></param>
    /// <param name="MinorVersion"></param>
    /// <returns>
    /// EnumVersionStatus.CLEAN - Databaze neni vytvorena (neni tabulka APP_Version) nebo je prazdna
    /// EnumVersionStatus.OK - Zadana verz = DB verze
    /// EnumVersionStatus.OLDDB - DB verze je nizsi nez zadana
    /// EnumVersionStatus.OLDAPP - DB verze je vyssi nez zadana
    /// EnumVersionStatus.UNSUCCESSDATA - Nepodarilo se nainstalovat nektera data
    /// </returns>
    public EnumVersionStatus CheckVersion(int MajorVersion, int MinorVersion, int SubVersion, out VersionInfo dbVersion)
    {
      // CLEAN depends only on the major and minor parts being zero, so a stored 0.0.5 still counts
      // as CLEAN. Otherwise the result comes from CompareVersion with the DataSuccess flag read
      // from the database.
      VersionInfo DBVersion = this.GetDBVersion();
      dbVersion = DBVersion;
      VersionInfo AppVersion;
      AppVersion.MajorVersion = MajorVersion;
      AppVersion.MinorVersion = MinorVersion;
      AppVersion.SubVersion = SubVersion;
      AppVersion.DataSuccess = false;

      if (DBVersion.MinorVersion == 0 &&
          DBVersion.MajorVersion == 0) return EnumVersionStatus.CLEAN;
      else
      {
        return CompareVersion(AppVersion, DBVersion);
      }
    }
    /// <summary>
    /// Porovnani verzi
    /// </summary>
    /// <param name="AppVersion"></param>
    /// <param name="DBVersion"></param>
    /// <returns>
    /// EnumVersionStatus.OK - Zadana verz = DB verze
    /// EnumVersionStatus.OLDDB - DB verze je nizsi nez zadana
    /// EnumVersionStatus.OLDAPP - DB verze je vyssi nez zadana
    /// EnumVersionStatus.UNSUCCESSDATA - Nepodarilo se nainstalovat nektera data
    /// </returns>
    private EnumVersionStatus CompareVersion(VersionInfo AppVersion, VersionInfo DBVersion)
    {
      // Decides on the first part that differs, in major, minor, sub order. For example, app 3.1.0
      // against database 2.9.9 gives OLDDB from the major part alone.
      EnumVersionStatus myResult;

      //Porovnani Hlavni Verze
      if ((myResult = CompareVersionPart(AppVersion.MajorVersion, DBVersion.MajorVersion)) == EnumVersionStatus.OK)
      {
        //Porovnani Vedlejsi verze
        if ((myResult = CompareVersionPart(AppVersion.MinorVersion, DBVersion.MinorVersion)) == EnumVersionStatus.OK)
          myResult = CompareVersionPart(AppVersion.SubVersion, DBVersion.SubVersion);
      }

      // Only an overall result whose numeric value is zero, with a stored DataSuccess of false,
      // becomes UNSUCCESSDATA. A differing version keeps its OLDDB or OLDAPP result whatever the
      // flag holds.
      if ((int)(myResult) == 0 && !DBVersion.DataSuccess) myResult = EnumVersionStatus.UNSUCCESSDATA;

      return myResult;
    }
    /// <summary>
    /// Porovnani casti verzi
    /// </summary>
    /// <param name="AppVersion"></param>
    /// <param name="DBVersion"></param>
    /// <returns>
    /// EnumVersionStatus.OK - Zadana verz = DB verze
    /// EnumVersionStatus.OLDDB - DB verze je nizsi nez zadana
    /// EnumVersionStatus.OLDAPP - DB verze je vyssi nez zadana
    /// </returns>
    private EnumVersionStatus CompareVersionPart(int AppVersion, int DBVersion)
    {
      // A database part lower than the application part gives OLDDB and a higher one gives OLDAPP.
      // For example, app 5 with database 3 gives OLDDB.
      if (DBVersion == AppVersion) return EnumVersionStatus.OK;
      else
        if (DBVersion < AppVersion) return EnumVersionStatus.OLDDB;
        else return EnumVersionStatus.OLDAPP;
    }
    /// <summary>
    /// Cteni verze z databaze
    /// </summary>
    /// <returns>Hlavni a Vedlejsi verze</returns>
    private VersionInfo GetDBVersion()
    {
      // Returns 0.0.0 when the APP_Version table is missing or has no 'DB' row, which CheckVersion
      // reports as CLEAN.
      VersionInfo DBVersion = new VersionInfo();
      DBVersion.MajorVersion = 0;
      DBVersion.MinorVersion = 0;

      bool Ok;

      // Looks up APP_Version in sys.objects before querying it, so a new, empty database gives a
      // default version and no SQL error.
      SqlDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, "SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[APP_Version]') AND type in (N'U')");
      try
      {
        Ok = dr.Read();
      }
      finally
      {
        // The reader is closed in finally before the next command runs on the same engine.
        dr.Close();
      }
      if (Ok)
      {
        // Columns are read by position, so the column order of APP_Version matters. FieldCount
        // checks let a table without the sub-version or data-flag columns still be read.
        dr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, "SELECT * FROM [APP_Version] WHERE strKey = 'DB'");
        try
        {
          Ok = dr.Read();
          if (Ok)
          {
            if (!dr.IsDBNull(0)) DBVersion.MajorVersion = dr.GetInt32(1);
            if (!dr.IsDBNull(1)) DBVersion.MinorVersion = dr.GetInt32(2);
            if (dr.FieldCount > 3)
            {
              if (!dr.IsDBNull(3)) DBVersion.SubVersion = dr.GetInt32(3);
            }
            else DBVersion.SubVersion = 0;
            // When the table has no data-flag column the data counts as installed, so
            // CompareVersion never reports UNSUCCESSDATA for it.
            if (dr.FieldCount > 4)
            {
              if (!dr.IsDBNull(4)) DBVersion.DataSuccess = dr.GetBoolean(4);
            }
            else DBVersion.DataSuccess = true;
          }
        }
        finally
        {
          dr.Close();
        }
      }
      return DBVersion;
    }
    #endregion

    /// <summary>
    /// Zda se ma povolit pouziti upgrade skriptu i u existujicich objektu v DB.
    /// Standardne je tato hodnota false.
    /// </summary>
    public bool CanContinueOnExistingObject {
      get {
        return this._canContinueOnExistingObject;
      }
      set {
        this._canContinueOnExistingObject = value;
      }
    }

    #region Path
    /// <summary>
    /// Hodnota Application Path pro develop nebo release
    /// </summary>
    public static string GetRoot() {
      // Parent of the executable's directory, left unnormalised. For example C:\App\bin\setup.exe
      // gives "C:\App\bin\..". Relative paths from the config are resolved against it.
      return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..");
    }
    #endregion

    #region Update Version
    /// <summary>
    /// Reads the ACTUALVERSION element's MajorVersion and MinorVersion attributes from
    /// VersionInfo.xml in the given directory and stores only those two parts through
    /// UpdateVersionInfo. A missing element or attribute throws a NullReferenceException.
    /// </summary>
    private void UpdateVersion(string InstallDir)
    {
      XmlDocument doc = new XmlDocument();
      string VersionInfoFile = Path.Combine(InstallDir, "VersionInfo.xml");
      doc.Load(VersionInfoFile);
      XmlNode tmpNode = doc.DocumentElement.SelectSingleNode("ACTUALVERSION");
      XmlNode attrNode = tmpNode.Attributes.GetNamedItem("MajorVersion");
      int MajorVersion = Convert.ToInt32(attrNode.Value);
      attrNode = tmpNode.Attributes.GetNamedItem("MinorVersion");
      int MinorVersion = Convert.ToInt32(attrNode.Value);
      //Zapis noveho verze
      SqlParameter[] _SqlParameters = new SqlParameter[2];
      _SqlParameters[0] = new SqlParameter("@MajorVersion", MajorVersion);
      _SqlParameters[1] = new SqlParameter("@MinorVersion", MinorVersion);
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "UpdateVersionInfo", _SqlParameters);
    }

    /// <summary>
    /// Passes the three version parts to UpdateVersionInfo. The DataSuccess field of the argument
    /// is not sent.
    /// </summary>
    private void UpdateVersion(VersionInfo VersionInfo)
    {
      //Zapis noveho verze
      SqlParameter[] _SqlParameters = new SqlParameter[3];
      _SqlParameters[0] = new SqlParameter("@MajorVersion", VersionInfo.MajorVersion);
      _SqlParameters[1] = new SqlParameter("@MinorVersion", VersionInfo.MinorVersion);
      _SqlParameters[2] = new SqlParameter("@SubVersion", VersionInfo.SubVersion);
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, "UpdateVersionInfo", _SqlParameters);
    }
    #endregion

    #region Instalace pro DLL
    /// <summary>
    /// ! NEPOUZIVAT !
    /// ! NEPOUZIVAT !
    /// Upgrade Databaze na novou verzi
    /// </summary>
    /// <param name="UserName">Uzivatelske jmeno pro server</param>
    /// <param name="Password">Heslo pro server</param>
    public void Upgrade(string UserName, string Password, int MajorVersion, int MinorVersion, int SubVersion)
    {
      // Starts at OTHER_ACTIONS + 1 and grows inside UpgradeDbObjects by the line count of every
      // selected script. The extra step is the password-rehash report at the end.
      int maxCount = OTHER_ACTIONS + 1;
      int iValue = 0;
      InstallDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      // The stored version is read before the transaction starts, and it alone decides which
      // upgrade scripts are newer than the database.
      VersionInfo pureVersion = GetDBVersion();
      _BusinessCore.DBEngineMod.BeginTransaction();
      try {
        //Upgrade databaze.objektu
        UpgradeDbObjects(InstallDir, MajorVersion, MinorVersion, SubVersion, ref maxCount, ref iValue, pureVersion);

        //Instalace pocatecnich dat
        iValue = InstallStartData(maxCount, iValue, false);

        // The version written here always has DataSuccess false. The data upgrade that follows
        // runs after the commit.
        VersionInfo vi = new VersionInfo() {
          MajorVersion = MajorVersion,
          MinorVersion = MinorVersion,
          SubVersion = SubVersion
        };
        //Update Version
        this.UpdateVersion(vi);
        _BusinessCore.DBEngineMod.CommitTransaction();

        //Upgrade dat
        this.UpgradeData(UserName, Password, InstallDir, vi);

        //presifrovani hesel
        iValue++;
        if (this.OnProgressInstall != null) this.OnProgressInstall(iValue, maxCount, REHASHINGPASSWORDS);
        // Rehashes only built-in accounts, twenty at most, without forcing key opening
        // (all=false).
        this.RehashPasswords(false, false);
      }
      catch(Exception ex) {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        throw;
      }
    }

    /// <summary>
    /// upgrade nainstalovanych dat - bez aktualizace DB
    /// </summary>
    /// <param name="UserName">Uzivatelske jmeno pro server</param>
    /// <param name="Password">Heslo pro server</param>
    public void UpgradeData(string UserName, string Password) {
      // An empty VersionInfo is passed, so InstallOtherData leaves _UserData.DBVersion as it was.
      InstallDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      this.UpgradeData(UserName, Password, InstallDir, new VersionInfo());
    }

    /// <summary>
    /// Zpracuje vsechny sql-patche, ktere nejsou aplikovane v DB
    /// </summary>
    /// <param name="version">Aktualni verze DB</param>
    public void ApplySqlPatches(Version version) {
      // Version.Build becomes the sub version and Revision is dropped. A Version built with only
      // major and minor has Build -1, which gives sub version -1.
      VersionInfo vi = new VersionInfo(version.Major, version.Minor, version.Build);
      this.ApplySqlPatches(vi);
    }
    /// <summary>
    /// Each matching patch that has no tracking row is verified and applied in its own transaction.
    /// Patches applied before a failing one stay committed. Order follows Directory.GetFiles, which
    /// does not guarantee sorting, so patches should not depend on each other's order.
    /// </summary>
    public void ApplySqlPatches(VersionInfo versionInfo) {
      this.EnsureSqlPatchingSystemInstalled();
      
      string InstallDir = Path.Combine(InshopInstaller.GetRoot(), this._UserData.InstallDBDir);
      List<SqlPatch> sqlPatches = this.readPatchesForVersion(InstallDir, versionInfo);
      foreach (SqlPatch sqlPatch in sqlPatches) {
        if (!this.IsPatchApplied(sqlPatch.Id)) {
          if (sqlPatch.IsValidCheckCode()) {
            this.ApplySqlPatch(sqlPatch, versionInfo);
          }
          else {
            // Only a patch that still needs applying is checked. A tampered file for an already
            // recorded patch is skipped without error.
            throw new EPatchIsNotValid(string.Format("Záplatu '{0}' se nepodařilo ověřit.", sqlPatch.Name));
          }
        }
      }
    }

    /// <summary>
    /// Zpracuje sql-patch v defnovanem adresari s danym indentifikátorem
    /// </summary>
    /// <param name="patchGuid">Identifikator zaplaty</param>
    /// <param name="patchDir">Adresar se zaplatami</param>
    public void ApplySqlPatch(Guid patchGuid, string patchDir) {
      // Uses the version stored in APP_Version, so the patch must cover the database's current
      // version.
      VersionInfo vi = this.GetDBVersion();
      this.ApplySqlPatch(vi, patchGuid, patchDir);
    }
    /// <summary>
    /// patchDir is combined with GetRoot, and a rooted path passes through unchanged. Only the
    /// first patch in range with the given id is considered. A patch that is already recorded does
    /// nothing, and a patch missing from the directory or outside the version range throws
    /// EPatchNotFound.
    /// </summary>
    public void ApplySqlPatch(VersionInfo versionInfo, Guid patchGuid, string patchDir) {
      this.EnsureSqlPatchingSystemInstalled();

      bool patchWasFound = false;

      string InstallDir = Path.Combine(InshopInstaller.GetRoot(), patchDir);
      List<SqlPatch> sqlPatches = this.readPatchesForVersion(InstallDir, versionInfo);
      foreach (SqlPatch sqlPatch in sqlPatches) {
        if (sqlPatch.Id.Equals(patchGuid)) {
          patchWasFound = true;
          if (!this.IsPatchApplied(sqlPatch.Id)) {
            if (sqlPatch.IsValidCheckCode()) {
              this.ApplySqlPatch(sqlPatch, versionInfo);
            }
            else {
              throw new EPatchIsNotValid(string.Format("Záplatu '{0}' se nepodařilo ověřit.", sqlPatch.Name));
            }
          }
          break;
        }
      }

      if (!patchWasFound) {
        throw new EPatchNotFound(string.Format("Záplata '{0}' pro verzi {1} nebyla nalezena", patchGuid, versionInfo.ToString()));
      }
    }

    private void EnsureSqlPatchingSystemInstalled() {
      // Creates the tracking table only when it is missing, so calling this before every patch run
      // is harmless. The unique index on guid makes a second INSERT for the same patch fail.
      const string sql = @"IF OBJECT_ID('dbo.DSG_SQL_PATCHES') IS NULL 
  BEGIN 
  CREATE TABLE dbo.DSG_SQL_PATCHES ( intID int not null identity(1,1) primary key, 
   guid uniqueidentifier not null, 
   strName nvarchar(200) null, 
   datAppliedOn datetime not null default(GetDate()), 
   strOnVersion nvarchar(20) null 
  ) 
  create unique index ix_DSG_SQL_PATCHES_guid on dbo.DSG_SQL_PATCHES(guid) 
  END";
      this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
    }

    private bool IsPatchApplied(Guid id) {
      const string sql = @"Select intID from dbo.DSG_SQL_PATCHES where guid=@Guid";
      object ret = this._BusinessCore.DBEngineMod.ExecuteScalar(
        CommandType.Text, 
        sql, 
        new SqlParameter("@Guid", id)
      );
      // Identity values start at 1, so any existing row gives a positive id. No row yields null,
      // or DBNull, and counts as not applied.
      if (ret != null && ret!=DBNull.Value && ret is int) {
        int iRet = (int)ret;
        return iRet > 0;
      }
      return false;
    }

    /// <summary>
    /// Runs one patch in its own transaction and records it in DSG_SQL_PATCHES. Any failure rolls
    /// back and is rethrown as EInstallDataError carrying the patch name.
    /// </summary>
    private bool ApplySqlPatch(SqlPatch patch, VersionInfo currentVersion) {

      this._BusinessCore.DBEngineMod.BeginTransaction();
      try {

        bool shouldBeApplied = true;

        // pokud je zadany test prerekvizz, vyhodnot dotaz a zjisti correctnost..
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Provides the key password to both the condition and the patch SQL. Patch SQL writes it
        // as <PERSONALDATAKEYPASSWORD>, which InstallDBObjects replaces.
        dict.Add("PERSONALDATAKEYPASSWORD", this.PersonalDataKeyPassword);

        // With a condition, the patch runs only when the scalar result is the int 1 or a bit true.
        // Null, 0, false and any other type skip the SQL, but the patch is still recorded below,
        // so a skipped condition is never evaluated again.
        if (!string.IsNullOrEmpty(patch.Condition)) {
          shouldBeApplied = false; // default je nesplneno..
          string condition = StringUtils.Format(patch.Condition, dict);
          // melo by vratit jednu hodnotu a to mala 1 nebo bit in
          object orslt = this._BusinessCore.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, condition);
          if (orslt!=null) {
            if (orslt is int) {
              shouldBeApplied = ((int)orslt) == 1;
            }
            else if (orslt is bool) {
              shouldBeApplied = (bool)orslt;
            }
          }
        }
        
        if (shouldBeApplied) {
          // aplikuj zmeny..
          string[] sqls = patch.CommandText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
          this.InstallDBObjects(sqls, sqls.Length, 0, dict);
        }

        // vsechno probehlo v poradku, je cas poznamenat, ze aplikace probehla..
        const string sqlRetro = "INSERT INTO dbo.DSG_SQL_PATCHES (guid, strName, strOnVersion) VALUES (@guid, @strName, @strOnVersion)";
        this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sqlRetro, 
          new SqlParameter("@guid", patch.Id),
          new SqlParameter("@strName", patch.Name),
          new SqlParameter("@strOnVersion", currentVersion.ToString())
        );

        this._BusinessCore.DBEngineMod.CommitTransaction();
        return true;
      }
      catch (Exception ex) {
        this._BusinessCore.DBEngineMod.RollbackTransaction();
        throw new EInstallDataError(ex, string.Format("Chyba při spouštění záplaty DB '{0}': {1}", patch.Name, ex.Message));
      }
    }

    /// <summary>
    /// Loads every patchsql*.xml file in the directory and keeps those whose range covers the
    /// version. Any unreadable or malformed file throws and stops the whole read.
    /// </summary>
    private List<SqlPatch> readPatchesForVersion(string patchesDir, VersionInfo currentVersion) {
      List<SqlPatch> ret = new List<SqlPatch>();

      string[] fls = Directory.GetFiles(patchesDir, "patchsql*.xml");
      foreach (String fl in fls) {
        SqlPatch sqlPatch = new SqlPatch();
        sqlPatch.LoadFromFile(fl);
        if (sqlPatch.IsForVersion(currentVersion)) {
          ret.Add(sqlPatch);
        }
      }

      return ret;
    }

    /// <summary>
    /// Runs sql_upgrade.sql once, in its own transaction, then tries to delete it. A failed delete
    /// is ignored, which leaves the file in place and runs it again on the next call.
    /// </summary>
    public void SpecialUpgradeDb() {
      InstallDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      string upgradeFileName = Path.Combine(InstallDir, "sql_upgrade.sql");
      if (File.Exists(upgradeFileName)) {
        UpgradeDbObjects(upgradeFileName);
        try {
          File.Delete(upgradeFileName);
        }
        catch (Exception) {
        }
      }
    }

    public void SpecialUpgradeData(string UserName, string Password) {
      InstallDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      // Data comes from "<root>\SpecialData" under the SPECIALUPGRADE exchange section.
      // Connected=true skips the login and pictures are uploaded afterwards.
      InstallSpecialData(UserName, Password, "SPECIALUPGRADE", true, false, true);
    }
    #endregion

    #region Install Services
    #region Upgrade
    /// <summary>
    /// An empty InstallDir falls back to the configured directory under GetRoot. The start-data
    /// counter is discarded, so the import's progress starts again from zero.
    /// </summary>
    public void UpgradeData(string UserName, string Password, string InstallDir, VersionInfo versionInfo)
    {
      int maxCount = OTHER_ACTIONS;
      int iValue = 0;

      if (!string.IsNullOrEmpty(InstallDir))
        this.InstallDir = InstallDir;
      else
        this.InstallDir = Path.Combine(InshopInstaller.GetRoot(), this._UserData.InstallDBDir);

      //Instalace pocatecnich dat
      InstallStartData(maxCount, iValue, false);

      //Instalace ostatnich dat
      InstallOtherData(UserName, Password, "UPGRADE", versionInfo);
    }

    public void UpgradeServerData(string UserName, string Password, string InstallDir)
    {
      int maxCount = OTHER_ACTIONS;
      int iValue = 0;
      this.InstallDir = InstallDir;

      // Covers instances made with the BusinessCore constructor, which do not create _UserData.
      if (this._UserData == null)
      {
        ConfigTable ct = new ConfigTable();
        this._UserData = new UserData(ct);
      }
      this._UserData.InstallDBDir = InstallDir;

      //Instalace pocatecnich dat
      InstallStartData(maxCount, iValue, true);

      //Instalace ostatnich dat
      InstallOtherServerData(UserName, Password, "UPGRADESERVER", true, true);
    }
    #endregion

    #region Upravy databaze.objektu - Upgrade
    /// <summary>
    /// Runs the whole file as one transaction: batches split at GO lines, no token replacement,
    /// committed only when every batch succeeds.
    /// </summary>
    private void UpgradeDbObjects(string FileName)
    {
      SortedList Files = new SortedList();

      string[] FileContent = File.ReadAllLines(FileName);
      int LastCount = FileContent.Length;
      _BusinessCore.DBEngineMod.BeginTransaction();
      try {
        this.InstallDBObjects(FileContent, LastCount, 0);
        _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception e) {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        throw e;
      }
    }

    private string getAddonSqlUpgradeFile(string fileName) {
      string dir = Path.GetDirectoryName(fileName);
      string ext = Path.GetExtension(fileName);
      if (!ext.StartsWith(".")) ext = "." + ext;
      string fileNameWOext = Path.GetFileNameWithoutExtension(fileName);
      
      string addFileName = fileNameWOext + "_mng" + ext;
      addFileName = Path.Combine(dir, addFileName);
      if (File.Exists(addFileName)) return addFileName;
      return string.Empty;
    }
    
    /// <summary>
    /// Selects every upgrade script newer than the database, adds its _mng add-on, and runs them in
    /// key order. Missing encryption keys are installed in the same transaction after the scripts.
    /// maxCount is raised by every line to be run so the progress bar covers them.
    /// </summary>
    private void UpgradeDbObjects(string InstallDir, int MajorVersion, int MinorVersion, int SubVersion, ref int maxCount, ref int Value, VersionInfo vDB)
    {
      VersionInfo vF;
      // The pattern also matches the _mng files, but their names split into four parts, so
      // GetVersionFromFile rejects them and they are only added through getAddonSqlUpgradeFile.
      string[] FileList = Directory.GetFiles(InstallDir, SQL_UPGRADEDB + "*.sql");
      string[] sqlEncKeys = null;
      if (!this.IsEncryptionKeysInstalled) {
        // je potreba aktualizovat i klice..
        sqlEncKeys = File.ReadAllLines(Path.Combine(InstallDir, SQL_INSTALLDBKEYS));
      }
      SortedList Files = new SortedList();
      foreach (string FileName in FileList)
      {
        if (GetVersionFromFile(FileName, out vF))
        {
          // OLDDB here means the database is older than the script, so scripts equal to or older
          // than the stored version are skipped.
          if (CompareVersion(vF, vDB) == EnumVersionStatus.OLDDB)
          {
            // pridej tez doplnkove skripty pokud existuji _mng
            string shortname = (vF.MajorVersion * 1000000 + vF.MinorVersion * 1000 + vF.SubVersion).ToString();
            Files.Add(shortname, FileName);
            string addEndName = this.getAddonSqlUpgradeFile(FileName);
            if (!string.IsNullOrEmpty(addEndName)) Files.Add(shortname + "-mng", addEndName);
          }
        }
      }

      // First pass over the selected files, only to count lines for the progress maximum. The
      // files are read again when executed.
      for (int i = 0; i < Files.Count; i++) {
        string[] FileContent = File.ReadAllLines((string)Files.GetByIndex(i));
        maxCount += FileContent.Length;
      }

      if (sqlEncKeys!=null)
        maxCount += sqlEncKeys.Length;

      _BusinessCore.DBEngineMod.BeginTransaction();
      try {
        for (int i = 0; i < Files.Count; i++)
        {
          string[] FileContent = File.ReadAllLines((string)Files.GetByIndex(i));
          Value = InstallDBObjects(FileContent, maxCount, Value);
        }

        if (sqlEncKeys != null)
          Value = InstallEncryptionKeys(sqlEncKeys, maxCount, Value, true, true);

        _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception ex) {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        throw ex;
      }
    }

    /// <summary>
    /// Cti verze z nazvu souboru
    /// </summary>
    /// <param name="FileName"></param>
    /// <param name="version"></param>
    /// <returns>True - Nacteni OK</returns>
    private bool GetVersionFromFile(string FileName, out VersionInfo version)
    {
      // Strips the prefix by length and expects exactly three '_'-separated integers. For example
      // "upgradedb2_5_17" gives 2.5.17 and true, "upgradedb2_x_1" stops at "x" and gives false,
      // and "upgradedb2_5_1_mng" has four parts and gives false.
      bool Result = false;
      version = new VersionInfo();

      FileName = Path.GetFileNameWithoutExtension(FileName);
      FileName = FileName.Substring(SQL_UPGRADEDB.Length);
      char[] versionDelim = { '_' };
      string[] verNums = FileName.Split(versionDelim, StringSplitOptions.RemoveEmptyEntries);

      if (verNums.Length == 3)
      {
        int value;
        for (int i = 0; i < verNums.Length; i++)
          if (int.TryParse(verNums[i], out value))
            switch (i)
            {
              case 0:
                version.MajorVersion = value;
                break;
              case 1:
                version.MinorVersion = value;
                break;
              case 2:
                version.SubVersion = value;
                Result = true;
                break;
            }
          else break;
      }
      return Result;
    }

    #endregion

    #region Install
    ///// <summary>
    ///// Instalator pro instalaci z EXE
    ///// </summary>
    ///// <param name="UserName">Uzivatelske jmeno pro server</param>
    ///// <param name="Password">Heslo pro server</param>
    ///// <param name="MajorVersion">Hlavni verze instalatoru</param>
    ///// <param name="MinorVersion">Vedlejsi verze instalatoru</param>
    public void RunInstall(string UserName, string Password, int MajorVersion, int MinorVersion, int SubVersion)
    {
      // The full install follows this order: objects, full-text catalogs, keys if missing, start
      // data, basic app data and version in one transaction, then the two data imports, then
      // rehashing all passwords with encryption on. The version is written once more at the end.
      int maxCount;
      VersionInfo version = new VersionInfo();
      version.MajorVersion = MajorVersion;
      version.MinorVersion = MinorVersion;
      version.SubVersion = SubVersion;

      #region Uprava databaze.objektu - CREATE TABLE, FUNCTION, ....

      // Fixed to true, so key installation activates encryption and RehashPasswords always opens
      // the personal-data key.
      bool encryptionStatus = true;

      InstallDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      string[] dbInstallScript = File.ReadAllLines(Path.Combine(InstallDir, SQL_OBJECTSDB));
      string[] dbInstallScriptFullTextCatalogs = File.ReadAllLines(Path.Combine(InstallDir, SQL_FULLTEXTDB));
      string[] dbInstallEncryptionKeys = File.ReadAllLines(Path.Combine(InstallDir, SQL_INSTALLDBKEYS));

      int iValue = 0;
      // One step per script line plus the fixed steps. For example 500 object lines, 20 full-text
      // lines, OTHER_ACTIONS 13 and 1 give 534, with the key script's lines added when keys are
      // missing.
      maxCount = dbInstallScript.Length + dbInstallScriptFullTextCatalogs.Length + OTHER_ACTIONS + 1;
      if (!this.IsEncryptionKeysInstalled)
        maxCount += dbInstallEncryptionKeys.Length;

      if (this.OnProgressInstall != null)
        this.OnProgressInstall(iValue, maxCount, INSTALLOBJECTS);
      // Everything up to the version row is atomic. A failure leaves no objects, seed rows or
      // version behind.
      _BusinessCore.DBEngineMod.BeginTransaction();
      try {
        iValue = InstallDBObjects(dbInstallScript, maxCount);
        // Dropping the references lets the large script arrays be collected before the long data
        // import.
        dbInstallScript = null;
        iValue = this.CreateFullTextObjects(dbInstallScriptFullTextCatalogs, maxCount, iValue);
        dbInstallScriptFullTextCatalogs = null;

        if (!this.IsEncryptionKeysInstalled) {
          iValue = InstallEncryptionKeys(dbInstallEncryptionKeys, maxCount, iValue, encryptionStatus, false);
        }
        dbInstallEncryptionKeys = null;

        iValue = InstallStartData(maxCount, iValue, false);
        InsertBasicAppData();

        iValue++;
        if (this.OnProgressInstall != null) this.OnProgressInstall(iValue, maxCount, INSTALLOBJECTS);

        this.UpdateVersion(version);
        _BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception ex) {
        _BusinessCore.DBEngineMod.RollbackTransaction();
        // InstallDBObjects wraps failures in an Exception whose message holds the query text.
        // Rethrowing InnerException hands callers the original SqlException instead.
        if (ex.InnerException != null)
          throw ex.InnerException;
        else
          throw;
      }
      #endregion

      #region Instalace Dat

      //Instalace ostatnich dat

      iValue++;
      if (this.OnProgressInstall != null) this.OnProgressInstall(iValue, maxCount, INSTALLOBJECTS);
      //Instalace ostatnich dat
      InstallOtherData(UserName, Password, "INSTALL", new VersionInfo(MajorVersion, MinorVersion, SubVersion));
      InstallOtherData(UserName, Password, "INSTALLOTHER", false, true, new VersionInfo(MajorVersion, MinorVersion, SubVersion));
      #endregion

      #region Prehashovani hesel
      iValue++;
      if (this.OnProgressInstall != null) this.OnProgressInstall(iValue, maxCount, REHASHINGPASSWORDS);
      this.RehashPasswords(true, encryptionStatus);
      #endregion

      // update databaze o priznak, jakoze data jsou ... jinak se to delalo...
      version.DataSuccess = true;
      UpdateVersion(version);
    }

    /// <summary>
    /// Replaces the &lt;MASTERKEYPASSWORD&gt;, &lt;PERSONALDATAKEYPASSWORD&gt;,
    /// &lt;ACTIVATEENCRYPTION&gt; and &lt;ISUPGRADE&gt; tokens in the key script. The last two are
    /// only defined when requested. An empty key password throws before any SQL runs. When keys
    /// already exist the method returns 0 and executes nothing.
    /// </summary>
    private int InstallEncryptionKeys(string[] dbKeys, int maxCount, int startingValue, bool activateEncryption, bool isUpgrade) {
      if (!this.IsEncryptionKeysInstalled) {
        Dictionary<string, string> replaceTable = new Dictionary<string, string>();
        replaceTable.Add("MASTERKEYPASSWORD", "MASTER_KEY_PASSWORD_PLACEHOLDER");
        if (string.IsNullOrEmpty(this._BusinessCore.PersonalDataKeyPassword))
          throw new ArgumentNullException("Není vytvořené heslo k certifikátu na ochranu osobních údajů!");
        replaceTable.Add("PERSONALDATAKEYPASSWORD", this._BusinessCore.PersonalDataKeyPassword);
        if (activateEncryption)
          replaceTable.Add("ACTIVATEENCRYPTION", "1");
        if (isUpgrade)
          replaceTable.Add("ISUPGRADE", "1");

        return this.InstallDBObjects(dbKeys, maxCount, startingValue, replaceTable, INSTALLINGKEYS);
      }
      return 0;
    }

    /// <summary>
    /// all=true rehashes every account still flagged as old-hash. all=false limits the run to
    /// built-in accounts, twenty at most, ordered by account id.
    /// </summary>
    private void RehashPasswords(bool all, bool forceEncryption) {
      RehashPasswords(all, !all, forceEncryption, 20);
    }

    /// <summary>
    /// Rehashes accounts whose hash changes, writing each through sp_write_account_hashpassword. It
    /// logs the count and marks EncryptionStatus done only when the filtered set was the whole
    /// account list and the loop was not cut short. It does nothing without a logged-in session.
    /// </summary>
    private void RehashPasswords(bool all, bool onlyBuiltIn, bool forceEncryption, int maxCount) {
      // rehashovani hesel pouze v pripade, ze jsou definovana hesla
      if (this._BusinessCore.IsLoggedIn) {
        AccountCollection originalCole = this._BusinessCore.GetAccountCollection();
        int origCount = originalCole.Count;

        // v pripade, ze se nejede zcela vsechny (rehashuju pouze ty co nemaji IsOldHash)
        AccountCollection cole = this._BusinessCore.GetAccountCollection();
        // The IsOldHash filter is applied only when the configuration defines that constraint.
        // Otherwise every account is a candidate.
        Quaretix.InShop.BusinessLayer.BusinessConfig.ConstraintDef tmpConstr = this._BusinessCore.Config.GetConstraint("IsOldHash");
        // IsOldHash ORDER BY AccountID

        if (tmpConstr != null) {
          Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue filter = cole.DynamicSql.FilterRoot.AddFilterValue(tmpConstr);
          filter.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
          filter.Value = 1;
        }
        // In limited mode the set is narrowed to built-in accounts, capped by MaxCount and ordered
        // by AccountID, so repeated runs work from the lowest ids.
        if (!all) {
          if (onlyBuiltIn) {
            tmpConstr = this._BusinessCore.Config.GetConstraint("AccountBuiltIn");
            Quaretix.InShop.BusinessLayer.DynSql.WhereFilterValue filter = cole.DynamicSql.FilterRoot.AddFilterValue(tmpConstr);
            // 0 or 1 here - 1 as default
            filter.CompareOperator = Quaretix.InShop.BusinessLayer.DynSql.EnumCompareOperator.ISEQUAL;
            filter.Value = 1;
          }
          if (maxCount > 0)
            cole.MaxCount = maxCount;
          // jinak pouze tech prvnich X od IDAccount=0
          cole.DynamicSql.Ordering.Add(new Quaretix.InShop.BusinessLayer.DynSql.Ordering(this._BusinessCore.Config.GetConstraint("AccountID")));
        }
        int countRehashed = 0;

        // bool kdyz vsechny, tak se nastavi priznak ze hotovo
        bool setStatus = (originalCole.Count == cole.Count);
        bool needCloseKey = false;

        Account account;
        if (cole.Count > 0) {
          account = cole[0];
        }

        // The personal-data key is opened for the whole loop and closed in finally, so a failing
        // write does not leave it open.
        if (forceEncryption || this._BusinessCore.IsDataEncrypted) {
          this._BusinessCore.OpenKey("PersonalDataKey", "PersonalDataCert", this._BusinessCore.PersonalDataKeyPassword);
          needCloseKey = true;
        }

        try {
          for (int i = 0; i < cole.Count; i++) {
            account = cole[i];
            string oldHash = account.HashPassword;
            account.RehashPasswordHash();
            // Only accounts whose hash changed are written. The old hash is passed along with the
            // new one.
            if (account.HashPassword != oldHash) {
              // rozpoznej jak je to s tou sifrou
              this._BusinessCore.DBEngineMod.ExecuteProcedureNonQuery
              (
                "sp_write_account_hashpassword",
                new SqlParameter("@intIDAccount", account.IDAccount),
                new SqlParameter("@strOldHash", oldHash),
                new SqlParameter("@strNewHash", account.HashPassword)
              );
              countRehashed++;
              if (!all) {
                // The limit counts rehashed accounts, not scanned ones. Reaching it clears
                // setStatus so the database is not marked as fully rehashed.
                if (countRehashed >= maxCount) {
                  setStatus = false;
                  break;
                }
              }
            }
          }
        }
        finally {
          if (needCloseKey) this._BusinessCore.CloseKey("PersonalDataKey");
        }

        if (countRehashed>0) {
          // The counts are cast to nvarchar(5), which holds values up to 99999.
          const string msgSql = @"INSERT INTO dbo.EncryptionLog (intType, strMessage, strDetails) VALUES(2, 'PASSWORDS REHASHED', 'Rehashed count: '+cast(@intRehashedCount as nvarchar(5))+' from '+cast(@intTotalCount as nvarchar(5)))";
          this._BusinessCore.DBEngineMod.ExecuteNonQuery(
            CommandType.Text, msgSql,
            new SqlParameter("@intRehashedCount", countRehashed),
            new SqlParameter("@intTotalCount", cole.Count)
          );
        }

        if (setStatus) {
          // Sets the rehashed and downloaded flags, zeroes the remaining count and adds a log row,
          // all in one batch.
          const string msgSql = @"Update dbo.EncryptionStatus  Set bitPasswordsRehashed=1, bitPasswordHashesDownloaded=1, intRemainingOldHashes=0; INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES(2, 'ALL PASSWORDS REHASHED BY INSTALLER')";
          this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, msgSql);
        }
      }
    }

    /// <summary>
    /// Loads the seed tables in a fixed order, each by passing one XML file to its stored
    /// procedure, and reports progress before each step. Value rises by exactly 13, matching
    /// OTHER_ACTIONS: one for object types, eleven data files and one for designer data. For
    /// example, Value 534 in gives 547 out.
    /// </summary>
    private int InstallStartData(int maxCount, int Value, bool Server)
    {
      FillISObjectTypes();
      Value++;

      string sql;
      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallImageIdentifier";
      InsertData(sql, "LAY_ImageIdentifier.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallTemplateUsageType";
      InsertData(sql, "LAY_TemplateUsageType.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallPriceCalculationLevel";
      InsertData(sql, "PriceCalculationLevel.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      // Optional second file for the same procedure as the previous step. It is skipped when
      // absent, unlike the other files, whose absence throws.
      InsertData(sql, "PriceCalculationLevelRepair.xml", false);
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallDiscountType";
      InsertData(sql, "DiscountType.xml");
      Value++;
      
      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallStat_Config";
      InsertData(sql, "STAT_Config.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_Views";
      InsertData(sql, "STAT_Views.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_Reports";
      InsertData(sql, "STAT_Reports.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_SearchEngines";
      InsertData(sql, "STAT_SearchEngines.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_View_Report";
      InsertData(sql, "STAT_View_Report.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      sql = "spInstallSTAT_View_Report_Options";
      InsertData(sql, "STAT_View_Report_Options.xml");
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);


      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      // Grid, filter and restriction definitions are loaded only for non-server installs, though
      // the counter advances either way.
      if (!Server) InsertDesignerData(Server);
      Value++;

      if (this.OnProgressInstall != null) this.OnProgressInstall(Value, maxCount, INSTALLOBJECTS);
      return Value;
    }

    public void RunInstallSkin(string UserName, string Password, string Directory)
    {
      InstallSkinData(UserName, Password, Directory);
    }

    #endregion
    #region Login to Server
    /// <summary>
    /// Prihlaseni na Core
    /// </summary>
    private void LoginToCore(string User, string Password)
    {
      // Logs in and attaches the "Server" nest to the new session. The exchange actions after this
      // run under that session.
      Quaretix.InShop.BusinessLayer.Session hl = _BusinessCore.Login(User, Password);
      Quaretix.InShop.BusinessLayer.Nest myNest = _BusinessCore.GetNest("Server");
      hl.UserNest = myNest;
    }
    #endregion

    #region Install Templates
    /// <summary>
    /// Instalace Load Offers pro prodejny
    /// </summary>
    /// <param name="configpath">pro installdir uvest DevShopAssistantEnt\DataExchangeIS\DB</param>
    /// <param name="installdir"></param>
    public void InstallTemplates(string configpath, string installdir)
    {
      // Replaces _UserData with a new one, so NestID and ExchangerID read from a config file are
      // not kept. Imports the TEMPLATES section without logging in, as built-in data with
      // pictures.
      string InxData = "TEMPLATES";
      this._ConfigExchangeFile = Path.Combine(configpath, "exchange_cfg.xml");
      _UserData = new UserData(new ConfigTable());
      this._UserData.InstallDBDir = installdir;
      this.InstallDir = installdir;

      InstallOtherData(String.Empty, String.Empty, InxData, true, true, true, new VersionInfo());
    }
    #endregion
    #endregion

    #region Install Data
    private void InstallOtherData(string UserName, string Password, string config, VersionInfo versionInfo)
    {
      // BuiltIn=true, Connected=false (log in first) and WithPictures=true.
      InstallOtherData(UserName, Password, config, true, false, versionInfo);
    }
    /// <summary>
    /// Server variant of the data import: it switches the core out of server mode, skips picture
    /// upload and writes the protocol file one level above InstallDBDir. It sets bitDataSucces in
    /// APP_Version once the import finishes without error rows.
    /// </summary>
    private void InstallOtherServerData(string UserName, string Password, string config, bool BuiltIn, bool Connected)
    {
      if (!Connected) this.LoginToCore(UserName, Password);
      _BusinessCore.ServerMode = false;
      this._UserData.LocalInDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      this._UserData.LocalFilesInDir = Path.Combine(this._UserData.LocalInDir, "FILES");
      this._UserData.BuiltMode = BuiltIn;
      this._UserData.WithPictures = false;
      // "..\protocol.xml" is joined to InstallDBDir as given. A relative InstallDBDir resolves
      // against the process's current directory.
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(_UserData.InstallDBDir, "..\\protocol.xml"), string.Empty);
      try
      {
        //Nactu jaka akce se ma spustit
        string myFileName = Path.Combine(InshopInstaller.GetRoot(), this._ConfigExchangeFile);
        ExchangeConfig _myExchangeConfig = new ExchangeConfig(myFileName, config);

        ImportErrorTable ErrorTable;
        ErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        // The error table exists only for this run. It is dropped on the success path only, so
        // after a thrown error it remains in the database.
        ErrorTable.Create();

        //Pouze Import
        LocalImportAction action = new LocalImportAction(this._UserData, _myExchangeConfig, _BusinessCore, ErrorTable);
        action.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        action.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        action.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(action.GetType().Name);
        action.RunAction();

        // WITHERRORS has no case of its own and, like FINISH, falls to default, where any error
        // rows turn into EInstallDataError("WithErrors").
        switch (action.FinishState)
        {
          case EnumFinishState.ERROR:
            _ProtocolWriter.WriteException(action.Error);
            throw action.Error;
          case EnumFinishState.CANCEL:
            throw new EInstallDataError("Cancelled");
          case EnumFinishState.FINISH:
          default:
            _UserData.ErrorTable = ErrorTable.ReadErrors();
            WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
            if (this._UserData.ErrorTable.Rows.Count > 0) throw new EInstallDataError("WithErrors");
            string sql = "Update App_Version SET  bitDataSucces = 1 WHERE strKEY ='DB'";
            _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
            _ProtocolWriter.EndActionElement();
            ErrorTable.Destroy();
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }

    private void InstallOtherData(string UserName, string Password, string config, bool BuiltIn, bool Connected, VersionInfo versionInfo)
    {
      InstallOtherData(UserName, Password, config, BuiltIn, Connected, true, versionInfo);
    }

    /// <summary>
    /// Same flow as the general import, but the data comes from "&lt;root&gt;\SpecialData" and
    /// APP_Version is never marked as successful.
    /// </summary>
    private void InstallSpecialData(string UserName, string Password, string config, bool BuiltIn, bool Connected, bool WithPictures)
    {
      if (!Connected) this.LoginToCore(UserName, Password);

      this._UserData.LocalInDir = Path.Combine(InshopInstaller.GetRoot(),"SpecialData");
      this._UserData.LocalFilesInDir = Path.Combine(this._UserData.LocalInDir, "FILES");
      this._UserData.BuiltMode = BuiltIn;
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(Application.LocalUserAppDataPath, "protocol.xml"), string.Empty);
      try
      {
        //Nactu jaka akce se ma spustit
        string myFileName = Path.Combine(InshopInstaller.GetRoot(), this._ConfigExchangeFile);
        ExchangeConfig _myExchangeConfig = new ExchangeConfig(myFileName, config);

        ImportErrorTable ErrorTable;
        ErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        ErrorTable.Create();

        //Pouze Import
        LocalImportAction action = new LocalImportAction(this._UserData, _myExchangeConfig, _BusinessCore, ErrorTable);
        action.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        action.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        action.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(action.GetType().Name);
        action.RunAction();

        switch (action.FinishState) {
          case EnumFinishState.ERROR:
            _ProtocolWriter.WriteException(action.Error);
            throw new EInstallDataError(action.Error, "Aborted");
          case EnumFinishState.CANCEL:
            throw new EInstallDataError("Cancelled");
          case EnumFinishState.FINISH:
          default:
            _UserData.ErrorTable = ErrorTable.ReadErrors();
            WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
            if (this._UserData.ErrorTable.Rows.Count > 0) throw new EInstallDataError("WithErrors");
            _ProtocolWriter.EndActionElement();
            if (WithPictures) {
              //UploadPictures
              UploadDBFilesAction action2 = new UploadDBFilesAction(_UserData, _BusinessCore, _myExchangeConfig);
              action2.DeleteUnreferencedFiles = false;
              action2.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
              action2.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
              action2.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
              _ProtocolWriter.AddActionElement(action2.GetType().Name);
              action2.RunAction();

              switch (action2.FinishState) {
                case EnumFinishState.ERROR:
                  _ProtocolWriter.WriteException(action2.Error);
                  throw new EInstallDataError(action2.Error, "Aborted");
                case EnumFinishState.CANCEL:
                  throw new EInstallDataError("Cancelled");
                case EnumFinishState.WITHERRORS:
                  _UserData.ErrorTable = ErrorTable.ReadErrors();
                  WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
                  throw new EInstallDataError("WithErrors");
                case EnumFinishState.FINISH:
                  break;
              }
              _ProtocolWriter.EndActionElement();
            }
            ErrorTable.Destroy();
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }

    /// <summary>
    /// Imports one exchange section and optionally uploads its files. Error rows or a failed upload
    /// throw EInstallDataError, and the protocol is closed in every case. bitDataSucces is set only
    /// after a successful picture upload, so a call with WithPictures=false never marks the data as
    /// installed.
    /// </summary>
    private void InstallOtherData(string UserName, string Password, string config, bool BuiltIn, bool Connected, bool WithPictures, VersionInfo versionInfo)
    {
      if (!Connected) this.LoginToCore(UserName, Password);

      this._UserData.LocalInDir = Path.Combine(InshopInstaller.GetRoot(), _UserData.InstallDBDir);
      this._UserData.LocalFilesInDir = Path.Combine(this._UserData.LocalInDir, "FILES");
      this._UserData.BuiltMode = BuiltIn;
      // An empty version leaves DBVersion as previously set.
      if (!versionInfo.Empty) this._UserData.DBVersion = versionInfo.ToString();
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(Application.LocalUserAppDataPath, "protocol.xml"), string.Empty);
      try
      {
        //Nactu jaka akce se ma spustit
        string myFileName = Path.Combine(InshopInstaller.GetRoot(), this._ConfigExchangeFile);
        ExchangeConfig _myExchangeConfig = new ExchangeConfig(myFileName, config);

        ImportErrorTable ErrorTable;
        ErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        ErrorTable.Create();

        //Pouze Import
        LocalImportAction action = new LocalImportAction(this._UserData, _myExchangeConfig, _BusinessCore, ErrorTable);
        action.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        action.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        action.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(action.GetType().Name);
        action.RunAction();

        switch (action.FinishState)
        {
          case EnumFinishState.ERROR:
            _ProtocolWriter.WriteException(action.Error);
            throw new EInstallDataError(action.Error, "Aborted");
          case EnumFinishState.CANCEL:
            throw new EInstallDataError("Cancelled");
          case EnumFinishState.FINISH:
          default:
            _UserData.ErrorTable = ErrorTable.ReadErrors();
            WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
            if (this._UserData.ErrorTable.Rows.Count > 0) throw new EInstallDataError("WithErrors");
            _ProtocolWriter.EndActionElement();
            if (WithPictures)
            {
              //UploadPictures
              UploadDBFilesAction action2 = new UploadDBFilesAction(_UserData, _BusinessCore, _myExchangeConfig);
              // Files in the database that the import does not reference are kept.
              action2.DeleteUnreferencedFiles = false;
              action2.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
              action2.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
              action2.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
              _ProtocolWriter.AddActionElement(action2.GetType().Name);
              action2.RunAction();

              switch (action2.FinishState)
              {
                case EnumFinishState.ERROR:
                  _ProtocolWriter.WriteException(action2.Error);
                  throw new EInstallDataError(action2.Error, "Aborted");
                case EnumFinishState.CANCEL:
                  throw new EInstallDataError("Cancelled");
                case EnumFinishState.WITHERRORS:
                  _UserData.ErrorTable = ErrorTable.ReadErrors();
                  WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
                  throw new EInstallDataError("WithErrors");
                case EnumFinishState.FINISH:
                  //Update nastaveni v DB o uspesne instalaci
                  string sql = "Update App_Version SET  bitDataSucces = 1 WHERE strKEY ='DB'";
                  _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                  break;
              }
              _ProtocolWriter.EndActionElement();
            }
            ErrorTable.Destroy();
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }
    /// <summary>
    /// Always logs in and always uploads files from "&lt;skin dir&gt;\FILES\FILES". Unlike the
    /// other imports, WITHERRORS from either action reads the error rows before throwing. The error
    /// table is dropped only after the upload completes.
    /// </summary>
    private void InstallSkinData(string UserName, string Password, string SkinData)
    {
      this.LoginToCore(UserName, Password);

      this._UserData.LocalInDir = Path.Combine(InshopInstaller.GetRoot(), SkinData);
      this._UserData.LocalFilesInDir = Path.Combine(this._UserData.LocalInDir, "FILES\\FILES");
      ProtocolWriter _ProtocolWriter = new ProtocolWriter(Path.Combine(Application.LocalUserAppDataPath, "protocol.xml"), string.Empty);
      try
      {
        //Nactu jaka akce se ma spustit
        string myFileName = Path.Combine(InshopInstaller.GetRoot(), this._ConfigExchangeFile);
        ExchangeConfig _myExchangeConfig = new ExchangeConfig(myFileName, "INSTALLSKIN");

        ImportErrorTable ErrorTable;
        ErrorTable = new ImportErrorTable(_BusinessCore, _UserData.ExchangerID);
        ErrorTable.Create();

        //Pouze Import
        LocalImportAction action = new LocalImportAction(this._UserData, _myExchangeConfig, _BusinessCore, ErrorTable);
        action.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
        action.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
        action.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
        _ProtocolWriter.AddActionElement(action.GetType().Name);
        action.RunAction();

        switch (action.FinishState)
        {
          case EnumFinishState.ERROR:
            throw new EInstallDataError(action.Error, "Aborted");
          case EnumFinishState.CANCEL:
            throw new EInstallDataError("Cancelled");
          case EnumFinishState.WITHERRORS:
            _UserData.ErrorTable = ErrorTable.ReadErrors();
            WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
            throw new EInstallDataError("WithErrors");
          default:
            _UserData.ErrorTable = ErrorTable.ReadErrors();
            WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
            if (this._UserData.ErrorTable.Rows.Count > 0) throw new EInstallDataError("WithErrors");

            _ProtocolWriter.EndActionElement();
            //UploadPictures
            UploadDBFilesAction action2 = new UploadDBFilesAction(_UserData, _BusinessCore, _myExchangeConfig);
            action2.DeleteUnreferencedFiles = false;
            action2.OnInitAction += new BaseExchangeAction.InitAction(action_OnInitAction);
            action2.OnNext += new BaseExchangeAction.NextSubAction(action_OnNext);
            action2.OnFinishAction += new BaseExchangeAction.FinishAction(action_OnFinishAction);
            _ProtocolWriter.AddActionElement(action2.GetType().Name);
            action2.RunAction();

            switch (action2.FinishState)
            {
              case EnumFinishState.ERROR:
                throw new EInstallDataError(action2.Error, "Aborted");
              case EnumFinishState.CANCEL:
                throw new EInstallDataError("Cancelled");
              case EnumFinishState.WITHERRORS:
                _UserData.ErrorTable = ErrorTable.ReadErrors();
                WriteErrorTable(this._UserData.ErrorTable, _ProtocolWriter);
                throw new EInstallDataError("WithErrors");
              default:
                ErrorTable.Destroy();
                break;
            }
            break;
        }
      }
      finally
      {
        _ProtocolWriter.Close();
      }
    }
    /// <summary>
    /// Writes an INVALIDITEMS element with one ITEM per error row, and under each a node named
    /// after each column. A DBNull cell is written as an empty string, since
    /// DBNull.Value.ToString() returns "". Flush runs even when there are no rows.
    /// </summary>
    private void WriteErrorTable(System.Data.DataTable errorTable, ProtocolWriter _ProtocolWriter)
    {
      if (errorTable != null && errorTable.Rows.Count > 0)
      {
        _ProtocolWriter.Writer.WriteStartElement("INVALIDITEMS");
        for (int i = 0; i < errorTable.Rows.Count; i++)
        {
          _ProtocolWriter.Writer.WriteStartElement("ITEM");
          for (int j = 0; j < errorTable.Columns.Count; j++)
          {
            if (errorTable.Rows[i][j] != null)
              _ProtocolWriter.WriteSingleNode(errorTable.Columns[j].ColumnName, errorTable.Rows[i][j].ToString());
          }
          _ProtocolWriter.Writer.WriteEndElement();
        }
        _ProtocolWriter.Writer.WriteEndElement();
      }
      _ProtocolWriter.Flush();
    }
    #endregion

    #region Events
    public void action_OnFinishAction(BaseExchangeAction sender)
    {
      // The finished action's Count is reported as both value and maximum, which shows the bar as
      // full.
      if (this.OnProgressInstall != null) this.OnProgressInstall(sender.Count, sender.Count, WRITEDATA);
    }

    public void action_OnInitAction(BaseExchangeAction sender)
    {
      if (this.OnProgressInstall != null) this.OnProgressInstall(0, sender.Count, WRITEDATA);
    }

    public void action_OnNext(BaseExchangeAction sender, string ActionName,
      out bool Cancel, long Count, EnumFinishState previousstate)
    {
      Cancel = false;
      // Cancel is always false, so progress reporting never stops an import.
      if (this.OnProgressInstall != null) this.OnProgressInstall(sender.Cursor, sender.Count, WRITEDATA);
    }
    #endregion

    #region WriteData
    /// <summary>
    /// Zapise doplnujici data - verze, download image, atd
    /// </summary>
    private void InsertBasicAppData()
    {
      string sql = "spInsertBasicAppData";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql);
    }
    #region Insert XML
    /// <summary>
    /// Zapis dat z XML pro designer (Grid, Filtry, ...)
    /// </summary>
    /// <param name="Server">True - Serverova cast, False - Prohlizec</param>
    private void InsertDesignerData(bool Server)
    {
      // Loads grid, column, filter-constraint, filter, filter-level and filter-condition
      // definitions in that order, each as a whole XML document in @xmltext. Global restrictions
      // come last, only for non-server installs.
      XmlDocument xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_DSGGRID));
      SqlParameter xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      string sql;
      sql = "spInstallDSGGrid";
      _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery(sql, xmldata);

      xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_DSGGRIDCOLUMN));
      xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      sql = "spInstallDSGGrid_Column";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);

      xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_DSGFILTERCONSTRAINT));
      xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      sql = "spInstallDSGFiltersConstraints";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);

      xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_DSGFILTERS));
      xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      sql = "spInstallDSGFilters";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);

      xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_DSGFILTERSLEVELS));
      xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      sql = "spInstallDSGFiltersLevels";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);

      xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_DSGFILTERSCONDITIONS));
      xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      sql = "spInstallDSGFiltersConditions";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);

      if (!Server)
      {
        xdoc = new XmlDocument();
        xdoc.Load(Path.Combine(InstallDir, XML_RESTRICTIONS));
        xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
        sql = "spInstallGlobalRestrictions";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);
      }
    }


    private void FillISObjectTypes()
    {
      XmlDocument xdoc = new XmlDocument();
      xdoc.Load(Path.Combine(InstallDir, XML_ISOBJECTTYPES));
      SqlParameter xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      string sql;
      sql = "spInstallISObjectType";
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);
    }
    #endregion
    #endregion

    #region InstallDBObjects
    /// <summary>
    /// Runs the full-text script batch by batch at GO lines, without token replacement or
    /// transaction handling of its own, so it uses the caller's transaction. Text after the last GO
    /// runs as a final batch. The return value is Value plus the number of lines.
    /// </summary>
    private int CreateFullTextObjects(string[] sqls, int MaxCount, int Value) {
      int iValue = Value;
      string sql = string.Empty;
      foreach (string myCommand in sqls) {
        iValue += 1;
        // A line counts as GO only when it holds nothing else after trimming, in any case. " go "
        // matches, "GO 5" does not.
        if (myCommand.Trim().ToUpper().CompareTo("GO") == 0) {
          _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
          if (this.OnProgressInstall != null)
            this.OnProgressInstall(iValue, MaxCount, INSTALLOBJECTS);
          sql = string.Empty;
        }
        else
          sql += myCommand + "\n";
      }

      if (sql != string.Empty) {
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
        if (this.OnProgressInstall != null)
          this.OnProgressInstall(iValue, MaxCount, INSTALLOBJECTS);
      }

      return iValue;
    }

    #region Data Install
    /// <summary>
    /// Vlozi data souboru do databaze (pres XML parametr)
    /// </summary>
    /// <param name="sql">Programovani funkce na serveru</param>
    /// <param name="file">nazev xml souboru</param>
    private void InsertData(string sql, string file) {
      // The file must exist. A missing file makes XmlDocument.Load throw.
      InsertData(sql, file, true);
    }
    /// <summary>
    /// Vlozi data souboru do databaze (pres XML parametr)
    /// </summary>
    /// <param name="sql">Programovani funkce na serveru</param>
    /// <param name="file">nazev xml souboru</param>
    private void InsertData(string sql, string file, bool fileRequired) {
      string filename = Path.Combine(InstallDir, file);
      // Optional files that are absent are skipped without error.
      if (!fileRequired && !File.Exists(filename)) return;

      XmlDocument xdoc = new XmlDocument();
      xdoc.Load(filename);
      SqlParameter xmldata = new SqlParameter("@xmltext", xdoc.OuterXml);
      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sql, xmldata);
    }
    #endregion

    /// <summary>
    /// Instalace objektu v DB
    /// </summary>
    /// <param name="sqls">Programovani funkce na serveru</param>
    /// <param name="MaxCount">Pocet smycek k instalaci</param>
    /// <returns>Pocet smycek pred</returns>
    private int InstallDBObjects(string[] sqls, int MaxCount) {
      // Shorthand: counter from zero, no token replacement, "creating objects" progress text.
      return InstallDBObjects(sqls, MaxCount, 0);
    }
    /// <summary>
    /// Instalace objektu v DB
    /// </summary>
    /// <param name="sqls">Programovani funkce na serveru</param>
    /// <param name="MaxCount">Pocet smycek k instalaci</param>
    /// <param name="StartValue">Hodnota od ktere se zacina inkrementace</param>
    /// <returns>Pocet smycek pred</returns>
    private int InstallDBObjects(string[] sqls, int MaxCount, int StartValue) {
      return InstallDBObjects(sqls, MaxCount, StartValue, null);
    }

    private int InstallDBObjects(string[] sqls, int MaxCount, int StartValue, Dictionary<string, string> replaceTable) {
      return this.InstallDBObjects(sqls, MaxCount, StartValue, replaceTable, INSTALLOBJECTS);
    }

    /// <summary>
    /// Instalace objektu v DB
    /// </summary>
    /// <param name="sqls">Programovani funkce na serveru</param>
    /// <param name="MaxCount">Pocet smycek k instalaci</param>
    /// <param name="StartValue">Hodnota od ktere se zacina inkrementace</param>
    /// <returns>Pocet smycek pred</returns>
    private int InstallDBObjects(string[] sqls, int MaxCount, int StartValue, Dictionary<string, string> replaceTable, string message) {
      // Runs script lines as batches ending at lines holding only GO, after replacing <TOKEN>
      // markers from replaceTable. It opens and commits a transaction only when none is active.
      // Progress is reported every tenth GO. Returns StartValue plus the line count, for example
      // StartValue 100 and 37 lines give 137.
      int iValue = StartValue;
      int cycleDone = 0;
      string sql = string.Empty;
      try {
        bool transactionHere = false;
        if (!this._BusinessCore.DBEngineMod.IsTransactionActive) {
          this._BusinessCore.DBEngineMod.BeginTransaction();
          transactionHere = true;
        }

        foreach (string myCommand in sqls) {
          iValue += 1;
          if (myCommand.Trim().ToUpper().CompareTo("GO") == 0) {
            // Consecutive GO lines produce empty batches. They are not sent to the server but
            // still count toward the every-tenth progress report.
            if (sql.Trim() != string.Empty) {
              if (replaceTable != null)
                sql = Quaretix.InShop.Misc.General.StringUtils.Format(sql, "<", ">", replaceTable, false);
              try {
                this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
              }
              catch (SqlException sqlEx) {
                // Matches the English text of SQL Server's "already an object named" error, and
                // only when CanContinueOnExistingObject is set. Yes continues with the next batch,
                // and No rethrows.
                if (this._canContinueOnExistingObject && sqlEx.Message.Contains("There is already an object named")) {
                  // This is an SQL exception. It can be ignored.
                  string objName = this.getObjectName(sqlEx.Message);
                  string msg = string.Format("Chyba, objekt '{0}' již v databázi existuje. Pokračovat?", objName);

                  if (MessageBox.Show(msg, "Chyba při vytváření objektu v DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) {
                    throw;
                  }
                }
                else {
                  // The failing batch and the counter value at its GO line are attached to the
                  // exception's Data before it is rethrown.
                  sqlEx.Data["sql"] = sql;
                  sqlEx.Data["RowNumber"] = iValue;
                  throw;
                }
              }
            }

            sql = string.Empty;
            cycleDone++;
            if (this.OnProgressInstall != null && cycleDone % 10 == 0)
              this.OnProgressInstall(iValue, MaxCount, message);
          }
          else
            sql += myCommand + "\n";
        }

        // Handles text after the last GO line, so a script need not end with GO.
        if (sql.Trim() != string.Empty) {
          try {
            this._BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
          } catch (SqlException sqlEx) {
            if (this._canContinueOnExistingObject && sqlEx.Message.Contains("There is already an object named")) {
              // This is an SQL exception. It can be ignored.
              string objName = this.getObjectName(sqlEx.Message);
              string msg = string.Format("Chyba, objekt '{0}' již v databázi existuje. Pokračovat?", objName);

              if (MessageBox.Show(msg, "Chyba při vytváření objektu v DB", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) {
                throw;
              }
            }
            else {
              throw;
            }
          }
        }

        // Commits only a transaction opened here. When the caller owns the transaction it stays
        // open for the caller.
        if (transactionHere)
          this._BusinessCore.DBEngineMod.CommitTransaction();
      }
      catch (Exception ex) {
        // Rolls back the active transaction whether this method or the caller opened it. The
        // original error becomes the inner exception, and the message holds the failing batch as
        // "dotaz:'<sql>'".
        this._BusinessCore.DBEngineMod.RollbackTransaction();
        throw new Exception("dotaz:'" + sql + "'", ex);
      }

      return iValue;
    }

    private string getObjectName(string message) {
      // For "There is already an object named 'Foo' in the database." this gives "Foo". Without a
      // quoted name it gives an empty string.
      Regex myRegex = new Regex("object named '([^']+)'");
      Match myMatch = myRegex.Match(message);
      if (myMatch.Groups != null && myMatch.Groups.Count > 1) {
        return myMatch.Groups[1].Value;
      }
      return string.Empty;
    } 

    #endregion

    #region Ostatni metody
    #region Object <--> String
    /// <summary>
    /// Preklad objektu na string
    /// </summary>
    /// <param name="value">hodnota</param>
    /// <returns>vraci hodnotu pro string konstruktor</returns>
    private string GetStringRepresentationOfValue(object value) {
      // Text form of a parameter default for the module tables. null gives "-2147483648", paired
      // with System.Int32 from GetTypeFullName. bool gives "1" or "0", and float and double use
      // en-US formatting, so 1.5 gives "1.5" in any culture. DateTime gives its Ticks, and other
      // types such as decimal or enums give an empty string.
      if (value == null) return System.Int32.MinValue.ToString();
      if (value.GetType() == typeof(string) ||
          value.GetType() == typeof(short) ||
          value.GetType() == typeof(int) ||
          value.GetType() == typeof(long)) return Convert.ToString(value);
      if (value.GetType() == typeof(bool)) return ((bool)(value) ? "1" : "0");
      if (value.GetType() == typeof(float)) return ((float)(value)).ToString(new CultureInfo("en-US"));
      if (value.GetType() == typeof(double)) return ((double)(value)).ToString(new CultureInfo("en-US"));
      if (value.GetType() == typeof(DateTime)) return ((DateTime)(value)).Ticks.ToString();
      return string.Empty;
    }
    /// <summary>
    /// Vrati FullName typu pokud je hodnota != null
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string GetTypeFullName(object value) {
      // A null value is recorded as System.Int32, matching the Int32.MinValue text above.
      string s = string.Empty;
      if (value != null)
        s = value.GetType().FullName;
      else
        s = typeof(System.Int32).FullName;
      return s;
    }
    #endregion
    #region Register Module
    /// <summary>
    /// Registrace modulu (Nainstalace modul do databaze)
    /// </summary>
    /// <param name="moduleFileName">jmeno souboru</param>
    /// <returns>True - Registrace v poradku jinak False</returns>
    private bool RegisterModule(string moduleFileName) {
      // Loads a plug-in assembly and records its module, event interfaces, tag processors and
      // tags, and action processors with their actions, page identifiers and event interfaces, all
      // in one transaction. A failure inside that transaction is rolled back and gives false. Load
      // and GetTypes errors happen earlier and propagate.
      bool myResult = true;

      Quaretix.InShop.DatabaseLayer.DBEngine myDBEngine = this._BusinessCore.DBEngineMod;

      // The shared interface assembly is skipped by file name, compared case-insensitively, and
      // counts as success.
      if (Path.GetFileName(moduleFileName).ToLower().CompareTo("InShopModuleInterface.dll".ToLower()) == 0)
        return myResult;

      // Load assembly
      System.Reflection.Assembly myModuleAssembly = System.Reflection.Assembly.LoadFrom(moduleFileName);

      // Find the IInShopModule implementation in assembly
      Type[] types = myModuleAssembly.GetTypes();
      bool myAssemblyObjectFound = false;
      Type myAssemblyObjectType = null;
      foreach (Type type in types) {
        // Only the first public, non-abstract type implementing the module interface is used. An
        // assembly without one returns true and registers nothing.
        if (type.IsPublic &&
          (!type.IsAbstract) &&
          (type.GetInterface("Quaretix.InShop.Modules.IInShopModule") != null)) {
          myAssemblyObjectFound = true;
          myAssemblyObjectType = type;
          break;
        }
      }

      if (myAssemblyObjectFound && myResult != false && myAssemblyObjectType != null) {
        Quaretix.InShop.Modules.IInShopModule iInShopModuleObject =
            (Quaretix.InShop.Modules.IInShopModule)Activator.CreateInstance(myAssemblyObjectType);
        myDBEngine.BeginTransaction();

        try {
          // Try to delete - ignore results, doesn't matter - it's gonna be inserted anyway
          myDBEngine.ExecuteSP("SMA_InShopModule_Delete", Path.GetFileName(moduleFileName));

          SqlParameter[] oParamsToInsert = new SqlParameter[9];
          oParamsToInsert[0] = new SqlParameter("@strModuleName", SqlDbType.NVarChar, 255);
          oParamsToInsert[0].Value = iInShopModuleObject.GetModuleName();

          oParamsToInsert[1] = new SqlParameter("@strModuleFileName", SqlDbType.NVarChar, 255);
          oParamsToInsert[1].Value = Path.GetFileName(moduleFileName);

          oParamsToInsert[2] = new SqlParameter("@strModuleDescription", SqlDbType.NVarChar, 2048);
          oParamsToInsert[2].Value = iInShopModuleObject.GetModuleDescription();

          oParamsToInsert[3] = new SqlParameter("@intModuleMajorVersion", SqlDbType.Int);
          oParamsToInsert[3].Value = iInShopModuleObject.GetMajorVersion();

          oParamsToInsert[4] = new SqlParameter("@intModuleMinorVersion", SqlDbType.Int);
          oParamsToInsert[4].Value = iInShopModuleObject.GetMinorVersion();

          oParamsToInsert[5] = new SqlParameter("@strAuthor", SqlDbType.NVarChar, 255);
          oParamsToInsert[5].Value = iInShopModuleObject.GetAuthor();

          oParamsToInsert[6] = new SqlParameter("@strCompany", SqlDbType.NVarChar, 255);
          oParamsToInsert[6].Value = iInShopModuleObject.GetCompany();

          oParamsToInsert[7] = new SqlParameter("@strCopyright", SqlDbType.NVarChar, 255);
          oParamsToInsert[7].Value = iInShopModuleObject.GetCopyright();

          oParamsToInsert[8] = new SqlParameter("@strActivationKey", SqlDbType.NVarChar, 255);
          oParamsToInsert[8].Value = iInShopModuleObject.GetActivationKey();

          int myInShopModuleID = Convert.ToInt32(myDBEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModule_Insert", oParamsToInsert));

          // Find all public interfaces are derived from IInshopEventProcessor
          foreach (Type type in types) {
            // GetInterface on an interface type searches only the interfaces it inherits, so this
            // matches public interfaces that extend the event-processor interface, not that
            // interface itself.
            if (type.IsPublic && type.IsInterface &&
               type.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null) {
              if (type.IsInterface &&
                 type.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null) {
                int myInShopModuleEventInterfaceID = Convert.ToInt32(myDBEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleEventInterface_Insert",
                    new SqlParameter("@intModuleID", myInShopModuleID),
                    new SqlParameter("@strClassName", type.FullName)));
              }
            }

            if (type.IsPublic && !type.IsAbstract) {
              // Find all types that are directly derived from IInShopModuleTagProcessor
              if (type.GetInterface("Quaretix.InShop.Modules.IInShopModuleTagProcessor") != null) {
                int myInShopModuleTagProcessorID = Convert.ToInt32(myDBEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTagProcessor_Insert",
                    new SqlParameter("@intModuleID", myInShopModuleID),
                    new SqlParameter("@strClassName", type.FullName)));

                // Processors are instantiated through a public parameterless constructor. Without
                // one, CreateInstance throws and the whole registration rolls back and returns
                // false.
                Quaretix.InShop.Modules.IInShopModuleTagProcessor iInShopModuleTagProcessorObject =
                  (Quaretix.InShop.Modules.IInShopModuleTagProcessor)(Activator.CreateInstance(type));
                List<Quaretix.InShop.Modules.InShopModuleTagInfo> myTagList = iInShopModuleTagProcessorObject.GetSupportedTags();

                if (myTagList != null) {
                  foreach (Quaretix.InShop.Modules.InShopModuleTagInfo myTagInfo in myTagList) {
                    int myModuleTagId = Convert.ToInt32(myDBEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleTag_Insert",
                                  new SqlParameter("@intTagProcessorID", myInShopModuleTagProcessorID),
                                  new SqlParameter("@strTagName", myTagInfo.TagName),
                                  new SqlParameter("@strTagDescription", (myTagInfo.TagDescription == null ? string.Empty : myTagInfo.TagDescription)),
                                  new SqlParameter("@intTagType", (int)(myTagInfo.TagType)),
                                  new SqlParameter("@intPrecompilableType", (int)(myTagInfo.PrecompilableType))
                                  ));
                    foreach (Quaretix.InShop.Modules.InShopModuleTagInfoParam paramInfo in myTagInfo.TagParameters) {
                      myDBEngine.ExecuteProcedureNonQuery("SMA_InShopModuleTagParameter_Insert",
                         new SqlParameter("@intTagID", myModuleTagId),
                         new SqlParameter("@strParamName", paramInfo.ParamName),
                         new SqlParameter("@strParamDescription", (paramInfo.ParamDescription == null ? string.Empty : paramInfo.ParamDescription)),
                         new SqlParameter("@strParamType", GetTypeFullName(paramInfo.DefaultValue)),
                         new SqlParameter("@strDefaultValue", GetStringRepresentationOfValue(paramInfo.DefaultValue)),
                         new SqlParameter("@bitRequired", paramInfo.Required)
                        );
                    }
                  }
                }
              }

              if (type.GetInterface("Quaretix.InShop.Modules.IInShopModuleActionProcessor") != null) {
                int myInShopModuleActionProcessorID = Convert.ToInt32(myDBEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleActionProcessor_Insert",
                  new SqlParameter("@intModuleID", myInShopModuleID),
                  new SqlParameter("@strClassName", type.FullName)));

                Quaretix.InShop.Modules.IInShopModuleActionProcessor iInShopModuleActionProcessorObject =
                    (Quaretix.InShop.Modules.IInShopModuleActionProcessor)(Activator.CreateInstance(type));
                List<Quaretix.InShop.Modules.InShopModuleActionInfo> myActionList = iInShopModuleActionProcessorObject.GetSupportedActions();
                if (myActionList != null) {
                  foreach (Quaretix.InShop.Modules.InShopModuleActionInfo myActionInfo in myActionList) {
                    int myModuleActionId = Convert.ToInt32(myDBEngine.ExecuteScalar(CommandType.StoredProcedure, "SMA_InShopModuleAction_Insert",
                      new SqlParameter("@intActionProcessorID", myInShopModuleActionProcessorID),
                      new SqlParameter("@strActionName", myActionInfo.ActionName),
                      new SqlParameter("@strActionDescription", myActionInfo.ActionDescription)
                    ));
                    foreach (Quaretix.InShop.Modules.InShopModuleActionInfoParam paramInfo in myActionInfo.ActionParameters) {
                      myDBEngine.ExecuteProcedureNonQuery("SMA_InShopModuleActionParameter_Insert",
                         new SqlParameter("@intActionID", myModuleActionId),
                         new SqlParameter("@strParamName", paramInfo.ParamName),
                         new SqlParameter("@strParamDescription", (paramInfo.ParamDescription == null ? string.Empty : paramInfo.ParamDescription)),
                         new SqlParameter("@strParamType", GetTypeFullName(paramInfo.DefaultValue)),
                         new SqlParameter("@strDefaultValue", GetStringRepresentationOfValue(paramInfo.DefaultValue)),
                         new SqlParameter("@bitRequired", paramInfo.Required)
                        );
                    }
                  }
                }

                // Insert Supported Page Identifiers
                List<Quaretix.InShop.Modules.InshopModulePageIdentifierInfo> myPageList =
                  iInShopModuleActionProcessorObject.GetSupportedPageIdentifiers();
                if (myPageList != null) {
                  foreach (Quaretix.InShop.Modules.InshopModulePageIdentifierInfo myPageInfo in myPageList) {
                    myDBEngine.ExecuteProcedureNonQuery("SMA_InShopModulePageIdentifier_Insert",
                       new SqlParameter("@strPageIdentName", myPageInfo.PageIdentName),
                       new SqlParameter("@intModuleID", myInShopModuleID),
                       new SqlParameter("@bitDefault", myPageInfo.IsDefault),
                       new SqlParameter("@strPageIdentDescription", myPageInfo.PageIdentDescription == null ? string.Empty : myPageInfo.PageIdentDescription),
                       new SqlParameter("@strKeyword", myPageInfo.Keyword == null ? string.Empty : myPageInfo.Keyword));
                  }
                }

                // Find Event Processors
                Type[] myInterfaces = type.GetInterfaces();
                // Each interface the action processor implements that itself extends the
                // event-processor interface is linked to this processor.
                foreach (Type myInterface in myInterfaces) {
                  if (myInterface.GetInterface("Quaretix.InShop.Modules.IInshopEventProcessor") != null) {
                    myDBEngine.ExecuteProcedureNonQuery("SMA_InShopModuleEventProcessor_Insert",
                      new SqlParameter("@intIDActionProcessor", myInShopModuleActionProcessorID),
                      new SqlParameter("@interface", myInterface.FullName)
                    );
                  }
                }
              }
            }
          }
          myDBEngine.CommitTransaction();
        } catch (Exception ex) {
          myDBEngine.RollbackTransaction();
          myResult = false;
        }
        iInShopModuleObject = null;
      }
      myAssemblyObjectType = null;
      myModuleAssembly = null;

      return myResult;
    }
    #endregion
    #region InstallModule
    /// <summary>
    /// Install all modules in InstallDir
    /// </summary>
    /// <param name="InstallDir">install directory</param>
    public void RegisterModules(string ModuleDir, string InstallDir)
    {
      // modules.txt in InstallDir lists one file name per line, each resolved against ModuleDir. A
      // module that fails to register gives false, which is ignored, and the loop continues.
      this.InstallDir = InstallDir;
      string FileName = Path.Combine(this.InstallDir, "modules.txt");
      string[] FileNames = File.ReadAllLines(FileName);
      foreach (string ShortFileName in FileNames)
      {
        //data.plugins.dll => {DLLDir}\data.plugins.dll
        string myFileName = Path.Combine(ModuleDir, ShortFileName);
        RegisterModule(myFileName);
      }
    }
    #endregion
    #region Ostatní metody - CheckPasswordsRehashed, Constructor, ...
    /// <summary>
    /// On a non-server database with a logged-in session, rehashes up to ten built-in accounts when
    /// EncryptionStatus row 1 says passwords are not yet rehashed. Any error while reading
    /// bitIsServer is swallowed and the database is treated as non-server.
    /// </summary>
    public void CheckPasswordsRehashed() {
      const string selIsServer = "Select TOP 1 bitIsServer from APP_Version";
      bool bitIsServer = false;
      try {
        bitIsServer = Convert.ToBoolean(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, selIsServer));
      }
      catch {
        // je to server nebo je neco spatne ?..
      }
      if (!bitIsServer) {
        if (this._BusinessCore.IsLoggedIn) {
          const string sql = "select bitPasswordsRehashed from dbo.EncryptionStatus where intID=1";
          int rehashed = Convert.ToInt32(this._BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
          if (rehashed == 0) {
            if (this.OnProgressInstall != null) 
              this.OnProgressInstall(0, 1, REHASHINGPASSWORDS);
            this.RehashPasswords(false, true, false, 10);
          }
        }
      }
    }
    
    /// <summary>
    /// Read from EncryptionStatus once and cached for the life of the instance.
    /// InstallEncryptionKeys does not reset the cache, so later reads on the same instance keep the
    /// first answer.
    /// </summary>
    public bool IsEncryptionKeysInstalled {
      get {
        if (!this._IsEncryptionKeysInstalled.HasValue) {
          this._IsEncryptionKeysInstalled = this.getIsEncryptionKeysInstalled();
        }
        return this._IsEncryptionKeysInstalled.Value;
      }
    }
    private bool? _IsEncryptionKeysInstalled = null;

    /// <summary>
    /// Any error, such as EncryptionStatus not existing yet on a new database, counts as no keys
    /// installed.
    /// </summary>
    private bool getIsEncryptionKeysInstalled() {
      try {
        const string sql = "select bitKeysGenerated from dbo.EncryptionStatus where intID=1";
        return Convert.ToBoolean(this._BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql));
      }
      catch (Exception) {
        return false;
      }
    }

    /// <summary>
    /// Heslo pro prístup k certifikátu pro ochranu osobních údajù.
    /// Toto pole je pouzito pri instalaci shopu.
    /// </summary>
    public string PersonalDataKeyPassword {
      // Stored on the shared BusinessCore, so a value set here is what InstallEncryptionKeys,
      // ApplySqlPatch and RehashPasswords use.
      get {
        return this._BusinessCore.PersonalDataKeyPassword;
      }
      set {
        this._BusinessCore.PersonalDataKeyPassword = value;
      }
    }
    
    /// <summary>
    ///   Otestuje heslo pro ochranu osobnich informaci.
    /// </summary>
    /// <returns></returns>
    public EnumCheckPersonalDataKeyPassword CheckPersonalDataKeyPassword(string password) {
      // A null or empty password returns MISSING without querying the core. Any other value is
      // checked by the core and gives VALID or INVALID.
      bool isEnoughLong = !string.IsNullOrEmpty(password);
      if (!isEnoughLong) {
        return EnumCheckPersonalDataKeyPassword.MISSING;
      }

      bool isValid = this._BusinessCore.getIsPersonalDataKeyPasswordValid(password);
      if (!isValid) return EnumCheckPersonalDataKeyPassword.INVALID;
  
      return EnumCheckPersonalDataKeyPassword.VALID;
    }

    #endregion


  }
}
#endregion
