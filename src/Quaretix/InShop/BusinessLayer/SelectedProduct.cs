using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.DatabaseLayer;

using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Cache;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// this class is the database product collection for a concrete product.
    /// It may contain also collections from the main product such as property refinement 
    /// and configurable values
    /// </summary>
    public class SelectedProduct : SelectedProductPart, IItemForPriceCalc, ISubItemForPriceCalc, ICartItem
    {

        #region private variables

        /// <summary>
        /// caches the result of the configure needed property
        /// </summary>
        private Nullable<Boolean> _ConfigureNeeded = null;
        /// <summary>
        /// the selled with products for this product
        /// </summary>
        private SelectedProductCollection _SelledProductsWith = null;

        /// <summary>
        /// the cached price values, so it is not necessary to compute it each time, if there is an 
        /// external caching (only for non-config aricles)
        /// </summary>
        private PriceValues _cachedPrices = null;

        /// <summary>
        /// the cached price values, so it is not necessary to compute it each time, if there is an 
        /// external caching (only for non-config articles)
        /// </summary>
        private PartPriceValues _cachedPartPrices = null;

        /// <summary>
        /// chaches value for px subtractReservedFromAmountInStore
        /// </summary>
        private Nullable<bool> _SubtractReservedFromAmountInStore = null;

        /// <summary>
        /// The available deliveries cache of the selected configured product 
        /// </summary>
        private DeliveryMethodCollection _availableDeliveries = null;

        #endregion // private variables

        #region overriden protected members
        /// <summary>
        /// in the demo instance the user properties are not destroyed
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        #endregion // overriden protected members

        private PriceValues _PriceValues = new PriceValues();
        /// <summary>
        /// in the original instance we can't save user oriented properties
        /// </summary>
        private SelectedProductAttributes _Attributes = new SelectedProductAttributes();
        
        // cache for deafult components
        /// <summary>
        /// a place to cache default components collection - made from group part
        /// </summary>
        private SelectedComponentCollection _DefaultComponents = null;
        /// <summary>
        /// stores the default components from component groups
        /// </summary>
        private SelectedComponentCollection _DefaultComponentsInGroups = null;
        /// <summary>
        /// stores the selected components (in configurator)
        /// </summary>
        private SelectedComponentCollection _SelectedComponents = null;
        /// <summary>
        /// internal place to store product discounts for product
        /// </summary>
        private ProductDiscountCollection _ProductDiscounts = null;
        /// <summary>
        /// stores the price of the product and the services with configuration
        /// </summary>
        private PricesForProduct _ProductPrices = null;
        /// <summary>
        /// stores the currency used fro price of this product
        /// </summary>
        private Currency _Currency = null;
        /// <summary>
        /// stores used country for price of this product
        /// </summary>
        private Country _Country = null;
        /// <summary>
        /// gets or sets the currency to be used for the price
        /// </summary>
        public Currency Currency
        {
            get { return _Currency; }
            set 
            {
                // Changing the currency drops the price object, so the next read of Prices
                // rebuilds it.
                _ProductPrices = null;
                _Currency = value; 
            }
        }
        /// <summary>
        /// gets or sets the Drt to be used for the price
        /// </summary>
        public Country Country
        {
            get { return _Country; }
            set 
            {
                // Changing the country drops the price object for the same reason.
                _ProductPrices = null;
                _Country = value;
            }
        }
        /// <summary>
        /// saves weather the default components were loaded yet
        /// if so and any props are changed, so we do not want
        /// to reload default components from the configuration collection
        /// (before loading slected component from shopping cart in clone)
        /// </summary>
        private Boolean _DefaultCompsLoaded = false;

        /// <summary>
        /// variable to indicate, that default components will be assigned as selected and return as results at first request
        /// </summary>
        private Boolean _AssignDefaultComps = false;
        /// <summary>
        /// cached value for IsConfigurable
        /// </summary>
        private Nullable<Boolean> _IsConfigurable = null;
        /// <summary>
        /// cached value for IsConfigurablePrice
        /// </summary>
        private Nullable<Boolean> _IsConfigurablePrice = null;
        /// <summary>
        /// cached value for IsRecalculable
        /// </summary>
        private Nullable<Boolean> _IsRecalculable = null;
        /// <summary>
        /// cached value for IsActionDiscount
        /// </summary>
        private Nullable<Boolean> _IsActionDiscount = null;
        /// <summary>
        /// cached value for PriceA
        /// </summary>
        private CalcPrice _PriceA = null;
        /// <summary>
        /// value to remeber wehre to find default comps in groups 
        /// (the idcomponent on idgroup is saved in default configuration of group per each product)
        /// </summary>
        private DefaultComponentForAssemblyCollection _DefaultCompsInGroups = null;
        #region serialization
        /// <summary>
        /// cached value for ReccomendedPrice
        /// </summary>
        private CalcPrice _recPrice = null;
        #endregion
        /// <summary>
        /// Constructs product for the selected product, useing the given product
        /// take product data from given databse
        /// </summary>
        /// <param name="inBusinessCore">enclosing businesscore</param>
        /// <param name="inProduct">product to which this instance will point</param>
        public SelectedProduct(BusinessCore inBusinessCore, Product inProduct) : base(inBusinessCore, inProduct, inProduct.PrimaryKey)
        {
            // hot-fix - should assign default components as selected just after we know that this PRODUCT is really selected
            AssignDefaultComponentsAsSelected();
        }
        /// <summary>
        /// Constructs product for the selected product
        /// take product data from given databse,
        /// takes only the given productid from the given core
        /// </summary>
        /// <param name="inBusinessCore">enclosing businesscore</param>
        /// <param name="inIDProduct">product to which this instance will point - only the specified product will be returned</param>
        public SelectedProduct(BusinessCore inBusinessCore, int inIDProduct)
            : base(inBusinessCore)
        {
            // The product is loaded in the core's active language, and the primary key is set to
            // the requested id.
            _Product = new Product(inBusinessCore, inIDProduct, _BusinessCore.ActiveLanguage);
            Attributes.SetPrimaryKey(inIDProduct);

            AssignDefaultComponentsAsSelected();
        }
        /// <summary>
        /// creates the selected product from the returned row from the query from basic product
        /// </summary>
        /// <param name="inBusinessCore">the businesscore enclosing this prview</param>
        /// <param name="Data">Provides a way of access to the 
        /// diferent data elements which are neccesary for creating an BasicProduct instance</param>
        /// <param name="PropertyName">Defines a sub property name which contains client data, 
        /// its like column name prefix</param>
        public SelectedProduct(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore, Data, PropertyName)
        {
            AssignDefaultComponentsAsSelected();
        }

        public SelectedProduct(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
            AssignDefaultComponentsAsSelected();
        }
        /// <summary>
        /// Constructs product for the selected product,
        /// without initializing the selected product itself
        /// </summary>
        /// <param name="inBusinessCore">enclosing businesscore</param>
        public SelectedProduct(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
            AssignDefaultComponentsAsSelected();
        }
        /// <summary>
        /// gets the reccomended price for current currency without VAT
        /// </summary>
        public double? ReccomendedPrice
        {
            get
            {
                if (Product.ReccomendedPrice != null)
                {
                    // The recommended price is converted once and then cached. Later changes to
                    // the active currency or VAT country do not affect it. It returns null when
                    // the product has none.
                    if (_recPrice == null)
                    {
                        _recPrice = new CalcPrice(_BusinessCore, Product.ReccomendedPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                        _recPrice.ExchangeCurrency(this._BusinessCore.PriceModule.ActiveCurrency);
                    }
                    return _recPrice.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// gets the reccomended price for current currency including VAT
        /// </summary>
        public double? ReccomendedPriceWithVat
        {
            get
            {
                if (Product.ReccomendedPrice != null)
                {
                    // This shares _recPrice with ReccomendedPrice.
                    if (_recPrice == null)
                    {
                        _recPrice = new CalcPrice(_BusinessCore, Product.ReccomendedPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                        _recPrice.ExchangeCurrency(this._BusinessCore.PriceModule.ActiveCurrency);
                    }
                    return _recPrice.ValueWithVat;
                }
                return null;
            }
        }
        /// <summary>
        /// returns true if all required values are filled in - so the product can be added to shopping cart
        /// </summary>
        /// <param name="checkSelectableProps"></param>
        /// <returns></returns>
        public Boolean CheckProductForAddCart(Boolean checkSelectableProps)
        {
            // Only configurable products need checks. Every other product can always be added to
            // the cart.
            if (IsConfigurable)
            {

                for (int tempIndex = 0; tempIndex < Product.ComponentGroupForProducts.Count; tempIndex++)
                {
                    if (Product.ComponentGroupForProducts[tempIndex].Required)
                    {
                        // Each required component group must have at least one selected component.
                        if (SelectedComponents.FindByIDGroup(Product.ComponentGroupForProducts[tempIndex].IDComponentGroup) == false)
                        {
                            return false;
                        }
                    }
                }
                if (checkSelectableProps)
                {
                    for (int tempIndex = 0; tempIndex < Product.SelectableProps.Count; tempIndex++)
                    {
                        ProductPropertyRefinement prop = Product.SelectableProps[tempIndex];
                        if (prop.MustChoose)
                        {
                            SelectedPropertyValue selVal = SelectedPropertyValues.FindSelectedValue(prop.IDProductPropertyRefinement);
                            // A value counts as missing when it is null or an empty string, unless
                            // a text value id greater than zero was chosen instead.
                            if (selVal == null || selVal.SelectedValue == null
                                || ((selVal.SelectedValue is String) && (selVal.SelectedValue as String) == String.Empty))
                            {
                                if (selVal == null || selVal.IDProductPropertyTextValue <= 0)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// tells whether the product is configurable or not
        /// </summary>
        /// <remarks>
        /// tells true if the product type is assemble or discounted assemble
        /// or if the product has any selectable properties
        /// bypasses empty catch construction in old code
        /// </remarks>
        public Boolean IsConfigurable
        {
            get
            {
                if (!_IsConfigurable.HasValue)
                {
                    // Type 2 is configurable on its own. Any other type is configurable only when
                    // it has selectable properties. The result is cached for the life of the
                    // instance.
                    _IsConfigurable = (this.Product.Type == (short)EnumProductType.CONFIGURABLEASSEMBLY);

                    // property refinement DYNAMIC SETTING
                    if (!_IsConfigurable.Value)
                    {
                        // The properties are read in the current language before they are counted.
                        this.Product.SelectableProps.DynamicSql.ForCurrentLang = true;
                        _IsConfigurable = (this.Product.SelectableProps.Count > 0);
                    }
                }
                return _IsConfigurable.Value;
            }
        }
        /// <summary>
        /// Gets if the product X is configurable as a X-compose product - so the user can choose 
        /// same variables to meet X version
        /// it means, that the user can not choose any selectable props or components
        /// </summary>
        /// <remarks>
        /// this is need because of small functional difference between Xcomposed product and normal assembled product 
        /// when adding products to cart
        /// </remarks> 
        public Boolean IsConfigurablePrice
        {
            get
            {
                if (!_IsConfigurablePrice.HasValue)
                {
                    _IsConfigurablePrice = (this.Product.Type == (short)EnumProductType.CONFIGURABLEASSEMBLY);
                }
                return _IsConfigurablePrice.Value;
            }
        }
        /// <summary>
        /// Gets the information weather the given selected product should be recalculated before
        /// addition for same other product
        /// </summary>
        public Boolean IsRecalculable
        {
            get
            {
                if (!_IsRecalculable.HasValue)
                {
                    _IsRecalculable = (this.Product.Type == (short)EnumProductType.CONFIGURABLEASSEMBLY);
                }
                return _IsRecalculable.Value;
            }
        }
        /// <summary>
        /// gets the info wheter this product has actual action discount
        /// </summary>
        public Boolean IsActionDiscount
        {
            get
            {
                if (!_IsActionDiscount.HasValue)
                {
                    _IsActionDiscount = (this.Product.ActionDiscount != null);
                    if (_IsActionDiscount.Value)
                    {
                        // The discount applies only strictly inside its validity window, measured
                        // against local time. The result is cached, so an instance that lives
                        // across a boundary keeps its first answer.
                        _IsActionDiscount = 
                                this.Product.ActionDiscount.ValidSince < DateTime.Now && 
                                this.Product.ActionDiscount.ValidThru > DateTime.Now;
                    }
                }
                return _IsActionDiscount.Value;
            }
        }
        /// <summary>
        /// returns the collection of selected components
        /// </summary>
        /// <returns></returns>
        public IComponentCollection GetSelectedComponents()
        {
            return SelectedComponents;
        }

        /// <summary>
        /// This is true while defaults are pending or already applied, meaning the current
        /// configuration is the default one and its price may be cached.
        /// </summary>
        protected Boolean UseDefaultComps()
        {
            return (_AssignDefaultComps || _DefaultCompsLoaded);
        }
        /// <summary>
        /// duplicitní 
        /// gets the count of this product that will be added to the cart at a single count
        /// e.g. there are 6 pieces in a package so we will add only package, but the count of pieces will be 6
        /// </summary>
        /// <returns></returns>
        public double ProductCountForCart
        {
            get
            {
                // A product sold all in one pack counts as 1. Otherwise its piece amount is used
                // when it is positive, for example 6 pieces per package gives 6, and 1 otherwise.
                if (Product.AllInOnePack)
                {
                    return 1;
                }
                else
                {

                    if (Product.PieceAmount > 0.0)
                    {
                        return Product.PieceAmount;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
        }
        /// <summary>
        /// returns true, if the product has config needed either 
        /// by required selecable properties or 
        /// by required components in group of components 
        /// expects, that the product is assembly which has selected any of its components
        /// </summary>
        /// <returns></returns>
        public Boolean HasRequiredComps()
        {
            for (int tempIndex = 0; tempIndex < Product.ComponentGroupForProducts.Count; tempIndex++)
            {
                // A required group needs configuring only when it defines default components.
                if (Product.ComponentGroupForProducts[tempIndex].Required 
                    && Product.ComponentGroupForProducts[tempIndex].DefaultComponents.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// gets the price A of the product
        /// </summary>
        public double PriceA
        {
            get 
            {
                // The CalcPrice object is built once. VAT and currency are reapplied on every
                // read, so changes to the active country or currency take effect. It returns 0
                // when there is no price A for the selected currency.
                if (_PriceA == null)
                {
                    if (Product.PriceAForSelCurrency != null)
                        _PriceA = new CalcPrice(_BusinessCore, Product.PriceAForSelCurrency, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                }
                if (_PriceA != null)
                {
                    _PriceA.CalculatePricesForVat(_BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                    _PriceA.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    return _PriceA.Value;
                }
                return 0;
            }
        }

        /// <summary>
        /// gets the price A of the product
        /// </summary>
        public double PriceAWithVat
        {
            get
            {
                // This shares the cached _PriceA with PriceA and follows the same steps for the
                // VAT-inclusive value.
                if (_PriceA == null)
                {
                    if (Product.PriceAForSelCurrency != null)
                        _PriceA = new CalcPrice(_BusinessCore, Product.PriceAForSelCurrency, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                }
                if (_PriceA != null)
                {
                    _PriceA.CalculatePricesForVat(_BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                    _PriceA.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    return _PriceA.ValueWithVat;
                }
                return 0;
            }
        }
        /// <summary>
        /// returns true, if the product has config needed either 
        /// by required selecable properties or 
        /// by required components in group of components 
        /// </summary>
        /// <returns></returns>
        public Boolean HasRequiredProps()
        {
            Product.SelectableProps.DynamicSql.ForCurrentLang = true;

            for (int tempIndex = 0; tempIndex < Product.SelectableProps.Count; tempIndex++)
            {
                // Any property that must be chosen, or that has no default value, means
                // configuration is needed.
                if (Product.SelectableProps[tempIndex].MustChoose)
                {
                    return true;
                }else if (Product.SelectableProps[tempIndex].DefaultValue == null )
                {
                    return true;
                }
            }
            return false;
        }        
        /// <summary>
        /// returns true, if user should enter some complement information
        /// about configuation, so the provided price 
        /// is not final, also called as CONFIGURE NEEDED FLAG
        /// </summary>
        public Boolean ConfigureNeeded
        {
            get
            {
                if (!_ConfigureNeeded.HasValue)
                {

                    // Properties are checked before components. Non-configurable products never
                    // need configuration, and the answer is cached.
                    if (IsConfigurable)
                    {
                        if (HasRequiredProps())
                        {
                            _ConfigureNeeded = true;
                        }
                        else
                        {
                            _ConfigureNeeded = HasRequiredComps();
                        }
                    }
                    else
                    {
                        _ConfigureNeeded = false;
                    }
                }
                return _ConfigureNeeded.Value;
            }
        }
        /// <summary>
        /// return the collection of products which are selled WITH this product
        /// </summary>
        public SelectedProductCollection SelledProductsWith
        {
            get
            {
                if (_SelledProductsWith == null)
                    _SelledProductsWith = new SelledWithProductCollection(_BusinessCore, "SelledProductdWith", this);
                return _SelledProductsWith;
            }
        }

        
        /// <summary>
        /// provides adding a new component to this product
        /// </summary>
        /// <param name="Component">the component you wish to add
        /// NOTE - this must be instanceof component</param>
        /// <returns></returns>
        public SelectedComponent AddNewSelectedComponent(ComponentOfProduct Component, ComponentGroupForProduct ProductGroup)
        {
            // find max number as prim key
            int maxPrimKey = 0;
            // A new key is one above the highest key among the selected components. It starts at 1
            // when the selection is empty, so keys are unique only within this selection.
            for (int i = 0; i < SelectedComponents.Count; i++)
            {
                if (((SelectedComponents[i] as BaseBusinessObject).PrimaryKey) > maxPrimKey)
                {
                    maxPrimKey = (SelectedComponents[i] as BaseBusinessObject).PrimaryKey;
                }
            }

            SelectedComponent tmpSelComp = new SelectedComponent(_BusinessCore, Component, maxPrimKey + 1, ProductGroup);
            SelectedComponents.Add(tmpSelComp);
            return tmpSelComp;
        }

        /// <summary>
        /// appends a new filter value for the collection of default components
        /// </summary>
        private void AddConditionToDefaultComponents(DynSql.DynSql DynamicSql)
        {
            // The AND branch requires group-part rows whose default-in-group value is NULL.
            FilterBindOperator fbo = DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.AND);
            fbo.EnumOperator = EnumBindOperator.AND;

            WhereFilterValue Filter = fbo.AddFilterValue(_BusinessCore.Config.GetConstraint("IsGroupPart"));
            Filter.Value = 1;
            Filter.CompareOperator = EnumCompareOperator.ISEQUAL;

            Filter = fbo.AddFilterValue(_BusinessCore.Config.GetConstraint("DefaultCompInGroup"));
            Filter.CompareOperator = EnumCompareOperator.ISNULL;
        }


        /// <summary>
        /// gets the list of configurable components
        /// includes defined predefined components from groups
        /// </summary>
        public SelectedComponentCollection DefaultComponentsInGroups
        {
            get
            {
                if (_DefaultComponentsInGroups == null)
                    _DefaultComponentsInGroups = new DefaultSelectedGroupComponentCollection(_BusinessCore, "DefaultComponentsInGroups", this);
                // The language flag is set again on every read, not only when the collection is
                // created.
                _DefaultComponentsInGroups.DynamicSql.ForCurrentLang = true; // preventybe propertyGrid error

                return _DefaultComponentsInGroups;
            }
        }
        /// <summary>
        /// gets the default components assignated to component group and component of product combined with do not include on defaults false
        /// </summary>
        public DefaultComponentForAssemblyCollection DefaultCompsInGroups
        {
            get 
            {
                if (_DefaultCompsInGroups == null)
                {
                    _DefaultCompsInGroups = new DefaultComponentForAssemblyCollection(_BusinessCore, "DefaultComponentsInGroups", this);
                    // When the product sits in a product collection, the rows come from one shared
                    // sub-query for all items. CollectionIndex picks this product's part of it.
                    if (ParentCollection is SelectedProductCollection)
                    {
                        SubQueryPageCollection parentSubQuery = ((SelectedProductCollection)ParentCollection).GetDefaultComponentsInGroups();
                        _DefaultCompsInGroups.ParentSubQueryCollection = parentSubQuery;
                        _DefaultCompsInGroups.ParentSubQueryItemIndex = this.CollectionIndex;
                    }
                    _DefaultCompsInGroups.DynamicSql.ForCurrentLang = true;
                }
                return _DefaultCompsInGroups;
            }
        }
        /// <summary>
        /// gets the bunch of default components
        /// </summary>
        public SelectedComponentCollection DefaultComponents
        {
            get
            {
                if (_DefaultComponents == null)
                {
                    _DefaultComponents = new SelectedComponentCollection(_BusinessCore, "DefaultComps", this);
                    _DefaultComponents.ManuallyFilled = true;
                    SelectedComponent tempComponent;
                    int i = 0;
                    // 1) fill components from component groups
                    for (; i < DefaultCompsInGroups.Count; i++)
                    {
                        tempComponent = new SelectedComponent(_BusinessCore,
                            DefaultCompsInGroups[i].ComponentOfProduct, i, DefaultCompsInGroups[i].ComponentGroupForProduct);

                        // Falls back step by step while the value still equals Int32.MinValue,
                        // which marks it as unset: the component amount, then the group default
                        // amount, then the product piece amount, then 1. For example, an unset
                        // amount with a group default of 3 gives a count of 3.
                        tempComponent.Count = tempComponent.ComponentOfProduct.Amount;
                        if (tempComponent.Count == System.Int32.MinValue)
                            tempComponent.Count = DefaultCompsInGroups[i].ComponentGroupForProduct.DefaultAmount;
                        if (tempComponent.Count == System.Int32.MinValue)
                            tempComponent.Count = tempComponent.ComponentOfProduct.Product.PieceAmount;
                        if (tempComponent.Count == System.Int32.MinValue)
                            tempComponent.Count = 1;

                        _DefaultComponents.Add(tempComponent);
                    }
                    // 2) fill components from group part product
                    BasicCollection compOfProducts = null;
                    // first for relative query builder try implicite way of getting collection - because it is necessary to set the correct parent sub query collection
                    if (ParentCollection is SelectedProductCollection)
                    {
                        compOfProducts = _Product.ComponentOfProducts.GetViewForCurrentLangauage();
                        compOfProducts.ParentSubQueryCollection = ((SelectedProductCollection)ParentCollection).GetPartsOfGroup();
                        compOfProducts.ParentSubQueryItemIndex = this.CollectionIndex; 
                    }
                    else
                    {
                        // this filter defines "groupness"
                        WhereFilterValue Filter = _Product.ComponentOfProducts.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IsGroupPart"));
                        Filter.Value = "1";
                        Filter.CompareOperator = EnumCompareOperator.ISEQUAL;
                        compOfProducts = _Product.ComponentOfProducts.GetViewForCurrentLangauage(); // in next line there is an CAST
                    }
                    // Group-part indexes continue after the group defaults, so the indexes in the
                    // collection stay unique.
                    int newIndex = _DefaultComponents.Count;
                    for (i = 0; i < compOfProducts.Count; i++)
                        _DefaultComponents.Add(new SelectedComponent(_BusinessCore, ((ComponentOfProductCollection)compOfProducts)[i], newIndex + i, null));                    
                }

                // This is set again on every read so that the collection never tries to fill
                // itself from the database.
                _DefaultComponents.ManuallyFilled = true;
                return _DefaultComponents;
            }
        }
        /// <summary>
        /// Gets the price setting class for the product - contains the currency for prices and some price calculations
        /// </summary>
        public PricesForProduct Prices
        {
            get
            {
                if (_ProductPrices == null)
                {
                    _ProductPrices = new PricesForProduct(_BusinessCore, this);
                    // The handler lets the price object take its price rows from the parent
                    // collection's batch query instead of querying on its own.
                    _ProductPrices.OnGetPriceCollection += this.OnGetPriceCollection;
                }
                return _ProductPrices;
            }
        }

        public void OnGetPriceCollection(ref PriceBasicCollection priceCollection, Currency inCurrency)
        {
            if (ParentCollection is SelectedProductCollection)
            {
                try
                {
                    SubQueryPageCollection subPageCollection = (ParentCollection as SelectedProductCollection).GetPrices(inCurrency);
                    // The sub-query is read only for its first caller. The opening time is
                    // recorded only when this call is the one that actually performed the read.
                    Boolean processed = !subPageCollection.IsRead;
                    // Prices of the whole collection are fetched once, and the rows for this item
                    // are picked by its collection index in intIDProduct.
                    priceCollection = (PriceBasicCollection)subPageCollection.FindValuesByID(this.CollectionIndex, "intIDProduct");
                    if (processed)
                    {
                        (ParentCollection as SelectedProductCollection).AddSubQueryTime("PriceCollection", subPageCollection.OpeningTime);
                    }
                }
                catch (Exception ex)
                {
                    _BusinessCore.SetLastError(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// gets the collection of selected components 
        /// the collection is initialized from default components at first demand
        /// </summary>
        public SelectedComponentCollection SelectedComponents
        {
            get
            {
				// When the parent collection is loaded with default properties, every read re-arms
				// the default assignment. It has no effect once defaults have been loaded.
				if (ParentCollection is SelectedProductCollection
					&& (ParentCollection as SelectedProductCollection).WithDefaultProps)
				{
					AssignDefaultComponentsAsSelected(); 
				}

                if (_SelectedComponents == null)
                {
					_SelectedComponents = new SelectedComponentCollection(_BusinessCore, "SelectedComponents");
					_SelectedComponents.ParentObject = this;
                    _SelectedComponents.ManuallyFilled = true;
                }
                // This runs once per arming. It copies the default components into the selection
                // and then disarms, marking defaults as loaded. Non-assembly products keep the
                // flag armed and the selection empty.
                if (_AssignDefaultComps && ProductIsAssembly())
                {
                    // The selection is cleared first, so the defaults replace any earlier choice
                    // instead of being appended to it.
                    _SelectedComponents.Clear();
                    for (int i = 0; i < DefaultComponents.Count; i++)
                    {
                        _SelectedComponents.Add(DefaultComponents[i]);                        
                        // The element on both sides is the same object, because DefaultComponents
                        // returns the cached _DefaultComponents after its first read.
                        DefaultComponents[i].Count = _DefaultComponents[i].Count;
                        // Each default component is pointed back to this product, since the shared
                        // instances were created without that link.
                        _SelectedComponents[i].SelectedProduct = this;
                    }
                    _AssignDefaultComps = false;
                    _DefaultCompsLoaded = true;
                }

                return _SelectedComponents;
            }
        }

        /// <summary>
        /// assigns default components as selected when you wish to start configuring valid defautl configuration
        /// it means, do anything that first request to SelectedComponents or DefaultComponents 
        /// return the equal collections
        /// </summary>
        /// <see cref="SelectedProductCollection.DefaultPropsAt"/>
        public void AssignDefaultComponentsAsSelected()
        {
            // Once defaults have been loaded, re-arming is ignored, so a configuration restored
            // later is not overwritten by defaults.
            if (!_DefaultCompsLoaded)
                _AssignDefaultComps = true;
        }
        /// <summary>
        /// cancels the changes made before -يما it assignes default properties
        /// or default components as NOT selected if they are not even filled it is OK
        /// </summary>
        public void PrepareForConfiguration()
        {
            // Clearing both flags stops defaults from being copied in on the next read. It also
            // makes prices skip the configured-price cache.
            _DefaultCompsLoaded = false;
            _AssignDefaultComps = false;
        }
        /// <summary>
        /// Gets the value of UnitPrice (price for one part of the order) without selected advanced properties
        /// and possible discounts
        /// </summary>
        public double UnitPriceWithoutProps
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.UnitPriceWithoutProps;
            }
        }
        /// <summary>
        /// Gets the value of UnitPrice (price for one part of the order) without selected advanced properties
        /// and possible discounts - price including vat
        /// </summary>
        public double UnitPriceWithoutPropsWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.UnitPriceWithoutPropsWithVat;
            }
        }
        /// <summary>
        /// gets the flag that unit price without propps was not rounded\adjusted by PriceModule, wheter the rounding was not performed
        /// because of no round settings or if it was already in valid rounded form, it is not detectable
        /// </summary>
        public Boolean IsAdjustedUnitPriceWithoutProps
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPriceWithoutProps;
            }
        }
        /// <summary>
        /// Gets the flag that unit price without propps was already rounded\adjusted by PriceModule, wheter the rounding was not performed
        /// because of no round settings or if it was already in valid rounded form, it is not detectable - vat modified
        /// </summary>
        public Boolean IsAdjustedUnitPriceWithoutPropsWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPriceWithoutPropsWithVat;
            }
        }


        /// <summary>
        /// Gets the value of UnitPrice (price for one part of the order)
        /// </summary>
        public double UnitPrice
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.UnitPrice;
            }
        }

        /// <summary>
        /// Gets the value of UnitPrice (price for one part of the order) with VAT included
        /// </summary>
        public double UnitPriceWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.UnitPriceWithVat;
            }
        }
        /// <summary>
        /// gets the flag that unit price was not rounded\adjusted by PriceModule, wheter the rounding was not performed
        /// because of no round settings or if it was already in valid rounded form, it is not detectable
        /// vat modified
        /// </summary>
        public Boolean IsAdjustedUnitPrice
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPrice;
            }
        }
        /// <summary>
        /// gets the flag that unit price was already rounded\adjusted by PriceModule, wheter the rounding was not performed
        /// because of no round settings or if it was already in valid rounded form, it is not detectable - vat modified
        /// </summary>
        public Boolean IsAdjustedUnitPriceWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPriceWithVat;
            }
        }

        /// <summary>
        /// gets the unit price of the unrounded price
        /// </summary>
        public double RoundedUnitPrice
        {
            get
            {
                this.RecalculatePrice(true);
                // Rounding is applied only when the price module has not already adjusted the
                // value, so an adjusted value is never rounded twice.
                if (!_PriceValues.IsAdjustedUnitPrice)
                    return CalcPrice.RoundValueEx(
                        _PriceValues.UnitPrice,
                        _BusinessCore.PriceModule.RoundType,
                        _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return _PriceValues.UnitPrice;
            }
        }
        /// <summary>
        /// gets the unit price of the unrounded price - vat modified
        /// </summary>
        public double RoundedUnitPriceWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                if (!_PriceValues.IsAdjustedUnitPriceWithVat)
                    return CalcPrice.RoundValueEx(
                        _PriceValues.UnitPriceWithVat,
                        _BusinessCore.PriceModule.RoundType,
                        _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return _PriceValues.UnitPriceWithVat;
            }
        }

        private Boolean _calculationLogged = false;

        /// <summary>
        /// gets or sets that the price calculation will be logged
        /// </summary>
        public Boolean PriceCalcLogEnabled { get; set; }

        /// <summary>
        /// gets the price calculation log, if the logging was enabled by PriceCalcLogEnabled property
        /// </summary>
        public CalcLog PriceCalcLog
        {
            get
            {
                if (_PriceValues.CalcLog != null)
                    return _PriceValues.CalcLog;
                return null;
            }
        }
        /// <summary>
        /// recalculates prices for this product and also for the additional components
        /// in the case of an assembly product, its called each time when components are chnged
        /// or its called manually by implicite way, look at PricesForProduct description
        /// </summary>
        /// <see cref="PricesForProduct"/>
        public override void RecalculatePrice(Boolean SupportedCache)
        {
            // The outer guard lets repeated getter calls skip work once prices are marked loaded.
            // Inside it, a full recalculation runs whenever any cache source cannot be used:
            // default components or properties are not in use, either cache lookup misses, the
            // caller passes false for SupportedCache, or logging is wanted but no log exists yet.
            // The lookups run left to right and stop at the first true term, so a cache is only
            // read when default components and properties are both in use.
            if (this.IsRecalculatingRequired()) // this is other mechanism which ensures, that the recalculation will not take many recalculation requests
            {
                // the condition must be temporarly different because of difference between normal and configured price with props
                if (!UseDefaultComps()
                    || !UseDefaultProps()
                    || !LoadPricesFromCache()
                    || !LoadPartPricesFromCache()
                    || !SupportedCache
                    || (this.PriceCalcLogEnabled && this.Prices.CalcLog == null))
                {
                    try
                    {
                        // Logging is switched on only once per instance. Later recalculations
                        // reuse the same Prices object, which already has logging enabled.
                        if (PriceCalcLogEnabled && !this._calculationLogged)
                        {
                            Prices.LoggingEnabled = true;
                            this._calculationLogged = true;
                        }
                        Prices.CalcPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.ActiveVatCountry);
                        // These record the country and currency the values were computed for. The
                        // values are only valid for this pair.
                        _IDCountry = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                        _IDCurrency = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;

                        // PART PRICES
                        this._PartPriceValues.AmountPartBasePrice = this.Prices.AmountPartBasePrice.Value;
                        this._PartPriceValues.AmountPartBasePriceWithVat = this.Prices.AmountPartBasePrice.ValueWithVat;
                        this._PartPriceValues.IsAdjustedAmountPartBasePrice = this.Prices.AmountPartBasePrice.IsAdjustedValue;
                        this._PartPriceValues.IsAdjustedAmountPartBasePriceWithVat = this.Prices.AmountPartBasePrice.IsAdjustedValueWithVat;

                        this._PartPriceValues.PartBasePrice = this.Prices.PartBasePrice.Value;
                        this._PartPriceValues.PartBasePriceWithVat = this.Prices.PartBasePrice.ValueWithVat;
                        this._PartPriceValues.IsAdjustedPartBasePrice = this.Prices.PartBasePrice.IsAdjustedValue;
                        this._PartPriceValues.IsAdjustedPartBasePriceWithVat = this.Prices.PartBasePrice.IsAdjustedValueWithVat;

                        this._PartPriceValues.UnitPartBasePrice = this.Prices.UnitPartBasePrice.Value;
                        this._PartPriceValues.UnitPartBasePriceWithVat = this.Prices.UnitPartBasePrice.ValueWithVat;
                        this._PartPriceValues.IsAdjustedUnitPartBasePrice = this.Prices.UnitPartBasePrice.IsAdjustedValue;
                        this._PartPriceValues.IsAdjustedUnitPartBasePriceWithVat = this.Prices.UnitPartBasePrice.IsAdjustedValueWithVat;

                        this._PartPriceValues.CataloguePrice = this.Prices.CatPrice.Value;
                        this._PartPriceValues.CataloguePriceWithVat = this.Prices.CatPrice.ValueWithVat;
                        this._PartPriceValues.IsAdjustedCataloguePrice = this.Prices.CatPrice.IsAdjustedValue;
                        this._PartPriceValues.IsAdjustedCataloguePriceWithVat = this.Prices.CatPrice.IsAdjustedValueWithVat;
                        
                        // PRODUCT PRICES
                        _PriceValues.UnitPrice = Prices.UnitPriceWithProps.Value;
                        _PriceValues.UnitPriceWithVat = Prices.UnitPriceWithProps.ValueWithVat;
                        _PriceValues.IsAdjustedUnitPrice = Prices.UnitPriceWithProps.IsAdjustedValue;
                        _PriceValues.IsAdjustedUnitPriceWithVat = Prices.UnitPriceWithProps.IsAdjustedValueWithVat;

                        _PriceValues.UnitPriceWithoutProps = Prices.UnitPrice.Value;
                        _PriceValues.UnitPriceWithoutPropsWithVat = Prices.UnitPrice.ValueWithVat;
                        _PriceValues.IsAdjustedUnitPriceWithoutProps = Prices.UnitPrice.IsAdjustedValue;
                        _PriceValues.IsAdjustedUnitPriceWithoutPropsWithVat = Prices.UnitPrice.IsAdjustedValueWithVat;

                        _PriceValues.PackingPrice = Prices.PackingPrice.Value;
                        _PriceValues.PackingPriceWithVat = Prices.PackingPrice.ValueWithVat;
                        _PriceValues.IsAdjustedPackingPrice = Prices.PackingPrice.IsAdjustedValue;
                        _PriceValues.IsAdjustedPackingPriceWithVat = Prices.PackingPrice.IsAdjustedValueWithVat;

                        _PriceValues.CalcLog = Prices.CalcLog;

                        // The applied discounts collection is created lazily once and then
                        // reloaded on every recalculation, so it always reflects the latest
                        // calculation.
                        if (_AppliedDiscounts == null)
                            _AppliedDiscounts = new AppliedDiscountCollection(_BusinessCore, "AppliedDiscounts", this);
                        _AppliedDiscounts.LoadDiscounts(Prices.CalcDiscounts);

                        ExtraPay = Prices.GetExtraPay();
                        // When no extra pays apply, all ten totals are reset to zero. Otherwise
                        // values left over from an earlier calculation would remain.
                        if (ExtraPay.Count > 0)
                        {
                            RecalculatePay(EnumDiscountType.EXTRAPAY_1, out _PriceValues.SettlingExtraPay, out _PriceValues.SettlingExtraPayWithVat);
                            RecalculatePay(EnumDiscountType.EXTRAPAY_2, out _PriceValues.AuthorExtraPay, out _PriceValues.AuthorExtraPayWithVat);
                            RecalculatePay(EnumDiscountType.EXTRAPAY_3, out _PriceValues.UserExtraPay1, out _PriceValues.UserExtraPay1WithVat);
                            RecalculatePay(EnumDiscountType.EXTRAPAY_4, out _PriceValues.UserExtraPay2, out _PriceValues.UserExtraPay2WithVat);
                            RecalculatePay(EnumDiscountType.EXTRAPAY_5, out _PriceValues.UserExtraPay3, out _PriceValues.UserExtraPay3WithVat);
                        }
                        else
                        {
                            _PriceValues.SettlingExtraPay = 0;
                            _PriceValues.SettlingExtraPayWithVat = 0;
                            _PriceValues.AuthorExtraPay = 0;
                            _PriceValues.AuthorExtraPayWithVat = 0;
                            _PriceValues.UserExtraPay1 = 0;
                            _PriceValues.UserExtraPay1WithVat = 0;
                            _PriceValues.UserExtraPay2 = 0;
                            _PriceValues.UserExtraPay2WithVat = 0;
                            _PriceValues.UserExtraPay3 = 0;
                            _PriceValues.UserExtraPay3WithVat = 0;
                        }

                        // Part prices are saved before the product prices. Both stores are skipped
                        // when the calculation throws, because the catch block rethrows before
                        // reaching them.
                        this.SavePartPricesToCache(this._PartPriceValues);
                        this.SavePricesToCache(_PriceValues);
                    }
                    catch (Exception ex)
                    {
                        // The error is recorded on the core and then rethrown unchanged, so
                        // callers still see the exception.
                        _BusinessCore.SetLastError(ex);
                        throw;
                    }
                }
                // This is set even when the values came from the cache, so that the loaded flag
                // reflects the values now held.
                _PricesLoaded = true;
            }
        }
        /// <summary>
        /// saves the price values for this product to the external cache
        /// (only if its possible)
        /// </summary>
        /// <param name="Data"></param>
        private void SavePricesToCache(PriceValues Data)
        {
            // cached only for configured 
            if (IsConfigurablePrice)
            {
                // Configured prices are stored only while default components are in use. A
                // user-chosen configuration is not written, so it can never be served to another
                // request under the same key.
                if( _DefaultCompsLoaded || _AssignDefaultComps )
                {
                    // In XML feed mode prices stay in a field on this instance and never reach the
                    // shared cache.
                    if( _BusinessCore.XmlFeedMode) {
                        this._cachedPrices = Data;
                    }
                    else {
                        String key = "PRICEVALUES";
                        // The cache key combines currency, VAT country and Count, and the product
                        // key is passed separately, so each product, currency, country and amount
                        // gets its own entry. Configured prices are stored per session, because
                        // they depend on what was selected there.
                        key = String.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, Count);
                        _BusinessCore.Cache.Add(key, this.Product.PrimaryKey.ToString(), Data, _BusinessCore.UserSession.IDSession, 0, 0, 0, 0, (int)CacheEntryPriorityLevel.NORMAL, DateTime.Now.AddMinutes(20));
                    }
                }
            }
            else
            {
                if (_BusinessCore.XmlFeedMode) {
                    this._cachedPrices = Data;
                }
                else {
                    String key = "PRICEVALUES";
                    key = String.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, Count);
                    // Non-configured prices are stored per account rather than per session, so
                    // every session of the same account shares them. Entries expire 20 minutes
                    // after being written.
                    _BusinessCore.Cache.Add(key, this.Product.PrimaryKey.ToString(), Data, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0, (int)CacheEntryPriorityLevel.NORMAL, DateTime.Now.AddMinutes(20));
                }
            }
        }
        /// <summary>
        /// tryies to load products prices from the cache (only if its possible)
        /// </summary>        
        /// <returns></returns>
        private Boolean LoadPricesFromCache()
        {
            if (_BusinessCore.XmlFeedMode) {
                if (_cachedPrices != null) {
                    _PriceValues = _cachedPrices;
                    return true;
                }
                else
                    return false;
            }
            else {


                // cached only for configured 
                if (IsConfigurablePrice)
                {
                    // not assembled and assembled without props select - could be cached - edit - it should be cached independently in all cases
                    if (_DefaultCompsLoaded || _AssignDefaultComps)
                    {
                        String key = "PRICEVALUES";
                        key = String.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, Count);
                        // This lookup must use the same key format and the same session owner as
                        // SavePricesToCache. Otherwise a stored entry would never be found again.
                        object cached = _BusinessCore.Cache.Get(key, this.Product.PrimaryKey.ToString(), _BusinessCore.UserSession.IDSession, 0, 0, 0, 0);
                        // The type check keeps a foreign object stored under the same key from
                        // being cast. Such an object is treated as a cache miss.
                        if (cached != null && cached is PriceValues)
                        {
                            _PriceValues = (PriceValues)cached;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    // not assembles and noconfigured assembles
                    String key = "PRICEVALUES";
                    key = String.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, Count);
                    // Here the owner is the account, matching the non-configured branch of
                    // SavePricesToCache.
                    object cached = _BusinessCore.Cache.Get(key, this.Product.PrimaryKey.ToString(), _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0);
                    if (cached != null && cached is PriceValues)
                    {
                        _PriceValues = (PriceValues)cached;
                        return true;
                    }
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// saves the partprice values for this product to the external cache (only if its possible)
        /// </summary>
        /// <param name="Data"></param>
        private void SavePartPricesToCache(PartPriceValues Data)
        {
            if (_BusinessCore.XmlFeedMode)
            {
                this._cachedPartPrices = Data;
            }
            else
            {
                String key = "PARTPRICEVALUES";
                key = String.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, Count);
                // Part prices are always stored per account, even for configured products, whereas
                // the main price values follow the session or account split.
                _BusinessCore.Cache.Add(key, this.Product.PrimaryKey.ToString(), Data, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0, (int)CacheEntryPriorityLevel.NORMAL, DateTime.Now.AddMinutes(20));
            }
        }

        /// <summary>
        /// tries to load partprices values for this product to the external cache (only if its possible)
        /// </summary>        
        /// <returns></returns>
        private Boolean LoadPartPricesFromCache()
        {
            if (_BusinessCore.XmlFeedMode)
            {
                if (this._cachedPartPrices != null)
                {
                    this._PartPriceValues = this._cachedPartPrices;
                    return true;
                }
                else
                    return false;
            }
            else
            {               
                String key = "PARTPRICEVALUES";
                key = String.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", key, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, Count);
                object cached = _BusinessCore.Cache.Get(key, this.Product.PrimaryKey.ToString(), _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0);
                if (cached != null && cached is PartPriceValues)
                {
                    _PartPriceValues = (PartPriceValues)cached;
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// returns true, if the type of the product is an assembly
        /// </summary>
        /// <returns></returns>
        private Boolean ProductIsAssembly()
        {
            // Types 1 and 2 count as assemblies.
            return Product.Type == (short)EnumProductType.ASSEMBLY || Product.Type == (short)EnumProductType.CONFIGURABLEASSEMBLY;
        }
        /// <summary>
        /// gets the catalogue price of the product includeding catalogue extrapays
        /// </summary>
        public override double CataloguePrice
        {
            get
            {
                double inRet = 0;
                
                inRet += base.CataloguePrice;

                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    // Components whose price is Int32.MinValue, meaning unset, are skipped. The
                    // others add their price times their count, for example 10 × 3 = 30.
                    if (SelectedComponents[i].CataloguePrice != Int32.MinValue)
                        inRet += SelectedComponents[i].CataloguePrice * SelectedComponents[i].Count;
                }

                
                // do the rounding 
                PriceCalculationLevel pcl = _BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS);
                // Rounding uses the rounding type of the unit-price-with-properties level and is
                // skipped if the value is already adjusted.
                if (pcl.RoundingType != (int)CalcPrice.EnumRoundType.NONE && !this.IsAdjustedCataloguePrice)
                    inRet = CalcPrice.RoundValueEx(inRet, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);

                return inRet;
            }
        }
        public double CataloguePriceForRequiredCount
        {
            get
            {
                // For products sold only in whole packages, the price is scaled by the number of
                // pieces in a package. For example, 2.5 with 12 pieces gives 30.
                if( Product.OnlySellWholePackages && Product.PiecesInPackage > 0 )
                    return CataloguePrice * Product.PiecesInPackage; 
                return CataloguePrice;
            }
        }        
        public double CataloguePriceWithVatForRequiredCount
        {
            get
            {
                if (Product.OnlySellWholePackages && Product.PiecesInPackage > 0)
                    return CataloguePriceWithVat * Product.PiecesInPackage;

                return CataloguePriceWithVat;
            }
        }
        public double CataloguePriceForRequiredCountWithVat
        {
            get
            {
                return CataloguePriceWithVatForRequiredCount;
            }
        }
        /// <summary>
        /// gets the catalogue price of the product includeding catalogue extrapays - with included VAT amount
        /// </summary>
        public override double CataloguePriceWithVat
        {
            get
            {
                double inRet = 0;
                inRet += base.CataloguePriceWithVat;              

                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    if (SelectedComponents[i].CataloguePrice != Int32.MinValue)
                        inRet += SelectedComponents[i].CataloguePriceWithVat * SelectedComponents[i].Count;
                }

                // do the rounding 
                PriceCalculationLevel pcl = _BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS);
                if (pcl.RoundingType != (int)CalcPrice.EnumRoundType.NONE && !this.IsAdjustedCataloguePriceWithVat)
                    inRet = CalcPrice.RoundValueEx(inRet, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);

                return inRet;
            }
        }

        public override double CustomerPriceWithVat
        {
            get
            {
                // The customer price is the unit price, including selected properties.
                return UnitPriceWithVat;
            }
        }
        public double PriceWithVatForRequiredAmount
        {
            get
            {
                return CustomerPriceWithVat;
            }
        }
        public Boolean IsAdjustedCustomerPriceWithVat
        {
            get
            {
                return IsAdjustedUnitPriceWithVat;
            }
        }
        public override double CustomerPrice
        {
            get
            {
                return UnitPrice;
            }
        }
        public Boolean IsAdjustedCustomerPrice
        {
            get
            {
                return IsAdjustedUnitPrice;
            }
        }
        /// <summary>
        /// gets the unit price of unrounded price
        /// </summary>
        public double RoundedCustomerPrice
        {
            get
            {
                return CalcPrice.RoundValueEx(CustomerPrice,
                    _BusinessCore.PriceModule.RoundType,
                    _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
            }
        }
        /// <summary>
        /// gets the unit price of unrounded price  - modified with vat, parameter has TO 
        /// </summary>
        public double RoundedCustomerPriceWithVat
        {
            get
            {
                if (!IsAdjustedCustomerPriceWithVat)
                    return CalcPrice.RoundValueEx(
                        CustomerPriceWithVat,
                        _BusinessCore.PriceModule.RoundType,
                        _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return CustomerPriceWithVat;
            }
        }

        /// <summary>
        /// Gets the default package price
        /// </summary>
        public double RoundedCustomerPriceForRequiredCount
        {
            get
            {
                if (!IsAdjustedCustomerPriceForRequiredCount)
                    return CalcPrice.RoundValueEx(
                        CustomerPriceForRequiredCount,
                        _BusinessCore.PriceModule.RoundType,
                        _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return CustomerPriceForRequiredCount;
            }
        }

        /// <summary>
        /// Gets the default package price
        /// </summary>
        public double RoundedCustomerPriceForRequiredCountWithVat
        {
            get
            {
                if (!IsAdjustedCustomerPriceForRequiredCountWithVat)
                    return CalcPrice.RoundValueEx(
                        CustomerPriceForRequiredCountWithVat,
                        _BusinessCore.PriceModule.RoundType,
                        _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return CustomerPriceForRequiredCountWithVat;
            }
        }
        /// <summary>
        /// Gets the default package price
        /// </summary>
        public virtual double CustomerPriceForRequiredCount
        {
            get
            {
                this.RecalculatePrice(true);
                // This is the price for the required count of the package, taken from the last
                // calculation.
                return _PriceValues.PackingPrice;
            }
        }
        /// <summary>
        /// Gets the default package price
        /// </summary>
        public virtual double CustomerPriceForRequiredCountWithDPH
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.PackingPriceWithVat;
            }
        }
        /// <summary>
        /// Gets the default package price
        /// </summary>
        public virtual double CustomerPriceForRequiredCountWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.PackingPriceWithVat;
            }
        }

        /// <summary>
        /// Gets the flag that the default package price was rounded, one of option versions of the adjusting - withvat
        /// </summary>
        public Boolean IsAdjustedCustomerPriceForRequiredCount
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.IsAdjustedPackingPrice;
            }
        }
        /// <summary>
        /// Gets the flag that the default package price was rounded, one of option versions of the adjusting - withvat
        /// </summary>
        public Boolean IsAdjustedCustomerPriceForRequiredCountWithVat
        {
            get
            {
                this.RecalculatePrice(true);
                return _PriceValues.IsAdjustedPackingPriceWithVat;
            }
        }

        /// <summary>
        /// gets the basic price of the product - it means the catalogue price - any allways-valid discounts
        /// </summary>
        public override double BasicPrice
        {
            get
            {
                double Basic = base.BasicPrice;
                for( int i = 0; i < SelectedComponents.Count; i++ )
                {
                    if( SelectedComponents[i].BasicPrice != Int32.MinValue )
                        Basic += SelectedComponents[i].BasicPrice * SelectedComponents[i].Count;
                }

                // do the rounding 
                Basic = CalcPrice.RoundValueEx(Basic, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);

                return Basic;
            }
        }
        /// <summary>
        /// gets the basic price of the product - it means the catalogue price - any allways-valid discounts - with included vat amount
        /// </summary>
        public override double BasicPriceWithVat
        {
            get
            {
                double Basic = base.BasicPriceWithVat;
                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    if (SelectedComponents[i].BasicPrice != Int32.MinValue)
                        Basic += SelectedComponents[i].BasicPriceWithVat * SelectedComponents[i].Count;
                }

                // do the rounding 
                PriceCalculationLevel pcl = (PriceCalculationLevel)
                    _BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey((int)EnumCalculationLevel.PARTBASEPRICE);
                Basic = CalcPrice.RoundValueEx(Basic, (CalcPrice.EnumRoundType)pcl.RoundingType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);

                return Basic;
            }
        }
        
        /// <summary>
        /// gets the basic statistick of extra payvalue (with vat) - un-desided for which kind of extra pay
        /// it is used in statistics of orders
        /// expects, that the data conatin extrapays
        /// </summary>
        public virtual double ExcludedExtraPayWithVat
        {
            get
            {
                double inRet = 0;
                RecalculatePrice(true);
                if (ExtraPay != null)
                {
                    for (int i = 0; i < ExtraPay.Count; i++)
                    {
                        // Only extra pays not already included in the catalogue price are summed.
                        if (ExtraPay[i].IncludeAt != Quaretix.InShop.Modules.PriceModule.ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE)
                        {
                            inRet += ExtraPay[i].ValueWithForAmount;
                        }
                    }
                }
                return inRet;
            }
        }
        /// <summary>
        /// gets the missing extra pays - witch are not accessible on normal catalouge prices
        /// its sum of all the undesizable extrapays such as fix request extrapay, settling extra pay,...
        /// good for orders and products, which are saved
        /// </summary>
        public virtual string ExtraPayWithVatForXml
        {
            get
            {
                double temp = 0;
                RecalculatePrice(true);

                // Values equal to Int32.MinValue are treated as unset and skipped. The sum is
                // formatted with two decimals.
                if (_PriceValues.AuthorExtraPayWithVat != System.Int32.MinValue)
                    temp += _PriceValues.AuthorExtraPayWithVat;

                if (_PriceValues.SettlingExtraPayWithVat != System.Int32.MinValue)
                    temp += _PriceValues.SettlingExtraPayWithVat;

                if (_PriceValues.UserExtraPay1WithVat != System.Int32.MinValue)
                    temp += _PriceValues.UserExtraPay1WithVat;

                if (_PriceValues.UserExtraPay2WithVat != System.Int32.MinValue)
                    temp += _PriceValues.UserExtraPay2WithVat;

                if (_PriceValues.UserExtraPay3WithVat != System.Int32.MinValue)
                    temp += _PriceValues.UserExtraPay3WithVat;

                return temp.ToString("#,##0.00");
            }
        }
        #region extra pay
        /// <summary>
        /// Gets the desizion value
        /// Sum of all the settling extrapays for amount
        /// </summary>
        public override double SettlingExtraPay
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.SettlingExtraPay;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all the settling extrapays for amount - modified by vat
        /// </summary>
        public override double SettlingExtraPayWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.SettlingExtraPayWithVat;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all the author extra pays for the whole amoutn
        /// win order from fix request is example
        /// </summary>
        public override double AuthorExtraPay
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.AuthorExtraPay;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all the author extra pays for the whole amoutn  - modified by vat
        /// win order from fix request is example
        /// </summary>
        public override double AuthorExtraPayWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.AuthorExtraPayWithVat;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all settling extrapay for the whole amount
        /// </summary>
        public override double UserExtraPay1
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay1;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all settling extrapay for the whole amount  - modified by vat
        /// </summary>
        public override double UserExtraPayWithVat1
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay1WithVat;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all settling extrapay for the whole amount
        /// </summary>
        public override double UserExtraPay2
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay2;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all settling extrapay for the whole amount - modified by vat
        /// </summary>
        public override double UserExtraPayWithVat2
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay2WithVat;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all settling extrapay for the whole amount
        /// </summary>
        public override double UserExtraPay3
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay3;
            }
        }
        /// <summary>
        /// Gets the desizion value
        /// Sum of all settling extrapay for the whole amount - modified by vat
        /// </summary>
        public override double UserExtraPayWithVat3
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay3WithVat;
            }
        }
