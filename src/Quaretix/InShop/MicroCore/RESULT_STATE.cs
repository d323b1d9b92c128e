/*
 * Wraps an int result code in a struct that converts implicitly both ways, so modules can return
 * int constants where RESULT_STATE is declared, and callers can compare results with those
 * constants directly. Many alias constants share the value of FINISHED, SQL_QUERY_ERROR,
 * DBITEMNOTEXISTS, OLDVERSION or DUPLICATEDEXTERNALID.
 */
using System;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Result code of a MicroCore request. The codes are int constants (modules return them as
    /// int too); the value converts to and from int. Several names used by callers stand for the
    /// same code.
    /// </summary>
    [Serializable]
    public struct RESULT_STATE
    {
        /// <summary>
        /// A default struct value holds 0, so default(RESULT_STATE) reads as INITIALIZED, not
        /// FINISHED.
        /// </summary>
        public const int INITIALIZED = 0;
        public const int FINISHED = 1;
        public const int FAILED = 2;
        public const int NOTIMPLEMENT = 3;
        public const int SQL_QUERY_ERROR = 4;
        public const int SQL_MISSINGATTRIBUTE = 5;
        public const int DBITEMNOTEXISTS = 6;
        public const int OLDVERSION = 7;
        public const int DUPLICATEDEXTERNALID = 8;
        public const int STATE_USER_COR = 9;
        public const int STATE_PWD_COR = 10;
        public const int STATE_ACT_COR = 11;
        public const int STATE_ACCESS_REQ = 12;
        public const int STATE_USER_EXIST = 13;
        public const int STATE_OBJECT_EXIST = 14;
        public const int STATE_LANGUAGE_NOEXIST = 15;
        public const int STATE_OBJECTTYPE_NOEXIST = 16;
        public const int STATE_TYPE_INVALID = 17;
        public const int STATE_TEMPLATE_NOEXIST = 18;

        // other names of the same codes
        public const int OK = FINISHED;
        /// <summary>
        /// Because aliases share values, a switch on the code cannot list two aliases of one code
        /// as separate cases; the compiler rejects the duplicate labels.
        /// </summary>
        public const int SUCCESS = FINISHED;
        public const int SUCCESSFUL = FINISHED;
        public const int STATE_OK = FINISHED;
        public const int RESULT_OK = FINISHED;
        public const int _S_OK = FINISHED;
        public const int UPDATE_SUCCESS = FINISHED;
        public const int READ_FINISHED = FINISHED;
        public const int RS_FETCHED = FINISHED;
        public const int STATE_SQL_FAILED = SQL_QUERY_ERROR;
        public const int NOTEXISTSOBJECT = DBITEMNOTEXISTS;
        public const int NO_MATCH = DBITEMNOTEXISTS;
        public const int STATE_OBJECT_NOEXIST = DBITEMNOTEXISTS;
        public const int STATE_OBJECT_COR = OLDVERSION;
        public const int STATE_EXTERNAL_ID_EXIST = DUPLICATEDEXTERNALID;

        /// <summary>
        /// No equality operators are declared, so result == RESULT_STATE.FINISHED compiles by
        /// converting the struct to int and comparing the two ints.
        /// </summary>
        private int _Value;

        public RESULT_STATE(int value)
        {
            _Value = value;
        }

        public static implicit operator RESULT_STATE(int value)
        {
            return new RESULT_STATE(value);
        }

        public static implicit operator int(RESULT_STATE state)
        {
            return state._Value;
        }

        /// <summary>
        /// Prints the number, for example 4 for SQL_QUERY_ERROR, not the constant's name.
        /// </summary>
        public override string ToString()
        {
            return _Value.ToString();
        }
    }
}
