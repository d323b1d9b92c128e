using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.FriendlyURL {
  /// <summary>
  /// Maps a product ID to the level IDs it appears in.
  /// </summary>
  internal class ProductsInlevelsList {

    Dictionary<int, InLevelsList> Items = new Dictionary<int, InLevelsList>();

    public InLevelsList GetProductInlevels(int ProductID) {
      InLevelsList List;
      // An unknown product gives null, not an empty list.
      if (Items.TryGetValue(ProductID, out List)) return List;
      else return null;
    }

    /// <summary>
    /// Firstly, it adds the LevelID to a dictionary, if not yet a member.
    /// Secondly, if IsNormalLevel is set, it sets ContainsNormalLevel.
    /// </summary>
    public void AddProductInlevel(int ProductID, int LevelID, bool IsNormalLevel) {
      InLevelsList List;
      if (Items.TryGetValue(ProductID, out List)) {
        // A repeated LevelID is not added twice, but its IsNormalLevel still counts.
        if (!List.Contains(LevelID)) List.Add(LevelID);
        // The flag is only ever set here, never cleared, so one normal level marks the whole list.
        if(IsNormalLevel) List.ContainsNormalLevel = true;
      }
      else {
        List = new InLevelsList(2);
        List.Add(LevelID);
        if (IsNormalLevel) List.ContainsNormalLevel = true;
        Items[ProductID] = List;
      }
    }

  }

}
