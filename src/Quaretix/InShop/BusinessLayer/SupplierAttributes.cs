/*
 * Serializable attribute record for a supplier, keyed by IDSupplier through the GetPrimaryKey and
 * SetPrimaryKey overrides. Both id fields start at int.MinValue and Name starts as an empty
 * string.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.BusinessLayer
{
    [Serializable]
    public class SupplierAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSupplier;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDSupplier = Value;
        }

        #region Data storage object
        public int IDSupplier = int.MinValue;//'PK
        public int IDISObject = Int32.MinValue;

        public string Name = string.Empty;
        #endregion

    }
}
