/*
 * Holds, for one item ID, its CataloguNumber, the level IDs it belongs to and its names per
 * language.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Modules.FriendlyURL {
  internal class NamesInInlevelsAndLanguages {

    #region Members
    public int ID;
    public string CataloguNumber;
    public List<int> InLevels;
    public List<NamesInLanguage> Names;
    #endregion Members
  
    public NamesInInlevelsAndLanguages() { }
  }
}
