/*
 * Carries the column values of one ISObject type, keyed by IDISObjectType, including seven
 * permission flags and the config name and collection.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Bases
{
    /// <summary>
    /// Attributes of an ISObject type; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class ISObjectTypeAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDISObjectType;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDISObjectType = Value;
        }

        public Int32 IDISObjectType = Int32.MinValue;
        /// <summary>
        /// All seven permission flags start false, so a new instance has every one disabled until
        /// values are assigned.
        /// </summary>
        public Boolean EXECUTEEnabled = false;
        public Boolean ACCESSEnabled = false;
        public Boolean READEnabled = false;
        public Boolean CHANGEEnabled = false;
        public Boolean CHANGERIGHTSEnabled = false;
        public Boolean WRITEEnabled = false;
        public Boolean DELETEEnabled = false;
        public String Description = String.Empty;
        public String ConfigName = String.Empty;
        public String ConfigCollection = String.Empty;
    }
}
