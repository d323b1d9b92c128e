/*
 * Extends Product with helpers for imports, XML feeds, language texts, external categories, stock
 * reservations, level membership, picture ambiguity checks and amount-price updates. The import
 * helpers turn a slot index in the import's ImportedProperties into a product parameter. The feed
 * methods prefer a category stored for the service and otherwise fall back to the default search
 * level. Reservation changes go through stored procedures and, when auto-grouping is on, are
 * repeated once for each grouped product; passing withMain=false to those products stops the chain
 * there. Setting the department code properties finds or builds levels by uppercased external ID
 * paths and adds the product to them, and AmountPriceDataList reconciles positional amount-price
 * slots with AmountEndPrices in three passes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Logging;



using Quaretix.InShop.Misc.General;

using Quaretix.InShop.Modules.PriceModule;



#endregion


namespace Quaretix.InShop.BusinessLayer
{
	public partial class Product : ISObjectBase
	{
        /// <summary>
        /// A pair of ints with value equality inherited from Tuple.
        /// </summary>
        private class TwoInt : Tuple<int, int>
        {
            public TwoInt (int a, int b) : base (a, b)
            {
            }
        }

        /// <summary>
        /// An int triple with component-wise arithmetic; each operation returns a new instance and
        /// leaves the receiver unchanged, as Tuple items are read-only.
        /// </summary>
        private class ThreeInt : Tuple<int, int, int>
        {
            public ThreeInt(int a, int b, int c)
                : base (a, b, c)
            {
            }

            /// <summary>
            /// Negates each component, e.g. (3,-1,0) becomes (-3,1,0).
            /// </summary>
            public ThreeInt Invert()
            {
                return new ThreeInt(-this.Item1, -this.Item2, -this.Item3);
            }

            /// <summary>
            /// Component-wise difference, e.g. (5,2,0).Subtract((1,2,0)) gives (4,0,0), which is
            /// not zero because Item1 is 4.
            /// </summary>
            public ThreeInt Subtract(ThreeInt value)
            {
                return new ThreeInt(this.Item1 - value.Item1, this.Item2 - value.Item2, this.Item3 - value.Item3);
            }

            /// <summary>
            /// True only when all three components are 0, e.g. after subtracting an equal triple.
            /// </summary>
            public bool IsZero()
            {
                return ((this.Item1 == 0) && (this.Item2 == 0) && (this.Item3 == 0));
            }
        }

        /// <summary>
        /// Flags that choose which parts of a product are copied when cloning; every flag starts as
        /// true from its field initializer.
        /// </summary>
        public class CloneProductOptions
        {
            public bool WithCatalogueNumber = true;
            public bool WithPrices = true;
            public bool WithOtherFiles = true;
            public bool WithParameters = true;
            /// <summary>
            /// Null by default; the constructors here never assign it.
            /// </summary>
            public int[] IgnoredParameters = null;
            public bool WithSelectableProps = true;
            public bool WithInlevels = true;
            public bool WithCoupledProducts = true;
            public bool WithAutoGroupedProducts = true;
            public bool WithComponentGroups = true;
            public bool WithLangAttrs = true;
            public bool WithPictures = true;
            public bool WithExternalCategories = true;

            /// <summary>
            /// Sets the listed With* flags to all; IgnoredParameters and WithExternalCategories are
            /// not assigned here and keep their initializer values.
            /// </summary>
            public CloneProductOptions (bool all)
            {
                WithCatalogueNumber = all;
                WithPrices = all;
                WithOtherFiles = all;
                WithParameters = all;
                WithSelectableProps = all;
                WithInlevels = all;
                WithCoupledProducts = all;
                WithAutoGroupedProducts = all;
                WithComponentGroups = all;
                WithLangAttrs = all;
                WithPictures = all;
            }

            /// <summary>
            /// The chained constructor runs first, so WithOtherFiles ends up as withOtherFiles
            /// whatever all was, e.g. (false, true) copies only other files among those flags.
            /// </summary>
            public CloneProductOptions (bool all, bool withOtherFiles) : this (all)
            {
                WithOtherFiles = withOtherFiles;
            }


        }

		/// <summary>
		/// The catalogue number is the value returned as this product's reference ID.
		/// </summary>
		protected override string ReferIDValue
		{
			get
			{
				return CatalogueNumber;
			}
        }


        #region import helps

        /// <summary>
        /// The index picks a slot of the import's ImportedProperties; a value above 0 there is the
        /// property ID to write to. When no parameter exists for that property one is added first,
        /// so the minimum is always stored once a mapping exists; with no import, no mapping or a
        /// non-positive entry the call does nothing.
        /// </summary>
        private void SetImportedPropertyMinValue(object value, int index)
        {
            if (_BusinessCore.SpecialProductImport != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement productParameter = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (productParameter == null)
                    productParameter = this.AddNewProductParameter(_BusinessCore.GetProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]));

                productParameter.MinParamValue = value;
            }
        }

        /// <summary>
        /// Same lookup-or-create path as the minimum setter, but writes the maximum value of the
        /// parameter.
        /// </summary>
        private void SetImportedPropertyMaxValue(object value, int index)
        {
            if (_BusinessCore.SpecialProductImport != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement productParameter = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (productParameter == null)
                    productParameter = this.AddNewProductParameter(_BusinessCore.GetProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]));

                productParameter.MaxParamValue = value;
            }
        }

        /// <summary>
        /// Same lookup-or-create path, writing the main parameter value; e.g. index 2 mapped to
        /// property 15 creates or updates the parameter for property 15.
        /// </summary>
        private void SetImportedPropertyValue(object value, int index)
        {
            if (_BusinessCore.SpecialProductImport != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement productParameter = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (productParameter == null)
                    productParameter = this.AddNewProductParameter(_BusinessCore.GetProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]));

                productParameter.ParamValue = value;
            }
        }


        /// <summary>
        /// Read-only counterpart of the setter: it never creates a parameter and returns null when
        /// there is no import, no positive mapping or no parameter for the mapped property.
        /// </summary>
        private object GetImportedPropertyValue(int index)
        {
            if (_BusinessCore.SpecialProductImport != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement productParameter = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (productParameter != null)
                    return productParameter.ParamValue;
            }
            return null;
        }

        /// <summary>
        /// Returns the minimum value under the same rules as the value getter, null when nothing is
        /// mapped or found.
        /// </summary>
        private object GetImportedPropertyMinValue(int index)
        {
            if (_BusinessCore.SpecialProductImport != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement productParameter = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (productParameter != null)
                    return productParameter.MinParamValue;
            }
            return null;
        }

        /// <summary>
        /// Returns the maximum value under the same rules, null when nothing is mapped or found.
        /// </summary>
        private object GetImportedPropertyMaxValue(int index)
        {
            if (_BusinessCore.SpecialProductImport != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties != null &&
                _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement productParameter = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (productParameter != null)
                    return productParameter.MaxParamValue;
            }
            return null;
        }

        #endregion

        #region xmlfeed

        /// <summary>
        /// The default search level has to be chosen with the given selection method before it is
        /// read, because the full name is built from _DefaultLevelForSearch; the result joins the
        /// level path with separator and passes the fixed name prefix on.
        /// </summary>
        public string GetFullFeedCategoryText(string separator, string property, XmlFeedSettings.EnumLevelInclude IncludeDepartment, XmlFeedSettings.EnumLevelInclude IncludeCategorization, bool IncludeRoot, XmlFeedSettings.EnumLevelSelectionMethod levelSelectionMethod)
        {
            SetDefaultLevelForSearchengine(levelSelectionMethod);
            return _DefaultLevelForSearch.GetFullName(property, separator, IncludeDepartment, IncludeCategorization, IncludeRoot, "FEEDFULLLEVELNAME_");
        }
        
        /// <summary>
        /// Gives the category text for a feed service: a category stored on the product is resolved
        /// through Level to either its expanding text or its code, and only a non-empty result is
        /// returned. An empty or missing one falls through to the default search level, which must
        /// be set before it is used.
        /// </summary>
        public string GetFeedExternalCategory(EnumExternalService service, bool getExpandingText)
        {
            // uložená externí kategorie
            ExternalCategoryForProduct c = this.ExternalCategories.FindService(service);
            if (c != null)
            {
                String back = string.Empty;
                if (getExpandingText)
                {
                    back = Level.GetExternalCategoryExpandingText(c.ExternalCategory);
                }
                else
                {
                    back = Level.GetExternalCategoryCode(c.ExternalCategory);
                }
                if (!string.IsNullOrEmpty(back))
                    return back;    // je vyplněná -> vyplníme
            }

            // není: nastavíme zástupce hledaného kódu
            //        (nastavený default podřízený level nebo, pokud není nastaven, jeho první nalezený zástupce)
            SetDefaultLevelForSearchengine();
            return _DefaultLevelForSearch.GetExternalCategory(service, getExpandingText);
        }

        /// <summary>
        /// Keyword variant of the feed lookup: a stored category wins only when it yields at least
        /// one keyword; a null or empty array falls back to the default search level.
        /// </summary>
        public string[] GetFeedExternalCategoryKeywords(EnumExternalService service)
        {
            // uložená externí kategorie
            ExternalCategoryForProduct c = this.ExternalCategories.FindService(service);
            if (c != null)
            {
                String[] back = Level.GetExternalCategoryKeywords(c.ExternalCategory);
                if (back != null && back.Length > 0)
                    return back;    // je vyplněná -> vyplníme
            }

            // není: nastavíme zástupce hledaného kódu
            //        (nastavený default podřízený level nebo, pokud není nastaven, jeho první nalezený zástupce)
            SetDefaultLevelForSearchengine();
            return _DefaultLevelForSearch.GetExternalCategoryKeywords(service);
        }
        #endregion

        #region lang

        /// <summary>
        /// Copies the default-language texts into a new attribute record for lang; with no
        /// default-language record nothing is created.
        /// </summary>
        public override void CopyLangTexts(Language lang)
        {
            ProductBaseLangAttrs baseLang =
                ProductLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguage().IDLanguage);
            if (baseLang != null)
            {
                ProductBaseLangAttrs productProductAttrs = (AddNewProductAttrs(lang) as ProductBaseLangAttrs);
                baseLang.CloneItem(productProductAttrs);
                // Language is assigned after CloneItem, so the new record is bound to lang
                // whatever the clone copied.
                productProductAttrs.Language = lang;
            }
        }

        /// <summary>
        /// Price with VAT in the currency and price list of the running price import; -2147483648
        /// (int.MinValue) is returned when no import conditions exist or no base price is found,
        /// and marks "no value".
        /// </summary>
        public double ImportedPriceWithVat
        {
            get
            {
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    Price price = (Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.SpecialPriceImportConds.ImportedCurrency.IDCurrency, _BusinessCore.SpecialPriceImportConds.ImportedPriceList.PrimaryKey);
                    return (price != null) ? price.ValueWithVat : -2147483648d;
                }
                else
                    return -2147483648d;
            }

            // Writes through AddNewPrice for the import currency and price list; without import
            // conditions the assignment is ignored.
            set
            {
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    Price price = AddNewPrice(_BusinessCore.SpecialPriceImportConds.ImportedCurrency, _BusinessCore.SpecialPriceImportConds.ImportedPriceList);
                    price.ValueWithVat = value;
                }
            }
        }
        /// <summary>
        /// True only when a record exists for the language and it is not in the INSERTED save
        /// state; a record that has just been added therefore does not count yet.
        /// </summary>
        public override bool ExistLangTexts(Language lang)
        {
            BaseBusinessObject productAttrs = ProductLangAttrs.FindValueByLanguage(lang.IDLanguage);
            return (productAttrs != null) ? !(productAttrs.SaveState == EnumSaveState.INSERTED) : false;
        }

        /// <summary>
        /// Falls back to Description when PageDescription is empty; either way HTML is stripped to
        /// plain text.
        /// </summary>
        public string MetaDescription
        {
            get
            {
                return string.IsNullOrEmpty(PageDescription) ? SafeHtml.HTMLToPlainText(Description) : SafeHtml.HTMLToPlainText(PageDescription);
            }
        }

        /// <summary>
        /// Falls back to Name when Title is empty, stripped to plain text.
        /// </summary>
        public string MetaTitle
        {
            get
            {
                return string.IsNullOrEmpty(Title) ? SafeHtml.HTMLToPlainText(Name) : SafeHtml.HTMLToPlainText(Title);
            }
        }

        #endregion

        /// <summary>
        /// Identity used in protocols: "cn=&lt;catalogue number&gt;" when one is set, otherwise
        /// "name=&lt;name&gt;", otherwise the base identity.
        /// </summary>
        public override string ProtocolIdentity
        {
            get
            {
                if (!string.IsNullOrEmpty(CatalogueNumber))
                    return string.Format("{0}={1}", "cn", CatalogueNumber);
                else
                    if (!string.IsNullOrEmpty(Name))
                        return string.Format("{0}={1}", "name", Name);
                    else
                        return base.ProtocolIdentity;
            }
        }

        #region XMLAssistant

        public string AuctionTitle
        {
            get
            {
                return Name;
            }
        }

        public string AuctionDescription
        {
            get
            {
                return Description;
            }
        }

        /// <summary>
        /// The VAT rate of the active VAT country is looked up only when the product has a VAT
        /// rate; otherwise null is passed on. The end price in the selected currency is converted
        /// for the active country, VAT is applied and the result rounded, in that order, before the
        /// value with VAT is returned.
        /// </summary>
        public double AuctionPrice
        {
            get
            {
                CountryVATRate countryVATRate = null;
                if (this.VATRate!=null)
                    countryVATRate = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(this.VATRate.IDVATRate);
                CalcPrice cp = new CalcPrice(_BusinessCore, this.EndPriceForSelCurrency, countryVATRate);
                cp.CalculatePriceForCountry(_BusinessCore.PriceModule.ActiveVatCountry);
                cp.CalculatePricesForVat(countryVATRate);
                cp.RoundPrice(true, CalcPrice.EnumRoundType.ROUND);
                return cp.ValueWithVat;
            }
        }

        /// <summary>
        /// Each assignment re-runs the level assignment; it only acts once both code lists are
        /// non-empty, so either property may be set first.
        /// </summary>
        public string DepartmentCodes
        {
            get
            {
                return _DepartmentCodes;
            }
            set
            {
                _DepartmentCodes = value;
                SetDepartmentsCategories(true);
            }
        }

        /// <summary>
        /// Paired with DepartmentCodes; the second of the two assignments is the one that actually
        /// creates and adds levels.
        /// </summary>
        public string DepartmentCategoryCodes
        {
            get
            {
                return _DepartmentCategoryCodes;
            }
            set
            {
                _DepartmentCategoryCodes = value;
                SetDepartmentsCategories(true);
            }
        }

        /// <summary>
        /// Walks a slash-separated code from the root and finds or creates one level per segment,
        /// keyed by the accumulated path as external ID. For "D1/C1" it looks up "D1", creating it
        /// under the root if missing, then "D1/C1" under that. Empty segments are dropped, and for
        /// an empty code the result is null.
        /// </summary>
        private Level CreateLevelByCode(String Code, bool ignoreCategorization)
        {
            string[] tokens = Code.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Level Parent = _BusinessCore.GetLevelRoot();
            Level NewLevel = null;
            // vytvoříme levely
            string accumulatedPath = string.Empty;
            string path = string.Empty;
            foreach (string token in tokens)
            {
                path = string.IsNullOrEmpty(accumulatedPath) ? token : accumulatedPath + "/" + token;
                NewLevel = _BusinessCore.GetLevelByExternalID(path);
                if (NewLevel == null)
                {
                    NewLevel = Parent.CreateSubLevel();
                    NewLevel.ISObject.ExternalID = path;
                    NewLevel.Name = token;
                    NewLevel.Save();
                }

                // With ignoreCategorization a department is never returned or used as a parent
                // directly: the walk steps into its first child level, or creates one with
                // external ID path + "_Categorization" when it has none.
                if (NewLevel.Type == (int) EnumLevelType.DEPARTMENT && ignoreCategorization) // je oddělení
                {
                    if (NewLevel.ChildLevels.Count == 0)
                    {
                        NewLevel = NewLevel.CreateSubLevel();
                        NewLevel.ISObject.ExternalID = path + "_Categorization";
                        NewLevel.Name = "Členění " + token;
                        NewLevel.Save();
                    }
                    else
                    {
                        NewLevel = NewLevel.ChildLevels[0];
                    }
                }

                // The next segment is created under the level actually used, which may be the
                // categorization child rather than the department.
                Parent = NewLevel;
                accumulatedPath = path;
            }

            return NewLevel;
        }

        /// <summary>
        /// Builds every department/category pair from the two semicolon lists, e.g. "D1;D2" and
        /// "C1" give "D1/C1" and "D2/C1". The paths are uppercased before the lookup, so levels
        /// created here carry uppercase external IDs, and the product is added to each resulting
        /// level.
        /// </summary>
        private void SetDepartmentsCategories(bool ignoreCategorization)
        {
            if (!string.IsNullOrEmpty(_DepartmentCodes) && !string.IsNullOrEmpty(_DepartmentCategoryCodes))
            {
                string[] tokensDept = _DepartmentCodes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string[] tokensDCat = _DepartmentCategoryCodes.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string dept in tokensDept)
                {
                    foreach (string cat in tokensDCat)
                    {
                        Level level = null;
                        string fullpath = (dept + "/" + cat).ToUpper();
                        level = _BusinessCore.GetLevelByExternalID(fullpath);
                        if (level == null)
                            level = CreateLevelByCode(fullpath, ignoreCategorization);

                        AddNewLevel(level);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Public entry point; it always cascades to grouped products when auto-grouping is
        /// enabled.
        /// </summary>
        public void AddToReservedAmount(double orderedAmount, bool asAfterOrder)
        {
            AddToReservedAmount(orderedAmount, asAfterOrder, true);
        }

        /// <summary>
        /// Returns the view produced by AllPrices.GetView with its currency, price list and
        /// amount-price filter set, so the result is limited to the amount prices of that list and
        /// currency.
        /// </summary>
        public ProductPriceCollection GetAmountPricesForPriceList(PriceList priceList, int IDCurrency)
        {
            ProductPriceCollection available = AllPrices.GetView() as ProductPriceCollection;

            available.IDCurrency = IDCurrency;
            available.IDPriceList = priceList.IDPriceList;
            available.AmountPriceFilter = true;

            return available;
        }

        /// <summary>
        /// Adds orderedAmount (negative values subtract) to the in-memory ReservedAmount and to the
        /// database through one of two stored procedures chosen by asAfterOrder. The shared table
        /// entry for this product is created with orderedAmount or increased by it.
        /// </summary>
        internal void AddToReservedAmount(double orderedAmount, bool asAfterOrder, bool withMain)
        {
            SqlParameter[] parameters = new SqlParameter[]
                    { 
                        new SqlParameter("@intIDProduct", IDProduct),
                        new SqlParameter("@numAmount", orderedAmount)
                    };
            ReservedAmount += orderedAmount;

            if (asAfterOrder)
                _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("sp_update_productreserved", parameters);
            else
                _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("sp_update_productprocessingreserved", parameters);

            if (_BusinessCore.StoreReservedAmountTable != null)
                _BusinessCore.StoreReservedAmountTable.AddOrUpdate(this.IDProduct,
                                                                   orderedAmount,
                                                                   (key, existingVal) => existingVal + orderedAmount);

            // Grouped products are called with withMain=false, so each takes the same amount once
            // and does not cascade again; this keeps cycles among grouped products from recursing.
            if (withMain && _BusinessCore.AutoGroupingEnabled)
            {
                foreach (CoupledProduct item in GroupedWithProducts)
                {
                    item.Product.AddToReservedAmount(orderedAmount, asAfterOrder, false);
                }
            }
        }


        /// <summary>
        /// Marks that this product's reservations must be recomputed; RecalculateReservedAmount
        /// clears the flag.
        /// </summary>
        internal void SetRecalculateReservationsNeeded()
        {
            _needRecalculateReservations = true;
        }


        internal void RecalculateReservedAmount()
        {
            RecalculateReservedAmount(true);
        }

        /// <summary>
        /// The flag is cleared before the work, so a call made during the recalculation can set it
        /// again. The reserved amount is recomputed in the database by a stored procedure using the
        /// order settings for cancelled orders, cancel requests and the hours during which
        /// cancelled orders are ignored.
        /// </summary>
        internal void RecalculateReservedAmount(bool withMain)
        {
            _needRecalculateReservations = false;

            _BusinessCore.WriteMessage("RecalculateReservedAmount for IDProduct=" + IDProduct.ToString() + ", AmountInStore=" + AmountInStore.ToString() + ", AmountInStoreValidOn=" + AmountInStoreValidOn.ToString(), 0, LogRequestType.Additional);

            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter param = new SqlParameter("@intIDProduct", IDProduct);
            parameters.Add(param);
            param = new SqlParameter("@bitSubtractCancelled", _BusinessCore.OrderSettings.SubtractCancelledOrdersFromReserved);
            parameters.Add(param);
            param = new SqlParameter("@bitIncludeCancelRequest", _BusinessCore.OrderSettings.IncludeCancelRequestInReserved);
            parameters.Add(param);
            param = new SqlParameter("@intCancelledIgnoreHours", _BusinessCore.OrderSettings.CancelledIgnoreHours);
            parameters.Add(param);

            _BusinessCore.DBEngineMod.ExecuteNonQuery("sp_RecalculateReservedAmount_ForProduct", CommandType.StoredProcedure, "sp_RecalculateReservedAmount_ForProduct", parameters.ToArray());

            // As with AddToReservedAmount, grouped products are recalculated once each with
            // withMain=false, so the cascade is only one level deep.
            if (withMain && _BusinessCore.AutoGroupingEnabled)
            {
                foreach (CoupledProduct item in GroupedWithProducts)
                {
                    Product product = item.Product;
                    product.RecalculateReservedAmount(false);
                }
            }
        }

        #region External

        /// <summary>
        /// Loaded on first access. In exchange-all mode it is taken from the shared collection of
        /// all products' external categories, filtered to this product; otherwise a per-product
        /// collection is created.
        /// </summary>
        [ExchangeAttrs(true, "Product")]
        public ExternalCategoryForProductCollection ExternalCategories
        {
            get
            {
                if (_ExternalCategories == null)
                {
                    if (_BusinessCore.ExchangeAllMode)
                    {
                        ExternalCategoryForProductCollection allExternalCategory =
                            _BusinessCore.GetCollectionInAllExchangeMode(typeof(Quaretix.InShop.BusinessLayer.ExternalCategoryForProductCollection)) as ExternalCategoryForProductCollection;
                        _ExternalCategories = allExternalCategory.FindByProduct(this);
                    }
                    else
                        _ExternalCategories = new ExternalCategoryForProductCollectionForProduct(_BusinessCore, "ExternalCategoryForProductCollectionForProduct", this);

                }
                return _ExternalCategories;
            }
            set
            {
                _ExternalCategories = value;
            }
        }

        /// <summary>
        /// At most one category per service: an existing entry for the service is returned
        /// unchanged, and a new one is added only when none matches.
        /// </summary>
        protected ExternalCategoryForProduct AddExternalCategoryService(Int16 service)
        {
            // nejprve najdeme, jestli už nemáme cat. pro daný typ služby!
            for (int i = 0; i < ExternalCategories.Count; i++)
            {
                ExternalCategoryForProduct category = this.ExternalCategories[i];
                if (category.ExternalService == service)
                    return category;
            }
            ExternalCategoryForProduct result = null;
            result = new ExternalCategoryForProduct(_BusinessCore, this, service, true);
            ExternalCategories.Add(result);
            return result;
        }

        /// <summary>
        /// Shows whether the collection has been created without reading ExternalCategories, which
        /// would create it.
        /// </summary>
        internal bool ExternalCategoriesFilled
        {
            get
            {
                return (_ExternalCategories != null);
            }
        }

        /// <summary>
        /// Null when no category is stored for this service. Setting an empty value removes the
        /// stored entry, a non-empty one updates it, or creates and adds an entry when there is
        /// none, so the collection never holds an empty category for the service.
        /// </summary>
        public string ExternalCategoryForHeurekaCZ
		{
			get
			{
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.HeurekaCZ);
				if (ExternalCategoryForProduct!=null)
					return ExternalCategoryForProduct.ExternalCategory;
				else
					return null;
			}
			set
			{
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.HeurekaCZ);
                if (ExternalCategoryForProduct != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        ExternalCategories.Remove(ExternalCategoryForProduct);
                    }
                    else
                        ExternalCategoryForProduct.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        ExternalCategoryForProduct = new ExternalCategoryForProduct(_BusinessCore, this, (Int16)EnumExternalService.HeurekaCZ, true);
                        ExternalCategories.Add(ExternalCategoryForProduct);
                        ExternalCategoryForProduct.ExternalCategory = value;
                    }
                }
			}
		}

        /// <summary>
        /// Same get/set rules for a different service: null when absent, empty removes, non-empty
        /// updates or creates one entry.
        /// </summary>
        public string ExternalCategoryForGoogleCZ
        {
            get
            {
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.GoogleCZ);
                if (ExternalCategoryForProduct != null)
                    return ExternalCategoryForProduct.ExternalCategory;
                else
                    return null;
            }
            set
            {
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.GoogleCZ);
                if (ExternalCategoryForProduct != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        ExternalCategories.Remove(ExternalCategoryForProduct);
                    }
                    else
                        ExternalCategoryForProduct.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        ExternalCategoryForProduct = new ExternalCategoryForProduct(_BusinessCore, this, (Int16)EnumExternalService.GoogleCZ, true);
                        ExternalCategoryForProduct.ExternalCategory = value;
                        ExternalCategories.Add(ExternalCategoryForProduct);
                    }
                }
            }
        }

        /// <summary>
        /// Same get/set rules: null when absent, empty removes, non-empty updates or creates one
        /// entry.
        /// </summary>
        public string ExternalCategoryForZboziCZ
        {
            get
            {
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.ZboziCZ);
                if (ExternalCategoryForProduct != null)
                    return ExternalCategoryForProduct.ExternalCategory;
                else
                    return null;
            }
            set
            {
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.ZboziCZ);
                if (ExternalCategoryForProduct != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        ExternalCategories.Remove(ExternalCategoryForProduct);
                    }
                    else
                        ExternalCategoryForProduct.ExternalCategory = value;
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        ExternalCategoryForProduct = new ExternalCategoryForProduct(_BusinessCore, this, (Int16)EnumExternalService.ZboziCZ, true);
                        ExternalCategoryForProduct.ExternalCategory = value;
                        ExternalCategories.Add(ExternalCategoryForProduct);
                    }
                }
            }
        }

        /// <summary>
        /// Stored in the external category collection under the SizeID service, with the same
        /// rules: empty removes, non-empty updates or creates.
        /// </summary>
        public string ExternalSizeID
        {
            get {
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.SizeID);
                if (ExternalCategoryForProduct != null)
                    return ExternalCategoryForProduct.ExternalCategory;
                else
                    return null;
            }
            set {
                ExternalCategoryForProduct ExternalCategoryForProduct = ExternalCategories.FindService(EnumExternalService.SizeID);
                if (ExternalCategoryForProduct != null)
                {
                    if (string.IsNullOrEmpty(value)) {
                        ExternalCategories.Remove(ExternalCategoryForProduct);
                    }
                    else
                        ExternalCategoryForProduct.ExternalCategory = value;
                }
                else {
                    if (!string.IsNullOrEmpty(value)) {
                        ExternalCategoryForProduct = new ExternalCategoryForProduct(_BusinessCore, this, (Int16)EnumExternalService.SizeID, true);
                        ExternalCategoryForProduct.ExternalCategory = value;
                        ExternalCategories.Add(ExternalCategoryForProduct);
                    }
                }
            }
        }
       

        #endregion

        #region Attributes

        /// <summary>
        /// CheckAttributes runs with the property name before the field is read; the setter stores
        /// whatever SetAttrribute returns for the new value.
        /// </summary>
        public short VATChargeMode
        {
            get
            {
                CheckAttributes("VATChargeMode");
                return _Attributes.VATChargeMode;
            }
            set
            {
                _Attributes.VATChargeMode = SetAttrribute(ref _Attributes.VATChargeMode, value);
            }
        }

        /// <summary>
        /// Same attribute pattern as VATChargeMode.
        /// </summary>
        public short InternationalSale
        {
            get
            {
                CheckAttributes("InternationalSale");
                return _Attributes.InternationalSale;
            }
            set
            {
                _Attributes.InternationalSale = SetAttrribute(ref _Attributes.InternationalSale, value);
            }
        }
        #endregion

        /// <summary>
        /// A null list means no filter and matches every product. A Kind value outside the enum
        /// never matches; otherwise the product matches when its kind is in the array.
        /// </summary>
        public bool IsKindOf(EnumProductKind[] kinds)
        {
            if (kinds == null)
                return true;
            else if (Enum.IsDefined(typeof(EnumProductKind), (int)Kind)) {
                EnumProductKind kind = (EnumProductKind)Convert.ToInt32(Kind);
                int i = Array.IndexOf(kinds, kind);
                return i != -1;
            }
            else
                return false;
        }

        /// <summary>
        /// Empty names are never ambiguous. The name is first checked against product thumbnails
        /// (the product's own ID is passed along), then, only in server mode, against level
        /// auto-thumbnails with level ID 0.
        /// </summary>
        public bool IsAmbiguousThumbnail(string thumbnail)
        {
            if (string.IsNullOrEmpty(thumbnail))
            {
                return false;
            }

            if (this._BusinessCore.IsAmbiguousProductPicture(thumbnail, this.IDProduct, BusinessCore.EnumProductPicture.THUMBNAIL))
                return true;
            if (_BusinessCore.ServerMode && _BusinessCore.IsAmbiguousLevelPicture(thumbnail, 0, BusinessCore.EnumProductPicture.AUTOTHUMBNAIL))
                return true;

            return false;
        }

        /// <summary>
        /// Same two checks for full-size pictures: product pictures first, then level auto-pictures
        /// in server mode only.
        /// </summary>
        public bool IsAmbiguousPicture(string picture)
        {
            if (string.IsNullOrEmpty(picture))
            {
                return false;
            }

            if (this._BusinessCore.IsAmbiguousProductPicture(picture, this.IDProduct, BusinessCore.EnumProductPicture.PICTURE))
                return true;
            if (_BusinessCore.ServerMode && _BusinessCore.IsAmbiguousLevelPicture(picture, 0, BusinessCore.EnumProductPicture.AUTOPICTURE))
                return true;

            return false;
        }

        /// <summary>
        /// Only product picture IDs are checked; unlike picture names, level pictures play no part.
        /// </summary>
        public bool IsAmbiguousPictureID(string idPicture)
        {
            if (string.IsNullOrEmpty(idPicture))
            {
                return false;
            }

            if (this._BusinessCore.IsAmbiguousProductPicture(idPicture, this.IDProduct, BusinessCore.EnumProductPicture.PICTUREID))
                return true;

            return false;
        }

        /// <summary>
        /// Only product thumbnail IDs are checked; an empty ID is never ambiguous.
        /// </summary>
        public bool IsAmbiguousThumbnailID(string idThumbnail)
        {
            if (string.IsNullOrEmpty(idThumbnail))
            {
                return false;
            }

            if (this._BusinessCore.IsAmbiguousProductPicture(idThumbnail, this.IDProduct, BusinessCore.EnumProductPicture.THUMBNAILID))
                return true;

            return false;
        }

        /// <summary>
        /// Looked up by the level ID as the primary key of the product's level entries; false when
        /// the product is not in the level.
        /// </summary>
        public bool IsMainLevel(Level level)
        {
            Inlevels inlevel = this.Inlevels.FindByPrimaryKey(level.IDLevel) as Inlevels;
            if (inlevel != null)
                return inlevel.IsMain;
            else
                return false;
        }

        /// <summary>
        /// Returns the level of the first entry marked IsMain, or null when none is marked.
        /// </summary>
        public Level GetMainLevel()
        {
            for (int i = 0; i < this.Inlevels.Count; i++)
            {
                if (this.Inlevels[i].IsMain)
                    return this.Inlevels[i].Level;
            }
            return null;
        }

        /// <summary>
        /// Removes the product from every level except exceptLevel (all of them when it is null)
        /// and the root level.
        /// </summary>
        public void RemoveFromLevels(Level exceptLevel)
        {
            if (this.Inlevels.Count > 1)
            {
                Level rootLevel = this._BusinessCore.GetLevelRoot();

                // Indexing backward so that removing an item does not skip the next one. Nothing
                // is removed when the product sits in only one level.
                for (int i = this.Inlevels.Count - 1; i >= 0; i--)
                {
                    if ((exceptLevel == null || this.Inlevels[i].IDLevel != exceptLevel.IDLevel) && this.Inlevels[i].IDLevel != rootLevel.IDLevel)
                    {
                        this.Inlevels.Remove(this.Inlevels[i]);
                    }
                }
            }
        }

        /// <summary>
        /// The root level is never removed, and nothing is removed while the product belongs to
        /// only one level, so at least one level always remains.
        /// </summary>
        public void RemoveFromLevel(Level level)
        {
            if (this.Inlevels.Count > 1)
            {
                Level rootLevel = this._BusinessCore.GetLevelRoot();

                if (level.IDLevel != rootLevel.IDLevel)
                {
                    Inlevels inLevel = this.Inlevels.FindByIDLevel(level.IDLevel);
                    if (inLevel != null)
                        this.Inlevels.Remove(inLevel);
                }
            }

        }

        /// <summary>
        /// False while the base record is not loaded; otherwise the base record's flag is passed
        /// on.
        /// </summary>
        public bool AutoFriendlyNamesChanged
        {
            get
            {
                if (_ProductBase != null)
                {
                    return _ProductBase.AutoFriendlyNamesChanged;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// False while the base record is not loaded; otherwise the base record's flag is passed
        /// on.
        /// </summary>
        public bool FriendlyNamesChanged
        {
            get
            {
                if (_ProductBase != null)
                {
                    return _ProductBase.FriendlyNamesChanged;
                }
                else
                    return false;
            }
        }





        /// <summary>
        /// One amount-price slot as supplied by an import. -2147483648 marks an unset field, so a
        /// slot with only MinAmount set is empty.
        /// </summary>
        private class AmountPriceData
        {
            /// <summary>
            /// A null price leaves the sentinel values in place, so the slot stays empty.
            /// </summary>
            internal void FillFromPrice(Price price)
            {
                if (price != null)
                {
                    this.MinAmount = price.MinAmount;
                    this.Value = price.Value;
                    this.ValueWithVat = price.ValueWithVat;
                }
            }

            /// <summary>
            /// Usable only with a positive minimum amount and at least one of the two values set,
            /// e.g. MinAmount 10 with only ValueWithVat set is valid.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    return this.MinAmount > 0 && (this.Value != -2147483648d || this.ValueWithVat != -2147483648d);
                }
            }

            /// <summary>
            /// Empty means both prices are unset, whatever MinAmount holds.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return this.Value == -2147483648d && this.ValueWithVat == -2147483648d;
                }
            }

            public bool IsAmountMissing
            {
                get
                {
                    return this.MinAmount <= 0;
                }
            }

            public double MinAmount = -2147483648d;
            public double Value = -2147483648d;
            public double ValueWithVat = -2147483648d;
            public bool ByDealerPrice = false;
        }

        /// <summary>
        /// Fixed-length list of slots where slot i is AmountPrice i+1.
        /// </summary>
        private class AmountPriceDataList : List<AmountPriceData>
        {
            public bool ByDealerPrices = false;

            /// <summary>
            /// Pre-filled with nulls so slots can be assigned by index; a null slot means the
            /// import did not touch that position.
            /// </summary>
            public AmountPriceDataList(int maxCount)
            {
                this.Capacity = maxCount;
                for (int i = 0; i < maxCount; i++)
                    Add(null);
            }

            /// <summary>
            /// Reconciles the slots with the product's AmountEndPrices. Trailing emptied slots are
            /// removed first, dealer prices can then overwrite slot values, and a last pass writes
            /// valid slots and throws on gaps or incomplete slots.
            /// </summary>
            public void UpdateCollection(Product product)
            {
                PriceCollection prices = product.AmountEndPrices;

                // Trailing cleanup walks back from the last index that exists in both lists. It
                // stops at the first null or non-empty slot, so only a trailing run of explicitly
                // emptied slots is removed. Example: 4 slots, 3 prices, slots 1 and 2 empty: index
                // 2 and then index 1 are removed from prices and cleared.
                int id = Math.Min(this.Count - 1, prices.Count - 1);
                while (id >= 0)
                {
                    if (this[id] != null)
                    {
                        if (this[id].IsEmpty)
                        {
                            // The existing price is removed from the collection and its slot is
                            // set to null.
                            if (id < prices.Count)
                                prices.Remove(id);
                            this[id] = null;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                    id--;
                }

                // In dealer-price mode the first four touched slots take PriceA to PriceD with
                // their VAT variants, overwriting imported values; slots beyond the fourth are not
                // changed.
                if (ByDealerPrices)
                {
                    id = 0;
                    while (id < this.Count)
                    {
                        if (this[id] != null)
                        {
                            switch (id)
                            {
                                case 0:
                                    this[id].Value = product.PriceA;
                                    this[id].ValueWithVat = product.PriceAWithVat;
                                    break;
                                case 1:
                                    this[id].Value = product.PriceB;
                                    this[id].ValueWithVat = product.PriceBWithVat;
                                    break;
                                case 2:
                                    this[id].Value = product.PriceC;
                                    this[id].ValueWithVat = product.PriceCWithVat;
                                    break;
                                case 3:
                                    this[id].Value = product.PriceD;
                                    this[id].ValueWithVat = product.PriceDWithVat;
                                    break;
                            }
                        }
                        id++;
                    }
                }


                // Slots are applied in order, so a price added at index prices.Count lets the next
                // slot append after it.
                id = 0;
                while (id < this.Count)
                {
                    if (this[id] != null)
                    {
                        // A slot may only point at an existing price or at the next free position;
                        // e.g. with 1 price, slot 2 (AmountPrice3) throws because AmountPrice2 is
                        // missing.
                        if (id > prices.Count)
                        {
                            throw new EAmountPriceMissing(String.Format(@"Nelze zadat AmountPrice{0}, chybi-li AmountPrice{1}", id + 1, id));
                        }

                        if (this[id].IsValid)
                        {
                            Price price = null;
                            if (id == prices.Count)
                            {
                                price = product.AddNewAmountPrice(product._BusinessCore.PriceModule.ActiveCurrency, product._BusinessCore.ImportEndPriceList, this[id].MinAmount);
                            }
                            else
                            {
                                price = prices[id];
                                // A changed minimum amount replaces the price with a new one at
                                // the same index instead of editing it, so the values written
                                // below go onto the new Price.
                                if (price.MinAmount != this[id].MinAmount)
                                {
                                    prices.Remove(id);
                                    price = new Price(product._BusinessCore, product, product._BusinessCore.PriceModule.ActiveCurrency, product._BusinessCore.ImportEndPriceList, this[id].MinAmount, true);
                                    prices.Insert(price, id);
                                }
                            }
                            price.Value = this[id].Value;
                            price.ValueWithVat = this[id].ValueWithVat;
                        }
                        else
                        {
                            // A slot that has a value but no positive minimum amount is rejected.
                            if (!this[id].IsEmpty && this[id].IsAmountMissing)
                            {
                                throw new EAmountPriceInvalid(String.Format(@"AmountPrice{0}: Chybi minimalni mnozstvi", id + 1));
                            }

                            // An empty slot still here lies before a later price, since the
                            // trailing ones were already removed. The search finds the next
                            // non-empty slot or the next untouched slot that still has a price;
                            // e.g. slot 0 empty and slot 1 valid gives nextNonEmpty 1 and the
                            // removal is refused.
                            if (this[id].IsEmpty)
                            {
                                int nextNonEmpty = Count;
                                for (int i = id + 1; i < Count; i++)
                                {
                                    if (this[i] != null)
                                    {
                                        if (!this[i].IsEmpty)
                                        {
                                            nextNonEmpty = i;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (i < prices.Count)
                                        {
                                            nextNonEmpty = i;
                                            break;
                                        }
                                    }
                                }

                                throw new EAmountPriceMissing(String.Format(@"Nelze odstranit AmountPrice{0}, je-li zadano AmountPrice{1}.", id, nextNonEmpty));
                            }
                        }
                    }
                    id++;
                }
            }
        }
    }
}
