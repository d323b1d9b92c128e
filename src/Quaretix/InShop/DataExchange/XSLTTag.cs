/*
 * Binds an XML node to a list position, and the base getListIndex ignores its argument. MultiBind
 * holds several positions and picks one per collection index.
 */
namespace Quaretix.InShop.DataExchange
{
  using System;

  using Quaretix.InShop.DataTransfer;

  public class Bind
  {
    public System.Xml.XmlNode Node;
    public CSVNode           ParentNode;
    public bool              IsRefer = false;
    public int               ListIndex;
    public string            XmlName;

    public Bind(System.Xml.XmlNode node, int index)
    {
      Node      = node;
      ListIndex = index;
    }

    public virtual int getListIndex(int collectionIndex) { return ListIndex; }
  }

  public class MultiBind : Bind
  {
    public int[]           ListIndexes;

    /// <summary>
    /// The base ListIndex becomes the first index, or -1 when the array is null or empty.
    /// </summary>
    public MultiBind(System.Xml.XmlNode node, int[] indexes)
      : base(node, (indexes != null && indexes.Length > 0 ? indexes[0] : -1))
    {
      Node        = node;
      ListIndexes = indexes;
    }

    public override int getListIndex(int collectionIndex)
    {
      // Only indices 0 to Length-1 are accepted. For example, with indexes {4, 7}, getListIndex(1)
      // returns 7 and getListIndex(2) throws IndexOutOfRangeException.
      if ((!(collectionIndex < 0 || (collectionIndex >= ListIndexes.Length)))) { return ListIndexes[collectionIndex]; }
      else throw new IndexOutOfRangeException();
    }  
  }
}
