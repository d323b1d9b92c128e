/*
 * Declares two parameterless exception types that carry no message or data beyond the base
 * Exception.
 */
namespace Quaretix.InShop.DataExchange
{
  using System;

  public class EUniqueIDMissing : Exception
  {
    public EUniqueIDMissing()
      : base()
    {
    }
  }

  public class ESkipEmptyValue : Exception
  {
    public ESkipEmptyValue()
      : base()
    {
    }
  }
}
