using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.FriendlyURL
{
  /// <summary>
  /// Tabulka podrazřízených oddílů k zadanému oddílu
  /// </summary>
  public class SubLevelsTable : Dictionary<int, Object>
  {
    /// <summary>
    /// Vytvoří tabuku podrazřízených oddílů ze zdrojové kolekce
    /// </summary>
    /// <param name="Collection">Zdrojová kolekce oddílů</param>
    public SubLevelsTable(LevelCollection Collection)
    {
      // A null collection leaves an empty table, and every lookup then returns false.
      if (Collection == null) return;

      foreach (Level L in Collection)
        AddSubLevel(L);
    }

    protected bool AddSubLevel(Level L)
    {
      // Only the keys matter, so the value is always null, and an IDLevel that repeats simply
      // overwrites the entry without an error.
      this[L.IDLevel] = null;
      return true;
    }

    public bool ContainSubLevel(Int32 IDLevel)
    {
      return ContainsKey(IDLevel);
    }
  }
}
