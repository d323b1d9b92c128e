using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A currency with its language texts, rate to the root currency and price rounding.
	/// </summary>
	public class Currency : LangISObjectBase
	{
		private PriceAdjustSetting _ProductPriceAdjustSetting;

		#region ObjectAttributes
		private class CurrencyAttributes : LangISObjectBaseAttributes
		{
			public override int GetPrimaryKey()
			{
				return IDCurrency;
			}
			public override void SetPrimaryKey(int Value)
			{
				IDCurrency = Value;
			}

			public int IDCurrency = int.MinValue;
			public string Code = string.Empty;
			public string Symbol = string.Empty;
			public double RootCurrencyExchangeRate = int.MinValue;
			public double RoundProductPrice = int.MinValue;
			public double RoundOrderPrice = int.MinValue;
			public bool IsRoot = false;
			public int IDDualCurrency = int.MinValue;
			public string ProductPriceAdjust = string.Empty;
		}
		#endregion

		protected override void CreateAttributes()
		{
			_Attributes = new CurrencyAttributes();
		}
		private CurrencyAttributes MyAttributes
		{
			get { return (CurrencyAttributes)_Attributes; }
		}

		public int IDCurrency
		{
			get { return _Attributes.GetPrimaryKey(); }
		}

		public string TextID
		{
			get { return ISObject.TextID; }
			set { ISObject.TextID = value; }
		}

		/// <summary>
		/// ISO code, e.g. CZK.
		/// </summary>
		[ExchangeAttrs(true)]
		public string Code
		{
			get
			{
				CheckAttributes("Code");
				return MyAttributes.Code;
			}
			set { MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value); }
		}

		[ExchangeAttrs(true)]
		public string Symbol
		{
			get
			{
				CheckAttributes("Symbol");
				return MyAttributes.Symbol;
			}
			set { MyAttributes.Symbol = SetAttrribute(ref MyAttributes.Symbol, value); }
		}

		/// <summary>
		/// Units of the root currency for one unit of this one; int.MinValue when not set.
		/// </summary>
		[ExchangeAttrs(true)]
		public double RootCurrencyExchangeRate
		{
			get
			{
				CheckAttributes("RootCurrencyExchangeRate");
				return MyAttributes.RootCurrencyExchangeRate;
			}
			set { MyAttributes.RootCurrencyExchangeRate = SetAttrribute(ref MyAttributes.RootCurrencyExchangeRate, value); }
		}

		[ExchangeAttrs(true)]
		public double RoundProductPrice
		{
			get
			{
				CheckAttributes("RoundProductPrice");
				return MyAttributes.RoundProductPrice;
			}
			set { MyAttributes.RoundProductPrice = SetAttrribute(ref MyAttributes.RoundProductPrice, value); }
		}

		[ExchangeAttrs(true)]
		public double RoundOrderPrice
		{
			get
			{
				CheckAttributes("RoundOrderPrice");
				return MyAttributes.RoundOrderPrice;
			}
			set { MyAttributes.RoundOrderPrice = SetAttrribute(ref MyAttributes.RoundOrderPrice, value); }
		}

		public bool IsRoot
		{
			get
			{
				CheckAttributes("IsRoot");
				return MyAttributes.IsRoot;
			}
		}

		public int IDDualCurrency
		{
			get
			{
				CheckAttributes("IDDualCurrency");
				return MyAttributes.IDDualCurrency;
			}
		}

		/// <summary>
		/// Price adjusting of products in this currency: its own line (PriceAdjustSetting text
		/// form), otherwise the shop's default.
		/// </summary>
		public PriceAdjustSetting ProductPriceAdjustSetting
		{
			get
			{
				if (_ProductPriceAdjustSetting == null)
				{
					CheckAttributes("ProductPriceAdjust");
					if (!string.IsNullOrEmpty(MyAttributes.ProductPriceAdjust))
						_ProductPriceAdjustSetting = new PriceAdjustSetting(MyAttributes.ProductPriceAdjust);
					else
						_ProductPriceAdjustSetting = _BusinessCore.PriceModule.DefProductPriceAdjustSetting;
				}
				return _ProductPriceAdjustSetting;
			}
		}

		/// <summary>
		/// The price with two decimals and the currency symbol (the code when there is none).
		/// </summary>
		public string FormatPrice(double price)
		{
			return string.Format("{0:N2} {1}", price, string.IsNullOrEmpty(Symbol) ? Code : Symbol);
		}

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Prices.Currency;
		}

		#region Constructors
		/// <summary>
		/// Only for the new() constraint of the fast searchers (as Language); not to be called.
		/// </summary>
		public Currency()
		{
			throw new NotImplementedException("Nespravne uziti, tento konstruktor se nemsi volat");
		}

		public Currency(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.CURRENCY, inBusinessCore) { }

		public Currency(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

		public Currency(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

		public Currency(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.CURRENCY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
		#endregion
	}
}
