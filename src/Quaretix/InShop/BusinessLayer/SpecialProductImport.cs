namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Conditions of a special import of products (set by the data exchange for one import): the
	/// category tree the products go to, which of their properties, suppliers, prices and
	/// languages are written or kept, and how dropped products are removed.
	/// </summary>
	public class SpecialProductImport
	{
		/// <summary>
		/// How a product dropped by the import is removed (codes of the import settings, in
		/// declaration order): as usual, only from the import's categories, or only when it lies
		/// in the selected department.
		/// </summary>
		public enum EnumDropWay
		{
			NONE = 0,
			DELETEINLEVELS = 1,
			DELETESELDEPARTMENT = 2
		}

		public bool AssignOnlyNew;
		public bool DropOldInLevels;
		/// <summary>
		/// IDs of the properties written by the import (0 or less: none at that place).
		/// </summary>
		public int[] ImportedProperties;
		public Level MainLevel;
		public Level MainLevelForCategories;
		public Supplier Supplier;
		/// <summary>
		/// The products get the import's supplier, which other assignments then keep.
		/// </summary>
		public bool WriteSupplier;
		public bool PreserveEndPrices;
		/// <summary>
		/// Codes of the languages whose texts the import keeps.
		/// </summary>
		public string[] PreserveLanguages;
		public EnumDropWay DropWay = EnumDropWay.NONE;

		/// <summary>
		/// The import places the products into its own category tree.
		/// </summary>
		public bool IsSpecialInlevelsImport
		{
			get { return MainLevel != null || MainLevelForCategories != null; }
		}
	}

	/// <summary>
	/// Conditions of a special import of prices: the currency and price list the imported prices
	/// are in.
	/// </summary>
	public class SpecialPriceImportCond
	{
		public Currency ImportedCurrency;
		public PriceList ImportedPriceList;
	}
}
