/*
 * Resolves a product's related objects, such as VAT rate, storeroom, price lists, manufacturer and
 * currency, from their stored IDs, and builds its price and discount collections on first access.
 * Discounts are handled through ProductInDiscounts, where each surcharge kind maps to one
 * EnumDiscountType. When a surcharge setter gets a changed value, it finds a matching shared
 * discount through the FindDiscountBy methods or creates and saves one, clears the product's links
 * of that type, and links the result through AddDiscount. Surcharges are stored negated, so a
 * surcharge of 50 becomes a discount whose Value is -50. The action discount is cached in
 * _ActionDiscount and is created by AddActionDiscount only when a value or date setter receives a
 * non-null value. VatRateValue converts between the linked VATRate and the rate for the active VAT
 * country, and looks up or creates a VATRate when a different rate is set.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;

namespace Quaretix.InShop.BusinessLayer
{
//-----------------------------------------------------------------------------------------

/// <summary>
/// Implemetace obchodního objektu Product v závislosti
/// na zvolené verzi byznys služby.
/// </summary>
	//-----------------------------------------------------------------------------------------
	public partial class Product : ISObjectBase
	//-----------------------------------------------------------------------------------------
	{
		[ExchangeAttrs(true, "Product")]
		public VATRate VATRate
		{
			get
			{
				// In XML feed mode the resolved VATRate is shared through _BusinessCore.Container
				// under a key built from the ID, so products with the same rate reuse one object;
				// for IDVATRate 3 the key is "$VATRATEOBJECT_3". Outside that mode only the
				// product's own field caches it.
				if (_BusinessCore.XmlFeedMode)
				{
					String vatRateKey = "$VATRATEOBJECT_" + IDVATRate;
					if (_BusinessCore.Container.ContainsKey(vatRateKey))
					{
						_VATRate = _BusinessCore.Container[vatRateKey] as VATRate;
						return _VATRate;
					}
					else
					{
						// On a cache miss the rate is resolved normally and then stored under the
						// key, so later lookups with the same IDVATRate take the branch above.
						_VATRate = GetPropertyValue("VATRate", _VATRate, IDVATRate);
						_BusinessCore.Container[vatRateKey] = _VATRate;
						return _VATRate;
					}
				}
				else
				{
					return _VATRate = GetPropertyValue("VATRate", _VATRate, IDVATRate);
				}
			}
			set
			{
				// A null assignment is ignored, so this setter cannot clear the rate; a non-null
				// rate also writes its IDVATRate into _Attributes through SetProperty.
				if (value != null)
				_VATRate = SetProperty(_VATRate, value, ref _Attributes.IDVATRate, value != null ? value.IDVATRate : Int32.MinValue);
			}
		}

		public Storeroom Storeroom
		{
			get
			{
				return _Storeroom = GetPropertyValue("Storeroom", _Storeroom, IDStoreroom);
			}
			set
			{
				// Assigning null stores Int32.MinValue as IDStoreroom, the value this class
				// compares against to mean "no reference".
				_Storeroom = SetProperty(_Storeroom, value, ref _Attributes.IDStoreroom, value != null ? value.IDStoreroom : Int32.MinValue);
			}
		}
		
		public ProductBase ProductBase
		{
			get
			{
				// Read-only here: the base record is resolved from IDProductBase and cannot be
				// replaced through this property.
				return _ProductBase = GetPropertyValue("ProductBase", _ProductBase, IDProductBase);
			}
		}

		[ExchangeAttrs(true, "Product")]
		public PriceList EndPriceList
		{
			get
			{
				return _EndPriceList = GetPropertyValue("EndPriceList", _EndPriceList, IDEndPriceList);
			}
			set
			{
				// Clearing the end price list leaves IDEndPriceList at Int32.MinValue, which makes
				// AmountEndPrices fall back to the business core's import end price list.
				_EndPriceList = SetProperty(_EndPriceList, value, ref _Attributes.IDEndPriceList, value != null ? value.IDPriceList : Int32.MinValue);
			}
		}
		[ExchangeAttrs(true, "Product")]
		public PriceList BuyingPriceList
		{
			get
			{
				return _BuyingPriceList = GetPropertyValue("BuyingPriceList", _BuyingPriceList, IDBuyingPriceList);
			}
			set
			{
				// Same pattern as EndPriceList: null is stored as Int32.MinValue in
				// IDBuyingPriceList.
				_BuyingPriceList = SetProperty(_BuyingPriceList, value, ref _Attributes.IDBuyingPriceList, value != null ? value.IDPriceList : Int32.MinValue);
			}
		}
		[ExchangeAttrs(true, "Product")]
		public PriceList RecommendedPriceList
		{
			get
			{
				return _RecommendedPriceList = GetPropertyValue("RecommendedPriceList", _RecommendedPriceList, IDRecommendedPriceList);
			}
			set
			{
				// Null is stored as Int32.MinValue in IDRecommendedPriceList.
				_RecommendedPriceList = SetProperty(_RecommendedPriceList, value, ref _Attributes.IDRecommendedPriceList, value != null ? value.IDPriceList : Int32.MinValue);
			}
		}
		
		[ExchangeAttrs(true, "Product")]
		public Manufacturer Manufacturer
		{
			get
			{
				return _Manufacturer = GetPropertyValue("Manufacturer", _Manufacturer, IDManufacturer);
			}
			set
			{
				// The setter reads _Attributes.IDManufacturer below, so CheckAttributes is called
				// on that attribute before it is read.
				CheckAttributes("IDManufacturer");
				// True when a set manufacturer is being cleared, or when a different manufacturer
				// is assigned. Assigning the same manufacturer again leaves it false.
				bool mchl = ((_Attributes.IDManufacturer != System.Int32.MinValue && value == null)
								|| (value != null && _Attributes.IDManufacturer != value.IDManufacturer));
				// Only the first change away from a real manufacturer is recorded. For example,
				// with ID 5 set, assigning 7 stores 5 in _prevIDManufacturer and raises the flag.
				// A later change to 9 keeps 5, because _prevIDManufacturer is no longer 0. A first
				// assignment when no manufacturer was set (ID Int32.MinValue) records nothing.
				if (mchl && (_prevIDManufacturer == 0) && (_Attributes.IDManufacturer != System.Int32.MinValue))
				{
					_prevIDManufacturer = _Attributes.IDManufacturer;
					_IsManufacturerChanged = true;
				}
				_Manufacturer = SetProperty(_Manufacturer, value, ref _Attributes.IDManufacturer, value != null ? value.IDManufacturer : Int32.MinValue);
			}
		}

		public ProductAssembly ProductAssembly
		{
			// The assembly is keyed by the product's own IDProduct rather than by a separate
			// foreign key.
			get { return _ProductAssembly = GetPropertyValue("ProductAssembly", _ProductAssembly, IDProduct); }
		}

		[ExchangeAttrs(true, "Product")]
		public Currency Currency
		{
			get
			{
				return _Currency = GetPropertyValue("Currency", _Currency, IDCurrency);
			}
			set
			{
                // Null stores Int32.MinValue as IDCurrency, like the other reference setters.
                _Currency = SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : Int32.MinValue);
			}
		}

		public WantedProductForWeddingCollection WantedProductForWeddings
		{
			// Unlike the collections below, this field is returned as is and is not created on
			// first access.
			get { return _WantedProductForWeddings; }
		}

		private WishedProductCollection WishedProducts
		{
			get { return _WishedProducts; }
		}

		private SoldwithProductCollection SoldwithProducts
		{
			get { return _SoldwithProducts; }
		}

        [ExchangeAttrs(false, "Product")]
		public CoupledProductCollection CoupledProducts
		{
			get 
			{
				// Created on first read and cached; the setter can replace it, for example with an
				// already loaded collection.
				if (_CoupledProducts == null)
					_CoupledProducts = new CoupledProductCollectionForProduct(_BusinessCore, "CoupledProducts", this); 
                return _CoupledProducts;
			}
			set { _CoupledProducts = value; }
		}

        [ExchangeAttrs(false, "Product")]
		public PriceCollection Prices
		{
			get
			{
				if (_Prices == null)
				{
					// The plain price collection turns the amount filter off, so it is kept
					// separate from the amount-based collections below.
					_Prices = new ProductPriceCollection(_BusinessCore, "ProductPrices", this); 
					((ProductPriceCollection) _Prices).AmountPriceFilter = false;
				    // In exchange-all mode the collection is filled from all items at creation,
				    // passing true here but false for AllPrices.
				    if (_BusinessCore.ExchangeAllMode)
				        ((ProductPriceCollection) _Prices).ReadFromAllItems(true);
				}
				return _Prices;
			}
		}

        [ExchangeAttrs(false, "Product")]
		public PriceCollection AllPrices
		{
			get
			{
				if (_AllPrices == null)
				{
					// Uses a different collection name than Prices and does not set
					// AmountPriceFilter, so it is configured separately from the filtered list.
					_AllPrices = new ProductPriceCollection(_BusinessCore, "AllProductPrices", this);
				    if (_BusinessCore.ExchangeAllMode)
				        ((ProductPriceCollection) _AllPrices).ReadFromAllItems(false);
				}
				return _AllPrices;
			}
            set { _AllPrices = value; }
		}

		/// <summary>
		/// Lets callers check whether the amount price collection was built without the getter
		/// creating it as a side effect.
		/// </summary>
		public bool AmountEndPricesFilled { get { return _AmountEndPrices != null; } }
        [ExchangeAttrs(false, "Product")]
		public PriceCollection AmountEndPrices
		{
			get
			{
				if (_AmountEndPrices == null)
				{
					ProductPriceCollection pricesCol = new ProductPriceCollection(_BusinessCore, "AmountPriceProductPrices", this);
                    
                    // The product's own end price list is used when set. When it is
                    // Int32.MinValue, the business core's import end price list is used instead.
                    int idPriceList = IDEndPriceList;
                    if (IDEndPriceList == int.MinValue)
                        idPriceList = _BusinessCore.ImportEndPriceList.IDPriceList;

                    pricesCol.IDPriceList = idPriceList;
					pricesCol.AmountPriceFilter = true;
					// Rows are ordered by the configured MinAmount column, so the tiers come back
					// in order of minimum amount.
					pricesCol.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("MinAmount")));
					_AmountEndPrices = pricesCol;
				}
				return _AmountEndPrices;
			}
		    set { _AmountEndPrices = value; }
		}

        [ExchangeAttrs(false, "Product")]
		public PriceCollection AllAmountPrices
		{
			get
			{
				if (_AllAmountPrices == null)
				{
					// Same setup as AmountEndPrices but with no IDPriceList restriction, so amount
					// prices from every price list are included.
					ProductPriceCollection pricesCol = new ProductPriceCollection(_BusinessCore, "AmountPriceProductPrices", this);
					pricesCol.AmountPriceFilter = true;
					pricesCol.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("MinAmount")));
					_AllAmountPrices = pricesCol;
				}
				return _AllAmountPrices;
			}
			set { _AllAmountPrices = value; }
		}

        [ExchangeAttrs(false, "Product")]
		public ProductInDiscountCollection ProductInDiscounts
		{
			get 
			{
				// Created lazily. Every discount accessor below goes through this property, so the
				// first one to run builds the collection.
				if (_ProductInDiscounts == null)
					_ProductInDiscounts = new ProductInDiscountCollection(_BusinessCore, "ProductInDiscounts", this);
                return _ProductInDiscounts;
			}
			set { _ProductInDiscounts = value; }
		}

		/// <summary>
		/// Reports whether the discount collection exists yet without triggering its creation.
		/// </summary>
		public bool ProductInDiscountsFilled { get { return _ProductInDiscounts != null; } }

		public Discount ActionDiscount
		{
			get
			{
				// Only a found discount is cached. When none exists, each read searches again, so
				// an action discount added later is still seen.
				if (_ActionDiscount == null)
				{
					_ActionDiscount = ProductInDiscounts.FindActionDiscount();
				}
				return _ActionDiscount;
			}
		}

		public double ActionDiscountValue
		{
			get
			{
				// Reading ActionDiscount fills _ActionDiscount, which is why the field can be used
				// right after the check. Without an action discount the database null marker is
				// returned.
				if (ActionDiscount != null)
					return _ActionDiscount.Value;
				return DBEngine.DOUBLE_NULL_VALUE;
			}
			set
			{
				// An action discount is created only for a non-null value, so setting the null
				// marker on a product without one does nothing.
				if ((ActionDiscount == null) && (value != DBEngine.DOUBLE_NULL_VALUE))
					_ActionDiscount = AddActionDiscount();
				if (_ActionDiscount != null)
					_ActionDiscount.Value = value;
			}
		}

		//cenotvorná pøiplatka za autorské právo
		internal Discount AuthorExtraPay
		{
			get
			{
				// Returns the first EXTRAPAY_2 link in collection order, whether its discount is
				// absolute or a percentage.
				for (int i = 0; i < this.ProductInDiscounts.Count; i++)
				{
					if (this.ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_2)
					{
						return this.ProductInDiscounts[i].Discount;
					}
				}
				return null; 
			}
		}
		public double AuthorExtraPayValue
		{
			get 
			{ 
				// The stored Value is returned unchanged, including the sign applied by the
				// setter.
				if (this.AuthorExtraPay != null) return this.AuthorExtraPay.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				// The null marker unlinks every EXTRAPAY_2 discount. The loop runs backwards so
				// that RemoveAt does not shift an unvisited item into the current index.
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_2) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					// When the linked surcharge already holds the negated value, nothing new is
					// created, and only the other absolute EXTRAPAY_2 links with a different value
					// are removed.
					if (AuthorExtraPay != null && AuthorExtraPay.Value == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Surcharge discounts are shared records: for value 50 this looks for an
						// existing absolute EXTRAPAY_2 discount whose Value is -50 before creating
						// one.
						Discount newDisc = this.FindDiscountByValue((int) EnumDiscountType.EXTRAPAY_2, -value);
						if (newDisc == null)
						{
							// The new discount is absolute, stores -value and is labelled
							// "Příplatek " plus the number, for example "Příplatek 50". It is
							// saved before it is linked.
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_2;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						// Calling the setter with the null marker first unlinks every EXTRAPAY_2
						// discount, so after AddDiscount the product holds one surcharge of this
						// type.
						this.AuthorExtraPayValue = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_2, -value);
                    }
				}
			}
		}

		public double AuthorExtraPayValueWithVat
		{
			get 
			{
				// Same lookup as AuthorExtraPayValue, but it reads the amount including VAT.
				if (this.AuthorExtraPay != null) return this.AuthorExtraPay.ValueWithVat; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_2) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					// The comparison and the search below use ValueWithVat, so this path matches
					// shared discounts by their amount including VAT.
					if (AuthorExtraPay != null && AuthorExtraPay.ValueWithVat == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						Discount newDisc = this.FindDiscountByValueWithVat((int) EnumDiscountType.EXTRAPAY_2, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_2;
							newDisc.ValueWithVat = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						// Clears existing EXTRAPAY_2 links through this same setter before linking
						// the found or new discount.
						this.AuthorExtraPayValueWithVat = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					}
                    else
                    {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_2, -value);
                    }
				}
			}
		}

		#region Prirazky k dopravam
		/// <summary>
		/// Returns the first EXTRAPAY_1 link in collection order, or null when the product has
		/// none.
		/// </summary>
		internal Discount SettlingExtraPay
		{
			get
			{
				for (int i = 0; i < this.ProductInDiscounts.Count; i++)
				{
					if (this.ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_1)
					{
						return this.ProductInDiscounts[i].Discount;
					}
				}
				return null; 
			}
		}
		public double SettlingExtraPayValue
		{
			get 
			{ 
				// The stored value is negated on the way out, so setting 20 stores -20 and reads
				// back as 20.
				if (this.SettlingExtraPay != null) return -this.SettlingExtraPay.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
                // The null marker removes every EXTRAPAY_1 link, iterating backwards for the same
                // index reason as the other clearing loops.
                if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_1) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (SettlingExtraPay != null && SettlingExtraPay.Value == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Looks for a shared absolute EXTRAPAY_1 discount with Value equal to
						// -value before creating and saving a new one.
						Discount newDisc = this.FindDiscountByValue((int) EnumDiscountType.EXTRAPAY_1, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_1;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						// Clears all EXTRAPAY_1 links first, so the linked discount replaces any
						// previous surcharge of this type.
						this.SettlingExtraPayValue = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_1, -value);
                    }
				}
			}
		}
		/// <summary>
		/// Unlinks discounts of the given type whose Value differs from exceptValue. Only absolute
		/// discounts are examined, so percentage discounts of that type stay linked.
		/// </summary>
		private void removeDiscountsOfTypeExceptValue(EnumDiscountType discType, double exceptValue)
		{
			for (int i = this.ProductInDiscounts.Count - 1; i >= 0; i--)
			{
                if (this.ProductInDiscounts[i].Discount.IsAbsolute && this.ProductInDiscounts[i].Discount.DiscountType == (int)discType && this.ProductInDiscounts[i].Discount.Value != exceptValue)
				{
					this.ProductInDiscounts.RemoveAt(i);
				}
			}
		}
		/// <summary>
		/// Same as removeDiscountsOfTypeExceptValue, but compares ValueWithVat.
		/// </summary>
		private void removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType discType, double exceptValueWithVat)
		{
			for (int i = this.ProductInDiscounts.Count - 1; i >= 0; i--)
			{
                if (this.ProductInDiscounts[i].Discount.IsAbsolute && this.ProductInDiscounts[i].Discount.DiscountType == (int)discType && this.ProductInDiscounts[i].Discount.ValueWithVat != exceptValueWithVat)
				{
					this.ProductInDiscounts.RemoveAt(i);
				}
			}
		}

		public double SettlingExtraPayValueWithVat
		{
			get 
			{ 
				// Negates the stored amount including VAT, matching SettlingExtraPayValue.
				if (this.SettlingExtraPay != null) return -this.SettlingExtraPay.ValueWithVat; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
                if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_1) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (SettlingExtraPay != null && SettlingExtraPay.ValueWithVat == (-value)) 
						createNewDisc = false;
					if (createNewDisc)
					{
						// Searches shared EXTRAPAY_1 discounts by their amount including VAT; a
						// new one gets ValueWithVat set to -value.
						Discount newDisc = this.FindDiscountByValueWithVat((int) EnumDiscountType.EXTRAPAY_1, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_1;
							newDisc.ValueWithVat = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.SettlingExtraPayValueWithVat = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_1, -value);
                    }
				}
			}
		}
		#endregion

		#region pouze dodrzen puvodni abysme nemliy v zakaznickych povolenych rezimech. te by meli kopcovat prvni 4 moznosti.
		/// <summary>
		/// Returns the first EXTRAPAY_3 link in collection order. The percent, value and VAT
		/// setters below all work on this one type.
		/// </summary>
		internal Discount UserExtraPay1
		{
			get
			{
				for (int i = 0; i < this.ProductInDiscounts.Count; i++)
				{
					if (this.ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_3)
					{
						return this.ProductInDiscounts[i].Discount;
					}
				}
				return null; 
			}
		}
		/// <summary>
		/// Unlike the amount setters, 0 also clears the surcharge, because a zero percentage would
		/// add nothing.
		/// </summary>
		public double UserExtraPay1Percent
		{
			get 
			{ 
				if (this.UserExtraPay1 != null) return this.UserExtraPay1.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE || value == 0)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_3) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					// The current surcharge is treated as unchanged when its stored Value already
					// equals -value.
					if (UserExtraPay1 != null && UserExtraPay1.Value == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Percent surcharges are found among non-absolute discounts. For 10, a
						// match needs Value -10, and a new one is labelled "Příplatek 10 %".
						Discount newDisc = this.FindDiscountByPercent((int) EnumDiscountType.EXTRAPAY_3, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_3;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString() + " %";
							newDisc.IsAbsolute = false;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						// Clearing goes through UserExtraPay1Value, which removes every EXTRAPAY_3
						// link, absolute or percentage, before the percentage discount is added.
						this.UserExtraPay1Value = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        // removeDiscountsOfTypeExceptValue only examines absolute discounts, so
                        // this branch unlinks absolute EXTRAPAY_3 entries that differ from -value.
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_3, -value);
                    }
				}
			}
		}
		/// <summary>
		/// The getter is the same as UserExtraPay1Percent's, so it returns the stored Value whether
		/// the linked discount is absolute or a percentage.
		/// </summary>
		public double UserExtraPay1Value
		{
			get 
			{ 
				if (this.UserExtraPay1 != null) return this.UserExtraPay1.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_3) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay1 != null && UserExtraPay1.Value == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Looks for a shared absolute EXTRAPAY_3 discount with Value -value. A new
						// one is created absolute and without the percent sign in its label.
						Discount newDisc = this.FindDiscountByValue((int) EnumDiscountType.EXTRAPAY_3, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_3;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.UserExtraPay1Value = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_3, -value);
                    }
				}
			}
		}
		/// <summary>
		/// Returns the first EXTRAPAY_3 discount's amount including VAT, or the null marker when
		/// there is none.
		/// </summary>
		public double UserExtraPay1ValueWithVat
		{
			get 
			{ 
				if (this.UserExtraPay1 != null) return this.UserExtraPay1.ValueWithVat; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_3) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay1 != null && UserExtraPay1.ValueWithVat == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Searches by ValueWithVat, and a created discount gets ValueWithVat set
						// to -value.
						Discount newDisc = this.FindDiscountByValueWithVat((int) EnumDiscountType.EXTRAPAY_3, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_3;
							newDisc.ValueWithVat = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.UserExtraPay1ValueWithVat = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_3, -value);
                    }
				}
			}
		}

		/// <summary>
		/// Returns the first EXTRAPAY_4 link in collection order, shared by the three UserExtraPay2
		/// setters.
		/// </summary>
		internal Discount UserExtraPay2
		{
			get
			{
				for (int i = 0; i < this.ProductInDiscounts.Count; i++)
				{
					if (this.ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_4)
					{
						return this.ProductInDiscounts[i].Discount;
					}
				}
				return null; 
			}
		}
		public double UserExtraPay2Percent
		{
			get 
			{ 
				if (this.UserExtraPay2 != null) return this.UserExtraPay2.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				// Both the null marker and 0 unlink every EXTRAPAY_4 discount.
				if (value == DBEngine.DOUBLE_NULL_VALUE || value == 0)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_4) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay2 != null && UserExtraPay2.Value == value) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Percent lookup among non-absolute EXTRAPAY_4 discounts with Value
						// -value. A new discount is labelled with a trailing " %".
						Discount newDisc = this.FindDiscountByPercent((int) EnumDiscountType.EXTRAPAY_4, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_4;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString() + " %";
							newDisc.IsAbsolute = false;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						// Unlinks every EXTRAPAY_4 discount through the value setter before adding
						// the percentage one.
						this.UserExtraPay2Value = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_4, -value);
                    }
				}
			}
		}
		public double UserExtraPay2Value
		{
			get 
			{ 
				if (this.UserExtraPay2 != null) return this.UserExtraPay2.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_4) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay2 != null && UserExtraPay2.Value == value) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Absolute EXTRAPAY_4 lookup by Value -value; a new discount is saved
						// before it is linked.
						Discount newDisc = this.FindDiscountByValue((int) EnumDiscountType.EXTRAPAY_4, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_4;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.UserExtraPay2Value = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_4, -value);
                    }
				}
			}
		}
		public double UserExtraPay2ValueWithVat
		{
			get 
			{ 
				if (this.UserExtraPay2 != null) return this.UserExtraPay2.ValueWithVat; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_4) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay2 != null && UserExtraPay2.ValueWithVat == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Absolute EXTRAPAY_4 lookup by ValueWithVat equal to -value.
						Discount newDisc = this.FindDiscountByValueWithVat((int) EnumDiscountType.EXTRAPAY_4, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_4;
							newDisc.ValueWithVat = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.UserExtraPay2ValueWithVat = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_4, -value);
                    }
				}
			}
		}

		/// <summary>
		/// Returns the first EXTRAPAY_5 link in collection order, shared by the three UserExtraPay3
		/// setters.
		/// </summary>
		internal Discount UserExtraPay3
		{
			get
			{
				for (int i = 0; i < this.ProductInDiscounts.Count; i++)
				{
					if (this.ProductInDiscounts[i].Discount.DiscountType == (int)EnumDiscountType.EXTRAPAY_5)
					{
						return this.ProductInDiscounts[i].Discount;
					}
				}
				return null; 
			}
		}
		public double UserExtraPay3Percent
		{
			get 
			{ 
				if (this.UserExtraPay3 != null) return this.UserExtraPay3.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				// Both the null marker and 0 unlink every EXTRAPAY_5 discount.
				if (value == DBEngine.DOUBLE_NULL_VALUE || value == 0)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_5) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay3 != null && UserExtraPay3.Value == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Non-absolute EXTRAPAY_5 lookup by Value -value; for 5 a new discount is
						// labelled "Příplatek 5 %".
						Discount newDisc = this.FindDiscountByPercent((int) EnumDiscountType.EXTRAPAY_5, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_5;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString() + " %";
							newDisc.IsAbsolute = false;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						// Clears all EXTRAPAY_5 links through the value setter, so only the found
						// or new discount stays linked.
						this.UserExtraPay3Value = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_5, -value);
                    }
				}
			}
		}
		public double UserExtraPay3Value
		{
			get 
			{ 
				if (this.UserExtraPay3 != null) return this.UserExtraPay3.Value; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_5) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay3 != null && UserExtraPay3.Value == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Absolute EXTRAPAY_5 lookup by Value -value before a new discount is
						// created.
						Discount newDisc = this.FindDiscountByValue((int) EnumDiscountType.EXTRAPAY_5, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_5;
							newDisc.Value = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.UserExtraPay3Value = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValue(EnumDiscountType.EXTRAPAY_5, -value);
                    }
				}
			}
		}
		public double UserExtraPay3ValueWithVat
		{
			get 
			{ 
				if (this.UserExtraPay3 != null) return this.UserExtraPay3.ValueWithVat; else return DBEngine.DOUBLE_NULL_VALUE; 
			}
			set 
			{
				if (value == DBEngine.DOUBLE_NULL_VALUE)
				{
					for (int i = this.ProductInDiscounts.Count-1; i >= 0; i--)
					{
						if (this.ProductInDiscounts[i].Discount.DiscountType == (int) EnumDiscountType.EXTRAPAY_5) {
							this.ProductInDiscounts.RemoveAt(i);
		                }			
					}
				}
                else
				{
					bool createNewDisc = true;
					if (UserExtraPay3 != null && UserExtraPay3.ValueWithVat == (-value)) 
						createNewDisc = false;
					if (createNewDisc )
					{
						// Absolute EXTRAPAY_5 lookup by ValueWithVat equal to -value.
						Discount newDisc = this.FindDiscountByValueWithVat((int) EnumDiscountType.EXTRAPAY_5, -value);
						if (newDisc == null)
						{
							newDisc = _BusinessCore.CreateDiscount();
							newDisc.DiscountType = (int) EnumDiscountType.EXTRAPAY_5;
							newDisc.ValueWithVat = -value;
							newDisc.TextID = "Příplatek " + value.ToString();
							newDisc.IsAbsolute = true;
							newDisc.CustomerDiscount = true; 
							newDisc.Save();
						}
						this.UserExtraPay3ValueWithVat = DBEngine.DOUBLE_NULL_VALUE;
						this.AddDiscount(newDisc);
					} else {
                        this.removeDiscountsOfTypeExceptValueWithVat(EnumDiscountType.EXTRAPAY_5, -value);
                    }
				}
			}
		}
		#endregion

		/// <summary>
		/// Searches all stored discounts of the type, not only this product's links. It returns the
		/// first absolute one whose ValueWithVat exactly equals value, or null when there is none.
		/// </summary>
		public Discount FindDiscountByValueWithVat(int discountType, double value)
		{
			DiscountCollection discounts = new DiscountCollection(_BusinessCore, "DiscountSelect");
			discounts.DiscountType = (EnumDiscountType) discountType;	
			for (int i = 0; i < discounts.Count; i++)
			{
				if (discounts[i].IsAbsolute && discounts[i].ValueWithVat == value)
					return discounts[i];
			}
			return null;
		}

		/// <summary>
		/// Same search as FindDiscountByValueWithVat, but it compares Value, still only among
		/// absolute discounts.
		/// </summary>
		public Discount FindDiscountByValue(int discountType, double value)
		{
			DiscountCollection discounts = new DiscountCollection(_BusinessCore, "DiscountSelect");
			discounts.DiscountType = (EnumDiscountType) discountType;	
			for (int i = 0; i < discounts.Count; i++)
			{
				if (discounts[i].IsAbsolute && discounts[i].Value == value)
					return discounts[i];
			}
			return null;
		}

		/// <summary>
		/// Counterpart for percentages: it only considers discounts whose IsAbsolute is false, and
		/// it compares Value exactly.
		/// </summary>
		public Discount FindDiscountByPercent(int discountType, double value)
		{
			DiscountCollection discounts = new DiscountCollection(_BusinessCore, "DiscountSelect");
			discounts.DiscountType = (EnumDiscountType) discountType;	
			for (int i = 0; i < discounts.Count; i++)
			{
				if (!discounts[i].IsAbsolute && discounts[i].Value == value)
					return discounts[i];
			}
			return null;
		}

		/// <summary>
		/// Returns ValidSince of the loaded action discount, or the database DateTime null marker
		/// when the product has none.
		/// </summary>
		public DateTime ActionDiscountValidFrom
		{
			get
			{
				if (ActionDiscount != null)
					return _ActionDiscount.ValidSince;
				return DBEngine.DATETIME_NULL_VALUE;
			}
			set
			{
				// Like ActionDiscountValue, a non-null date creates the action discount. Setting
				// the null marker on a product without one changes nothing.
				if ((ActionDiscount == null) && (value != DBEngine.DATETIME_NULL_VALUE))
					_ActionDiscount = AddActionDiscount();
				if (_ActionDiscount != null)
					_ActionDiscount.ValidSince = value;
			}
		}

		/// <summary>
		/// Reads and writes ValidThru of the action discount, with the same create-on-non-null rule
		/// as ActionDiscountValidFrom.
		/// </summary>
		public DateTime ActionDiscountValidTo
		{
			get
			{
				if (ActionDiscount != null)
					return _ActionDiscount.ValidThru;
				return DBEngine.DATETIME_NULL_VALUE;
			}
			set
			{
				if ((ActionDiscount == null) && (value != DBEngine.DATETIME_NULL_VALUE))
					_ActionDiscount = AddActionDiscount();
				if (_ActionDiscount != null)
					_ActionDiscount.ValidThru = value;
			}
		}

		/// <summary>
		/// Returns the product's existing action discount if there is one, otherwise links a new
		/// ACTION discount. Either way the result is cached in _ActionDiscount.
		/// </summary>
		public Discount AddActionDiscount()
		{
			Discount result = ProductInDiscounts.FindActionDiscount();
			if (result == null)
			{
				// Unlike the surcharge setters, the new action discount is not saved here; it is
				// only linked through AddDiscount.
				result = new Discount(_BusinessCore);
				result.DiscountType = (int) EnumDiscountType.ACTION;
				AddDiscount(result);
			}
			_ActionDiscount = result;
			return result;
		}

		public double VatRateValue
		{
			get
			{
                // Starts from the null marker, which is returned when the product has no VAT rate
                // or the rate has no entry for the active VAT country.
                double result = DBEngine.DOUBLE_NULL_VALUE;
				Country vatCountry = _BusinessCore.PriceModule.ActiveVatCountry;
				if (this.VATRate != null)
				{
					// A VAT rate can hold several country rates, and the one for the price
					// module's active VAT country is chosen.
					CountryVATRate countryVatRate = this.VATRate.CountryVATRates.FindValueByCountry(vatCountry.IDCountry);
					if (countryVatRate != null)
						result = countryVatRate.Rate;
				}

				return result;
			}
			set
			{
				// The null marker is ignored, so this setter never clears the VAT rate.
				if (value != DBEngine.DOUBLE_NULL_VALUE)
				{
					// Nothing is written when the current country rate already equals value, which
					// avoids a database call for an unchanged rate.
					if (this.VatRateValue != value)
					{
						SqlParameter[] parameters = new SqlParameter[2];
						parameters[0] = new SqlParameter("@Rate", value);
						parameters[1] = new SqlParameter("@Country", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry);
						
						// The stored procedure receives the rate and the active country's ID and
						// returns the ID of a matching VAT rate, or null when none exists.
						Object ind = _BusinessCore.DBEngineMod.ExecuteScalar("sp_Exist_VatRate", CommandType.StoredProcedure, "sp_Exist_VatRate", parameters);
						if (ind == null)
						{
							VATRate newItem = new VATRate(_BusinessCore);
							// A new VAT rate is described by its number, for example 21 becomes
							// "21 %". It gets a country rate for the active VAT country and is
							// saved before it is assigned.
							newItem.Description = value.ToString() + " %";
							CountryVATRate newCrVATR = newItem.AddVatRateForCountry(_BusinessCore.PriceModule.ActiveVatCountry);
							newCrVATR.Rate = value;
							newItem.Save();
							this.VATRate = newItem;
						} else {
							// An existing VAT rate is linked by assigning its ID directly, not
							// through the VATRate setter.
							IDVATRate = Convert.ToInt32(ind);
						}
					}
				}
			}
		}
        internal ProductInDiscount AddDiscount(Discount inDiscount)
		{
            // zakaznicka sleva v pridavani a odebirani
			inDiscount.AddDiscountToCustomer();
			// When an equal discount is already linked, as judged by Discount.Compare, the
			// existing link is returned and no duplicate is added. AddDiscountToCustomer above
			// still runs in that case.
			for(int i = 0; i < ProductInDiscounts.Count; i++)
				if (inDiscount.Compare(ProductInDiscounts[i].Discount))
					return ProductInDiscounts[i];
			// The new link points from this product to the discount and is appended to
			// ProductInDiscounts, which is what the accessors above search.
			ProductInDiscount productInDiscount = new ProductInDiscount(_BusinessCore, this, inDiscount, true);
			ProductInDiscounts.Add(productInDiscount);
            return productInDiscount;
		}

		public void RemoveActionDiscount()
		{
			// Removal uses the link's CollectionIndex, and the cached action discount is reset so
			// the next read searches again.
			ProductInDiscount pid = ProductInDiscounts.FindActionProductDiscount();
			if (pid != null)
			{
				ProductInDiscounts.Remove(pid.CollectionIndex);
				_ActionDiscount = null;
			}
		}

		public Discount DiscountToRecommendedPrice
		{
			get
			{
				// Delegates to ProductInDiscounts to find the MARGINTORECOMMENDEDPRICE discount;
				// nothing is cached here.
				return ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
			}
		}
    }
	//-----------------------------------------------------------------------------------------
}
//-----------------------------------------------------------------------------------------
