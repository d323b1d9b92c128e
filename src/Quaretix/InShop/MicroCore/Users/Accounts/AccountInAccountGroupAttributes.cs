using System;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
    /// <summary>
    /// Attributes of an account membership in an account group; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class AccountInAccountGroupAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public int IDAccountGroup = int.MinValue;
        public int IDAccount = int.MinValue;
        public int IDRow = int.MinValue;
    }
}
