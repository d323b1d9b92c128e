/*
 * Holds AutoFriendlyName and FriendlyName strings for one language, with LanguageID kept as a
 * private field.
 */
using System.Data.SqlTypes;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL {
  public class NamesInLanguage {
    #region Members

    private int LanguageID;
    public string AutoFriendlyName;
    public string FriendlyName;

    #endregion Members
  
    public NamesInLanguage() { }
  }
}
