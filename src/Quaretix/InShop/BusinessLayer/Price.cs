/*
 * Represents one price row, which ties a product, a currency and a price list together with a
 * minimum amount, and holds a net value and a value with VAT. Scalar properties read and write the
 * PriceAttributes record; scalar getters call CheckAttributes first and setters go through
 * SetAttrribute. Product, PriceList and Currency are resolved from their stored IDs by
 * GetPropertyValue and kept in private fields, while their internal setters keep the matching ID
 * attribute in step. The internal constructor looks the row up by all four key columns and can
 * instead prepare a new row marked INSERTED. In XmlFeedMode, Currency objects are shared between
 * prices through the core's Container.
 */
using System;
using System.Reflection;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Business object pro cenu.
	/// </summary>
	public class Price : BaseBusinessObject
	{
		/// <summary>
		/// Backing record for every attribute; the object setters and CreateNew write the ID fields
		/// directly into it.
		/// </summary>
		PriceAttributes _Attributes = new PriceAttributes();
		/// <summary>
		/// Binds the price to the core without loading or preparing any data.
		/// </summary>
		protected Price(BusinessCore inBusinessCore) : base(inBusinessCore)
		{ }

		#region Attributes
		/// <summary>
		/// Unlike the other getters, this one reads the field without calling CheckAttributes.
		/// </summary>
		public int IDPrice { get { return _Attributes.IDPrice; } }

		[ExchangeAttrs(true)]
		public double Value { get { CheckAttributes("Value"); return _Attributes.Value; } set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); } }

		[ExchangeAttrs(true)]
		public double MinAmount { get { CheckAttributes("MinAmount"); return _Attributes.MinAmount; } set { _Attributes.MinAmount = SetAttrribute(ref _Attributes.MinAmount, value); } }

		[ExchangeAttrs(true)]
		public double ValueWithVat { get { CheckAttributes("ValueWithVat"); return _Attributes.ValueWithVat; } set { _Attributes.ValueWithVat = SetAttrribute(ref _Attributes.ValueWithVat, value); } }

		/// <summary>
		/// The three foreign IDs are read-only here and are changed only through the internal
		/// object setters or CreateNew.
		/// </summary>
		public int IDCurrency { get { CheckAttributes("IDCurrency"); return _Attributes.IDCurrency; } }

		public int IDProduct { get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; } }

		public int IDPriceList { get { CheckAttributes("IDPriceList"); return _Attributes.IDPriceList; } }

		protected override BaseAttributes Attributes { get { return _Attributes; } }
		#endregion

		#region Objects
		private Product _Product = null;
		public Product Product
		{
			// Passes the cached object and IDProduct to GetPropertyValue and stores the result
			// back, so later reads reuse it.
			get { return _Product = GetPropertyValue("Product", _Product, IDProduct); }
			// A null product becomes int.MinValue in IDProduct, which this code uses as the "no
			// ID" value.
			internal set { _Product = SetProperty(_Product, value, ref _Attributes.IDProduct, (value != null ? value.IDProduct : int.MinValue)); }
		}

		private PriceList _PriceList = null;
		[ExchangeAttrs(true)]
		public PriceList PriceList
		{
			get { return _PriceList = GetPropertyValue("PriceList", _PriceList, IDPriceList); }
			internal set { _PriceList = SetProperty(_PriceList, value, ref _Attributes.IDPriceList, (value != null ? value.IDPriceList : int.MinValue)); }
		}

		private Currency _Currency;
		[ExchangeAttrs(true)]
		public Currency Currency
		{
			get
			{
				// In feed mode a product list can hold many prices in the same currency, so one
				// Currency instance per ID is kept in the core Container; for example, currency ID
				// 3 is stored under "$CURRENCYOBJECT_3".
				if (_BusinessCore.XmlFeedMode)
				{
					string objectKey = "$CURRENCYOBJECT_" + IDCurrency;
					if (_BusinessCore.Container.ContainsKey(objectKey))
					{
						// The as-cast yields null for an entry that is not a Currency, and that
						// case falls through to load the currency and overwrite the entry.
						_Currency = _BusinessCore.Container[objectKey] as Currency;
						if (_Currency != null)
							return _Currency;
					}
					_Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
					_BusinessCore.Container[objectKey] = _Currency;
					return _Currency;
				}
				else
				{
					return _Currency = this.GetPropertyValue("Currency", _Currency, IDCurrency);
				}
			}
			internal set { _Currency = SetProperty(_Currency, value, ref _Attributes.IDCurrency, (value != null ? value.IDCurrency : int.MinValue)); }
		}
		#endregion

		#region CreateNew
		/// <summary>
		/// Shorthand for a new price with a minimum amount of 0.
		/// </summary>
		protected void CreateNew(Product inProduct, Currency inCurrency, PriceList inPriceList)
		{
			CreateNew(inProduct, inCurrency, inPriceList, 0);
		}

		protected void CreateNew(Product inProduct, Currency inCurrency, PriceList inPriceList, double inMinAmount)
		{
			// The callers have already rejected null arguments; the copied IDs may still be
			// int.MinValue if the related objects have no key yet.
			_PriceList = inPriceList;
			_Currency = inCurrency;
			_Product = inProduct;
			_Attributes.IDCurrency = inCurrency.IDCurrency;
			_Attributes.IDProduct = _Product.IDProduct;
			_Attributes.IDPriceList = _PriceList.IDPriceList;
			_Attributes.MinAmount = inMinAmount;
			// Marks the object so that the next save inserts a new row.
			_SaveState = EnumSaveState.INSERTED;
		}
		#endregion

		public Price(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{ }

		public Price(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{ }

		public Price(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
		{ }

		public Price(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) { }

		public Price(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects) { }

		public Price(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, string[] ExtIDs)
			: base(inBusinessCore, propertyInfos, ExtIDs) { }

		internal Price(BusinessCore inBusinessCore, Product inProduct, Currency inCurrency, PriceList inPriceList, bool CreateNewIfNotExists)
			: this(inBusinessCore, inProduct, inCurrency, inPriceList, 0, CreateNewIfNotExists)
		{}

		internal Price(BusinessCore inBusinessCore, Product inProduct, Currency inCurrency, PriceList inPriceList, double inMinAmount, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			// All three related objects are required, whether the price is loaded or created.
			if ((inProduct == null) || (inCurrency == null) || (inPriceList == null))
				throw new ENullObject();

			// A lookup is possible only when all three objects have IDs. MinAmount is part of the
			// key, so rows that differ only in minimum amount are separate prices. If any ID is
			// missing, the price is created new, or EObjectNotInserted is thrown when creation was
			// not requested.
			if (inProduct.IDProduct != int.MinValue && inCurrency.IDCurrency != int.MinValue && inPriceList.IDPriceList != int.MinValue)
			{
				string[] columns = { "intIDCurrency", "intIDProduct", "intIDPriceList", "numMinAmount" };
				object[] values = { inCurrency.IDCurrency, inProduct.IDProduct, inPriceList.IDPriceList, inMinAmount };

				try
				{
					LoadByForeignKeys(columns, values);
				}
				catch (EdbItmNotExists)
				{
					// When creation is not requested, a missing row is not reported, and the
					// object stays without loaded data.
					if (CreateNewIfNotExists)
						CreateNew(inProduct, inCurrency, inPriceList, inMinAmount);
				}
			}
			else if (CreateNewIfNotExists)
				this.CreateNew(inProduct, inCurrency, inPriceList, inMinAmount);
			else
				throw new EObjectNotInserted();
		}

		/// <summary>
		/// Metoda vracia true, pokiaľ je cena nastavená na hodnotu NULL.
		/// </summary>
		/// <returns></returns>
		public bool PriceIsNull()
		{
			// Compares the double values with int.MinValue, so the result is true only when both
			// equal -2147483648; if only one of them holds that value, the result is false.
			return ((Value == Int32.MinValue) && (ValueWithVat == Int32.MinValue));
		}

		/// <summary>
		/// Vrací název PK sloupce.
		/// </summary>
		private static string _primaryKeyLabelLower;

		/// <summary>
		/// Vrací primary key sloupce z databáze.
		/// </summary>
		/// <returns></returns>
		protected override string GetPrimaryKeyLabelLower()
		{
			// The static field is shared by all Price instances, so the base lookup runs once; an
			// empty result is not cached and is asked for again.
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
				return _primaryKeyLabelLower;

			_primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}
	}
}
