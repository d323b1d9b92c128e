/*
 * Reads record elements from an import XML document, indexes them by their UniqueID attribute, and
 * supplies business objects to the exchange through IObjectReader. ChangeItemReader has no
 * collection and fetches one stored object per distinct external id on first request.
 * AllItemsReader wraps a BasicCollection narrowed by DefaultProps filters, and
 * AllItemsReaderForImport adds the same XML indexing on top of that collection.
 * BindItemsReaderForImport takes its collection from an exchange configuration.
 * PartialItemsReaderForImport limits the collection to recently created objects, then appends the
 * objects the XML names that the query left out.
 */
using System;
using System.Xml;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;

using StaticFunctions = Quaretix.InShop.Misc.General.StaticFunctions;

namespace Quaretix.InShop.DataExchange
{
  /// <summary>
  /// Count and GetObject need ReadObjectInfo to have run first, because it fills _ObjectInfos and
  /// sizes the objects cache.
  /// </summary>
  public class ChangeItemReader : IObjectReader, IImportItems
  {
    private int _ISObjectType;
    private List<DefaultProps> _DefaultProps = null;

    public List<DefaultProps> DefaultProps
    {
      get { return _DefaultProps; }
      set { _DefaultProps = value; }
    }

    /// <summary>
    /// No collection backs this reader; objects are fetched one at a time by external id in
    /// GetObject.
    /// </summary>
    public BasicCollection Collection
    {
      get 
      {
        return null;
      }
    }

    protected BusinessCore _BusinessCore;

    public List<BaseObjectInfo> BaseObjectInfos
    {
      get { return this._ObjectInfos; }
    }

    /// <summary>
    /// Nothing is freed here; fetched objects stay in the objects array.
    /// </summary>
    public void ClearItemFromMemory(int index)
    {
    }

    private List<BaseObjectInfo> _ObjectInfos = new List<BaseObjectInfo>();
    ISObjectType _ObjectType;
    public System.Collections.Hashtable IDs
    {
      get { return _IDs; }
    }
    /// <summary>
    /// Keyed by the lowercased external id; each value is the first BaseObjectInfo read for that
    /// id.
    /// </summary>
    private System.Collections.Hashtable _IDs = new System.Collections.Hashtable();
    XmlDocument _document;
    // cache for produced objects
    private BaseBusinessObject[] objects = null; 

    public ChangeItemReader(int ISObjectType, BusinessCore inBusinessCore, XmlDocument document)
    {
      _ISObjectType = ISObjectType;
      _BusinessCore = inBusinessCore;
      _document = document;
      // The ISObjectType is resolved once, and GetObject uses it for every lookup.
      _ObjectType = _BusinessCore.GetISObjectType(_ISObjectType);
    }

    public void ReadObjectInfo()
    {
      // A holder takes the index-based path and keeps nodes in the holder; any other document
      // takes the path that stores each node on its record.
      if (_document is XmlDocumentHolder)
        ReadObjectInfo(_document as XmlDocumentHolder);
      else
        ReadObjectInfo(_document); 
    }
    
    /// <summary>
    /// Standard XML documents
    /// </summary>
    /// <param name="document"></param>
    private void ReadObjectInfo(XmlDocument document)
    {
      BaseObjectInfo boi;
      // Each non-comment child of the root is a candidate record; a child with no UniqueID
      // attribute, or an empty one, is skipped.
      foreach (XmlNode n in document.DocumentElement.ChildNodes)
      {
        if (n.NodeType == System.Xml.XmlNodeType.Comment) continue;
        string extId = StaticFunctions.GetAttributeValue(n, "UniqueID", string.Empty);

        if (extId != string.Empty)
        {
          boi = new BaseObjectInfo();
          boi.ExternalID = extId;
          boi.Node = n;
          // VersionID falls back to 0 when the attribute is absent.
          boi.Version = (int)StaticFunctions.GetAttributeValue(n, "VersionID", typeof(int), 0);

          // duplicity check
          if (!_IDs.ContainsKey(boi.lExternalID))
          {
            // Matching ignores case, so "ABC" and "abc" share one entry and the record read first
            // is kept.
            _IDs.Add(boi.lExternalID, boi);
            _ObjectInfos.Add(boi);
          }
          else
          {
            // adding additional children into destination
            BaseObjectInfo added = _IDs[boi.lExternalID] as BaseObjectInfo;
            // Two elements with UniqueID "A" and one child each leave a single record with two
            // children; the later element's attributes are not copied.
            foreach (XmlNode child in n.ChildNodes)
            {
              XmlNode returned = child.CloneNode(true);
              added.Node.AppendChild(returned);
            }
          }
        }
      }
      // One cache slot per distinct id, so GetObject indexes line up with _ObjectInfos.
      objects = new BaseBusinessObject[IDs.Count]; 
    }

