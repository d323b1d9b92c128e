/*
 * Holds one order's column values as public fields, keyed by IDOrder through the primary-key
 * overrides. Each field starts at a marker for "unset": int.MinValue for ids, an empty string for
 * text, DBEngine.DATETIME_NULL_VALUE for dates, and zero or false for the rest.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Orders
{
    /// <summary>
    /// Attributes of an order; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class OrderAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Returns int.MinValue until an id is assigned.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDOrder;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDOrder = Value;
        }

        public int IDOrder = int.MinValue;
        public bool PreOrder = false;
        public bool CreatedByAdmin = false;
        public bool VATFree = false;
        public string VATInfo = string.Empty;
        public string CountryByIP = string.Empty;
        public string DocumentNumber = string.Empty;
        public string ExtraPay = string.Empty;
        public string SubjectInfo = string.Empty;
        /// <summary>
        /// Order dates start at DBEngine.DATETIME_NULL_VALUE rather than DateTime.MinValue, which
        /// AccountAttributes uses, so code that tests whether an order date is unset must compare
        /// against this constant.
        /// </summary>
        public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime DateStateChanged = DBEngine.DATETIME_NULL_VALUE;
        public DateTime AcceptedOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime ExecutedOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime CancelPossibleTill = DBEngine.DATETIME_NULL_VALUE;
        public DateTime ExpiresOn = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// OrderState is a short, while InnerOrderState and PreviousInnerOrderState are ints; all
        /// three start at 0, so a fresh record cannot be told apart from one stored in state 0.
        /// </summary>
        public short OrderState = 0;
        public int InnerOrderState = 0;
        public int PreviousInnerOrderState = 0;
        public bool CancelRequested = false;
        public bool CancelDueToMergeRequested = false;
        public bool SequentialExecutionRequested = false;
        public bool ExecuteSequentially = false;
        public bool Accounted = false;
        /// <summary>
        /// Starts at 0 like the prices, so an unfilled record carries a zero rate, not a neutral
        /// rate of 1.
        /// </summary>
        public double ExchangeRateUsedForConversion = 0;
        public string Comment = string.Empty;
        public string Report = string.Empty;
        public string LanguageCode = string.Empty;
        public string IPAddress = string.Empty;
        public int IDVisit = int.MinValue;
        public string Domain = string.Empty;
        public int IDAuctionProvider = int.MinValue;
        public int IDAuctionTransaction = int.MinValue;
        /// <summary>
        /// Each price comes as a pair, without and with VAT, and both members are separate fields
        /// starting at 0. Nothing in this class keeps a pair consistent, so whatever writes one
        /// value must write its partner too.
        /// </summary>
        public double CustomerPrice = 0;
        public double CustomerPriceWithVAT = 0;
        public double UsedPoints = 0;
        public double GainedPoints = 0;
        public double VolumeDiscountValue = 0;
        public double VolumeDiscountValueWithVat = 0;
        public double OtherDiscountsValue = 0;
        public double OtherDiscountsValueWithVat = 0;
        public double CustomerPriceAndPostagePacking = 0;
        public double CustomerPriceAndPostagePackingWithVAT = 0;
        public double CustomerPriceAndPayment = 0;
        public double CustomerPriceAndPaymentWithVAT = 0;
        public double MerchantPrice = 0;
        public double MerchantPriceWithVAT = 0;
        public double MerchantPriceAndPostagePacking = 0;
        public double MerchantPriceAndPostagePackingWithVAT = 0;
        public double MerchantPriceAndPayment = 0;
        public double MerchantPriceAndPaymentWithVAT = 0;
        /// <summary>
        /// The address, currency, account and merging-order references follow the id convention and
        /// stay at int.MinValue when absent.
        /// </summary>
        public int IDDeliveryAddress = int.MinValue;
        public int IDInvoiceAddress = int.MinValue;
        public int IDCurrency = int.MinValue;
        public int IDRootCurrency = int.MinValue;
        public int IDVATCountry = int.MinValue;
        public int IDOrderingAccount = int.MinValue;
        public int IDAccountPartner = int.MinValue;
        public int IDMergingOrder = int.MinValue;
        public bool IsEETDue = false;
        public string EETRemark = string.Empty;
        /// <summary>
        /// IDPersonalDataHolder has the same name and type as the search value of
        /// OrderModule.ReadOrderByPersonalDataHolder, and the auxiliary holder follows the same id
        /// convention.
        /// </summary>
        public int IDPersonalDataHolder = int.MinValue;
        public int IDAuxPersonalDataHolder = int.MinValue;
    }
}
