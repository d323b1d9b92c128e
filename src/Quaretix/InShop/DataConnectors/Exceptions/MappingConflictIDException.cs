/*
 * Exception derived from RelationDatabaseException; its three constructors pass message and inner
 * exception to the base unchanged.
 */
using System;

namespace Quaretix.InShop.DataConnectors.Exceptions
{
  public class MappingConflictIDException : RelationDatabaseException
  {
    public MappingConflictIDException() { }
    public MappingConflictIDException(string message) : base(message) { }
    public MappingConflictIDException(string message, System.Exception innerException) : base(message, innerException) { }
  }
}
