/*
 * Typed name/value entry serialized as three XML attributes, whose type comes from the
 * MetadataTypes enumeration at the end of the file. It extends GUIAttribute and copies itself
 * through Clone: the parameterless form builds a fresh instance and passes it to Clone(target),
 * which lets the base class copy its part first and then overlays this entry's own fields.
 */
using System;
using System.Xml.Serialization;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer
{
  public class Metadata : GUIAttribute
  {
    private MetadataTypes _type;
    private string _name;
    private string _value;

    public Metadata()
    {

    }
    public Metadata(MetadataTypes type, string name, string value)
    {
      Type = type;
      Name = name;
      Value = value;
    }

    [XmlAttribute()]
    public MetadataTypes Type
    {
      get { return this._type; }
      set { this._type = value; }
    }
    [XmlAttribute()]
    public string Name
    {
      get { return this._name; }
      set { this._name = value; }
    }
    [XmlAttribute()]
    public string Value
    {
      get { return this._value; }
      set { this._value = value; }
    }

    public Metadata Clone()
    {
      Metadata mResult = new Metadata();
      mResult = this.Clone(mResult);
      return mResult;
    }
    public new Metadata Clone(Metadata mTarget)
    {
      base.Clone(mTarget);
      mTarget.Type = this.Type;
      // The type is always copied, but a null or empty name or value is skipped, so the target
      // keeps what it already had.
      if (!string.IsNullOrEmpty(this.Name))
        mTarget.Name = this.Name;
      if (!string.IsNullOrEmpty(this.Value))
        mTarget.Value = this.Value;

      return mTarget;
    }
  }

  public enum MetadataTypes
  {
    DesignerPreference,
    UserDefined,
    String,
    FilePath,
    DownloadPath,
    IniFile,
    LogFile,
    ResultFile,
    ReportDataLocation,
    Document
  }
}
