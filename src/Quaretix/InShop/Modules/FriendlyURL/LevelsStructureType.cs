namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Specifies format of URL in relation to levels structure.
	/// </summary>
	public enum LevelsStructureType {
		/// <summary>
		/// Do not use levels structure at all.
		/// </summary>
		DoNotUse,

		/// <summary>
		/// Only last level in order is used. Useful when the
		/// user does not require level's structure.
		/// Therefore default department is used. Does not infulence
		/// level and department of product.
		/// </summary>
		LastLevelOnly,

		/// <summary>
		/// The most complex URL. Reflects levels structure fully.
		/// </summary>
		FullStructure,

		/// <summary>
		/// Levels structured for levels, department0 for products
		/// Levels structured for levels, default department for products.
		/// </summary>
		LevelsStructuredProductsFlat
	}
}
