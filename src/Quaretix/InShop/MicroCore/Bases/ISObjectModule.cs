using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.DatabaseLayer;
using MappedTable = Quaretix.InShop.BusinessLayer.BusinessConfig.MappedTable;
using Quaretix.InShop.BusinessLayer.BusinessConfig;


namespace Quaretix.InShop.MicroCore.Bases
{
    /// <summary>
    /// Contains basic methods for working with the objects which are in
    /// level above allobj.
    /// This class must not be directed by the GUI programmer.
    /// </summary>
    public class ISObjectModule : BaseModule
    {
        /// <summary>
        /// Name of stored procedure which is used for getting
        /// identifier of isobject row.
        /// </summary>
        public const string STOREPROC_GETISOBJECTVERSION = "sp_get_VersionID";
        /// <summary>
        /// Name of stored procedure which is used for checking if isobject row
        /// identified by identifier and version has not been changed.
        /// </summary>
        public const string STOREPROC_CHECKISOBJECTVERSION = "sp_check_VersionID";
        /// <summary>
        /// Constant for error message which has been returned by SQL stored procedure
        /// after failed VersionID check.
        /// </summary>
        public const string SQLERROR_OLDVERSION_MESSAGE = "OLDVERSION";

        /// <summary>
        /// As the base module contains computationaly common methods
        /// Because of it MM module is a parameter of constructor
        /// </summary>
        /// <param name="inXMasterModule">
        /// Builder module which provided access to all other "computationaly common modules.
        /// </param>
        public ISObjectModule(MicroCoreModule inMicroCoreModule)
            : base(inMicroCoreModule)
        { }

        /// <summary>
        /// When common routine method failes, this procedure extract original
        /// error from it. Configured in app config file.
        /// </summary>
        /// <param name="e">Instance of exception from method that failes</param>
        /// <returns>Value of configured result of procedure</returns>
        protected override RESULT_STATE ProcessStoreObjectError(Exception e)
        {
            // The base result is only used for exceptions that are not SqlException.
            RESULT_STATE result = base.ProcessStoreObjectError(e);
            if (e is System.Data.SqlClient.SqlException)
            {
                // The whole message is compared without regard to case. Any extra text in the
                // message yields SQL_QUERY_ERROR.
                if (((System.Data.SqlClient.SqlException)e).Message.ToUpper() != "DuplicatedStrExternalID".ToUpper())
                    return RESULT_STATE.SQL_QUERY_ERROR;
                else
                    return RESULT_STATE.DUPLICATEDEXTERNALID;
            }
            else
                return result;
        }

        /// <summary>
        /// Check if version of record is not obsolete
        /// (If SQL returns no error, result is RESULT_STATE.FINISHED)
        /// </summary>
        /// <param name="inpIDISObject">Identifier of isobject row</param>
        /// <param name="inpVersionID">Version identifier which will be checked</param>
        /// <returns>Value of configured result of procedure</returns>
        public RESULT_STATE CheckObjectVersion(int inpIDISObject, int inpVersionID)
        {
            RESULT_STATE Result = RESULT_STATE.INITIALIZED;
            System.Data.SqlClient.SqlParameter[] Parameters = new System.Data.SqlClient.SqlParameter[2];
            Parameters[0] = new SqlParameter("@intIDISObject", DbType.Int32);
            Parameters[0].Value = inpIDISObject;
            Parameters[1] = new SqlParameter("@intVersionID", DbType.Int32);
            Parameters[1].Value = inpVersionID;
            try
            {
                // The return value is ignored; success means only that no exception was thrown.
                object aParam = this._MicroCore.DBEngineMod.ExecuteProcedureNonQuery(STOREPROC_CHECKISOBJECTVERSION, Parameters);
                Result = RESULT_STATE.FINISHED;
            }
            catch (Exception e)
            {
                this._MicroCore.WriteError(e, 1);
                if (e is System.Data.SqlClient.SqlException)
                {
                    // Only a message that equals OLDVERSION exactly, apart from case, counts as a
                    // stale version.
                    if (((System.Data.SqlClient.SqlException)e).Message.ToUpper() == SQLERROR_OLDVERSION_MESSAGE)
                        Result = RESULT_STATE.OLDVERSION;
                    else
                        Result = RESULT_STATE.SQL_QUERY_ERROR;
                }
                else
                    Result = RESULT_STATE.SQL_QUERY_ERROR;
            }
            return Result;
        }

