using System;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// Informace o exportovane datove vymene
  /// </summary>
  public class ExchangeInfo
  {
    /// <summary>
    /// Vraci nazev datove vymeny
    /// </summary>
    public string ExchangeType;
    /// <summary>
    /// Vraci typ operace datove vymeny
    /// </summary>
    public EnumExchangeMethod Method;
    /// <summary>
    /// Vraci typ datove vymeny
    /// </summary>
    public EnumExchangeMode Mode;
    /// <summary>
    /// Vraci stav dokonceni datove vymeny
    /// </summary>
    public EnumFinishState FinishState;
    /// <summary>
    /// Vyjimka ktera byla v dobe behu datove vymeny vygenerovana
    /// </summary>
    public Exception Error;

    /// <summary>
    /// Vraci, zda nazev datove vymeny obsahuje zadany agend
    /// </summary>
    /// <param name="agend"></param>
    /// <returns></returns>
    public bool ForAgend(string agend)
    {
      // The match is case-insensitive and on a substring; an ExchangeType of null never matches.
      if (ExchangeType != null)
      {
        if (ExchangeType.ToUpper().Contains(agend.ToUpper()))
          return true;
      }
      return false;
    }

  }
}
