/*
 * Reads and writes the settings that link a shop's export and import channels to a Money S3
 * installation. The constructor loads path, agenda, year, password, timeout and shop number from
 * the export binding. Callers edit these through the properties, Valid checks them, and
 * PrepareToSave copies them into both channel bindings and into the shop's section of the agenda
 * INI file, then saves that file. Static helpers find agenda and year files under
 * MoneyIniFileHelper.DataRoot, list agendas with their years, read the accounting-year bounds and
 * list the shops.
 */
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.MoneyConnectors.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quaretix.InShop.MoneyConnectors
{
    public enum LevelOrdering
    {
        None,
        ByName,
        ByDescript
    }

    /// <summary>
    /// Works on the Configuration inherited from BaseSetuper: the constructor reads it and
    /// PrepareToSave writes it back. base.Valid supplies the starting message list for both Valid
    /// and IsConnected.
    /// </summary>
    public class MoneySetuper : BaseSetuper
    {
        #region Atributy

        /// <summary>
        /// Filled once in the constructor from the configuration and exposed only read-only,
        /// through PreferenceWraper.
        /// </summary>
        private MoneyPreferenceWraper _preferenceWraper;

        private string _appPath;
        private string _agenda;
        private string _year;
        private string _password;
        private int _timeout;

        /// <summary>
        /// Shop number within the agenda; it stays 0 when the configuration has no usable "fi"
        /// parameter, and PrepareToSave resolves it through GetMIShopByID.
        /// </summary>
        int _miShopID = 0;


        #endregion

        #region Konstruktor


        public MoneySetuper(string configurationPath) : base(configurationPath)
        {
            // Every value is read from the export binding only; PrepareToSave later writes the
            // same values to both export and import bindings, so the two match after a save.
            Timeout = base.Configuration.Channels.Export.Binding.Timeout;

            AppPath = base.Configuration.Channels.Export.Binding.Address;
            Agenda = base.Configuration.Channels.Export.Binding.GetParameterByName("/a").Value;
            Year = base.Configuration.Channels.Export.Binding.GetParameterByName("/r").Value;
            Password = base.Configuration.Channels.Export.Binding.GetParameterByName("/p").Value;

            _miShopID = 0;

            Parameter param = base.Configuration.Channels.Export.Binding.GetParameterByIdentifier("fi");
            // The value is stored as IdAsIParam, for example "i05" for shop 5.
            if (param != null && param.Value != null)
            {
                // TryParse writes 0 on failure, so a malformed value leaves the shop number at 0
                // instead of throwing.
                int.TryParse(param.Value.TrimStart('i'), out _miShopID);
            }

            _preferenceWraper = base.Configuration.GetPreferenceWraper<MoneyPreferenceWraper>();
        }
        #endregion

        #region Vlastnosti

        public string AppPath
        {
            get
            {
                return _appPath;
            }

            set
            {
                _appPath = value;
            }
        }

        public string Agenda
        {
            get
            {
                return _agenda;
            }

            set
            {
                _agenda = value;
            }
        }

        public string Year
        {
            get
            {
                return _year;
            }

            set
            {
                _year = value;
            }
        }

        public int MoneyIShopID
        {
            get
            {
                return _miShopID;
            }

            set
            {
                _miShopID = value;
            } 
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        }

        public int Timeout
        {
            get
            {
                return _timeout;
            }

            set
            {
                _timeout = value;
            }
        }

        public MoneyPreferenceWraper PreferenceWraper
        {
            get
            {
                return _preferenceWraper;
            }
        }

        #region MetaData

        /// <summary>
        /// Backed directly by the export binding's metadata rather than a field, so a value set
        /// here is already in the configuration before PrepareToSave runs.
        /// </summary>
        public string MoneyLogFile
        {
            get
            {
                return base.Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.LogFile).Value;
            }
            set
            {
                base.Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.LogFile).Value = value;
            }
        }

        #endregion

        #endregion

        #region Metody
        /// <summary>
        /// Shared base for agendas and years: GetAgends fills Code from the folder name suffix and
        /// Name from a value inside the matching INI file.
        /// </summary>
        public class NameAndCode
        {
            private string _name;
            private string _code;

            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    _name = value;
                }
            }

            public string Code
            {
                get
                {
                    return _code;
                }

                set
                {
                    _code = value;
                }
            }
        }

        public class MoneyAgenda : NameAndCode
        {
            /// <summary>
            /// Both lists are created here so GetAgends can add years and error text without null
            /// checks.
            /// </summary>
            public MoneyAgenda()
            {
                Years = new List<NameAndCode>();
                ErrorMesagess = new List<string>();
            }


            private List<NameAndCode> _years;

            private List<string> _errorMesagess;

            public List<NameAndCode> Years
            {
                get
                {
                    return _years;
                }

                set
                {
                    _years = value;
                }
            }

            public List<string> ErrorMesagess
            {
                get
                {
                    return _errorMesagess;
                }

                set
                {
                    _errorMesagess = value;
                }
            }
        }

        public class MoneyYear : NameAndCode
        {
            private string _currency;

            public string Currency
            {
                get
                {
                    return _currency;
                }

                set
                {
                    _currency = value;
                }
            } 
        }

        /// <summary>
        /// Adds one message to base.Valid's list for each missing setting, then opens the agenda
        /// INI and requires the selected shop's ShopType entry to equal "6". The agenda file is
        /// located before the try, so a missing AGENDA.INI/DAT makes Valid throw
        /// FileNotFoundException. Any failure while finding the shop or reading its section becomes
        /// the second message.
        /// </summary>
        public override ValidResult Valid()
        {

            ValidResult result = base.Valid();

            if (string.IsNullOrEmpty(AppPath)) result.Add("Není nastavena cesta k aplikaci Money S3.");
            if (string.IsNullOrEmpty(Agenda)) result.Add("Není nastavena agenda.");
            if (string.IsNullOrEmpty(Year)) result.Add("Není nastaven rok.");

            if (string.IsNullOrEmpty(Configuration.PreferenceWraper.ExternalHomeCurrency)) result.Add("Není nastavena základní měna Money.");
            if (string.IsNullOrEmpty(MoneyLogFile)) result.Add("Vlastnost MoneyLogFile musí být nastavena.");

            string currentIniPath = GetAgendaIniFile(AppPath, Agenda);

            MoneyDatIniFileHelper ini = new MoneyDatIniFileHelper(currentIniPath);

            try
            {
                MoneyDatIShopHelper helper = new MoneyDatIShopHelper(ini);
                MoneyIShop mIShop = helper.GetMIShopByID(MoneyIShopID);

                // Trim tolerates padding around the stored value, so " 6 " still passes.
                if (ini[mIShop.SectionName]["ShopType"].Trim() != "6")
                    result.Add("V Money S3 není jako typ obchodního domu nastaven E-shop konektor.");
            }
            catch
            {
                result.Add("V Money S3 není pravděpodobně jako typ obchodního domu nastaven E-shop konektor.");
            }

            return result;
        }

        /// <summary>
        /// A lighter check than Valid: it uses only base validation and the three required fields,
        /// reads no file, and returns true when no message was collected.
        /// </summary>
        public override bool IsConnected()
        {
            ValidResult result = base.Valid();

            if (string.IsNullOrEmpty(AppPath)) result.Add("Není nastavena cesta k aplikaci Money S3.");
            if (string.IsNullOrEmpty(Agenda)) result.Add("Není nastavena agenda.");
            if (string.IsNullOrEmpty(Year)) result.Add("Není nastaven rok.");

            return result.Count == 0;
        }

        protected override void PrepareToSave()
        {
            // A zero or negative timeout falls back to 10, so 0 becomes 10 while 1 is kept; the
            // corrected value then goes to both bindings.
            if (Timeout < 1) Timeout = 10;

            #region Nastaveni konektoru

            Configuration.Channels.Export.Binding.Timeout = Timeout;
            Configuration.Channels.Import.Binding.Timeout = Timeout;

            Configuration.Channels.Export.Binding.Address = AppPath;
            Configuration.Channels.Import.Binding.Address = AppPath;

            Configuration.Channels.Export.Binding.GetParameterByName("/a").Value = Agenda;
            Configuration.Channels.Import.Binding.GetParameterByName("/a").Value = Agenda;

            Configuration.Channels.Export.Binding.GetParameterByName("/r").Value = Year;
            Configuration.Channels.Import.Binding.GetParameterByName("/r").Value = Year;

            Configuration.Channels.Export.Binding.GetParameterByName("/p").Value = Password;
            Configuration.Channels.Import.Binding.GetParameterByName("/p").Value = Password;

            // An exception from locating the agenda file or the shop ends PrepareToSave before the
            // agenda INI is written, but the binding values above have already been changed by
            // then.
            string currentIniPath = GetAgendaIniFile(AppPath, Agenda);

            MoneyDatIniFileHelper ini = new MoneyDatIniFileHelper(currentIniPath);
            MoneyDatIShopHelper helper = new MoneyDatIShopHelper(ini);
            MoneyIShop mIShop = helper.GetMIShopByID(MoneyIShopID);

            #region E-SHOP


            Parameter param;
            // A non-default shop needs a "/f" parameter tagged "fi" on each channel, holding
            // IdAsIParam; it is added when absent and overwritten when present. The default shop
            // must have none, so any existing one is removed. The constructor reads this
            // identifier back to restore MoneyIShopID.
            if (!mIShop.IsDefault)
            {
                param = Configuration.Channels.Export.Binding.GetParameterByIdentifier("fi");
                if (param == null)
                {
                    param = new Parameter("/f", mIShop.IdAsIParam);
                    param.Identifier = "fi";
                    Configuration.Channels.Export.Binding.Parameters.Add(param);
                }
                else
                    param.Value = mIShop.IdAsIParam;


                param = Configuration.Channels.Import.Binding.GetParameterByIdentifier("fi");
                if (param == null)
                {
                    param = new Parameter("/f", mIShop.IdAsIParam);
                    param.Identifier = "fi";
                    Configuration.Channels.Import.Binding.Parameters.Add(param);
                }
                else
                    param.Value = mIShop.IdAsIParam; 
            }
            else
            {
                param = Configuration.Channels.Export.Binding.GetParameterByIdentifier("fi");
                if (param != null) Configuration.Channels.Export.Binding.Parameters.Remove(param);

                param = Configuration.Channels.Import.Binding.GetParameterByIdentifier("fi");
                if (param != null) Configuration.Channels.Import.Binding.Parameters.Remove(param);
            }

            #endregion


            #region MetaData

            Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.IniFile).Value = currentIniPath;
            Configuration.Channels.Import.Binding.GetMetadata(MetadataTypes.IniFile).Value = currentIniPath;
            Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.LogFile).Value = MoneyLogFile;
            if (!mIShop.IsDefault)
            {
                // A non-default shop gets its own report folder under Documents, named by the shop
                // ID, while the default shop uses Documents\Report directly.
                Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.ReportDataLocation).Value = Path.Combine(new MoneyIniFileHelper(AppPath).DataRoot, "eShops", string.Format("Agenda.{0}", Agenda), "Documents", mIShop.ID.ToString(), "Report");
            }
            else
            {
                Configuration.Channels.Export.Binding.GetMetadata(MetadataTypes.ReportDataLocation).Value = Path.Combine(new MoneyIniFileHelper(AppPath).DataRoot, "eShops", string.Format("Agenda.{0}", Agenda), "Documents\\Report");
            }

            #endregion

            // The shop's section gets the log settings, and the channel folders are written
            // crosswise: the export target folder becomes UNCImpDir, and the import source data
            // and file folders become UNCExpDataDir and UNCExpPicDir.
            ini.TrySetValue(mIShop.SectionName, "LogFileEnabled", "1");
            ini.TrySetValue(mIShop.SectionName, "LogFile", MoneyLogFile);
            ini.TrySetValue(mIShop.SectionName, "Zip", "0");
            ini.TrySetValue(mIShop.SectionName, "UNCImpDir", Configuration.Channels.Export.Locations.TargetDataLocation);

            ini.TrySetValue(mIShop.SectionName, "UNCExpDataDir", Configuration.Channels.Import.Locations.SourceDataLocation);
            ini.TrySetValue(mIShop.SectionName, "UNCExpPicDir", Configuration.Channels.Import.Locations.SourceFileLocation);

            try
            {
                // The backup overwrites any earlier .bak and is made only when the helper did not
                // load a DAT file; a failed copy is ignored so the save still goes ahead.
                if (!ini.IsDatFile) File.Copy(currentIniPath, currentIniPath + ".bak", true);
            }
            catch { }

            // Written in windows-1250, the same encoding SetupAccountingYearFromIniFile uses when
            // reading year files.
            ini.Save(Encoding.GetEncoding("windows-1250"));

            #endregion
        }

        /// <summary>
        /// Rejects empty arguments with ArgumentException, then reads the two Global entries of the
        /// year INI as day serials counted from the code's base date: serial 1 maps to the base
        /// date itself and serial 32 to 31 days later. A non-numeric entry makes int.Parse throw
        /// FormatException.
        /// </summary>
        public static void SetupAccountingYearFromIniFile(string appPath, string agenda, string year, out DateTime? accountingYearFrom, out DateTime? accountingYearTo)
        {
            accountingYearFrom = null;
            accountingYearTo = null;

            if (string.IsNullOrEmpty(appPath)) throw new ArgumentException("Není nastavena cesta k aplikaci Money S3.");
            if (string.IsNullOrEmpty(agenda)) throw new ArgumentException("Není nastavena agenda.");
            if (string.IsNullOrEmpty(year)) throw new ArgumentException("Není nastaven rok.");


            string currentIniPath = GetYearIniFile(appPath, agenda, year);

            MoneyDatIniFileHelper ini = new MoneyDatIniFileHelper(currentIniPath, Encoding.GetEncoding("windows-1250"));

            accountingYearFrom = new DateTime(1900, 1, 1).AddDays((int.Parse(ini["[Global]"]["Hospodářský rok od"]) - 1));
            accountingYearTo = new DateTime(1900, 1, 1).AddDays((int.Parse(ini["[Global]"]["Hospodářský rok do"]) - 1));
        }

        /// <summary>
        /// Passes the current property values rather than the saved configuration, so edits made
        /// through the properties are used even before PrepareToSave has stored them.
        /// </summary>
        public override ExternalDataSourceAccess GetDirectAccess()
        {
            return new MoneyAccess(this.AppPath, this.Agenda, this.Year, MoneyIShopID);
        }

        /// <summary>
        /// Accepts either AGENDA.INI or AGENDA.DAT as proof the agenda exists but always returns
        /// the INI path. The format appends Agenda.&lt;code&gt; straight to DataRoot, so DataRoot
        /// must end with a path separator; for code X the result is DataRoot followed by
        /// Agenda.X\AGENDA.INI.
        /// </summary>
        public static string GetAgendaIniFile(string appPath, string agenda)
        {
            MoneyIniFileHelper ini = new MoneyIniFileHelper(appPath);

            string agendaIni = string.Format(@"{0}Agenda.{1}\AGENDA.INI", ini.DataRoot, agenda);
            string agendaDat = string.Format(@"{0}Agenda.{1}\AGENDA.DAT", ini.DataRoot, agenda);

            if ((!File.Exists(agendaIni)) && (!File.Exists(agendaDat)))
            {
                throw new System.IO.FileNotFoundException(
                    string.Format("Ini/Dat soubor agendy nebyl na cestě {0} nalezen, nebo jsou nedostatečná práva přístupu k souboru.",
                    string.Format(@"{0}Agenda.{1}\AGENDA.INI/DAT", ini.DataRoot, agenda)));
            }

            return agendaIni;
        }

        /// <summary>
        /// Returns false instead of throwing when the shop or its ShopType entry cannot be read. A
        /// missing agenda file still throws, because GetAgendaIniFile is called outside the try.
        /// </summary>
        public static bool IsAgendaUseEshopConnector(string appPath, string agenda, int iMoneyID)
        {
            string currentIniPath = GetAgendaIniFile(appPath, agenda);

            MoneyDatIniFileHelper ini = new MoneyDatIniFileHelper(currentIniPath);

            try
            {
                MoneyDatIShopHelper helper = new MoneyDatIShopHelper(ini);
                MoneyIShop mIShop = helper.GetMIShopByID(iMoneyID);
                
                return (ini[mIShop.SectionName]["ShopType"].Trim() == "6");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern one level deeper: ROK.&lt;year&gt; under the agenda folder, accepting
        /// either ROK.INI or ROK.DAT and returning the INI path.
        /// </summary>
        public static string GetYearIniFile(string appPath, string agenda, string year)
        {
            MoneyIniFileHelper ini = new MoneyIniFileHelper(appPath);

            string yearIni = string.Format(@"{0}Agenda.{1}\ROK.{2}\ROK.INI", ini.DataRoot, agenda, year);
            string yearDat = string.Format(@"{0}Agenda.{1}\ROK.{2}\ROK.DAT", ini.DataRoot, agenda, year);

            if ((!File.Exists(yearIni)) && (!File.Exists(yearDat)))
                throw new System.IO.FileNotFoundException(
                    string.Format("Ini soubor roku nebyl na cestě {0} nalezen.", yearIni));

            return yearIni;
        }

        /// <summary>
        /// Only builds the path to SkSezCen.DAT; unlike the other locators it does not check that
        /// the file exists.
        /// </summary>
        public static string GetDatPriceFile(string appPath, string agenda)
        {
            MoneyIniFileHelper ini = new MoneyIniFileHelper(appPath);

            string priceDat = string.Format(@"{0}Agenda.{1}\SkSezCen.DAT", ini.DataRoot, agenda);

            return priceDat;
        }

        /// <summary>
        /// Scans DataRoot for Agenda.* folders and, inside each, for ROK.* folders, skipping any
        /// folder that has neither an INI nor a DAT file. Returns an empty list when DataRoot does
        /// not exist.
        /// </summary>
        public static List<MoneyAgenda> GetAgends(string appPath)
        {
            List<MoneyAgenda> result = new List<MoneyAgenda>();

            MoneyIniFileHelper ini = new MoneyIniFileHelper(appPath);

            if (!Directory.Exists(ini.DataRoot)) return result;

            MoneyDatIniFileHelper datIni;

            var agendaDir = new DirectoryInfo(ini.DataRoot).GetDirectories("Agenda.*", SearchOption.TopDirectoryOnly);
            
            foreach (var agenda in agendaDir)
            {
                string agendaIni = Path.Combine(agenda.FullName, "Agenda.ini");
                string agendaDat = Path.Combine(agenda.FullName, "Agenda.dat");

                if ((!File.Exists(agendaIni)) && (!File.Exists(agendaDat)))
                    continue;

                MoneyAgenda ma = new MoneyAgenda();

                try
                {
                    datIni = new MoneyDatIniFileHelper(agendaIni);

                    // The code is the second dot-separated part of the folder name, so Agenda.ABC
                    // gives ABC. An agenda whose code or INI cannot be read is left out of the
                    // result entirely.
                    ma.Code = agenda.Name.Split('.')[1];
                    ma.Name = datIni["[Údaje o firmě]"]["Název"];

                    var yearDir = agenda.GetDirectories("ROK.*", SearchOption.TopDirectoryOnly);
                    foreach (var year in yearDir)
                    {
                        string yearIni = Path.Combine(year.FullName, "ROK.ini");
                        string yearDat = Path.Combine(year.FullName, "ROK.Dat");


                        if ((!File.Exists(yearIni)) && (!File.Exists(yearDat)))
                            continue;

                        // A failing year is recorded in the agenda's ErrorMesagess and skipped, so
                        // one bad year does not drop the whole agenda.
                        try
                        {
                            MoneyYear ray = new MoneyYear();

                            datIni = new MoneyDatIniFileHelper(yearIni);

                            var yearSection = datIni.TryGetSection("[Global]");

                            ray.Code = (year.Name.Split('.')[1]);
                            ray.Name = yearSection["Účetní rok"];

                            // Currency stays null when the year file has no such key.
                            var key = "Kód měny";
                            if (yearSection.ExistKey(key))
                                ray.Currency = yearSection[key];

                            ma.Years.Add(ray);
                        }
                        catch (Exception eyr)
                        {
                            ma.ErrorMesagess.Add(yearDat + " YearError: " + eyr.ToString());
                        }
                    }

                    result.Add(ma);
                }
                catch (Exception eag)
                {
                    ma.ErrorMesagess.Add(agendaDat + " AgendaError: " + eag.ToString());
                }

            }

            return result;
        }
        
        #endregion

        /// <summary>
        /// Any failure, including a missing agenda file, yields a one-item list holding only the
        /// default shop.
        /// </summary>
        public static List<MoneyIShop> GetMIShops(string appPath, string agenda)
        {
            try
            {
                string currentIniPath = GetAgendaIniFile(appPath, agenda);
                MoneyDatIniFileHelper ini = new MoneyDatIniFileHelper(currentIniPath);
                MoneyDatIShopHelper helper = new MoneyDatIShopHelper(ini);
                return helper.MIShops;
            }
            catch
            {
                return new List<MoneyIShop>()
                {
                    MoneyDatIShopHelper.GetMIShopDefault()
                };
            }
        }
    }   
}
