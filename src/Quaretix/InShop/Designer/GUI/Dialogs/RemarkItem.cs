/*
 * Holds small data records for designer dialogs: caption and value pairs, short and long tip
 * texts, and error identification rules. ErrorIdent fills its fields from an XML node by relative
 * paths, then turns the type text into an ErrorTypeEnum member.
 */
using System;
using System.Xml;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
  class RemarkItem
  {
    public string caption;
    public string value;

    public RemarkItem(string caption, string value)
    {
      this.caption = caption;
      this.value = value;
    } // RemarkItem

  } // class RemarkItem

  class ErrorIdent
  {
    public string marker;
    public ErrorTypeEnum resultingType;
    public string caption;
    public string strType;
    public string regular;
    public string labels;
    public string id2Regex;
    public bool markerIsRegular = false;

    /// <summary>
    /// Returns the first enum member whose name equals the upper-cased text, so "warning" would
    /// match a member named WARNING. Text with no matching member gives UNKNOWN. strType must not
    /// be null, since ToUpper is called on it.
    /// </summary>
    internal static ErrorTypeEnum getErrorType(string strType)
    {
      foreach (ErrorTypeEnum type in Enum.GetValues(typeof(ErrorTypeEnum))) {
        if (type.ToString() == strType.ToUpper()) {
          return type;
        }
      }
      return ErrorTypeEnum.UNKNOWN;
    }

    internal void load(XmlNode node)
    {
      this.marker = Functions.getNodeValue(node, "marker");
      // Reads the regex attribute on the marker element, which is passed through Functions.AsBool.
      this.markerIsRegular = Functions.AsBool(Functions.getNodeValue(node, "marker/@regex"));
      this.caption = Functions.getNodeValue(node, "caption");
      this.strType = Functions.getNodeValue(node, "type");
      // Uses strType, so this must come after strType is read.
      this.resultingType = getErrorType(this.strType);
      this.regular = Functions.getNodeValue(node, "params/regex");
      this.labels = Functions.getNodeValue(node, "params/labels");
      this.id2Regex = Functions.getNodeValue(node, "id2");
    }
    
  } // class ErrorIdent

  class ErrorTip
  {
    public string shortText;
    public string longText;

    public ErrorTip(string shortText, string longText)
    {
      this.shortText = shortText;
      this.longText = longText;
    }

  } // ErrorTip
  
}
