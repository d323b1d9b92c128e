using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.PriceModule
{
	/// <summary>
	/// Models a collection of prices for one component.
	/// </summary>
	public class PricesForComponent : PricesForProductPart
	{
		/// <summary>
		/// Gets component of this class of prices.
		/// </summary>
		protected ICompItemForPriceCalc Component { get { return (ICompItemForPriceCalc)_Product; } }

		/// <summary>
		/// Gets settings for all assemblies
		/// </summary>
		public IItemForPriceCalc Assembly { get { return _Assembly; }}

		/// <summary>
		/// Null until the constructor copies the component's selected product; the getter above
		/// exposes it unchanged.
		/// </summary>
		protected IItemForPriceCalc _Assembly = null;

		/// <summary>
		/// Initializes prices for a component.
		/// </summary>
		/// <param name="inBusinessCore">Core for this prices.</param>
		/// <param name="inComponent">Component to which this prices belong.</param>
		public PricesForComponent(BusinessCore inBusinessCore, ICompItemForPriceCalc inComponent): base(inBusinessCore, inComponent)
		{
			// Set again after the base constructor so that Component, which casts _Product, always
			// sees the component passed here.
			_Product = inComponent;
			_Assembly = inComponent.SelectedProduct;
		}

		/// <summary>
		/// Returns collection of prices for product part that are in database and that are on this object.
		/// </summary>
		/// <returns>Returns collection of prices for product part that are in database and that are on this object.</returns>
		protected override PriceBasicCollection GetPrices()
		{
			PriceBasicCollection retval = base.GetPrices();

			return retval;
		}

		/// <summary>
		/// Returns collection of prices that are in database and that belongs to this object.
		/// </summary>
		/// <returns>Returns collection of prices that are in database and that belongs to this object.</returns>
		protected override PriceBasicCollection GetPriceCollection()
		{
			return new ComponentPriceBasicCollection(_BusinessCore, "BasicPrices", _Product.Product);
		}

		/// <summary>
		/// Reads discounts for product part.
		/// </summary>
		public override void ReadDiscounts()
		{
			_ProductDiscounts = Component.ComponentDiscounts;
		}

		public override void CalcPrice(Currency inSelectedCurrency, Country inCountry, double Amount, double cartAmount, ref PriceCalculator priceCalculator)
		{
			base.CalcPrice(inSelectedCurrency, inCountry, Amount, cartAmount, ref priceCalculator);
		}


		/// <summary>
		/// A component with UseGivenPrice takes its stored price instead of the base price lookup.
		/// In both branches, a price still at int.MinValue for net and gross is turned into zero
		/// before it is returned.
		/// </summary>
		protected override CalcPrice GetInitCalcPrice(Quaretix.InShop.BusinessLayer.Currency defCurrency, Quaretix.InShop.BusinessLayer.CountryVATRate defCountryVatRate, double Amount)
		{
			CalcPrice initPrice;

			// kdyz je nastaven UseGivenPrice, je nastavena zadana cena (ComponentOfProduct.Price)
			// a nechceme ji prepisovat az z PPG

			if (this.Component.ComponentOfProduct.UseGivenPrice)
			{
				// The given price is stored in the default currency and VAT rate, then converted
				// to this object's VAT rate and selected currency, in that order.
				initPrice = new CalcPrice(this._BusinessCore, defCurrency, defCountryVatRate);
				initPrice.Value = Component.ComponentOfProduct.Price;
				initPrice.ValueWithVat = Component.ComponentOfProduct.PriceWithVAT;
				initPrice.CalculatePricesForVat(this._CountryVatRate);
				initPrice.ExchangeCurrency(this._SelectedCurrency);
				// The catalogue price is a copy, so later changes to the returned price do not
				// reach CatPrice.
				this.CatPrice = initPrice.Copy();

				this._PriceType = EnumBasicPriceType.COMPONENTOFPRICE;
			}
			else
			{
				initPrice = base.GetInitCalcPrice(defCurrency, defCountryVatRate, Amount);
			}

			// Only when net and gross are both int.MinValue is the price zeroed; if just one of
			// them is unset, both values are kept.
			if (initPrice.Value == int.MinValue && initPrice.ValueWithVat == int.MinValue)
			{
				initPrice.Value = 0;
				initPrice.ValueWithVat = 0;
			}
			// CatPrice gets the same rule as the returned price, so both can be read as numbers.
			if (this.CatPrice.Value == int.MinValue && this.CatPrice.ValueWithVat == int.MinValue)
			{
				this.CatPrice.Value = 0;
				this.CatPrice.ValueWithVat = 0;
			}

			return initPrice;
		}

	}
}
