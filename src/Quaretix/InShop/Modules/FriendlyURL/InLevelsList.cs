/*
 * A list of level IDs that also carries a ContainsNormalLevel flag, and prints itself in braces.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.Modules.FriendlyURL {
  public class InLevelsList : List<int> {

    /// <summary>
    /// Set true, if this the main level.
    /// </summary>
    public bool ContainsNormalLevel;

    public InLevelsList() : base() { 
    }
    public InLevelsList(int capacity) : base(capacity) {
    }

    /// <summary>
    /// Writes "{3, 7, 12}" for three items and "{}" for an empty list. The flag is not included.
    /// </summary>
    public override string ToString() {
      StringBuilder SB = new StringBuilder();
      SB.Append("{");
      bool First = true;
      foreach (int i in this) {
        if (First) {
          First = false;
        }
        else {
          SB.Append(", ");
        }
        SB.Append(i);
      }
      SB.Append("}");
      return SB.ToString();
    }
  }

}
