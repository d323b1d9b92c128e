using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules.PriceModule;
using Xunit;
using RoundType = Quaretix.InShop.Modules.PriceModule.CalcPrice.EnumRoundType;

namespace Tests.BusinessLayer
{
    public class PriceRoundingTests
    {
        [Fact]
        public void PricesAreRoundedToTheCurrencyStepByTheRoundingType()
        {
            // RoundValue rounds CalcPrice values to the currency's product/order step, RoundValueEx
            // the displayed and adjusted prices (multiplying back in decimal).
            Assert.Equal(12.5, CalcPrice.RoundValue(12.34, RoundType.CEILING, 0.5));
            Assert.Equal(12.0, CalcPrice.RoundValue(12.34, RoundType.FLOOR, 0.5));
            Assert.Equal(12.5, CalcPrice.RoundValue(12.25, RoundType.ROUND, 0.5));
            Assert.Equal(-12.5, CalcPrice.RoundValue(-12.25, RoundType.ROUND, 0.5));
            Assert.Equal(0.3, CalcPrice.RoundValueEx(0.1 + 0.2, RoundType.CEILING, 0.1));
            Assert.Equal(0.3, CalcPrice.RoundValueEx(0.1 + 0.2, RoundType.FLOOR, 0.1));
            Assert.Equal(130.0, CalcPrice.RoundValueEx(125.0, RoundType.ROUND, 10));
            Assert.Equal(12.34, CalcPrice.RoundValueEx(12.34, RoundType.NONE, 0.5));

            // No step, or an unset price (int.MinValue), leaves the value as it is.
            Assert.Equal(12.34, CalcPrice.RoundValue(12.34, RoundType.CEILING, 0));
            Assert.Equal(12.34, CalcPrice.RoundValueEx(12.34, RoundType.ROUND, -1));
            Assert.Equal((double)int.MinValue, CalcPrice.RoundValue(int.MinValue, RoundType.CEILING, 1));
            Assert.Equal((double)int.MinValue, CalcPrice.RoundValueEx(int.MinValue, RoundType.FLOOR, 1));
        }

        [Fact]
        public void SurchargeWithFinerDecimalsEndsTheAdjustedStateOfAPrice()
        {
            // PriceCalculator adds extra pays with AddValues; an adjusted price (left unrounded by
            // RoundPrice) stays adjusted only while what is added is no finer than it.
            CalcPrice price = new CalcPrice(null, (Currency)null, null) { Value = 99.5, ValueWithVat = 120.5, IsAdjustedValue = true, IsAdjustedValueWithVat = true };
            price.AddValues(10, 12);
            Assert.Equal(109.5, price.Value);
            Assert.Equal(132.5, price.ValueWithVat);
            Assert.True(price.IsAdjustedValue);
            price.AddValues(0.25, int.MinValue);
            Assert.Equal(109.75, price.Value);
            Assert.False(price.IsAdjustedValue);
            // An unset side takes the added value, an unset addition changes nothing.
            Assert.Equal(132.5, price.ValueWithVat);
            Assert.True(price.IsAdjustedValueWithVat);
            CalcPrice unset = new CalcPrice(null, (Currency)null, null) { Value = int.MinValue };
            unset.AddValues(5, int.MinValue);
            Assert.Equal(5.0, unset.Value);
        }

        [Fact]
        public void AdjustedProductPriceIsRoundedAndThenLoweredBelowTheRoundValue()
        {
            // The currency's ProductPriceAdjust line (or web.config ProductPriceAdjust), as
            // PriceCalculator.AdjustProductPrice applies it to product prices.
            PriceAdjustSetting setting = new PriceAdjustSetting("Enabled=true;MinPrice=2;SubtractValue=0.1;UseBaseRounding=true;BaseRounding=1;BaseRoundingType=ROUND");
            Assert.True(setting.AdjustEnabled);
            Assert.Equal(122.9, setting.GetAdjustedPrice(123.4, true), 9);
            Assert.Equal(123.9, setting.GetAdjustedPrice(123.6, true), 9);
            // Only prices with VAT by default, and none below MinPrice.
            Assert.Equal(123.4, setting.GetAdjustedPrice(123.4, false));
            Assert.Equal(1.5, setting.GetAdjustedPrice(1.5, true));

            // Nothing to subtract switches adjusting off.
            PriceAdjustSetting noSubtract = new PriceAdjustSetting("Enabled=true;SubtractValue=0;BaseRounding=1");
            Assert.False(noSubtract.AdjustEnabled);
            Assert.Equal(123.4, noSubtract.GetAdjustedPrice(123.4, true));

            // HIGHERORDERONLY: only a price that rounds to a whole hundred (its own order) is lowered.
            PriceAdjustSetting higherOrder = new PriceAdjustSetting("Enabled=true;SubtractValue=1;BaseRounding=1;OrderCondition=HIGHERORDERONLY");
            Assert.Equal(299.0, higherOrder.GetAdjustedPrice(300.2, true), 9);
            Assert.Equal(310.0, higherOrder.GetAdjustedPrice(310.4, true), 9);
        }

        [Fact]
        public void BigRoundingIsUsedOnlyWithinItsLimitsAndThenAllowsTheSubtraction()
        {
            PriceAdjustSetting setting = new PriceAdjustSetting("Enabled=true;MinPrice=2;SubtractValue=1;BaseRounding=1;BaseRoundingType=CEILING;" +
                "UseBigRounding=true;MinPriceForBigRounding=100;BigRounding=100;BigRoundingType=ROUND;MaxBigRoundUp=5;MaxBigRoundDown=0");
            bool big;
            // 497.2 -> 498 -> 500 (up by 2, allowed) -> 499.
            Assert.Equal(499.0, setting.GetAdjustedPrice(497.2, true, out big), 9);
            Assert.True(big);
            // Up by 20, or down at all, is over the limits: only the base rounding, no subtraction.
            Assert.Equal(480.0, setting.GetAdjustedPrice(480.0, true, out big), 9);
            Assert.False(big);
            Assert.Equal(531.0, setting.GetAdjustedPrice(530.4, true), 9);
            // Below MinPriceForBigRounding nothing is subtracted either.
            Assert.Equal(51.0, setting.GetAdjustedPrice(50.2, true), 9);
            // A price already on the big step is lowered.
            Assert.Equal(599.0, setting.GetAdjustedPrice(600.0, true), 9);
        }
    }
}
