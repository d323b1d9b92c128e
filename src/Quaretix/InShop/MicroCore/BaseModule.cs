/*
 * Wraps stored-procedure and dynamic-query access for business objects, turning each result row
 * into a BaseData whose Data list holds the raw column values in column order. Single-row reads
 * build SqlParameter arrays, run a reader through _MicroCore.DBEngineMod, copy the first row with
 * AssignObjectSQLData and then attach a column-name-to-ordinal map through CreateColumnMapping,
 * which caches maps in _MicroCore.ColumnMapping. Writes reflect over the public fields of the
 * object's Attributes to build parameters, turning sentinel values into NULL. Collection reads go
 * through DynSql.SqlProcedure.ToSql and can size a DataList with empty slots from a count query,
 * then fill those slots page by page. Database failures inside the read and write paths are logged
 * through _MicroCore.WriteError and returned as RESULT_STATE values, while the symmetric-key
 * methods let database exceptions reach the caller.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Quaretix.InShop.DatabaseLayer;
using System.Data;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Reflection;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Logging;
using System.Data.SqlClient;
using DynSql = Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Xml;
using System.Data.Common;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Base for data modules that share one MicroCoreModule. Each instance also keeps its own count
	/// of symmetric-key opens in _keyCounters, so open and close calls for a key must go through
	/// the same instance to stay balanced.
	/// </summary>
	public class BaseModule
	{

		/// <summary>
		/// Supplies the database engine (DBEngineMod), error logging, the shared column-map cache
		/// and the locked-key check used throughout this class.
		/// </summary>
		protected MicroCoreModule      _MicroCore;


		public BaseModule(MicroCoreModule  inMicroCoreModule)
        {
			// Stored as given. The database calls go through it, so it must be non-null before any
			// read or write is made.
			_MicroCore = inMicroCoreModule;
		}

		//<summary>
		//gets a single object data from db (using an id of the object)
		//</summary>
		//<param name="ForeignKeys"></param>
		//<param name="ForeignKeyValues"></param>
		//<param name="outData"></param>
		//<param name="procedureName"></param>
		//<returns></returns>
		public RESULT_STATE ReadObjectRequest(string[] ForeignKeys, object[] ForeignKeyValues,
                                              ref BaseData outData, string procedureName, bool isProtected, bool useEncryption, string keyName)
		{
			// Cleared first so the caller never keeps an object from an earlier call; on
			// DBITEMNOTEXISTS, or on an error before the row is copied, it stays null.
			outData = null;
			return this.ReadFromDB(ForeignKeys, ForeignKeyValues, ref outData, procedureName, isProtected, useEncryption, keyName);
		}

		/// <summary>
		/// Binds each entry of ForeignKeys to the value at the same index of ForeignKeyValues as an
		/// Int32 parameter named with an @ prefix, so ForeignKeyValues needs at least as many
		/// entries as ForeignKeys. With isProtected, two more parameters carrying the encryption
		/// flag and the key name go at the end. For two keys that gives four slots: keys in 0 and
		/// 1, flag in 2, key name in 3.
		/// </summary>
		private RESULT_STATE ReadFromDB(string[] ForeignKeys, object[] ForeignKeyValues,
                                        ref BaseData outData, string procedureName, bool isProtected, bool useEncryption, string keyName)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            // add 2 parameters when protected
            int ParamLen = ForeignKeys.Length;
            if (isProtected) ParamLen += 2;

			SqlParameter[] mParams = new SqlParameter[ParamLen];
			for(int i = 0; i < ForeignKeys.Length; i++)
			{
				mParams[i] = new SqlParameter("@" + ForeignKeys[i], DbType.Int32);
				mParams[i].Value = ForeignKeyValues[i];
			}

            if (isProtected)
            {
                mParams[ParamLen - 2] = new SqlParameter("@bitEncryptData", useEncryption);
                mParams[ParamLen - 1] = new SqlParameter("strKeyname", keyName);
            }

			SqlDataReader mDataReader = null;
			try
			{
				// The procedure name is passed both as the label and as the command text, which is
				// run as a stored procedure.
				mDataReader = _MicroCore.DBEngineMod.ExecuteReader(procedureName, CommandType.StoredProcedure, 
					procedureName ,mParams);
				// Only the first row is read and any further rows are ignored; an empty result
				// gives DBITEMNOTEXISTS.
				if(mDataReader.Read())
				{
					mResultState = this.AssignObjectSQLData(ref outData, mDataReader);
                    // The map is built only after FINISHED, because it writes into
                    // outData.Data.ColumnMapping and so needs the BaseData that
                    // AssignObjectSQLData created.
                    if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outData.Data.ColumnMapping, procedureName.ToLower());
				}
				else mResultState = RESULT_STATE.DBITEMNOTEXISTS;
			}
			catch(Exception ex)
            {
                // The procedure name goes into both the message and ProcedureName, so the logged
                // error identifies which call failed.
                EMicroSqlError err = new EMicroSqlError(procedureName + ": " + ex.Message, ex);
                err.ProcedureName = procedureName;

                _MicroCore.WriteError(err);
				mResultState = RESULT_STATE.SQL_QUERY_ERROR;
			}
			finally
			{
				// Runs in finally, so the reader is released on every path, including after a
				// caught exception.
				if(mDataReader != null)
				{
					mDataReader.Close();
					mDataReader.Dispose();	mDataReader = null;
				}
			}
			return mResultState;
		}

		public RESULT_STATE ReadObjectRequest(int inpKeyID, ref BaseData outData, string ProcedureName, string primaryKeyLabel, int inpLanguageID)
		{
			outData = null;
			return this.ReadFromDB(inpKeyID, ref outData, ProcedureName, primaryKeyLabel, inpLanguageID);
		}

        public RESULT_STATE ReadObjectRequest(int inpKeyID, ref BaseData outData, string ProcedureName, string primaryKeyLabel, 
                                              bool isProtected, bool useEncryption, string keyName)
		{
			// Cleared first, as in the other ReadObjectRequest overloads, so a missing row or an
			// error leaves null.
			outData = null;
			// read from database 
			return this.ReadFromDB(inpKeyID, ref outData, ProcedureName, primaryKeyLabel, isProtected, useEncryption, keyName);
		}

		/// <summary>
		/// Runs ProcedureName with caller-built parameters and copies the first row. outAccountData
		/// is only assigned when a row is read.
		/// </summary>
		public RESULT_STATE ReadObjectByParams(ref BaseData outAccountData, string ProcedureName, SqlParameter[] myParams)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;
			SqlDataReader      mDataReader             = null;

			try
			{
				// myParams goes through unchanged, so parameter names, types and values are
				// entirely the caller's.
				mDataReader = _MicroCore.DBEngineMod.ExecuteReader(ProcedureName, myParams);
				if(mDataReader.Read())
				{
					// get the data
					mResultState = this.AssignObjectSQLData(ref outAccountData, mDataReader);
                    if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outAccountData.Data.ColumnMapping, ProcedureName.ToLower());
				}
				else
				{
					mResultState = RESULT_STATE.DBITEMNOTEXISTS;
				}
			}
			catch(Exception ex)
			{
			   // Logged as the plain exception, without the procedure name that the other reads
			   // wrap in an EMicroSqlError.
			   _MicroCore.WriteError(ex);
			   mResultState = RESULT_STATE.SQL_QUERY_ERROR;
			}
			finally
			{
				if (mDataReader != null) mDataReader.Close();
			}
			return mResultState;
		}

		/// <summary>
		/// Reads one row of a configured procedure; the values are bound to its parameters in
		/// declaration order (parameter discovery of DBEngine).
		/// </summary>
		protected RESULT_STATE ReadObjectByValues(ref BaseData outData, string ProcedureName, params object[] values)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;
			SqlDataReader mDataReader = null;
			// Cleared first, so on DBITEMNOTEXISTS or an error the caller gets null.
			outData = null;
			try
			{
				mDataReader = _MicroCore.DBEngineMod.ExecuteReader(ProcedureName, values);
				if (mDataReader.Read())
				{
					mResultState = this.AssignObjectSQLData(ref outData, mDataReader);
					if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outData.Data.ColumnMapping, ProcedureName.ToLower());
				}
				else mResultState = RESULT_STATE.DBITEMNOTEXISTS;
			}
			catch (Exception ex)
			{
				EMicroSqlError err = new EMicroSqlError(ProcedureName + ": " + ex.Message, ex);
				err.ProcedureName = ProcedureName;
				_MicroCore.WriteError(err);
				mResultState = RESULT_STATE.SQL_QUERY_ERROR;
			}
			finally
			{
				if (mDataReader != null) mDataReader.Close();
			}
			return mResultState;
		}

		/// <summary>
		/// Copies the first row of a language-aware read. ParamLen is 3, or 5 when isProtected,
		/// with the encryption flag and key name in slots 3 and 4.
		/// </summary>
		public RESULT_STATE ReadObjectRequestWithLang(int inpKeyID, ref BaseData outData
													, string ProcedureName, string primaryKeyLabel, int inpIDLanguage,
                                                      int inpIDDefLang, bool isProtected, bool useEncryption, string keyName)
		{
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;
			outData = null;

            // add 2 parameters when protected
            int ParamLen = 3;
            if (isProtected) ParamLen += 2;

			SqlParameter[] mParams = new SqlParameter[ParamLen];
			// Slots 0 to 2 are fixed: the key under @ plus primaryKeyLabel, then the requested
			// language id and the default language id.
			mParams[0] = new SqlParameter("@"+primaryKeyLabel, DbType.Int32);	mParams[0].Value = inpKeyID;
			mParams[1] = new SqlParameter("@intIDLanguage",  DbType.Int32);	    mParams[1].Value = inpIDLanguage;
            mParams[2] = new SqlParameter("@intIDDefLanguage", DbType.Int32); mParams[2].Value = inpIDDefLang;

            if (isProtected)
            {
                mParams[3] = new SqlParameter("@bitEncryptData", useEncryption);
                mParams[4] = new SqlParameter("@strKeyname", keyName);
            }

			SqlDataReader mDataReader = null;
			try
			{
				mDataReader = _MicroCore.DBEngineMod.ExecuteReader(ProcedureName, mParams);
				if(mDataReader.Read())
				{
					mResultState = AssignObjectSQLData(ref outData, mDataReader);
                    if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outData.Data.ColumnMapping, ProcedureName.ToLower());
				}
				else mResultState = RESULT_STATE.DBITEMNOTEXISTS;
			}
			catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(ProcedureName + ": " + ex.Message, ex);
                err.ProcedureName = ProcedureName;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
			}
			finally
			{
				if(mDataReader != null)
				{
					mDataReader.Close();
					mDataReader.Dispose();	mDataReader = null;
				}
			}
			return mResultState;
		}

		private RESULT_STATE ReadFromDB(int inpKey, ref BaseData outData
											, string procedureName, string PrimaryKey, bool isProtected, bool useEncryption, string keyName)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            // add 2 parameters when protected
            int ParamLen = 1;
            if (isProtected) ParamLen += 2;

			SqlParameter[] mParams = new SqlParameter[ParamLen];
			mParams[0] = new SqlParameter("@"+PrimaryKey, DbType.Int32);
			mParams[0].Value = inpKey;

            if (isProtected)
            {
                mParams[1] = new SqlParameter("@bitEncryptData", useEncryption);
                mParams[2] = new SqlParameter("@strKeyname", keyName);
            }

			SqlDataReader mDataReader = null;
			try
			{
				mDataReader = _MicroCore.DBEngineMod.ExecuteReader(procedureName, CommandType.StoredProcedure, 
					procedureName, mParams);
				if(mDataReader.Read())
				{
					mResultState = AssignObjectSQLData(ref outData, mDataReader);
                    if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outData.Data.ColumnMapping, procedureName.ToLower());
				}
				else mResultState = RESULT_STATE.DBITEMNOTEXISTS;
			}
			catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(procedureName + ": " + ex.Message, ex);
                err.ProcedureName = procedureName;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
			{
				if(mDataReader != null)
				{
					mDataReader.Close();
					mDataReader.Dispose();	mDataReader = null;
				}
			}
			return mResultState;
		}

		private RESULT_STATE ReadFromDB(int inpKey, ref BaseData outData
											, string procedureName, string PrimaryKey, int inpLanguageID)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;
			SqlParameter[] mParams = new SqlParameter[2];
			mParams[0] = new SqlParameter("@"+PrimaryKey, DbType.Int32);	mParams[0].Value = inpKey;
			mParams[1] = new SqlParameter("@intIDLanguage", DbType.Int32);	mParams[1].Value = inpLanguageID;

			SqlDataReader mDataReader = null;
			try
			{
				// Runs through the name-and-parameters ExecuteReader overload, not the one with an
				// explicit CommandType that the protected variant uses.
				mDataReader = _MicroCore.DBEngineMod.ExecuteReader(procedureName, mParams);
				if(mDataReader.Read())
				{
					mResultState = AssignObjectSQLData(ref outData, mDataReader);
                    if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outData.Data.ColumnMapping, procedureName.ToLower());
				}
				else mResultState = RESULT_STATE.DBITEMNOTEXISTS;
			}
			catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(procedureName + ": " + ex.Message, ex);
                err.ProcedureName = procedureName;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
			{
				if(mDataReader != null)
				{
					mDataReader.Close();
					mDataReader.Dispose();	mDataReader = null;
				}
			}
			return mResultState;
		}

		/// <summary>
		/// Copies the reader's current row into a new BaseData value by value in column order, so
		/// Data[i] matches column i and database NULLs arrive as DBNull.Value. The caller must
		/// already have advanced the reader with Read. On an exception the error is logged and
		/// SQL_QUERY_ERROR is returned; outData may then hold a BaseData with only the columns
		/// copied before the failure.
		/// </summary>
		protected RESULT_STATE AssignObjectSQLData(ref BaseData outData, SqlDataReader inpReader)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

			try
			{
				int mFieldCount = inpReader.FieldCount;
				// Sized from FieldCount, so the list holds exactly one value per column of the
				// row.
				outData = new BaseData(mFieldCount);
				// loop the FieldCount
				for(int i=0; i < mFieldCount; i++)
				{
					outData.Data.Add(inpReader.GetValue(i));
				}
				mResultState = RESULT_STATE.FINISHED;
			}
			catch(Exception ex)
			{
			   _MicroCore.WriteError(ex);
			   mResultState = RESULT_STATE.SQL_QUERY_ERROR;
			}
			return mResultState;
		}

		/// <summary>
		/// Overridable cache lookup; the base version clears outData and reports NOTIMPLEMENT.
		/// </summary>
		protected virtual RESULT_STATE AssignFromCache(int inpKeyID, ref BaseData outData)
		{
			outData = null;
			return RESULT_STATE.NOTIMPLEMENT;
		}

		/// <summary>
		/// Overridable cache store; the base version stores nothing and reports NOTIMPLEMENT.
		/// </summary>
		protected virtual RESULT_STATE SaveToCache(int inpKeyID, BaseData outData)
		{
			return RESULT_STATE.NOTIMPLEMENT;
		}

		//<summary>
		//<para>Create object to database by assigning its attributes to the procedures parameters</para>
		//<para>using the BusinessConfig class</para>
		//</summary>
		//<param name="inpObjectData">BaseData object holding all the data</param>
		//<param name="columns">BusinessConfig class, used to identify the attributes</param>
		//<param name="StoreProcedure">procedure name</param>
		//<returns>RESULT_STATE FINISHED if OK, RESULT_STATE SQL_QUERY_ERROR when error occurs</returns>
        
        public virtual RESULT_STATE CreateObjectRequest(BaseData inpObjectData, 
            List<MappedColumn> columns, string StoreProcedure, bool isProtected, bool encrypt, string keyName)
		{
            // Parameters come from the object's Attributes fields. The procedure runs only when
            // CreateSqlParams returns FINISHED; otherwise its SQL_MISSINGATTRIBUTE result is
            // returned unchanged.
            SqlParameter[] Parameters = null;
            RESULT_STATE res = this.CreateSqlParams(inpObjectData, columns, isProtected, encrypt, keyName, out Parameters);
            if (res == RESULT_STATE.FINISHED)
            {
                try
                {
                    // ExecuteScalar yields the first column of the first row the procedure
                    // returns.
                    object spResult = _MicroCore.DBEngineMod.ExecuteScalar(StoreProcedure, CommandType.StoredProcedure, 
                        StoreProcedure, Parameters);
                    // That scalar is taken as the new primary key and written back into the
                    // attributes. Convert.ToInt32 turns a null result into 0, and a value it
                    // cannot convert ends in the catch below.
                    inpObjectData.Attributes.SetPrimaryKey(Convert.ToInt32(spResult));
                    res = RESULT_STATE.FINISHED;
                }
                catch (Exception ex)
                {
                    // The procedure name and parameter array are attached to the exception's Data
                    // before ProcessStoreObjectError logs it.
                    ex.Data.Add("StoreProcedure", StoreProcedure);
                    ex.Data.Add("Parameters", Parameters); // may contain sensitive data, when isProtected
                    res = this.ProcessStoreObjectError(ex);
                }
            }
            return res;
		}


        //<summary>Last exception got into attribute and may be accessed here</summary>
        public Exception LastException { get { return _MicroCore.LastException; } }


        //<summary>Final retpprt of exception got by executing procedure</summary>
        //<param name="e">Exception</param>
        protected virtual RESULT_STATE ProcessStoreObjectError(Exception e)
        {
            // The base handling logs through _MicroCore and maps any failure to SQL_QUERY_ERROR.
            // An override can return a different state for specific errors.
            _MicroCore.WriteError(e);
            return RESULT_STATE.SQL_QUERY_ERROR;
        }



		//<summary>
		//<para>Update object in database by assigning its attributes to the procedures parameters</para>
		//<para>using the BusinessConfig class</para>
		//</summary>
		//<param name="inpObjectData">BaseData object holding all the data</param>
		//<param name="columns">BusinessConfig class, used to identify the attributes</param>
		//<param name="StoreProcedure">procedure name</param>
		//<returns>RESULT_STATE FINISHED if OK, RESULT_STATE SQL_QUERY_ERROR when error occurs</returns>
        public RESULT_STATE UpdateObjectRequest(BaseData inpObjectData, 
                                                List<MappedColumn> columns, string StoreProcedure, bool isProtected, bool encrypt, string keyName)
		{
            // Builds parameters the same way as CreateObjectRequest, but runs the procedure
            // without reading a result, so the primary key in the attributes is left as it is.
            SqlParameter[] Parameters = null;
            RESULT_STATE res = this.CreateSqlParams(inpObjectData, columns, isProtected, encrypt, keyName, out Parameters);
            if (res == RESULT_STATE.FINISHED)
            {
                try
                {
                    // Any rows-affected count is ignored; success only means that no exception was
                    // thrown.
                    _MicroCore.DBEngineMod.ExecuteNonQuery(StoreProcedure, CommandType.StoredProcedure, 
                        StoreProcedure, Parameters);
                    res = RESULT_STATE.FINISHED;
                }
                catch (Exception ex)
                {
                    res = this.ProcessStoreObjectError(ex);
                }
            }
			return res;
		}

        //<summary>
        //<para>Create parameters for the procedures parameters</para>
        //<para>using the BusinessConfig class</para>
        //</summary>
        //<param name="inpObjectData">BaseData object holding all the data</param>
        //<param name="columns">BusinessConfig class, used to identify the attributes</param>
        //<param name="Parameters">SQL Parameters, generated</param>
        //<returns>RESULT_STATE FINISHED if OK, RESULT_STATE SQL_QUERY_ERROR when error occurs</returns>
        protected RESULT_STATE CreateSqlParams(BaseData inpObjectData, 
                                               List<MappedColumn> columns, bool isProtected, bool encrypt, string keyName, out SqlParameter[] Parameters)
        {
            object        mAttribPropValue;
            RESULT_STATE  mResultState = RESULT_STATE.INITIALIZED;

            // add 2 parameters when protected
            int ParamLen = columns.Count;
            // With isProtected the last two slots hold the encryption flag and the key name. Three
            // columns give a five-slot array: columns in 0 to 2, flag in 3, key name in 4.
            if (isProtected) ParamLen += 2;

            // create output parameters
            Parameters = new SqlParameter[ParamLen];

            // our class with fields
            Type           mAttribType         = inpObjectData.Attributes.GetType();
            FieldInfo      mAttribPropInfo     = null;
            // type is shared across loop iterations but is only read after SetSqlValue returned
            // DBNull.Value, and each DBNull branch there sets it first.
            DbType         type = DbType.String;

            for(int i =0; i < columns.Count; i++)
            {
                // Columns are matched to public instance fields of the Attributes object, not to
                // properties, and case is ignored, so a column whose Property is "Name" finds a
                // field "name".
                mAttribPropInfo = mAttribType.GetField(columns[i].Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                if(mAttribPropInfo != null) 
                {
                    mAttribPropValue = mAttribPropInfo.GetValue(inpObjectData.Attributes);
                    mAttribPropValue = SetSqlValue(mAttribPropValue, ref type);
                    // The parameter name comes from columns[i].Name, which can differ from the
                    // field name. For non-null values SqlParameter infers the database type from
                    // the .NET value.
                    Parameters[i] = new SqlParameter("@" + columns[i].Name, mAttribPropValue);
                    // if the value is not set, we have to set the parameter type, since NULL is set instead
                    if(mAttribPropValue == DBNull.Value) Parameters[i].DbType = type;// use type defined in SetSqlValue
                    // An NText column overrides whatever type was inferred or set for NULL.
                    if (columns[i].IsNText) Parameters[i].SqlDbType = SqlDbType.NText;
                }
                else
                {
                    // The first unmatched column stops the loop and later slots stay null. Both
                    // callers run the procedure only on FINISHED, so this array is not executed.
                    mResultState = RESULT_STATE.SQL_MISSINGATTRIBUTE;
                    break;
                }
            }

            // add protected
            if (isProtected)
            {
                // Added even after a missing attribute stopped the loop, so the array has the same
                // shape on both outcomes.
                Parameters[columns.Count] = new SqlParameter("bitEncryptData", encrypt);
                Parameters[columns.Count + 1] = new SqlParameter("strKeyName", keyName);
            }
            // Only an untouched INITIALIZED becomes FINISHED, so SQL_MISSINGATTRIBUTE reaches the
            // caller.
            if (mResultState == RESULT_STATE.INITIALIZED) mResultState = RESULT_STATE.FINISHED;
            return mResultState;
        }


		//<summary>All c# values, that cannot be DbNull in db, are assigned back again
		//</summary>
		private object SetSqlValue(object Value, ref DbType type)
		{
			// Sentinel values stand for NULL: int.MinValue for int, a double equal to int.MinValue
			// (-2147483648.0), zero for Int16, the empty string, and DBEngine.DATETIME_NULL_VALUE
			// for DateTime. Each match returns DBNull.Value and sets type, so the parameter still
			// gets a database type. For example, an int field holding int.MinValue becomes a NULL
			// parameter typed Int32.
			if(Value is int && ((int)Value == int.MinValue))
            {
                type = DbType.Int32;
				return DBNull.Value;
            }
			if(Value is double && ((double)Value == int.MinValue))
            {
                type = DbType.Double;
				return DBNull.Value;
            }
			// For Int16, zero itself is the NULL marker, so a short field holding 0 is sent as
			// NULL.
			if(Value is System.Int16 && ((System.Int16)Value == 0 ))
            {
                type = DbType.Int16;
				return DBNull.Value;
            }
			if(Value is string && ((string)Value == String.Empty ))
            {
                type = DbType.String;
				return DBNull.Value;
            }
			if(Value is System.DateTime && ((System.DateTime)Value == DBEngine.DATETIME_NULL_VALUE))
            {
                type = DbType.DateTime;
                return DBNull.Value;
            }

			// Anything else, including a null reference, passes through unchanged.
			return Value;
		}

		/// <summary>
		/// Runs the delete procedure with the key and a force flag. Any failure is logged and
		/// returned as SQL_QUERY_ERROR, and the procedure's own result is not read.
		/// </summary>
		public RESULT_STATE DeleteObjectRequest(int inpPrimaryKey,
												bool inpForceDelete,
												string ProcedureName,
                                                string PrimaryKey)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

			SqlParameter[] mParams = null;
			// CreateDeleteParams always returns FINISHED, so its result is not checked.
			this.CreateDeleteParams(ref mParams, inpPrimaryKey, inpForceDelete, PrimaryKey);

			try
			{
				_MicroCore.DBEngineMod.ExecuteNonQuery(ProcedureName, CommandType.StoredProcedure, 
					ProcedureName, mParams);
				// FINISHED only says the call did not throw; a procedure that deletes nothing
				// still reports FINISHED.
				mResultState = RESULT_STATE.FINISHED;
			}
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(ProcedureName + ": " + ex.Message, ex);
                err.ProcedureName = ProcedureName;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }

			return mResultState;
		}

		private RESULT_STATE CreateDeleteParams(ref SqlParameter[] myParams,
												int inpKeyID,
												bool inpForceDelete,
                                                string PrimaryKey)
		{
			RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

			// The array always has exactly two parameters: the key and the @bitforceDelete flag
			// typed as Bit.
			myParams = new SqlParameter[2];

			// PrimaryKey is used as the parameter name exactly as passed; unlike the read methods,
			// no @ is prepended here.
			myParams[0] = new SqlParameter(PrimaryKey, SqlDbType.Int);
			myParams[0].Value = inpKeyID;
			myParams[1] = new SqlParameter("@bitforceDelete", SqlDbType.Bit);
			myParams[1].Value = 	inpForceDelete;

			mResultState = RESULT_STATE.FINISHED;
			return mResultState;
		}

		//<summary>Reads data from db, working with all data</summary>
		//<param name="Procedure">Prepared Procedure/Query</param>
		//<param name="List">Field for data</param>
        public RESULT_STATE ExecuteQuery(DynSql.SqlProcedure Procedure, ref DataList List)
        {
            // Delegates with EnumProcedureType.ALL, asking ToSql for the unpaged form of the
            // query.
            return this.ExecuteQuery(Procedure, DynSql.EnumProcedureType.ALL, ref List);
        }

		//<summary>Reads data from db, working with all data</summary>
		//<param name="Procedure">Prepared Procedure/Query</param>
        //<param name="reqProcType">Required procedure type</param>
		//<param name="List">Field for data</param>
        public RESULT_STATE ExecuteQuery(DynSql.SqlProcedure Procedure, DynSql.EnumProcedureType reqProcType, ref DataList List)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            CommandType cType;
            SqlParameter[] myParams;
            DynSql.EnumProcedureType type;

            SqlDataReader mDataReader = null;

            //query
            Stopwatch sw = Stopwatch.StartNew();
            // ToSql runs before the try, so an exception while building the query reaches the
            // caller instead of being logged here.
            string query = Procedure.ToSql(reqProcType, out cType, out myParams, out type, 0);

            try
            {
                // The list is cleared first, so this call replaces any earlier content rather than
                // appending to it.
                List.Clear();
                // The query text is stored after a leading SQL comment line holding the configured
                // name, for example "--Products" and a newline followed by the query.
                List.UsedQuery = "--" + Procedure.QueryConfig.Name + "\n" + query;

                // Runs under the configured name with the command type chosen by ToSql.
                mDataReader = _MicroCore.DBEngineMod.ExecuteReader(Procedure.QueryConfig.Name, cType, query, myParams);
                sw.Stop();
                // The column map is built only when the list has none yet. CreateColumnMapping may
                // swap colMapping for a cached table, which is why the result is assigned back to
                // List.ColumnMapping.
                Hashtable colMapping = List.ColumnMapping;
                if (List.ColumnMapping.Count == 0)
                    CreateColumnMapping(mDataReader, ref colMapping, Procedure.QueryConfig.Name.ToLower());
                List.ColumnMapping = colMapping;
                // Each row becomes its own BaseData. The per-row state is overwritten by FINISHED
                // after the loop, so a failed row copy does not change the returned result.
                while (mDataReader.Read())
                {
                    BaseData objData = null;
                    // get the data
                    mResultState = AssignObjectSQLData(ref objData, mDataReader);
                    // fill in list
                    List.Add(objData);
                }

                // set flag
                List.ReadAll = true;
                // get the data
                mResultState = RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(Procedure.QueryConfig.Name + ": " + ex.Message, ex);
                err.ProcedureName = Procedure.QueryConfig.Name;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                if (mDataReader != null)
                {
                    mDataReader.Close();
                    mDataReader.Dispose(); mDataReader = null;
                }
            }

            return mResultState;
        }

		//<summary>Reads ids from db, working with provided PageIndex, PageSize</summary>
		//<param name="Procedure">Prepared Procedure/Query</param>
		//<param name="List">Field for data</param>
		//<param name="Count">Need to know count of all objects, which can be read using the Procedure</param>
		//<param name="MaxCount">Maximum count; based on config, may limit objects which are read</param>
        public RESULT_STATE ReadCollectionCount(DynSql.SqlProcedure Procedure, ref DataList List, ref int Count, int MaxCount, 
            int MinCountForCountMethod, bool CountMethodDisabled)
        {
            // Delegates with shortDataRequired false, so the full attribute set is requested
            // whenever rows are loaded.
            return this.ReadCollectionCount(Procedure, false, ref List, ref Count, MaxCount, MinCountForCountMethod, CountMethodDisabled);
        }


		//<summary>Reads ids from db, working with provided PageIndex, PageSize</summary>
        //<param name="shortDataRequired">Load Data in Collection method ma be overrided not to reload all attributes and to save memory</param>
		//<param name="Procedure">Prepared Procedure/Query</param>
		//<param name="List">Field for data</param>
		//<param name="Count">Need to know count of all objects, which can be read using the Procedure</param>
		//<param name="MaxCount">Maximum count; based on config, may limit objects which are read</param>
        public RESULT_STATE ReadCollectionCount(DynSql.SqlProcedure Procedure, bool shortDataRequired, ref DataList List, ref int Count, int MaxCount, 
                                                int MinCountForCountMethod, bool CountMethodDisabled)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            // Count is obtained in one of three ways. A procedure that supports the random method
            // is read in full and Count is the number of rows loaded. Otherwise a count query is
            // used when the procedure supports it, counting is not disabled and MaxCount is
            // unlimited (zero or less) or at least MinCountForCountMethod; in all other cases
            // every row is loaded and counted. Example: MaxCount 50 with MinCountForCountMethod
            // 100 skips the count query and loads the rows.
            if(Procedure.IsSupportedRndMethod())
            {
                // building and executing this query is pretty expensive, use only when really required (i.e. ReadAll method scope)
                string usedQuery;
                // PageSize and PageIndex are 0 and Rnd is true, so ReadCollectionDataRequest asks
                // ToSql for the RANDOM form.
                mResultState = this.ReadCollectionDataRequest(Procedure, shortDataRequired, List, 0, 0, MaxCount, true, out usedQuery);
                List.UsedQuery = usedQuery;
                // Here Count reflects the rows actually loaded rather than a separate count query.
                Count = List.Count;
            }
            else
            {
                // where there is preferred and supported query for counting and do not exceeded borders to directly ask for count without a need to load all records
                if(Procedure.IsSupportedCountMethod() && !CountMethodDisabled && (MaxCount <= 0 || MaxCount >= MinCountForCountMethod))
                {
                    // counting configured
                    CommandType cType;
                    SqlParameter[] myParams;
                    DynSql.EnumProcedureType type;
                    // Builds the COUNT form of the same procedure. Its SQL is stored as UsedQuery
                    // without the parameter text that the data path adds.
                    string query = Procedure.ToSql(DynSql.EnumProcedureType.COUNT, out cType, out myParams, out type, 0);
                    List.UsedQuery = query;

                    try
                    {
                        object spResult = null;
                        spResult = _MicroCore.DBEngineMod.ExecuteScalar(Procedure.QueryConfig.Name, cType, query, myParams);
                        // A null scalar leaves Count at the value the caller passed in.
                        if (spResult != null) Count = Convert.ToInt32(spResult);

                        // if the loaded query allows only limited # of records to be viewed, than reflect it...
                        if(MaxCount > 0 && Count > MaxCount) Count = MaxCount;
                        // The list receives Count empty slots, appended after anything already in
                        // it, so later paged reads can overwrite it slot by slot. Example: the
                        // count query returns 1200 and MaxCount is 500, so Count becomes 500 and
                        // 500 null entries are added.
                        BaseData[] arrS = new BaseData[Count];
                        List.AddRange(arrS);
                        mResultState = RESULT_STATE.FINISHED;
                    }
                    catch(Exception ex)
                    {
                        EMicroSqlError err = new EMicroSqlError(Procedure.QueryConfig.Name + ": " + ex.Message, ex);
                        // The query text, command type and parameters are attached to the logged
                        // error.
                        err.Data.Add("query", query);
                        err.Data.Add("cType", cType); 
                        err.Data.Add("myParams", myParams);
                        err.ProcedureName = Procedure.QueryConfig.Name;

                        _MicroCore.WriteError(err);
                        mResultState = RESULT_STATE.SQL_QUERY_ERROR;
                    }
                }
                else
                {
                    // Falls back to loading every row, with PageSize and PageIndex 0, through the
                    // non-random overload.
                    string usedQuery;
                    // counting method is turned off, so load all data
                    mResultState = this.ReadCollectionDataRequest(Procedure, shortDataRequired, List, 0, 0, MaxCount, out usedQuery);
                    List.UsedQuery = usedQuery;
                    Count = List.Count;
                }
            }
            return mResultState;
        }

        //<summary>Loads external ids keyed by the formatted property value</summary>
        //<param name="Column">Property column</param>
        //<param name="query">Procedure name</param>
        //<param name="langid">Language id</param>
        //<param name="dict">Dictionary for output data</param>
        public RESULT_STATE LoadExtIDByProp(string Column, string query, int langid, out StringDictionary dict)
        {
            // Created before the try, so callers always get a dictionary; it may be partly filled
            // when reading fails.
            dict = new StringDictionary();

            try
            {
                SqlParameter[] mParams = new SqlParameter[2];
                mParams[0] = new SqlParameter("@Column", Column);
                mParams[1] = new SqlParameter("@LangID", langid);
                // Column 0 must hold the external id as a string and column 1 the property value.
                SqlDataReader mDataReader = _MicroCore.DBEngineMod.ExecuteReader(query, CommandType.StoredProcedure, query, mParams);
                try
                {
                    while (mDataReader.Read())
                    {
                        // Rows with a NULL property value are skipped.
                        if (!mDataReader.IsDBNull(1))
                        {
                            // The key is the property value as formatted by XmlFormatter.
                            // StringDictionary keys are case-insensitive, so values differing only
                            // in case collide and, as with exact duplicates, only the first row's
                            // id is kept.
                            string propValue = XmlFormatter.Format(mDataReader.GetValue(1));
                            if (!dict.ContainsKey(propValue))
                                dict.Add(propValue, mDataReader.GetString(0));
                        }
                    }
                }
                finally
                {
                    // Closed in an inner finally because the reader is not visible to the outer
                    // catch.
                    mDataReader.Close();
                }
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(query + ": " + ex.Message, ex);
                err.ProcedureName = query;

                _MicroCore.WriteError(err);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }

        //<summary>Loads external ids keyed by the formatted property value of the given table</summary>
        //<param name="Column">Property column</param>
        //<param name="Table">Table name</param>
        //<param name="dict">Dictionary for output data</param>
        public RESULT_STATE LoadExtIDByPropDefault(string Column, string Table, out StringDictionary dict)
        {
            // Performs the same read as LoadExtIDByProp, but with a fixed procedure and a table
            // name instead of a language id.
            const string procedureName = "sp_read_extid_ByPropDef";
            dict = new StringDictionary();

            try
            {
                SqlParameter[] mParams = new SqlParameter[2];
                mParams[0] = new SqlParameter("@Column", Column);
                // The table name is sent wrapped in square brackets, so Products becomes
                // [Products].
                mParams[1] = new SqlParameter("@Table", "[" + Table + "]");
                SqlDataReader mDataReader = _MicroCore.DBEngineMod.ExecuteReader(procedureName, CommandType.StoredProcedure, procedureName, mParams);
                try
                {
                    while (mDataReader.Read())
                    {
                        if (!mDataReader.IsDBNull(1))
                        {
                            string propValue = XmlFormatter.Format(mDataReader.GetValue(1));
                            if (!dict.ContainsKey(propValue))
                                dict.Add(propValue, mDataReader.GetString(0));
                        }
                    }
                }
                finally
                {
                    mDataReader.Close();
                }
                return RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(procedureName + ": " + ex.Message, ex);
                err.ProcedureName = procedureName;

                _MicroCore.WriteError(err);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }

        //<summary>Loads primary ids for the given external ids</summary>
        //<param name="pInfos">Parameter and column names</param>
        //<param name="ExtIDs">External ids</param>
        //<param name="query">Procedure name</param>
        //<param name="idS">Loaded ids</param>
        public RESULT_STATE LoadPrimaryIDsFromExtID(string[] pInfos, string[] ExtIDs, string query, out int[] idS)
        {
            // Holds one output slot per name in pInfos.
            idS = new int[pInfos.Length];

            try
            {
                SqlParameter[] mParams = new SqlParameter[pInfos.Length];
                // Each pInfos entry names both an input parameter (with an @ prefix) and the
                // result column to read back. ExtIDs is paired by index and needs at least as many
                // entries.
                for (int i = 0; i < pInfos.Length; i++)
                    mParams[i] = new SqlParameter("@" + pInfos[i], ExtIDs[i]);

                SqlDataReader mDataReader = _MicroCore.DBEngineMod.ExecuteReader(query, CommandType.StoredProcedure, query, mParams);
                try
                {
                    // Only the first row counts. No row gives DBITEMNOTEXISTS and leaves idS as
                    // zeros.
                    if (mDataReader.Read())
                    {
                        for (int i = 0; i < pInfos.Length; i++)
                        {
                            int ordinal = mDataReader.GetOrdinal(pInfos[i]);
                            if (ordinal <= -1) return RESULT_STATE.DBITEMNOTEXISTS;

                            // A NULL id becomes int.MinValue, the same marker that SetSqlValue
                            // turns back into NULL when writing.
                            if (mDataReader.IsDBNull(ordinal)) idS[i] = int.MinValue;
                            else idS[i] = mDataReader.GetInt32(ordinal);
                        }
                        return RESULT_STATE.FINISHED;
                    }
                    return RESULT_STATE.DBITEMNOTEXISTS;
                }
                finally
                {
                    // The returns inside the try still run this finally, so the reader is closed
                    // on every exit.
                    mDataReader.Close();
                }
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(query + ": " + ex.Message, ex);
                err.ProcedureName = query;

                _MicroCore.WriteError(err);
                return RESULT_STATE.SQL_QUERY_ERROR;
            }
        }

		//<summary>Loads paged subset of data using Procedure and put it into the List</summary>
		//<param name="Procedure">Prepared Procedure/Query</param>
		//<param name="List">Field for data</param>
        public RESULT_STATE ReadCollectionDataRequest(DynSql.SqlProcedure Procedure, DataList List, int PageSize, int PageIndex, 
                                                      int MaxCount, out string usedQuery)
        {
            // Delegates with shortDataRequired false.
            return this.ReadCollectionDataRequest(Procedure, false, List, PageSize, PageIndex, MaxCount, out usedQuery);
        }


		//<summary>Loads paged subset of data using Procedure and put it into the List</summary>
        //<param name="shortDataRequired">Load Data in Collection method ma be overrided not to reload all attributes and to save memory</param>
		//<param name="Procedure">Prepared Procedure/Query</param>
		//<param name="List">Field for data</param>
        public RESULT_STATE ReadCollectionDataRequest(DynSql.SqlProcedure Procedure, bool shortDataRequired, DataList List, int PageSize, int PageIndex, 
                                                      int MaxCount, out string usedQuery)
        {
            // Delegates with Rnd false, so the PAGE form is requested.
            return this.ReadCollectionDataRequest(Procedure, shortDataRequired, List, PageSize, PageIndex, MaxCount, false, out usedQuery);
        }


		//<summary>Loads subset (chunk) of data using Procedure and put it into the List</summary>
		//<param name="Procedure">Prepared Procedure/Query</param>
		//<param name="List">Field for data</param>
        public RESULT_STATE ReadCollectionDataRequest(DynSql.SqlProcedure Procedure, bool shortDataRequired, DataList List, 
                                                      int PageSize, int PageIndex, int MaxCount, bool Rnd, out string usedQuery)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            // create the ID read select query
            CommandType cType;
            SqlParameter[] myParams;
            // The requested type is RANDOM or PAGE, but ToSql writes back through procType the
            // type it actually built, and everything below follows that returned value. For
            // example, a result of ALL clears the list before reading.
            DynSql.EnumProcedureType procType = Rnd ? DynSql.EnumProcedureType.RANDOM : DynSql.EnumProcedureType.PAGE;
            string query = Procedure.ToSql(procType, shortDataRequired, out cType, out myParams, PageIndex, PageSize, out procType, MaxCount);
            usedQuery = query;


            // usedQuery gets a readable copy of the parameters: appended after the name for a
            // stored procedure, or prefixed as declarations for SQL text.
            if (myParams != null)
                if (cType == CommandType.StoredProcedure)
                    usedQuery = usedQuery + " " + DynSql.SqlProcedure.ParamsToString(myParams); // wrap spname + params
                else
                    usedQuery = DynSql.SqlProcedure.SetParamsToString(myParams) + usedQuery;    // add only declaration of params

            // get ids of objects
            SqlDataReader mDataReader = null;
            try
            {
                Stopwatch sw = Stopwatch.StartNew();
                // The configured name labels the call; query is the SQL text or the procedure
                // name, depending on cType.
                mDataReader = _MicroCore.DBEngineMod.ExecuteReader(Procedure.QueryConfig.Name, cType, query, myParams);
                sw.Stop();
                int i = 0;
                // getIndex is the target slot for the current row and is recomputed for each row
                // from the row counter i.
                int getIndex = 0;


                // clear if all data are read
                if (procType == DynSql.EnumProcedureType.ALL) List.Clear();

                // As in ExecuteQuery, the column map is built on first use and the possibly cached
                // table is assigned back.
                Hashtable colMapping = List.ColumnMapping;
                if (List.ColumnMapping.Count == 0)
                    CreateColumnMapping(mDataReader, ref colMapping, Procedure.QueryConfig.Name.ToLower());
                List.ColumnMapping = colMapping;

                // sets language
                int lngId = Procedure.QueryConfig.IsLanguageDepend ? Procedure.CurrentLanguageID : -1;
                // The value -1 marks data that does not depend on language; otherwise the
                // procedure's current language is stored on the list and on each row.
                List.IDLanguage = lngId;

                while (mDataReader.Read())
                {
                    // For PAGE results the slot comes from a 1-based page number: page 3 with
                    // PageSize 20 puts the fifth row (i = 4) at index (3-1)*20+4 = 44. Other types
                    // use the row counter.
                    getIndex = GetListIndex(procType == DynSql.EnumProcedureType.PAGE, PageIndex, i, PageSize);

                    BaseData objData = null;

                    // get the data
                    mResultState = AssignObjectSQLData(ref objData, mDataReader);

                    if (objData != null)
                    {
                        // sets the language for objects
                        objData.IDLanguage = lngId;

                        // If the list already reaches that slot, for example through the empty
                        // slots added by ReadCollectionCount, the row replaces the slot. Otherwise
                        // it is appended, and when earlier slots are missing it lands at the end
                        // of the list rather than at getIndex.
                        if (procType == DynSql.EnumProcedureType.PAGE && List.Count > getIndex)
                            // getIndex is item to overwrite in the list
                            List[getIndex] = objData;
                        else
                            // add new premade object into the list
                            List.Add(objData);
                    }
                    // i counts every row read, including a row skipped because no BaseData was
                    // created.
                    i++;
                }

                // set flag
                List.ReadAll = procType == DynSql.EnumProcedureType.ALL;
                // get the data
                mResultState = RESULT_STATE.FINISHED;
            }
            catch (Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(Procedure.QueryConfig.Name + ": " + ex.Message, ex);
                err.ProcedureName = Procedure.QueryConfig.Name;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                if (mDataReader != null)
                {
                    mDataReader.Close();
                    mDataReader.Dispose(); mDataReader = null;
                }
            }
            return mResultState;
        }



        //<summary>Model method, inserts column names to the registered hashtable</summary>
        protected void CreateColumnMapping(SqlDataReader inReader, ref Hashtable colMapping, string ProcedureLabel)
        {
            // Looks up a shared map keyed by the lowercased label plus the field count, so
            // "sp_read" with 7 columns gives "sp_read7". A non-empty cached map replaces
            // colMapping, so the caller ends up sharing the cached instance; an empty or null
            // entry is removed and then rebuilt.
            bool hasMapping = false;

            // Create Column cache
            Hashtable mapping = _MicroCore.ColumnMapping;
            string spLabel = ProcedureLabel.ToLower();
            if (mapping.ContainsKey(spLabel + inReader.FieldCount.ToString()))
            {
                // if proc label matches and field count also, then possibly already existing hashtable
                colMapping = (Hashtable)_MicroCore.ColumnMapping[spLabel + inReader.FieldCount.ToString()];
                if (colMapping == null || colMapping.Count <= 0)
                    // it exists but is empty... so needs to be updated later on...
                    _MicroCore.ColumnMapping.Remove(spLabel + inReader.FieldCount.ToString());
                else
                    // there is a mapping defined for specific procedure label and fieldcount
                    hasMapping = true;
            }

            if (!hasMapping)
            {
                //* prepare field number identifiers for specific fieldnames
                for (int i = 0; i < inReader.FieldCount; i++)
                {
                    // Names are lowercased and the first column wins for duplicates, so "name"
                    // maps to the ordinal of its first occurrence. Entries already present in
                    // colMapping are kept.
                    string updName = inReader.GetName(i).ToLower();
                    if (!colMapping.ContainsKey(updName))
                        colMapping.Add(updName, i);
                }

                // The caller's table itself is stored in the cache, so later readers with the same
                // key receive this same instance.
                _MicroCore.ColumnMapping.Add(spLabel + inReader.FieldCount.ToString(), colMapping);
            }
        }

        /// <summary>
        /// PageIndex is 1-based for page lists. With PageSize 0, as in the load-all calls from
        /// ReadCollectionCount, the formula reduces to the row counter.
        /// </summary>
        private int GetListIndex(bool IsPageList, int PageIndex, int RecIndex, int PageSize)
        {
            if (IsPageList)
            {
                return (PageIndex - 1) * PageSize + RecIndex;
            }
            else
                return RecIndex;
        }

        //<summary>Loads IDs from db using ad-hoc application query</summary>
	    //<param name="Procedure">Procedure name</param>
        //<param name="table">Hashtable for output data</param>
        public RESULT_STATE LoadIDs(string Procedure, out Hashtable table)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            // No parameters are sent; an empty array goes to the name-and-parameters ExecuteReader
            // overload.
            SqlParameter[]     mParams        = new SqlParameter[0];
            SqlDataReader      mDataReader    = null;
            // Created before the try, so the out value is assigned on every path.
            table = new Hashtable();

            try
            {
                mDataReader = _MicroCore.DBEngineMod.ExecuteReader(Procedure, mParams);
                int objID;
                string objName;
                while( mDataReader.Read() )
                {
                    // Column 0 must be an int id and column 1 a string name; a NULL in either
                    // throws and ends in the catch.
                    objID = mDataReader.GetInt32(0);
                    objName = mDataReader.GetString(1);
                    // Keyed by name. A duplicate name makes Hashtable.Add throw, which is logged
                    // as SQL_QUERY_ERROR and leaves the table holding the rows read so far.
                    table.Add(objName, objID);
                }

                mResultState = RESULT_STATE.FINISHED;
            }
            catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(Procedure + ": " + ex.Message, ex);
                err.ProcedureName = Procedure;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                if (mDataReader != null) mDataReader.Close();
            }
            return mResultState;
        }

        //<summary>Loads IDISObject keys from db using ad-hoc application query</summary>
	    //<param name="Procedure">Procedure name</param>
	    //<param name="IDISObjectType">IDISObject type</param>
        //<param name="table">Hashtable for output data</param>
        public RESULT_STATE LoadISObjectIDs(string Procedure, int IDISObjectType, out Hashtable table)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            SqlParameter[]     mParams        = new SqlParameter[1];
            // Works like LoadIDs, but filtered by the object type passed as @intIDISObjectType.
            mParams[0] = new SqlParameter("@intIDISObjectType", IDISObjectType);
            SqlDataReader      mDataReader    = null;
            table = new Hashtable();

            try
            {
                mDataReader = _MicroCore.DBEngineMod.ExecuteReader(Procedure, mParams);
                int objID;
                string objName;
                while( mDataReader.Read() )
                {
                    objID = mDataReader.GetInt32(0);
                    objName = mDataReader.GetString(1);
                    table.Add(objName, objID);
                }

                mResultState = RESULT_STATE.FINISHED;
            }
            catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(Procedure + ": " + ex.Message, ex);
                err.ProcedureName = Procedure;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                if (mDataReader != null) mDataReader.Close();
            }
            return mResultState;
        }


        //<summary>Loads ExternalIDs from db using ad-hoc application query</summary>
	    //<param name="Procedure">Procedure name</param>
        //<param name="table">Hashtable for output data</param>
        public RESULT_STATE LoadExternalIDs(string Procedure, out Hashtable table)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            SqlParameter[]     mParams        = new SqlParameter[0];
            SqlDataReader      mDataReader    = null;
            table = new Hashtable();

            try
            {
                mDataReader = _MicroCore.DBEngineMod.ExecuteReader(Procedure, mParams);
                int objID;
                string objName;
                while( mDataReader.Read() )
                {
                    objID = mDataReader.GetInt32(0);
                    objName = mDataReader.GetString(1);
                    // The reverse of LoadIDs: keyed by id with the name as value, so duplicate ids
                    // throw instead of duplicate names.
                    table.Add(objID, objName);
                }

                mResultState = RESULT_STATE.FINISHED;
            }
            catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(Procedure + ": " + ex.Message, ex);
                err.ProcedureName = Procedure;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                if(mDataReader != null) mDataReader.Close();
            }
            return mResultState;
        }

        //<summary>Loads ExternalID for the specific PrimaryKey id</summary>
	    //<param name="procedureName">Procedurename</param>
	    //<param name="PrimaryKey">Primary key</param>
        //<param name="outData">BaseData for output data</param>
        public RESULT_STATE GetExternalIDs(ref BaseData outData, string procedureName, int PrimaryKey)
        {
            RESULT_STATE mResultState = RESULT_STATE.INITIALIZED;

            SqlParameter[]     mParams        = new SqlParameter[1];
            // The key is sent under the fixed parameter name @intRowID.
            mParams[0] = new SqlParameter("@intRowID", PrimaryKey);

            SqlDataReader      mDataReader    = null;

            try
            {
                mDataReader = _MicroCore.DBEngineMod.ExecuteReader(procedureName, mParams);
                if(mDataReader.Read())
                {
                    // outData is assigned only when a row is read; unlike the ReadObjectRequest
                    // methods, it is not cleared beforehand.
                    mResultState = this.AssignObjectSQLData(ref outData, mDataReader);
                    if (mResultState == RESULT_STATE.FINISHED) CreateColumnMapping(mDataReader, ref outData.Data.ColumnMapping, procedureName.ToLower());
                }
                else mResultState = RESULT_STATE.DBITEMNOTEXISTS;
            }
            catch(Exception ex)
            {
                EMicroSqlError err = new EMicroSqlError(procedureName + ": " + ex.Message, ex);
                err.ProcedureName = procedureName;

                _MicroCore.WriteError(err);
                mResultState = RESULT_STATE.SQL_QUERY_ERROR;
            }
            finally
            {
                if (mDataReader != null) mDataReader.Close();
            }
            return mResultState;
        }

        /// <summary>
        /// Opens a certificate-protected symmetric key and counts opens per key name on this
        /// instance. Locked keys are skipped entirely. The OPEN statement runs only when the count
        /// is 0, and every call then increments the counter, so each OpenKey must be matched by one
        /// CloseKey. Example: two opens run the statement once and leave the count at 2.
        /// </summary>
        public void OpenKey(string keyName, string certName, string certPassword)
        {
            if (_MicroCore.IsLockedKey(keyName)) return;

            // keys are opened only per request, close are automated for pooled connections
            if (!_keyCounters.IsOpened(keyName))
            {
                const string sql = "OPEN SYMMETRIC KEY [<KEYNAME>] DECRYPTION BY CERTIFICATE [<CERTNAME>] WITH PASSWORD = '<CERTPASSWORD>'";
                // Names are bracket-escaped by EscapeName before substitution.
                string cmdText = sql.Replace("<KEYNAME>", EscapeName(keyName)).Replace("<CERTNAME>", EscapeName(certName));
                // remove quotes from password
                cmdText = cmdText.Replace("<CERTPASSWORD>", certPassword.Replace("'", ""));

                _MicroCore.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                    cmdText, new SqlParameter("certPassword", certPassword));
            }
            _keyCounters.Open(keyName);
        }

        /// <summary>
        /// Opens a key protected by a fixed asymmetric key. This overload runs the statement on
        /// every call and does not touch _keyCounters, so CloseKey's counting does not see it.
        /// </summary>
        public void OpenKey(string keyName)
        {
            if (_MicroCore.IsLockedKey(keyName)) return;
            const string sql = "OPEN SYMMETRIC KEY [<KEYNAME>] DECRYPTION BY ASYMMETRIC KEY [ShopAsymmetricKey]";
            string cmdText = sql.Replace("<KEYNAME>", EscapeName(keyName));
            _MicroCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, cmdText);
        }

        /// <summary>
        /// Counterpart of the counted OpenKey. The CLOSE statement runs only when the count is
        /// exactly 1, meaning for the last outstanding open, and the finally decrements the counter
        /// on every path, even when the statement fails. Example: after two opens, the first close
        /// only drops the count to 1; the second runs CLOSE and leaves 0.
        /// </summary>
        public void CloseKey(string keyName)
        {
            if (_MicroCore.IsLockedKey(keyName)) return;

            // keys are opened only per request, close are automated for pooled connections
            KeyCounter x = _keyCounters.GetCounter(keyName);
            try
            {
                if (x.Count == 1) // under concurency conditions x.Cout may be 0 in this moment because of finaly (multiple opens)
                {
                    try
                    {
                        // A SqlException whose message contains the text checked below is ignored;
                        // any other is rethrown after the finally has still decremented the
                        // counter.
                        const string sql = "CLOSE SYMMETRIC KEY [<KEYNAME>]";
                        string cmdText = sql.Replace("<KEYNAME>", EscapeName(keyName));
                        _MicroCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, cmdText);
                    }
                    catch (SqlException e)
                    {
                        //during dynamic installation when all connections are reseted and closeKey is executed at beginning of db query execution,
                        //closing reports that the key has not been opened with the OPEN SYMMETRIC KEY statement
                        if (e.Message.Contains("PersonalDataKey")) {}
                        else
                            throw; // let it log above
                    }
                }
            }
            finally { x.Close(); }
        }

        /// <summary>
        /// Doubles each ] so the name can sit inside [ ] brackets, so a]b becomes a]]b; null stays
        /// null.
        /// </summary>
        private static string EscapeName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }


        /// <summary>
        /// Per-key open counter. Close never drops the count below zero, so extra closes leave it
        /// at zero.
        /// </summary>
        private class KeyCounter
        {
            public int Count { get { return _count; } }
            public void Open() { _count++; }
            public void Close() { if (_count > 0) _count--; }
            private int _count = 0;
        }

        /// <summary>
        /// Counters are keyed by the uppercased key name, so names that differ only in case share
        /// one counter.
        /// </summary>
        private class KeyCounters : Dictionary<string, KeyCounter>
        {
            /// <summary>
            /// Creates and stores a counter on first lookup, so IsOpened and CloseKey also add
            /// entries for names not seen before.
            /// </summary>
            public KeyCounter GetCounter(string keyName)
            {
                KeyCounter x = null;

                if (ContainsKey(keyName.ToUpper()))
                    x = this[keyName.ToUpper()];
                else
                {
                    x = new KeyCounter();
                    Add(keyName.ToUpper(), x);
                }

                return x;
            }

            public void Open(string keyName)
            {
                KeyCounter x = GetCounter(keyName);
                x.Open();
            }

            /// <summary>
            /// True while at least one counted open is outstanding; also creates the entry if it is
            /// missing.
            /// </summary>
            public bool IsOpened(string keyName)
            {
                KeyCounter x = GetCounter(keyName);
                return x.Count > 0;
            }

            /// <summary>
            /// Only existing entries are touched; unlike GetCounter, this does not add one.
            /// </summary>
            public void Close(string keyName)
            {
                if (ContainsKey(keyName.ToUpper()))
                {
                    KeyCounter x = GetCounter(keyName);
                    x.Close();
                }
            }
        }
        /// <summary>
        /// Instance state: the counts belong to this BaseModule object, not to the shared
        /// MicroCoreModule.
        /// </summary>
        private KeyCounters _keyCounters = new KeyCounters();
	}
}