    private void ReadObjectInfo(XmlDocumentHolder document)
    {
      // here we will iterate using the document's property. We consume far less memory in these cases. 
      BaseXmlObjectInfo boi;
      // index counts every node in RecordNodes, comments included, so it matches the node's
      // position in the holder.
      int index = -1;
      foreach (XmlNode n in document.RecordNodes)
      {
        index++;

        if (n.NodeType == System.Xml.XmlNodeType.Comment) continue;
        string extId = StaticFunctions.GetAttributeValue(n, "UniqueID", string.Empty);

        if (extId != string.Empty)
        {
          // The record keeps only the holder and the index; no node is stored on it.
          boi = new BaseXmlObjectInfo(document, index);
          boi.ExternalID = extId;
          boi.Version = (int)StaticFunctions.GetAttributeValue(n, "VersionID", typeof(int), 0);

          // duplicity check
          if (!_IDs.ContainsKey(boi.lExternalID))
          {
            _IDs.Add(boi.lExternalID, boi);
            _ObjectInfos.Add((BaseObjectInfo)boi);
          }
          else
          {
            // adding additional children into destination
            BaseObjectInfo added = _IDs[boi.lExternalID] as BaseObjectInfo;
            foreach (XmlNode child in n.ChildNodes)
            {
              XmlNode returned = child.CloneNode(true);
              // For a BaseXmlObjectInfo, Node is rebuilt from the holder on each read, so these
              // clones go into the node that the holder returns for the first record.
              added.Node.AppendChild(returned);
            }
          }
        }
      }
      objects = new BaseBusinessObject[IDs.Count]; 
    }


    #region IObjectReader Members

    int IObjectReader.Count
    {
      get { return _ObjectInfos.Count; }
    }

    BaseBusinessObject IObjectReader.GetObject(int index)
    {
      // Each object is looked up by its external id on the first request for that index and reused
      // after that.
      if (objects[index] == null) 
        objects[index] = _BusinessCore.GetISObjectByExternalID(_ObjectType, this.BaseObjectInfos[index].ExternalID); 
      return objects[index]; 
    }

    /// <summary>
    /// Changes to the exchange config are ignored by this reader.
    /// </summary>
    void IObjectReader.ChangeExchangeConfig(Quaretix.InShop.DataExchange.Exporter.ExportConfigEventArgs args)
    { }

    #endregion

    #region IImportItems Members

    public event ReadIdentities OnReadIdentities;

    #endregion
  }

  /// <summary>
  /// Export reader will be type AllItemsReader. the Import items reader 
  /// will be type BindItemsReader, because it will meake joins with the specific
  /// objects according to the exchange configuration.
  /// </summary>
  public class AllItemsReader : IObjectReader
  {
    protected int _ISObjectType;
    protected BasicCollection _Objects;
    private List<DefaultProps> _DefaultProps = null;

    public List<DefaultProps> DefaultProps
    {
      get { return _DefaultProps; }
      set { _DefaultProps = value; }
    }

    public BasicCollection Collection
    {
      get { return _Objects; }
    }

    protected BusinessCore _BusinessCore;
    private bool _pagingEnabled = false;

    /// <summary>
    /// Paging for commiting
    /// </summary>
    public bool PagingEnabled
    {
      get { return _pagingEnabled; }
      set 
      {
        _pagingEnabled = value;
        // Enabling sets a page size of 50000; disabling sets 0.
        if (value) _Objects.PageSize = 50000; else _Objects.PageSize = 0;
      }
    }
    

