/*
 * Maps a boolean CSV column that marks deleted records. It finds that column by comparing
 * BindDeletedColumn with the CSV labels, ignoring case. It reports its value type as bool, reads
 * no child nodes and writes no XML element.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange
{
  public class CSVDeletedRecordNode : CSVNode
  {
    public CSVDeletedRecordNode(XmlNode node, CSVNode Parent, BusinessCore Core, string[] CSVLabels) : base(node, Parent, Core, CSVLabels) { }

    public CSVDeletedRecordNode(XmlNode node, CSVNode Parent, BusinessCore Core, string[] CSVLabels, bool Configure) : base(node, Parent, Core, CSVLabels, Configure) { }

    public override string DisplayName
    {
      get
      {
        // The label is built once, on first read while the field is still empty, and the cached
        // text is returned after that.
        if (_displayName == string.Empty)
        {          
          _displayName = string.Format("Smazaný záznam [{0}]", base.DisplayName);
        }
        return _displayName;
      }
    }

    public override XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name)
    {
      // Returns null instead of creating an element, so this node adds nothing to the saved
      // mapping.
      return null;
    }

    protected override int FindBindColumn(string[] CSVLabels)
    {
      // With no BindDeletedColumn configured the result is -1. Otherwise the first label matching
      // in lower case wins: labels {"Id","DELETED"} with "deleted" give 1.
      if (!string.IsNullOrEmpty(BindDeletedColumn))
      {
        for (int i = 0; i < CSVLabels.Length; i++)
        {
          if (BindDeletedColumn.ToLower() == CSVLabels[i].ToLower())
            return i;
        }
      }
      return -1;
    }

    protected override void GetObjectType()
    {
      ItemType = typeof(bool);
      // SubType mirrors ItemType because the column holds a plain value, not a nested object.
      SubType = ItemType; 
    }

    protected override bool ReadChilds { get { return false; } }
  }
}
