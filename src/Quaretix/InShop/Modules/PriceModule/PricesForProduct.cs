using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>Uchovava udaje o cenach pro produkt</summary>
    public class PricesForProduct : PricesForProductPart
    {

        /// <summary>Promenna s konecnou cenou produktu. obsahuje i vypocet slev a prenasobeni komponentami</summary>
        private CalcPrice _UnitPrice;

        /// <summary>Jednotkova cena s vlastnostmi. Tato je pri selectu, kdy lze priradit slevu, cenu v puvodni mene</summary>
        protected CalcPrice _UnitPriceWithProps;

        /// <summary>Promenna s ceno zabaleni</summary>
        private CalcPrice _PackingPrice;

        #region Properties

        /// <summary>Ziska cenu za kus. Ta je V MENE DLE NASTAVENI</summary>
        public CalcPrice UnitPrice
        {
            get { return _UnitPrice; }
        }

        /// <summary>Ziska Jednotkovou cenu s vlastnostmi. Tato je pri selectu, kdy lze priradit slevu, cenu v puvodni mene. v mene dle nastaveni</summary>
        public CalcPrice UnitPriceWithProps
        {
            get { return _UnitPriceWithProps; }
        }

        /// <summary>Ziska nebo nastavi cenu za zabaleni</summary>
        public CalcPrice PackingPrice
        {
            get { return _PackingPrice; }
            set { _PackingPrice = value; }
        }
        #endregion

        /// <summary>Drzi informace o komponentach kompletu</summary>
        protected BusinessLayer.IComponentCollection _Components = null;

        /// <summary>Promenna do ktere se uklada hodnota jednotkove nakupni ceny vcetne slevy. Napr. sleva na komponentu k produktu
        /// <para>Cena je vuci komponentam prepocitavana</para>
        /// </summary>
        private CalcPrice _UnitBuyingPrice = null;

        /// <summary>Pomocne promenna pro uchovani hodnoty ceny, ktera muze byt pouzita pro vypocet slev k produktu</summary>
        private CalcPrice _PriceForDiscountApply = null;

        /// <summary>Konstruktor tridy</summary>
        /// <param name="inBusinessCore">Aktualni business nadrady objekt</param>
        /// <param name="inProduct">Objekt s informacemi produktu</param>
        public PricesForProduct(BusinessLayer.BusinessCore inBusinessCore, BusinessLayer.IItemForPriceCalc inProduct)
            : base(inBusinessCore, inProduct)
        {
            _Components = inProduct.GetSelectedComponents();
        }

        /// <summary>Ziska nakupni cenu s uvazovanim minimalni slevy</summary>
        /// <returns></returns>
        protected CalcPrice GetBuyingPriceWithMinimalDiscount()
        {
            // Any component without a minimal-discount buying price makes the whole assembly's
            // buying price null. A partial sum would understate the cost, so null is returned
            // instead. The result is also kept in _UnitBuyingPrice.
            if (BuyingPriceWithMin == null)
                _UnitBuyingPrice = null;
            else
            {
                // The price is copied before components are added, so BuyingPriceWithMin on this
                // object is never changed by the sum.
                _UnitBuyingPrice = BuyingPriceWithMin.Copy();
                for (int i = 0; i < _Components.Count; i++)
                {
                    if (_Components[i].ComponentPrices.BuyingPriceWithMin == null)
                    {
                        _UnitBuyingPrice = null;
                        break;
                    }
                    else
                        _UnitBuyingPrice.Add(_Components[i].ComponentPrices.BuyingPriceWithMin);
                }                
            }
            return _UnitBuyingPrice;
        }

        /// <summary>Pripravi cenu pro tpyovou slevu "baze pro slevu" v komplety.
        /// <para>k ceny komplety. jsou pripocitany jednotliva komponenty k teto hodnote lze aplikovat slevu typu "baze pro slevu". Cena je jiz prenasobena poctem kusu komponent v komplet</para></summary>
        /// <returns></returns>
        private CalcPrice SetBaseTotalPriceForCalculator()
        {
            // This is computed once per CalcPrice call and then reused. CalcPrice resets it, so
            // later calls use the current component prices.
            if (_PriceForDiscountApply == null)
            {
                _PriceForDiscountApply = SetBasePriceForCalculator().Copy();

                for (int i = 0; i < _Components.Count; i++)
                {
                    // Only components that allow GROUPPRODUCT discounts add to the base. For
                    // example, a 100 base plus a component at 20 with Count 3 gives 160.
                    if (_Components[i].ComponentOfProduct.SupportDiscount(EnumComponentDiscountApplyWay.GROUPPRODUCT))
                    {
                        CalcPrice oCalcPrice = _Components[i].ComponentPrices.SetBasePriceForCalculator();
                        oCalcPrice.Multiply(_Components[i].Count);

                        _PriceForDiscountApply.Add(oCalcPrice);
                    }
                }
            }

            return _PriceForDiscountApply;
        }

        /// <summary>Vrati kolekci pripoctu a poplatku pro danou polozku</summary>        
        /// <returns>V pripade nepozadovani nebo neaplikovatelnosti pripoctu i poplatku dojde k vraceni null</returns>
        public override List<ExtraPay> GetExtraPay()
        {
            // This always returns a list, possibly empty, and never null, whatever the summary
            // says. Null results from the base or from components are skipped.
            List<ExtraPay> allExtraPays = new List<ExtraPay>();

            List<ExtraPay> lstExtraPay = base.GetExtraPay();
            if (lstExtraPay != null)            
                allExtraPays.AddRange(lstExtraPay);            

            for (int i = 0; i < _Components.Count; i++)
            {
               lstExtraPay = _Components[i].ComponentPrices.GetExtraPay();
               if (lstExtraPay != null)
                   allExtraPays.AddRange(lstExtraPay);
            }

            return allExtraPays;
        }

        internal override int AssemblyIDVATRate
        {
            get
            {
                // The first component flagged UseComponentVATOnAssembly that has a product decides
                // the VAT rate. Later flagged components are ignored.
                var assemblyIDVATRate = base.AssemblyIDVATRate;

                for (int i = 0; i < _Components.Count; i++)
                {
                    if (_Components[i].ComponentOfProduct.UseComponentVATOnAssembly && _Components[i].ComponentOfProduct.Product!=null)
                    {
                        assemblyIDVATRate = _Components[i].ComponentOfProduct.Product.IDVATRate;
                        break;
                    }
                }
                return assemblyIDVATRate;
            }
        }

        /// <summary>Provede vypocet ceny produktu</summary>
        /// <param name="inSelectedCurrency">zvolena mena, ve ktere se provede vypocet</param>
        /// <param name="inCountry">Obsahuje informace o zemi vybrane nakupujicim</param>
        /// <param name="inAmount">Pocet kusu vybraneho produktu </param>
        /// <param name="cartAmount">Pocet kusu vsech produktu v kosiku</param>
        /// <param name="priceCalculator">Provy objekt s cenovymi informacemi - napr. ciselnik typu slev</param>        
        public override void CalcPrice(BusinessLayer.Currency inSelectedCurrency, 
            BusinessLayer.Country inCountry,
            double inAmount, double cartAmount, ref PriceCalculator priceCalculator)
        {
            // The list is cleared before the base calculation because component discounts are
            // appended to it further down. Without this, repeated calls would pile them up.
            if (CalcDiscounts != null)//uvolnim pamet
                CalcDiscounts.Clear();
            _PriceForDiscountApply = null;
            
            base.CalcPrice(inSelectedCurrency, inCountry, inAmount, cartAmount, ref priceCalculator);

            bool adjustProduct = (inSelectedCurrency.ProductPriceAdjustSetting != null 
                                    && inSelectedCurrency.ProductPriceAdjustSetting.AdjustEnabled);  
            
            bool bUseCompPriceForCalculation = false;
            bool ProductBaseCalculated = false;

            bool onlyForAction = false;
            if (adjustProduct && inSelectedCurrency.ProductPriceAdjustSetting.OnlyForAction)
            {
                
                BusinessLayer.Discount d = _ProductDiscounts.GetApplicableDiscount(BusinessLayer.EnumDiscountType.ACTION);
                // Adjusting limited to action prices applies only if an ACTION discount is
                // applicable or the base price type is already an action price.
                onlyForAction = ((d != null) || (this._PriceType == EnumBasicPriceType.PRODUCTACTION));
            }

            //v pripade nepouzitelnosti slev pro komplety je rovnou provadena universalni korekce procesou
            if (adjustProduct && Product.Product.Type == (short)BusinessLayer.EnumProductType.CONFIGURABLEASSEMBLY)
            {
                // An assembly (Type 2) with no default components is adjusted right away, on the
                // base price. The later adjusting step skips Type 2, so it would otherwise never
                // be adjusted.
                bool isEmpty = (Product.Product.DefaultComponentsInGroups.Count == 0);
                if (isEmpty)
                {
                    if (CalcLog != null)CalcLog.AddPrefix("Adjusting assembly without components");
                    _AmountPartBasePrice = priceCalculator.AdjustProductPrice(_AmountPartBasePrice, onlyForAction);
                    if (CalcLog != null)CalcLog.RemovePrefix();

                    ProductBaseCalculated = true;
                }
            }

            // The unit price starts as a copy so that adding components does not change
            // _AmountPartBasePrice. That value is compared and possibly re-adjusted below.
            _UnitPrice = _AmountPartBasePrice.Copy();
            if (_Components.Count > 0)
            {
                bUseCompPriceForCalculation = true;
                if (CalcLog != null)CalcLog.AddPrefix("Components");
                for (int i = 0; i < _Components.Count; i++)
                {
                    double oAmount = _Components[i].Count;

                    // In ASSEMBLYAMOUNT mode the component's amount-price tier uses Count times
                    // inAmount. For example, Count 2 and inAmount 5 give 10.
                    if (_BusinessCore.PriceModule.AmountOfComponentForAmountPrice== EnumAmountOfComponentForAmountPrice.ASSEMBLYAMOUNT)
                        oAmount = _Components[i].Count*inAmount;

                    // The assembly's VAT rate is pushed down only when it differs from the
                    // product's own rate. This lets nested components follow an overridden
                    // assembly VAT.
                    if (AssemblyIDVATRate != _Product.Product.IDVATRate)// _i.e. if we are dealing with subcomponent - overriden assemblies' vat logic
                        _Components[i].ComponentPrices.AssemblyIDVATRate = AssemblyIDVATRate;

                    _Components[i].CalcLog = CalcLog;
                    // The log must be assigned before recalculating, so the component's steps land
                    // under the "Components" prefix.
                    _Components[i].RecalculateCompPrice(oAmount);

                    CalcPrice oCalcPrice = _Components[i].ComponentPrices.AmountPartBasePrice.Copy();
                    // The component price is per piece, so it is multiplied by the number of
                    // pieces in the assembly before being added.
                    oCalcPrice.Multiply(_Components[i].Count);

                    _UnitPrice.Add(oCalcPrice);
                    for (int j = 0; j < _Components[i].ComponentPrices.CalcDiscounts.Count; j++)
                    {
                        //Vypocet hodnot nad rusovymi cenami                        
                        CalcDiscount oCalcDiscount = new CalcDiscount(_BusinessCore, _Components[i].ComponentPrices.CalcDiscounts[j].Currency,
                            _Components[i].ComponentPrices.CalcDiscounts[j].CountryVatRate, 
                            _Components[i].ComponentPrices.CalcDiscounts[j].Discount);
                                                
                        // Values are copied into a new CalcDiscount, so the multiplication below
                        // does not change the component's own discount list.
                        oCalcDiscount.Value = _Components[i].ComponentPrices.CalcDiscounts[j].Value;
                        oCalcDiscount.ValueWithVat = _Components[i].ComponentPrices.CalcDiscounts[j].ValueWithVat;
                        
                        oCalcDiscount.Multiply(_Components[i].Count);
                        CalcDiscounts.Add(oCalcDiscount);
                    }
                }
                if (CalcLog != null)CalcLog.RemovePrefix();
                Log("Unit price with components", _UnitPrice);
            }

            // These three calculator inputs must be set before CalcPrice runs, because the
            // discount, surcharge and base-price rules read them.
            priceCalculator.BuingPrice = GetBuyingPriceWithMinimalDiscount();
            priceCalculator.ExtraPays = GetExtraPay();
            priceCalculator.BasePrice = SetBaseTotalPriceForCalculator();

            if (CalcLog != null)CalcLog.AddPrefix("WithComponents");
            _UnitPrice = priceCalculator.CalcPrice(_UnitPrice, EnumCalculationLevel.UNITPRICE);
            if (CalcLog != null)CalcLog.RemovePrefix();

            //jednotkova cena s vlastnostmi
            _UnitPriceWithProps = _UnitPrice;
            if (CalcLog != null)CalcLog.AddPrefix("WithProps");
            _UnitPriceWithProps = priceCalculator.CalcPrice(_UnitPriceWithProps, EnumCalculationLevel.UNIPRICEWITHPROPS);  
                        
            // This must be recorded before adjusting. It tells whether the base price should later
            // be aligned to the same rounding.
            bool addPropsEqualsToBase = _UnitPriceWithProps.Equals(_AmountPartBasePrice);//jednotkova cena s vlastnostmi je stejna jako cena zakladni z priceCalc.

            if (!ProductBaseCalculated && adjustProduct)
            {
                if (Product.Product.Type != (short)BusinessLayer.EnumProductType.CONFIGURABLEASSEMBLY)
                {
                    _UnitPriceWithProps = priceCalculator.AdjustProductPrice(_UnitPriceWithProps, onlyForAction);
                    ProductBaseCalculated = true;
                }
                else
                   Log("Adjusting disabled for configurable assembly");
            }

            if (CalcLog!= null) CalcLog.RemovePrefix();
            // When the price with props equalled the base price and adjusting changed it, the base
            // price is adjusted too, so both show the same rounded value.
            if (addPropsEqualsToBase && (_UnitPriceWithProps.IsAdjustedValue || _UnitPriceWithProps.IsAdjustedValueWithVat))
            {// nastala koregovani, zarovna se zakladni cena na dane zaokrouhleni
                if (CalcLog != null)CalcLog.AddPrefix("BasePrice");
                _AmountPartBasePrice = priceCalculator.AdjustProductPrice(_AmountPartBasePrice, false);
                if (CalcLog != null)CalcLog.RemovePrefix();
            }

            // efektivni zaokrouhleni kategorie
            CatPrice = priceCalculator.RoundPrice(_BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS), CatPrice);
            if (adjustProduct)
            {
                // The catalogue price is adjusted only if some product price was adjusted and the
                // currency does not limit adjusting to action prices.
                if (ProductBaseCalculated && !CatPrice.Currency.ProductPriceAdjustSetting.OnlyForAction)
                {
                    if (CalcLog != null)CalcLog.AddPrefix("CatPrice");
                    CatPrice = priceCalculator.AdjustProductPrice(CatPrice, false);
                    if (CalcLog != null)CalcLog.RemovePrefix();
                }
            }

            CatPrice = PriceCalculator.ApplyExtraPay(CatPrice, EnumCalculationLevel.UNIPRICEWITHPROPS, priceCalculator.ExtraPays);

            // The packing price is taken after all adjusting so it keeps the unit price's
            // rounding. The whole-package multiplication applies only when the pieces value is
            // positive.
            _PackingPrice = _UnitPriceWithProps.Copy(); //cena za zabaleni je ve stejne cenovem zaokrouhleni jako jednotkova cena
            if (Product.Product.OnlySellWholePackages && Product.Product.PiecesInPackage > 0)
                _PackingPrice.Multiply(Product.Product.PiecesInPackage);
        }
    }
}
