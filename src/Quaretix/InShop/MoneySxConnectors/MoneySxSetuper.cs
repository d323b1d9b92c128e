/*
 * Holds the Money Sx connector settings (SQL Server location, credentials, database, e-shop
 * identity, export user and import schema codes) as plain properties loaded from the export
 * channel binding when the object is built. Valid and IsConnected check those properties, and
 * Valid also checks the preference wrapper's flag-gated values. PrepareToSave writes each property
 * back to both the export and import bindings, and GetDirectAccess builds a database access object
 * from the same connection values that Valid probes. Setter edits stay in memory until
 * PrepareToSave runs, while MoneyLogFile reads and writes the export binding directly.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.MoneySxConnectors.Utils;

namespace Quaretix.InShop.MoneySxConnectors
{
    public class MoneySxSetuper: BaseSetuper
    {
        /// <summary>
        /// Loaded once in the constructor; Valid reads its Use flags to decide which of its key and
        /// mapping values must be non-empty.
        /// </summary>
        private MoneySxPreferenceWraper _preferenceWraper;

        private string _SQLCompanyName;
        private string _serverName;
        private string _instanceName;
        private bool _isLocal;
        private bool _isSQLAuthorization;
        private string _SQLID;
        private string _SQLPassword;
        private string _SQLDB;
        private string _eShopGUID;
        private string _eShopName;
        private string _ExportUserID;
        private string _ExportSchemaKodCustommer;
        private string _ExportSchemaKodOrder;
        /// <summary>
        /// Named SQL commands taken from the export binding parameters; each read of
        /// SQLAccessCommands wraps this same list in a new object.
        /// </summary>
        private List<SQLAccess> _SQLAccess;

        /// <summary>
        /// Reads every setting from the export binding only, so the import binding is assumed to
        /// mirror it.
        /// </summary>
        public MoneySxSetuper(string configurationPath)
            : base(configurationPath)
        { 
            // The binding address carries the company name, and PrepareToSave writes it back to
            // the Address of both bindings.
            this.SQLCompanyName = Configuration.Channels.Export.Binding.Address;
            this.SQLServerName = Configuration.Channels.Export.Binding.GetParameterByName("SQLServerName").Value;
            this.SQLInstanceName = Configuration.Channels.Export.Binding.GetParameterByName("SQLInstanceName").Value;
            // Convert.ToBoolean accepts "True" or "False" in any letter case and turns a null
            // string into false; any other text throws FormatException, which aborts construction.
            this.SQLLocalAtribute = Convert.ToBoolean(Configuration.Channels.Export.Binding.GetParameterByName("SQLLocalAtribute").Value);
            this.SQLAuthorization = Convert.ToBoolean(Configuration.Channels.Export.Binding.GetParameterByName("SQLAuthorization").Value);
            this.SQLID = Configuration.Channels.Export.Binding.GetParameterByName("SQLID").Value;
            this.SQLPassword = Configuration.Channels.Export.Binding.GetParameterByName("SQLPassword").Value;
            this.SQLDB = Configuration.Channels.Export.Binding.GetParameterByName("SQLDB").Value;
            this.eShopGUID = Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value;
            this.eShopName = Configuration.Channels.Export.Binding.GetParameterByName("eShopName").Value;
            this.ExportUserID = Configuration.Channels.Export.Binding.GetParameterByName("ExportUserID").Value;
            this.ExportSchemaKodCustommer = Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodCustommer").Value;
            this.ExportSchemaKodOrder = Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodOrder").Value;
            // Gathered by parameter type rather than by name, and not written back by
            // PrepareToSave, so it holds what the stored configuration already contains.
            _SQLAccess = Configuration.Channels.Export.Binding.GetParameterByType<SQLAccess>();

            _preferenceWraper = Configuration.GetPreferenceWraper<MoneySxPreferenceWraper>();
        }
        public string SQLCompanyName
        {
            get { return _SQLCompanyName; }
            set { _SQLCompanyName = value; }
        }
        public string SQLServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }
        public string SQLInstanceName
        {
            get { return _instanceName; }
            set { _instanceName = value; }
        }
        /// <summary>
        /// Joins server and instance with a backslash: server "DBSRV" and instance "SQLEXPRESS"
        /// give "DBSRV\SQLEXPRESS". This is the server string handed to MoneySxAccess in both Valid
        /// and GetDirectAccess.
        /// </summary>
        public string SQLFullName
        {
            get { return _serverName + "\\" + _instanceName; }
        }
        public bool SQLLocalAtribute
        {
            get { return _isLocal; }
            set { _isLocal = value; }
        }
        public bool SQLAuthorization
        {
            get { return _isSQLAuthorization; }
            set { _isSQLAuthorization = value; }
        }
        public string SQLID
        {
            get { return _SQLID; }
            set { _SQLID = value; }
        }
        public string SQLPassword
        {
            get { return _SQLPassword; }
            set { _SQLPassword = value; }
        }
        public string SQLDB
        {
            get { return _SQLDB; }
            set { _SQLDB = value; }
        }
        public string eShopGUID
        {
            get { return _eShopGUID; }
            set { _eShopGUID = value; }
        }
        public string eShopName
        {
            get { return _eShopName; }
            set { _eShopName = value; }
        }
        public string ExportUserID
        {
            get { return _ExportUserID; }
            set { _ExportUserID = value; }
        }
        public string ExportSchemaKodCustommer
        {
            get { return _ExportSchemaKodCustommer; }
            set { _ExportSchemaKodCustommer = value; }
        }
        public string ExportSchemaKodOrder
        {
            get { return _ExportSchemaKodOrder; }
            set { _ExportSchemaKodOrder = value; }
        }

        public MoneySxPreferenceWraper PreferenceWraper
        {
            get { return _preferenceWraper; }
        }

        /// <summary>
        /// Each read builds a new wrapper over the same _SQLAccess list, so repeated reads give
        /// distinct objects sharing one command list.
        /// </summary>
        public MoneySxSQLAccessCommands SQLAccessCommands
        {
            get
            {
                return new MoneySxSQLAccessCommands(_SQLAccess);
            }
        }
        /// <summary>
        /// Not backed by a field: both accessors go straight to the export binding's log-file
        /// metadata. A set takes effect in the configuration at once, and PrepareToSave does not
        /// copy it to the import binding.
        /// </summary>
        public string MoneyLogFile
        {
            get { return base.Configuration.Channels.Export.Binding.GetMetadata(DataConnectors.DataExchangeLayer.MetadataTypes.LogFile).Value; }
            set { base.Configuration.Channels.Export.Binding.GetMetadata(DataConnectors.DataExchangeLayer.MetadataTypes.LogFile).Value = value; }
        }
        /// <summary>
        /// Starts from the base class result and appends one message per problem, so an empty
        /// result means every check passed; no failed check stops the later ones.
        /// </summary>
        public override ValidResult Valid()
        {
            ValidResult vr = base.Valid();

            if (string.IsNullOrEmpty(SQLServerName)) vr.Add("Není nastaven SQLServerName k DB Money Sx.");

            // Login name and password are required only when SQLAuthorization is true; otherwise
            // empty values pass.
            if (SQLAuthorization)
            {
                if (string.IsNullOrEmpty(SQLID)) vr.Add("Není nastaveno přihlašovací jméno k DB Money Sx.");
                if (string.IsNullOrEmpty(SQLPassword)) vr.Add("Není nastaveno heslo k DB Money Sx.");
            }

            if (string.IsNullOrEmpty(SQLDB)) vr.Add("Není nastaveno jméno DB k Money Sx.");

            string exceptionText = string.Empty;
            // The database is probed even when the server or database name was already reported
            // missing, so one misconfiguration can produce both a missing-value message and a
            // connection message. The authorization flag is negated here exactly as in
            // GetDirectAccess, which keeps the probe and the real access on the same credentials
            // mode.
            if (MoneySxAccess.DBIsMoneySx(SQLDB, SQLFullName, !SQLAuthorization, SQLPassword, SQLID,out exceptionText) == false)
            {
                if (!string.IsNullOrEmpty(exceptionText))
                {
                    // The password is replaced by "***" so its value does not end up in the
                    // validation text; the other connection values are shown as they are.
                    vr.Add(string.Format("Nelze se připojit k DB MoneySx(SQLDB:{0}, SQLFullName:{1}, SQLAuthorization:{2}, SQLPassword:{3}, SQLID:{4}). Nastala chyba: {5}", SQLDB, SQLFullName, SQLAuthorization, "***", SQLID, exceptionText));
                }
                else
                {
                    vr.Add(string.Format("Nelze se připojit k DB MoneySx(SQLDB:{0}, SQLFullName:{1}, SQLAuthorization:{2}, SQLPassword:{3}, SQLID:{4}).", SQLDB, SQLFullName, SQLAuthorization, "***", SQLID));
                }
            }

            if (string.IsNullOrEmpty(eShopGUID)) vr.Add("Není nastaven eShop pro datovou výměnu v DB Money Sx.");

            // The GUID format is checked only when ExportUserID is non-empty, so an empty value
            // yields exactly one message, not two.
            Guid tmpGuid;
            if (string.IsNullOrEmpty(ExportUserID)) vr.Add("Není nastaveno ID uživatele Money Sx pod jehož účtem bude probíhat datová výměna.");
            else
            {
                if (Guid.TryParse(ExportUserID, out tmpGuid) == false) vr.Add("ID uživatele Money Sx není GUID.");
            }
            if (string.IsNullOrEmpty(ExportSchemaKodCustommer)) vr.Add("Není nastaven kód importního schematu Money Sx podle ktereho má Money validovat vstupni xml zákazníků.");
            if (string.IsNullOrEmpty(ExportSchemaKodOrder)) vr.Add("Není nastaven kód importního schematu Money Sx podle ktereho má Money validovat vstupni xml objednávek.");

            // This location comes from the base class's import settings, not from the Money Sx
            // parameters read in the constructor.
            if (string.IsNullOrEmpty(ImportLocations.SourceFileLocationFromDB)) vr.Add("Není nastaven dočasný adresář pro odkládání importovaných souborů z DB Money Sx.");

            // Each preference below is checked only when its Use flag is on; with the flag off, an
            // empty value is accepted.
            if (this.PreferenceWraper.UseKatKeyRoot)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.KatKeyRoot)) vr.Add("Není definován klíč hlavní kategorie Money pro přenos kategorií z DB Money Sx.");
            }

            if (this.PreferenceWraper.UseProductKeyElectornic)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.ProductKeyElectornic)) vr.Add("Není definován produktový klíč pro elektronické zboží z DB Money Sx.");
            }

            if (this.PreferenceWraper.UseProductKeyService)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.ProductKeyService)) vr.Add("Není definován produktový klíč pro službu zboží z DB Money Sx.");
            }

            if (this.PreferenceWraper.UseProductKeySeconhand)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.ProductKeySeconhand)) vr.Add("Není definován produktový klíč pro použité zboží z DB Money Sx.");
            }

            if (this.PreferenceWraper.UseProductKeyReconditioned)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.ProductKeyReconditioned)) vr.Add("Není definován produktový klíč pro opravené zboží z DB Money Sx.");
            }

            if (this.PreferenceWraper.UseProductKeyDamaged)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.ProductKeyDamaged)) vr.Add("Není definován produktový klíč pro poškozené zboží z DB Money Sx.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyHeight)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyHeight)) vr.Add("Není definována vlastnost do které se bude přenášet rozměr výška.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyWidth)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyWidth)) vr.Add("Není definována vlastnost do které se bude přenášet rozměr šířka.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyLength)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyLength)) vr.Add("Není definována vlastnost do které se bude přenášet rozměr délka.");
            }

            if (this.PreferenceWraper.UseMapSizeToPropertyWeight)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.MapSizeToPropertyWeight)) vr.Add("Není definována vlastnost do které se bude přenášet váha.");
            }

            if (this.PreferenceWraper.UseAdrKeyCustomer)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.AdrKeyCustomer)) vr.Add("Není definována hodnota adresního klíče identifikující zákazníka v DB Money Sx.");
            }

            if (this.PreferenceWraper.UseAdrKeySendNews)
            {
                if (string.IsNullOrEmpty(this.PreferenceWraper.AdrKeySendNews)) vr.Add("Není definována hodnota adresního klíče příznaku přenášet novinky u zákazníka v DB Money Sx.");
            }

            return vr;
        }
        /// <summary>
        /// Opens no connection. It repeats Valid's presence checks for server, credentials,
        /// database and e-shop in a fresh result, without the base checks or the database probe,
        /// and returns true when none of them fails. For example, with SQLAuthorization false, an
        /// empty SQLID and SQLPassword do not count against it.
        /// </summary>
        public override bool IsConnected()
        {
            ValidResult vr = new ValidResult();
            if (string.IsNullOrEmpty(SQLServerName)) vr.Add("Není nastaven SQLServerName k DB Money Sx.");

            if (SQLAuthorization)
            {
                if (string.IsNullOrEmpty(SQLID)) vr.Add("Není nastaveno přihlašovací jméno k DB Money Sx.");
                if (string.IsNullOrEmpty(SQLPassword)) vr.Add("Není nastaveno heslo k DB Money Sx.");
            }

            if (string.IsNullOrEmpty(SQLDB)) vr.Add("Není nastaveno jméno DB k Money Sx.");
            if (string.IsNullOrEmpty(eShopGUID)) vr.Add("Není nastaven eShop pro datovou výměnu v DB Money Sx.");

            return (vr.Count == 0);
        }

        /// <summary>
        /// Writes each setting to both the export and the import binding, keeping them mirrored as
        /// the constructor expects when it reads the export side only. Booleans are stored through
        /// ToString as "True" or "False", which Convert.ToBoolean reads back on load. MoneyLogFile
        /// and the SQL command list are not part of this write.
        /// </summary>
        protected override void PrepareToSave()
        {
            base.Configuration.Channels.Export.Binding.Address = SQLCompanyName;
            base.Configuration.Channels.Import.Binding.Address = SQLCompanyName;

            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLServerName").Value = SQLServerName;
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLServerName").Value = SQLServerName;

            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLInstanceName").Value = SQLInstanceName;
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLInstanceName").Value = SQLInstanceName;

            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLLocalAtribute").Value = SQLLocalAtribute.ToString();
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLLocalAtribute").Value = SQLLocalAtribute.ToString();

            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLAuthorization").Value = SQLAuthorization.ToString();
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLAuthorization").Value = SQLAuthorization.ToString();

            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLID").Value = SQLID;
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLID").Value = SQLID;
            
            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLPassword").Value = SQLPassword;
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLPassword").Value = SQLPassword;

            base.Configuration.Channels.Export.Binding.GetParameterByName("SQLDB").Value = SQLDB;
            base.Configuration.Channels.Import.Binding.GetParameterByName("SQLDB").Value = SQLDB;

            base.Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value = eShopGUID;
            base.Configuration.Channels.Import.Binding.GetParameterByName("eShopGUID").Value = eShopGUID;

            base.Configuration.Channels.Export.Binding.GetParameterByName("eShopName").Value = eShopName;
            base.Configuration.Channels.Import.Binding.GetParameterByName("eShopName").Value = eShopName;

            base.Configuration.Channels.Export.Binding.GetParameterByName("ExportUserID").Value = ExportUserID;
            base.Configuration.Channels.Import.Binding.GetParameterByName("ExportUserID").Value = ExportUserID;

            base.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodCustommer").Value = ExportSchemaKodCustommer;
            base.Configuration.Channels.Import.Binding.GetParameterByName("ExportSchemaKodCustommer").Value = ExportSchemaKodCustommer;

            base.Configuration.Channels.Export.Binding.GetParameterByName("ExportSchemaKodOrder").Value = ExportSchemaKodOrder;
            base.Configuration.Channels.Import.Binding.GetParameterByName("ExportSchemaKodOrder").Value = ExportSchemaKodOrder;
        }
        /// <summary>
        /// Returns a new access object on each call, built from the current property values in the
        /// same argument order that Valid passes to DBIsMoneySx.
        /// </summary>
        public override ExternalDataSourceAccess GetDirectAccess()
        {
            return new MoneySxAccess(SQLDB, SQLFullName, !SQLAuthorization, SQLPassword, SQLID);
        }
    }
}
