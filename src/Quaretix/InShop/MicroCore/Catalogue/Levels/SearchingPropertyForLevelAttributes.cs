using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
    /// <summary>
    /// Attributes of a property searched in a level; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class SearchingPropertyForLevelAttributes : BaseAttributes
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
        public int IDLevel = int.MinValue;
        public int IDProperty = int.MinValue;
        public bool Inherited = false;
    }
}
