/*
 * Extends the Product business object with its language-dependent texts, its links to other
 * products, prices, catalogue levels and property refinements, its change detection and its
 * picture list. Each text property reads the selected-language attribute record, falls back to the
 * default-language record, and on write creates a record for the active language when no selected
 * record exists. The Add methods share one pattern: search the target collection for a matching
 * entry and return it, otherwise construct a new item and append it, also adding it to sibling
 * caches such as _AllPrices only when those are already loaded. GetPropertiesState reads the
 * backing fields directly, so it covers collections in whatever state they are, including ones
 * never accessed. GetPictureInfos places this product's picture and thumbnail ahead of the entries
 * from the base class.
 */
using System;

using System.IO;
using System.Data;
using System.Collections.Generic;

using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;


namespace Quaretix.InShop.BusinessLayer
{
    public partial class Product : ISObjectBase
    {
        /// <summary>
        /// Starts from the base state and passes every child field through
        /// WriteCollectionToSaveInfos or WriteSinglePropertyToSaveInfos under its key. Any result
        /// other than UNCHANGED turns the running state into UPDATED, otherwise the previous state
        /// is kept, so the result is either the base state or UPDATED. Example: base UNCHANGED and
        /// only Prices reporting INSERTED gives UPDATED. The write call sits on the left of each
        /// conditional and always runs, so every field is recorded even after the state has already
        /// become UPDATED; short-circuiting these calls would skip recording the remaining fields.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState SaveState = base.GetPropertiesState();
            // ProductBase is a single object rather than a collection, so it goes through the
            // single-property writer; collections never created are passed as their null backing
            // fields.
            SaveState = WriteSinglePropertyToSaveInfos(_ProductBase, "ProductBase") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_Inlevels, "InLevels") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_ProductPropertyRefinements, "ProductPropertyRefinements") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_ProductPropertyRefinements, "ProductPropertyRefinements") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_SelectableProps, "SelectableProps") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_ProductParameters, "ProductParameters") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_ComponentGroupForProducts, "ComponentGroupForProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_BandedProducts, "BandedProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_BandedToProducts, "BandedToProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_RecommendedProducts, "RecommendedProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_RecommendedToProducts, "RecommendedToProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_SpeciallyRecommendedProducts, "SpeciallyRecommendedProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_SpeciallyRecommendedToProducts, "SpeciallyRecommendedToProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_GroupedProducts, "GroupedProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_GroupedWithProducts, "GroupedWithProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_AlternateProducts, "AlternateProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_AlternateToProducts, "AlternateToProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_CoupledProducts, "CoupledProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_ComponentOfProducts, "ComponentOfProducts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_ProductInDiscounts, "ProductInDiscounts") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_Prices, "Prices") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_AllPrices, "AllPrices") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_AmountEndPrices, "AmountEndPrices") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            SaveState = WriteCollectionToSaveInfos(_AllAmountPrices, "AllAmountPrices") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;
            // The action discount is not written to the save infos here; only its UPDATED state
            // counts, and any other state it has leaves the result alone.
            if (_ActionDiscount != null)
            {
                if (_ActionDiscount.SaveState == EnumSaveState.UPDATED)
                    SaveState = EnumSaveState.UPDATED;
            }

            // Pending imported amount prices count as a change only while nothing else has
            // changed; if the state is already something other than UNCHANGED, for example an
            // INSERTED state from the base, it is kept.
            if(SaveState == EnumSaveState.UNCHANGED && _importedAmountPrices != null)
                SaveState = EnumSaveState.UPDATED;
            // ExternalCategories is checked after the imported-price test, so it can still turn
            // the result into UPDATED on its own.
            SaveState = WriteCollectionToSaveInfos(_ExternalCategories, "ExternalCategories") == EnumSaveState.UNCHANGED ? SaveState : EnumSaveState.UPDATED;

          // The caller receives the combined state; it is never lower than what the base call
          // returned unless that was UNCHANGED.
          return SaveState;
        }
        // Vlastnosti pro snadnejsi praci pro vytahnuti lokalizovanych atributu
        public string Name
        {
            // The fallback depends on which record exists, not on whether the field is empty: a
            // selected record whose Name is null returns null even when the default record has a
            // name. ProductBase is dereferenced without a null check; only the two attribute
            // records may be null.
            get
            {
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Name;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Name;
                else
                    return null;
            }
            // Writes go only to the selected-language record, never to the default one. When no
            // selected record exists, AddNewProductAttrs for the active language is called first
            // and the value lands in whatever SelectedProductLangAttrs holds afterwards, so
            // setting a name on a product that has only default texts creates a new language
            // record instead of overwriting the default text.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null)
                {
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                    ProductBase.SelectedProductLangAttrs.Name = value;
                }
                else
                    ProductBase.SelectedProductLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// Read-only view of the default-language name that ignores the selected language; null
        /// when no default-language record exists.
        /// </summary>
        public string NameInDefLang
        {
            get
            {
                if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Name;
                else
                    return null;
            }
        }

        public string EnhancedName
        {
            // Same record-based fallback as Name: selected record, then default record, then null.
            get
            {
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.EnhancedName;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.EnhancedName;
                else
                    return null;
            }
            // Same creation rule as the Name setter; the value is written after AddNewProductAttrs
            // has created the selected record.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null)
                {
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                    ProductBase.SelectedProductLangAttrs.EnhancedName = value;
                }
                else
                    ProductBase.SelectedProductLangAttrs.EnhancedName = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                // Falls back by record presence; a null FriendlyName in an existing selected
                // record is returned as null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.FriendlyName;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.FriendlyName;
                else
                    return null;
            }
            // Unlike the two setters above, the assignment follows the if statement for both
            // branches; this relies on AddNewProductAttrs leaving SelectedProductLangAttrs
            // non-null.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);

                ProductBase.SelectedProductLangAttrs.FriendlyName = value;
            }
        }

        public string OldUrl
        {
            get
            {
                // Same fallback order; OldUrl is kept per language like every other text here.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.OldUrl;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.OldUrl;
                else
                    return null;
            }
            // Creates the active-language record when missing, then writes OldUrl into the
            // selected record.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null)
                    AddNewProductAttrs(_BusinessCore.ActiveLanguage);

                ProductBase.SelectedProductLangAttrs.OldUrl = value;
            }
        }

        public string PageDescription
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.PageDescription;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.PageDescription;
                else
                    return null;
            }
            // PageDescription is only ever written into the selected-language record.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.PageDescription = value;
            }
        }

        public string Title
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Title;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Title;
                else
                    return null;
            }
            // Creates the active-language record when missing, then writes Title.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Title = value;
            }
        }

        public string Keywords
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Keywords;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Keywords;
                else
                    return null;
            }
            // Creates the active-language record when missing, then writes Keywords.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Keywords = value;
            }
        }

        public string Description
        {
            get
            {
                // Selected record first, then default record, then null; an empty description in
                // the selected record is not replaced by the default one.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Description;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Description;
                else
                    return null;
            }
            // Creates the active-language record when missing, then writes Description.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Description = value;
            }
        }

        public string EnhancedDescription
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.EnhancedDescription;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.EnhancedDescription;
                else
                    return null;
            }
            // Creates the active-language record when missing, then writes EnhancedDescription.
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.EnhancedDescription = value;
            }
        }

        /// <summary>
        /// Text1 to Text10 are numbered free text slots that all follow the same read fallback and
        /// write rule as Name.
        /// </summary>
        public string Text1
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text1;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text1;
                else
                    return null;
            }
            set
            {
                // Creates the active-language record when missing, then writes Text1.
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text1 = value;
            }
        }

        public string Text2
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text2;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text2;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text2 = value;
            }
        }

        public string Text3
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text3;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text3;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text3 = value;
            }
        }

        public string Text4
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text4;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text4;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text4 = value;
            }
        }

        public string Text5
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text5;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text5;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text5 = value;
            }
        }

        public string Text6
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text6;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text6;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text6 = value;
            }
        }
        public string Text7
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text7;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text7;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text7 = value;
            }
        }
        public string Text8
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text8;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text8;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text8 = value;
            }
        }
        public string Text9
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text9;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text9;
                else
                    return null;
            }
            set
            {
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text9 = value;
            }
        }
        public string Text10
        {
            get
            {
                // Selected record first, then default record, then null.
                if (ProductBase.SelectedProductLangAttrs != null)
                    return ProductBase.SelectedProductLangAttrs.Text10;
                else if (ProductBase.DefaultProductLangAttrs != null)
                    return ProductBase.DefaultProductLangAttrs.Text10;
                else
                    return null;
            }
            set
            {
                // Creates the active-language record when missing, then writes Text10, the last of
                // the numbered slots.
                if (ProductBase.SelectedProductLangAttrs == null) AddNewProductAttrs(_BusinessCore.ActiveLanguage);
                ProductBase.SelectedProductLangAttrs.Text10 = value;
            }
        }

        /// <summary>
        /// Returns false whenever NotInStore is set. Otherwise, when AmountInStore holds
        /// int.MinValue the amount check is skipped and any count passes; else the count must not
        /// exceed the stock. Example: AmountInStore 5 gives true for Count 5 and false for Count
        /// 5.5.
        /// </summary>
        public bool IsCountOnStore(double Count)       
        {
            bool returnValue = !NotInStore;

            if (returnValue)
                if (AmountInStore != int.MinValue)
                    returnValue = (Count <= AmountInStore);

            return returnValue;
        }

        public DefaultComponentForAssemblyCollection DefaultComponentsInGroups
        {
            get {
                // Created on first access with the core, its key name and this product as owner,
                // then cached; later calls return the same instance. Until then the backing field
                // stays null.
                if (_DefaultComponentsInGroups == null)
                    _DefaultComponentsInGroups = new DefaultComponentForAssemblyCollection(_BusinessCore, "DefaultComponentsInGroups", this);
                return _DefaultComponentsInGroups;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public RecommendedProductCollection RecommendedProducts
        {
            get { 
                // Lazily created outgoing recommendation links; AddNewCoupledProduct with
                // RECOMMENDED appends here.
                if (_RecommendedProducts == null)
                    _RecommendedProducts = new RecommendedProductCollection(_BusinessCore, "RecommendedProducts", this);
                return _RecommendedProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public RecommendedToProductCollection RecommendedToProducts
        {
            get {
                // Lazily created incoming recommendation links; AddNewCoupledToProduct with
                // RECOMMENDED appends here.
                if (_RecommendedToProducts == null)
                    _RecommendedToProducts = new RecommendedToProductCollection(_BusinessCore, "RecommendedToProducts", this);
                return _RecommendedToProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public SpeciallyRecommendedProductCollection SpeciallyRecommendedProducts
        {
            get {
                // Lazily created outgoing special-recommendation links, used by
                // AddNewCoupledProduct.
                if (_SpeciallyRecommendedProducts == null)
                    _SpeciallyRecommendedProducts = new SpeciallyRecommendedProductCollection(_BusinessCore, "SpeciallyRecommendedProducts", this);
                return _SpeciallyRecommendedProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public SpeciallyRecommendedToProductCollection SpeciallyRecommendedToProducts
        {
            get {
                // Lazily created incoming special-recommendation links, used by
                // AddNewCoupledToProduct.
                if (_SpeciallyRecommendedToProducts == null)
                    _SpeciallyRecommendedToProducts = new SpeciallyRecommendedToProductCollection(_BusinessCore, "SpeciallyRecommendedToProducts", this);
                return _SpeciallyRecommendedToProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public BandedProductCollection BandedProducts
        {
            get
            {
                // Lazily created outgoing BANDED links.
                if (_BandedProducts == null)
                {
                    _BandedProducts = new BandedProductCollection(_BusinessCore, "BandedProducts", this);
                }
                return _BandedProducts;
            }
        }
        [ExchangeAttrs(false, "Product")]
        public BandedToProductCollection BandedToProducts
        {
            get
            {
                // Lazily created incoming BANDED links.
                if (_BandedToProducts == null)
                {
                    _BandedToProducts = new BandedToProductCollection(_BusinessCore, "BandedToProducts", this);
                        
                }
                return _BandedToProducts;
            }
        }
        #region Add methods for coupled products 
        /// <summary>
        /// Links this product to another as the source side. Linking a product to itself, as judged
        /// by Compare, throws ESelfBandedProduct before anything else. A significance outside the
        /// five handled cases leaves CP null and returns null without changes.
        /// </summary>
        public CoupledProduct AddNewCoupledProduct(Product Product, CoupledProduct.EnumCoupledSignficance CoupledSignificance)
        {
            if (Compare(Product))
                throw new ESelfBandedProduct();

            CoupledProductCollection CP = null;
            // Each significance maps to its outgoing collection; this switch and the constructor
            // switch below must list the same cases, or a significance would find a collection but
            // build no link, or the other way round.
            switch (CoupledSignificance)
            {
                case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                    CP = AlternateProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.BANDED:
                    CP = BandedProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.GROUPED:
                    CP = GroupedProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                    CP = RecommendedProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                    CP = SpeciallyRecommendedProducts;
                    break;
            }
            if (CP != null)
            {
                // Matching is done on the target side (BandedProduct), so asking for the same
                // target twice returns the existing link instead of adding a duplicate.
                for (int i = 0; i < CP.Count; i++)
                {
                    if (CP[i].BandedProduct.Compare(Product))
                        return CP[i];
                }

                CoupledProduct CoupledProduct = null;
                // The new link has this product as source and the given product as target; the
                // final argument is true, as with every item created by the Add methods here.
                switch (CoupledSignificance)
                {
                    case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                        CoupledProduct = new AlternateProduct(_BusinessCore, this, Product, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.BANDED:
                        CoupledProduct = new BandedProduct(_BusinessCore, this, Product, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.GROUPED:
                        CoupledProduct = new GroupedProduct(_BusinessCore, this, Product, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                        CoupledProduct = new RecommendedProduct(_BusinessCore, this, Product, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                        CoupledProduct = new SpeciallyRecommendedProduct(_BusinessCore, this, Product, true);
                        break;
                }
                // Only this product's collection is changed; the given product's incoming
                // collection is not touched here.
                if (CoupledProduct != null)
                    CP.Add(CoupledProduct);
                return CoupledProduct;
            }
            else
                return null;

        }


        /// <summary>
        /// Mirror of AddNewCoupledProduct for links where this product is the target. Self-links
        /// throw ESelfBandedProduct and unhandled significances return null.
        /// </summary>
        public CoupledProduct AddNewCoupledToProduct(Product Product, CoupledProduct.EnumCoupledSignficance CoupledSignificance)
        {
            if (Compare(Product))
                throw new ESelfBandedProduct();

            CoupledProductCollection CP = null;
            // Maps each significance to its incoming collection; GROUPED uses GroupedWithProducts
            // rather than a collection with a matching To name.
            switch (CoupledSignificance)
            {
                case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                    CP = AlternateToProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.BANDED:
                    CP = BandedToProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.GROUPED:
                    CP = GroupedWithProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                    CP = RecommendedToProducts;
                    break;
                case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                    CP = SpeciallyRecommendedToProducts;
                    break;
            }
            if (CP != null)
            {
                // Matching is done on the source side (Product), since this product is always the
                // target of these links.
                for (int i = 0; i < CP.Count; i++)
                {
                    if (CP[i].Product.Compare(Product))
                        return CP[i];
                }
                CoupledProduct CoupledProduct = null;
                // Arguments are swapped compared with AddNewCoupledProduct: the given product is
                // the source and this product the target.
                switch (CoupledSignificance)
                {
                    case CoupledProduct.EnumCoupledSignficance.ALTERNATIVE:
                        CoupledProduct = new AlternateProduct(_BusinessCore, Product, this, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.BANDED:
                        CoupledProduct = new BandedProduct(_BusinessCore, Product, this, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.GROUPED:
                        CoupledProduct = new GroupedProduct(_BusinessCore, Product, this, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.RECOMMENDED:
                        CoupledProduct = new RecommendedProduct(_BusinessCore, Product, this, true);
                        break;
                    case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED:
                        CoupledProduct = new SpeciallyRecommendedProduct(_BusinessCore, Product, this, true);
                        break;
                }
                // Only this product's incoming collection changes; the given product's outgoing
                // collection is not updated here.
                if (CoupledProduct != null)
                    CP.Add(CoupledProduct);
                return CoupledProduct;
            }
            else
                return null;
        }
        #endregion
        #region Ceny a slevy
        /// <summary>
        /// Returns the existing price for the same currency id and price list id, otherwise creates
        /// one without a minimum amount. The new price goes into Prices and, only when _AllPrices
        /// is already loaded, into it as well, so the cache stays consistent without being forced
        /// to load.
        /// </summary>
        public Price AddNewPrice(Currency Currency, PriceList PriceList)
        {
            int i;
            for (i = 0; i < Prices.Count; i++)
            {
                if (Prices[i].Currency.IDCurrency == Currency.IDCurrency && Prices[i].PriceList.IDPriceList == PriceList.IDPriceList)
                    return Prices[i];
            }
            Price Price = new Price(_BusinessCore, this, Currency, PriceList, true);
            if (Price != null)
            {
                Prices.Add(Price);
                if(_AllPrices != null)
                    _AllPrices.Add(Price);
            }
            return Price;
        }

        /// <summary>
        /// Prices are unique per currency, price list and MinAmount, compared with exact double
        /// equality, so 1 and 1.0000001 count as different prices. The new price always goes into
        /// AllPrices; MinAmount decides which narrower cache also receives it.
        /// </summary>
        public Price AddNewAllPrice(Currency Currency, PriceList PriceList, double MinAmount)
        {
            int i;
            for (i = 0; i < AllPrices.Count; i++)
            {
                if (AllPrices[i].Currency.IDCurrency == Currency.IDCurrency && AllPrices[i].PriceList.IDPriceList == PriceList. IDPriceList && AllPrices[i].MinAmount == MinAmount)
                    return AllPrices[i];
            }
            Price Price = new Price(_BusinessCore, this, Currency, PriceList, MinAmount, true);
            if (Price != null)
            {
                AllPrices.Add(Price);
                // Zero or negative minimum amounts are ordinary prices and go to _Prices if
                // loaded; positive ones are amount prices.
                if (MinAmount <= 0)
                {
                    if (_Prices != null)
                        _Prices.Add(Price);
                }
                else
                {
                    // When the product has no end price list (int.MinValue), the import end price
                    // list is used instead. Example: MinAmount 10, product without an end price
                    // list, import end price list id 3 and PriceList id 3 gives an entry in both
                    // _AmountEndPrices and _AllAmountPrices.
                    int IDEndPriceList = this.IDEndPriceList;
                    if (IDEndPriceList == int.MinValue)
                        IDEndPriceList = _BusinessCore.ImportEndPriceList.IDPriceList;
                    // Only amount prices of the effective end price list belong in the end-price
                    // cache; every positive amount price goes to _AllAmountPrices when that is
                    // loaded.
                    if (_AmountEndPrices != null && PriceList.IDPriceList == IDEndPriceList )
                        _AmountEndPrices.Add(Price);
                    if (_AllAmountPrices != null)
                        _AllAmountPrices.Add(Price);
                }
            }
            return Price;
        }

        /// <summary>
        /// The duplicate search runs only for a positive MinAmount; with zero or less a new price
        /// is created on every call.
        /// </summary>
        public Price AddNewAmountPrice(Currency Currency, PriceList PriceList, double MinAmount)
        {
            int i;
            if (MinAmount > 0)
            {
                for (i = 0; i < AmountEndPrices.Count; i++)
                {
                    if (AmountEndPrices[i].Currency.IDCurrency == Currency.IDCurrency && AmountEndPrices[i].PriceList.IDPriceList == PriceList.IDPriceList && AmountEndPrices[i].MinAmount == MinAmount)
                        return AmountEndPrices[i];
                }
            }
            Price Price = new Price(_BusinessCore, this, Currency, PriceList, MinAmount, true);
            if (Price != null)
            {
                // The new price always goes into AmountEndPrices and into _AllPrices only when
                // loaded; _AllAmountPrices is not updated here.
                AmountEndPrices.Add(Price);
                if (_AllPrices != null)
                    _AllPrices.Add(Price);
            }
            return Price;
        }

        #endregion
        #region Pridavani odkazu uzlu
        /// <summary>
        /// Matches existing level links by IDLevel. A match is marked as not inherited and, when
        /// pending deletion (DELETED or FORCEDELETED), has the deletion undone, so re-adding a
        /// removed level revives the record instead of creating a second one.
        /// </summary>
        public Inlevels AddNewLevel(Level Level)
        {
            for (int i = 0; i < this.Inlevels.Count; i++)
            {
                if (this.Inlevels[i].IDLevel == Level.IDLevel)
                {
                    this.Inlevels[i].Inherited = false;
                    if (this.Inlevels[i].GetTotalSaveState() == EnumSaveState.DELETED || this.Inlevels[i].GetTotalSaveState() == EnumSaveState.FORCEDELETED)
                        this.Inlevels[i].ResetDeleted();
                    return this.Inlevels[i];
                }
            }
            // Level and Product are set before the link joins the collection; Inherited is set to
            // false after it has been added.
            Inlevels Inlevels = new Inlevels(_BusinessCore);
            Inlevels.Level = Level;
            Inlevels.Product = this;
            if (Inlevels != null)
            {
                this.Inlevels.Add(Inlevels);
                Inlevels.Inherited = false;
            }
            return Inlevels;
        }


        #endregion
        /// <summary>
        /// Runs its defaults only for objects in the INSERTED state; for loaded objects it does
        /// nothing.
        /// </summary>
        public override void PrefillValues()
        {
            if (_SaveState == EnumSaveState.INSERTED)
            {
                Level LevelRoot = _BusinessCore.GetLevelRoot();
                // Every new product is attached to the root level, and AddedOn takes the local
                // time via DateTime.Now.
                AddNewLevel(LevelRoot);
                AddedOn = DateTime.Now;
                // Nastaveni platnosti defaultnich cenovych seznamu
                PriceListCollection PLC = _BusinessCore.GetPriceLists();
                // The loop does not stop at a match, so if several price lists share a default
                // type, the last one in the collection wins for each of the three roles.
                for (int i = 0; i < PLC.Count; i++)
                {
                    if (PLC[i].Type == (short)PriceList.EnumPriceListType.DEFAULTENDPRICELIST)
                        EndPriceList = PLC[i];
                    // Nastaveni default seznamu pro doporuceni
                    if (PLC[i].Type == (short)PriceList.EnumPriceListType.DEFAULTRECOMMENDEDPRICELIST)
                        RecommendedPriceList = PLC[i];
                    if (PLC[i].Type == (short)PriceList.EnumPriceListType.DEFAULTBUYINGPRICELIST)
                        BuyingPriceList = PLC[i];
                }
                VATRateCollection VRC = _BusinessCore.GetVatRates();
                for (int i = 0; i < VRC.Count; i++)
                {
                    // Takes the first VAT rate whose ExternalID equals VATRATE_STANDARD ignoring
                    // case through ToUpper, then stops; without such a rate VATRate is left
                    // unchanged.
                    if (VRC[i].ISObject.ExternalID.ToUpper() == "VATRATE_STANDARD")
                    {
                        this.VATRate = VRC[i];
                        break;
                    }
                }
                // A first language record is created only when an active language exists; the text
                // setters would otherwise create it on first write.
                if (_BusinessCore.ActiveLanguage != null)
                        AddNewProductAttrs(_BusinessCore.ActiveLanguage);
            }
        }

        /// <summary>
        /// Returns the cached _EndPrice when it is set and was stored for the requested currency.
        /// Without an end price list (int.MinValue) the result is null.
        /// </summary>
        public Price GetEndPrice(Currency Currency)
        {
            if (Currency.IDCurrency == _IDEndPriceCurrency && _EndPrice != null)
                return _EndPrice;
            else
            {
                if (IDEndPriceList == int.MinValue)
                    return null;
                else
                {
                    // A product held in a ProductCollectionInLevel asks that collection for all
                    // end prices of the currency and picks its own by IDProduct, so the lookup is
                    // shared across products of the level.
                    if (ParentCollection is ProductCollectionInLevel)
                    {
                        PriceCollection PC = (ParentCollection as ProductCollectionInLevel).GetEndPrices(Currency.IDCurrency);
                        return PC.FindPriceForProduct(IDProduct);
                    }
                    else
                    {
                        try
                        {
                            // Otherwise the price is constructed directly with the final argument
                            // false, unlike the true used when adding prices; EdbItmNotExists from
                            // that construction becomes a null result. The result is not stored in
                            // _EndPrice.
                            return new Price(_BusinessCore, this, Currency, EndPriceList, false);
                        }
                        catch (EdbItmNotExists)
                        {
                            return null;
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Adds a non-selectable refinement (parameter) for the property. An existing refinement
        /// for the same property is returned when it is also a parameter, while an existing
        /// selectable one throws EPropertyRefinementExists, so one property can't be both.
        /// </summary>
        public ProductPropertyRefinement AddNewProductParameter(Property property)
        {
            int maxOrdering = 0;
            for (int i = 0; i < ProductPropertyRefinements.Count; i++)
            {
                if (ProductPropertyRefinements[i].Property.IDProperty == property.IDProperty)
                {
                    if (ProductPropertyRefinements[i].Selectable)
                        throw new EPropertyRefinementExists();
                    return ProductPropertyRefinements[i];
                }
                // Ordering is computed only among parameters and the new one goes 100 after the
                // highest. Example: parameters at 100 and 300 give 400; with none the new one gets
                // 100.
                if (!ProductPropertyRefinements[i].Selectable)
                    maxOrdering = maxOrdering > ProductPropertyRefinements[i].Ordering ? maxOrdering : ProductPropertyRefinements[i].Ordering;
            }
            ProductPropertyRefinement ProductRefinement = new ProductPropertyRefinement(_BusinessCore, this, property, false, true);
            ProductRefinement.Selectable = false;
            ProductRefinement.Ordering = maxOrdering + 100;
            // The refinement is added both to the parameter view and to the combined list, so both
            // must be changed together; RemoveParameter undoes both.
            ProductParameters.Add(ProductRefinement);
            ProductPropertyRefinements.Add(ProductRefinement);
            return ProductRefinement;
        }
        
        /// <summary>
        /// Mirror of AddNewProductParameter for selectable properties: an existing parameter for
        /// the same property throws EPropertyRefinementExists, an existing selectable one is
        /// returned.
        /// </summary>
        public ProductPropertyRefinement AddNewSelectableProperty(Property property)
        {
            int maxOrdering = 0;
            for (int i = 0; i < ProductPropertyRefinements.Count; i++)
            {
                if (ProductPropertyRefinements[i].Property.IDProperty == property.IDProperty)
                {
                    if (!ProductPropertyRefinements[i].Selectable)
                        throw new EPropertyRefinementExists();
                    return ProductPropertyRefinements[i];
                }
                // Ordering counts selectable refinements only, so parameters and selectable
                // properties each number from 100 in steps of 100.
                if (ProductPropertyRefinements[i].Selectable)
                    maxOrdering = maxOrdering > ProductPropertyRefinements[i].Ordering ? maxOrdering : ProductPropertyRefinements[i].Ordering;
            }
            ProductPropertyRefinement ProductRefinement = new ProductPropertyRefinement(_BusinessCore, this, property, true, true);
            ProductRefinement.Selectable = true;
            ProductRefinement.Ordering = maxOrdering + 100;
            // Kept in step with ProductPropertyRefinements, as RemoveSelectableProperty removes
            // from both.
            SelectableProps.Add(ProductRefinement);
            ProductPropertyRefinements.Add(ProductRefinement);
            return ProductRefinement;
        }

        /// <summary>
        /// Removes the first selectable entry with the property's id using the collection's
        /// Remove(i), then at most one matching entry from ProductPropertyRefinements. When the
        /// property is not among the selectable entries, nothing is removed from the combined list
        /// either.
        /// </summary>
        public void RemoveSelectableProperty(Property prop)
        {
            bool found = false;
            for (int i = 0; i < SelectableProps.Count; i++)
            {
                if (prop.IDProperty == SelectableProps[i].IDProperty)
                {
                    found = true;
                    SelectableProps.Remove(i);
                    break;
                }
            }
            if (found)
            {
                for (int i = 0; i < ProductPropertyRefinements.Count; i++)
                {
                    if (prop.IDProperty == ProductPropertyRefinements[i].IDProperty)
                    {
                        ProductPropertyRefinements.Remove(i);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Same as RemoveSelectableProperty but for parameters: the combined list is touched only
        /// when a matching parameter was found and removed.
        /// </summary>
        public void RemoveParameter(Property prop)
        {
            bool found = false;
            for (int i = 0; i < ProductParameters.Count; i++)
            {
                if (prop.IDProperty == ProductParameters[i].IDProperty)
                {
                    found = true;
                    ProductParameters.Remove(i);
                    break;
                }
            }
            if (found)
            {
                for (int i = 0; i < ProductPropertyRefinements.Count; i++)
                {
                    if (prop.IDProperty == ProductPropertyRefinements[i].IDProperty)
                    {
                        ProductPropertyRefinements.Remove(i);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// The result has the picture at index 0 and the thumbnail at index 1, followed by the base
        /// entries shifted by two. Example: three base entries give an array of five, with base
        /// entries at 2 to 4.
        /// </summary>
        public override PictureInfo[] GetPictureInfos()
        {
            PictureInfo[] returnValues = base.GetPictureInfos();

            PictureInfo [] prodInfos = new PictureInfo[2];

            prodInfos[0] = new PictureInfo();
            prodInfos[0].Path = Picture;
            prodInfos[0].PictureID = IDPicture;
            prodInfos[0].Property = "Pictures";
            prodInfos[0].ObjectDef = @"Catalogue\Products";
            prodInfos[0].ExternalID = this.ISObject.ExternalID;
            prodInfos[0].IDISObjectType = this.ISObject.IDISObjectType;
            // ChangedOn is filled only for a non-empty id; the id is parsed with new Guid, which
            // throws FormatException for a non-empty string that is not in a GUID format.
            if(!string.IsNullOrEmpty(IDPicture))
                prodInfos[0].ChangedOn = ReadFileDateChange(new Guid(IDPicture));
            prodInfos[0].ObjectServerUpdating = this.ISObject.ServerUpdating;

            prodInfos[1] = new PictureInfo();
            prodInfos[1].Path = Thumbnail;
            prodInfos[1].PictureID = IDThumbnail;
            prodInfos[1].Property = "Thumbs";
            prodInfos[1].ObjectDef = @"Catalogue\Products";
            prodInfos[1].ExternalID = this.ISObject.ExternalID;
            prodInfos[1].IDISObjectType = this.ISObject.IDISObjectType;
            if (!string.IsNullOrEmpty(IDThumbnail))
                prodInfos[1].ChangedOn = ReadFileDateChange(new Guid(IDThumbnail));
            prodInfos[1].ObjectServerUpdating = this.ISObject.ServerUpdating;

            // Size is the base count plus the two product entries; the first loop fills indices 0
            // and 1 and the second copies the base entries after them.
            PictureInfo [] returnListOfValues = new PictureInfo[returnValues.Length + 2];
            int g = 0;
            for (; g < prodInfos.Length; g++)
            {
                returnListOfValues[g] = prodInfos[g];
            }

            for (g = 0; g < returnValues.Length; g++)
            {
                returnListOfValues[g + 2] = returnValues[g];
            }
            return returnListOfValues;
        }
    }
}
