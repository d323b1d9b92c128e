/*
 * Holds the mapped column values of one product as public fields on top of ISObjectBaseAttributes,
 * with IDProduct as the key returned by GetPrimaryKey and set by SetPrimaryKey. Dates start at
 * DBEngine.DATETIME_NULL_VALUE, most foreign keys at int.MinValue, amounts and weights at 0,
 * strings as empty and flags as false.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Attributes of a product; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class ProductAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Overrides the base key with IDProduct.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDProduct;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDProduct = Value;
        }

        public int IDProduct = int.MinValue;
        public bool CanChooseFromAllParts = false;
        public bool Forbidden = false;
        public bool XMLForbidden = false;
        /// <summary>
        /// Stored as an int rather than a bool like the other flags, so values other than 0 and 1
        /// can be held.
        /// </summary>
        public int DBFreeShipping = 0;
        public bool DiscountsDisabled = false;
        public double Weight = 0;
        public double PackingWeight = 0;
        public double PointsGain = 0;
        /// <summary>
        /// CanBuyForPoints is a short rather than a bool, and it starts at 0.
        /// </summary>
        public short CanBuyForPoints = 0;
        public double PriceInPoints = 0;
        public bool Sign5 = false;
        public bool Sign4 = false;
        public bool Sign6 = false;
        public bool Sign7 = false;
        public bool Sign8 = false;
        public bool Sign9 = false;
        public bool Sign10 = false;
        public string MeasurementUnit = string.Empty;
        public double UnitAmount = 0;
        public double PieceAmount = 0;
        public bool SupportPartialPacking = false;
        public string Thumbnail = string.Empty;
        public string Picture = string.Empty;
        public string IDThumbnail = string.Empty;
        public string IDPicture = string.Empty;
        /// <summary>
        /// The initial value of each date is DBEngine.DATETIME_NULL_VALUE; compare against that
        /// constant to tell whether a date was set.
        /// </summary>
        public DateTime AddedOn = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// Stock quantities are doubles that start at 0, so an initial 0 here cannot be told apart
        /// from a loaded zero.
        /// </summary>
        public double AmountInStore = 0;
        public DateTime AmountInStoreValidOn = DBEngine.DATETIME_NULL_VALUE;
        public double ReservedAmount = 0;
        public DateTime ReservedFixedOn = DBEngine.DATETIME_NULL_VALUE;
        public double ProcessingOrdersAmount = 0;
        public DateTime NextSupply = DBEngine.DATETIME_NULL_VALUE;
        public bool InclusionInAutoOffers = false;
        public double DailySaleSimulationAmount = 0;
        public bool OnlySellWholePackages = false;
        public bool Action = false;
        public bool Hidden = false;
        public bool AGHidden = false;
        public bool New = false;
        public bool NotInStore = false;
        public bool Preparing = false;
        public bool PriceHidden = false;
        public bool Sale = false;
        public bool SaleForbidden = false;
        public bool Tip = false;
        public bool Sign1 = false;
        public bool Sign2 = false;
        public bool Sign3 = false;
        public string EAN = string.Empty;
        public string ProductNo = string.Empty;
        public int IDProductBase = int.MinValue;
        public int IDStoreroom = int.MinValue;
        public int IDSupplier = int.MinValue;
        public int IDManufacturer = int.MinValue;
        public int IDVATRate = int.MinValue;
        public int IDEndPriceList = int.MinValue;
        public int IDRecommendedPriceList = int.MinValue;
        public int IDBuyingPriceList = int.MinValue;
        public int IDCurrency = int.MinValue;
        /// <summary>
        /// Unlike the other foreign keys, AGIDTemplateProduct starts at 0 rather than int.MinValue.
        /// </summary>
        public int AGIDTemplateProduct = 0;
        public short VATChargeMode = 0;
        public short InternationalSale = 0;
    }
}
