/*
 * Holds the Money S5 SQL connection settings of a data-exchange configuration. The constructor
 * loads them from the export channel binding, the properties let callers edit them, and
 * PrepareToSave writes every one back to both the export and import bindings. Valid and
 * IsConnected check the settings, and Valid also tries a live connection through MoneyS5Access.
 * GetDirectAccess builds an access object from the same values. SQLAccessCommands wraps the named
 * SQL command texts from the binding, finding a command by name and putting the shop GUID into it.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.MoneyS5Connectors.Utils;
using System.Data.Odbc;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneyS5Connectors
{
    public class MoneyS5Setuper : BaseSetuper
    {
        private MoneyS5PreferenceWraper _preferenceWraper;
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
        /// <summary>
        /// Read once in the constructor. Every SQLAccessCommands wrapper shares this same list
        /// reference.
        /// </summary>
        List<SQLAccess> _SQLAccess;

        public MoneyS5Setuper(string configurationPath)
            : base(configurationPath)
        {
            // Settings are read only from the Export binding. The Import binding is only written,
            // in PrepareToSave, so both stay equal after a save.
            this.SQLCompanyName = base.Configuration.Channels.Export.Binding.Address;
            this.SQLServerName = base.Configuration.Channels.Export.Binding.GetParameterByName("SQLServerName").Value;
            this.SQLInstanceName = base.Configuration.Channels.Export.Binding.GetParameterByName("SQLInstanceName").Value;
            // Convert.ToBoolean on a string gives false for null and accepts "True"/"False" in any
            // case. Any other text throws FormatException and stops construction. PrepareToSave
            // writes bool.ToString(), which reads back here.
            this.SQLLocalAtribute = Convert.ToBoolean(base.Configuration.Channels.Export.Binding.GetParameterByName("SQLLocalAtribute").Value);
            this.SQLAuthorization = Convert.ToBoolean(base.Configuration.Channels.Export.Binding.GetParameterByName("SQLAuthorization").Value);
            this.SQLID = base.Configuration.Channels.Export.Binding.GetParameterByName("SQLID").Value;
            this.SQLPassword = base.Configuration.Channels.Export.Binding.GetParameterByName("SQLPassword").Value;
            this.SQLDB = base.Configuration.Channels.Export.Binding.GetParameterByName("SQLDB").Value;
            this.eShopGUID = base.Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value;
            this.eShopName = base.Configuration.Channels.Export.Binding.GetParameterByName("eShopName").Value;
            this._SQLAccess = base.Configuration.Channels.Export.Binding.GetParameterByType<SQLAccess>();
            this._preferenceWraper = base.Configuration.GetPreferenceWraper<MoneyS5PreferenceWraper>();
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
        /// Joins server and instance with a backslash, e.g. "srv" and "INST" give "srv\INST". It is
        /// computed on each read, so it follows later edits to either part.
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

        public MoneyS5PreferenceWraper PreferenceWraper
        {
            get { return _preferenceWraper; }
        }

        /// <summary>
        /// A new wrapper is built on each get, but it wraps the same list, so changes to that list
        /// are seen by wrappers already handed out.
        /// </summary>
        public SQLAccessCommands SQLAccessCommands
        {
            get
            {
                return new SQLAccessCommands(_SQLAccess);
            }

        }

        #region preference

        /// <summary>
        /// There is no backing field. It reads and writes the Document metadata of the export
        /// binding directly, so a set takes effect in the configuration without PrepareToSave.
        /// </summary>
        public string MoneyLogFile
        {
            get { return Configuration.Channels.Export.Binding.GetMetadata(DataConnectors.DataExchangeLayer.MetadataTypes.Document).Value; }
            set { Configuration.Channels.Export.Binding.GetMetadata(DataConnectors.DataExchangeLayer.MetadataTypes.Document).Value = value; }
        }

        #endregion

        public override ValidResult Valid()
        {
            // Starts from the base checks, and the Money S5 checks below are appended to the same
            // result.
            ValidResult _result = base.Valid();
            if (string.IsNullOrEmpty(this.SQLServerName)) _result.Add("Není nastaven SQLServerName k DB Money S5.");
            if (this.SQLAuthorization)
            {
                if (string.IsNullOrEmpty(this.SQLID)) _result.Add("Není nastaveno přihlašovací jméno k DB Money S5.");
                if (string.IsNullOrEmpty(this.SQLPassword)) _result.Add("Není nastaveno heslo k DB Money S5.");
            }
            if (string.IsNullOrEmpty(this.SQLDB)) _result.Add("Není nastaveno jméno DB k Money S5.");

            string _available;
            // Runs even when earlier checks failed. The authorization flag is passed negated, in
            // the same argument order as GetDirectAccess. _available receives the error text, if
            // any.
            if (!MoneyS5Access.DBIsJetSoft(this.SQLDB, this.SQLFullName, !this.SQLAuthorization, this.SQLPassword, this.SQLID, out _available))
            {
                // A non-empty password is shown as asterisks. An empty or null one is shown as it
                // is, so the message reveals only that it is missing.
                string _maskedPassword = string.IsNullOrEmpty(this.SQLPassword) ? this.SQLPassword : "*****";
                if (!string.IsNullOrEmpty(_available))
                    _result.Add(string.Format("Nelze se připojit k DB JetSoft MoneyS5(SQLDB:{0}, SQLFullName:{1}, SQLAuthorization:{2}, SQLPassword:{3}, SQLID:{4}). Nastala chyba: {5}", SQLDB, SQLFullName, SQLAuthorization, _maskedPassword, SQLID, _available));
                else
                    _result.Add(string.Format("Nelze se připojit k DB JetSoft MoneyS5(SQLDB:{0}, SQLFullName:{1}, SQLAuthorization:{2}, SQLPassword:{3}, SQLID:{4}).", SQLDB, SQLFullName, SQLAuthorization, _maskedPassword, SQLID));

            }

            if (string.IsNullOrEmpty(this.eShopGUID)) _result.Add("Není nastaven eShop pro datovou výměnu v DB Money S5.");
            
            // The temporary folder for files imported from the database is also required.
            if (string.IsNullOrEmpty(this.ImportLocations.SourceFileLocationFromDB)) _result.Add("Není nastaven dočasný adresář pro odkládání importovaných souborů z DB Money S5.");

            return _result;
        }

        public override bool IsConnected()
        {
            // Starts from a fresh result, not base.Valid(), and makes no connection attempt. It
            // only repeats the field checks of Valid.
            ValidResult _result = new ValidResult();
            if (string.IsNullOrEmpty(this.SQLServerName)) _result.Add("Není nastaven SQLServerName k DB Money S5.");
            if (this.SQLAuthorization)
            {
                if (string.IsNullOrEmpty(this.SQLID)) _result.Add("Není nastaveno přihlašovací jméno k DB Money S5.");
                if (string.IsNullOrEmpty(this.SQLPassword)) _result.Add("Není nastaveno heslo k DB Money S5.");
            }
            if (string.IsNullOrEmpty(this.SQLDB)) _result.Add("Není nastaveno jméno DB k Money S5.");
            if (string.IsNullOrEmpty(this.eShopGUID)) _result.Add("Není nastave eShop pro datovou výměnu v DB Money S5.");
            // True only when none of the field checks added a message.
            return _result.Count == 0;
        }

        protected override void PrepareToSave()
        {
            // Every setting is written to both channels. The Import binding gets exactly the
            // values that were loaded from Export and then edited.
            this.Configuration.Channels.Export.Binding.Address = this.SQLCompanyName;
            this.Configuration.Channels.Import.Binding.Address = this.SQLCompanyName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLServerName").Value = this.SQLServerName;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLServerName").Value = this.SQLServerName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLInstanceName").Value = this.SQLInstanceName;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLInstanceName").Value = this.SQLInstanceName;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLLocalAtribute").Value = this.SQLLocalAtribute.ToString();
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLLocalAtribute").Value = this.SQLLocalAtribute.ToString();

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLAuthorization").Value = this.SQLAuthorization.ToString();
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLAuthorization").Value = this.SQLAuthorization.ToString();

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLID").Value = this.SQLID;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLID").Value = this.SQLID;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLPassword").Value = this.SQLPassword;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLPassword").Value = this.SQLPassword;

            this.Configuration.Channels.Export.Binding.GetParameterByName("SQLDB").Value = this.SQLDB;
            this.Configuration.Channels.Import.Binding.GetParameterByName("SQLDB").Value = this.SQLDB;

            this.Configuration.Channels.Export.Binding.GetParameterByName("eShopGUID").Value = this.eShopGUID;
            this.Configuration.Channels.Import.Binding.GetParameterByName("eShopGUID").Value = this.eShopGUID;

            this.Configuration.Channels.Export.Binding.GetParameterByName("eShopName").Value = this.eShopName;
            this.Configuration.Channels.Import.Binding.GetParameterByName("eShopName").Value = this.eShopName;
        }

        public override ExternalDataSourceAccess GetDirectAccess()
        {
            // Uses the same arguments and negated flag as the connection test in Valid, so a
            // configuration that passed Valid opens the same database.
            return  new MoneyS5Access(this.SQLDB, this.SQLFullName, !this.SQLAuthorization, this.SQLPassword, this.SQLID);
        }
    }

    public class SQLAccessCommands
    {
        List<SQLAccess> _lSQLACommands;

        public SQLAccessCommands(List<SQLAccess> SQLACommands)
        {
            _lSQLACommands = SQLACommands;
        }

        public string GetCommandByName(string name)
        {
            // The first command with an equal name wins. If no name matches, the result is null.
            foreach (SQLAccess commands in _lSQLACommands)
            {
                if (commands.Name == name)
                    return commands.Command;
            }

            return null;
        }

        public string ApplyParamToCommand(string command, string paramName, string paramValue)
        {
            // string.Replace substitutes every occurrence of paramName. An empty or null command
            // or name returns the command unchanged. A null paramValue removes the occurrences.
            if (!string.IsNullOrEmpty(command) && !string.IsNullOrEmpty(paramName))
            {
                command = command.Replace(paramName, paramValue);
            }

            return command;
        }

        public string GetCommandByNameAndApplyEshopGUI(string name, string EshopGUI)
        {
            string command = GetCommandByName(name);
            // Single quotes in the GUID are doubled before substitution, e.g. ab'c becomes ab''c.
            // A null GUID is passed through and removes the placeholder, and a missing command
            // stays null.
            command = ApplyParamToCommand(command, "@GUIeShop", EshopGUI != null ? EshopGUI.Replace("'", "''") : EshopGUI);

            return command;
        }

    }
}
