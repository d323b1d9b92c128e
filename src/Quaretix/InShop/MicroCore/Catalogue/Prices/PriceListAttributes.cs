using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
    /// <summary>
    /// Attributes of a price list; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class PriceListAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDPriceList;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDPriceList = Value;
        }

        public int IDPriceList = int.MinValue;
        public short Type = 0;
        public int IDSupplier = int.MinValue;
    }
}
