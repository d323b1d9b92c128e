using System;

namespace Quaretix.InShop.MicroCore.Bases
{
    /// <summary>
    /// Attributes of a nest (table Nest); the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class NestAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDNest;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDNest = Value;
        }

        public int IDNest = int.MinValue;
        public string TextID = string.Empty;
        public string DataProcessingConditions = string.Empty;
        public short UseBuyingPriceListInPriceCalculations = 0;
    }
}
