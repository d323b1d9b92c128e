/*
 * Asks the database, through stored procedures, whether an account or session may use a function
 * class, optionally on one ISObject. Every check goes through ReadRight, which makes one scalar
 * call on _MicroCore.DBEngineMod and turns the value into a bool. A failing call is logged through
 * _MicroCore.WriteError and reported as RESULT_STATE.SQL_QUERY_ERROR. RightsHolderModule follows
 * the same pattern to count a holder's rights, converting the scalar to an int.
 */
using System;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
    /// <summary>
    /// Checks of an account's rights to functions and ISObjects; each check is one procedure
    /// returning the right as a bit.
    /// </summary>
    public class RightsCheckingModule : BaseModule
    {
        public RightsCheckingModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        public RESULT_STATE CheckRightsFunctionExecute(int IDAccount, int IDFunctionClass, ref bool HasRight)
        {
            return ReadRight("sp_check_RightFunctionExecute", ref HasRight, IDAccount, IDFunctionClass);
        }

        public RESULT_STATE CheckRightsFunctionExecuteToISObject(int IDAccount, int IDFunctionClass, int IDISObject, ref bool HasRight)
        {
            return ReadRight("sp_check_RightFunctionExecuteToISObject", ref HasRight, IDAccount, IDFunctionClass, IDISObject);
        }

        /// <summary>
        /// outRightsStatus is 1 when the session's account has the right, else 0 with the refusal
        /// reason set.
        /// </summary>
        public RESULT_STATE CheckRights(int inpFunctionClassID, int inpISObjectID, short inpRightType, int inpSessionID, ref string outRefusalReason, ref short outRightsStatus)
        {
            bool hasRight = false;
            RESULT_STATE result = ReadRight("sp_check_Rights", ref hasRight, inpFunctionClassID, inpISObjectID, inpRightType, inpSessionID);
            if (result != RESULT_STATE.FINISHED)
            {
                // On failure outRightsStatus is left as the caller passed it, so callers must
                // check the returned state before reading it.
                outRefusalReason = _MicroCore.LastError;
                return result;
            }
            outRightsStatus = (short)(hasRight ? 1 : 0);
            // When the right is granted, outRefusalReason is not cleared and keeps whatever value
            // the caller passed in.
            if (!hasRight) outRefusalReason = "Access denied";
            return result;
        }

        private RESULT_STATE ReadRight(string ProcedureName, ref bool HasRight, params object[] values)
        {
            try
            {
                object res = _MicroCore.DBEngineMod.ExecuteScalar(ProcedureName, values);
                // A null or DBNull result counts as no right; otherwise Convert.ToBoolean decides,
                // so a bit 1 gives true. A value it cannot convert throws, is caught below and
                // becomes SQL_QUERY_ERROR, with HasRight left unchanged.
                HasRight = res != null && res != DBNull.Value && Convert.ToBoolean(res);
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                // The procedure name is put both in the message and in ProcedureName, so the log
                // shows which check failed.
                EMicroSqlError err = new EMicroSqlError(ProcedureName + ": " + ex.Message, ex);
                err.ProcedureName = ProcedureName;
                _MicroCore.WriteError(err);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }
    }

    /// <summary>
    /// Requests on rights holders.
    /// </summary>
    public class RightsHolderModule : BaseModule
    {
        public RightsHolderModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        public RESULT_STATE ReadRightHolderCountRights(int IDAccount, int IDRightsHolder, ref int Count)
        {
            const string ProcedureName = "sp_read_RightsHolderCountRights";
            try
            {
                object res = _MicroCore.DBEngineMod.ExecuteScalar(ProcedureName, IDAccount, IDRightsHolder);
                // A null or DBNull scalar gives a count of 0 rather than an error.
                Count = res == null || res == DBNull.Value ? 0 : Convert.ToInt32(res);
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(ProcedureName + ": " + ex.Message, ex);
                err.ProcedureName = ProcedureName;
                _MicroCore.WriteError(err);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }
    }
}