    /// <summary>
    /// Read all the items configured
    /// </summary>
    public AllItemsReader(int ISObjectType, BusinessCore inBusinessCore, List<DefaultProps> defProps)
    {
      _ISObjectType = ISObjectType;
      _BusinessCore = inBusinessCore;
      // ExportMode is set on the BusinessCore passed in, so the change also applies to other code
      // that uses that core.
      _BusinessCore.ExportMode = Quaretix.InShop.BusinessLayer.BusinessConfig.EnumExportMode.DataTransfer;
      _Objects = _BusinessCore.GetCollectionByISObjectType(_ISObjectType);
      this.DefaultProps = defProps;
      if (this.DefaultProps != null)
      {
        // set the default property values.
        for (int i = 0; i < this.DefaultProps.Count; i++)
        {
          // Each DefaultProps entry adds a where filter built from the named constraint, its
          // operator and its string value; if FilterRoot is not a FilterBindOperator, the as-cast
          // yields null and this line throws.
          WhereFilterValue fv = (this._Objects.DynamicSql.FilterRoot as FilterBindOperator).AddFilterValue(_BusinessCore.Config.GetConstraint(this.DefaultProps[i].Constraint));
          fv.CompareOperator = this.DefaultProps[i].Operator;
          fv.Value = this.DefaultProps[i].ConstraintValue;
        }
      }
      if (_pagingEnabled) _Objects.PageSize = 50000; 
    }

    /// <summary>
    /// For applying the configuration to determine the type of ISObject to be imported
    /// </summary>
    /// <param name="collType"></param>
    /// <param name="inBusinessCore"></param>
    public AllItemsReader(Type collType, BusinessCore inBusinessCore, List<DefaultProps> defProps)
    {
      // IsSubclassOf is false for BasicCollection itself, so only derived collection types pass.
      if (!collType.IsSubclassOf(typeof(BasicCollection)))
        throw new ArgumentException("Collection must be BasicCollection type!");

      // -1 marks that this reader was built from a collection type and not from an ISObjectType.
      _ISObjectType = -1;
      _BusinessCore = inBusinessCore;
      _BusinessCore.ExportMode = Quaretix.InShop.BusinessLayer.BusinessConfig.EnumExportMode.DataTransfer;
      // The collection type needs a constructor taking a BusinessCore and a string; it gets the
      // type's own name as the string.
      _Objects = Activator.CreateInstance(
        collType,
        new object[] { _BusinessCore, collType.Name }) as BasicCollection;
      this.DefaultProps = defProps;
      if (this.DefaultProps != null)
      {
        // set the default property values.
        for (int i = 0; i < this.DefaultProps.Count; i++)
        {
          WhereFilterValue fv = (this._Objects.DynamicSql.FilterRoot as FilterBindOperator).AddFilterValue(_BusinessCore.Config.GetConstraint(this.DefaultProps[i].Constraint));
          fv.CompareOperator = this.DefaultProps[i].Operator;
          fv.Value = this.DefaultProps[i].ConstraintValue;
          if (fv.Value != null && fv.Value is Enum)
          {
            // Only this constructor turns enum values into their Int32 value; an enum member whose
            // value is 2 is stored as 2.
            fv.Value = Convert.ToInt32(fv.Value);
          }
        }
      }
      if (_pagingEnabled) _Objects.PageSize = 50000; 
    }

    /// <summary>
    /// Lets derived readers set the fields themselves, without DefaultProps filters and without
    /// changing ExportMode.
    /// </summary>
    protected AllItemsReader() { }

    /// <summary>
    /// This method is used while importing
    /// </summary>
    /// <param name="ISObjectType"></param>
    public AllItemsReader(int ISObjectType, BusinessLayer.DataExchangeConfig.ExchConfig ExchCfg, BusinessCore inBusinessCore, List<DefaultProps> defProps)
    {
      _BusinessCore = inBusinessCore;
      _BusinessCore.ExportMode = Quaretix.InShop.BusinessLayer.BusinessConfig.EnumExportMode.DataTransfer;
      // The collection comes from the exchange configuration's bind collection for the given
      // object type.
      _Objects = _BusinessCore.GetBindCollectionWithAllISObjects(ExchCfg, ISObjectType);
      this.DefaultProps = defProps;
      if (this.DefaultProps != null)
      {
        // set the default property values.
        for (int i = 0; i < this.DefaultProps.Count; i++)
        {
          WhereFilterValue fv = (this._Objects.DynamicSql.FilterRoot as FilterBindOperator).AddFilterValue(_BusinessCore.Config.GetConstraint(this.DefaultProps[i].Constraint));
          fv.CompareOperator = this.DefaultProps[i].Operator;
          fv.Value = this.DefaultProps[i].ConstraintValue;
        }
      }
      if (_pagingEnabled) _Objects.PageSize = 50000; 
    }

