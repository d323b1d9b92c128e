using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// Default properties for ISObject
  /// </summary>
  public class DefaultProps
  {
    /// <summary>
    /// The constraint name for the value 
    /// </summary>
    public string Constraint;
    /// <summary>
    /// Constraint value in string.
    /// </summary>
    public string ConstraintValue;
    /// <summary>
    /// Constraint property name.
    /// </summary>
    public string Property; 
    /// <summary>
    /// The constraint value
    /// </summary>
    public object Value;
    /// <summary>
    /// The compare operator
    /// </summary>
    public EnumCompareOperator Operator;
  }
}
