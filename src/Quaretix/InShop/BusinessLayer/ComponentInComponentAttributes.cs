using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attributes of a component in a component group; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class ComponentInComponentAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDRow = Value;
        }

        public int IDRow = int.MinValue;
        public int IDComponentGroup = int.MinValue;
        public int IDProduct = int.MinValue;
    }
}