    #region IObjectReader Members

    public void ClearItemFromMemory(int index)
    {
      _Objects.ClearItemFromMemory(index);
    }

    public virtual BaseBusinessObject GetObject(int index)
    {
      // Index maps straight onto the collection, so callers must stay within Count.
      return (BaseBusinessObject)((InShopCollection)_Objects)[index];
    }

    public int Count
    {
      get { return ((InShopCollection)_Objects).Count; }
    }

    public void ChangeExchangeConfig(Quaretix.InShop.DataExchange.Exporter.ExportConfigEventArgs args)
    { }

    #endregion
  }

  /// <summary>
  /// Combines the filtered collection from AllItemsReader with the XML indexing used by
  /// ChangeItemReader, and raises OnReadIdentities as progress while reading.
  /// </summary>
  public class AllItemsReaderForImport : AllItemsReader, IImportItems
  {
    protected XmlDocument _document;

    public List<BaseObjectInfo> BaseObjectInfos
    {
      get { return this._ObjectInfos; }
    }

    public Hashtable IDs
    {
      get { return _IDs; }
    }

    protected List<BaseObjectInfo> _ObjectInfos = new List<BaseObjectInfo>();

    protected Hashtable _IDs = new Hashtable();

    public AllItemsReaderForImport(
      int ISObjectType,
      BusinessCore inBusinessCore,
      XmlDocument document,
      List<DefaultProps> props)
      : base(ISObjectType, inBusinessCore, props)
    {
      _document = document;
    }

    protected AllItemsReaderForImport()
    { }

    public virtual void ReadObjectInfo()
    {
      if (_document is XmlDocumentHolder)
        ReadObjectInfo((XmlDocumentHolder)_document);
      else
        ReadObjectInfo(_document);
    }

    #region IImportItems Members

    public event ReadIdentities OnReadIdentities;

    #endregion
    
    private void ReadObjectInfo(XmlDocumentHolder document)
    {
      // here we will iterate using the document's property. We consume far less memory in these cases. 
      BaseXmlObjectInfo boi;
      // i counts only non-comment nodes and drives progress; index counts all nodes and addresses
      // the holder.
      int i = 0;
      int index = -1;
      foreach (XmlNode n in document.RecordNodes)
      {
        index++; 
        if (n.NodeType == System.Xml.XmlNodeType.Comment)
          continue;
        else
          i++;

        string extId = StaticFunctions.GetAttributeValue(n, "UniqueID", string.Empty);

        if (extId != string.Empty)
        {
          boi = new BaseXmlObjectInfo(document, index);
          boi.ExternalID = extId;
          boi.Version = (int)StaticFunctions.GetAttributeValue(n, "VersionID", typeof(int), 0);

          // duplicity check
          if (!_IDs.ContainsKey(boi.lExternalID))
          {
            _IDs.Add(boi.lExternalID, boi);
            _ObjectInfos.Add((BaseObjectInfo)boi);
          }
          else
          {
            // adding additional children into destination
            BaseObjectInfo added = _IDs[boi.lExternalID] as BaseObjectInfo;
            foreach (XmlNode child in n.ChildNodes)
            {
              XmlNode returned = child.CloneNode(true);
              added.Node.AppendChild(returned);
            }
          }

          // The check only runs for records that have a UniqueID, so if the 1000th non-comment
          // node has none, no event fires for that thousand.
          if(i % 1000 == 0 && OnReadIdentities != null) OnReadIdentities(i);
          
        }
      }                 
    }
    
