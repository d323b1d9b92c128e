/*
 * Read-only view of an object type record: the access rights it allows (execute, access, read,
 * change, change rights, write, delete), plus its description and configuration names. An instance
 * is loaded by primary key, from passed object data, or by config name. Loading by config name
 * goes through LoadByName, which reads the record through the MicroCore ISObjectType module and
 * then sets the data prefix and primary key from the result. Each getter except IDISObjectType
 * calls CheckAttributes with its own name before reading the attributes field.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Bases;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Object type with the access rights it allows; every property is read-only.
    /// </summary>
    public class ISObjectType : BaseBusinessObject
    {
        /// <summary>
        /// Created at construction and never reassigned in this class, so Attributes does not
        /// return null.
        /// </summary>
        private ISObjectTypeAttributes _Attributes = new ISObjectTypeAttributes();
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #region Vlastnosti

        /// <summary>
        /// Read without CheckAttributes, straight from the attributes field.
        /// </summary>
        public Int32 IDISObjectType
        {
            get { return _Attributes.IDISObjectType; }
        }

        public Boolean EXECUTEEnabled
        {
            get { CheckAttributes("EXECUTEEnabled"); return _Attributes.EXECUTEEnabled; }
        }

        public Boolean ACCESSEnabled
        {
            get { CheckAttributes("ACCESSEnabled"); return _Attributes.ACCESSEnabled; }
        }

        public Boolean READEnabled
        {
            get { CheckAttributes("READEnabled"); return _Attributes.READEnabled; }
        }

        public Boolean CHANGEEnabled
        {
            get { CheckAttributes("CHANGEEnabled"); return _Attributes.CHANGEEnabled; }
        }

        public Boolean CHANGERIGHTSEnabled
        {
            get { CheckAttributes("CHANGERIGHTSEnabled"); return _Attributes.CHANGERIGHTSEnabled; }
        }

        public Boolean WRITEEnabled
        {
            get { CheckAttributes("WRITEEnabled"); return _Attributes.WRITEEnabled; }
        }

        public Boolean DELETEEnabled
        {
            get { CheckAttributes("DELETEEnabled"); return _Attributes.DELETEEnabled; }
        }

        public String Description
        {
            get { CheckAttributes("Description"); return _Attributes.Description; }
        }

        public String ConfigName
        {
            get { CheckAttributes("ConfigName"); return _Attributes.ConfigName; }
        }

        public String ConfigCollection
        {
            get { CheckAttributes("ConfigCollection"); return _Attributes.ConfigCollection; }
        }

        #endregion

        #region konstruktory

        public ISObjectType(BusinessCore inBusinessCore, Int32 IDISObjectType) : base(inBusinessCore, IDISObjectType) { }

        /// <summary>
        /// Looks up the type by config name rather than by primary key.
        /// </summary>
        public ISObjectType(BusinessCore inBusinessCore, String name) : base(inBusinessCore)
        {
            // The base constructor receives no key, so LoadByName must set it; a failed read
            // throws out of this constructor.
            LoadByName(name);
        }

        public ISObjectType(BusinessCore inBusinessCore, ObjectData Data, String Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        #endregion

        /// <summary>
        /// Only the READBYCONFIGNAME procedure is used here; any result other than OK is turned
        /// into an exception by the business core and thrown.
        /// </summary>
        protected void LoadByName(String Name)
        {
            RESULT_STATE result;
            // The container is passed to the module by ref, so the module can fill or replace it
            // with the loaded row.
            BaseData data = AssignDataToMicroCore();
            ISObjectTypeModule module = _BusinessCore.MicroCore.Bases.ISObjectType;
            Quaretix.InShop.BusinessLayer.BusinessConfig.SimpleProcedure procedure = GetProcedure("READBYCONFIGNAME");

            // The stored procedure name comes from the READBYCONFIGNAME configuration entry.
            result = module.ReadISObjectTypeByname(Name, ref data, procedure.SqlName);

            if (result == RESULT_STATE.OK)
            {
                // The mapped tables are set before the prefix and key are read, because both are
                // taken from the loaded data.
                data.Data.Tables = procedure.MappedTables;
                this._Prefix = GetDataPrefix(data);
                this.SetPrimaryKey(data.Data);
            }
            else throw _BusinessCore.GetExceptionByResult(result);
        }
    }
}
