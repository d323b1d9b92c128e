/*
 * Represents a stored consent text whose identity is its Code, an MD5 hash of the text and
 * description, so the same wording maps to the same record. The text-and-description constructor
 * sets both values, which recomputes the code, then looks the record up by that code: first in a
 * code-keyed cache, then through the READBYCODE procedure, caching what the database returns. If
 * no record exists, the caller's flag decides whether the object is kept as a new one or the
 * not-found exception is rethrown.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class UserConsentText : BaseBusinessObject
    {
        /// <summary>
        /// Persisted fields. The primary key lives in IDConsentText, which starts at Int32.MinValue
        /// until SetPrimaryKey assigns a value.
        /// </summary>
        private class UserConsentTextAttributes : BaseAttributes
        {
            public override int GetPrimaryKey()
            {
                return IDConsentText;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDConsentText = Value;
            }

            public int IDConsentText = System.Int32.MinValue;
            public string Text = string.Empty;
            public string Description = string.Empty;
            /// <summary>
            /// Updated by the constructor and by the Text and Description setters through
            /// RecalcCode, so it holds the hash of the values last set.
            /// </summary>
            public string Code = string.Empty;
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
        }


        private UserConsentTextAttributes _Attributes;
  
        protected override void CreateAttributes()
        {
            _Attributes = new UserConsentTextAttributes();
        }

        private UserConsentTextAttributes MyAttributes
        {
            get { return _Attributes; }
        }
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public UserConsentText(BusinessCore core, string text, string description, bool createNewIfNotExists)
            : base(core)
        {
            Text = text;
            Description = description;

            // Code reflects both values set above; it is stored in the attributes and used as the
            // lookup key. On a hit the save state is set to UNREAD.
            try
            {
                _Attributes.Code = Code;
                LoadByCode(Code);
                _SaveState = EnumSaveState.UNREAD;
            }
            catch (EdbItmNotExists)
            {
                // With createNewIfNotExists true the miss is swallowed and the object keeps the
                // text and description set above; otherwise EdbItmNotExists reaches the caller.
                if (!createNewIfNotExists)
                    throw;
            }


        }

        public UserConsentText(BusinessCore core, int PrimaryKey)
            : base(core, PrimaryKey)
        {

        }
        public UserConsentText(BusinessCore core, ObjectData Data, string PropertyName)
            : base(core, Data, PropertyName)
        {
        }

        /// <summary>
        /// On a cache hit, the cached data becomes the object's data and the attributes are filled
        /// from it. On a miss, the row is read by code; the procedure's mapped tables, prefix and
        /// primary key are applied; and the data is cached under the same code. Any result other
        /// than _S_OK is turned into an exception by the business core.
        /// </summary>
        private void LoadByCode(string code)
        {
            RESULT_STATE hResult;
            BaseData mappedData = AssignDataToMicroCore();

            mappedData.Data = LoadDataFromCacheByCode(code);
            if (mappedData.Data == null)
            {
                BusinessConfig.SimpleProcedure sp = GetProcedure("READBYCODE");
                hResult = ReadByCode(code, ref mappedData, sp.SqlName);
                if (hResult == RESULT_STATE._S_OK)
                {
                    mappedData.Data.Tables = sp.MappedTables;
                    _Prefix = GetDataPrefix(mappedData);
                    SetPrimaryKey(mappedData.Data);

                    SaveDataToCacheByCode(mappedData.Data, code);
                }
                else
                {
                    throw _BusinessCore.GetExceptionByResult(hResult);
                }
            }
            else
            {
                _ObjectData = mappedData.Data;
                _Prefix = GetDataPrefix(mappedData);
                _lPrefix = _Prefix.ToLower();
                AssignDataFromObjectData(mappedData.Data);
            }
        }
        private RESULT_STATE ReadByCode(string inpName, ref BaseData outData, String ProcedureName)
        {
            System.Data.SqlClient.SqlParameter[] sqlParams = new System.Data.SqlClient.SqlParameter[1];
            sqlParams[0] = new System.Data.SqlClient.SqlParameter("@strCode", inpName);
            return (Get_Module().ReadObjectByParams(ref outData, ProcedureName, sqlParams));
        }

        public int IDConsentText
        {
            get { return _Attributes.GetPrimaryKey(); }
        }

        public string Text
        {
            get
            {
                CheckAttributes("Text");
                return MyAttributes.Text;
            }
            set
            {
                // Each setter recalculates the stored Code, since the code depends on both Text
                // and Description.
                MyAttributes.Text = SetAttrribute<string>(ref MyAttributes.Text, value);
                RecalcCode();
            }
        }

        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return MyAttributes.Description;
            }
            set
            {
                MyAttributes.Description = SetAttrribute<string>(ref MyAttributes.Description, value);
                RecalcCode();
            }
        }

        private void RecalcCode()
        {
            _Attributes.Code = Code;
        }

        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return MyAttributes.CreatedOn;
            }
            set { MyAttributes.CreatedOn = SetAttrribute<DateTime>(ref MyAttributes.CreatedOn, value); }
        }

        public string Code
        {
            get
            {
                return getCode();
            }
        }

        /// <summary>
        /// A null description is treated as empty. The hash input is Text, then "||", then the
        /// description, so text "Agree" with description "Terms" hashes the string "Agree||Terms".
        /// </summary>
        private string getCode()
        {
            string sDesc = Description;
            if (sDesc == null)
                sDesc = string.Empty;

            string sText = Text;
            if (sText.Length > 500) sText = sText.Substring(0, 500);

            string hashValue = Misc.General.StringUtils.getMD5Hash(Text + "||" + sDesc);
            return hashValue;
        }

    }
}
