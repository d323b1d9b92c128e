/*
 * XML-serializable description of a SQL-driven lookup: the statement text plus a list of key
 * columns and a list of value columns, each column being a named Parameter. The constructor
 * creates both lists empty, so a new table never starts with null lists; only the setters can
 * replace them.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using Quaretix.InShop.DataConnectors.DataTransformLayer;

namespace Quaretix.InShop.DataConnectors.Configurations
{
  public class Column : Configurations.Parameter
  {
    public Column() { }
    public Column(string name)
    {
      Name = name;
    }
  }

  [XmlType("LookupSqlTable")]
  public class LookupSqlTable : Parameter
  {
    private string _sql;

    private List<Column> _keys;
    private List<Column> _values;

    public LookupSqlTable()
    {
      keys = new List<Column>();
      values = new List<Column>();
    }

    [XmlElement()]
    public string sql
    {
      get { return this._sql; }
      set { this._sql = value; }
    }
    [XmlArray()]
    public List<Column> keys
    {
      get { return this._keys; }
      set { this._keys = value; }
    }
    [XmlArray()]
    public List<Column> values
    {
      get { return this._values; }
      set { this._values = value; }
    }
  }
}
