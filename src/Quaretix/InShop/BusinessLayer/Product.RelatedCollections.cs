/*
 * Extends the Product business object with its discount entries, related collections,
 * catalogue-number loading, price figures and save/delete behaviour. Most related collections are
 * created on first access, bound to the business core and to this product, and filled from all
 * items when the core runs in ExchangeAllMode. Discount-backed values use int.MinValue as "no
 * value": assigning a real number creates the entry, and assigning int.MinValue removes it. Delete
 * takes its snapshots of inlevels and property usage before base.Delete runs, then feeds them to
 * level tracking and the precalculated counts. When a special product import is active, it
 * supplies the supplier during XML loading, and Save skips products of other suppliers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Modules.PriceModule;
using System.Xml;

namespace Quaretix.InShop.BusinessLayer
{
public partial class Product: ISObjectBase
{
			/// <summary>
			/// Held apart from the product's collections, so PrepareForUpdate has to call
			/// PrepareForUpdate on it explicitly.
			/// </summary>
			private Discount _ActionDiscount = null;

			/// <summary>
			/// Wraps the recommended-price discount as a plain number, with int.MinValue meaning
			/// that no such discount exists.
			/// </summary>
			public double DiscountToRecommendedPriceValue
			{
				get
				{
          if (DiscountToRecommendedPrice != null)
            return DiscountToRecommendedPrice.Value;
					else
						return int.MinValue;
				}
				set
				{
					// Setter cases: with no discount, 5 creates one with Value 5 and int.MinValue
					// changes nothing; with a discount, int.MinValue removes it and 5 overwrites
					// its Value.
					if (DiscountToRecommendedPrice == null)
					{
						if (value != int.MinValue)
						{
              Discount d = this.AddDiscountToRecommendedPrice();
              d.Value = value;
						}
					}
					else
					{
						if (value == int.MinValue)
						{
              RemoveDiscountToRecommendedPrice();
						}

						else
              DiscountToRecommendedPrice.Value = value;
					}
				}
			}

			/// <summary>
			/// Returns the existing MARGINTORECOMMENDEDPRICE entry when FindDiscount yields one, so
			/// repeated calls never add a second entry of that type.
			/// </summary>
			public Discount AddDiscountToRecommendedPrice()
			{
				Discount d = ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
				if (d == null)
				{
					d = new Discount(this._BusinessCore);
					d.DiscountType = (short)EnumDiscountType.MARGINTORECOMMENDEDPRICE;
					AddDiscount(d);
				}

				return d;
			}
			public void RemoveDiscountToRecommendedPrice()
			{
				// A negative index from FindProductDiscountIndex means no such entry, and the
				// method then does nothing.
				int i = ProductInDiscounts.FindProductDiscountIndex(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
				if (i > -1)
				{
					ProductInDiscounts.Remove(i);
				}
			}
			public Discount MarginToBuyingPrice
			{
				get
				{
          return ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
				}
			}
			/// <summary>
			/// Follows the same rules as DiscountToRecommendedPriceValue, but for the
			/// MARGINTOBUYINGPRICE entry.
			/// </summary>
			public double MarginToBuyingPriceValue
			{
				get
				{
          if (MarginToBuyingPrice != null)
            return MarginToBuyingPrice.Value;
					else
						return int.MinValue;
				}
				set
				{
					if (MarginToBuyingPrice == null)
					{
						if (value != int.MinValue)
						{
              Discount d = this.AddMarginToBuyingPrice();
              d.Value = value;
						}
					}
					else
					{
						if (value == int.MinValue)
						{
              RemoveMarginToToBuyingPrice();
						}

						else
              MarginToBuyingPrice.Value = value;
					}
				}
			}

			/// <summary>
			/// Find-or-create for MARGINTOBUYINGPRICE, following the same pattern as
			/// AddDiscountToRecommendedPrice.
			/// </summary>
			public Discount AddMarginToBuyingPrice()
			{
				Discount d = ProductInDiscounts.FindDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
				if (d == null)
				{
					d = new Discount(this._BusinessCore);
					d.DiscountType = (short)EnumDiscountType.MARGINTOBUYINGPRICE;
					AddDiscount(d);
				}

				return d;
			}
			public void RemoveMarginToToBuyingPrice()
			{
				int i = ProductInDiscounts.FindProductDiscountIndex(EnumDiscountType.MARGINTOBUYINGPRICE);
				if (i > -1)
				{
					ProductInDiscounts.Remove(i);
				}
			}

			/// <summary>
			/// Unlike the other two discount types, this one has no numeric wrapper property, so
			/// callers work with the Discount object directly.
			/// </summary>
			public Discount MinimalMarginToBuyingPrice
			{
				get
				{
          return ProductInDiscounts.FindDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
				}
			}

			/// <summary>
			/// Find-or-create for MINIMALMARGINTOBUYINGPRICE.
			/// </summary>
			public Discount AddMinimalMarginToBuyingPrice()
			{
				Discount d = ProductInDiscounts.FindDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
				if (d == null)
				{
					d = new Discount(this._BusinessCore);
					d.DiscountType = (short)EnumDiscountType.MINIMALMARGINTOBUYINGPRICE;
					AddDiscount(d);
				}

				return d;
			}
			public void RemoveMinimalMarginToToBuyingPrice()
			{
				int i = ProductInDiscounts.FindProductDiscountIndex(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
				if (i > -1)
				{
					ProductInDiscounts.Remove(i);
				}
			}

			[ExchangeAttrs(false, "Product")]
			public ProductPropertyRefinementCollection ProductPropertyRefinements
			{
				get
				{
					// Created once and cached. In ExchangeAllMode it reads from all items straight
					// away, with no Selectable filter.
					if(_ProductPropertyRefinements == null)
					{
						_ProductPropertyRefinements = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements",this);
						if (_BusinessCore.ExchangeAllMode) _ProductPropertyRefinements.ReadFromAllItems();
					}
					return _ProductPropertyRefinements;
				}
				set
				{
					_ProductPropertyRefinements = value;
				}
			}

			/// <summary>
			/// Backs ProductParameters, which is built on the same "ProductPropertyRefinements"
			/// name as the other two refinement views.
			/// </summary>
			private ProductPropertyRefinementCollection _ProductParameters = null;

			[DefaultPropertyValue(PropertyName = "Selectable", Value = false)]
			[ExchangeAttrs(false, "Product")]
			public ProductPropertyRefinementCollection ProductParameters
			{
				get
				{
					if (_ProductParameters == null)
					{
						// Differs from SelectableProps only by the current-language restriction,
						// Selectable = false, and ReadFromAllItems(false) in exchange-all mode.
						_ProductParameters = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements", this);
            _ProductParameters.DynamicSql.ForCurrentLang = true;
						_ProductParameters.Selectable = false;
						if (_BusinessCore.ExchangeAllMode) _ProductParameters.ReadFromAllItems(false);
					}

					return _ProductParameters;
				}
				set
				{
					_ProductParameters = value;
				}
			}

			private GroupVariablePropertyCollection _GroupVariableParameters = null;

			[ExchangeAttrs(false, "Product")]
			public GroupVariablePropertyCollection GroupVariableParameters
			{
				get
				{
					if (_GroupVariableParameters == null)
					{
						_GroupVariableParameters = new GroupVariablePropertyCollection(_BusinessCore, "GroupVariablePropertyCollection", this);
						// Restricts the dynamic SQL to rows whose "Selectable" constraint equals
						// 0. The filter is added only once, because this block runs only while the
						// field is null.
						WhereFilterValue filter = _GroupVariableParameters.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Selectable"));
						filter.Value = 0;
						filter.CompareOperator = EnumCompareOperator.ISEQUAL;
					}

					return _GroupVariableParameters;
				}
			}

			private ProductPropertyRefinementCollection _SelectableProps = null;

			[ExchangeAttrs(false, "Product")]
			[DefaultPropertyValue(PropertyName = "Selectable", Value = true)]
			public ProductPropertyRefinementCollection SelectableProps
			{
				get
				{
					if (_SelectableProps == null)
					{
						// Same collection name as ProductParameters, but with Selectable = true
						// and ReadFromAllItems(true).
						_SelectableProps = new ProductPropertyRefinementCollection(_BusinessCore, "ProductPropertyRefinements", this);
						_SelectableProps.Selectable = true;
						if (_BusinessCore.ExchangeAllMode) _SelectableProps.ReadFromAllItems(true);
					}

					return _SelectableProps;
				}
				set
				{
					_SelectableProps = value;
				}
			}

			/// <summary>
			/// Returns the backing field as it is; unlike the neighbouring properties it never
			/// creates a collection.
			/// </summary>
			public ProductAmountPriceListCollection ProductAmountPriceLists
			{
				get
				{
					return _ProductAmountPriceLists;
				}

			}

			private Level root = null;

			/// <summary>
			/// Per-currency price caches, each starting as null.
			/// </summary>
			private Price _EndPriceForSelCurrency = null;
			private Price _PriceAForSelCurrency = null;
			private Price _PriceBForSelCurrency = null;
			private Price _PriceCForSelCurrency = null;
      private Price _ReccomendedPrice = null;
			private Price _PriceDForSelCurrency = null;
			private ProductPriceCollection _AmountPricesForSelCurrency = null;
			private AmountPriceDataList _importedAmountPrices = null;
			private PriceCollection _AmountEndPrices = null;
			private PriceCollection _AllAmountPrices = null;
			private DefaultComponentForAssemblyCollection _DefaultComponentsInGroups = null;
      private bool LevelPathAssigned = false;

			private Level _DefaultLevelForSearch = null;

			private string _Url = string.Empty;
			/// <summary>
			/// Numeric prices start at int.MinValue, the "not set" marker used throughout this
			/// class.
			/// </summary>
			private double _CataloguePrice = int.MinValue;
			private double _CataloguePriceWithVat = int.MinValue;
			private double _Price = int.MinValue;
			private double _PriceWithVat = int.MinValue;
			private string _DepartmentCodes = string.Empty;
			private string _DepartmentCategoryCodes = string.Empty;
			private bool _needRecalculateReservations = false;

			[ExchangeAttrs(false, "Product")]
			public GroupedProductCollection GroupedProducts
			{
				get
				{
					if (_GroupedProducts == null) _GroupedProducts = new GroupedProductCollection(_BusinessCore, "GroupedProducts", this);

					return _GroupedProducts;
				}
			}

			/// <summary>
			/// Reports whether Inlevels has been built, without triggering the lazy creation.
			/// </summary>
			public bool InlevelsFilled
			{
				get
				{
					return (_Inlevels != null);
				}
			}

			[ExchangeAttrs(false, "Product")]
			public GroupedWithProductCollection GroupedWithProducts
			{
				get
				{
					if (_GroupedWithProducts == null) _GroupedWithProducts = new GroupedWithProductCollection(_BusinessCore, "GroupedWithProducts", this);

					return _GroupedWithProducts;
				}
			}

			[ExchangeAttrs(false, "Product")]
			public InlevelsCollection Inlevels
			{
				get
				{
					if (this._Inlevels == null)
					{
						// The field is typed as InlevelsCollection but built as
						// InlevelsCollectionForProduct, hence the cast on the next line.
						_Inlevels = new InlevelsCollectionForProduct(_BusinessCore, "InLevelsForProduct", this);
						if (_BusinessCore.ExchangeAllMode) (_Inlevels as InlevelsCollectionForProduct).ReadFromAllItems();
            // The snapshot is taken right after loading, before callers can change the collection.
            // It gives Delete and count updates the product's original levels.
            if (_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts)
            {
              _prevInlevels = getInlevelList(_Inlevels);
            }
					}
					return (this._Inlevels);
				}
				set
				{
					_Inlevels = value;
				}
			}

			/// <summary>
			/// Returns the distinct levels in their first-seen order. Example: entries with IDLevel
			/// 5, 9, 5 yield the Level objects for 5 and 9.
			/// </summary>
			private List<Level> getInlevelList(InlevelsCollection inlevels)
			{
				List<Level> prevInlevels = new List<Level>();
				Dictionary<int, bool> ins = new Dictionary<int, bool>();
				for (int ix=0; ix<inlevels.Count; ix++)
				{
					int idLevel = inlevels[ix].IDLevel;
					Level l = inlevels[ix].Level;
					if (!ins.ContainsKey(idLevel))
					{
						prevInlevels.Add(l);
						ins.Add(idLevel, true);
					}
				}
				return prevInlevels;
			}

			public OrderedProductCollection OrderedProducts
			{
				get
				{
					return _OrderedProducts;
				}
			}

		private DefaultComponentForCompGroupCollection related_DefaultComponentForCompGroups
		{
			get
			{
				return _DefaultComponentForCompGroups;
			}
		}

			[ExchangeAttrs(false, "Product")]
			public AlternateProductCollection AlternateProducts
			{
				get
				{
					if(_AlternateProducts == null) _AlternateProducts = new AlternateProductCollection(_BusinessCore, "AlternateProducts", this);

					return _AlternateProducts;
				}
			}

			[ExchangeAttrs(false, "Product")]
			public AlternateToProductCollection AlternateToProducts
			{
				get
				{
					if(_AlternateToProducts == null) _AlternateToProducts = new AlternateToProductCollection(_BusinessCore, "AlternateProducts", this);

					return _AlternateToProducts;
				}
			}

		private ComponentInComponentGroupCollection ComponentInComponentGroups
		{
			get
			{
				return _ComponentInComponentGroups;
			}
		}

		private BookmarkedProductCollection BookmarkedProducts
		{
			get
			{
				return _BookmarkedProducts;
			}
		}

		/// <summary>
		/// Looks up the VAT rate of the active VAT country that matches this product's IDVATRate.
		/// </summary>
		public CountryVATRate GetActiveVatRateForProduct()
		{
      return _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
		}
		public Currency GetDefaultCurrency()
		{
			// int.MinValue in IDCurrency means no currency is assigned, and the price module's
			// DefaultCurrency is used instead.
			if (IDCurrency != int.MinValue) return (Currency)_BusinessCore.PriceModule.Currencies.FindByPrimaryKey(IDCurrency);
			else return _BusinessCore.PriceModule.DefaultCurrency;
		}

		[ExchangeAttrs(true, "ProductAssembly")]
		public ComponentOfProductCollection ComponentOfProducts
		{
			get
			{
				if(_ComponentOfProducts == null) _ComponentOfProducts = new ComponentOfProductCollection(_BusinessCore, "ComponentsOfProducts", this);

				return _ComponentOfProducts;
			}
		}

		[ExchangeAttrs(false, "ProductAssembly")]
		public ComponentGroupForProductCollection ComponentGroupForProducts
		{
			get
			{
        if (_ComponentGroupForProducts == null)
           _ComponentGroupForProducts = new ComponentGroupForProductCollection(_BusinessCore, "ComponenntGroupForProduct", this);

        // For any type other than ASSEMBLY or CONFIGURABLEASSEMBLY, every read clears the
        // collection and sets ManuallyFilled, so callers see it empty.
        if (this.Type != (short)EnumProductType.ASSEMBLY && this.Type != (short)EnumProductType.CONFIGURABLEASSEMBLY) {
          this._ComponentGroupForProducts.Clear();
          _ComponentGroupForProducts.ManuallyFilled = true;
        }

				return _ComponentGroupForProducts;
			}
			set
			{
				_ComponentGroupForProducts = value;
			}
		}

		/// <summary>
		/// Returns the existing link when one has the same IDComponentGroup, so a group is linked
		/// at most once. Each access goes through the getter above, including its type check.
		/// </summary>
		public ComponentGroupForProduct AddComponentGroup(ComponentGroup ComponentGroup)
		{
			for (int pos = 0; pos < this.ComponentGroupForProducts.Count; pos++)
			{
				if (this.ComponentGroupForProducts[pos].IDComponentGroup == ComponentGroup.IDComponentGroup)
					return this.ComponentGroupForProducts[pos];
			}
			ComponentGroupForProduct item = new ComponentGroupForProduct(_BusinessCore, this, ComponentGroup, true);
			this.ComponentGroupForProducts.Add(item);
      
			return item;
		}

    /// <summary>
    /// Reuses the attributes whose Language and ProductBase both compare equal, and creates new
    /// ones only when none match.
    /// </summary>
    public BaseBusinessObject AddNewProductAttrs(Language inLanguage)
		{
			ProductBaseLangAttrs attrs = null;
			for (int i = 0; i < this.ProductLangAttrs.Count; i++)
			{
				if (this.ProductLangAttrs[i].Language.Compare( inLanguage ) && this.ProductLangAttrs[i].ProductBase.Compare(this.ProductBase))
				{
					attrs = this.ProductLangAttrs[i];
					break;
				}
			}
			if (attrs == null)
			{
				attrs = new ProductBaseLangAttrs(this._BusinessCore, this.ProductBase, inLanguage, true);
				this.ProductLangAttrs.Add(attrs);
				// A newly created entry becomes the ProductBase's selected attributes only when
				// its language is the core's active language; an existing match leaves the
				// selection as it is.
				if (this._BusinessCore.ActiveLanguage != null)
				{
					if (inLanguage.IDLanguage == this._BusinessCore.ActiveLanguage.IDLanguage)
					{
						this._ProductBase.SelectedProductLangAttrs = attrs;
					}
				}
			}
			return attrs;
		}

		public ProductBaseLangAttrs GetProductLangAttrs(int IDLanguage)
		{
			// Inside a level listing, the parent's query collection is reused. It is fetched again
			// only when missing or loaded for another language, and IDQueryLanguage is updated so
			// the next call for the same language skips the fetch.
			if (this.ParentCollection is LevelCollection)
			{
				SubQueryPageCollection collection = ((ProductCollection)this.ParentCollection).QueryCollectionLang;
				int lng = ((ProductCollection)this.ParentCollection).IDQueryLanguage;
				if (collection == null || IDLanguage != lng)
				{
					collection = ((ProductCollection)this.ParentCollection).GetProductLangs(IDLanguage);
					((ProductCollection)this.ParentCollection).IDQueryLanguage = IDLanguage;
				}
				// Entries are matched by this product's CollectionIndex in the parent. Any other
				// result type gives null.
				object result = collection.FindValueByID(this.CollectionIndex, string.Empty);
				if (result != null && result is ProductBaseLangAttrs)
				{
					return (ProductBaseLangAttrs)result;
				}
				else
					return null;
			}
			else return this.ProductLangAttrs.FindValueByLanguage(IDLanguage);
		}

		[ExchangeAttrs(true, "ProductBase", "ProductBase")]
		public ProductBaseLangAttrsCollection LanguageAttrs
		{
			get
			{
				return this.ProductLangAttrs;
			}
		}

		[ExchangeAttrs(true, "ISObject", "ISObject")]
		public URLReferenceCollection ProductFiles
		{
			get
			{
				// These URL collections are kept on the ISObject; the product only exposes them
				// under its own names.
				return this.ISObject.OtherUrlReferences;
			}
			set
			{
				this.ISObject.OtherUrlReferences = value;
			}
		}

		[ExchangeAttrs(true, "ISObject", "ISObject")]
		public URLReferenceCollection OtherProductFiles
		{
			get
			{
				return this.ISObject.OtherUrlReferencesWithoutGallery;
			}
			set
			{
				this.ISObject.OtherUrlReferencesWithoutGallery = value;
			}
		}

		[DefaultPropertyValue(PropertyName = "Usage", Value = (short)URLReference.EnumUrlReferenceUsage.GALLERY)]
		[ExchangeAttrs(true, "ISObject", "ISObject")]
		public URLReferenceCollection GalleryPictures
		{
			get
			{
				return this.ISObject.GalleryPictures;
			}
			set
			{
				this.ISObject.GalleryPictures = value;
			}
		}

		[DefaultPropertyValue(PropertyName = "Protected", Value = true)]
		[ExchangeAttrs(true, "ISObject", "ISObject")]
		public URLReferenceCollection ProtectedFiles
		{
			get
			{
				return this.ISObject.ProtectedUrlReferences;
			}
			set
			{
				this.ISObject.ProtectedUrlReferences = value;
			}
		}

		/// <summary>
		/// Created with the instance and returned by the Attributes override.
		/// </summary>
		private Quaretix.InShop.MicroCore.Catalogue.Products.ProductAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Products.ProductAttributes();

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Catalogue.Products.Product;
		}

		protected override string GetPrimaryKeyLabelLower()
		{
						// Memoized: the base value is computed once and then reused, though an
						// empty base result is computed again on every call.
						if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
			_primaryKeyLabelLower =  base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}


		private ProductAssembly _ProductAssembly = null;

		private int _prevIDManufacturer = 0;
		private bool _IsManufacturerChanged = false;

		private bool _IsHiddenChanged = false;
		private bool _IsForbiddenChanged = false;

		private double _NewStoreAmount = int.MinValue;
		private bool _NewStoreAmountSet = false;
		private DateTime _NewStoreDatum = DBEngine.DATETIME_NULL_VALUE;
		private bool _NewStoreDatumSet = false;

		public Product(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}

		public Product(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.PRODUCT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			// A fresh ProductBase is attached only when the base constructor leaves the object in
			// the INSERTED state.
			if (_SaveState == EnumSaveState.INSERTED) _ProductBase = new ProductBase(inBusinessCore);
		}

		internal Product(BusinessCore inBusinessCore, int PrimaryKey, Language Language) : base(inBusinessCore, PrimaryKey, Language)
		{
		}

		public Product(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		public Product(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
		{
		}

		public Product(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.PRODUCT, inBusinessCore)
		{
			_ProductBase = new ProductBase(inBusinessCore);
		}

		/// <summary>
		/// _BusinessCore has to be set before LoadByCatalogueNumber, because the cache and module
		/// lookups go through it.
		/// </summary>
		internal Product(BusinessCore inBusinessCore, string CatalogueNumber)
		{
			_BusinessCore = inBusinessCore;
			LoadByCatalogueNumber(CatalogueNumber);
		}

		protected void LoadByCatalogueNumber(string CatalogueNumber)
		{
			// Tries the cached primary key first. On a hit the product loads through
			// LoadByPrimaryKey; on a miss it reads by catalogue number and caches both the key and
			// the data.
			int primaryKey = LoadPrimaryKeyForCatalogueNumberFromCache(CatalogueNumber);
			if (primaryKey == int.MinValue)
			{
				BaseData data = AssignDataToMicroCore();
				ProductModule module = _BusinessCore.MicroCore.Catalogue.Products.Product;
				SimpleProcedure procedure = GetProcedure("CatalogueNumber");
				RESULT_STATE state = module.ReadProductByCatalogueNumber(CatalogueNumber, ref data, procedure.SqlName);
				// Any result other than OK is turned into an exception by the business core, so no
				// partly loaded object is returned.
				if (state == RESULT_STATE.OK)
				{
					data.Data.Tables = procedure.MappedTables;
					_Prefix = BaseBusinessObject.GetDataPrefix(data);
					SetPrimaryKey(data.Data);
					SavePrimaryKeyForCatalogueNumberToCache();
					SaveDataToCache(data.Data);
				}
				else throw _BusinessCore.GetExceptionByResult(state);
			}
			else LoadByPrimaryKey(primaryKey);
		}

		protected void SavePrimaryKeyForCatalogueNumberToCache()
		{
			// The key is built from the upper-cased full type name, for example
			// "$$__QUARETIX.INSHOP.BUSINESSLAYER.PRODUCT_ByCatalogueNumber_&_", and has to match
			// the key built in LoadPrimaryKeyForCatalogueNumberFromCache.
			string key = GetType().ToString().ToUpper();
			key = string.Format("$$__{0}_ByCatalogueNumber_&_", key);
			// Stored under the object's CatalogueNumber property and expires twenty minutes after
			// being added.
			_BusinessCore.Cache.Add(key, CatalogueNumber, Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
		}

		protected int LoadPrimaryKeyForCatalogueNumberFromCache(string CatalogueNumber)
		{
			string key = GetType().ToString().ToUpper();
			key = string.Format("$$__{0}_ByCatalogueNumber_&_", key);
			object cached = _BusinessCore.Cache.Get(key, CatalogueNumber, 0, 0, 0, 0, 0);
			// A missing entry, or one that is not an int, gives int.MinValue and sends the caller
			// to the database read.
			if (cached != null && cached is int) return (int)cached;
			else return int.MinValue;
		}

		public LevelCollection ProductLevels
		{
			get
			{
				if (_ProductLevels == null)
				{
					// Limited to the current language through its dynamic SQL.
					_ProductLevels = new ProductLevelCollection(_BusinessCore, "ProductLevels", this);
					_ProductLevels.DynamicSql.ForCurrentLang = true;
				}
				return _ProductLevels;
			}
			set
			{
				_ProductLevels = value;
			}
		}

		public bool ProductLevelsFilled
		{
			get
			{
				return (_ProductLevels != null);
			}
		}

		public bool IsInLevel(string levelUniqueID, bool withChildren)
		{
			// An unknown external ID throws EdbItmNotExists rather than returning false.
			Level level = _BusinessCore.GetLevelByExternalID(levelUniqueID);
			if (level != null)
			{
				return IsInLevel(level, withChildren);
			}
			else
			{
				throw new EdbItmNotExists();
			}
		}

		/// <summary>
		/// With withChildren, a match also counts when the target is among the ParentLevels of one
		/// of the product's levels. Example: a product in level 7 whose parents are 3 and 1 matches
		/// level 3 only when withChildren is true.
		/// </summary>
		public bool IsInLevel(Level level, bool withChildren)
		{
			foreach (Level lev in this.ProductLevels)
			{
				if (lev.IDLevel == level.IDLevel) return true;
				if (withChildren)
				{
					foreach (Level parLev in lev.ParentLevels)
					{
						if (parLev.IDLevel == level.IDLevel) return true;
					}
				}
			}
			return false;
		}

    public bool IsAssembly
    {
      get
      {
        return Type == (short)EnumProductType.ASSEMBLY || Type == (short)EnumProductType.CONFIGURABLEASSEMBLY;
      }
    }

    public bool IsConfigurableAssembly
    {
      get
      {
        return Type == (short)EnumProductType.CONFIGURABLEASSEMBLY;
      }
    }

		#region Precalculated prices

		/// <summary>
		/// Returns the stored net end price when set. Otherwise, with a known VAT rate, CalcPrice
		/// reconciles the stored net and gross pair and its Value is returned. With no rate it
		/// returns int.MinValue.
		/// </summary>
		public double ManagerEndPrice
		{
			get
			{
				if (EndPriceValue != int.MinValue) return EndPriceValue;
				else
				{
					CountryVATRate vat = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
					if (vat == null) return int.MinValue;
          // Falls back to the price module's ActiveCurrency when the product has no Currency.
          CalcPrice total = new CalcPrice(_BusinessCore, this.Currency == null ? _BusinessCore.PriceModule.ActiveCurrency : this.Currency, vat);
					total.Value = EndPriceValue;
					total.ValueWithVat = EndPriceValueWithVat;
					total.CalculatePricesForVat(vat);
					return total.Value;
				}
			}
		}

		/// <summary>
		/// The gross counterpart of ManagerEndPrice: it returns the stored gross when set, and
		/// otherwise ValueWithVat from the reconciled CalcPrice.
		/// </summary>
		public double ManagerEndPriceWithVat
		{
			get
			{
				if (EndPriceValueWithVat != int.MinValue) return EndPriceValueWithVat;
				else
				{
					CountryVATRate vat = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
					if (vat == null) return int.MinValue;
          CalcPrice total = new CalcPrice(_BusinessCore, this.Currency == null ? _BusinessCore.PriceModule.ActiveCurrency : this.Currency, vat);
					total.Value = EndPriceValue;
					total.ValueWithVat = EndPriceValueWithVat;
					total.CalculatePricesForVat(vat);
					return total.ValueWithVat;
				}
			}
		}

		public double ManagerActionPrice
		{
			get
			{
					double result = int.MinValue;
					CountryVATRate vat = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
          CalcPrice total = new CalcPrice(_BusinessCore, this.Currency == null ? _BusinessCore.PriceModule.ActiveCurrency : this.Currency, vat);
					total.Value = EndPriceValue;
					total.ValueWithVat = EndPriceValueWithVat;
					total.CalculatePricesForVat(vat);
          // The action discount is applied only when it exists and IsValidDiscount confirms it.
          // The resulting discount amount is added to the total.
          if (ActionDiscount != null && ActionDiscount.IsValidDiscount())
          {
            CalcPrice disc = total.ApplyDiscount(ActionDiscount, vat);
            total.Add(disc);
          }

					// When a net end price is stored, the result is the net total after the
					// discount. Otherwise the net figure is returned only when the VAT rate is
					// known.
					if (this.EndPriceValue != int.MinValue) result = total.Value;
					else if (vat == null) { }
					else
					{
						result = total.Value;
					}
					return result;
			}
		}

		public double ManagerActionPriceWithVat
		{
			get
			{
					double result = int.MinValue;
					CountryVATRate vat = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
					CalcPrice total = new CalcPrice(_BusinessCore, this.Currency == null ? _BusinessCore.PriceModule.ActiveCurrency : this.Currency, vat);
					total.Value = EndPriceValue;
					total.ValueWithVat = EndPriceValueWithVat;
					total.CalculatePricesForVat(vat);
					if (ActionDiscount != null && ActionDiscount.IsValidDiscount())
					{
						CalcPrice disc = total.ApplyDiscount(ActionDiscount, vat);
						total.Add(disc);
					}

					// Mirrors ManagerActionPrice but decides by the stored gross end price and
					// returns ValueWithVat.
					if (this.EndPriceValueWithVat != int.MinValue) result = total.ValueWithVat;
					else if (vat == null) { }
					else
					{
						result = total.ValueWithVat;
					}
				return result;
			}
		}

		#endregion

		#region Upload

		public override void PrepareForUpdate()
		{
			base.PrepareForUpdate();

			if (_ActionDiscount != null)
				_ActionDiscount.PrepareForUpdate();


			root = _BusinessCore.GetLevelRoot();

			// Nove pripisovani produktu do stromu
			if ((_BusinessCore.SpecialProductImport != null) && (_BusinessCore.SpecialProductImport.IsSpecialInlevelsImport) && !LevelPathAssigned)
			{
				if (this.Inlevels.Count > 0)
				{
					Inlevels _SpecialInLevel = this.Inlevels[0];
				}
			}

		}

		public override void LoadFromXml(XmlElement element, bool IsBind, ExchConfigItem exchConfigItem)
		{
			// The import's supplier is written only when the import has one and its WriteSupplier
			// flag is set; this happens before the base XML loading runs.
			if (this._BusinessCore.SpecialProductImport != null && this._BusinessCore.SpecialProductImport.Supplier != null)
				if (this._BusinessCore.SpecialProductImport.WriteSupplier)
					this.Supplier = this._BusinessCore.SpecialProductImport.Supplier;
			base.LoadFromXml(element, IsBind, exchConfigItem);
		}

    public override void Save(bool CheckVersion)
    {
      if (this._BusinessCore.SpecialProductImport != null)
        if (this._BusinessCore.SpecialProductImport.Supplier != null)
          if (this._BusinessCore.SpecialProductImport.Supplier.IDSupplier != this.IDSupplier) { return; }								

      base.Save(CheckVersion);
    }

		#endregion

		#region Overridden methods in BaseBusinessObject

		protected override void Delete(bool ForceDelete)
		{ 
			// The save state is read before base.Delete runs.
			EnumSaveState state = this.GetTotalSaveState();

      if (_BusinessCore.TrackAffectedLevels || _BusinessCore.UpdatePrecalculatedProductCounts)
      {
        // Uses the snapshot taken when Inlevels was first loaded; if there is none, it is built
        // now, before the delete.
        if (this._prevInlevels == null) _prevInlevels = getInlevelList(this.Inlevels);
      }

      Dictionary<TwoInt, bool> prodPropInCats = null;
      Dictionary<ThreeInt, ThreeInt> prodTextInCats = null;
      if (_BusinessCore.UpdatePrecalculatedProductCounts)
      {
        // Property and text-value usage is collected while the product still exists, so the counts
        // can be decremented afterwards.
        prodPropInCats = getUsedPropertiesListInCategories();
        prodTextInCats = getUsedPropertyTextValueListInCategories();
      }

			base.Delete(ForceDelete);

			if (_BusinessCore.TrackAffectedLevels)
			{
				// Reports the levels the product was in before deletion as affected.
				_BusinessCore.AddAffectedLevels(_prevInlevels);
			}

	    if (_BusinessCore.UpdatePrecalculatedProductCounts)
	    {
	      List<Level> prevInlevels = new List<Level>();
	      // An empty list goes in as the current inlevels; the counts of the inlevels taken
	      // before the delete (_prevInlevels) are decremented, with the property and text maps.
	      UpdatePrecalculatedProductCounts(EnumSaveState.DELETED, true, prodPropInCats, prodTextInCats, prevInlevels);
	    }
		}

    public override void DisableRemovingFromCache(bool onlyInternals)
    {
      base.DisableRemovingFromCache(onlyInternals);
      // Also applied to the ProductBase, always with false whatever onlyInternals was.
      this.ProductBase.DisableRemovingFromCache(false);
    }

		#endregion




	}

}
