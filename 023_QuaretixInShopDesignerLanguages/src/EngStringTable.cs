namespace Quaretix.InShop.Designer.Languages
{
  /// <summary>
  /// English texts read by number (GetString(int)); the index is the string ID. The texts themselves
  /// were not part of the first commit, so the table is empty and every ID yields an empty string.
  /// </summary>
  public class EngStringTable
  {
    public static readonly string[] strings = { };
  }
}
