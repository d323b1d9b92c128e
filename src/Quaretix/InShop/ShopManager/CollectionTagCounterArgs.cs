/*
 * Holds the data of one collection tag run: the public constructor copies its nine arguments into
 * properties that only this class or a subclass can change, while NoCacheReason stays publicly
 * settable after construction.
 */
using System;

namespace Quaretix.InShop.ShopManager
{
  public class CollectionTagCounterArgs
  {
    public string Name { get; protected set; }

    public bool IsRecursiveCall { get; protected set; }

    public bool ResultCached { get; protected set; }

    public bool CollCached { get; protected set; }

    public bool IsRandom { get; protected set; }

    public TimeSpan FullDuration { get; protected set; }

    public TimeSpan RenderingDuration { get; protected set; }

    public TimeSpan DBOpeningDuration { get; protected set; }

    public string SQL { get; protected set; }

    /// <summary>
    /// The public constructor does not set this property, so it stays null until a caller assigns
    /// it.
    /// </summary>
    public string NoCacheReason { get; set; }

    /// <summary>
    /// Lets a subclass start empty and fill the protected setters itself.
    /// </summary>
    protected CollectionTagCounterArgs() { }

    public CollectionTagCounterArgs(string name, bool isRecursiveCall, bool resultCached, bool collCached, bool isRandom, TimeSpan fullDuration, TimeSpan renderingDuration, TimeSpan dbOpeningDuration, string sql)
    {
      Name = name;
      IsRecursiveCall = isRecursiveCall;
      ResultCached = resultCached;
      CollCached = collCached;
      IsRandom = isRandom;
      FullDuration = fullDuration;
      RenderingDuration = renderingDuration;
      DBOpeningDuration = dbOpeningDuration;
      SQL = sql;
    }
  }
}
