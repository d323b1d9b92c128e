/*
 * Holds the lists of XSL extension types and listener types for transformation, both created empty
 * in the constructor. Only XslExtensionTypes carries an explicit XmlArray attribute; ListenerTypes
 * uses the serializer's default handling of lists.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Configurations
{
  public class TransformConfiguration
  {
    private List<XslExtensionType> _xslExtensionTypes;
    private List<ListenerType> _listenerTypes;
    public TransformConfiguration()
    {
      XslExtensionTypes = new List<XslExtensionType>();
      ListenerTypes = new List<ListenerType>();
    }

    [XmlArray()]
    public List<XslExtensionType> XslExtensionTypes
    {
      get { return this._xslExtensionTypes; }
      set { this._xslExtensionTypes = value; }
    }
    public List<ListenerType> ListenerTypes
    {
      get { return this._listenerTypes; }
      set { this._listenerTypes = value; }
    }
  }
}
