using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Price of a payment method for a cart: the method's own price (kept in the default currency)
    /// exchanged into the given currency, with the VAT of the active VAT country and rounded as a
    /// payment price (calculation level 13), the way PaymentMethod.RealPaymentPrice is computed.
    /// The cart, the country and the postage and packing prices do not change it.
    /// </summary>
    public class PaymentCalculator
    {
        private BusinessCore _BusinessCore;

        public PaymentCalculator(BusinessCore inBusinessCore)
        {
            _BusinessCore = inBusinessCore;
        }

        private PaymentMethod _PaymentMethod;
        public PaymentMethod PaymentMethod
        {
            get { return _PaymentMethod; }
            set { _PaymentMethod = value; }
        }

        public CalcPrice CalcPrice(Currency currency, Country country, ICartContentAnalyzer cart, CalcPrice postagePrice, CalcPrice packingPrice)
        {
            CountryVATRate vatRate = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(_PaymentMethod.IDVATRate);
            if (vatRate == null)
                vatRate = new CountryVATRate(_BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry);

            CalcPrice price = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, vatRate);
            price.Value = _PaymentMethod.PaymentPrice;
            price.ValueWithVat = _PaymentMethod.PaymentPriceWithVat;
            price.ExchangeCurrency(currency);
            price.CalculatePricesForVat(vatRate);
            PriceCalculationLevel level = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey(13);
            price.RoundPrice(_BusinessCore.PriceModule.RoundType, level);
            return price;
        }
    }
}
