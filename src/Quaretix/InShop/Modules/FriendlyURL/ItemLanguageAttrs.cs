/*
 * Pairs a name with a language ID, and names a plain list type for holding such pairs.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL {
  public class ItemLanguageAttrs {

    public string Name;
    public int LanguageID;

    public ItemLanguageAttrs(string Name, int LanguageID) {
      this.Name = Name;
      this.LanguageID = LanguageID;
    }

  }

  public class ItemLanguagesAttrs : List<ItemLanguageAttrs> {
  }

}
