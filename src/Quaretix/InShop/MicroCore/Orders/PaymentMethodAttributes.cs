/*
 * Holds one payment method's column values as public fields, with IDPaymentMethod as the primary
 * key behind the get and set overrides. Ids start at int.MinValue; prices, flags and counters
 * start at zero or false.
 */
using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.MicroCore.Orders
{
    /// <summary>
    /// Attributes of a payment method; the fields are the mapped columns of its business object config.
    /// </summary>
    [Serializable]
    public class PaymentMethodAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Returns int.MinValue until an id is assigned.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return this.IDPaymentMethod;
        }

        public override void SetPrimaryKey(int Value)
        {
            this.IDPaymentMethod = Value;
        }

        public int IDPaymentMethod = int.MinValue;
        public bool UsageEnabled = false;
        public double PaymentPrice = 0;
        public double MaxPrice = 0;
        public short PaymentType = 0;
        public int Ordering = 0;
        public double PaymentPriceWithVat = 0;
        public double PaymentDiscount = 0;
        public double MinPrice = 0;
        public bool MinMaxPriceWithVat = false;
        public short AccountType = 0;
        public int IDLanguageDependant = int.MinValue;
        public int IDCurrency = int.MinValue;
        /// <summary>
        /// IDParentPayment stays at int.MinValue when the method has no parent set.
        /// </summary>
        public int IDParentPayment = int.MinValue;
        public int IDVATRate = int.MinValue;
    }
}
