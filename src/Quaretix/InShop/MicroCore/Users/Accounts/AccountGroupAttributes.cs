using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
    /// <summary>
    /// Attributes of an account group; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class AccountGroupAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDAccountGroup;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDAccountGroup = Value;
        }

        public int IDAccountGroup = int.MinValue;
        public short Type = 0;
        public int IDRightsHolder = int.MinValue;
        public int IDPriceList = int.MinValue;
    }
}
