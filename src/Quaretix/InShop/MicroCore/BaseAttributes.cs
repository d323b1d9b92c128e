using System;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Base of the attribute sets (public fields) of business objects; they are stored in the
    /// cache with BinaryFormatter.
    /// </summary>
    [Serializable]
    public abstract class BaseAttributes
    {
        public abstract int GetPrimaryKey();
        public abstract void SetPrimaryKey(int Value);
    }
}
