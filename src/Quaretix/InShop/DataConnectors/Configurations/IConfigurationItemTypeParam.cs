/*
 * Immutable holder that pairs an item-type value, passed as an untyped object, with an optional
 * name and numeric id. The constructors chain so the item type is always set first; a name or id
 * that is not given keeps its default, null or 0.
 */
using System.Data.SqlClient;

namespace Quaretix.InShop.DataConnectors.Configurations
{
  public class IConfigurationItemTypeParam
  {
    public IConfigurationItemTypeParam(object enumItemType)
    {
      _enumItemType = enumItemType;
    }
    public IConfigurationItemTypeParam(object enumItemType, string name) : this(enumItemType)
    {
      _name = name;
    }
    public IConfigurationItemTypeParam(object enumItemType, int id) : this(enumItemType)
    {
      _id = id;
    }
    public IConfigurationItemTypeParam(object enumItemType, string name, int id) : this(enumItemType, name)
    {
      _id = id;
    }
    private object _enumItemType;
    public object EnumItemType
    {
      get { return _enumItemType; }
    }
    private string _name;
    public string Name
    {
      get { return _name; }
    }
    private int _id;
    public int Id
    {
      get { return _id; }
    }
  }
}