    /// <summary>
    /// Standard XML documents
    /// </summary>
    /// <param name="document"></param>
    private void ReadObjectInfo(XmlDocument document)
    {
      BaseObjectInfo boi;
      int i = 0;
      foreach (XmlNode n in document.DocumentElement.ChildNodes)
      {
        if (n.NodeType == System.Xml.XmlNodeType.Comment) continue;
        else i++;
        string extId = StaticFunctions.GetAttributeValue(n, "UniqueID", string.Empty);

        if (extId != string.Empty)
        {
          boi = new BaseObjectInfo();
          boi.ExternalID = extId;
          boi.Version = (int)StaticFunctions.GetAttributeValue(n, "VersionID", typeof(int), 0);

          // duplicity check
          if (!_IDs.ContainsKey(boi.lExternalID))
          {
            _IDs.Add(boi.lExternalID, boi);
            _ObjectInfos.Add(boi);
            boi.Node = n; 
          }
          else
          {
            // adding additional children into destination
            BaseObjectInfo added = _IDs[boi.lExternalID] as BaseObjectInfo;
            foreach (XmlNode child in n.ChildNodes)
            {
              XmlNode returned = child.CloneNode(true);
              added.Node.AppendChild(returned);
            }
          }

          if (i % 1000 == 0 && OnReadIdentities != null) OnReadIdentities(i);
        }
      }
    }
  }

  /// <summary>
  /// Uses the protected base constructors, so it adds no DefaultProps filters and does not change
  /// ExportMode.
  /// </summary>
  public class BindItemsReaderForImport : AllItemsReaderForImport
  {
    public BindItemsReaderForImport(
      int ISObjectType,
      BusinessCore inBusinessCore,
      XmlDocument document, BusinessLayer.DataExchangeConfig.ExchConfig cfg)
    {
      _BusinessCore = inBusinessCore;
      _document = document;
      _ISObjectType = ISObjectType;
      _Objects = _BusinessCore.GetBindCollection(cfg);
      // Page size 0 matches what PagingEnabled = false sets.
      _Objects.PageSize = 0;
    }
  }

  public class PartialItemsReaderForImport : AllItemsReaderForImport, IImportItems
  {
    ISObjectType _ObjectType;

    public PartialItemsReaderForImport(
      int ISObjectType,
      BusinessCore inBusinessCore,
      XmlDocument document,
      List<DefaultProps> props
      )
      : base(ISObjectType, inBusinessCore, document, props)
    {
      _ObjectType = _BusinessCore.GetISObjectType(this._ISObjectType);
      // Adds DateCreated >= now minus two months on top of any DefaultProps filters, so only
      // objects created within that window are loaded.
      WhereFilterValue fv = (this._Objects.DynamicSql.FilterRoot as FilterBindOperator).AddFilterValue(inBusinessCore.Config.GetConstraint("DateCreated"));
      fv.CompareOperator = EnumCompareOperator.HIGHEREQUAL;
      fv.Value = DateTime.Now.AddMonths(-2);
    }

    /// <summary>
    /// The XML is indexed first, because the top-up loop below walks IDs.
    /// </summary>
    public override void ReadObjectInfo()
    {
      // first we read all objects in scope for import
      base.ReadObjectInfo();

      // create dictionary for search of already processed object (and follow references)
      Dictionary<string, BaseBusinessObject> src = new Dictionary<string, BaseBusinessObject>();
      int i;
      ISObjectBase obj;
      // Keys are upper-cased UniqueIDs; Dictionary.Add throws if two objects in the collection
      // share one ignoring case.
      for (i = 0; i < ((InShopCollection)this._Objects).Count; i++)
      {
        obj = ((InShopCollection)this._Objects)[i] as ISObjectBase;
        if (obj != null)
          src.Add(obj.UniqueID.ToUpper(), (BaseBusinessObject)obj);
      }

      // iterate the processed objects. If the object wasnt included in scope, include it.
      foreach (string key in this.IDs.Keys)
      {
        // IDs keys are lowercased, so both sides are upper-cased before comparing.
        if (key != null)
        {
          if (!src.ContainsKey(key.ToUpper()))
          {
            // we have to include the object into the stream - found in xml but not in db
            obj = _BusinessCore.GetISObjectByExternalID(this._ObjectType, key);
            src.Add(key.ToUpper(), (BaseBusinessObject)obj);
            this._Objects.Add((BaseBusinessObject)obj);
          }
        }
      }

    }
  }

}
