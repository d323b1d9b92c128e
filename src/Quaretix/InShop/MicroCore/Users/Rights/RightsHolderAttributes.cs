using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
    /// <summary>
    /// Attributes of a rights holder; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class RightsHolderAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDRightsHolder;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRightsHolder = Value;
        }

        public int IDRightsHolder = int.MinValue;
        public EnumRightHolderType HolderType = 0;
    }
}

namespace Quaretix.InShop.MicroCore.Users.Rights
{
    /// <summary>
    /// Data of one rights holder as read and written by MicroCore.
    /// </summary>
    public class RightsHolderData : BaseData
    {
        public RightsHolderAttributes RightsHolder;
    }
}
