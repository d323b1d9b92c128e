namespace Quaretix.InShop.Designer.Languages {

	/// <summary>
	/// Texts of the XML feeds module ("XMLFeeds" table, "[key]=text"). The texts were not part of the
	/// first commit; the table is empty, so its keys read as empty texts.
	/// </summary>
	public class XMLFeedsTextTable {
		public static readonly string[] strings = { };
	}
}