#endregion // extra pay
        /// <summary>
        /// Gets the delivery time for the product
        /// </summary>
        public Object DeliveryTime
        {
            get
            {
                return getDeliveryTime();
            }
        }

        /// <summary>
        /// Overriden for property exposing
        /// for some parameters, data or cache was not sufficient
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public override object GetValue(string Name)
        {            
            // Names are compared case-insensitively, and these two values are computed here rather
            // than read from the stored data.
            if (String.Compare(Name, "DELIVERYTIME", true) == 0) 
                return DeliveryTime;
            else if (String.Compare(Name, "NOTINSTORE", true) == 0)
            {
                return this.NotInStore;
            }
            else 
                return base.GetValue(Name);
        }

        /// <summary>
        /// Gets the opposite value of NotInStore flag
        /// </summary>
        public bool OnStore
        {
            get { return !this.NotInStore; }
        }

        /// <summary>
        /// Gets the info if product is in store or not 
        /// </summary>
        public bool NotInStore
        {
            get { 
                // FLAG = 0,		// if NotInStore flag is set
				// AMOUNT = 1,		// if amount of product is lower then MinAmountInStore multiplicated by PieceAmount -- updated - if amount in stock is same as or bigger then required amount and bigger than 0
				// COMBINE = 2,		// combine FLAG and AMOUNT (OR)
                if (_BusinessCore.DeliveryTimeSettings.NotInStoreDetection == DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG || !_BusinessCore.DeliveryTimeSettings.AutoSetNotInStore)
                    return _Product.NotInStore;
                else
                {
                    if (_Product.NotInStore)
                        return true;
                    else
                    {
                        return !getIsInStore(_BusinessCore.DeliveryTimeSettings);
                    }
                }
            }
        }
        /// <summary>
        /// getter and setter. Gets and sets the info weather ehta amount of RESERVED products should be subtracted
        /// from the amount of product stored in stock
        /// </summary>
        public Boolean SubtractReservedFromAmountInStore
        {
            get
            {
                if (!_SubtractReservedFromAmountInStore.HasValue)
                {
                    _SubtractReservedFromAmountInStore = getSubtractReservedFromAmountInStore(); 
                }
                return _SubtractReservedFromAmountInStore.Value;
            }
            set { _SubtractReservedFromAmountInStore = value; }
        }
        public Boolean getSubtractReservedFromAmountInStore()
        {
            // This is read from a web config setting and defaults to false. The value is cached by
            // the property above until it is set again.
            bool val = BusinessCore.getBoolWebConfigSetting("AmountInStore.SubtractReserved", false);
            return val;
        }
        /// <summary>
        /// gets the amount of this product which is in store, if resredvedd modules is enabled so it znamikenka also substracts the reservations ...
        /// </summary>
        public double AmountInStore
        {
            get 
            {
                double val = this.Product.AmountInStore;
                if( SubtractReservedFromAmountInStore )
                {
                    double rAmount = ReservedAmount;
                    // A negative reservation is ignored unless negative reservations are enabled,
                    // and the result never falls below 0. For example, 5 in stock with 8 reserved
                    // gives 0.
                    if (rAmount < 0 && !this._BusinessCore.OrderSettings.NegativeReservationsEnabled)
                        rAmount = 0;

                    val -= rAmount;
                    if (val < 0)
                        val = 0;
                }
                // zisk dostupneho mnozstvi produktu v externim systemu
                if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange && ! _BusinessCore.UserSession.UserAccount.IsAnonymous) 
                {
                    ISObjectToProductInfo info = _BusinessCore.UserSession.UserAccount.InfosToProduct.GetFirstValueForProduct(IDProduct, 1);
                    if (info != null && info.Num1 > Int32.MinValue) {
                        val = info.Num1;
                    }
                }
                return val;
            }
        }
        /// <summary>
        /// Gets the total amount of product reserved in all processing orders
        /// </summary>
        public double ReservedAmount
        {
            get { return getReservedAmount(); }
        }
        private double getReservedAmount()
        {
            // first - search in weel indexed table hashtable - better performance
            double tempAmount;
            // The precomputed table on the core is tried first. The view values are only used when
            // the product is missing from it.
            if (_BusinessCore.StoreReservedAmountTable != null
                && _BusinessCore.StoreReservedAmountTable.TryGetValue(this.IDProduct, out tempAmount))
                return tempAmount;

            // backup - search in view and return the value
            double reservedAmountInOrders = this.Product.ReservedAmount;
            // Unset values (Int32.MinValue) count as 0 before the two reserved amounts are added.
            if (reservedAmountInOrders == Int32.MinValue)
                reservedAmountInOrders = 0;
            double reservedAmountInSCarts = this.Product.ProcessingOrdersAmount;
            if (reservedAmountInSCarts == Int32.MinValue)
                reservedAmountInSCarts = 0;
            return reservedAmountInOrders + reservedAmountInSCarts;
        }
        /// <summary>
        /// indicates, wheter the product is in store or not (surprise)
        /// </summary>
        /// <param name="setting">the delivery time setting</param>
        /// <returns></returns>
        private Boolean getIsInStore(DeliveryTimeSetting setting)
        {
            Double mainAmount = (double)this.Product.PieceAmount;
            Double amountInStore = (double)AmountInStore;
            switch (setting.NotInStoreDetection)
            {
                case DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG:
                    {
                        return (!_Product.NotInStore);
                    }
                case DeliveryTimeSetting.NotInStoreDetectionEnum.AMOUNT:
                    {
                        // A minimum of 0 means any positive stock counts as in stock. Otherwise
                        // the stock must reach the minimum times the piece amount, for example 2 ×
                        // 6 = 12.
                        if (setting.MinAmountInStore == 0d)
                            return amountInStore > 0d;

                        return (amountInStore >= setting.MinAmountInStore * mainAmount);
                    }
                case DeliveryTimeSetting.NotInStoreDetectionEnum.COMBINE:
                    {
                        Boolean isNotInStore = _Product.NotInStore;
                        // The flag overrides the amount. A product flagged as not in store is
                        // never in store.
                        if (isNotInStore) return false;

                        // its not NOT in store, so ddont care about flag

                        if (setting.MinAmountInStore == 0d)
                            return amountInStore > 0d;

                        return (amountInStore >= setting.MinAmountInStore * mainAmount);
                    }
                // An unknown detection mode is treated as in stock.
                default:
                    {
                        return true;
                    }
            }
        }
        /// <summary>
        /// returns the valid information about delivery time
        /// </summary>
        /// <returns></returns>
        private Object getDeliveryTime()
        {
            Boolean useMain = true;
            DeliveryTimeSetting setting = _BusinessCore.DeliveryTimeSettings;
            Boolean isInStore = getIsInStore(setting);
            switch (setting.Mode)
            {
                case DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS:
                    useMain = true;
                    break;
                case DeliveryTimeSetting.DeliveryTimeUsage.INSTORE:
                    useMain = isInStore;
                    break;
                case DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE:
                    useMain = !isInStore;
                    break;
            }
            // When the product is out of stock and a next supply date is known, the result is a
            // day count rather than a configured value: supply date plus extra days, minus today.
            // For example, supply in 3 days plus 2 extra days gives 5. It can be negative once the
            // date has passed.
            if (!isInStore && setting.UseNextSupplyDate && NextSupply > DBEngine.DATETIME_NULL_VALUE) // automatický výpočet delivery time podle NextSupply
            {
                DateTime d = NextSupply.Date;
                DateTime target = d.AddDays(setting.NextSupplyPlusDays);
                int diff = (target - DateTime.Today).Days;
                return diff;
            }
            // The forbidden, hidden and sale-forbidden checks run in this order, and the first one
            // that applies wins. A forbidden product also counts as hidden.
            if (setting.UseValueForForbidden) // DeliveryTime Settings
            {
                Boolean forbidden = (Boolean)GetValue("FORBIDDEN");
                if (forbidden) return setting.ValueForForbidden;
            }
            if (setting.UseValueForHidden) // DeliveryTime Settings
            {
                Boolean hidden = (Boolean)GetValue("HIDDEN") || (Boolean)GetValue("FORBIDDEN");
                if (hidden) return setting.ValueForHidden;
            }
            if (setting.UseValueForSaleForbidden) // DeliveryTime Settings
            {
                Boolean saleForbidden = (Boolean)GetValue("SALEFORBIDDEN");
                if (saleForbidden) return setting.ValueForSaleForbidden;
            }
            if (setting.AutoSetUnAvailableForSale && !isInStore) // DeliveryTime Settings
            {
                Boolean sale = (Boolean)GetValue("SALE");
                // A product on sale that is out of stock has no delivery time when this setting is
                // on.
                if (sale) return null; 
            }

            // all setting OK
            if (useMain)
            {
                return Product.DeliveryTime;
            }else{ // not in store
                // When the main time is not used, the INSTORE mode returns the not-in-store value,
                // and the other modes return the in-store value.
                if (setting.Mode == DeliveryTimeSetting.DeliveryTimeUsage.INSTORE)
                    return setting.ValueForNotInStore;
                else
                    return setting.ValueForInStore;
            }
        }

        private Boolean useMainProductPictureEnabled = false;

        /// <summary>
        /// gets or sets the information about using main product's picture in case of non-use in this one
        /// </summary>
        public Boolean UseMainProductPictureEnabled
        {
            get { return useMainProductPictureEnabled; }
            set { useMainProductPictureEnabled = value; }
        }

        /// <summary>
        /// gets the main product (original) from grouping (or the same product if this one is the main one)
        /// </summary>
        public SelectedProduct MainGroupingProduct
        {
            get
            {
                // The first product this one is grouped with is the main one. If others are
                // grouped under this product, it is the main one itself. With no grouping at all
                // there is none.
                if (GroupedWithProducts.Count > 0)
                    return new SelectedProduct(_BusinessCore, GroupedWithProducts[0].Product);
                else if (GroupedProducts.Count > 0)
                    return this;
                return null;
            }
        }

        public int MainGroupingID
        {
            get 
            {
                if (MainGroupingProduct != null)
                    return MainGroupingProduct.IDProduct;
                return 0;
            }
        }

        /// <summary>
        /// Gets the path to picture of SELECTED product
        /// </summary>
        public string Picture
        {
            get
            {
                // Linked products always show their own picture, with no fallback to the main
                // product.
                if (this.ParentCollection != null && this.ParentCollection is SelectedProductCollection 
                    && this.ParentCollection.Name == "SelectedLinked")
                    return Product.Picture;

                // The main product's picture is used only when this product has none, the fallback
                // is enabled, and the main product is a different product. This avoids returning
                // to itself.
                if (String.IsNullOrEmpty(Product.Picture) && UseMainProductPictureEnabled && this.MainGroupingProduct != null && this.MainGroupingProduct.IDProduct != this.IDProduct)
                {
                    return MainGroupingProduct.Picture;
                }
                return Product.Picture;
            }
        }

        /// <summary>
        /// Gets the path to picture of SELECTED product
        /// </summary>
        public string Thumbnail
        {
            get
            {
                if (this.ParentCollection != null && this.ParentCollection is SelectedProductCollection
                     && this.ParentCollection.Name == "SelectedLinked")
                    return Product.Thumbnail;

                if (String.IsNullOrEmpty(Product.Thumbnail) && UseMainProductPictureEnabled && this.MainGroupingProduct != null && this.MainGroupingProduct.IDProduct != this.IDProduct)
                {
                    return MainGroupingProduct.Thumbnail;
                }
                return Product.Thumbnail;
            }
        }

        /// <summary>
        /// Gets the root currency
        /// </summary>
        /// <returns></returns>
        private Currency getRootCurrency()
        {
            // The first currency flagged as root is returned, or null when no currency is flagged.
            CurrencyCollection collection = _BusinessCore.GetCurrencies();
            foreach (Currency c in collection)
            {
                if (c.IsRoot) // flag in DB asi - nezname
                {
                    return c;
                }
            }
            return null; // default
        }
        /// <summary>
        /// returns the selected pricelist price 
        /// </summary>
        /// <param name="priceList"></param>
        /// <returns></returns>
        public Price GetPriceListPrice(PriceList priceList, Currency currency)
        {
            if (priceList != null && this.Product.Prices.Count > 0)
            {
                int i = 0;
                Price p;
                // Lookup order: a price in this price list for the requested currency, then the
                // same price list in the root currency, then any price in that list. It returns
                // null when no price matches.
                for (; i < this.Product.Prices.Count; i++)
                {
                    p = this.Product.Prices[i];
                    if (p.PriceList.IDPriceList == priceList.IDPriceList && p.IDCurrency == currency.IDCurrency)
                        return p;
                }
                Currency rootCur = getRootCurrency();
                // now no suitable listprice found - return the first in the list
                if (rootCur != null) // find the default currency price then
                {
                    i = 0;
                    for (; i < this.Product.Prices.Count; i++)
                    {
                        p = this.Product.Prices[i];
                        if (p.PriceList.IDPriceList == priceList.IDPriceList && p.IDCurrency == rootCur.IDCurrency)
                            return p;
                    }
                }
                i = 0;
                for (; i < this.Product.Prices.Count; i++)
                {
                    p = this.Product.Prices[i];
                    if (p.PriceList.IDPriceList == priceList.IDPriceList)
                        return p;
                }
                return null;
            }
            return null;
        }

        public object GetPriceListPriceValue(PriceList priceList, Currency currency)
        {
            Price temp = GetPriceListPrice(priceList, currency);
            if (temp != null)
            {
                // Whatever price was found is converted into the requested currency, so a fallback
                // price is still returned in that currency.
                CalcPrice t = new CalcPrice(_BusinessCore, temp, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                t.ExchangeCurrency(currency);
                return t.Value;
            }
            return null;
        }

        public object GetPriceListPriceValueWithVat(PriceList priceList, Currency currency)
        {
            Price temp = GetPriceListPrice(priceList, currency);
            if (temp != null)
            {
                CalcPrice t = new CalcPrice(_BusinessCore, temp, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                t.ExchangeCurrency(currency);
                return t.ValueWithVat;
            }
            return null;
        }


        /// <summary>
        /// if the product is banded - so the primarynav link is only for one the first witchets product, 
        /// if the variant is choosed, so all functionality of selected product will work with variant instead
        /// </summary>
        private SelectedProduct _firstFoundVariant = null;
        public SelectedProduct FirstFoundVariant
        {
            get
            {
                // A found variant is cached. When none is found the lookup repeats on each read.
                // Any error returns null.
                if (_firstFoundVariant != null) return _firstFoundVariant;
                try
                {
                    object tmp = GetConstraintValue("SelectedBandedProductID");
                    if (tmp != null && tmp is int)
                    {
                        int bandedProductID = (int)tmp;
                        // A variant is created only for a positive id that differs from this
                        // product.
                        if (bandedProductID > 0 && bandedProductID != this.IDProduct)
                        {
                            _firstFoundVariant = new SelectedProduct(_BusinessCore, bandedProductID); ;
                        }
                    }
                    return _firstFoundVariant;
                }
                catch 
                {
                    return null;
                }
            }
        }
        public string PriceCalcLogString
        {
            get
            {
                // Each log entry is followed by an HTML line break. The result is empty when there
                // is no log.
                String s = String.Empty;
                if (PriceCalcLog != null)
                {
                    for (int i = 0; i < PriceCalcLog.Count; i++)
                    {
                        s += PriceCalcLog[i].ToString() + " <br>\n";
                    }
                }

                return s;
            }
        }

        /// <summary>
        /// gets the collection of possible deliveries for the produc
        /// </summary>
        public DeliveryMethodCollection AvailableDeliveries
        {
            get
            {
                if (_availableDeliveries == null)
                {

                    // In XML feed mode with deliveries disabled, an empty collection is cached and
                    // returned.
                    if (this._BusinessCore.XmlFeedMode)
                    {
                        if (!this._BusinessCore.XmlFeedSettings.DeliveriesEnabled)
                        {
                            _availableDeliveries = new DeliveryMethodCollection(_BusinessCore, "EmptyDeliveries");
                            _availableDeliveries.ManuallyFilled = true;
                            return _availableDeliveries;
                        }
                    }
                    
                    String domain = this._BusinessCore.DomainForSEO;
                    if (String.IsNullOrEmpty(domain)) // only for HDN
                        domain = getCurrentDomain(); 

                    // Delivery prices are computed as if the cart held only this product.
                    SelectedProductList productList = new SelectedProductList(_BusinessCore, this);
                    _availableDeliveries = PaymentDeliveryMethodSelector.GetEnabledDeliveries(
                        this._BusinessCore,
                        this._BusinessCore.EnabledDeliveriesForEndCustomer,
                        this._BusinessCore.EnabledPaymentsForEndCustomer,
                        productList,
                        this._BusinessCore.PriceModule.TargetCountry,
                        this._BusinessCore.PriceModule.ActiveCurrency, domain,
                        this._BusinessCore.ElectronicGoodsSetting, true);
                    if (_availableDeliveries != null)
                    {
                        for (Int32 i = 0; i < _availableDeliveries.Count; i++)
                        {
                            DeliveryMethod delMethod = _availableDeliveries[i];
                            // Int32.MinValue marks the combined price as unset until a payment
                            // price is found.
                            delMethod.DeliveryAndPaymentPriceForProduct = Int32.MinValue;
                            delMethod.DeliveryAndPaymentPriceWithVatForProduct = Int32.MinValue;

                            CalcPrice delPrice = null;
                            // Free shipping gives a delivery price of zero, and a zero CalcPrice
                            // still feeds into the payment price below.
                            if (!this.Product.FreeShipping) {
                                delPrice = delMethod.GetPostagePrice(
                                    productList.Weight,
                                    productList.CartPrice,
                                    productList.CartPriceWithVat,
                                    1,// 1piece - no matter what the second param could be, it ignores productCount argument with regards to the rounding - see code
                                    this._BusinessCore.PriceModule.TargetCountry);

                                delMethod.DeliveryPriceForProduct = delPrice.Value;
                                delMethod.DeliveryPriceWithVatForProduct = delPrice.ValueWithVat;
                            } else {
                                delMethod.DeliveryPriceForProduct = 0;
                                delMethod.DeliveryPriceWithVatForProduct = 0;
                                delPrice = new CalcPrice(this._BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
                                delPrice.Value = 0;
                                delPrice.ValueWithVat = 0;
                            }

                            // Payment is priced unless the product ships free and payment is free
                            // together with delivery. Only the first enabled payment method for
                            // the delivery counts. With no payment method, the combined price
                            // stays unset.
                            if (!this.Product.FreeShipping || !this._BusinessCore.OrderSettings.PaymentFreeByDelivery) {
                                PaymentMethodCollection availablePaymentForAmount = PaymentDeliveryMethodSelector.GetEnabledPayments(
                                        this._BusinessCore,
                                        productList,
                                        this._BusinessCore.EnabledCODPaymentsForEndCustomer,
                                        _BusinessCore.PriceModule.ActiveCurrency,
                                        this._BusinessCore.PriceModule.TargetCountry, domain, false); 
                                availablePaymentForAmount = PaymentDeliveryMethodSelector.SelectEnabledPaymentsForDelivery(_BusinessCore, availablePaymentForAmount, delMethod);
                                if (availablePaymentForAmount.Count > 0) // VIEWS LACK...
                                {
                                    PaymentMethod payMethod = availablePaymentForAmount[0];
                                    CalcPrice payPrice = payMethod.GetPaymentPrice(productList, delPrice, null);
                                    delMethod.DeliveryAndPaymentPriceForProduct = delMethod.DeliveryPriceForProduct + payPrice.Value;
                                    delMethod.DeliveryAndPaymentPriceWithVatForProduct = delMethod.DeliveryPriceWithVatForProduct + payPrice.ValueWithVat;
                                }
                            }
                        }
                    }                                      
                }
                return _availableDeliveries;
            }
        }
        
        /// <summary>
        /// This is the percentage basic discount including VAT.
        /// </summary>
        public double AppliedDiscountsPercent
        {
            get { return ProcentualBasicDiscountWithVat; }
        }

        public int IDCartItem
        {
            // Int32.MinValue marks that this product is not a cart item.
            get { return System.Int32.MinValue; }
        }

        public bool AsGift
        {
            get { return false; }
        }

        /// <summary>
        /// holds the computed price values of the product
        /// </summary>
        private class PriceValues
        {
            public double UnitPrice;
            public double UnitPriceWithVat;
            public double UnitPriceWithoutProps;
            public double UnitPriceWithoutPropsWithVat;
            public bool IsAdjustedUnitPrice;
            public bool IsAdjustedUnitPriceWithVat;
            public bool IsAdjustedUnitPriceWithoutProps;
            public bool IsAdjustedUnitPriceWithoutPropsWithVat;
            public double PackingPrice;
            public double PackingPriceWithVat;
            public bool IsAdjustedPackingPrice;
            public bool IsAdjustedPackingPriceWithVat;
            public double SettlingExtraPay;
            public double AuthorExtraPay;
            public double UserExtraPay1;
            public double UserExtraPay2;
            public double UserExtraPay3;
            public double SettlingExtraPayWithVat;
            public double AuthorExtraPayWithVat;
            public double UserExtraPay1WithVat;
            public double UserExtraPay2WithVat;
            public double UserExtraPay3WithVat;
            public CalcLog CalcLog;
        }

        private class DiscountHolder
        {
            public Discount Discount;
            public Int32 NestingLevel;
        }

        public override ProductDiscountCollection ProductDiscounts
        {
            get
            {
                if (_ProductDiscounts == null)
                {
                    // Tree discounts are added only in server mode, inside a product collection,
                    // when a tree structure exists.
                    _ProductDiscounts = base.ProductDiscounts;
                    // vylepseni - Discounts in Category tree
                    if (_BusinessCore.ServerMode)
                    {
                        if (_ParentCollection != null && _ParentCollection is SelectedProductCollection && _BusinessCore.TreeStructure != null)
                        {
                            // pokud už jsou nějáké, až případně teď novější pro stejný produkt
                            if (this.ProductTreeDiscounts != null && this.ProductTreeDiscounts.Count > 0)
                            {
                                // A collection that is not manually filled is first copied into a
                                // manual one, so the added tree discounts are not lost when the
                                // collection is read from the database.
                                if (!_ProductDiscounts.ManuallyFilled)
                                {
                                    ProductDiscountCollection oldProductDiscounts = new ProductDiscountCollection(_BusinessCore, "ProductDiscounts", this);
                                    oldProductDiscounts.ManuallyFilled = true;
                                    for (Int32 i = 0; i < _ProductDiscounts.Count; i++)
                                        oldProductDiscounts.Add(_ProductDiscounts[i]);
                                    _ProductDiscounts = oldProductDiscounts;
                                }
                                for (Int32 i = 0; i < this.ProductTreeDiscounts.Count; i++)
                                {
                                    _ProductDiscounts.Add(ProductTreeDiscounts[i]);
                                }
                            }
                        }
                    }
                }
                return _ProductDiscounts;
            }
        }


        #region discount tree
        /// <summary>
        /// musi tu byt tou nechci o vetsi rozsireni API takhle to aspon z verejne strany skryju, takze uvidime jak to bude vypadat pres cas, jestli se to osvedci...
        /// </summary>
        protected ProductDiscountCollection _ProductTreeDiscounts = null;
        internal ProductDiscountCollection ProductTreeDiscounts
        {
            get
            {
                // Tree discounts are gathered once and then cached for the life of the instance.
                if (_ProductTreeDiscounts == null)
                {
                    _ProductTreeDiscounts = new ProductDiscountCollection(_BusinessCore, "ProductTreeDiscounts", _Product);
                    _ProductTreeDiscounts.ManuallyFilled = true;
                    this.fillTreeDiscounts();
                }
                return _ProductTreeDiscounts;
            }
        }
        private void fillTreeDiscounts()
        {
            // podminit to starym flagem z configu - jeste je v configu
            if (this._BusinessCore.TreeStructure != null && this._BusinessCore.TreeStructure.AreTreeDiscounts) 
            {
                // pole pro serazeni podle vnoření levelu
                System.Collections.Generic.List<DiscountHolder> levels = new System.Collections.Generic.List<DiscountHolder>(10 * _Product.Inlevels.Count);

                for (Int32 i = 0; i < _Product.Inlevels.Count; i++)
                {
                    // nejdriv slevy na kategroiich
                    Int32 idLevel = _Product.Inlevels[i].IDLevel;
                    
                    System.Collections.Generic.List<Discount> treeDiscounts = this._BusinessCore.TreeStructure.getTreeDiscounts(_BusinessCore, idLevel);
                    if (treeDiscounts != null && treeDiscounts.Count > 0)
                    {
                        foreach (Discount d in treeDiscounts)
                        {
                            if (d != null)
                            {
                                // Each discount carries its nesting level, which is used for
                                // sorting.
                                Int32 nestingLevel = Convert.ToInt32(d.GetConstraintValue("nestinglevel"));
                                levels.Add(new DiscountHolder() { Discount = d, NestingLevel = nestingLevel });
                            }
                        }
                    }

                }

                // seradi slevy podle hodnoty nestingLevelu  (Level)
                levels.Sort(compareDiscountHoldersByNesting);

                // pridani slev z kategorii abych mel i vlastni tabulku
                System.Collections.Generic.Dictionary<Int32, Boolean> unicityTable = new System.Collections.Generic.Dictionary<int, bool>(levels.Count);
                for (Int32 i = 0; i < levels.Count; i++)
                {
                    // Each discount id is added only once.
                    if (!unicityTable.ContainsKey(levels[i].Discount.IDDiscount))
                    {
                        _ProductTreeDiscounts.Add(levels[i].Discount);
                        unicityTable.Add(levels[i].Discount.IDDiscount, true);
                    }
                }
            } // use tree discounts
        }

        /// <summary>
        /// Compares two holders by nesting level in ascending order.
        /// </summary>
        private int compareDiscountHoldersByNesting(DiscountHolder item1, DiscountHolder item2)
        {
            return item1.NestingLevel.CompareTo(item2.NestingLevel);
        }

        #endregion //  discount tree
    } // SelectedProduct
} // Quaretix.InShop.BusinessLayer
