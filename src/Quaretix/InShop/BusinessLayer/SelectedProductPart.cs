/*
 * Wraps one product as an item with a count, chosen property values, parameters, grouped products,
 * discounts, prices and XML feed values. An item is built in code from a Product, from SQL
 * ObjectData that must contain a nested "Product" table, or from XML attributes alone. When the
 * item sits in a SelectedProductCollection, its related collections come from that parent's
 * batched subqueries, picked by CollectionIndex; otherwise they come from the product's own
 * collections. Price getters first call RecalculatePrice and then read _PartPriceValues, and the
 * discount and percentage figures are derived from those getters. In XML feed mode, GetValue
 * redirects some names to the Feed* properties or to external-service category text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The price getters of this class serve ISubItemForPriceCalc. Lazily loaded members cache
    /// their result in the fields below. For most of them the first access decides whether the data
    /// comes from the parent collection or from the product.
    /// </summary>
    public class SelectedProductPart:BaseBusinessObject,ISubItemForPriceCalc
    {
        /// <summary>
        /// Used only by DiscountToCatPriceWithVat. It rounds both VAT prices to 8 decimals before
        /// subtracting, so floating residues below that precision do not show up as a discount.
        /// </summary>
        const int MAXROUNDNUMBER = 8;

        /// <summary>
        /// One instance per item. RecalculatePrice is expected to fill it, and every part-price,
        /// catalogue-price and IsAdjusted getter reads it straight afterwards.
        /// </summary>
        protected PartPriceValues _PartPriceValues = new PartPriceValues();

        /// <summary>Objekt jehož objdoby zapouzdřuje. Nemusí vyplněn vždy. Buď se používá jeho objekt anebo _ObjectData pro XML</summary>
        protected Product _Product = null;
        /// <summary>
        /// Starts true, so the first read of SelectedPropertyValues loads the product's default
        /// property values. That read then clears the flag.
        /// </summary>
        protected bool _AssignDefaultProps = true;
        /// <summary>
        /// Set once defaults have been loaded. From then on AssignDefaultProperties cannot request
        /// another reload.
        /// </summary>
        protected bool _DefaultPropsLoaded = false;

        /// <summary>Přepočítaná doporučená cena k produktu (s DPH v aktivní měně). Škrtnutá cena v eshopu.
        /// Zajistí naplnění doporučené ceny pro aktuání měnu.</summary>
        private CalcPrice _RecomendedPrice = null;
        /// <summary>
        /// Static, so the web.config setting is read at most once and the result is shared by every
        /// instance. If the key is missing, false is used.
        /// </summary>
        private static bool? _canUseDefLangName;
        private bool CanUseDefLangName
        {
            get{
                if (!_canUseDefLangName.HasValue)
                {
                    _canUseDefLangName = BusinessCore.getBoolWebConfigSetting("Catalog.DefLangName.Enabled", false);
                }
                return _canUseDefLangName.Value;
            }
        }

        /// <summary>
        /// Lazily built by SelectedPropertyValues and never replaced afterwards; only its contents
        /// are cleared and refilled.
        /// </summary>
        private SelectedPropertyValueCollection _SelectedPropertyValues = null;
        /// <summary>
        /// Cache for Parameters. GetParameters overwrites it on every call, so a later Parameters
        /// read returns whatever GetParameters last built.
        /// </summary>
        private ProductPropertyRefinementCollection _Parameters = null;
        /// <summary>
        /// Cache for GroupedProducts. GetGroupedProducts does not use or change it.
        /// </summary>
        private GroupedProductCollection _GroupedProducts = null;
        /// <summary>
        /// Cache used by GroupedWithProducts only when the item belongs to a
        /// SelectedProductCollection.
        /// </summary>
        private GroupedWithProductCollection _groupedWithProducts;

        /// <summary>
        /// Created on first access to ProductDiscounts, and when possible linked to the parent
        /// collection's discount subquery.
        /// </summary>
        protected ProductDiscountCollection _ProductDiscounts = null;

        /// <summary>Pole názvů property, které se v rámci feedu berou z produktu</summary>
        private string[] FeedProps = new string[] {"categorytext", "categoryurl", "fullcategorytext", "deliverytime", "notinstore", "description", "name"};

        /// <summary>
        /// Together with _IDCurrency and _IDCountry, this records the state the cached prices were
        /// computed for. IsRecalculatingRequired compares them with the active currency and VAT
        /// country.
        /// </summary>
        protected bool _PricesLoaded = false;
        /// <summary>
        /// Int32.MinValue means no currency has been stored yet. It never equals a real active
        /// currency ID, so a recalculation is reported as required.
        /// </summary>
        protected int _IDCurrency = Int32.MinValue;
        protected int _IDCountry = Int32.MinValue;
        /// <summary>
        /// Created on first access to AppliedDiscounts, with this item as owner.
        /// </summary>
        protected AppliedDiscountCollection _AppliedDiscounts = null;
        /// <summary>
        /// Extra payments for this item, read by the Settling, Author and User extra-pay getters.
        /// It stays null until set through the ExtraPay property.
        /// </summary>
        private List<ExtraPay> _ExtraPay = null;
        /// <summary>
        /// Google custom labels built from the GoogleCZ category keywords; cached after the first
        /// read.
        /// </summary>
        private EnhInshopCollection<string> _GoogleCustomLabels;

        /// <summary>Konstruktor pro položku vytvořenou v kódu</summary>
        ///<param name="inBusinessCore">Reference na BusinessCore</param>
        ///<param name="inProduct">Produkt za kterým tato položka stojí</param>
        ///<param name="PrimaryKey">Primary key produktu v nákupním košíku</param>
        public SelectedProductPart(BusinessCore inBusinessCore, Product inProduct, int PrimaryKey)
            : base(inBusinessCore)
        {
            // The primary key is given by the caller, not taken from the product, so several items
            // can wrap the same product under different keys.
            _Product = inProduct;
            Attributes.SetPrimaryKey(PrimaryKey);
        }

        /// <summary>
        /// For derived classes that set up the product and attributes themselves; _Product stays
        /// null here.
        /// </summary>
        protected SelectedProductPart(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        /// <summary>Pro SQL data vytvoří objekt z načtených dat</summary>
        /// <param name="Data">Načtená data</param>
        /// <param name="PropertyName">Jméno property</param>
        public SelectedProductPart(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore)
        {
            // UNREAD marks an object whose values still come from the loaded ObjectData rather
            // than from changed fields.
            _SaveState = EnumSaveState.UNREAD;
            string ProductPropName = string.Empty;
            // The item's own table must exist under PropertyName; otherwise ERecodSetDataMissing
            // is thrown before any field is set.
            MappedTable tbl = Data.FindTable(PropertyName);
            if (tbl != null)
            {
                _Prefix = tbl.Prefix;
                _PropertyName = PropertyName;
                _ObjectData = Data;
                // The product table name is built from the item's prefix. For example, prefix "SP"
                // gives "SP.Product", and an empty prefix gives plain "Product".
                if (_Prefix != string.Empty)
                    ProductPropName = _Prefix + ".";
                ProductPropName += "Product";
            

                tbl = Data.FindTable(ProductPropName);

                if (tbl != null)
                {
                    // The product reads its columns from the same ObjectData. The item takes over
                    // the product's primary key, so the key identifies the product and not a
                    // separate row.
                    _Product = new Product(inBusinessCore, _ObjectData, ProductPropName);
                    Attributes.SetPrimaryKey(_Product.PrimaryKey);
                }
                else throw new ERecodSetDataMissing("Product data missing");
            }
            else throw new ERecodSetDataMissing("SelectedProduct data missing");
        }

        /// <summary>Pro mou XML serializaci. Načítá si sám jen svoje atributy</summary>
        public SelectedProductPart(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
        {
            // The attributes come in already complete from XML, so the object starts as UNCHANGED
            // and needs no database read.
            _SaveState = EnumSaveState.UNCHANGED;
        }

        /// <summary>
        /// A direct cast: if the base was given attributes of another type, every property that
        /// uses this cast throws InvalidCastException.
        /// </summary>
        public SelectedProductPartAttributes SelProdPartAttributes { get { return (SelectedProductPartAttributes)Attributes; } }
        /// <summary>
        /// The count is stored in the attributes, so it is serialized and saved with them.
        /// </summary>
        public double Count { get { return SelProdPartAttributes.Count; } set { SelProdPartAttributes.Count = value; } }
        public int IDSelectedItem { get { return SelProdPartAttributes.IDSelectedItem; } }
        /// <summary>IDProduct v selected produktu</summary>
        public int IDProduct { get { return _Product.IDProduct; } }

        /// <summary>
        /// Both recommended-price getters recompute on demand through GetRecommendedPrice. They
        /// never return null; a product with no matching price gives 0.
        /// </summary>
        public double RecommendedPrice {
            get
            {
                GetRecommendedPrice();
                return _RecomendedPrice.Value;
            }
        }

        public double RecommendedPriceWithVat
        {
            get
            {
                GetRecommendedPrice();
                return _RecomendedPrice.ValueWithVat;
            }
        }

        /// <summary>
        /// The cache is rebuilt when it is empty or was built for another currency. It is not keyed
        /// on the VAT country, so a change of VAT country alone keeps the old value. When the
        /// search below finds nothing and an earlier value exists, that earlier value is kept; the
        /// zero fallback only fills an empty cache.
        /// </summary>
        private void GetRecommendedPrice()
        {
            if (_RecomendedPrice == null || _RecomendedPrice.Currency.IDCurrency != _BusinessCore.PriceModule.ActiveCurrency.IDCurrency)
            {

                Price tmpPrice = null;
                // A product-specific recommended price list wins. A value of zero or below falls
                // back to the shop's default recommended list, and if that is also not positive,
                // no price is searched.
                int IDRecommendedPriceList = Product.IDRecommendedPriceList;
                if (IDRecommendedPriceList <= 0)
                    IDRecommendedPriceList = _BusinessCore.PriceModule.DefRecommendedPriceList.IDPriceList;
                if (IDRecommendedPriceList > 0)
                {
                    // A price in the active currency is taken at once and ends the loop. A price
                    // in the default currency is only remembered, and a later one overwrites an
                    // earlier one. For example, with the active currency EUR, default CZK, and
                    // list entries (CZK, USD), the CZK price is used and converted.
                    for (int i = 0; i < Product.Prices.Count; i++)
                    {
                        //Našli jsme cenu pro doporučky
                        if (Product.Prices[i].IDPriceList == IDRecommendedPriceList)
                        {
                            //A máme ji k dispoici v aktuální měně
                            if (Product.Prices[i].IDCurrency == _BusinessCore.PriceModule.ActiveCurrency.IDCurrency)
                            {
                                tmpPrice = Product.Prices[i];
                                break;
                            }
                            //Budeme zatím hledat v default měně, že přepočítáme na aktivní
                            if (Product.Prices[i].IDCurrency == _BusinessCore.PriceModule.DefaultCurrency.IDCurrency) tmpPrice = Product.Prices[i];
                        }
                    }

                    // The VAT rate comes from the active VAT country for the product's VAT rate
                    // ID. The with-VAT value is computed first, and only then is the price
                    // converted into the active currency.
                    if (tmpPrice != null)
                    {
                        _RecomendedPrice = new CalcPrice(_BusinessCore, tmpPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                        _RecomendedPrice.CalculatePricesForVat(_RecomendedPrice.CountryVatRate);
                        _RecomendedPrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    }
                }

                // Falls back to a zero price in the active currency, so the currency check above
                // matches on the next read and the search is not repeated.
                if (_RecomendedPrice == null)
                {
                    _RecomendedPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                    _RecomendedPrice.Value = 0;
                    _RecomendedPrice.ValueWithVat = 0;
                }

            }
        }

        /// <summary>Zjištění, kdy bude zboží k dispozici
        /// <returns>Datum, kdy bude zboží k dispozici, pokud není žádný datum, nebo je produkt již dostupní, pak 
        /// je vráceno DATETIME_NULL_VALUE</returns>
        public DateTime NextSupply
        {
            get
            {
                // A wrapper with no product reports no supply date, the same as a product without
                // one.
                if (_Product != null)
                {
                    // Dates before today are treated as passed and reported as
                    // DATETIME_NULL_VALUE. Today and later dates are returned unchanged.
                    if(_Product.NextSupply < DateTime.Today)
                        return DBEngine.DATETIME_NULL_VALUE;
                    return _Product.NextSupply;
                }
                return DBEngine.DATETIME_NULL_VALUE;
            }
        }

        /// <summary>Jméno položky dle obalujícího objektu
        public string Name
        {
            get
            {
                var result = string.Empty;

                // Any exception from Product.Name is logged and swallowed, and the name then
                // counts as empty. This lets the debug log and the default-language fallback below
                // still run.
                try
                {
                    result = Product.Name;
                }
                catch(Exception ex)
                {
                    _BusinessCore.LogToDB(ex.Message, ex.ToString());
                }

                // Diagnostic logging runs only for an item in a collection with language debugging
                // on. It records the active and default language IDs, the product's language
                // attribute state and the parent's query, so an empty name can be traced to its
                // load.
                if (string.IsNullOrEmpty(result) && _BusinessCore.DebugLangAttrsEnabled && (ParentCollection != null))
                {
                    var debugAct = "core.ActiveLanguageID: " + _BusinessCore.ActiveLanguage.IDLanguage +
                                            ", core.DefaultLanguage: " + _BusinessCore.GetDefaultLanguage().IDLanguage +
                                            ", core.DefaultLanguageID: " + _BusinessCore.GetDefaultLanguageID() +
                                            ", core.FirstDefaultLangID: " + _BusinessCore.FirstDefaultLanguageID + 
                                            ", CanUseDefLangName="+ CanUseDefLangName;
                    var debugProd = string.Empty;
                    if (Product.ProductBase.SelectedProductLangAttrs == null)
                        debugProd += "Product.SelectedLangAttrs is null";
                    else
                        debugProd += "Product.SelectedLangAttrs.LanguageID: " + Product.ProductBase.SelectedProductLangAttrs.IDLanguage;
                    if (Product.ProductBase.DefaultProductLangAttrs == null)
                        debugProd += ", Product.DefaultLangAttrs is null";
                    else
                        debugProd += ", Product.DefaultLangAttrs.LanguageID: " + Product.ProductBase.DefaultProductLangAttrs.IDLanguage;
                    debugProd += ", Product.DefLangAttrsRemark: " + Product.ProductBase.DefLangAttrsRemark;

                    var debugQuery = "UsedQuery: ";
                    if (!String.IsNullOrEmpty(ParentCollection.UsedQuery))
                        debugQuery += ParentCollection.UsedQuery;
                    else
                        debugQuery += " is empty";
                    _BusinessCore.LogToDB("Empty Product.Name: IDProduct=" + IDProduct + ", " + debugAct + debugProd, debugQuery);
                }

                // The default-language name is used only when the setting allows it,
                // default-language attributes exist, and they are not the ones already selected.
                // Otherwise a missing translation would just return the same empty name again.
                if (string.IsNullOrEmpty(result) && CanUseDefLangName && 
                    Product.ProductBase.DefaultProductLangAttrs != null &&
                    (Product.ProductBase.SelectedProductLangAttrs == null || Product.ProductBase.SelectedProductLangAttrs.IDLanguage != Product.ProductBase.DefaultProductLangAttrs.IDLanguage))
                {
                    result = Product.ProductBase.DefaultProductLangAttrs.Name;
                }

                return result;
            }
        }


        /// <summary>Přiřazení hodnoty jedné vlastnosti k totomu produktu. Zároveň tato operace přidá tuto vlastnost do
        /// kolekce vlastností SelectedProperties</summary>
        /// <param name="ProductProperty">Vlastnost produktu pro které jede měnit hodnotu</param>
        /// <param name="SelectedValue">Vybraná hodnota</param>
        public SelectedPropertyValue AddNewSelectedProperty(ProductPropertyRefinement ProductProperty, ProductPropertyTextValueRefinement propTextRefinement, object SelectedValue)
        {
            // Replaces rather than adds: the first existing value whose refinement Compare matches
            // is removed before the new value is appended. This keeps one selected value per
            // property. Reading SelectedPropertyValues here may first load the defaults, so a
            // default value can be the one that gets replaced.
            SelectedPropertyValue result = null;
            bool tmpFind = false;
            for (int i = 0; i < SelectedPropertyValues.Count; i++)
            {
                if (SelectedPropertyValues[i].ProductPropertyRefinement.Compare(ProductProperty))
                {
                    SelectedPropertyValues.Remove(i);
                    break;
                }
            }
            result = new SelectedPropertyValue(_BusinessCore, this, ProductProperty, propTextRefinement, SelectedValue);
            SelectedPropertyValues.Add(result);
            return result;
        }

        public Product Product { get { return _Product; } }

        /// <summary>Vrátí parametry tohoto produktu 
        /// <param name="Ordering">důležitost, nebo pořadí</param>
        /// <returns></returns>
        public ProductPropertyRefinementCollection GetParameters(string Ordering)
        {
            // Rebuilds the parameters on every call and stores them in the _Parameters cache. In a
            // SelectedProductCollection it uses the parent's batched query with the given
            // ordering; otherwise it uses the product's own collection.
            if(_ParentCollection is SelectedProductCollection)
            {
                var subCol = ((SelectedProductCollection) _ParentCollection).GetProperties(Ordering, false);
                _Parameters = (ProductPropertyRefinementCollection) subCol.FindValuesByID(CollectionIndex);
            }
            else
            {
                _Parameters = _Product.ProductParameters;
                // Ordering is a constraint name resolved through the configuration. Each call
                // appends one more Ordering to the product's parameter collection.
                _Parameters.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint(Ordering)));
                _Parameters.DynamicSql.ForCurrentLang = true;
            }
            return _Parameters;
        }

        /// <summary>Parametry k tomuto produktu</summary>
        public ProductPropertyRefinementCollection Parameters
        {
            get
            {
                // Built once; after that the cached collection is returned even if feed mode or
                // the parent changes.
                if(_Parameters == null)
                {
                    // In feed mode with parameters turned off, an empty manually filled collection
                    // is cached. This avoids any query for feeds that do not output parameters.
                    if (_BusinessCore.XmlFeedMode)
                    {
                        if (!_BusinessCore.XmlFeedSettings.ParametersEnabled)
                        {
                            _Parameters = new ProductPropertyRefinementCollection(_BusinessCore, "EmptyParametersList");
                            _Parameters.ManuallyFilled = true;
                            return _Parameters;
                        }
                    }

                    // The parent loads parameters for all its items in one subquery, and
                    // CollectionIndex picks this item's slice from it.
                    if(_ParentCollection is SelectedProductCollection)
                    {
                        var subCol = ((SelectedProductCollection)_ParentCollection).GetProperties(null, false);
                        _Parameters = (ProductPropertyRefinementCollection)subCol.FindValuesByID(CollectionIndex);                      
                        if (_BusinessCore.XmlFeedMode && _BusinessCore.XmlFeedSettings.ParametersMinPriority != null)
                        {
                            // A configured minimum priority narrows the batched result in memory
                            // with SelectMinPriority.
                            _Parameters = _Parameters.SelectMinPriority(_BusinessCore.XmlFeedSettings.ParametersMinPriority.Value);
                        }
                    }
                    else
                    {
                        // A standalone item queries its own product. The priority limit is added
                        // as an SQL filter Priority <= ParametersMinPriority instead of filtering
                        // in memory.
                        _Parameters = _Product.ProductParameters;
                        _Parameters.DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("Ordering")));
                        _Parameters.DynamicSql.ForCurrentLang = true;
                        if (_BusinessCore.XmlFeedMode && _BusinessCore.XmlFeedSettings.ParametersMinPriority != null)
                        {
                            var filter = _Parameters.DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Priority"));
                            filter.Value = _BusinessCore.XmlFeedSettings.ParametersMinPriority.Value;
                            filter.CompareOperator = EnumCompareOperator.LESSEQUAL;
                        }
                    }
                }
                return _Parameters;
            }
        }

        /// <summary>Kolekce vybraných vlastností produktu</summary>
        public SelectedPropertyValueCollection SelectedPropertyValues
        {
            get
            {
                // The collection is manually filled, so it holds only what is added here or
                // through AddNewSelectedProperty and never loads itself.
                if (_SelectedPropertyValues == null) 
                {
                    _SelectedPropertyValues = new SelectedPropertyValueCollection(_BusinessCore, "SelectedPropertyValues", this);
                    _SelectedPropertyValues.ManuallyFilled = true;
                }
                // While the flag is set, every current value is cleared and replaced by the
                // product's defaults. Any value chosen earlier is therefore lost.
                if (_AssignDefaultProps)
                {
                    _SelectedPropertyValues.Clear();
                    SelectedPropertyValue tmpVal;
                    ProductPropertyRefinementCollection tmpParams;
                    // Selectable properties come from the parent's batch (second argument true)
                    // when possible, otherwise from the product's SelectableProps.
                    if(_ParentCollection is SelectedProductCollection)
                    {
                        var subCol = ((SelectedProductCollection)_ParentCollection).GetProperties(null, true);
                        tmpParams = (ProductPropertyRefinementCollection)subCol.FindValuesByID(CollectionIndex);
                    }
                    else
                    {
                        tmpParams = _Product.SelectableProps;
                        tmpParams.DynamicSql.ForCurrentLang = true;
                    }

                    // Only properties whose default value is non-null and whose text is not empty
                    // get a preselected value; the rest stay unselected.
                    for (int i = 0; i < tmpParams.Count; i++)
                    {
                        if (tmpParams[i].DefaultValue != null && tmpParams[i].DefaultValue.ToString() != string.Empty)
                        {
                            tmpVal = new SelectedPropertyValue(_BusinessCore, this, tmpParams[i], tmpParams[i].DefaultProductPropertyTextValueRefinement, tmpParams[i].DefaultValue);
                            _SelectedPropertyValues.Add(tmpVal);
                        }
                    }
                    // Clearing the flag makes later reads return the collection as it is. Setting
                    // _DefaultPropsLoaded blocks AssignDefaultProperties from asking for a second
                    // reset.
                    _AssignDefaultProps = false;
                    _DefaultPropsLoaded = true;
                }
                return _SelectedPropertyValues;
            }
        }

        /// <summary>Seznam produktů se kterými lze produto sdílet košík (Koupí odděleně nebo společně)</summary>
        public GroupedWithProductCollection GroupedWithProducts
        {
            get
            {
                // Only the batched branch is cached. A standalone item delegates to
                // Product.GroupedWithProducts on every read.
                if (_ParentCollection != null && _ParentCollection is SelectedProductCollection)
                {
                    if (_groupedWithProducts != null)
                        return _groupedWithProducts;
                    var grCol = ((SelectedProductCollection) _ParentCollection).GetGroupedWithProductsSubQueryCollection();
                    // The "as" cast yields null if the slice is not a
                    // GroupedWithProductCollection, and that null is cached, so the batch is not
                    // queried again.
                    _groupedWithProducts = grCol.FindValuesByID(CollectionIndex) as GroupedWithProductCollection;
                    return _groupedWithProducts;
                    
                }
                // Also reached when the parent is another kind of collection.
                return Product.GroupedWithProducts;
            }
        }

        /// <summary>Produkty, ve kterých se vyskytuje sledovaný produkt</summary>
        public GroupedProductCollection GroupedProducts
        {
            get
            {
                // After the first read, the same collection is returned whatever level or ordering
                // is needed later; GetGroupedProducts is for other filters.
                if(_GroupedProducts == null)
                {
                    if(_ParentCollection is SelectedProductCollection)
                    {
                        // The batch uses the root level, includes hidden products, and passes
                        // empty ordering and restriction arguments.
                        var subCol = ((SelectedProductCollection)_ParentCollection).GetGroupedProductsSubQueryCollection(_BusinessCore.GetLevelRoot().IDLevel, true, string.Empty, false, string.Empty, string.Empty, string.Empty);
                        _GroupedProducts = (GroupedProductCollection)subCol.FindValuesByID(CollectionIndex);
                    }
                    else
                    {
                        _GroupedProducts = _Product.GroupedProducts;
                        _GroupedProducts.DynamicSql.ForCurrentLang = true;
                    }
                }
                return _GroupedProducts;
            }
        }

        /// <summary>Vrátí seznam produktů v nichž se selectovaný produkt vyskytuje
        /// Tato málo obvyklá metoda je zde proto, že se někdy může stát, že v líný načítání chybí
        /// nějaký filtr (zpravidla aby duplicitní produkty nebyly vráceny duplicitně), tato metoda
        /// umožňuje volat zroajovat a ovlivňovat filtrování GroupedProductCollection
        /// </summary>
        /// <param name="IDLevel"></param>
        /// <param name="showHidden"></param>
        /// <param name="ordering"></param>
        /// <param name="descending"></param>
        /// <param name="strDependsOnProperties"></param>
        /// <param name="restrictions"></param>
        /// <param name="restrictionOperator"></param>
        /// <returns></returns>
        public GroupedProductCollection GetGroupedProducts(int IDLevel, bool showHidden, string ordering, bool descending, string strDependsOnProperties, string restrictions, string restrictionOperator)
        {
            // In a collection, all arguments go to the parent's batched subquery and the matching
            // slice is returned without caching. Standalone items build a filtered view of the
            // product's grouped products.
            if (_ParentCollection != null && _ParentCollection is SelectedProductCollection)
            {
                var subCol = ((SelectedProductCollection) _ParentCollection).GetGroupedProductsSubQueryCollection(IDLevel, showHidden, ordering, descending, strDependsOnProperties, restrictions, restrictionOperator);
                return (GroupedProductCollection) subCol.FindValuesByID(CollectionIndex);
            }
            // The view filters apply to a view over the product's collection. They are added again
            // each time this branch runs.
            var objView = Product.GroupedProducts;
            objView.DynamicSql.ForCurrentLang = true;
            var filter = objView.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IDLevel"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = IDLevel;

            // Hidden grouped products are excluded unless asked for. Forbidden ones are always
            // excluded.
            if (!showHidden)
            {
                filter = objView.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Hidden"));
                filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                filter.Value = 0;
            }

            filter = objView.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("Forbidden"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = 0;

            Ordering tmpOrdering;

            // With no ordering given, results are sorted by the configured Ordering constraint,
            // descending. In that case the descending argument is not used.
            if (ordering == string.Empty)
            {
                tmpOrdering = new Ordering(_BusinessCore.Config.GetConstraint("Ordering"));
                tmpOrdering.IsDesc = true;
                objView.ViewFilter.Ordering.Add(tmpOrdering);
            }
            else
            {
                // The short price names are mapped to their grouped-product forms before lookup,
                // ignoring case. For example, "Price" becomes "productprice", and "PriceWithVat"
                // becomes "productpricewithvat".
                if (ordering.ToLower() == "pricewithvat")
                    ordering = "productpricewithvat";
                if (ordering.ToLower() == "price")
                    ordering = "productprice";

                tmpOrdering = new Ordering(_BusinessCore.Config.GetConstraint(ordering));
                tmpOrdering.IsDesc = descending;
                objView.ViewFilter.Ordering.Add(tmpOrdering);
            }
            // Returns null if the view is not a GroupedProductCollection.
            return objView.GetView() as GroupedProductCollection;
        }

        /// <summary>
        /// True while defaults are still pending or once they have been applied.
        /// </summary>
        protected bool UseDefaultProps()
        {
            return _AssignDefaultProps || _DefaultPropsLoaded;
        }

        /// <summary>Přiřadí k tomuto produktu hodnoty vlastností které jsou k tomuto produktu definované jako defaultní</summary>
        public virtual void AssignDefaultProperties()
        {
            // Has an effect only before defaults have been loaded. Afterwards, for example once
            // SelectedPropertyValues has been read, the call does nothing.
            if (!_DefaultPropsLoaded) _AssignDefaultProps = true;
        }

        /// <summary>Slevy, které byly na produkt poskytnuty. Do kolekce jsou načteny jen slevy
        /// spojené s tímto produktem, nikoliv s nadřízenými objekty. Pokud je třeba získat i ty
        /// je třeba použít TmpItem.Product.ProductDiscounts.GetAllDiscounts()</summary>
        /// Přepisuje metodu z ISubItemForPriceCalc - kvůli odchytu SubQueryCollection
        public virtual ProductDiscountCollection ProductDiscounts
        {
            get
            {
                // The collection is created for the product. In a SelectedProductCollection it is
                // linked to the parent's discount subquery and this item's index, so all items can
                // share one discount query.
                if (_ProductDiscounts == null)
                {
                    _ProductDiscounts = new ProductDiscountCollection(_BusinessCore, "ProductDiscounts", _Product);
                    if (_ParentCollection != null && _ParentCollection is SelectedProductCollection)
                    {
                        _ProductDiscounts.ParentSubQueryCollection = ((SelectedProductCollection)_ParentCollection).GetDiscounts();
                        _ProductDiscounts.ParentSubQueryItemIndex = CollectionIndex;
                    }
                }
                return _ProductDiscounts;
            }
        }

        public Discount ActionDiscount
        {
            // Looks up the action discount in ProductDiscounts, so it triggers that collection's
            // lazy creation.
            get { return ProductDiscounts.FindActionProductDiscount(); }
        }

        public override object GetValue(string Name)
        {
            object tmpObj;

            //tohle je jen pro případ XMLFeedu - do neho se nemusejí propisovat parametry produktu, který trochu snížim systémové nároky
            if (_BusinessCore.XmlFeedMode && Array.IndexOf(FeedProps, Name.ToLower()) > -1)
            {
                // Feed-only names are redirected to this class's Feed* properties, keeping the
                // caller's casing. For example, "Description" becomes "FeedDescription".
                Name = "Feed" + Name;
            } else if (_BusinessCore.XmlFeedMode && Name.ToUpper().EndsWith("CATEGORYTEXT"))
            {
                // Names ending in CATEGORYTEXT (12 characters) carry an external service name,
                // optionally followed by EXPANDING (9 characters). For example,
                // "GoogleExpandingCategoryText" gives service "Google" with expanding text, and
                // "HeurekaCategoryText" gives "Heureka" without it.
                bool getExpandingText = false;
                var serviceName = Name.Substring(0, Name.Length - 12);
                if(serviceName.ToUpper().EndsWith("EXPANDING"))
                {
                    getExpandingText = true;
                    serviceName = serviceName.Substring(0, serviceName.Length - 9);
                }
                if(!String.IsNullOrEmpty(serviceName))
                {
                    var service = getExternalServiceByName(serviceName); 
                    // A known service returns its category text at once. An unknown or empty
                    // service name falls through to the normal property lookup.
                    if (service != null)
                        return GetFeedExternalCategoryText(service.Value, getExpandingText);
                }
            }

            try
            {
                // Dotted names are walked one segment at a time, starting on this object. For
                // example, "Product.Name" first resolves Product and then Name on the result.
                char[] tmpChars = {'.'};
                string[] tmpStrings = Name.Split(tmpChars, StringSplitOptions.RemoveEmptyEntries);
                string tmpPropName = string.Empty;
                object tmpObjParent = this;
                tmpObj = null;

                for (int i = 0; i < tmpStrings.Length; i++)
                {
                    tmpPropName = tmpStrings[i].Trim();
                    // For a SelectedProduct parent, a segment not found on the item itself is
                    // looked up on its Product. That lets names like "IDLevel" skip the "Product."
                    // prefix.
                    if (tmpObjParent is SelectedProduct)
                    {
                        if (GetPropertyInfo(tmpObjParent, tmpPropName) == null)
                        {
                            if (GetPropertyInfo((tmpObjParent as SelectedProduct).Product, tmpPropName) != null)
                                tmpObjParent = (tmpObjParent as SelectedProduct).Product;
                        }
                            
                    } 
                    if (GetPropertyInfo(tmpObjParent, tmpPropName) != null)
                        tmpObj = GetObject(tmpObjParent, tmpPropName);
                    else
                        tmpObj = null;
                    // A missing property or a null value stops the walk. The partly resolved value
                    // is dropped, because tmpObj is null.
                    if (tmpObj == null) break;
                    tmpObjParent = tmpObj;
                }
                // Retries through the base lookup with "Product." in front. For example, "Weight"
                // becomes "Product.Weight". If that also finds nothing, its result, possibly null,
                // is returned.
                if (tmpObj == null) tmpObj = base.GetValue("Product."+Name);
            }
            catch (EPropertyNotFound)
            {
                // A property-not-found error during the walk gets the same product-prefixed retry.
                tmpObj = base.GetValue("Product."+Name);
            }
            return tmpObj;
        }

        /// <summary>
        /// Matching ignores case. Exact enum member names are tried first. Then the short names
        /// GOOGLE, HEUREKA and ZBOZICZ map to their CZ services, and anything else gives null.
        /// </summary>
        private EnumExternalService? getExternalServiceByName(string serviceName)
        {
            var tmpUpperName = serviceName.ToUpper(); 
                    var values = (EnumExternalService[])Enum.GetValues(typeof (EnumExternalService));
                    foreach (EnumExternalService item in values)
                    {
                        string exName = item.ToString().ToUpper();
                        if (tmpUpperName == exName)
                            return item;
                    }

                    switch (tmpUpperName)
                    {
                        case "GOOGLE":
                            return EnumExternalService.GoogleCZ;
                        case "HEUREKA":
                            return EnumExternalService.HeurekaCZ;
                        case "ZBOZICZ":
                            return EnumExternalService.ZboziCZ;
                        default:
                            return null;
                    }
        }

        /// <summary>Vrací kategorii dle externí služby</summary>
        /// <param name="service">Odkud se má vzít zároveň podle názvu (Google, Heureka, ZboziCZ) bude určena ustřední kategorie</param>
        /// <param name="getExpandingText">Zde primárně je pro Google možno vracet text expanding</param>
        /// <returns>Pokud není nalezena vrací null</returns>
        private string GetFeedExternalCategoryText(EnumExternalService service, bool getExpandingText)
        {
           // Returns null when the product has no category for that service.
           return Product.GetFeedExternalCategory(service, getExpandingText);
        }

        /// <summary>Vrací kategorii dle externí služby</summary>
        /// <param name="service">Odkud se má vzít zároveň podle názvu (Google, Heureka, ZboziCZ) bude určena ustřední kategorie</param>
        /// <returns>Pokud není nalezena vrací null</returns>
        private string[] GetFeedExternalCategoryKeywords(EnumExternalService service)
        { 
            // Passes the request to the product; used only to build GoogleCustomLabels.
            return Product.GetFeedExternalCategoryKeywords(service);
        }



        /// <summary>Vrací klíčová slova pro google custom labels (vr. suffixu)</summary>
        public EnhInshopCollection<string> GoogleCustomLabels
        {
            get {
                if (_GoogleCustomLabels == null)
                {
                    var keywords = GetFeedExternalCategoryKeywords(EnumExternalService.GoogleCZ);
                    // The keyword array is wrapped once, so later changes to the product's
                    // keywords are not seen by this item.
                    _GoogleCustomLabels = new EnhInshopCollection<string>(keywords);
                }
                return _GoogleCustomLabels; 
            }
        }


        /// <summary>Pomocná třída pro uchování přepočítaných cen</summary>
        protected class PartPriceValues
        {
            /// <summary>
            /// Each price has a without-VAT and a with-VAT value, each with an IsAdjusted flag.
            /// There are four groups: part base price, unit price, price for the required amount,
            /// and catalogue price. All default to 0 and false until RecalculatePrice stores
            /// values.
            /// </summary>
            public double PartBasePrice;
            public double PartBasePriceWithVat;
            public bool IsAdjustedPartBasePrice;
            public bool IsAdjustedPartBasePriceWithVat;
            public double UnitPartBasePriceWithVat;
            public double UnitPartBasePrice;
            public bool IsAdjustedUnitPartBasePrice;
            public bool IsAdjustedUnitPartBasePriceWithVat;
            public double AmountPartBasePriceWithVat;
            public double AmountPartBasePrice;
            public bool IsAdjustedAmountPartBasePriceWithVat;
            public bool IsAdjustedAmountPartBasePrice;
            public double CataloguePrice;
            public double CataloguePriceWithVat;
            public bool IsAdjustedCataloguePrice;
            public bool IsAdjustedCataloguePriceWithVat;
        }

        /// <summary>Sekce týkající se cen============================================</summary>
        public double PartBasePrice
        {
            get
            {
                // Every price getter below triggers RecalculatePrice(true) first, so reading
                // several prices in a row relies on that method's cache to avoid repeated work.
                RecalculatePrice(true);
                return _PartPriceValues.PartBasePrice;
            }
        }

        public double PartBasePriceWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.PartBasePriceWithVat;
            }
        }
        
        public double UnitPartPriceWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.UnitPartBasePriceWithVat;
            }
        }

        public double UnitPartPrice
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.UnitPartBasePrice;
            }
        }

        public bool IsAdjustedUnitPartPrice
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.IsAdjustedUnitPartBasePrice;
            }
        }

        public bool IsAdjustedUnitPartPriceWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.IsAdjustedUnitPartBasePriceWithVat;
            }
        }

        public double PartPriceForRequiredAmountWithVat
        {
            get 
            {
                RecalculatePrice(true);
                return _PartPriceValues.AmountPartBasePriceWithVat;
            }
        }

        public double PartPriceForRequiredAmount
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.AmountPartBasePrice;
            }
        }

        public bool IsAdjustedPartPriceForRequiredAmountWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.IsAdjustedAmountPartBasePriceWithVat;
            }
        }

        public bool IsAdjustedPartPriceForRequiredAmount
        {
            get
            {
                RecalculatePrice(true);
                return _PartPriceValues.IsAdjustedAmountPartBasePrice;
            }
        }

        /// <summary>Přepočte cenu produktu na kartě </summary>
        /// <param name="SupportedCache"></param>
        public virtual void RecalculatePrice(bool SupportedCache)
        {
            // Uses a cart amount of 1. The two-argument overload has an empty body in this class,
            // so the cached price values keep whatever was last stored in _PartPriceValues (zero
            // and false when nothing has).
            RecalculatePrice(SupportedCache, 1);
        }

        /// <summary>Přepočte cenu produktu na kartě s ohledem na množství těchto produktů v košíku </summary>
        /// <param name="SupportedCache"></param>
        public virtual void RecalculatePrice(bool SupportedCache, double cartAmount)
        {
        }

        /// <summary>Vrací zda je nutné upravit ceny některého produktu v rámci cenoé diferenciace</summary>
        /// <returns>True - ceny nejsou načteny, nebo se liší země DPH či aktivní měna</returns>
        protected bool IsRecalculatingRequired()
        {
            // True when prices were never loaded, or when the VAT country or currency they were
            // loaded for differs from the active one. For example, stored currency 1 with active
            // currency 2 requires a recalculation.
            bool Result = !_PricesLoaded;
            if (!Result)
            {
                Result = (_IDCountry != _BusinessCore.PriceModule.ActiveVatCountry.IDCountry) || 
                         (!(_IDCurrency == _BusinessCore.PriceModule.ActiveCurrency.IDCurrency));
            }
            return Result;
        }

        /// <summary>Kolekce aplikovaných rabatov pro tuto kartu (na celý průsečík)</summary>
        public AppliedDiscountCollection AppliedDiscounts
        {
            get
            {
                if (_AppliedDiscounts == null) _AppliedDiscounts = new AppliedDiscountCollection(_BusinessCore, "AppliedDiscounts", this);
                // Recalculates without the cache (false) on every read, so the applied discounts
                // match the current prices.
                RecalculatePrice(false);
                return _AppliedDiscounts;
            }
        }

        /// <summary>Katalogová cena na kartě v ceně bez DPH</summary>
        public virtual double CataloguePrice {
            // Both catalogue getters go through the cached recalculation before reading the stored
            // value.
            get { RecalculatePrice(true); return _PartPriceValues.CataloguePrice; }
        }

        /// <summary>Katalogová cena na kartě v ceně s DPH</summary>
        public virtual double CataloguePriceWithVat {
            get { RecalculatePrice(true); return _PartPriceValues.CataloguePriceWithVat; }
        }

        public bool IsAdjustedCataloguePrice
        {
            get { RecalculatePrice(true); return _PartPriceValues.IsAdjustedCataloguePrice; }
        }

        public bool IsAdjustedCataloguePriceWithVat
        {
            get { RecalculatePrice(true); return _PartPriceValues.IsAdjustedCataloguePriceWithVat; }
        }

        /// <summary>
        /// The with-VAT customer price is the price for the required amount, while the without-VAT
        /// customer price is the unit price.
        /// </summary>
        public virtual double CustomerPriceWithVat
        {
            get { return PartPriceForRequiredAmountWithVat; }
        }

        /// <summary>
        /// DiscountToCatPrice and DiscountToBasicPrice are computed from this unit price.
        /// </summary>
        public virtual double CustomerPrice
        {
            get { return UnitPartPrice; }
        }

        /// <summary>Cena za požadované množství této part</summary>
        /// Definuje schopnosti ISubItemForPriceCalc
        public virtual double CustomerPriceForRequiredCount { get { return PartPriceForRequiredAmount; } }
        /// <summary>Cena za požadované množství této part s DPH</summary>
        /// Definuje schopnosti ISubItemForPriceCalc
        public virtual double CustomerPriceForRequiredCountWithVat { get { return PartPriceForRequiredAmountWithVat; } }


        public virtual double BasicPrice
        {
            get { return PartBasePrice; }
        }

        public virtual double BasicPriceWithVat
        {
            get { return PartBasePriceWithVat; }
        }

        public virtual double ProcentualDiscountToCatPrice
        {
            // The divisor is the catalogue price rounded the same way as in DiscountToCatPrice.
            // For example, a discount of 20 on a catalogue price of 120 gives 16.67. A catalogue
            // price rounding to 0 makes the double division yield Infinity or NaN instead of
            // throwing.
            get { return DiscountToCatPrice / RoundCatalogueNumberForDiscountCalc() * 100; }
        }

        public virtual double ProcentualDiscountToCatPriceWithVat
        {
            get
            {
                // Uses the unrounded CataloguePriceWithVat as divisor. For example, a discount of
                // 30 on 150 gives 20.
                return DiscountToCatPriceWithVat / CataloguePriceWithVat * 100;
            }
        }

        public virtual double XmlProcentualDiscountWithVat
        {
            get
            {
                // The same ratio as ProcentualDiscountToCatPriceWithVat, rounded to two decimals
                // for XML output. For example, 1/3 of the price gives 33.33.
                return Math.Round(DiscountToCatPriceWithVat / CataloguePriceWithVat * 100, 2);
            }
        }
       
        /// <summary>Rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double DiscountToCatPrice
        {
            get
            {
                // Both prices are rounded with the shop's round type and the currency's product
                // rounding before comparing, so the discount matches the displayed prices.
                double customerPrice = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundValueEx(CustomerPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                double cataloguePrice = RoundCatalogueNumberForDiscountCalc();
                // Returns catalogue minus customer price. For example, catalogue 120 and customer
                // 100 give 20; a customer price above the catalogue price gives a negative result.
                if (customerPrice != 0) return -(customerPrice - cataloguePrice);
                // A customer price of 0 counts as a full discount, so the whole catalogue price is
                // returned. Only when both are 0 is the result 0.
                if (cataloguePrice != 0) return cataloguePrice;
                return 0;
            }
        }

        private double RoundCatalogueNumberForDiscountCalc()
        {
            // Shares the currency rounding with DiscountToCatPrice, so the percentage and the
            // absolute discount use the same base.
            double cataloguePrice = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundValueEx(CataloguePrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
            return cataloguePrice;
        }

        /// <summary>Rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu s DPH (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double DiscountToCatPriceWithVat
        {
            get
            {
                // Rounds only to MAXROUNDNUMBER decimals, not to currency rounding.
                double customerPriceWithVat = Math.Round(CustomerPriceWithVat, MAXROUNDNUMBER);
                double cataloguePriceWithVat = Math.Round(CataloguePriceWithVat, MAXROUNDNUMBER);
                // Returns catalogue minus customer price with VAT. Unlike DiscountToCatPrice, a
                // customer price of 0 gives 0 here rather than the whole catalogue price.
                if (customerPriceWithVat != 0) return -(customerPriceWithVat - cataloguePriceWithVat); 
                return 0;
            }
        }

        /// <summary>Procentuální rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double  ProcentualDiscountToBasicPrice
        {
            get 
            {
                // int.MinValue is returned as a "not computable" marker when BasicPrice is 0. For
                // example, a discount of 5 on a basic price of 50 gives 10.
                if (BasicPrice != 0) return DiscountToBasicPrice / BasicPrice * 100;
                return int.MinValue;
            }
        }

        ///<summary>Určuje zda je cena zboží ovlivněna slevou. Aktivní.
        ///Opak k: IsDiscountToBasicPrice = ProcentualDiscountToBasicPrice != 0</summary>
        public bool IsBasicDiscount
        {
            get
            {
                // True for any non-zero BasicDiscountWithVat, whichever its sign.
                return BasicDiscountWithVat != 0;
            }
        }

        /// <summary>Procentuální rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public bool IsDiscountToBasicPrice
        {
            get
            {
                // The 0.010001 threshold ignores differences of one hundredth or less. For
                // example, basic 100 against customer 99.99 gives 0.01 and reports no discount.
                return (Math.Abs(DiscountToBasicPrice) > 0.010001) && DiscountToBasicPrice != 0 && BasicPrice != 0;
            }
        }

        public bool IsDiscountToCatPrice
        {
            get
            {
                // Uses the same one-hundredth threshold, and also requires a non-zero catalogue
                // price.
                return Math.Abs(DiscountToCatPrice) > 0.010001 && CataloguePrice != 0;
            }
        }


        /// <summary>Procentuální rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu s DPH (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double ProcentualDiscountToBasicPriceWithVat
        {
            get
            {
                // Returns int.MinValue when the basic price with VAT is 0, otherwise the discount
                // as a percentage of it.
                if (BasicPriceWithVat != 0) return DiscountToBasicPriceWithVat / BasicPriceWithVat * 100;
                return int.MinValue;
            }
        }

        /// <summary>Rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double DiscountToBasicPrice
        {
            get
            {
                // The customer price is rounded to currency precision, but BasicPrice is used
                // unrounded. A customer price of 0 gives 0.
                double customerPrice = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundValueEx(CustomerPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                if (customerPrice != 0) return -(customerPrice - BasicPrice);
                return 0;
            }
        }

        /// <summary>Rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double DiscountToBasicPriceWithVat
        {
            get
            {
                // Same pattern with VAT: the rounded customer price is compared against the
                // unrounded BasicPriceWithVat.
                double customerPriceWithVat = Quaretix.InShop.Modules.PriceModule.CalcPrice.RoundValueEx(CustomerPriceWithVat, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                if (customerPriceWithVat != 0) return -(customerPriceWithVat - BasicPriceWithVat);
                return 0;
            }
        }

        /// <summary>Procentuální rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double ProcentualBasicDiscount
        {
            get 
            {
                // Computed as (1 - basic / catalogue) * 100. For example, basic 80 and catalogue
                // 100 give 20; a catalogue price of 0 returns int.MinValue.
                if (CataloguePrice != 0) return (1 - BasicPrice / CataloguePrice) * 100;
                return int.MinValue;
            }
        }

        /// <summary>Procentuální rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu s DPH (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double ProcentualBasicDiscountWithVat
        {
            get
            {
                if (CataloguePriceWithVat != 0) return (1 - BasicPriceWithVat / CataloguePriceWithVat) * 100;
                return int.MinValue;
            }
        }

        /// <summary>Rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double BasicDiscount
        {
            // Computed as catalogue minus basic, so basic 80 and catalogue 100 give 20.
            get { return -BasicPrice + CataloguePrice; }
        }

        /// <summary>Rozdíl mezi katalogovou cenou a folotovou cenou k tomuto produktu s DPH (vždy kladné číslo nebo nula).
        /// (Limitované zdarma: Na počítani se nepodílejí rabaty k ceně produktu!)</summary>
        public double BasicDiscountWithVat
        {
            // Computed as basic minus catalogue with VAT, so basic 80 and catalogue 100 give -20.
            get { return BasicPriceWithVat - CataloguePriceWithVat; }
        }

        /// <summary>Extra platba k tomuto produktu bez DPH</summary>
        internal virtual List<ExtraPay> ExtraPay { get { return _ExtraPay;} set { _ExtraPay = value;}}

        /// <summary>Extra platba k tomuto produktu s DPH</summary>
        public virtual double SettlingExtraPay
        {
            get
            {
                // The extra-pay getters trigger a recalculation when ExtraPay is null.
                // RecalculatePay expects ExtraPay to be set already.
                if (ExtraPay == null) RecalculatePrice(true);
                double value = 0;

                // Only entries whose definition has the SettlingExtraPay discount type are summed.
                // An empty list gives 0.
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.SettlingExtraPay))
                    {
                        value = value + ExtraPay[i].Value;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu s DPH</summary>
        public virtual double SettlingExtraPayWithVat
        {
            get
            {
                double value = 0;
                // Every extra-pay getter below follows the same pattern: recalculate when the list
                // is null, then sum Value or ValueWithVat for one discount type.
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.SettlingExtraPay))
                    {
                        value = value + ExtraPay[i].ValueWithVat;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu bez DPH</summary>
        public virtual double AuthorExtraPay
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.AuthorExtraPay))
                    {
                        value = value + ExtraPay[i].Value;
                    }
                }
                return value;
            }
        }

        protected void RecalculatePay(EnumDiscountType type, out double Price, out double WithVat)
        {
            // Both outputs start at 0 and are summed in a single pass over ExtraPay for the given
            // type. This method does not trigger a recalculation itself.
            Price = 0;
            WithVat = 0;
            for (int i = 0; i < ExtraPay.Count; i++)
            {
                if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)type))
                {
                    Price = Price + ExtraPay[i].Value;
                    WithVat = WithVat + ExtraPay[i].ValueWithVat;
                }
            }
        }

        /// <summary>Extra platba k tomuto produktu s DPH</summary>
        public virtual double AuthorExtraPayWithVat
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.AuthorExtraPay))
                    {
                        value = value + ExtraPay[i].ValueWithVat;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu bez DPH</summary>
        public virtual double UserExtraPay1
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.UserExtraPay1))
                    {
                        value = value + ExtraPay[i].Value;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu s DPH</summary>
        public virtual double UserExtraPayWithVat1
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.UserExtraPay1))
                    {
                        value = value + ExtraPay[i].ValueWithVat;
                    }
                }
                return value;
            }
        }

        ///<summary>Extra platba k tomuto produktu bez DPH</summary>
        public virtual double UserExtraPay2
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.UserExtraPay2))
                    {
                        value = value + ExtraPay[i].Value;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu s DPH</summary>
        public virtual double UserExtraPayWithVat2
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.UserExtraPay2))
                    {
                        value = value + ExtraPay[i].ValueWithVat;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu bez DPH</summary>
        public virtual double UserExtraPay3
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.UserExtraPay3))
                    {
                        value = value + ExtraPay[i].Value;
                    }
                }
                return value;
            }
        }

        /// <summary>Extra platba k tomuto produktu s DPH</summary>
        public virtual double UserExtraPayWithVat3
        {
            get
            {
                double value = 0;
                if (ExtraPay == null) RecalculatePrice(true);
                for (int i = 0; i < ExtraPay.Count; i++)
                {
                    if (ExtraPay[i].ExtraPayDef.DiscountType == ((int)EnumDiscountType.UserExtraPay3))
                    {
                        value = value + ExtraPay[i].ValueWithVat;
                    }
                }
                return value;
            }
        }

        public string FeedName
        {
            get 
            { 
                // The configured title property is read from the product and cast to string.
                string result = string.Empty;
                //pokud není žádný název v nastavení nebo property ve všeobecném nastavení je tato vlastnost v kolekci cfg.Properties.BCPropertyInfoCollection
                if (!String.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.TitleProperty) ||
                    GetPropertyInfo(_BusinessCore.XmlFeedSettings.TitleProperty) != null)
                    result = (string)Product.GetValue(_BusinessCore.XmlFeedSettings.TitleProperty);
                // An empty or missing title falls back to the product's name.
                if (string.IsNullOrEmpty(result))
                    result = Product.Name;
                return result;
            }
        }

        public string FeedDescription
        {
            get 
            {
                string result = string.Empty;
                //pokud není žádný název v nastavení nebo property ve všeobecném nastavení je tato vlastnost v kolekci cfg.Properties.BCPropertyInfoCollection
                if (!String.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.DescriptionProperty) || 
                    GetPropertyInfo(_BusinessCore.XmlFeedSettings.DescriptionProperty) != null)
                {
                    // "512" in the setting is a length marker and is removed to get the real
                    // property name. For example, "Description512" reads "Description".
                    var prop = _BusinessCore.XmlFeedSettings.DescriptionProperty.Replace("512", string.Empty);
                    result = (string)Product.GetValue(prop);
                    // Names not starting with "Full" are turned from HTML into plain text. A
                    // "FullDescription" setting keeps its HTML.
                    if (!_BusinessCore.XmlFeedSettings.DescriptionProperty.StartsWith("Full"))
                        result = SafeHtml.HTMLToPlainText(result);
                    // With the marker present, the text is cut to its first 512 characters, after
                    // any HTML conversion.
                    if (_BusinessCore.XmlFeedSettings.DescriptionProperty.Contains("512"))
                    {
                        if (result != null) if (result.Length > 512) result = result.Substring(0, 512);
                    }
                }
                
                // An empty result falls back to the product's plain-text description limited to
                // 512 characters.
                if(string.IsNullOrEmpty(result))
                    result = Product.Description_PlainText512;
                
                return result;
            }
            
        }

        public string FullDescription
        {
            get { return Product.Description; }
        }

        public string EnhancedDescription_PlainText
        {
            get { return SafeHtml.HTMLToPlainText(Product.EnhancedDescription); }
        }

        public string FullEnhancedDescription
        {
            get { return Product.EnhancedDescription; }
        }

        public string EnhancedDescription
        {
            get
            {
                return Product.EnhancedDescription;
            }
        }

        public object FeedDeliveryTime
        {
            get
            {
                return Product.DeliveryTime;
            }
        }

        public string FeedCategoryUrl
        {
            get
            {
                return Product.CategoryUrl;
            }
        }

        public string ZboziczTollFree
        {
            get
            {
                // The output is inverted: a product with any listed flag gives "0", others "1". An
                // empty setting gives an empty string, so the element can be left out.
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.ZboziczPayClickEnabled))
                {
                    if (ProductHasSwitchFlag(_BusinessCore.XmlFeedSettings.ZboziczPayClickEnabled))
                        return "0";
                    return "1";
                }
                return string.Empty;
            }
        }

        public string ZboziczFirmycz
        {
            get
            {
                // Not inverted: a flagged product gives "1", others "0". An empty setting gives an
                // empty string.
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.ZboziczShowOnFirmyCz))
                {
                    if (ProductHasSwitchFlag(_BusinessCore.XmlFeedSettings.ZboziczShowOnFirmyCz))
                        return "1";
                    return "0";
                }
                return string.Empty;
            }
        }

        public string ZboziczMaxCPC
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.ZboziczPayClickValue))
                {
                    // The setting names a product property. FormatWithNull formats its value for
                    // XML, and a null result becomes an empty string.
                    object tmpVal = Product.GetValue(_BusinessCore.XmlFeedSettings.ZboziczPayClickValue);
                    result = XmlFormatter.FormatWithNull(tmpVal);
                    if (result == null) result = string.Empty;
                }
                return result;
            }
        }

        public string HeurekaMaxCPC
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.HeurekaczPayClickValue))
                {
                    object tmpVal = Product.GetValue(_BusinessCore.XmlFeedSettings.HeurekaczPayClickValue);
                    result = XmlFormatter.FormatWithNull(tmpVal);
                    if (result == null) result = string.Empty;
                }
                return result;
            }
        }

        public string HeurekaVideoUrl
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.HeurekaczVideoURL))
                {
                    // A null property value leaves the URL empty; any other value is turned into
                    // text with ToString.
                    var tmpVal = Product.GetValue(_BusinessCore.XmlFeedSettings.HeurekaczVideoURL);
                    if (tmpVal != null)
                    {
                        result = tmpVal.ToString();
                    }
                }
                return result;
            }
        }

        public string GoogleAdwordsEnabled
        {
            get
            {
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.GoogleAdwordsEnabled))
                {
                    if (ProductHasSwitchFlag(_BusinessCore.XmlFeedSettings.GoogleAdwordsEnabled))
                        return "1";
                    return "0";
                }
                return string.Empty;

            }
        }

        public string GoogleAdwordsGrouping
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.GoogleAdwordsGrouping))
                {
                    // Two keywords pick built-in category texts; any other value is treated as a
                    // product property name. "lastlevelcategory" uses the name of the first level
                    // of the default search level, and falls back to the category text when there
                    // is none.
                    switch (_BusinessCore.XmlFeedSettings.GoogleAdwordsGrouping.ToLower())
                    {
                        case "firstlevelcategory":
                            result = Product.CategoryText;
                            break;
                        case "lastlevelcategory":
                            if (Product.DefaultLevelForSearch.FirstLevel != null)
                            {
                                result = Product.DefaultLevelForSearch.FirstLevel.Name;
                            }
                            else
                            {
                                result = Product.CategoryText;
                            }
                            break;
                        default:
                            object tmpVal = Product.GetValue(_BusinessCore.XmlFeedSettings.GoogleAdwordsGrouping);
                            if (tmpVal != null)
                                result = tmpVal.ToString();
                            break;
                    }
                    
                }
                return result;
            }
        }

        public string GoogleAdwordsLabels
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(_BusinessCore.XmlFeedSettings.GoogleAdwordsLabels))
                {
                    // The configured product property is turned into text with ToString; a null
                    // value gives an empty string.
                    var tmpVal = Product.GetValue(_BusinessCore.XmlFeedSettings.GoogleAdwordsLabels);
                    if (tmpVal != null)
                    {
                        result = tmpVal.ToString();
                    }
                }
                return result;
            }
        }

        /// <summary>Metoda vyhodnotí zda je produkt označen některým povoleným flagem
        /// <param name="listFlags">Seznam oddělený čárkou kde kterých atributů k produktu se má vycházet <example>PriorityBuy, GoogleAdwordsSearch</example></param>
        /// <returns>True => produkt je nějakým flagem zatržen, False => ani jeden flag nebyl zatržen u produktu</returns>
        private bool ProductHasSwitchFlag(string listFlags)
        {
            // Flags are comma-separated and each is resolved through this class's GetValue, so
            // dotted names and the product fallback work.
            string[] flagsArray = listFlags.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries);
            foreach (string flag in flagsArray)
            {
                // "all" is compared before trimming, so it matches only when written without
                // spaces around it. For example, "PriorityBuy, all" does not match, because its
                // second entry is " all".
                if (flag.ToLower() == "all") return true;
                object tmpVal = GetValue(flag.Trim());
                // Only a boolean true counts. Non-boolean values, nulls and false are skipped, and
                // the next flag is tried.
                if (tmpVal != null && tmpVal is bool) if ((bool) tmpVal) return true;
            }
            return false;
        }

        public string FeedFullCategoryText
        {
            get
            {
                XmlFeedSettings.EnumLevelInclude IncCat = XmlFeedSettings.EnumLevelInclude.IFMORE; 
                // The setting is upper-cased for Enum.IsDefined, which matches names exactly, and
                // then parsed ignoring case. A value that matches no enum name keeps IFMORE.
                if (Enum.IsDefined(typeof(XmlFeedSettings.EnumLevelInclude), _BusinessCore.XmlFeedSettings.IncludeCategorization.ToUpper()))
                    IncCat = (XmlFeedSettings.EnumLevelInclude)Enum.Parse(typeof(XmlFeedSettings.EnumLevelInclude), _BusinessCore.XmlFeedSettings.IncludeCategorization, true);

                XmlFeedSettings.EnumLevelInclude IncDep = XmlFeedSettings.EnumLevelInclude.IFMORE;
                if (Enum.IsDefined(typeof(XmlFeedSettings.EnumLevelInclude), _BusinessCore.XmlFeedSettings.IncludeDepartmentCategory.ToUpper()))
                    IncDep = (XmlFeedSettings.EnumLevelInclude)Enum.Parse(typeof(XmlFeedSettings.EnumLevelInclude), _BusinessCore.XmlFeedSettings.IncludeDepartmentCategory, true);


                return Product.GetFullFeedCategoryText(_BusinessCore.XmlFeedSettings.CategoryPathSeparator,
                    _BusinessCore.XmlFeedSettings.TitleCategoryProperty, IncDep, IncCat, 
                    _BusinessCore.XmlFeedSettings.IncludeRootCategoryText,
                    _BusinessCore.XmlFeedSettings.LevelSelectionMethod);
            }
        }

        /// <summary>Provede pokus o získání aktuální domény</summary>
        /// <returns>url bez http://</returns>
        protected string getCurrentDomain()
        {
            // Returns only the host name of the current request. Outside an HTTP request it
            // returns null.
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
            {
                return System.Web.HttpContext.Current.Request.Url.Host;
            }
            return null;
        }
    }
}
