using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System.Reflection;
namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Zapouzdøuje XML node importu (pro klasické importy)
	/// </summary>
	public class CSVNode
	{
		public const string TREENAME_ATTR = "TreeName";
		public const string DESCRIPTION_ATTR = "Description";
		public const string DISABLED_ATTR = "TreeDisabled";
		public const string TREELANGSELECT_ATTR = "TreeLangSelect";
		public const string TREEQUICKNAME_ATTR = "TreeQuickName";
		public const string DEFAULTVALUE_ATTR = "DefaultValue";
		public const string FORMATDATA_ATTR = "FormatData";
		public const string IMPORTREFERFIELDS_ATTR = "ImportReferFields";
		public const string IMPORTFIELDFORDELETED_ATTR = "ImportFieldForDeleted";
		public const string IMPORTFIELD_ATTR = "ImportField";
		public const string IMPORTENABLED_ATTR = "ImportEnabled";
		public const string SELECTEDREFERFIELD_ATTR = "SelectedReferField";
		public const string ISOBJECTTYPE_ATTR = "IsObjectType";
		public const string TRANSFORMOPERATION_ATTR = "TransformOperation";
		public const string OBLIGATORY_ATTR = "Obligatory";
		public const string ALREADYIMPORT_ATTR = "AlreadyImport";
    public const string CONSTANTVALUE_ATTR = "csv:ConstantValue";
		public CSVNode ReferNode; // odkazovaný node (pokud je to refer node)
		public List<CSVNode> ChildNodes = new List<CSVNode>(); // podøízené nody
		public CSVNode ParentNode; // node rodièe
		public Type ItemType = null; // datový typ node (pokud je zadán)
		public Type SubType = null; // datový typ node (pokud je zadán)
		public Bind Bind = null; // svázaný slupec v CSV souboru
		public string _referField = null;
		public string _bindDeletedColumn = null;
		public List<CSVNode> ReferableNodes = new List<CSVNode>(); // odkazovatelné nody (atribut ImportReferFields)
		protected BusinessCore _Core = null;
		protected string _displayName = string.Empty;
		protected string _CSVName = string.Empty;
		private bool? _alreadyImport = null;
    private string _constantValue = null;
		private System.Xml.XmlNode _xmlNode = null;
		private string _bindColumn = null;
		private string _quickDisplayName = string.Empty;
		private bool? _bindEnabled = null;
		private bool? _treeDisabled = null;
		private string _transformOperation = string.Empty;
		private string _description = string.Empty;
		private string _formatData = string.Empty;
		private bool? _isObligatory = null;
		private bool configure = false; // jsme v admin èásti - konfiguraèní mód?
		bool? _hasChildBind;
		/// <summary>
		/// Enum objektového typu
		/// </summary>
		public enum EnumObjectType
		{
			NORMAL,
			BASEBUSINESSOBJECT,
			ISOBJECTBASE,
			BASICCOLLECTION,
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		public CSVNode(XmlNode node, CSVNode parent, BusinessCore core, string[] csvLabels, bool configure)
		{
			this.configure = configure;
			XmlNode = node;
			ParentNode = parent;
			_Core = core;
			ReadXml(csvLabels);
		}

		public CSVNode(XmlNode node, CSVNode parent, BusinessCore core, string[] csvLabels)
      : this(node, parent, core, csvLabels, false) { }
		// vlastnost urèující jestli je nutno potomky dohledat
		// èi vlasnosti node jsou v potomcích
		protected virtual bool ReadChilds { get { return true; } }

    public string CSVName
		{
			get
			{
				// The name is built lazily, because it depends on ParentNode.CSVName, which is
				// resolved recursively up the tree.
				if (_CSVName == string.Empty)
					GetCSVName(this);
				return _CSVName;
			}
		}

		public virtual string PropertyName { get { return XmlNode.Name; } }

		public bool IsMultiColumn
		{
			get
			{
				string columns = BindColumn;
				if (columns.Contains(";"))
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// vlasnost urèující jestli má prvek atribut MaximÆlní poèet
		/// </summary>
		public virtual int MaxCount
		{
			get
			{
				int maxcount = 1;
				System.Xml.XmlNode maxNode = this.XmlNode.SelectSingleNode("@MaxCount");
				// A missing or unparsable MaxCount gives 1.
				if (maxNode != null && int.TryParse(maxNode.InnerText.Trim(), out maxcount))
					return maxcount;
				return 1;
			}
		}

		/// <summary>
		/// Vlastnost rýkající jestli má node atribut FieldNameIsValue,
		/// pokud ano pak je tento atribut používán jako hodnota pøíslušné vlastnosti
		/// </summary>
		public virtual bool FieldNameIsValue
		{
			get
			{
				bool retVal = false;
				System.Xml.XmlNode fieldNode = this.XmlNode.SelectSingleNode("@FieldNameIsValue");
				if (fieldNode != null)
				{
					// "1" is accepted as true along with the text forms bool.TryParse takes; any
					// other value gives false.
					if (fieldNode.InnerText.Trim() == "1")
						return true;
					if (bool.TryParse(fieldNode.InnerText.Trim(), out retVal))
						return retVal;
				}
				return false;
			}
		}

		/// <summary>
		/// Vlastnost rýkající jestli má node atribut SkipEmpty,
		/// pokud ano znamená to že pøi prázdné hodnotì bindu je tento element pøeskoèen
		/// </summary>
		public virtual bool SkipEmpty
		{
			get
			{
				bool retVal = false;
				System.Xml.XmlNode fieldNode = this.XmlNode.SelectSingleNode("@SkipEmpty");
				if (fieldNode != null)
				{
					if (fieldNode.InnerText.Trim() == "1")
						return true;
					if (bool.TryParse(fieldNode.InnerText.Trim(), out retVal))
						return retVal;
				}
				return false;
			}
		}

		public EnumObjectType ItemTypeEnum
		{
			get
			{
				if (StaticFunctions.IsAncestorType(ItemType, typeof(ISObjectBase)))
					return EnumObjectType.ISOBJECTBASE;
				else if (StaticFunctions.IsAncestorType(ItemType, typeof(BasicCollection)))
					return EnumObjectType.BASICCOLLECTION;
				return EnumObjectType.NORMAL;
			}
		}

		public EnumObjectType SubTypeEnum
		{
			get
			{
				if (StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase)))
					return EnumObjectType.ISOBJECTBASE;
				else if (StaticFunctions.IsAncestorType(SubType, typeof(BasicCollection)))
					return EnumObjectType.BASICCOLLECTION;
				else if (StaticFunctions.IsAncestorType(SubType, typeof(BaseBusinessObject)))
					return EnumObjectType.BASEBUSINESSOBJECT;
				return EnumObjectType.NORMAL;
			}
		}

		public bool IsISObjectBaseType
		{
			get
			{
				return StaticFunctions.IsAncestorType(ItemType, typeof(ISObjectBase));
			}
		}

		public bool SubItemIsISObjectBaseType
		{
			get
			{
				return StaticFunctions.IsAncestorType(SubType, typeof(ISObjectBase));
			}
		}

		/// <summary>
		/// Vlastnost urèující jestli je tento node collectionou
		/// </summary>
		public bool IsCollectionType
		{
			get
			{
				return StaticFunctions.IsAncestorType(SubType, typeof(BasicCollection));
			}
		}

		

		public System.Xml.XmlNode XmlNode
		{
			get { return _xmlNode; }
			private set { _xmlNode = value; }
		}

		/// <summary>
		/// Vlastnost urèující jestli má být pøedefinovanı prvek už importován 
		/// dodavatelsk˝m modulem prøi importu obrázkù
		/// </summary>
		public bool AlreadyImport
		{
			get
			{
				if (!_alreadyImport.HasValue)
					_alreadyImport = (bool)StaticFunctions.GetAttributeValue(XmlNode, ALREADYIMPORT_ATTR, typeof(bool), false);
				return _alreadyImport.Value;
			}
			set { _alreadyImport = value; }
		}

		/// <summary>
		/// Vlastnost urèující jestli má být prvek svázán s sloupcem z CSV souboru
		/// </summary>
		public bool BindEnabled
		{
			get
			{
				if (!_bindEnabled.HasValue)
					_bindEnabled = (bool)StaticFunctions.GetAttributeValue(XmlNode, IMPORTENABLED_ATTR, typeof(bool), true);
				return _bindEnabled.Value;
			}
			set { _bindEnabled = value; }
		}

		/// <summary>
		/// Vlastnost urèující jestli má být prvek umístìn do stromu rozhraní
		/// </summary>
		public bool TreeDisabled
		{
			get
			{
				if (!_treeDisabled.HasValue)
					_treeDisabled = (bool)StaticFunctions.GetAttributeValue(XmlNode, DISABLED_ATTR, typeof(bool), false);
				return _treeDisabled.Value;
			}
			set { _treeDisabled = value; }
		}

		/// <summary>
		/// Vlastnost uchovávající sloupec jako zdroj pro referenci
		/// </summary>
		public string ReferField
		{
			get
			{
				if (_referField == null)
					_referField = StaticFunctions.GetAttributeValue(XmlNode, SELECTEDREFERFIELD_ATTR, string.Empty);
				return _referField;
			}
			set
			{
				_referField = value;
			}
		}

		/// <summary>
		/// Vlastnost pro transformaci importovaného sloupce 
		/// </summary>
		public string TransformOperation
		{
			get
			{
				// An empty string is also the "not loaded" marker here, so an explicit empty value
				// makes the attribute be read again on every access. DisplayName, Description,
				// FormatData and QuickDisplayName work the same way.
				if (_transformOperation == string.Empty)
				{
					_transformOperation = (string)StaticFunctions.GetAttributeValue(XmlNode, TRANSFORMOPERATION_ATTR, typeof(string), string.Empty);
				}
				return _transformOperation;
			}
			set
			{
				_transformOperation = value;
			}
		}

		/// <summary>
		/// Vlastnost uchovávající jméno prvku podle atributu TreeName
		/// </summary>
		public virtual string DisplayName
		{
			get
			{
				if (_displayName == string.Empty)
					_displayName = (string)StaticFunctions.GetAttributeValue(XmlNode, TREENAME_ATTR, typeof(string), XmlNode.Name);
				return _displayName;
			}
		}

		public bool IsObligatory
		{
			get
			{
				if (_isObligatory == null)
					_isObligatory = (bool)StaticFunctions.GetAttributeValue(XmlNode, OBLIGATORY_ATTR, typeof(bool), false);
				return _isObligatory.Value;
			}
		}

		/// <summary>
		/// Vlastnost uchovávající jméno prvku podle atributu Description
		/// </summary>
		public string Description
		{
			get
			{
				if (_description == string.Empty)
					_description = (string)StaticFunctions.GetAttributeValue(XmlNode, DESCRIPTION_ATTR, typeof(string), DisplayName);
				return _description;
			}
		}

		/// <summary>
		/// Vlasnost uchovávající format pro data
		/// </summary>
		public string FormatData
		{
			get
			{
				if (_formatData == string.Empty)
					_formatData = (string)StaticFunctions.GetAttributeValue(XmlNode, FORMATDATA_ATTR, typeof(string), GetDefaultFormat());
				return _formatData;
			}
			set
			{
				_formatData = value;
			}
		}

		string _defaultValue = null;
		public string DefaultValue
		{
			get
			{
				if (_defaultValue == null)
					_defaultValue = (string)StaticFunctions.GetAttributeValue(XmlNode, DEFAULTVALUE_ATTR, typeof(string), string.Empty);
				return _defaultValue;
			}
			set
			{
				_defaultValue = value;
			}
		}

    public string ConstantValue
    {
      get
      {
        if (_constantValue == null)
          _constantValue = (string)StaticFunctions.GetAttributeValue(XmlNode, CONSTANTVALUE_ATTR, typeof(string), string.Empty);
        return _constantValue;
      }
    }
		string _importReferFields = null;
		/// <summary>
		/// EAN;NUMBER;CODE
		/// </summary>
		public string ImportReferFields
		{
			get
			{
				if (_importReferFields == null)
					_importReferFields = (string)StaticFunctions.GetAttributeValue(XmlNode, IMPORTREFERFIELDS_ATTR, typeof(string), string.Empty);
				return _importReferFields;
			}
			set
			{
				_importReferFields = value;
			}
		}


		/// <summary>
		/// Vlastnost uchovávající jméno prvku podle atributu TreeQuickName
		/// </summary>
		public string QuickDisplayName
		{
			get
			{
				if (_quickDisplayName == string.Empty)
					_quickDisplayName = (string)StaticFunctions.GetAttributeValue(XmlNode, TREEQUICKNAME_ATTR, typeof(string), DisplayName);
				return _quickDisplayName;
			}
		}

		/// <summary>
		/// Vlastnost uchovávající sloupec s pØíznakem ¥e je záznam smazanı
		/// </summary>
		public string BindDeletedColumn
		{
			get
			{
				if (_bindDeletedColumn == null)
					_bindDeletedColumn = (string)StaticFunctions.GetAttributeValue(XmlNode, IMPORTFIELDFORDELETED_ATTR, typeof(string), null);
				return _bindDeletedColumn;
			}
			set
			{
				_bindDeletedColumn = value;
			}
		}

		/// <summary>
		/// Vlastnost uchovávající sloupec pro bind
		/// </summary>
		public string BindColumn
		{
			get
			{
				if (_bindColumn == null)
					_bindColumn = (string)StaticFunctions.GetAttributeValue(XmlNode, IMPORTFIELD_ATTR, typeof(string), configure ? CSVName : string.Empty);
				return _bindColumn;
			}
			set
			{
				_bindColumn = value;
			}
		}

		/// <summary>
		/// Metoda vracející index importovaného sloupce, pokud se v seznamu sloupcù nenachází vrací -1
		/// zvlásti pøizpùsobenı sloupec je brán v poøadí jak byl naèten - indexes viz CSVNodeLoader.CSVLabels
		/// </summary>
		public int GetBindDeletedColumnIndex(string[] CSVLabels)
		{
			if (!string.IsNullOrEmpty(BindDeletedColumn))
			{
				for (int index = 0; index < CSVLabels.Length; index++)
				{
					// Matching ignores case. Returns -1 when no deleted-column is configured or no
					// label matches.
					if (BindDeletedColumn.ToLower() == CSVLabels[index].ToLower())
						return index;
				}
			}
			return -1;
		}
		/// <summary>
		/// Metoda zapisující uzel jako potomek jiného uzlu
		/// </summary>
		public virtual XmlNode WriteXml(XmlNode ParentNode, string[] CSVFields, string Name)
		{
			// Attributes are copied from the source node, and then ImportField, ImportEnabled and
			// SelectedReferField are overwritten or removed to match the current binding.
			System.Xml.XmlNode retVal = ParentNode.OwnerDocument.CreateElement(Name);
			for (int i = 0; i < XmlNode.Attributes.Count; ++i)
			{
				XmlAttribute attribute = (System.Xml.XmlAttribute)ParentNode.OwnerDocument.ImportNode(XmlNode.Attributes[i], false);
				retVal.Attributes.Append(attribute);
			}
			if (Bind != null)
			{  
				// Bind.ListIndex has to be a valid index into CSVFields, or this throws.
				SetAttributeValue(retVal, IMPORTFIELD_ATTR, CSVFields[Bind.ListIndex]);
			}
			else SetAttributeValue(retVal, IMPORTFIELD_ATTR, null);


			SetAttributeValue(retVal, IMPORTENABLED_ATTR, BindEnabled ? "true" : "false");

			if (IsISObjectBaseType)
			{
        if (ReferNode != null && !(ReferNode is CSVUniqueIDNode))
				{
					string referPath = ReferNode.XmlNode.Name;
					for (CSVNode n = ReferNode.ParentNode; n != null && n != this; n = n.ParentNode)
						referPath = n.XmlNode.Name + ";" + referPath;
					SetAttributeValue(retVal, SELECTEDREFERFIELD_ATTR, referPath);
				}  
				else SetAttributeValue(retVal, SELECTEDREFERFIELD_ATTR, null);

				// For ISObjectBase nodes the column is taken from the unique-ID child's bind. It
				// is cleared only when there is no reference either, so a reference kept by
				// SelectedReferField keeps its copied ImportField.
				CSVNode uniqNode = FindUniqChild();
				if (uniqNode != null)
				{
					if (uniqNode.Bind != null)
					{
						SetAttributeValue(retVal, IMPORTFIELD_ATTR, CSVFields[uniqNode.Bind.ListIndex]);
					}
					else if (ReferNode == null)
						SetAttributeValue(retVal, IMPORTFIELD_ATTR, null);
				}
				else SetAttributeValue(retVal, IMPORTFIELD_ATTR, null);
			}
			for (int i = 0; i < ChildNodes.Count; ++i)
			{
				XmlNode child = ChildNodes[i].WriteXml(retVal, CSVFields, ChildNodes[i].XmlNode.Name);
				if (child != null) retVal.AppendChild(child);
			}
			return retVal;
		}
		/// <summary>
		/// Metoda testujcí jestli je vııplnìn bind na vechny prvky které mají atribut Ibligatory
		/// </summary>
		public bool CheckNode(out CSVNode InValidNode)
		{
			InValidNode = null;
			if (Bind == null && IsObligatory)
			{
				InValidNode = this;
				return false;
			}
			// A bound ISObjectBase item needs a resolved ReferNode, because without one its
			// records cannot be matched.
			if (SubItemIsISObjectBaseType && ContainsBindColumn())
			{
				if (ReferNode == null)
				{
					InValidNode = this;
					return false;
				}
				for (int i = 0; i < ChildNodes.Count; ++i)
				{
					if (!ChildNodes[i].CheckNode(out InValidNode))
					{
						return false;
					}
				}   
			}
			else if (ContainsBindColumn())
			{
				for (int i = 0; i < ChildNodes.Count; ++i)
				{
					if (!ChildNodes[i].CheckNode(out InValidNode))
					{
						return false;
					}
				}
			}
			else
			{
				InValidNode = GetObligatoryColumn();
				if (InValidNode != null) return false;
			}
			return true;
		}
		/// <summary>
		/// Returns this node if it is obligatory, otherwise the first obligatory descendant in
		/// depth-first order, or null.
		/// </summary>
		public CSVNode GetObligatoryColumn()
		{
			CSVNode ret = null;
			if (IsObligatory)
				ret = this;
			if (ret == null)
			{
				for (int i = 0; i < ChildNodes.Count; ++i)
				{
					ret = ChildNodes[i].GetObligatoryColumn();
					if (ret != null)
						return ret;
				}
			}
			return ret;
		}

		/// <summary>
		/// Metoda testujcí jestli je vınske datového objektu svázáno s nìjakım sloupcem z CSV souboru
		/// </summary>
		public bool ContainsBindColumn()
		{
			if (this.Bind != null) return true;
			for (int i = 0; i < ChildNodes.Count; ++i)
			{
				if (ChildNodes[i].ContainsBindColumn()) return true;
			}
			return false;
		}

		/// <summary>
		/// Metoda umoŸòující nalézt index sloupce v CSV souboru svázáného s tímto nodem
		/// </summary>
		protected virtual int FindBindColumn(string[] CSVLabels)
		{
			return findBindColumn(BindColumn, CSVLabels);
		}

		protected virtual int findBindColumn(string field, string[] CSVLabels)
		{
			// Only the first part of a ';' list is matched, so a multi-column bind reports the
			// index of its first column. Matching against labels ignores case.
			string bindColumn = field.ToLower();
			if (bindColumn.Contains(";"))
			{
				string[] parts = bindColumn.Split(';');
				bindColumn = parts[0];
			}

			// The guard checks the BindColumn property, not the field argument, so an empty field
			// still runs the loop, and it can match an empty label.
			if (!string.IsNullOrEmpty(BindColumn))
			{
				for (int index = 0; index < CSVLabels.Length; index++)
				{
					if (bindColumn == CSVLabels[index].ToLower())
						return index;
				}
			}
			return -1;
		}

		protected virtual int[] FindBindColumns(string[] CSVLabels)
		{
			// Each ';' part is resolved on its own; a part with no matching label gives -1 in its
			// slot rather than failing.
			if(IsMultiColumn)
			{
				string[] bindColumns = BindColumn.Split(';');
				int[] result = new int[bindColumns.Length];
				for(int i = 0; i < bindColumns.Length; i++)
				{
					result[i] = findBindColumn(bindColumns[i], CSVLabels);
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Metoda získává typ objektového uzlu
		/// </summary>
		protected virtual void GetObjectType()
		{
			try
			{
				// Samotnı popis datového objektu lze najít ve Slovníku datového modelu. Informace o tøídì vèetnì 
				// jejích vlastností si modul importu zjišují pomocí refelexe = pouívají pro tyto úèely XML Node, 
				// ke kterému si pak dohledávají pøíslušnou .NET tøídu pomocí reflexe).
				// Tøídu pøi naèítání XML node získávají tak, ¥e procházejí atributy Node od koøene po aktuální node 
				// Atributem je uvedenı fyzickı název tøídy konkrétní tøídy
				Type currentType = ParentNode.SubType;
				// A dotted name such as "A.B" walks nested properties, and each part is looked up
				// case-insensitively on the type found by the previous part. The parent must have
				// SubType set, so a node with no ParentNode cannot resolve here.
				string[] nodes = XmlNode.Name.Split(new char[] { '.' });
				foreach (string node in nodes)
				{
					PropertyInfo property = currentType.GetProperty(node.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
					if (property == null) throw new EXmlConfigurePropertyNotExists("Ve třídě " + currentType.Name + " není požadovaná vlastnost " + node);
					currentType = property.PropertyType;
				}
				ItemType = currentType;

				if (StaticFunctions.IsAncestorType(ItemType, typeof(BasicCollection)))
				{
					// Collection types are looked up in the configuration by upper-cased type
					// name, and SubType becomes the configured item type from the named assembly.
					BusinessCollectionConfig CollConfig = (BusinessCollectionConfig)_Core.Config.Collections[ItemType.Name.ToUpper()];
					System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(CollConfig.Assembly);
					SubType = assembly.GetType(CollConfig.SubItem);
				}
				else SubType = ItemType;
			}
			catch (Exception ex)
			{
				// Any failure is wrapped with the XML node name as the message, so a configuration
				// error points to the element that caused it.
				throw new Exception(XmlNode.Name, ex);
			}
		}

		/// <summary>
		/// Metoda umoŸòující získat MSI parserem pouívanı název pro prvek
		/// </summary>
		protected virtual string GetOwnCSVName()
		{
			// Child names are joined to the parent's name with '_'. For example, parent "Product"
			// and node "Price" give "Product_Price". Nodes directly under the root use their own
			// name alone.
			return (_CSVName == string.Empty ? XmlNode.Name : (_CSVName + "_" + XmlNode.Name));
		}


		/// <summary>
		/// Metoda získávající název prvku z XML node a pøidávající data pøedka	
		/// </summary>
		private void GetCSVName(CSVNode node)
		{
			if (!(node.ParentNode == null || node.ParentNode is CSVRootNode))
			{
				// This value is overwritten by GetOwnCSVName on the next line, and that call
				// prefixes it with the parent name.
				_CSVName = _CSVName == string.Empty ? node.ParentNode.CSVName : node.ParentNode.CSVName + "_" + _CSVName;
				_CSVName = GetOwnCSVName();
			}
			else _CSVName = GetOwnCSVName();
		}

		/// <summary>
		/// A null Value removes the attribute, and a non-null Value creates or updates it.
		/// </summary>
		protected void SetAttributeValue(System.Xml.XmlNode node, string Name, string Value)
		{
			System.Xml.XmlAttribute attribute = (System.Xml.XmlAttribute)node.Attributes.GetNamedItem(Name);
			if (attribute != null && Value == null)
			{
				node.Attributes.Remove(attribute);
			}
			if (attribute == null && Value != null)
			{   
				attribute = node.OwnerDocument.CreateAttribute(Name);
				attribute.Value = Value;
				node.Attributes.Append(attribute);
			}
			if (attribute != null && Value != null) attribute.Value = Value;
		}

		/// <summary>
		/// Metoda naèítající node, potomky a atributy (pokud jsou)
		/// </summary>
		private void ReadXml(string[] csvLabels)
		{
			// The type must be resolved before children are built, because each child's
			// constructor reads this node's SubType as its starting type.
			GetObjectType();
			int count = this.XmlNode.ChildNodes.Count;


			if (ReadChilds)
			{
				for (int i = 0; i < XmlNode.ChildNodes.Count; ++i)
				{
					ChildNodes.Add(new CSVNode(XmlNode.ChildNodes[i], this, this._Core, csvLabels, configure));
				}
				if (IsISObjectBaseType)
				{
					if (FindChild("UniqueID") == null)
					{
						// An ISObjectBase node always gets a CSVUniqueIDNode at index 0 when no
						// UniqueID child exists, so FindUniqChild can find it later; the
						// deleted-record child is added only on the root.
						ChildNodes.Insert(0, new CSVUniqueIDNode(XmlNode, this, this._Core, csvLabels, configure));
					}
					if (FindChild("DeletedRecord") == null && this is CSVRootNode)
					{
						ChildNodes.Add(new CSVDeletedRecordNode(XmlNode, this, this._Core, csvLabels, configure));
					}
				}
			}
			// With AlreadyImport set, a column that cannot be found falls back to index 0, so the
			// node is still bound to the first CSV column.
			if (BindEnabled || AlreadyImport)
			{
				int findex = -1;
				findex = this.FindBindColumn(csvLabels);
				if (findex < 0 && AlreadyImport)
					findex = 0;

				if (findex > -1)
				{
					if (!IsISObjectBaseType)
					{
						if (!IsMultiColumn)
							this.Bind = new Bind(XmlNode, findex);
						else this.Bind = new MultiBind(XmlNode, FindBindColumns(csvLabels));
					}
					else
					{
						// For an ISObjectBase node the bind goes onto its unique-ID child rather
						// than the node itself, and WriteXml later reads the column back from that
						// child.
						CSVNode uniq = FindUniqChild() ?? FindChild("UniqueID");
						if (!IsMultiColumn)
							uniq.Bind = new Bind(XmlNode, findex);
						else uniq.Bind = new MultiBind(XmlNode, FindBindColumns(csvLabels));
					}

				}
			}

			// A bound unique-ID child takes precedence as the reference; SelectedReferField is
			// followed only when no such bind exists.
			if (StaticFunctions.IsAncestorType(this.SubType, typeof(ISObjectBase)))
			{
				ReadImportReferFields();
				CSVNode uniq = FindUniqChild();
				if (uniq != null)
				{
					if (uniq.Bind != null)
					{
						ReferNode = uniq;
						uniq.Bind.IsRefer = true;
						uniq.Bind.ParentNode = this;
					}
				}
				if (ReferNode == null && ReferField != string.Empty)
				{
					// ReferField is a ';'-separated path of child names walked from this node. A
					// name that is not found leaves cnode null and throws on the next step or at
					// the Bind check after the loop.
					string[] parts = ReferField.Split(new char[1] {';' }, StringSplitOptions.RemoveEmptyEntries);
					CSVNode cnode = this;
					foreach (string part in parts)
					{
						if (cnode == null)
							throw new ECSVReadConfig(string.Format("Refer Field not found for {0} node", ReferField, XmlNode.LocalName));
						cnode = cnode.FindChild(part);
					}
					if (cnode.Bind != null)
					{
						ReferNode = cnode;
						cnode.Bind.IsRefer = true;
						cnode.Bind.ParentNode = this;
						ReferNode = cnode;
					}
				}
				if (ReferField == null && !configure)
					throw new ECSVReadConfig(string.Format("Refer Field not found for {0} node", XmlNode.LocalName));
			}
		}
		
		/// <summary>
		/// Metoda testující výskyt atributu ImportReferFields a pøidávající podøízené prvky seznamu ReferableNodes
		/// </summary>
		private void ReadImportReferFields()
		{
			CSVNode unique = FindUniqChild();
			if (unique != null)
				ReferableNodes.Add(unique);
			else
			{
				unique = FindChild("UniqueID");
				if (unique != null)
					ReferableNodes.Add(unique);
			}
			// ImportReferFields is split on ',' and treated as one nested path of child names;
			// only the node found at the end of the path is added.
			string[] ReferFieldsArray = ImportReferFields.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
			CSVNode cnode = this;
			if (ReferFieldsArray.Length > 0)
			{
				foreach (string part in ReferFieldsArray)
				{
					if (cnode != null)
						cnode = cnode.FindChild(part);
				}
				if (cnode != null)
					ReferableNodes.Add(cnode);

			}
		}

		/// <summary>
		/// Metoda pøevracející podøízen prvek pokud existuje dle názvu jeho XML Node
		/// </summary>
		private CSVNode FindChild(string name)
		{
			foreach (CSVNode node in ChildNodes)
			{
				if (node.XmlNode.Name.ToLower() == name.ToLower())
					return node;
			}
			return null;
		}

		/// <summary>
		/// Metoda pøedvracející podøízen prvek pokud existuje a pokud je typu CSVUniqueIDNode
		/// </summary>
		private CSVNode FindUniqChild()
		{
			foreach (CSVNode node in ChildNodes)
			{
				if (node is CSVUniqueIDNode)
					return node;
			}
			return null;
		}

		/// <summary>
		/// Metoda pøevracející defaultní formát pro typ string
		/// </summary>
		private string GetDefaultFormat()
		{
			string retVal = string.Empty;
			// Only double and DateTime get a default format; any other type gives an empty format.
			switch (SubType.Name.ToLower())
			{
				case "double":
					retVal = "#,##0";
					break;
				case "datetime":
					retVal = "yyyy-MM-dd'T'HH:mm:ss.fffffffZ";
					break;
			}
			return retVal;
		}

		public bool HasChildBind
		{
			get
			{
				// The result is cached on first access, so binds added later are not reflected.
				if (_hasChildBind.HasValue)
					return _hasChildBind.Value;
				_hasChildBind = hasChildBind();
				return _hasChildBind.Value;
			}
		}

		private bool hasChildBind()
		{
			foreach (CSVNode node in ChildNodes)
			{
				if (node.Bind != null || node.HasChildBind)
					return true;
			}
			return false;
		}
	}
}
