using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
    /// <summary>
    /// Attributes of a price; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class PriceAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDPrice;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDPrice = Value;
        }

        public int IDPrice = int.MinValue;
        public double Value = 0;
        public double MinAmount = 0;
        public double ValueWithVat = 0;
        public int IDCurrency = int.MinValue;
        public int IDProduct = int.MinValue;
        public int IDPriceList = int.MinValue;
    }
}
