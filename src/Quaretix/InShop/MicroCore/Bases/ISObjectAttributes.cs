/*
 * Holds the column values of one ISObject row as public fields, with IDISObject serving as the key
 * through GetPrimaryKey and SetPrimaryKey.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Bases
{
    /// <summary>
    /// Attributes of an ISObject row; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class ISObjectAttributes : BaseAttributes
    {
        /// <summary>
        /// Returns IDISObject, not ServerPrimaryKey; the two are separate fields.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDISObject;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDISObject = Value;
        }

        /// <summary>
        /// Integer fields start at int.MinValue, dates at DateTime.MinValue, strings as empty and
        /// flags as false, so a fresh instance reports int.MinValue as its key.
        /// </summary>
        public int IDISObject = int.MinValue;
        public int IDISObjectType = int.MinValue;
        public int VersionID = int.MinValue;
        public DateTime ServerUpdating = DateTime.MinValue;
        public int ChangedByNest = int.MinValue;
        public bool IsDeleted = false;
        public bool BuiltIn = false;
        public DateTime CreatedOn = DateTime.MinValue;
        public string TextID = string.Empty;
        public int IDNest = int.MinValue;
        public int IDAccount = int.MinValue;
        public string ExternalID = string.Empty;
        public DateTime ChangedOn = DateTime.MinValue;
        public int ChangedBy = int.MinValue;
        public int ServerVersionID = int.MinValue;
        public int ServerPrimaryKey = int.MinValue;
        public bool ExchangeDisabled = false;
    }
}
