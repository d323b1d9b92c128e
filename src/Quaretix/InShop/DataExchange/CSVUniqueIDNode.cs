/*
 * Maps a CSV column that holds a unique string identifier. It prefixes the base display name with
 * a fixed label, reads no children and writes no XML element. Its CSV name gets an "_ID" suffix.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
  public class CSVUniqueIDNode : CSVNode
  {
    public CSVUniqueIDNode(XmlNode node, CSVNode Parent, BusinessCore Core, string[] CSVLabels) : base(node, Parent, Core, CSVLabels) { }

    public CSVUniqueIDNode(XmlNode node, CSVNode Parent, BusinessCore Core, string[] CSVLabels, bool Configure) : base(node, Parent, Core, CSVLabels, Configure) { }

    public override string DisplayName
    {
      get
      {
        // Built once, on first read while the cached label is still empty.
        if (_displayName == string.Empty)
        {
          _displayName = string.Format("Unikátní ID [{0}]", base.DisplayName);
        }
        return _displayName;
      }
    }

    protected override bool ReadChilds { get { return false; } }

    public override XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name)
    {
      // Returns null, so this node is left out when the mapping is written back to XML.
      return null;
    }

    protected override void GetObjectType()
    {
      ItemType = typeof(string);
      SubType = ItemType; 
    }

    protected override string GetOwnCSVName()
    {
      // The suffix goes on the configured CSV name, or on the element name when none is set: an
      // empty _CSVName on element Product gives "Product_ID", while _CSVName "Code" gives
      // "Code_ID".
      return _CSVName == string.Empty ? this.XmlNode.Name + "_ID" : _CSVName + "_ID";
    }
  
  }
}
