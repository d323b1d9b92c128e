namespace Quaretix.InShop.Designer.GUI.Components
{
	/// <summary>
	/// Vyctovy typ velikosti nahledu na kategorii/produkt.
	/// </summary>
	public enum EnumThumbnailSize
	{
		SMALL_80x60,
		MIDDLE_120x80,
		BIG_150x100,
		/// <summary>
		/// Sizes are written in the names as width x height in pixels; STRETCH carries no fixed
		/// size.
		/// </summary>
		STRETCH
	}
}
