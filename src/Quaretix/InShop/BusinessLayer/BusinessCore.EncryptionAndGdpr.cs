/*
 * Lazily caches configuration flags and database state for BusinessCore, and runs the SQL Server
 * key setup and the one-time encryption of personal data. Key generation creates a master key, a
 * password-protected certificate and two AES-256 symmetric keys in one transaction, then stores an
 * encrypted test value in EncryptionStatus. Password validation later decrypts that test value and
 * compares it with the same literal. EncryptData runs a fixed sequence of stored procedures while
 * PersonalDataKey is open, recording progress in EncryptionStatus.intStatus and EncryptionLog. The
 * rest builds filtered GDPR processing-reason lists, per-instance cached delivery and payment
 * collections, and small lookups backed by config or the database.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Reflection;
    using System.Web.Configuration;
    using Quaretix.InShop.BusinessLayer.BusinessConfig;
    using Quaretix.InShop.BusinessLayer.DynSql;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Misc.General;
    using Quaretix.InShop.Misc.Logging;
    using BusinessLayerCfg = Quaretix.InShop.BusinessLayer.BusinessConfig.BusinessLayerConfig;
    using MicroCoreMod = Quaretix.InShop.MicroCore.MicroCoreModule;
    using Quaretix.InShop.Misc.Cache;
    using System.Security.Cryptography;
    using System.Linq;
    using Quaretix.InShop.Modules.PriceModule;
    using Quaretix.InShop.MicroCore;


    public partial class BusinessCore
    {
        #region Properties

        /// <summary>
        /// Pokud true, pak je do textů vneseno informace o jazyku
        /// </summary>
        public bool DebugLangAttrsEnabled
        {
            // A null backing field means the setting has not been read yet, so web.config is
            // consulted once and the cached value is returned afterwards.
            get
            {
                if (_debugLangAttrsEnabled == null)
                {
                    _debugLangAttrsEnabled = getDebugLangAttrsEnabled();
                }
                return (bool)_debugLangAttrsEnabled;
            }
        }

        /// <summary>
        /// Pokud true, pak je při ověřování skladových zásob od skladu odečtena rezervace
        /// </summary>
        public bool CheckAmountInStoreValidOnEnabled
        {
            // Only an alias: it reads SubtractReservedFromAmountInStore, so assigning that
            // property changes this one too.
            get => SubtractReservedFromAmountInStore;
        }

        public bool SubtractReservedFromAmountInStore
        {
            get
            {
                if (_SubtractReservedFromAmountInStore == null)
                {
                    // Read from web.config only while nothing has been assigned; once the setter
                    // stores a value, config is no longer consulted for this instance.
                    _SubtractReservedFromAmountInStore = getSubtractReservedFromAmountInStore();
                }
                return (bool)_SubtractReservedFromAmountInStore;
            }
            set
            {
                // Overrides the config value for the rest of this object's life, because the field
                // can no longer return to null.
                _SubtractReservedFromAmountInStore = value;
            }
        }

        /// <summary>
        /// Vrací informaci z webového config, zda se odečítá rezervace od aktuálního stavu skladu
        /// </summary>
        /// <returns></returns>
        public bool getSubtractReservedFromAmountInStore()
        {
            // A missing AmountInStore.SubtractReserved key gives false.
            bool retVal = getBoolWebConfigSetting("AmountInStore.SubtractReserved", false);
            return retVal;
        }

        #region Data encryption

        /// <summary> True, pokud máme sifrovaná data </summary>
        public bool IsDataEncrypted
        {
            get
            {
                if (_IsDataEncrypted != null)
                    return (bool)_IsDataEncrypted;

                // The first read hits the database and the result stays cached until
                // RefreshIsDataEncrypted clears it.
                _IsDataEncrypted = getIsDataEncrypted();
                return (bool)_IsDataEncrypted;
            }
        }

        public void RefreshIsDataEncrypted()
        {
            // Clearing the cache makes the next IsDataEncrypted read query the stored procedure
            // again, for example after EncryptData has run.
            _IsDataEncrypted = null;
        }

        public bool IsDataEncryptionRequired
        {
            get
            {
                if (_IsDataEncryptionRequired != null)
                    return (bool)_IsDataEncryptionRequired;

                // Cached after the first query, and nothing in this file clears it.
                _IsDataEncryptionRequired = getIsDataEncryptionRequired();
                return (bool)_IsDataEncryptionRequired;
            }
        }

        /// <summary>
        /// Not cached: every read runs sp_read_IsEncryptionKeysGenerated.
        /// </summary>
        public bool IsKeysGenerated { get => CheckDBKeysGenerated(); }

        public void GenerateDBPersonalDataKeys()
        {
            // The certificate is protected with the current PersonalDataKeyPassword and the
            // password help is empty, so the password must be set first or EEmptyPassword is
            // thrown.
            GenerateDBPersonalDataKeys("MASTER_KEY_PASSPHRASE_PLACEHOLDER", this.PersonalDataKeyPassword, "");
        }

        private bool getIsDataEncrypted()
        {
            object val = DBEngineMod.ExecuteScalar("sp_read_IsDataEncrypted");
            // Convert.ToBoolean turns a null scalar into false.
            bool isEncrypted = Convert.ToBoolean(val);

            return isEncrypted;
        }

        private bool getIsDataEncryptionRequired()
        {
            object val = DBEngineMod.ExecuteScalar("sp_read_IsDataEncryptionRequired");
            bool isRequired = Convert.ToBoolean(val);

            return isRequired;
        }

        public bool GetIsDataEncryptionFinished()
        {
            // Only the row with intID=1 is read; a missing row or a NULL column both give false.
            object val = DBEngineMod.ExecuteScalar(CommandType.Text, "select bitEncryptionFinished from dbo.EncryptionStatus where intID=1");
            if (val != null && val != DBNull.Value)
            {
                bool isFinished = Convert.ToBoolean(val);
                return isFinished;
            }
            else
                return false;
        }

        public bool GetPasswordHashesDownloaded()
        {
            // Same pattern as GetIsDataEncryptionFinished: a missing row or NULL gives false.
            object val = DBEngineMod.ExecuteScalar(CommandType.Text, "select bitPasswordHashesDownloaded from dbo.EncryptionStatus where intID=1");
            if (val != null && val != DBNull.Value)
            {
                bool isFinished = Convert.ToBoolean(val);
                return isFinished;
            }
            else
                return false;
        }

        private bool CheckDBKeysGenerated()
        {
            object val = DBEngineMod.ExecuteScalar("sp_read_IsEncryptionKeysGenerated");
            bool keysGenerated = Convert.ToBoolean(val);
            return keysGenerated;
        }

        private void GenerateDBPersonalDataKeys(string masterKeyPassword, string personalDataKeyPassword, string passwordHelp)
        {
            // Checked before any transaction starts, so an empty password leaves the database
            // untouched.
            if (string.IsNullOrEmpty(personalDataKeyPassword))
                throw new EEmptyPassword();


            string sql = "";
            bool tranIsNew = DBEngineMod.BeginTransaction();
            bool committed = false;
            try
            {
                // Apostrophes are removed from the password before it is embedded as a T-SQL
                // literal, so a password containing one is stored without it.
                sql = "CREATE MASTER KEY ENCRYPTION BY PASSWORD = '" + masterKeyPassword.Replace("'", "") + "'";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);

                // The certificate is protected by the personal data key password, and OpenKey
                // later needs that same password to open the symmetric keys.
                sql = "CREATE CERTIFICATE PersonalDataCert ENCRYPTION BY PASSWORD = '<PERSONALDATAKEYPASSWORD>' WITH SUBJECT = 'PERSONAL DATA KEY PROTECTION' ".Replace("<PERSONALDATAKEYPASSWORD>", personalDataKeyPassword.Replace("'", ""));
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);

                // Both symmetric keys are encrypted by the certificate, so opening either one goes
                // through PersonalDataCert.
                sql = "CREATE SYMMETRIC KEY PersonalDataKey WITH ALGORITHM = AES_256 ENCRYPTION BY CERTIFICATE PersonalDataCert ";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);

                sql = "CREATE SYMMETRIC KEY ExchangeDataKey WITH ALGORITHM = AES_256 ENCRYPTION BY CERTIFICATE PersonalDataCert ";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);

                // Marks the keys as created in the single EncryptionStatus row, which is what the
                // keys-generated and password checks rely on.
                sql = @"Update dbo.EncryptionStatus Set bitKeysGenerated=1, strPasswordHelp=@passwordHelp where intID = 1";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@passwordHelp", passwordHelp));

                sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (1, 'Keys generated')";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@passwordHelp", passwordHelp));

                // The keys are committed before the test encryption; committed is then true, so a
                // later failure is rethrown without rolling back the created keys.
                DBEngineMod.CommitTransaction();
                committed = true;

                // The key is opened with the current PersonalDataKeyPassword; in the public
                // overload this is the same value that protected the certificate.
                OpenKey("PersonalDataKey", "PersonalDataCert", PersonalDataKeyPassword);
                try
                {
                    // The test literal must match the one compared in
                    // getIsPersonalDataKeyPasswordValid, otherwise every password would be
                    // reported invalid.
                    sql = @"Update dbo.EncryptionStatus Set strEncryptionTest=EncryptByKey(Key_Guid('PersonalDataKey'), N'ABCDEFGHIJKL') where intID = 1";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);

                    sql = @"INSERT INTO dbo.EncryptionLog (intType, strMessage) VALUES ( 2, 'Test message encrypted in EncryptionStatus')";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql);
                }
                finally
                {
                    // Runs even when the test update fails, so the open key is released before the
                    // exception reaches the outer catch.
                    CloseKey("PersonalDataKey");
                }
            }
            catch (Exception)
            {
                // Rolls back only the key-creation transaction; after commit the error is just
                // rethrown.
                if (!committed)
                    DBEngineMod.RollbackTransaction();
                throw;
            }
        }

        public string PersonalDataKeyPassword
        {
            get => DBEngineMod.PersonalDataKeyPassword;
            set
            {
                // A new password is accepted only when none is set yet, when it equals the current
                // one, or when the current one fails decryption and the new one passes. Example:
                // with a valid current password "a", assigning "b" throws ArgumentException. Each
                // validity check opens the key and queries the database.
                if ((string.IsNullOrEmpty(DBEngineMod.PersonalDataKeyPassword))
                    || (DBEngineMod.PersonalDataKeyPassword == value)
                    || ((!getIsPersonalDataKeyPasswordValid(DBEngineMod.PersonalDataKeyPassword)) && getIsPersonalDataKeyPasswordValid(value))                )
                {
                    DBEngineMod.PersonalDataKeyPassword = value;
                    // Drops the cached validity so IsPersonalDataKeyPasswordValid checks the new
                    // password.
                    _isPersonalDataKeyPasswordValid = null;
                }
                else
                    throw new ArgumentException("Nelze přepsat již existující heslo");
            }
        }

        public bool IsPersonalDataKeyPasswordValid
        {
            get
            {
                // The result is cached on first use, until PersonalDataKeyPassword is set again.
                if (_isPersonalDataKeyPasswordValid == null)
                    _isPersonalDataKeyPasswordValid = getIsPersonalDataKeyPasswordValid(PersonalDataKeyPassword);    

                return (bool)_isPersonalDataKeyPasswordValid;
            }
        }

        /// <summary>
        /// Opens PersonalDataKey with the candidate password and decrypts the stored test value. It
        /// returns true only when the result equals the test literal. Any exception, including an
        /// empty password, a wrong password or a missing EncryptionStatus row, is logged as intType
        /// 3 and turned into false.
        /// </summary>
        public bool getIsPersonalDataKeyPasswordValid(string personalDataKeyPassword)
        {
            string sql;
            try
            {
                if (string.IsNullOrEmpty(personalDataKeyPassword))
                    throw new ArgumentNullException("Personal data key password is empty");

                OpenKey("PersonalDataKey", "PersonalDataCert", personalDataKeyPassword);
                try
                {
                    // DecryptByKey yields NULL when the open key cannot decrypt the value, and
                    // that NULL is handled below as an invalid password. The value is converted to
                    // nvarchar because it was encrypted from an N'' literal.
                    sql = @"Select TOP 1 convert(nvarchar(200), DecryptByKey(strEncryptionTest)) as TestDecrypted from dbo.EncryptionStatus where intID=1";
                    using (SqlDataReader rd = DBEngineMod.ExecuteReader(CommandType.Text, sql))
                    {
                        if (rd.Read())
                        {
                            if (!rd.IsDBNull(0))
                            {
                                string decrypted = rd.GetString(0);
                                return (decrypted.Equals("ABCDEFGHIJKL"));
                            }
                            else
                                return false;
                        }
                        else
                            throw new Exception("Missing record in table EncryptionStatus");
                    }

                }
                finally
                {
                    CloseKey("PersonalDataKey");
                }
            }
            catch(Exception error)
            {
                // The exception message is passed as a parameter and appended to a fixed prefix in
                // SQL.
                sql = "Insert into dbo.EncryptionLog (intType, strMessage) VALUES (3, 'Error checking Personal data key password:'+@strMessage)";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("strMessage", error.Message));
                return false;
            }
        }

        /// <summary>
        /// Encrypts personal data once, table group by table group, under PersonalDataKey.
        /// EncryptionStatus.intStatus records progress: 1 for accounts, 2 for addresses, 3 for
        /// optional subject fields, 4 for news e-mails, 100 when finished, and 0 after an error.
        /// The context text is written into the start and end log messages.
        /// </summary>
        public void EncryptData(string context)
        {
            string sql;

            try
            {
                // Refuses a second run once bitEncryptionFinished is set; this exception also
                // passes through the error handling below.
                if (GetIsDataEncryptionFinished())
                {
                    throw new Misc.Exceptions.EDataEncryptionError("Data already encrypted");
                }

                sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Zahajuji sifrovani dat: " + context));

                string keyName = "PersonalDataKey";
                string certificateName = "PersonalDataCert";
                bool keyOpened = false;
                bool isError = false;

                // The key is opened once for all procedures; keyOpened is set only after OpenKey
                // returns, so the finally block never closes a key that failed to open.
                OpenKey(keyName, certificateName, PersonalDataKeyPassword);
                keyOpened = true;
                try
                {
                    // Marks the run as started before any table is touched.
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=1, datEncryptionStart=GetDate(), bitDataEncrypted=1");

                    // Each table group is encrypted by its own stored procedure, which receives
                    // the key name.
                    DBEngineMod.ExecuteSPWithTimeout("spEncrypt_Accounts", 30, keyName, 0);

                    sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani Accounts dokonceno"));

                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=2");

                    DBEngineMod.ExecuteSPWithTimeout("spEncrypt_Addresses", 30, keyName, 0);

                    sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani Addresses dokonceno"));


                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=3");

                    DBEngineMod.ExecuteSPWithTimeout("spEncrypt_SubjectOptionalFields", 30, keyName, 0);

                    sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani SubjectOptionalFields dokonceno"));

                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=4");

                    DBEngineMod.ExecuteSPWithTimeout("spEncrypt_News_Email", 30, keyName, 0);

                    sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani News_Email dokonceno"));


                    // Only this final update sets bitEncryptionFinished, which is the flag that
                    // GetIsDataEncryptionFinished and the guard above read.
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=100, bitDataEncrypted=1, bitEncryptionFinished=1, datEncryptionFinished=GetDate()");

                    sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";
                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", "Sifrovani dat dokonceno: "+context));
                }
                finally
                {
                    if (keyOpened)
                        CloseKey(keyName);
                }
            }
            catch (Exception error)
            {
                // If logging the failure succeeds, the error is wrapped in EDataEncryptionError.
                // If logging itself throws, Reraise stays false and the finally block rethrows the
                // original error instead of the logging error.
                bool Reraise = false;

                try
                {
                    sql = @"INSERT INTO EncryptionLog (intType, strMessage) VALUES (2, @msg)";

                    var errMsgIns = error.Message;
                    // Cuts the message to 1000 characters before it is inserted into the log.
                    if (errMsgIns.Length > 1000)
                        errMsgIns = errMsgIns.Substring(0, 1000);

                    DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", errMsgIns));

                    DBEngineMod.ExecuteNonQuery(CommandType.Text, "Update EncryptionStatus Set intStatus=0");

                    Reraise = true;
                    throw new Misc.Exceptions.EDataEncryptionError("Error encrypting data: " + error.Message, error);
                }
                finally
                {
                    // Written whether or not the database logging above succeeded.
                    WriteMessage("Error in EncryptData: " + error.Message, 100, LogRequestType.FailSaveBusinessLayerError);

                    if (!Reraise)
                        throw error;
                }
            }
        }

        /// <summary>
        /// Each OpenKey also takes a lock through MicroCore and must be paired with a CloseKey.
        /// </summary>
        public void OpenKey(string keyName, string certificateName, string password)
        {
            MicroCore.Users.Accounts.OpenKey(keyName, certificateName, password);

            LockKey(keyName);
        }

        /// <summary>
        /// Releases this caller's lock first, then closes the key only if IsLockedKey no longer
        /// reports a lock, so a key still held elsewhere stays open.
        /// </summary>
        public void CloseKey(string keyName)
        {
            UnlockKey(keyName);

            if (!IsLockedKey(keyName))
                MicroCore.Users.Accounts.CloseKey(keyName);
        }


        internal void LogEncryption(string msg)
        {
            // Uses intType 3, the same type that password-check failures are logged with.
            string sql = @"INSERT INTO dbo.EncryptionLog(intType, strMessage) VALUES(3, @msg)";
            this._DBEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", msg));
        }

        internal void LogEncryptionError(string msg)
        {
            // Uses intType 4 and prefixes the message with 'ERROR: ' in SQL.
            string sql = @"INSERT INTO dbo.EncryptionLog(intType, strMessage) VALUES(4, 'ERROR: '+@msg)";
            this._DBEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@msg", msg));
        }

        public void LockKey(string keyName)
        {
            MicroCore.LockKey(keyName);
        }

        private void UnlockKey(string keyName)
        {
            MicroCore.UnlockKey(keyName);
        }

        public bool IsLockedKey(string keyName)
        {
            return MicroCore.IsLockedKey(keyName);
        }

        #endregion Data encryption


        /// <summary>
        /// Clears the stored password only while no keys exist. It writes DBEngineMod directly,
        /// bypassing the overwrite rules of the PersonalDataKeyPassword setter; once keys are
        /// generated the call does nothing.
        /// </summary>
        public void ResetPersonalDataKeyPassword()
        {
            if (!IsKeysGenerated)
                DBEngineMod.PersonalDataKeyPassword = string.Empty;
        }


        #endregion Properties

        #region Methods
        internal void LogError(string errorMsg, int severity, int IDModule, int IDAccount, string action)
        {
            string cmd = "sp_write_log_error";
            // Writes through the sp_write_log_error stored procedure, with every value passed as a
            // parameter.
            this._DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, cmd,
                new SqlParameter("@intSeverity", severity),
                new SqlParameter("@intIDModule", IDModule),
                new SqlParameter("@intIDAccount", IDAccount),
                new SqlParameter("@strAction", action),
                new SqlParameter("@strError", errorMsg)
                );
        }

        #region GDPR

        public GDPR.LegalTitleCollection GetLegalTitles()
        {
            return new GDPR.LegalTitleCollection(this, "AllLegalTitles");
        }

        /// <summary>
        /// Returns enabled, non-expired reasons for one target type, ordered by the configured
        /// "Ordering" constraint. An unconfigured constraint throws ArgumentNullException.
        /// </summary>
        public GDPR.ProcessingReasonKindCollection GetProcessingReasonKindsForTargetType(GDPR.EnumPersonalDataTargetType forTargetType)
        {
            GDPR.ProcessingReasonKindCollection coll = new GDPR.ProcessingReasonKindCollection(this, "AllProcessingReasonKinds");
            coll.EnabledOnly = true;
            coll.ForTargetType = forTargetType;
            coll.NotExpired = true;

            Ordering orderings = new Ordering(Config.GetConstraint("Ordering"));
            if (orderings.Constraint == null)
                throw new ArgumentNullException("Invalid ordering constraint 'Ordering' for collection ProcessingReasonKindCollection");

            coll.DynamicSql.Ordering.Add(orderings);

            return coll;
        }

        /// <summary>
        /// Same filters and ordering as the target-type variant, but without restricting the target
        /// type.
        /// </summary>
        public GDPR.ProcessingReasonKindCollection GetProcessingReasonKinds()
        {
            GDPR.ProcessingReasonKindCollection coll = new GDPR.ProcessingReasonKindCollection(this, "AllProcessingReasonKinds");
            coll.EnabledOnly = true;
            coll.NotExpired = true;

            Ordering orderings = new Ordering(Config.GetConstraint("Ordering"));
            if (orderings.Constraint == null)
                throw new ArgumentNullException("Invalid ordering constraint 'Ordering' for collection ProcessingReasonKindCollection");

            coll.DynamicSql.Ordering.Add(orderings);

            return coll;
        }

        /// <summary>
        /// Loads all enabled, non-expired reasons, then filters them in memory into a manually
        /// filled collection. Example: ORDER with AUX keeps only ORDER_AUX reasons, and ORDER with
        /// BOTH keeps ORDER and ORDER_AUX. Any holder type other than ACCOUNT or ORDER keeps only
        /// OTHER, whatever mainOrAux is.
        /// </summary>
        public GDPR.ProcessingReasonKindCollection GetProcessingReasonKindsForHolderType(GDPR.EnumPersonalDataHolderType holderType, GDPR.EnumMainAuxData mainOrAux)
        {
            GDPR.ProcessingReasonKindCollection coll = new GDPR.ProcessingReasonKindCollection(this, "AllProcessingReasonKinds");
            coll.EnabledOnly = true;
            coll.NotExpired = true;
            Ordering orderings = new Ordering(Config.GetConstraint("Ordering"));
            if (orderings.Constraint == null)
                throw new ArgumentNullException("Invalid ordering constraint 'Ordering' for collection ProcessingReasonKindCollection");

            coll.DynamicSql.Ordering.Add(orderings);


            GDPR.ProcessingReasonKindCollection collFinal = new GDPR.ProcessingReasonKindCollection(this, "ProcessingReasonKindsForHolderType");
            // Marked as manually filled so it holds only the reasons added in the loop below.
            collFinal.ManuallyFilled = true;

            for (int i = 0; i < coll.Count; i++)
            {
                var reason = coll[i];

                // Starts false, so a mainOrAux value not matched by an inner case adds nothing.
                bool appendMe = false;
                switch (holderType)
                {
                    case GDPR.EnumPersonalDataHolderType.ACCOUNT:
                        switch (mainOrAux)
                        {
                            case GDPR.EnumMainAuxData.BOTH:
                                appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT || reason.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT_AUX;
                                break;
                            case GDPR.EnumMainAuxData.MAIN:
                                appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT;
                                break;
                            case GDPR.EnumMainAuxData.AUX:
                                appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.ACCOUNT_AUX;
                                break;
                        }
                        break;

                    case GDPR.EnumPersonalDataHolderType.ORDER:
                        switch (mainOrAux)
                        {
                            case GDPR.EnumMainAuxData.BOTH:
                                appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.ORDER || reason.TargetType == GDPR.EnumPersonalDataTargetType.ORDER_AUX;
                                break;
                            case GDPR.EnumMainAuxData.MAIN:
                                appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.ORDER;
                                break;
                            case GDPR.EnumMainAuxData.AUX:
                                appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.ORDER_AUX;
                                break;
                        }
                        break;

                    default:
                        appendMe = reason.TargetType == GDPR.EnumPersonalDataTargetType.OTHER;
                        break;
                }

                if (appendMe)
                    collFinal.Add(reason);
            }
            return collFinal;
        }

        public GDPR.GDPRBasicSetting GDPRBasicSetting
        {
            get
            {
                // Two cache levels: the instance field first, then the shared Cache entry, and on
                // a miss of both the setting is loaded from the database and stored in the shared
                // cache.
                if (_GDPRBasicSetting == null)
                {
                    _GDPRBasicSetting = this.Cache.Get("GDPRBasicSetting") as GDPR.GDPRBasicSetting;
                    if (_GDPRBasicSetting == null)
                    {
                        _GDPRBasicSetting = new GDPR.GDPRBasicSetting();
                        _GDPRBasicSetting.Load(this);
                        this.Cache.Add("GDPRBasicSetting", "", _GDPRBasicSetting, 0, 0, 0, 0, 0, 10, 12);
                    }
                }
                return _GDPRBasicSetting;
            }
        }
        
        public void RefreshGDPRBasicSetting()
        {
            // Clears both levels so the next read reloads from the database.
            this._GDPRBasicSetting = null;
            Cache.Remove("GDPRBasicSetting");
        }

        /// <summary>
        /// With checkExistance, an undecided legacy flag still counts as decided when no legacy
        /// records of that kind exist. Example: accounts undecided but no legacy accounts, and
        /// orders decided, gives true; any undecided kind that has legacy records gives false.
        /// </summary>
        public bool getWasGDPRLegacyDecided(bool checkExistance)
        {
            if (checkExistance)
            {
                if (!this.GDPRBasicSetting.IsLegacyAccountsDecided)
                {
                    bool exist = GDPR.GDPRHelper.GetExistsLegacyAcounts(this);
                    if (exist)
                        return false;
                }

                if (!this.GDPRBasicSetting.IsLegacyOrdersDecided)
                {
                    bool exist = GDPR.GDPRHelper.GetExistsLegacyOrders(this);
                    if (exist)
                        return false;
                }
                return true;
            }
            // This is reached only without checkExistance, and it requires both flags to be true.
            return (this.GDPRBasicSetting.IsLegacyAccountsDecided && this.GDPRBasicSetting.IsLegacyOrdersDecided);
        }


        #endregion GDPR

        #region EnabledDeliveriesForEndCustomer

        /// <summary>
        /// Lze využít v eshopu i backoffise při volbech dopravy
        /// </summary>
        public DeliveryMethodCollection EnabledDeliveriesForEndCustomer
        {
            get
            {
                // Built once per instance from enabled delivery methods through the
                // current-language view, then reused. If the view is not a
                // DeliveryMethodCollection, the as-cast leaves null and the next read rebuilds it.
                if (_enabledDeliveriesForEndCustomer == null)
                {
                    DeliveryMethodCollection orig = new DeliveryMethodCollection(this, "EnabledDeliveriesForEndCustomer");
                    orig.setBoolFilterCondition("IsEnabled", true);
                    _enabledDeliveriesForEndCustomer = orig.GetViewForCurrentLangauage() as DeliveryMethodCollection;
                }

                return this._enabledDeliveriesForEndCustomer;
            }
        }

        #endregion

        #region EnabledPaymentsForEndCustomer

        /// <summary>
        /// Lze využít v eshopu i backoffise při volbách platby
        /// </summary>
        public PaymentMethodCollection EnabledPaymentsForEndCustomer
        {
            get
            {
                // Same pattern as the deliveries: enabled payment methods through the
                // current-language view, built once and reused.
                if (_enabledPaymentsForEndCustomer == null)
                {
                    PaymentMethodCollection orig = new PaymentMethodCollection(this, "EnabledPaymentsForEndCustomer");
                    orig.setBoolFilterCondition("IsEnabled", true);
                    _enabledPaymentsForEndCustomer = orig.GetViewForCurrentLangauage() as PaymentMethodCollection;
                }

                return this._enabledPaymentsForEndCustomer;
            }
        }
        #endregion

        #region EnabledCODPaymentsForEndCustomer

        /// <summary>
        /// Lze využít v eshopu i backoffise při volbách platby
        /// </summary>
        public PaymentMethodCollection EnabledCODPaymentsForEndCustomer
        {
            get
            {
                // Derived from EnabledPaymentsForEndCustomer, keeping only ONDELIVERY methods, and
                // cached separately.
                if (_enabledCODPaymentsForEndCustomer == null)
                {
                    PaymentMethodCollection orig = new PaymentMethodCollection(this, "EnabledCODPaymentsForEndCustomer");
                    // Marked as manually filled so it holds only the methods added by the loop.
                    orig.ManuallyFilled = true;

                    for (int i = 0; i < this.EnabledPaymentsForEndCustomer.Count; i++)
                    {
                        PaymentMethod method = this.EnabledPaymentsForEndCustomer[i];
                        if (method.PaymentType == (short)EnumPaymentType.ONDELIVERY)
                            orig.Add(method);
                    }
                    _enabledCODPaymentsForEndCustomer = orig;
                }
                return this._enabledCODPaymentsForEndCustomer;
            }
        }
        #endregion

        #region ElectronicGoodsSetting

        public ElectronicGoodsSetting ElectronicGoodsSetting
        {
            get => _electronicGoodsSetting;
            set => _electronicGoodsSetting = value;
        }

        #endregion

        /// <summary>
        /// Returns null when no file-remover provider has been assigned.
        /// </summary>
        internal FileRemoving.IFileRemover GetFileRemover(Type type)
        {

            if (this._getFileRemover != null)
            {
                return this._getFileRemover.GetFileRemover(type);
            }

            return null;
        }

        /// <summary>
        /// True when any product segment uses the AutoGroupedProduct binding at least once. The
        /// result is stored in the shared cache under "IsAnyGrouping"; without a Cache it is
        /// recomputed on every call.
        /// </summary>
        private bool getIsAnyGrouping()
        {
            object cached;
            if (this.Cache != null)
            {
                cached = this.Cache.Get("IsAnyGrouping");
                // The type check ignores a cached entry that is not a bool and recomputes the
                // value.
                if (cached != null && cached is bool)
                    return (bool)cached;
            }

            bool isAnyGrouping = false;
            if (this.ProductSegmentation != null && this.ProductSegmentation.IsSegmented)
            {
                foreach (SegmentInfo segment in this.ProductSegmentation.Segments)
                {
                    // The BindUsage entry for AutoGroupedProduct gives that segment's usage count,
                    // and the first positive count ends the search.
                    int usage = segment.BindUsage[ProductBindCollection.EnumProductBindType.AutoGroupedProduct];
                    if (usage > 0)
                    {
                        isAnyGrouping = true;
                        break;
                    }
                }
            }

            if (this.Cache != null)
                this.Cache.Add("IsAnyGrouping", "", isAnyGrouping, 0, 0, 0, 0, 0, 1, 12);

            return isAnyGrouping;
        }

        #region PriceModule

        public bool WasError
        {
            get => _wasError;
        }

        internal void SetLastError(Exception ex)
        {
            // The flag only becomes true; nothing here resets it.
            this._wasError = true;

            // Writing to the database log is skipped when no LogModule exists, but the error flag
            // is still set.
            if (this.LogModule != null)
                DebugToDB(ex.Message, ex.ToString());
        }

        #endregion PriceModule

        internal FunctionClassCollection AllFunctions
        {
            get
            {
                // The function list is loaded once per instance on first access.
                if (this._AllFunctions == null)
                    this._AllFunctions = GetFunctions();

                return this._AllFunctions;
            }
        }

        /// <summary>
        /// Poskytne FunctionClass po jménu
        /// </summary>
        /// <param name="functionName">Jmeno funkce</param>
        /// <returns>FunctionClass</returns>
        public FunctionClass GetFunction(string functionName)
        {
            return this.AllFunctions[functionName];
        }

        /// <summary>
        /// Poskytne Country po kódu
        /// </summary>
        /// <param name="countryCode">Kód country</param>
        /// <returns>CountryClass</returns>
        public Country GetCountry(string countryCode)
        {
            // Searches only enabled countries, comparing TextCode case-insensitively; returns null
            // when none matches.
            CountryCollection coll = GetEnabledCountries();
            for (int i = 0; i < coll.Count; i++)
            {
                Country country = coll[i];
                if (string.Compare(country.TextCode, countryCode, true) == 0)
                    return country;
            }
            return null;
        }

        public bool VATEURulesDisabled
        {
            get => _VATEURulesDisabled;
            set
            {
                // Passed on to the price module only if it already exists.
                _VATEURulesDisabled = value;
                if (this._PriceModule != null)
                    this._PriceModule.VATEURulesDisabled = value;
            }
        }


        #region Orders
        /// <summary>
        /// Najde pouze jeden doklad (poslední nalezený)
        /// </summary>
        /// <param name="docNumber"></param>
        /// <returns></returns>
        public Order GetOrderByDocumentNumber(String docNumber)
        {
            // Filters the orders for an exact document-number match; when several orders match,
            // the last one in the view is returned, and null when there are none.
            OrderCollection coll = GetOrders();

            var filter = coll.ViewFilter.FilterRoot.AddFilterValue(Config.GetConstraint("OrderDocumentNumber"));
            filter.Value = docNumber;
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;

            OrderCollection list = (OrderCollection)coll.GetView();

            if (list.Count > 0)
                return list[list.Count - 1];

            return null;
        }
        #endregion Orders

        /// <summary>
        /// Vrací informaci z webového config, zda se má generovat log se speciálními atributy
        /// </summary>
        /// <returns></returns>
        private bool getDebugLangAttrsEnabled()
        {
            // Only "1" or "true" in any letter case enables the attributes; a missing or other
            // value gives false.
            string val = System.Web.Configuration.WebConfigurationManager.AppSettings["Debug.LangAttrs"];
            if (!string.IsNullOrEmpty(val))
            {
                if (val == "1" || val.ToLower() == "true")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Doplní o boolean hodonotu z config
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static bool getBoolWebConfigSetting(string name, bool defValue)
        {
            // A missing key or a missing AppSettings collection gives defValue, and defValue is
            // also passed on as the fallback for a value that cannot be converted.
            bool retVal = defValue;
            if (WebConfigurationManager.AppSettings != null)
            {
                var val = System.Web.Configuration.WebConfigurationManager.AppSettings[name];
                if(val != null)
                    retVal = StaticFunctions.ConvertToBool(val, defValue);
            }

            return retVal;
        }

        #endregion Methods

    }
}