        /// <summary>
        /// An universal request which is used for the isobjects management (references).
        /// This method creates a stored procedure which is defined bycolumns in the MappedTableList in inpObjectData.
        /// Value of specific specific column is defined in atribute Value of MappedColumn for the colummn.
        /// </summary>
        /// <param name="inpObjectData">
        /// Data of a object which is managed. Columns of tables are defined by MappedTable list.
        /// Value of specific specific column is defined in atribute Value of MappedColumn for the colummn.
        /// </param>
        /// <param name="StoreProcedure">Name of stored procedure which is executed.</param>
        /// <param name="VersionID">Identifier of isobject row version</param>
        /// <returns>Value of configured result of procedure</returns>
        public RESULT_STATE UpdateISObjectRequest(BaseData inpObjectData, System.Collections.Generic.List<MappedColumn> columns, string StoreProcedure, bool isProtected, bool encrypt, string keyName, out int VersionID)
        {
            // VersionID stays -1 unless the procedure runs and returns a value.
            System.Data.SqlClient.SqlParameter[] SPParams = null;
            VersionID = -1;
            // When the parameters cannot be built, the database is not called and that result is
            // returned.
            RESULT_STATE Result = CreateSqlParams(inpObjectData, columns, isProtected, encrypt, keyName, out SPParams);
            if (Result == RESULT_STATE.FINISHED)
            {
                try
                {
                    // A null scalar converts to 0. DBNull makes Convert throw, and that error goes
                    // through ProcessStoreObjectError.
                    VersionID = Convert.ToInt32(_MicroCore.DBEngineMod.ExecuteScalar(StoreProcedure, CommandType.StoredProcedure, StoreProcedure, SPParams));
                    Result = RESULT_STATE.FINISHED;
                }
                catch (Exception e)
                {
                    Result = ProcessStoreObjectError(e);
                }
            }
            return Result;
        }
        /// <summary>
        /// A procedure for getting version identifier
        /// </summary>
        /// <param name="inpIDISObject">Identifier of isobject row</param>
        /// <param name="outVersionID">Out version identifier</param>
        /// <returns>Value of configured result of procedure</returns>
        public RESULT_STATE GetObjectVersion(int inpIDISObject, out int outVersionID)
        {
            RESULT_STATE Result = RESULT_STATE.INITIALIZED;
            outVersionID = -1;
            System.Data.SqlClient.SqlParameter[] Parameters = new System.Data.SqlClient.SqlParameter[1];
            Parameters[0] = new SqlParameter("@intIDISObject", DbType.Int32);
            Parameters[0].Value = inpIDISObject;
            try
            {
                object aParam = this._MicroCore.DBEngineMod.ExecuteScalar(STOREPROC_GETISOBJECTVERSION, Parameters);
                // No row gives DBITEMNOTEXISTS. A DBNull value makes Convert throw and is reported
                // as SQL_QUERY_ERROR.
                if (aParam != null)
                {
                    outVersionID = Convert.ToInt32(aParam);
                    Result = RESULT_STATE.FINISHED;
                }
                else
                    Result = RESULT_STATE.DBITEMNOTEXISTS;
            }
            catch (Exception e)
            {
                this._MicroCore.WriteError(e, 1);
                Result = RESULT_STATE.SQL_QUERY_ERROR;
            }
            return Result;
        }


