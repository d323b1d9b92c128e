/*
 * Holds one invoice's values as public fields and exposes IDInvoice as the key through the
 * GetPrimaryKey and SetPrimaryKey overrides of ISObjectBaseAttributes. IDs start at int.MinValue,
 * text at empty, numbers and codes at zero, and dates at DBEngine.DATETIME_NULL_VALUE.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.Invoices;

namespace Quaretix.InShop.MicroCore.Users.Invoices
{
    /// <summary>
    /// Attributes of an invoice; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class InvoiceAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return this.IDInvoice;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDInvoice = Value;
        }

        public int IDInvoice = int.MinValue;
        public short InvoiceCreator = 0;
        /// <summary>
        /// IDCurrency and CurrencyCode are separate fields, and neither is set from the other here,
        /// so code that fills one has to fill the other to keep them in step.
        /// </summary>
        public int IDCurrency = int.MinValue;
        public string InvoiceNumber = string.Empty;
        public int IDIssuerAddress = int.MinValue;
        public int IDReceiverAddress = int.MinValue;
        public int IDReceiverAccount = int.MinValue;
        public int IDVATSummary = int.MinValue;
        public DateTime FulfillmentDate = DBEngine.DATETIME_NULL_VALUE;
        public DateTime IssuedOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime SentOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime ReceivedOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Due = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// Both amounts are independent doubles; nothing here derives AmountWithVat from
        /// AmountWithoutVat, so they agree only if the writer keeps them so.
        /// </summary>
        public double AmountWithoutVat = 0;
        public double AmountWithVat = 0;
        public short InvoiceType = 0;
        public short PaymentType = 0;
        public string PaymentForm = string.Empty;
        public string VariableCode = string.Empty;
        public string ConstantCode = string.Empty;
        public string TextBeforeItems = string.Empty;
        public string TextAfterItems = string.Empty;
        public string Comment = string.Empty;
        public string CurrencyCode = string.Empty;
    }
}
