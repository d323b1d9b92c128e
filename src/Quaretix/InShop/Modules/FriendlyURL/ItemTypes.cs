namespace Quaretix.InShop.Modules.FriendlyURL
{
	/// <summary>
	/// Enumerator for various item types of InShop objects or beyond.
	/// </summary>
	public enum ItemTypes : byte {
		/// <summary>
		/// Identifies a product in URL items.
		/// Useful when using "department0" value of 
		/// <see cref="FriendlyUrlConfig.LevelsStructure"/>.
		/// In this case, ProductID is instead of LevelID at the first position.
		/// 
		/// See <see cref="LevelsStructureType.LevelsStructuredProductsFlat" />
		/// </summary>
		Product=0,
		
		/// <summary>
		/// Identifies a level, not product in both:
		/// /department_id/.../product_id/.../
		/// and
		/// /product_id/.../
		/// </summary>
		Level=2,
		
		/// <summary>
		/// Identifies a language in URL.
		/// </summary>
		Language=4,

		/// <summary>
		/// Identifies application path in URL. Useful when asp.net application
		/// is not installed into web applications root directory.
		/// I.E. when accessable at http://someserver.example/directory/path/of.aspx
		/// </summary>
		ApplicationDir=5
	}
}
