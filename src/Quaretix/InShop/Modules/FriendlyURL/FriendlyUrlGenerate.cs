using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    /// <summary>
    /// nastavení pøípadného regenerování tabulky se složkami (resp. cele kešovaní) a pøekládaci tabulky
    /// </summary>
    public static class FriendlyUrlGenerate
    {
        #region lock

        /// <summary>
        /// objekt pro synchronizovaní pristupu (protoze pistupuje jako vicevlatný)
        /// </summary>
        static object SyncRoot = new object();
        #endregion lock

        #region public methods

        /// <summary>
        /// Oznámí, že byla provedena aktualizace tabulky FriendlyURLManager a pøekladové tabulky. Pro ostatní webové servery management potøebuje reloadovat
        /// 1) pokud je nastavena hodnota FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager, tak je na ReloadDomainSettings.
        /// 2) pokud je nastavena jinak, nechat tak 
        /// </summary>
        public static void FriendlyUrlManagerReloaded(DBEngine DB)
        {
            FriendlyURLLog.Log.Write("FriendlyUrlGenerate.FriendlyUrlManagerReloaded()", LoggingPriority.LOW);
            lock (SyncRoot)
            {
                DB.BeginTransaction(IsolationLevel.Serializable);
                try
                {
                    // Moves ReloadFriendlyUrlManager to ReloadDomainSettings only; any other
                    // state, such as GenerateFriendlyNames set meanwhile, is left for a later
                    // step.
                    if (GetFriendlyUrlGenerateMode(DB) == FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager)
                        SetFriendlyUrlGenerateMode(DB, FriendlyUrlGenerateEnum.ReloadDomainSettings);
                    else if (LastWrittenValue == FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager)
                        LastWrittenValue = null;
                    DB.CommitTransaction();
                }
                catch
                {
                    DB.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Oznámí, že byla provedena pøegenerace pøekladové tabulky. Pro ostatní webové servery management pouze potøebuje pøereloadovat pøekladovou tabulku. 
        /// 1) pokud je nastavena hodnota FriendlyUrlGenerateEnum.GenerateFriendlyNames, tak je na ReloadFriendlyUrlManager.
        /// 2) pokud je nastavena jinak, nechat tak 
        /// </summary>
        public static void FriendlyNamesGenerated(DBEngine DB)
        {
            FriendlyURLLog.Log.Write("FriendlyUrlGenerate.FriendlyNamesGenerated()", LoggingPriority.LOW);
            lock (SyncRoot)
            {
                DB.BeginTransaction(IsolationLevel.Serializable);
                try
                {
                    // Moves GenerateFriendlyNames to ReloadFriendlyUrlManager only, so a completed
                    // generation still requires every server to reload.
                    if (GetFriendlyUrlGenerateMode(DB) == FriendlyUrlGenerateEnum.GenerateFriendlyNames)
                        SetFriendlyUrlGenerateMode(DB, FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager);
                    DB.CommitTransaction();
                }
                catch
                {
                    DB.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// Oznámí, že je potøeba reloadovat http modul, protože se v nìm provedly zmìny friendly url, pøi kterých nedochází ke zmìnì db.
        /// 1) is-li aktuální hodnota ReloadDomainSettings, aktualizuji na ReloadFriendlyUrlManager
        /// 2) v ostatních pøípadech nedìlám nic
        /// </summary>
        public static void FriendlyUrlManagerReloadingRequired(DBEngine DB)
        {
            FriendlyURLLog.Log.Write("FriendlyUrlGenerate.FriendlyUrlManagerReloadingRequired()", LoggingPriority.LOW);
            lock (SyncRoot)
            {
                // Update is requested only in case DomainSettings were updated. Problem is that if this change was performend only to renew HTTP module, 
                // production URL incidents could cause reset of FRIENDLYURLGENERATE to ReloadFriendlyUrlManager state, what is fully sufficient,
                // because DomainSettings were already updated

                // on the other hand, if this change was performed exactly to update DomainSettings, this update is crucial!
                // WE need to check last writen value to prevent malicious user from fake goto production URLs to DoS DB
                // then we can just check database without synchronization overhead
                if (LastWrittenValue.HasValue && (LastWrittenValue.Value == FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager ||
                        LastWrittenValue.Value == FriendlyUrlGenerateEnum.GenerateFriendlyNames)) {
                    FriendlyURLLog.Log.Write("FRIENDLYURLGENERATE neni potreba aktualizovat.", LoggingPriority.DEBUG);
                    return;
                }

                // Commit and rollback happen only when the transaction really started; otherwise
                // the read and write run without one.
                bool txOK = DB.BeginTransaction(IsolationLevel.Serializable);
                try
                {
                    if (GetFriendlyUrlGenerateMode(DB) == FriendlyUrlGenerateEnum.ReloadDomainSettings)
                        SetFriendlyUrlGenerateMode(DB, FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager);
                    if (txOK) DB.CommitTransaction();
                }
                catch
                {
                    if (txOK) DB.RollbackTransaction();
                    throw;
                }
            }
        }
        /// <summary>
        /// vrací informaci o tom jestli je potøeba pøegenerovat databázovou tabulku
        /// </summary>
        public static void GetNeccessaryActions(DBEngine DB, out bool GeneratingIsNecessary, out bool ReloadingIsNeccessary)
        {
            FriendlyUrlGenerateEnum eValue;
            lock (SyncRoot)
            {
                // We've to consider last value from current webserver too, because we could write only by:
                //  - setting ReloadFriendlyUrlManager to ReloadDomainSettings in FriendlyUrlManagerReloaded - this indicates that Reload was already done on this webserver.
                //  - setting GenerateFriendlyNames to ReloadFriendlyUrlManager in FriendlyNamesGenerated - this indicates that Reloading on this webserver is required AFTER generation of names.

                if (LastWrittenValue.HasValue && LastWrittenValue.Value == FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager)
                    eValue = FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager;
                else
                    eValue = GetFriendlyUrlGenerateMode(DB);
            }
            // ReloadDomainSettings means nothing to do, ReloadFriendlyUrlManager means reload
            // only, GenerateFriendlyNames means generate and then reload.
            switch (eValue)
            {
                case FriendlyUrlGenerateEnum.ReloadDomainSettings:
                    GeneratingIsNecessary = false;
                    ReloadingIsNeccessary = false;
                    break;
                case FriendlyUrlGenerateEnum.ReloadFriendlyUrlManager:
                    GeneratingIsNecessary = false;
                    ReloadingIsNeccessary = true;
                    break;
                case FriendlyUrlGenerateEnum.GenerateFriendlyNames:
                    GeneratingIsNecessary = true;
                    ReloadingIsNeccessary = true;
                    break;
                default:
                    throw new Exception("Unknown FriendlyUrlGenerateEnum value: " + eValue.ToString());
            }
            FriendlyURLLog.Log.Write("FriendlyUrlGenerate.GetNeccessaryActions: GeneratingIsNecessary=" + GeneratingIsNecessary + ", ReloadingIsNeccessary=" + ReloadingIsNeccessary, LoggingPriority.NORMAL);
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// Per-process record of the last value this server stored; null until the first successful
        /// write.
        /// </summary>
        static FriendlyUrlGenerateEnum? LastWrittenValue = null;

        /// <summary>
        /// ète hodnotu pøíznaku FRIENDLYURLGENERATE (grbageKey)
        /// </summary>
        static FriendlyUrlGenerateEnum GetFriendlyUrlGenerateMode(DBEngine DB)
        {
            FriendlyURLLog.Log.Write("FriendlyUrlGenerate.GetFriendlyUrlGenerateMode()", LoggingPriority.LOW);
            // A missing, NULL or empty row reads as ReloadDomainSettings, meaning no action
            // needed.
            FriendlyUrlGenerateEnum Value = FriendlyUrlGenerateEnum.ReloadDomainSettings;
            object oValue = DB.ExecuteScalar(CommandType.Text, "SELECT strValue FROM SVR_GARBAGE WHERE strKey = 'FRIENDLYURLGENERATE'");
            if (oValue != null && oValue != DBNull.Value && !String.IsNullOrEmpty(oValue.ToString()))
            {
                // A non-numeric stored value throws FormatException here, outside the try below.
                int iEnumValue = int.Parse(oValue.ToString());
                try
                {
                    // An integer cast to an enum never throws, so an undefined number passes and
                    // later hits the default case in GetNeccessaryActions.
                    Value = (FriendlyUrlGenerateEnum)iEnumValue;
                }
                catch (Exception e)
                {
                    throw new Exception("Undefined FriendlyUrlGenerateEnum value: " + iEnumValue, e);
                }
            }
            FriendlyURLLog.Log.Write("Prectena hodnota FRIENDLYURLGENERATE: " + ((int)Value).ToString() + " (" + Value.ToString() + ")", LoggingPriority.NORMAL);
            return Value;
        }
        /// <summary>
        /// zapíše hodnotu  pøíznaku FRIENDLYURLGENERATE (grbageKey)
        /// </summary>
        static void SetFriendlyUrlGenerateMode(DBEngine DB, FriendlyUrlGenerateEnum Value)
        {
            FriendlyURLLog.Log.Write("Nastavuji hodnotu FRIENDLYURLGENERATE na " + ((int)Value).ToString() + " (" + Value + ")", LoggingPriority.NORMAL);
            try
            {
                SqlParameter[] Parameters = new SqlParameter[2];
                Parameters[0] = new SqlParameter("@strKey", "FRIENDLYURLGENERATE");
                Parameters[1] = new SqlParameter("@strValue", ((int)Value).ToString());
                DB.ExecuteNonQuery(CommandType.StoredProcedure, "SVR_Insert_Garbage", Parameters);

                // Recorded only after the stored procedure succeeds, so a failed write leaves the
                // previous value.
                LastWrittenValue = Value;
            }
            catch
            {
                FriendlyURLLog.Log.Write("Hodnotu se nepodarilo nastavit!", LoggingPriority.HIGH);
                throw;
            }
        }
        #endregion private methods
    }
}
