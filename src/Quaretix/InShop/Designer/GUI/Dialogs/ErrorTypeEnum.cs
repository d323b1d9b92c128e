using System.Xml;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
  /// <summary>
  /// Kind of an error described in the error-tips file; names are upper case (see
  /// ErrorIdent.getErrorType).
  /// </summary>
  enum ErrorTypeEnum
  {
    UNKNOWN,
    ERROR,
    WARNING
  }

  static class Functions
  {
    /// <summary>
    /// Text of the node found by the XPath relative to baseNode, or null when there is none.
    /// </summary>
    internal static string getNodeValue(XmlNode baseNode, string xpath)
    {
      XmlNode node = baseNode.SelectSingleNode(xpath);
      return node != null ? node.InnerText : null;
    }

    internal static bool AsBool(object value)
    {
      return Quaretix.InShop.Misc.Utils.Functions.AsBool(value);
    }
  }
}