        /// <summary>
        /// The public entry goes through two virtual layers, so a subclass can override either the
        /// data step or the database read.
        /// </summary>
        public virtual RESULT_STATE ReadObjectRequestByExternalID(string inpExternalID, int inpNestID, ref BaseData outData, string ProcedureName, bool objectWithEncryption, bool encryptionActive, string keyName)
        {
            return ReadObjectDataByExternalID(inpExternalID, inpNestID, ref outData, ProcedureName, objectWithEncryption, encryptionActive, keyName);
        }
        protected virtual RESULT_STATE ReadObjectDataByExternalID(string inpExternalID, int inpNestID, ref BaseData outData,
                                                string ProcedureName, bool objectWithEncryption, bool encryptionActive,
                                                string keyName)
        {
            return ReadFromDBByExternalID(inpExternalID, inpNestID, ref outData, ProcedureName, objectWithEncryption, encryptionActive, keyName);
        }
        /// <summary>
        /// Loads Data from a DB
        /// </summary>
        /// <param name="inpExternalID"></param>
        /// <param name="inpNestID"></param>
        /// <param name="outData"></param>
        /// <param name="ProcedureName"></param>
        /// <returns></returns>
        protected virtual RESULT_STATE ReadFromDBByExternalID(string inpExternalID, int inpNestID, ref BaseData outData,
            string ProcedureName, bool objectWithEncryption, bool encryptionActive, string keyName)
        {
            RESULT_STATE Result = RESULT_STATE.INITIALIZED;
            // There are two base parameters; the two encryption parameters are added only when
            // objectWithEncryption is true.
            int addonParams = 2;
            if (objectWithEncryption)
                addonParams += 2;
            SqlParameter[] sqlParams = new SqlParameter[addonParams];
            sqlParams[0] = new SqlParameter("@ExternalID", DbType.String);
            sqlParams[0].Value = inpExternalID;
            sqlParams[1] = new SqlParameter("@NestID", DbType.Int32);
            sqlParams[1].Value = inpNestID;
            if (objectWithEncryption)
            {
                sqlParams[2] = new SqlParameter("@bitEncryptData", DbType.Boolean);
                sqlParams[2].Value = encryptionActive;
                sqlParams[3] = new SqlParameter("@strKeyName", DbType.String);
                sqlParams[3].Value = keyName;
            }
            SqlDataReader SourceData = null;
            try
            {
                SourceData = this._MicroCore.DBEngineMod.ExecuteReader(ProcedureName,
                                                                       sqlParams);
                // Only the first row is used.
                if (SourceData.Read())
                {
                    Result = AssignObjectSQLData(ref outData, SourceData);
                    // The column mapping is keyed by the procedure name in lower case.
                    CreateColumnMapping(SourceData, ref outData.Data.ColumnMapping, ProcedureName.ToLower());
                }
                else
                    Result = RESULT_STATE.DBITEMNOTEXISTS;
            }
            catch (Exception e)
            {
                this._MicroCore.WriteError(e, 1);
                Result = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                // The reader is closed on every path, including failures.
                if (SourceData != null)
                    SourceData.Close();
            }
            return Result;
        }

        /// <summary>
        /// Writes changes made to an object into the database so it can be loaded as an NC.
        /// </summary>
        /// <param name="PrimaryKey">The primary key of the row in the database</param>
        /// <param name="ISObjectType">The type of the object in the database</param>
        /// <param name="SaveState">saving state ( new, modified, new copy, ...)</param>
        /// <param name="IDISObject"></param>
        /// <param name="ExternalID"></param>
        /// <param name="Props">comma delimited list of properties changed</param>
        /// <param name="States">comma delimited list of states corresponding to the Props</param>
        /// <param name="ConfigName"></param>
        /// <returns></returns>
        public RESULT_STATE SaveObjectChanges(int PrimaryKey, int ISObjectType, int SaveState, int IDISObject, 
                                              string ExternalID, string Props, string States, string ConfigName)
        {
            RESULT_STATE Result;
            System.Data.SqlClient.SqlParameter[] Parameters = new System.Data.SqlClient.SqlParameter[8];
            Parameters[0] = new SqlParameter("@intIDObject", PrimaryKey);
            Parameters[1] = new SqlParameter("@intISObjectType", ISObjectType);
            Parameters[2] = new SqlParameter("@intIDISobject", IDISObject);
            Parameters[3] = new SqlParameter("@intSaveState", SaveState);
            Parameters[4] = new SqlParameter("@strProps", Props);
            Parameters[5] = new SqlParameter("@strPropStates", States);
            Parameters[6] = new SqlParameter("@strExternalID", ExternalID);
            Parameters[7] = new SqlParameter("@strConfigName", ConfigName);

            try
            {
                this._MicroCore.DBEngineMod.ExecuteProcedureNonQuery("exch_sp_save_objectchanges", Parameters);
                Result = RESULT_STATE.FINISHED;
            }
            catch (Exception)
            {
                Result = RESULT_STATE.SQL_QUERY_ERROR;
            }
            return Result;
        }
    }
}
