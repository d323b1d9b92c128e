namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// Texts of the "ExternalShops" table ("[key]=text"). The texts were not part of the first commit; the table
  /// is empty, so its keys read as empty texts.
  /// </summary>
  public class ExternalShopsTextTable
  {
    public static readonly string[] strings = { };
  }
}
