/*
 * Declares a marker attribute that can be placed at most once on a property, and a serializable
 * pair of a property path and a file name, both written as XML attributes. Neither type checks or
 * interprets its strings.
 */
using System;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataConnectors.Configurations
{
  [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
  public class StandaloneDisableAttribute : Attribute
  {
    public StandaloneDisableAttribute() { }
  }

  public class StandaloneConfiguration
  {
    private string _propertyPath;
    private string _file;

    [XmlAttribute()]
    public string PropertyPath
    {
      get { return this._propertyPath; }
      set { this._propertyPath = value; }
    }
    [XmlAttribute()]
    public string File
    {
      get { return this._file; }
      set { this._file = value; }
    }
  }
}
