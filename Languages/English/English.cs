/*
 * Supplies the English language entry: fixed names and culture code, a flag image loaded from an
 * embedded resource, and UI strings looked up by index in EngStringTable.
 */
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Languages
{
  public class English : BaseLanguage, IInShopLanguage
  {

    #region IInShopLanguage Properties
    public System.Drawing.Bitmap LanguageFlag
    {
      get
      {
        // The resource name comes from the runtime type name, so a subclass looks up its own flag.
        // Each get decodes a new image from the stream.
        return System.Drawing.Image.FromStream(GetType().Assembly.GetManifestResourceStream(GetType().Name + ".flag.flag.bmp")) as System.Drawing.Bitmap;
      }
    }
    public string LanguageName
    {
      get { return "Angličtina"; }
    }
    public string ENLanguageName
    {
      get { return "English"; }
    }
    public string LanguageCode
    {
      get { return "en-US"; }
    }
    public string LanguageAuthor
    {
      get { return "QUARETIX Software"; }
    }

    #endregion
    public override string GetString(int stringID)
    {
      // Out-of-range IDs give an empty string instead of throwing; with 10 strings, ID 10 or -1
      // returns empty.
      if (stringID >= 0 && stringID <= EngStringTable.strings.Length - 1)
      {
        return EngStringTable.strings[stringID];
      }
      else
        return string.Empty;
    }

  }
}
