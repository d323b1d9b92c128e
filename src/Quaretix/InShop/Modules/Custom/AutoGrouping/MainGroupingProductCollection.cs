/*
 * Loads a page of products of one product type and fills each product's related data on demand
 * from grouped subqueries. At construction two parallel sets of eight subqueries are built. One is
 * keyed by each listed product's own IDs, and the other by the IDs of the banded product that each
 * row names through its SelectedBanded* constraints. A further subquery loads those banded
 * products themselves. PrepareMainProduct and PrepareBandedProduct take a row index, fetch that
 * row's results from the matching set and assign them to the product, skipping any product whose
 * InlevelsFilled is already set.
 */
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	internal class MainGroupingProductCollection : ProductCollection
	{
		/// <summary>
		/// Subqueries for the listed products' own related collections, keyed by bind type; filled
		/// once in createSubqueries and only read afterwards.
		/// </summary>
		Dictionary<EnumProductBindCollection, SubQueryPageCollection> _mainSubqueries;
		/// <summary>
		/// Same bind types as the main set, but each subquery takes its parent key from a
		/// SelectedBanded* constraint of the listed row, so the results belong to the banded
		/// product.
		/// </summary>
		Dictionary<EnumProductBindCollection, SubQueryPageCollection> _bandedSubqueries;

		/// <summary>
		/// Loads the banded products, matching intIDProduct against each row's
		/// SelectedBandedProductID constraint; both banded methods look the product up here before
		/// any banded subquery is used.
		/// </summary>
		SubQueryPageCollection _bandedProducts;		
		/// <summary>
		/// Both constructors build the subqueries right after the base constructor, so every later
		/// lookup finds the dictionaries and _bandedProducts set.
		/// </summary>
		public MainGroupingProductCollection(BusinessCore core, string name) : base(core, name)
		{			
			createSubqueries();
		}

		public MainGroupingProductCollection(BasicCollection parentCollection) : base(parentCollection)
		{
			createSubqueries();
		}

		/// <summary>
		/// Keeps the base conditions and adds one: the column configured for the "ProductType"
		/// constraint must equal 4, so only such rows enter this collection.
		/// </summary>
		protected override void AddBasicConditions()
		{
			base.AddBasicConditions();
			WhereFilterValue filterFlag = ((FilterBindOperator)base.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint("ProductType"));
			filterFlag.CompareOperator = EnumCompareOperator.ISEQUAL;
			filterFlag.Value = 4;
		}

		/// <summary>
		/// Hides the base indexer to return Product; the as-cast yields null for an item of another
		/// type instead of throwing.
		/// </summary>
		public new Product this[int index]
		{
			get
			{
				return base[index] as Product;
			}

		}

		/// <summary>
		/// Fills the row's related collections from the main subqueries. InlevelsFilled acts as the
		/// marker for the whole set, so once it is true none of the ten assignments run again.
		/// Parameters and SelectableProps are not separate subqueries; each re-reads the row's
		/// refinements and filters them.
		/// </summary>
		public void PrepareMainProduct(int index)
		{
			Product product = this[index];
			if (!product.InlevelsFilled)
			{
				product.Inlevels					= getMainInlevels(index);
				product.CoupledProducts				= getMainCoupledProducts(index);
				product.AllPrices					= getMainPrices(index);
				product.ProductPropertyRefinements	= getMainProductPropertyRefinements(index);
				product.ProductParameters			= getMainParameters(index);
				product.SelectableProps				= getMainSelectableProps(index);
				product.ProductBase.ProductBaseLangAttrs			= getMainLangAttrs(index);
				product.ProductInDiscounts							= getMainProductInDiscounts(index);
				product.ProductFiles								= getMainProductFiles(index);
				product.ComponentGroupForProducts					= getMainComponentGroups(index);
			}
		}

		/// <summary>
		/// Returns the banded product named by the row's SelectedBandedProductID constraint, or
		/// null when that value is zero or negative. The constraint value is unboxed with an int
		/// cast, so it must hold a boxed int.
		/// </summary>
		public Product GetSelectedBandedProduct(int index)
		{
			Product product = this[index];
			int primaryKey = (int)product.GetConstraintValue("SelectedBandedProductID");
			if (primaryKey > 0)
			{
				Product bandedProduct = _bandedProducts.FindObjectByID(primaryKey, index) as Product;
				return bandedProduct;
			}
			else return null;
		}

		/// <summary>
		/// Same lookup as GetSelectedBandedProduct, then fills the banded product's collections
		/// once, guarded by its own InlevelsFilled. Most use its IDProduct, language attributes use
		/// its IDProductBase, and files use the row's SelectedBandedISObjectID constraint. Nothing
		/// happens when the key is not positive.
		/// </summary>
		public void PrepareBandedProduct(int index)
		{
			Product product = this[index];
			
			int primaryKey = (int)product.GetConstraintValue("SelectedBandedProductID");
			if (primaryKey > 0)
			{
				Product bandedProduct = _bandedProducts.FindObjectByID(primaryKey, index) as Product;
				if (!bandedProduct.InlevelsFilled)
				{
					bandedProduct.Inlevels							= getBandedInlevels(bandedProduct,index);
					bandedProduct.AllPrices							= getBandedPrices(bandedProduct, index);
					bandedProduct.ProductBase.ProductBaseLangAttrs	= getBandedLangAttrs(bandedProduct, index);
					
					bandedProduct.CoupledProducts							= getBandedCoupledProducts(bandedProduct, index);
					bandedProduct.ComponentGroupForProducts					= getBandedComponentGroups(bandedProduct, index);
					bandedProduct.ProductPropertyRefinements				= getBandedProductPropertyRefinements(bandedProduct, index);
					bandedProduct.ProductParameters							= getBandedParameters(bandedProduct, index);
					bandedProduct.ProductInDiscounts						= getBandedProductInDiscounts(bandedProduct, index);
					bandedProduct.SelectableProps							= getBandedSelectableProps(bandedProduct, index);
					bandedProduct.ProductFiles								= getBandedProductFiles(bandedProduct, index);
				}
			}
		}
		/// <summary>
		/// The dictionaries must exist before the overload below fills them; the main and banded
		/// sets come from the same code and differ only in the constraint keys.
		/// </summary>
		void createSubqueries()
		{
			_mainSubqueries = new Dictionary<EnumProductBindCollection, SubQueryPageCollection>();
			_bandedSubqueries = new Dictionary<EnumProductBindCollection, SubQueryPageCollection>();
			_bandedProducts = new SubQueryPageCollection(this, typeof(ProductCollection), "IDProduct");
			_bandedProducts.SqlColumn = "intIDProduct";
			_bandedProducts.ParentKeyInConstraint = "SelectedBandedProductID";
			createSubqueries(_mainSubqueries, false);
			createSubqueries(_bandedSubqueries, true);
		}

		/// <summary>
		/// Registers one subquery per related collection, each naming the property and SQL column
		/// that link it to a product. Parameters and SelectableProps get no entry because they are
		/// derived from the refinements. Dictionary.Add throws on a duplicate, so each bind type
		/// can appear once per set.
		/// </summary>
		private void createSubqueries(Dictionary<EnumProductBindCollection, SubQueryPageCollection> subqueries, bool forBanded)
		{
			BasicCollection parentCollection = this;
			// These stay empty for the main set and receive the SelectedBanded* constraint names
			// only when forBanded is true.
			string selectedBandedProductKey = string.Empty;
			string selectedBandedProductBaseKey = string.Empty;
			string selectedBandedISObjectKey = string.Empty;
			if (forBanded)
			{
				selectedBandedProductKey = "SelectedBandedProductID";
				selectedBandedProductBaseKey = "SelectedBandedProductBaseID";
				selectedBandedISObjectKey = "SelectedBandedISObjectID";
			}
			SubQueryPageCollection result = new SubQueryPageCollection(parentCollection, typeof(InlevelsCollection), "IDProduct");
			result.SqlColumn = "intIDProduct";
			result.ParentKeyInConstraint = selectedBandedProductKey;
			subqueries.Add(EnumProductBindCollection.Inlevels, result);

			// Language attributes belong to the product base, so this entry is keyed by
			// IDProductBase and the product-base constraint.
			result = new SubQueryPageCollection(parentCollection, typeof(ProductBaseLangAttrsCollection), "IDProductBase");
			result.InPropertyIndex = "IDProductBase";
			result.SqlColumn = "intIDProductBase";
			result.ParentKeyInConstraint = selectedBandedProductBaseKey;
			subqueries.Add(EnumProductBindCollection.LangAttrs, result);

			result = new SubQueryPageCollection(parentCollection, typeof(PriceCollection), "IDProduct");
			result.SqlColumn = "intIDProduct";
			result.ParentKeyInConstraint = selectedBandedProductKey;
			subqueries.Add(EnumProductBindCollection.Prices, result);

			result = new SubQueryPageCollection(parentCollection, typeof(ProductInDiscountCollection), "IDProduct");
			result.SqlColumn = "intIDProduct";
			result.ParentKeyInConstraint = selectedBandedProductKey;
			subqueries.Add(EnumProductBindCollection.ProductInDiscounts, result);

			result = new SubQueryPageCollection(parentCollection, typeof(ProductPropertyRefinementCollection), "IDProduct");
			result.SqlColumn = "intIDProduct";
			result.ParentKeyInConstraint = selectedBandedProductKey;
			subqueries.Add(EnumProductBindCollection.ProductPropertyRefinements, result);

			// Files link through the IDISObject key and their own constraint rather than the
			// product ID.
			result = new SubQueryPageCollection(parentCollection, typeof(URLReferenceCollection), "IDISObject");
			result.SqlColumn = "intIDISObject";
			result.ParentKeyInConstraint = selectedBandedISObjectKey;
			subqueries.Add(EnumProductBindCollection.ProductFiles, result);

			result = new SubQueryPageCollection(parentCollection, typeof(CoupledProductCollection), "IDProduct");
			result.SqlColumn = "intIDProduct";
			result.ParentKeyInConstraint = selectedBandedProductKey;
			subqueries.Add(EnumProductBindCollection.CoupledProducts, result);

			result = new SubQueryPageCollection(parentCollection, typeof(ComponentGroupForProductCollection), "IDProduct");
			// Component groups match on the intIDProductAssembly column while the parent key is
			// still IDProduct.
			result.SqlColumn = "intIDProductAssembly";
			result.ParentKeyInConstraint = selectedBandedProductKey;
			subqueries.Add(EnumProductBindCollection.ComponentGroups, result);
		}

		InlevelsCollection getMainInlevels(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.Inlevels, index) 
				as InlevelsCollection;
		}

		CoupledProductCollection getMainCoupledProducts(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.CoupledProducts, index) 
				as CoupledProductCollection;
		}

		ProductBaseLangAttrsCollection getMainLangAttrs(int index)
		{					
			return  getBindCollection(_mainSubqueries, EnumProductBindCollection.LangAttrs, index) as ProductBaseLangAttrsCollection;
		}

		PriceCollection getMainPrices(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.Prices, index) as PriceCollection;
		}

		ProductInDiscountCollection getMainProductInDiscounts(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.ProductInDiscounts, index)
				as ProductInDiscountCollection;
		}

		URLReferenceCollection getMainProductFiles(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.ProductFiles, index)
				as URLReferenceCollection;
		}

		ProductPropertyRefinementCollection getMainProductPropertyRefinements(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.ProductPropertyRefinements, index)
				as ProductPropertyRefinementCollection;
		}

		/// <summary>
		/// Reads the refinements again through the same subquery and keeps the subset GetParameters
		/// returns; getMainSelectableProps does the same with GetSelectableProps.
		/// </summary>
		ProductPropertyRefinementCollection getMainParameters(int index)
		{			
			ProductPropertyRefinementCollection all = getMainProductPropertyRefinements(index);			
			ProductPropertyRefinementCollection parameters = all.GetParameters();
			return parameters;
		}

		ProductPropertyRefinementCollection getMainSelectableProps(int index)
		{
			ProductPropertyRefinementCollection all = getMainProductPropertyRefinements(index);
			ProductPropertyRefinementCollection selectable = all.GetSelectableProps();
			return selectable;
		}

		ComponentGroupForProductCollection getMainComponentGroups(int index)
		{
			return getBindCollection(_mainSubqueries, EnumProductBindCollection.ComponentGroups, index)
				as ComponentGroupForProductCollection;
		}

		/// <summary>
		/// Banded getters pass an explicit key, so the lookup is by the banded product's ID within
		/// the results for the row at index.
		/// </summary>
		InlevelsCollection getBandedInlevels(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.Inlevels, bandedProduct.IDProduct, index)
				as InlevelsCollection;
		}

		CoupledProductCollection getBandedCoupledProducts(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.CoupledProducts, bandedProduct.IDProduct, index)
				as CoupledProductCollection;
		}

		ProductBaseLangAttrsCollection getBandedLangAttrs(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.LangAttrs, bandedProduct.IDProductBase, index) 
				as ProductBaseLangAttrsCollection;
		}

		PriceCollection getBandedPrices(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.Prices, bandedProduct.IDProduct, index)
				as PriceCollection;
		}

		ProductInDiscountCollection getBandedProductInDiscounts(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.ProductInDiscounts, bandedProduct.IDProduct, index)
				as ProductInDiscountCollection;
		}

		URLReferenceCollection getBandedProductFiles(Product bandedProduct, int index)
		{
			// Unlike the other banded getters, the key comes from the listed row's
			// SelectedBandedISObjectID constraint rather than from bandedProduct.
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.ProductFiles, (int)this[index].GetConstraintValue("SelectedBandedISObjectID"), index)
				as URLReferenceCollection;
		}

		ProductPropertyRefinementCollection getBandedParameters(Product bandedProduct, int index)
		{
			ProductPropertyRefinementCollection all = getBandedProductPropertyRefinements(bandedProduct, index);
			ProductPropertyRefinementCollection parameters = all.GetParameters();
			return parameters;
		}

		ProductPropertyRefinementCollection getBandedProductPropertyRefinements(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.ProductPropertyRefinements, bandedProduct.IDProduct, index)
				as ProductPropertyRefinementCollection;
		}

		ProductPropertyRefinementCollection getBandedSelectableProps(Product bandedProduct, int index)
		{
			ProductPropertyRefinementCollection all = getBandedProductPropertyRefinements(bandedProduct, index);
			ProductPropertyRefinementCollection selectable = all.GetSelectableProps();
			return selectable;
		}

		ComponentGroupForProductCollection getBandedComponentGroups(Product bandedProduct, int index)
		{
			return getBindCollection(_bandedSubqueries, EnumProductBindCollection.ComponentGroups,bandedProduct.IDProduct, index)
				as ComponentGroupForProductCollection;
		}

		/// <summary>
		/// Asks the subquery for bindType for the values matching primaryKey in the row's results.
		/// The Dictionary indexer throws KeyNotFoundException for an unregistered type such as
		/// Parameters; the null check only covers a null stored value.
		/// </summary>
		BasicCollection getBindCollection(Dictionary<EnumProductBindCollection, SubQueryPageCollection> subqueries,
			EnumProductBindCollection bindType, int primaryKey, int index)
		{
			SubQueryPageCollection subquery = subqueries[bindType];
			if (subquery != null)
			{
				return subquery.FindValuesByID(primaryKey, index);
			}
			else return null;
		}

		/// <summary>
		/// Same as above, but FindValuesByID receives only the row index; the main getters use this
		/// form.
		/// </summary>
		BasicCollection getBindCollection(Dictionary<EnumProductBindCollection, SubQueryPageCollection> subqueries,
			EnumProductBindCollection bindType, int index)
		{
			SubQueryPageCollection subquery = subqueries[bindType];
			if (subquery !=null)
			{
				return subquery.FindValuesByID(index);
			}
			else return null;
		}

		/// <summary>
		/// Only eight of these ten values are registered as subqueries.
		/// </summary>
		private enum EnumProductBindCollection
		{
			Inlevels,
			LangAttrs,
			Prices,
			Parameters,
			SelectableProps,
			CoupledProducts,
			ProductFiles,
			ComponentGroups,
			ProductInDiscounts,
			ProductPropertyRefinements
		}
	}
}
