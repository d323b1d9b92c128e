/*
 * Keeps one imported record as indexes into an XmlDocumentHolder rather than as a node of its own.
 * Node builds the record on request: it takes the node for the first index and appends deep clones
 * of the children of the node for each further index. releaseNode passes every index back to the
 * holder and empties the list.
 */
using System.Collections.Generic;
using System.Xml; 
using StaticFunctions = Quaretix.InShop.Misc.General.StaticFunctions; 

namespace Quaretix.InShop.DataExchange
{
  public class BaseXmlObjectInfo : BaseObjectInfo
  {
    private XmlDocumentHolder _doc;
    private int _nodeIndex = -1;
    /// <summary>
    /// The first entry comes from the constructor; AddNode appends the later ones.
    /// </summary>
    private List<int> _nodeIndexes = new List<int>(); 

    public BaseXmlObjectInfo(XmlDocumentHolder document, int nodeIndex)
    {
      _doc = document;
      _nodeIndexes.Add(nodeIndex);      
    }

    public override string ExternalID
    {
      get
      {
        return base.ExternalID;
      }
      set
      {
        base.ExternalID = value;
      }
    }

    public override XmlNode Node
    {
      get 
      {
        XmlNode n = null;  
        // For indexes [3, 7] the result is node 3 with clones of node 7's children appended, and
        // each read of Node repeats this merge.
        if (_nodeIndexes.Count > 0) n = _doc.getNode(_nodeIndexes[0]);

        for (int i = 1; i < this._nodeIndexes.Count; i++)
        {
          XmlNode nd = _doc.getNode(_nodeIndexes[i]);
          foreach (XmlNode child in nd)
          {
            XmlNode returned = child.CloneNode(true);
            n.AppendChild(returned);
          }
        }

        return n; 
      }
      set
      {
        base.Node = value;
      }
    }

    public override void AddNode(XmlNode node, int index)
    {
      // The node argument is not read here, unlike the base class, which copies its children;
      // index must be a position in the holder.
      _nodeIndexes.Add(index);      
    }

    internal override void releaseNode()
    {
      if (_nodeIndexes.Count > 0)
      {
        foreach (int i in _nodeIndexes)
        {
          _doc.releaseNode(i);
        }

        // The setter writes only the base field, which the getter above never reads.
        Node = null;
        _nodeIndexes.Clear();  
      }      
    } 

  }
}
