using System;
using System.Xml;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// ISObject node container
  /// </summary>
  public class BaseObjectInfo
  {
    private string _ExternalID;
    private XmlNode _xmlNode;
    /// <summary>
    /// Version counter from export
    /// </summary>
    public int Version;

    /// <summary>
    /// ISObject external id
    /// </summary>
    public virtual string ExternalID
    {
      get { return _ExternalID; }
      set { _ExternalID = value; }
    }

    /// <summary>
    /// ISOBject Xml node
    /// </summary>
    public virtual XmlNode Node
    {
      get { return _xmlNode; }
      set
      {
        _xmlNode = value;
      }
    }

    /// <summary>
    /// Lower external id
    /// </summary>
    public string lExternalID
    {
      get
      {
        if (ExternalID == null) return null;
        return ExternalID.ToLower();
      }
    }

    /// <summary>
    /// Appends a new xml children nodes to the currently existing one. The index parameter is ignored in this case.
    /// </summary>
    /// <param name="node">The node with xml children to be added</param>
    /// <param name="index">Not used</param>
    public virtual void AddNode(XmlNode node, int index)
    {
      // Children are deep-cloned, so the source node's own tree is left as it was.
      foreach (XmlNode n in node.ChildNodes)
      {
        XmlNode nd = n.CloneNode(true);
        this._xmlNode.AppendChild(nd);
      }
    }

    internal virtual void releaseNode()
    {
      if (this.Node != null)
      {
        // Detaching the node from its parent lets the document drop it from memory.
        if (Node.ParentNode != null) Node.ParentNode.RemoveChild(Node);
        Node = null;
      }
    } 
  }
}
