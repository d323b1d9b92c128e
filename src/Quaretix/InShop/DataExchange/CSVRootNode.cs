/*
 * Forms the root of a CSV mapping tree. It resolves the business item type from the core
 * configuration by way of the ISOBJECTTYPE attribute and loads that type from its assembly. It
 * exposes import-file settings, each read lazily from an XML attribute with a fixed default and
 * cached in a backing field. The constructors then parse the Bind and
 * ImportModeForInShop3Emulation attributes into public fields. A recursive walk over ChildNodes
 * finds the columns bound to THUMBNAIL and PICTURE elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
  public class CSVRootNode : CSVNode
  {
    public const string IMPORTFILE_ATTR = "ImportFile";
    public const string INPUTFILE_ATTR = "csv:InputFile";
    public const string DEFAULTFILENAME_ATTR = "DefaultFileName";
    public const string DEFAULTFILECONTENT_ATTR = "DefaultFileContent";
    public const string ENABLEDEFAULTFILEUSAGE_ATTR = "EnableDefaultFileUsage";
    public const string TRANSFORMOBJECTTYPE_ATTR = "csv:TransformObjectType";
    public const string SHARETRANSFORMOBJECT_ATTR = "csv:ShareTransformObject";

    private string _importFile = null;
    public string ImportFile
    {
      get
      {
        // A null field means "not read yet", so the attribute is looked up only on the first
        // access.
        if (_importFile == null) _importFile = GetAttributeImportFile(this.XmlNode); 
        return _importFile;
      }
    }

    private string _inputFile = null;
    public string InputFile
    {
      get
      {
        if (_inputFile == null) _inputFile = GetAttributeInputFile(this.XmlNode);
        return _inputFile;
      }
    }

    private string _defaultFileName;
    public string DefaultFileName
    {
      get
      {
        if (_defaultFileName == null) _defaultFileName = GetAttributeDefaultFileName(XmlNode);
        return _defaultFileName;
      }
    }

    private string _defaultFileContent;
    public string DefaultFileContent
    {
      get
      {
        if (_defaultFileContent == null) _defaultFileContent = GetAttributeDefaultFileContent(XmlNode);
        return _defaultFileContent;
      }
    }

    /// <summary>
    /// Nullable so that null can mean "not read yet" for a value-type flag; the getter then unwraps
    /// the cached value.
    /// </summary>
    private bool? _enableDefaultFileUsage = null;
    public bool EnableDefaultFileUsage
    {
      get
      {
        if (_enableDefaultFileUsage == null) _enableDefaultFileUsage = GetAttributeEnableDefaultFileUsage(XmlNode);
        return _enableDefaultFileUsage.Value;
      }
    }

    private string _transformObjectType = null;
    public string TransformObjectType
    {
      get
      {
        if (_transformObjectType == null) _transformObjectType = GetAttributeTransformObjectType(XmlNode); 
        return _transformObjectType;
      }
    }

    private bool? _shareTransformObject = null;
    public bool ShareTransformObject
    {
      get
      {
        if (_shareTransformObject == null) _shareTransformObject = GetAttributeShareTransformObject(XmlNode);
        return _shareTransformObject.Value;
      }
    }

    public bool SetBindImportMode = false;
    public EnumExchangeMode? ImportModeForInShop3Emulation  = null;

    /// <summary>
    /// The root always has a null parent. ReadXml runs after the base constructor returns, so the
    /// two public fields are set last.
    /// </summary>
    public CSVRootNode(XmlNode node, BusinessCore Core, string[] CSVLabels) : base(node, null, Core, CSVLabels) 
    {
      ReadXml(node);
    }
    public CSVRootNode(XmlNode node, BusinessCore Core, string[] CSVLabels, bool Configure) : base(node, null, Core, CSVLabels, Configure) 
    {
      ReadXml(node);
    }

    /// <summary>
    /// The root's property name is the simple name of the resolved item type, so it needs
    /// GetObjectType to have set ItemType first.
    /// </summary>
    public override string PropertyName
    {
      get {return ItemType.Name;}
    }

    /// <summary>
    /// The object-type name comes from the ISOBJECTTYPE attribute, or the element name when that is
    /// absent. The resolved ConfigName, upper-cased, selects the business-object config. Its
    /// Assembly and ItemType strings are then loaded through reflection.
    /// </summary>
    protected override void GetObjectType()
    {
      List<DefaultProps> DefaultProps = null;
      ISObjectType Type = StaticFuncs.GetIsObjectType(_Core, 
                                                      (string)StaticFunctions.GetAttributeValue(XmlNode, ISOBJECTTYPE_ATTR, typeof(string), XmlNode.Name), 
                                                      out DefaultProps);
      BusinessLayer.BusinessConfig.BusinessObjectConfig boConfig = (BusinessLayer.BusinessConfig.BusinessObjectConfig)_Core.Config.BusinessObjects[Type.ConfigName.ToUpper()];
      System.Reflection.Assembly Ass = System.Reflection.Assembly.Load(boConfig.Assembly);
      ItemType = Ass.GetType(boConfig.ItemType);
      SubType = ItemType;
    }

    public override XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name)
    {
      XmlNode Node = base.WriteXml(ParentNode, CSVFields, name);
      // Copies the object-type attribute onto the new node, using the element name if the source
      // has none, so the saved root names its type explicitly.
      StaticFunctions.SetAttributeValue(Node, ISOBJECTTYPE_ATTR, (string)StaticFunctions.GetAttributeValue(XmlNode, ISOBJECTTYPE_ATTR, typeof(string), XmlNode.Name));
      return Node;
    }

    /// <summary>
    /// This overload calls base.WriteXml directly, not the override above, so it stores a
    /// Description but does not copy the object-type attribute.
    /// </summary>
    public XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string name, string Description)
    {
      XmlNode Node = base.WriteXml(ParentNode, CSVFields, name);
      StaticFunctions.SetAttributeValue(Node, DESCRIPTION_ATTR, Description);
      return Node;
    }

    private void ReadXml(XmlNode XmlNode)
    {
      // A missing Bind attribute means false.
      SetBindImportMode = (bool)(StaticFunctions.GetAttributeValue(XmlNode, "Bind", typeof(bool), false));
      // A missing or empty attribute leaves the mode null.
      ImportModeForInShop3Emulation = ParseExchangeMode((string)StaticFunctions.GetAttributeValue(XmlNode, "ImportModeForInShop3Emulation", typeof(string), null));
    }

    public void FindPictureColumnNames(ref string PictureColumnName, ref string BigPictureColumnName)
    {
      FindPictureColumnNames(this, ref PictureColumnName, ref BigPictureColumnName);
    }

    /// <summary>
    /// Depth-first walk over the whole tree. Element names are compared in upper case, and a later
    /// match overwrites an earlier one. The ref arguments are left unchanged when no THUMBNAIL or
    /// PICTURE element exists.
    /// </summary>
    protected static void FindPictureColumnNames(CSVNode Node, ref string PictureColumnName, ref string BigPictureColumnName)
    {
      if (Node.XmlNode.Name.ToUpper() == "THUMBNAIL") PictureColumnName = Node.BindColumn;
      if (Node.XmlNode.Name.ToUpper() == "PICTURE") BigPictureColumnName = Node.BindColumn;
      if (Node.ChildNodes != null)
      {
        foreach (CSVNode CNode in Node.ChildNodes) FindPictureColumnNames(CNode, ref PictureColumnName, ref BigPictureColumnName);
      }
    }

    private EnumExchangeMode? ParseExchangeMode(string ModeStr)
    {
      // Parsing ignores case, so "insert" and "INSERT" give the same member. A name that matches
      // no member makes Enum.Parse throw ArgumentException.
      if (string.IsNullOrEmpty(ModeStr)) return null;
      else return (EnumExchangeMode)Enum.Parse(typeof(EnumExchangeMode), ModeStr, true);
    }

    public static string GetAttributeImportFile(XmlNode node)
    {
      // Defaults to the element name plus ".csv": an element named Product gives "Product.csv".
      return (string)StaticFunctions.GetAttributeValue(node, IMPORTFILE_ATTR, typeof(string), node.Name + ".csv");
    }

    public static string GetAttributeInputFile(XmlNode node)
    {
      return (string)StaticFunctions.GetAttributeValue(node, INPUTFILE_ATTR, typeof(string), string.Empty);
    }

    public static bool GetAttributeEnableDefaultFileUsage(XmlNode node)
    {
      return (bool)StaticFunctions.GetAttributeValue(node, ENABLEDEFAULTFILEUSAGE_ATTR, typeof(bool), false);
    }

    public static string GetAttributeDefaultFileName(XmlNode node)
    {
      return (string)StaticFunctions.GetAttributeValue(node, DEFAULTFILENAME_ATTR, typeof(string), string.Empty);
    }

    public static string GetAttributeDefaultFileContent(XmlNode node)
    {
      return (string)StaticFunctions.GetAttributeValue(node, DEFAULTFILECONTENT_ATTR, typeof(string), string.Empty);
    }

    public static string GetAttributeTransformObjectType(XmlNode node)
    {
      return (string)StaticFunctions.GetAttributeValue(node, TRANSFORMOBJECTTYPE_ATTR, typeof(string), string.Empty);      
    }

    public static bool GetAttributeShareTransformObject(XmlNode node)
    {
      // Unlike the other flags, sharing defaults to true when the attribute is absent.
      return (bool)StaticFunctions.GetAttributeValue(node, SHARETRANSFORMOBJECT_ATTR, typeof(bool), true);
    }

  }
}
