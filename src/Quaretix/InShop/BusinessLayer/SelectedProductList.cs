/*
 * Holds the lines of a shopping cart and answers questions about them for ICartContentAnalyzer
 * callers. These cover totals of weight and price, and which discounts, product kinds, shipping
 * flags and VAT settings occur. They also decide whether the sale is VAT free and whether online
 * payment is barred. Every query scans the lines on each call except ExtraPay, which caches its
 * result. The BusinessCore given to the constructor supplies delivery defaults and the
 * PriceModule's currencies, countries and VAT modes, which the VAT decisions read alongside
 * product settings.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;
using System.Linq;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of SelectedProduct
    /// </summary>
    public class SelectedProductList : List<SelectedProduct>, ICartContentAnalyzer
    {
        /// <summary>
        /// Supplies DeliverySettings for weight defaults and PriceModule for currencies, countries
        /// and VAT modes; both constructors set it.
        /// </summary>
        private BusinessCore _BusinessCore;

        /// <summary>
        /// Filled on the first read of ExtraPay and returned unchanged on later reads, even if
        /// lines are added or removed afterwards.
        /// </summary>
        List<ExtraPay> _ExtraPay;

        #region ---konektory---

        /// <summary>
        /// CTOR
        /// </summary>
        public SelectedProductList(BusinessCore core)
        {
            _BusinessCore = core;
        }

        public SelectedProductList(BusinessCore core, SelectedProduct item)
        {
            _BusinessCore = core;
            this.Add(item);
        }

        #endregion

        /// <summary>
        /// obsahuje v nakupnim kosiku vyrobek v akci ?
        /// </summary>
        /// <returns></returns>
        public bool ContainsActionDiscount()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                if (this[i].IsActionDiscount)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// obsahuje v nakupnim kosiku vyrobek se personal cenou?
        /// </summary>
        /// <returns></returns>
        public bool ContainsPersonalPrice()
        {
            return false;
        }

        /// <summary>
        /// True as soon as one line's product has any amount end price; an empty cart gives false.
        /// </summary>
        public bool ContainsAmountPrice()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                Product product = this[i].Product;
                if (product.AmountEndPrices.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Only relative action discounts count, and absolute ones are skipped. Example: lines with
        /// relative 10, absolute 50 and relative 5 give 10; with none, the result stays 0.
        /// </summary>
        public double GetMaxDiscount()
        {
            double result = 0;
            for (int i = 0; i < this.Count; ++i)
            {
                Product product = this[i].Product;
                if (this[i].IsActionDiscount)
                {
                    Discount discount = this[i].ActionDiscount;
                    if (!discount.IsAbsolute)
                    {
                        if (discount.Value > result)
                            result = discount.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// vraci vahu vsech nakoupenych gods v nakupnim kosiku
        /// </summary>
        public double Weight
        {
            get
            {
                double result = 0;
                for (int i = 0; i < this.Count; ++i)
                {
                    Product product = this[i].Product;
                    double pieces = this[i].Count;
                    double onePieceWeight = 0;
                    double defaultWeight = 0;

                    // Int32.MinValue marks an unset weight, which falls back to the delivery
                    // minimal parcel weight.
                    if (product.Weight > Int32.MinValue)
                        defaultWeight = product.Weight;
                    else
                        defaultWeight = _BusinessCore.DeliverySettings.MinimalParcelWeight;

                    //kdyz je zbozi prodavano pouze v baleni
                    if (product.OnlySellWholePackages)
                    {
                        // Whole-package goods use the package weight if set, else pieces per
                        // package times the item weight. Example: package weight unset, 6 pieces,
                        // item weight 0.5, line count 2 gives 6 × 0.5 = 3 per unit and adds 6 to
                        // the total.
                        if (product.PackingWeight > Int32.MinValue)
                            onePieceWeight = product.PackingWeight;
                        else
                        {
                            if (product.PiecesInPackage > Int32.MinValue)
                                onePieceWeight = product.PiecesInPackage * defaultWeight;
                            else
                                onePieceWeight = defaultWeight;
                        }
                    }
                    else
                    {
                        onePieceWeight = defaultWeight;
                    }
                    // Each line adds its piece or package weight times the line quantity.
                    result += onePieceWeight * pieces;
                }
                return result;
            }
        }

        /// <summary>
        /// vraci cenu vsech nakoupenych gods v nakupnim kosiku v default mene bez dph
        /// </summary>
        public double CartPrice
        {
            get
            {
                // Sums each line's CustomerPrice; an empty cart gives 0.
                double result = 0;
                for (int i = 0; i < this.Count; ++i)
                {
                    result += this[i].CustomerPrice;
                }
                return result;
            }
        }

        /// <summary>
        /// vraci cenu vsech nakoupenych gods v nakupnim kosiku v default mene s dph
        /// </summary>
        public double CartPriceWithVat
        {
            get
            {
                double result = 0;
                for (int i = 0; i < this.Count; ++i)
                {
                    result += this[i].CustomerPriceWithVat;
                }
                return result;
            }
        }

        public double getCartPriceInDefaultCurrency()
        {
            double price = CartPrice;
            // Currencies are compared by IDCurrency; when they match, CartPrice is returned as it
            // is, without conversion.
            if (_BusinessCore.PriceModule.ActiveCurrency.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
            {
                // Loads both the net and the gross totals in the active currency, converts them to
                // the default currency, and returns only the converted net Value.
                CalcPrice calc = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
                calc.Value = this.CartPrice;
                calc.ValueWithVat = this.CartPriceWithVat;
                calc.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency);
                price = calc.Value;
            }

            return price;
        }

        /// <summary>
        /// True if any line's product is set to reverse-charge VAT.
        /// </summary>
        public bool IsReverseCharge
        {
            get
            {
                for (int i = 0; i < this.Count; ++i)
                {
                    Product product = this[i].Product;
                    if (product.VATChargeMode == (short)EnumVATChargeMode.REVERSE)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// International sale s nastavenim v producte PRODUCTINTERNATIONALSALESETTING.WITHVATMANDATORY
        /// </summary>
        /// <returns></returns>
        public bool IsInternationalSaleWithVATRequired()
        {
            // Tests each product for EU_WITHOUTVAT_DISABLED; one match is enough.
            for (int i = 0; i < this.Count; ++i)
            {
                Product product = this[i].Product;
                if (product.InternationalSale == (short)EnumInternationalSale.EU_WITHOUTVAT_DISABLED)
                    return true;
            }
            return false;
        }

        public EnumProductKind[] GetProductKinds()
        {
            // Collects distinct kinds in first-seen order; each product's kind is read with
            // PRODUCT passed as the fallback.
            List<EnumProductKind> kinds = new List<EnumProductKind>();

            for (int i = 0; i < this.Count; ++i)
            {
                SelectedProduct sp = this[i];
                EnumProductKind kind = MyEnum.AsEnum<EnumProductKind>(sp.Product.Kind, EnumProductKind.PRODUCT);
                // A non-service assembly is reported as SERVICE when any of its default components
                // has ForceAssemblyAsService; otherwise it keeps its own kind. Example: an
                // assembly of kind PRODUCT with components A and B, where B forces service, adds
                // SERVICE rather than PRODUCT.
                if (kind != EnumProductKind.SERVICE)
                    if (sp.Product.IsAssembly)
                        if (sp.DefaultComponents.Count > 0)
                        {
                            for (int j = 0; j < sp.DefaultComponents.Count; j++)
                            {
                                if (sp.DefaultComponents[j].ComponentOfProduct.ForceAssemblyAsService)
                                {
                                    kind = EnumProductKind.SERVICE;
                                    break;
                                }
                            }
                        }

                // IndexOf keeps each kind once, however many lines share it.
                if (kinds.IndexOf(kind) == -1)
                    kinds.Add(kind);
            }
            return kinds.ToArray();
        }

        public bool ContainsGoodsWithSigns(string[] signs)
        {
            for (int i = 0; i < this.Count; ++i)
            {
                SelectedProduct sp = this[i];

                // signs must not be null for a non-empty cart, because foreach over null throws
                // NullReferenceException.
                foreach (string sign in signs)
                {
                    object value = sp.Product.GetValue(sign);
                    bool containsSign = false;
                    // Only a boxed Boolean true counts; null, false or any non-Boolean value is
                    // treated as no sign.
                    if (value != null && value is Boolean)
                    {
                        containsSign = (Boolean)value;
                    }

                    if (containsSign) return true;
                }
            }
            return false;
        }

        public bool ContainsElectronicGoods()
        {
            return this.ContainsProductKind(EnumProductKind.ELECTRONICGOODS);
        }

        public bool ContainsProductKind(EnumProductKind kind)
        {
            // Uses GetProductKinds, so an assembly forced to SERVICE matches SERVICE and not its
            // own kind; an empty cart gives false.
            EnumProductKind[] allKinds = this.GetProductKinds();
            if (allKinds.Length == 0)
                return false;

            for (int i = 0; i < allKinds.Length; i++)
                if (allKinds[i] == kind)
                    return true;

            return false;
        }

        /// <summary>
        /// je nejmene jedna z objednavek je mezinarodni s danovou uzavierkou
        /// </summary>
        public bool IsInternationalSale
        {
            get
            {
                // Depends only on PriceModule countries, not on the cart lines: true when an
                // invoice country is set and its IDCountry differs from the default country's.
                return (_BusinessCore.PriceModule.InvoiceCountry != null) && (_BusinessCore.PriceModule.InvoiceCountry.IDCountry != _BusinessCore.PriceModule.DefaultCountry.IDCountry);
            }
        }
        /// <summary>
        /// Only two paths return true: WITHOUTVAT mode, and a sale where either country is outside
        /// the EU with NoVATOutsideEUEnabled and an invoice country without UseCountryVAT. All
        /// other paths return false, with vatInfo only recording the reason. A domestic sale
        /// returns false and leaves vatInfo empty.
        /// </summary>
        public bool getIsVATFree(out string vatInfo)
        {
            vatInfo = string.Empty;
            if (!_BusinessCore.PriceModule.IAmTaxPayer)
            {
                vatInfo = "I AM NOT A TAX PAYER";
                return false;
            }
            //kontrolu cen.
            if (this.IsInternationalSale)
            {
                // IsInternationalSale has already ensured InvoiceCountry is not null, so the
                // country checks below can dereference it.
                if (_BusinessCore.PriceModule.InternationalVATMode == EnumInternationalVATMode.BYDEFAULTCOUNTRY
                    || _BusinessCore.PriceModule.InternationalVATMode == EnumInternationalVATMode.BYTARGETCOUNTRY)
                {
                    vatInfo = "International Sale in mode ALWAYS WITH VAT";
                    return false;
                }

                if (_BusinessCore.PriceModule.InternationalVATMode == EnumInternationalVATMode.WITHOUTVAT)
                {
                    vatInfo = "International Sale in mode ALWAYS WITHOUT VAT";
                    return true; //vse je bez DPH, vrat true
                }

                // Either country being outside the EU is enough. When the invoice country has
                // UseCountryVAT, the method records that and falls through to the EU check.
                if ((!_BusinessCore.PriceModule.InvoiceCountry.IsEUMember
                    || !_BusinessCore.PriceModule.DefaultCountry.IsEUMember)
                    &&
                    (_BusinessCore.PriceModule.NoVATOutsideEUEnabled)
                    )
                {
                    //Jsme mimo EU a mame nastaveno, ze se pouziva dph mimo EU
                    if (!_BusinessCore.PriceModule.InvoiceCountry.UseCountryVAT)
                    {
                        vatInfo = "International Sale outside EU";
                        return true;
                    }
                    vatInfo = "International Sale outside EU but country has setting UseCountryVAT";
                }

                //dodavka v ramci EU podle pradel EU a je dostupne EU_WITHOUTVAT_DISABLED (Obchoduji mimo CZ uvnitř EU bez DPH s obchodními partnery, kteří mají VAT ID.)
                if (this._BusinessCore.PriceModule.DefaultCountry.IsEUMember && this._BusinessCore.PriceModule.ActiveVatCountry.IsEUMember)
                {
                    // This check uses ActiveVatCountry rather than InvoiceCountry; a cart product
                    // with EU_WITHOUTVAT_DISABLED sets this reason.
                    if (this.IsInternationalSaleWithVATRequired())
                    {
                        vatInfo = "In order is goods with InternationalSale setting EU_WITHOUTVAT_DISABLED";
                        return false;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// obsahuje kosik
        /// </summary>
        public bool IsOnlinePaymentDisabled
        {
            get
            {
                string vatinfo;
                // The checks run in order. A sale that is not EU-to-EU under BYEURULES gives
                // false, then a sale that is not VAT free gives false, then a product barring
                // online payment without VAT gives true, and after that the PriceModule flags
                // decide.
                bool isVATfree = getIsVATFree(out vatinfo);

                bool isEU = IsInternationalSale 
                    && this._BusinessCore.PriceModule.InternationalVATMode == EnumInternationalVATMode.BYEURULES
                    && this._BusinessCore.PriceModule.InvoiceCountry.IsEUMember 
                    && this._BusinessCore.PriceModule.DefaultCountry.IsEUMember; //Obchoduji s EU
                if (!isEU) return false;

                if (!isVATfree) return false;

                if (this.HasDisabledSaleWithoutVatInEU())
                    return true; //existuju v kosiku vyrobky, ktere nesmi byt prodanu v EU bez dphh

                if (isVATfree) //pokud je le dph true, pak se jedna o EU export nebo o mimo EU export
                {
                    if (this._BusinessCore.PriceModule.EUOnlinePaymentWithoutVATDisabled && isEU)
                        return true; //Online platební karta se používá, pouze odesílám-li zboží v České republice. - nastaveno EU
                    if (this._BusinessCore.PriceModule.LocalOnlinePaymentWithoutVATDisabled && !IsInternationalSale)
                        return true; //mimo EU
                }


                return false; //ve vsech ostatnich pripadech je vse ok
            }
        }

        /// <summary>
        /// Tests for EU_ONLINEPAYMENT_WITHOUTVAT_DISABLED, a different setting from the one
        /// IsInternationalSaleWithVATRequired tests.
        /// </summary>
        public bool HasDisabledSaleWithoutVatInEU()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                SelectedProduct product = this[i];
                if (product.Product.InternationalSale == (short)EnumInternationalSale.EU_ONLINEPAYMENT_WITHOUTVAT_DISABLED)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// One product with FreeShippingForOrder is enough for true.
        /// </summary>
        public bool ContainsFreeShippingForOrder()
        {
            foreach (SelectedProduct p in this)
            {
                if (p.Product.FreeShippingForOrder)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as one product lacks FreeShipping; an empty cart gives false.
        /// </summary>
        public bool ContainsNonFreeShipping()
        {
            foreach (SelectedProduct p in this)
            {
                if (!p.Product.FreeShipping)
                    return true;
            }
            return false;
        }

        public List<ExtraPay> ExtraPay
        {
            get
            {
                if (_ExtraPay == null)
                {
                    // Concatenates each line's extra pays in line order; lines whose GetExtraPay
                    // returns null add nothing.
                    _ExtraPay = new List<ExtraPay>();
                    for (int i = 0; i < Count; ++i)
                    {
                        SelectedProduct sp = this[i];
                        List<ExtraPay> listExtraPays = sp.Prices.GetExtraPay();
                        if (listExtraPays != null)
                            _ExtraPay.AddRange(listExtraPays);
                    }
                }
                return _ExtraPay;
            }
        }

        public List<ICartItem> GetCartItems()
        {
            // Returns a new list, so adding or removing items there leaves the cart unchanged.
            // Cast throws InvalidCastException if a line is not an ICartItem.
            return Enumerable.ToList(Enumerable.Cast<ICartItem>(this));
        }

        public bool ContainsGiftProduct(Product product)
        {
            return false;       //gift produkty nejsou v novem kosiku implmentovane
        }

        public ICartItem GetGiftItem()
        {
            return null;        //gift produkty nejsou v novem kosiku implmentovane
        }
    }
}
