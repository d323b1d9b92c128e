using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A component chosen for a selected (configured) product: the component of the assembly, the
    /// group it was chosen in and its count; its prices are those of the component in the
    /// assembly.
    /// </summary>
    public class SelectedComponent : SelectedProductPart, ICompItemForPriceCalc
    {
        private SelectedComponentAttributes _Attributes = new SelectedComponentAttributes();
        private ComponentOfProduct _ComponentOfProduct = null;
        private ComponentGroupForProduct _ComponentGroupForProduct = null;
        private ComponentDiscountCollection _ComponentDiscounts = null;
        private PricesForComponent _ComponentPrices = null;
        private IItemForPriceCalc _SelectedProduct = null;

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ComponentOfProduct ComponentOfProduct
        {
            get { return _ComponentOfProduct = GetPropertyValue("ComponentOfProduct", _ComponentOfProduct, _Attributes.IDComponentOfProduct); }
        }

        /// <summary>
        /// The group the component was chosen in; null for a part of a group product.
        /// </summary>
        public ComponentGroupForProduct ComponentGroupForProduct
        {
            get
            {
                if (_ComponentGroupForProduct == null && _Attributes.IDComponentGroupForProduct != int.MinValue)
                    _ComponentGroupForProduct = GetPropertyValue("ComponentGroupForProduct", _ComponentGroupForProduct, _Attributes.IDComponentGroupForProduct);
                return _ComponentGroupForProduct;
            }
        }

        /// <summary>
        /// The selected product (assembly) the component belongs to.
        /// </summary>
        public IItemForPriceCalc SelectedProduct
        {
            get { return _SelectedProduct; }
            set { _SelectedProduct = value; }
        }

        public ComponentDiscountCollection ComponentDiscounts
        {
            get
            {
                if (_ComponentDiscounts == null)
                    _ComponentDiscounts = new ComponentDiscountCollection(_BusinessCore, "ComponentDiscounts", ComponentOfProduct);
                return _ComponentDiscounts;
            }
        }

        public PricesForComponent ComponentPrices
        {
            get
            {
                if (_ComponentPrices == null)
                    _ComponentPrices = new PricesForComponent(_BusinessCore, this);
                return _ComponentPrices;
            }
        }

        public CalcLog CalcLog
        {
            get { return ComponentPrices.CalcLog; }
            set { ComponentPrices.CalcLog = value; }
        }

        /// <summary>
        /// Calculates the prices of the component for its count in the active currency and VAT
        /// country, with the amount in the cart for quantity prices.
        /// </summary>
        public void RecalculateCompPrice(double cartAmount)
        {
            ComponentPrices.LoggingEnabled = ComponentPrices.CalcLog != null;
            ComponentPrices.CalcPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.ActiveVatCountry, Count, cartAmount);
            _IDCountry = _BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
            _IDCurrency = _BusinessCore.PriceModule.ActiveCurrency.IDCurrency;

            _PartPriceValues.AmountPartBasePrice = ComponentPrices.AmountPartBasePrice.Value;
            _PartPriceValues.AmountPartBasePriceWithVat = ComponentPrices.AmountPartBasePrice.ValueWithVat;
            _PartPriceValues.IsAdjustedAmountPartBasePrice = ComponentPrices.AmountPartBasePrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedAmountPartBasePriceWithVat = ComponentPrices.AmountPartBasePrice.IsAdjustedValueWithVat;
            _PartPriceValues.PartBasePrice = ComponentPrices.PartBasePrice.Value;
            _PartPriceValues.PartBasePriceWithVat = ComponentPrices.PartBasePrice.ValueWithVat;
            _PartPriceValues.IsAdjustedPartBasePrice = ComponentPrices.PartBasePrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedPartBasePriceWithVat = ComponentPrices.PartBasePrice.IsAdjustedValueWithVat;
            _PartPriceValues.UnitPartBasePrice = ComponentPrices.UnitPartBasePrice.Value;
            _PartPriceValues.UnitPartBasePriceWithVat = ComponentPrices.UnitPartBasePrice.ValueWithVat;
            _PartPriceValues.IsAdjustedUnitPartBasePrice = ComponentPrices.UnitPartBasePrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedUnitPartBasePriceWithVat = ComponentPrices.UnitPartBasePrice.IsAdjustedValueWithVat;
            _PartPriceValues.CataloguePrice = ComponentPrices.CatPrice.Value;
            _PartPriceValues.CataloguePriceWithVat = ComponentPrices.CatPrice.ValueWithVat;
            _PartPriceValues.IsAdjustedCataloguePrice = ComponentPrices.CatPrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedCataloguePriceWithVat = ComponentPrices.CatPrice.IsAdjustedValueWithVat;
            _PricesLoaded = true;
        }

        public override void RecalculatePrice(bool SupportedCache, double cartAmount)
        {
            if (!SupportedCache || IsRecalculatingRequired())
                RecalculateCompPrice(cartAmount);
        }

        /// <summary>
        /// The component of the assembly chosen with the key of the selection, in the group (or
        /// null for a part of a group product).
        /// </summary>
        public SelectedComponent(BusinessCore inBusinessCore, ComponentOfProduct inComponent, int PrimaryKey, ComponentGroupForProduct inGroup)
            : base(inBusinessCore, inComponent.Product, PrimaryKey)
        {
            _ComponentOfProduct = inComponent;
            _ComponentGroupForProduct = inGroup;
            _Attributes.IDComponentOfProduct = inComponent.IDComponentOfProduct;
            if (inGroup != null) _Attributes.IDComponentGroupForProduct = inGroup.IDComponentGroupForProduct;
        }

        public SelectedComponent(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore, Data, PropertyName) { }
    }
}
