/*
 * Runs account reads and password-reset requests against stored procedures. Reads go through the
 * base value read with the search values first and, for protected data, the encryption flag and
 * key name last. Writes go through a private helper that runs the procedure and turns any
 * exception into a logged EMicroSqlError and SQL_QUERY_ERROR. ReadRequestForNewPassword unpacks
 * the first two columns of the returned row into the code and the request time.
 */
using System;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
    /// <summary>
    /// Requests on accounts. Reads of protected data pass the encryption flag and key name after
    /// the search values.
    /// </summary>
    public class AccountModule : BaseModule
    {
        public AccountModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        /// <summary>
        /// Unlike the sibling reads, this method takes the flag and key before the out data, but
        /// the procedure still receives them in the order user name, flag, key.
        /// </summary>
        public RESULT_STATE ReadAccountByUsername(string UserName, bool useEncryption, string keyName, ref BaseData outData, string ProcedureName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, UserName, useEncryption, keyName);
        }

        /// <summary>
        /// ProviderID is a short here while AccountAttributes.ProviderID is an int; the value is
        /// passed as the short it arrives as.
        /// </summary>
        public RESULT_STATE ReadAccountByProvider(string ProviderName, short ProviderID, ref BaseData outData, string ProcedureName, bool useEncryption, string keyName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, ProviderName, ProviderID, useEncryption, keyName);
        }

        public RESULT_STATE ReadAccountByPersonalDataHolder(int IDPersonalDataHolder, int Group, ref BaseData outData, string ProcedureName, bool useEncryption, string keyName)
        {
            return ReadObjectByValues(ref outData, ProcedureName, IDPersonalDataHolder, Group, useEncryption, keyName);
        }

        /// <summary>
        /// Requests for a new password: one per account (code and time of the request); a
        /// disabled request reads back with an empty code.
        /// </summary>
        public RESULT_STATE WriteRequestForNewPassword(string Code, int IDAccount, bool useEncryption, string keyName)
        {
            // The account id goes to the procedure before the code, which reverses this method's
            // parameter order.
            return ExecuteRequest("sp_write_RequestForNewPassword", IDAccount, Code, useEncryption, keyName);
        }

        public RESULT_STATE DisableRequestForNewPassword(int IDAccount)
        {
            return ExecuteRequest("sp_disable_RequestForNewPassword", IDAccount);
        }

        public RESULT_STATE ReadRequestForNewPassword(int IDAccount, out string Code, out DateTime RequestTime, bool useEncryption, string keyName)
        {
            Code = string.Empty;
            RequestTime = DateTime.MinValue;
            BaseData data = null;
            RESULT_STATE result = ReadObjectByValues(ref data, "sp_read_RequestForNewPassword", IDAccount, useEncryption, keyName);
            // A missing row counts as success, with Code empty and RequestTime at
            // DateTime.MinValue, so by the result alone callers cannot tell "no request" from a
            // stored empty code.
            if (result == RESULT_STATE.DBITEMNOTEXISTS) return RESULT_STATE.FINISHED;
            if (result != RESULT_STATE.FINISHED) return result;
            // A DBNull column leaves its default in place; a non-null column of another type makes
            // the cast throw InvalidCastException.
            if (data.Data[0] != DBNull.Value) Code = (string)data.Data[0];
            if (data.Data[1] != DBNull.Value) RequestTime = (DateTime)data.Data[1];
            return result;
        }

        private RESULT_STATE ExecuteRequest(string ProcedureName, params object[] values)
        {
            // Every exception is caught, so a failing procedure never leaves this method; the
            // message gets the procedure name as a prefix, for example
            // "sp_disable_RequestForNewPassword: " followed by the database message.
            try
            {
                _MicroCore.DBEngineMod.ExecuteSP(ProcedureName, values);
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(ProcedureName + ": " + ex.Message, ex);
                err.ProcedureName = ProcedureName;
                // Logged at priority 1 with the exception's Source as description, and kept as the
                // core's last error.
                _MicroCore.WriteError(err);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }
    }
}
