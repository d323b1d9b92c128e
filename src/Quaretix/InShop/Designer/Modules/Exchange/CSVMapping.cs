/*
 * Lets the user map the columns of an import file onto properties of the imported business type,
 * as one wizard page. LoadConfig resolves that type, reads column headers into _Source and
 * CSVFields, adds a grid row per column, enables virtual mode and loads the templates. Choosing a
 * template builds RootNode, a tree of CSVNode whose Bind ties a node to a column index;
 * RefreshBindsEx copies those binds into each CSVField's Nodes, which CellValueNeeded paints.
 * Menu, dialog and checkbox edits change binds on the tree, then refresh; ValidateForm checks the
 * tree and FillData writes it into the exchange data as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;

using Quaretix.InShop.Designer.Modules.Exchange.Properties;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.DataExchange;

using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using Properties = Quaretix.InShop.Designer.Modules.Exchange.Properties;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public partial class csvmapping : UserControl, IWizzardItem
	{

		/// <summary>
		/// Grid column positions. They must match the order in which InitializeComponent adds the
		/// columns (checkbox, image, source, destination, button), because every handler reads and
		/// writes cells by these indexes and CellValueNeeded switches on them.
		/// </summary>
		public const int IMPORTENABLED_COLUMN = 0;
		public const int SOURCE_COLUMN = 2;
		public const int DEST_COLUMN = 3;
		public const int BUTTON_COLUMN = 4;
		public const int REFER_COLUMN = 1;

		/// <summary>
		/// Attribute names read from template XML nodes. IMPORTFIELD holds one or more file column
		/// names separated by ';' (split in CheckMappedColumns), IMPORTENABLED switches automatic
		/// binding of a node, and SELECTEDREFERFIELD holds a dotted path below a parent node that
		/// FindDefaultReferBind turns into an XPath.
		/// </summary>
		public const string IMPORTREFERENABLED = "ImportReferEnabled";
		public const string SELECTEDREFERFIELD = "SelectedReferField";
		public const string IMPORTFIELD = "ImportField";
		public const string IMPORTENABLED = "ImportEnabled";
		public const string ALREADYIMPORTED = "AlreeadyImported";
		public const string ACTIVEIMPORT_CSV = "activeimport_csv.xml";

      /// <summary>
      /// Format strings for the config entries that remember the column-definition dialog's size
      /// and position. The section gets this control's type name, e.g.
      /// "Modules.GUI.Codebooks.csvmapping", and the key gets machine and user name, so each
      /// machine and user pair keeps its own stored value.
      /// </summary>
      private const string CONFIG_IMPORT_SECTION_NAME = "Modules.GUI.Codebooks.{0}";
      private const string CONFIG_IMPORT_SIZE_COMPUTER_USER = "ImportSizeKey.{0}.{1}";
      private const string CONFIG_IMPORT_LOCATION_COMPUTER_USER = "ImportLocationKey.{0}.{1}";

		/// <summary>
		/// Template file names; LoadConfig picks one by the exchange file type and joins it to the
		/// installer root under the ExchangeClient folder.
		/// </summary>
		public const string XML_IMPORT_XML = "exchange_templates_xml.xml";
		public const string XML_IMPORT_CSV = "exchange_templates.xml";

		/// <summary>
		/// One entry per column of the import file, in file order; the array index equals the grid
		/// row index. It stays null until ReadColumnNamesEx runs, which is why CellValueNeeded
		/// checks for null.
		/// </summary>
		public CSVField[] CSVFields = null;
		/// <summary>
		/// Flat bind list used by the list-based path (CheckMappedColumns, RefreshBinds,
		/// DeleteBinds, ShowTreeForm); it is separate from the Bind objects held on the RootNode
		/// tree.
		/// </summary>
		private List<Bind> Binds = new List<Bind>();
      private Type _ImportType = null;
      private ExchangeTemplates exchangeTemplates = new ExchangeTemplates();
      private ImportData _Data;
      private bool enabled;
      /// <summary>
      /// Starts true so the first template selection reads the template config; saving a template
      /// sets it back to true so the next selection reads the file again.
      /// </summary>
      private bool DataChanged = true;
      /// <summary>
      /// Column names as read from the file header, or generated "Column0", "Column1"... when the
      /// file has no labels; passed to CSVRootNode and WriteXml so tree and columns line up.
      /// </summary>
      private string[] _Source = null;
      /// <summary>
      /// Set while menu items are built and pre-checked in code, so the CheckedChanged handlers
      /// ignore those programmatic changes and only user clicks change binds.
      /// </summary>
      private bool disabledcmsGrid = false;
      private string importToParameterText = "Importovat do parametru...";
      private string sourceFieldFormat = "Zdrojové pole {0}";
      private CSVRootNode _RootNode;
      private string compareByParameterFormat = "Porovnávat podle parametru {0}";

      private bool CloseDisabled = false;
      private string _specialFormName = string.Empty;
      /// <summary>
      /// Wizard list index of the extra page FillData inserted after this one, or -1 when none;
      /// _specialFormName records the SpecialForm attribute that page was created for, so a changed
      /// name can be detected.
      /// </summary>
      private int SpecialForm = -1;
      private bool DisableCloseMenu = false;

      /// <summary>
      /// Business object type against which property paths are resolved; LoadConfig sets it from
      /// the exchange name.
      /// </summary>
      public Type ImportType
      {
          get
          {
              return _ImportType;
          }
          set 
          {
              _ImportType = value;
          }
      }

      private string referFieldFormat = "Použít jako referenční pole pro objekt {0}...";
      /// <summary>
      /// Set by the checkbox content click so the value-changed handler reacts only to a user click
      /// and not to values written in code; it is reset as soon as it is consumed.
      /// </summary>
      private bool isClick = false;

      public CSVRootNode RootNode
      {
          get { return _RootNode; }
          set { _RootNode = value; }
      }

		/// <summary>
		/// Filled by ReadParentNodes with the XML nodes whose property type derives from
		/// ISObjectBase; FindDefaultReferBind walks this list.
		/// </summary>
		private List<XmlNode> _ParentNodes = new List<XmlNode>();
		private bool eventsdisabled = false;
      /// <summary>
      /// FirstRun and fileName let LoadConfig skip the whole rebuild when the page is entered again
      /// for the same file; the name is stored lower-cased so the comparison ignores case.
      /// </summary>
      private bool FirstRun = true;
      private string fileName = string.Empty;


      /// <summary>
      /// Returns true unconditionally; nothing is undone or saved here.
      /// </summary>
      public bool CancelAction()
      {
          return true;
      }

		/// <summary>
		/// Returns the live list rather than a copy, so callers see later additions and can change
		/// it.
		/// </summary>
		public List<XmlNode> ParentNodes
		{
			get
			{
				return _ParentNodes;
			}
		}

      /// <summary>
      /// The template object is given the combo box here; LoadConfig reads cbTemplates.SelectedItem
      /// right after exchangeTemplates.ReadXmlConfig, so this link must exist before that call.
      /// </summary>
      public csvmapping()
      {
          InitializeComponent();

          this.exchangeTemplates.Combo = this.cbTemplates;
      }


      /// <summary>
      /// Reads only the header row. The field separator is the first character of ColumnSeparator,
      /// or ';' when that string is empty; the quote character is the first character of
      /// IdiomSeparator, or a fixed default otherwise. If the file cannot be opened the wizard is
      /// sent back to page 0.
      /// </summary>
      private string[] ReadColumnNames()
      {
          char colSeparator;

          char idiomSeparator = new Char();
          int i = 34; idiomSeparator = (char)i;
          idiomSeparator = (char)34;
          if (this._Data.ColumnSeparator.Length > 0)
          {
              colSeparator = this._Data.ColumnSeparator.ToCharArray(0, 1)[0];
          }
          else
          {
              colSeparator = ';';
          }

          if (this._Data.IdiomSeparator.Length > 0)
          {
              idiomSeparator = this._Data.IdiomSeparator.ToCharArray(0, 1)[0];
          }

          // The encoding is detected from the file first so that the reader decodes the header
          // names correctly.
          Encoding enc = StaticFunctions.GetFileEncoding(this._Data.ImportFile);
          StreamReader stream = this.GetStreamReader(this._Data.ImportFile, enc);
          if (stream == null)
            (this.ParentForm as WizzForm).ShowPage(0);
          CsvReader csvReader = new CsvReader(stream, true, colSeparator, idiomSeparator, QuoteHandlingMethod.OnlyValueQuotes, '"', '#', true);
          return csvReader.GetFieldHeaders();
      }
      
      /// <summary>
      /// Hides the wizard picture while this page is shown; LoadConfig does the same on each page
      /// entry.
      /// </summary>
      private void csvmapping_Load(object sender, EventArgs e)
      {
          (this.ParentForm as WizzForm).PictureVisible = false;
      }

      /// <summary>
      /// Returns an open reader, or null after an error dialog. Missing file, missing directory and
      /// too-long path each show the "file does not exist" message; these IOException subclasses
      /// are caught before the general IOException, as C# requires, so only other I/O errors (such
      /// as a locked file) reach the Retry/Cancel prompt. Callers must handle null.
      /// </summary>
      private StreamReader GetStreamReader(string FileName, Encoding encoding)
      {
          StreamReader stream = null;
          try
          {
              stream = new StreamReader(FileName, encoding);
          }
          catch (DirectoryNotFoundException)
          {
              StandardHTMLDialog.Show(this.ParentForm.Text, String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.GenXMsgFileDoesntExist), FileName), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          catch (FileNotFoundException)
          {
              StandardHTMLDialog.Show(this.ParentForm.Text, String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.GenXMsgFileDoesntExist), FileName), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          catch (PathTooLongException)
          {
              StandardHTMLDialog.Show(this.ParentForm.Text, String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.GenXMsgFileDoesntExist), FileName), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          catch (IOException)
          {
              DialogResult dlRes = StandardHTMLDialog.Show(this.ParentForm.Text, String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.GenXMsgFileLocked), FileName), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
              if (dlRes == DialogResult.Retry)
              {
                  // Each Retry calls this method again, so the prompt repeats until the file opens
                  // or the user picks Cancel, which falls through and returns null.
                  return GetStreamReader(FileName, encoding);
              }
          }
          return stream;

      }

		/// <summary>
		/// Fills _Source and CSVFields from the import file and returns false only when the file
		/// could not be opened. Example without labels and three fields: _Source is Column0,
		/// Column1, Column2 and the display names come from the localized format with 1, 2, 3. With
		/// labels, display name and column name are both the header text.
		/// </summary>
		private bool ReadColumnNamesEx()
		{
			char colSeparator;

			char idiomSeparator = new Char();
			if (this._Data.ColumnSeparator.Length > 0)
			{
				colSeparator = this._Data.ColumnSeparator.ToCharArray(0, 1)[0];
			}
			else
			{
				colSeparator = ';';
			}

			if (this._Data.IdiomSeparator.Length > 0)
			{
				idiomSeparator = this._Data.IdiomSeparator.ToCharArray(0, 1)[0];
			}

			Encoding enc = StaticFunctions.GetFileEncoding(this._Data.ImportFile);
			bool noheaders = false;
			StreamReader stream = this.GetStreamReader(this._Data.ImportFile, enc);
			// Returning false here makes LoadConfig send the wizard back to its first page instead
			// of building the grid.
			if (stream == null) return false;
			CsvReader csvReader = new CsvReader(stream, true, colSeparator, idiomSeparator, QuoteHandlingMethod.OnlyValueQuotes, '"', '#', true);
			if (this._Data.ColumnLabelsEnabled)
				this._Source = csvReader.GetFieldHeaders();
			else
			{
				noheaders = true;
				this._Source = new string[csvReader.FieldCount];
				for (int i = 0; i < this._Source.Length; i++)
				{
					this._Source[i] = "Column" + i.ToString();
				}

			}
			// FieldIndex equals the array position, which is also the grid row index because
			// LoadConfig adds rows in the same order; binds store this index as ListIndex.
			CSVFields = new CSVField[this._Source.Length];
			for (int cf = 0; cf < CSVFields.Length; cf++)
			{
				CSVFields[cf] = new CSVField();
				CSVFields[cf].FieldIndex = cf;
				CSVFields[cf].ColumnName = this._Source[cf];
				if (noheaders)
					CSVFields[cf].DisplayName = String.Format(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.CSVImport_FirstLabel), cf + 1);
				else
					CSVFields[cf].DisplayName = this._Source[cf];
			}
			return true;
		}
      /// <summary>
      /// Builds an underscore-joined column name from a node and its ancestors, stopping at the
      /// node whose parent is the document element, so that top node is left out. Example: template
      /// T under the root, T &gt; Supplier &gt; Name: GetCSVName("", Name) gives "Name", then
      /// "Supplier_Name", and stops at T. Called on T itself it returns the empty string.
      /// </summary>
      public static string GetCSVName(string Name, XmlNode node)
      {
          if ((node.ParentNode != null) && (node.ParentNode != node.OwnerDocument) && (node.ParentNode.ParentNode != node.OwnerDocument))
          {
              Name = (Name == string.Empty) ? node.Name : node.Name + "_" + Name;
              Name = GetCSVName(Name, node.ParentNode);
          }
          return Name;



      }
      /// <summary>
      /// Same walk as GetCSVName but joined with dots, giving a path such as "Supplier.Name" that
      /// GetPropertyType can resolve; for the top template node it returns the empty string.
      /// </summary>
      public static string   GetPropertyName(string Name, XmlNode node)
      {
          if ((node.ParentNode != null) && (node.ParentNode != node.OwnerDocument) && (node.ParentNode.ParentNode != node.OwnerDocument))
          {
              Name = (Name == string.Empty) ? node.Name : node.Name + "." + Name;
              Name = GetPropertyName(Name, node.ParentNode);
          }
          return Name;
      }

      /// <summary>
      /// An empty path means the imported type itself; otherwise the path is resolved, and an
      /// unknown property makes GetPropertyType throw EPropertyNotFound.
      /// </summary>
      bool IsISObjectType(string Property)
      {
          Type columnType = null;
          if (Property == string.Empty)
              columnType = ImportType;
          else
              columnType = GetPropertyType(ImportType, Property);

          return StaticFunctions.IsAncestorType(columnType, typeof(ISObjectBase));

      }

		/// <summary>
		/// Resolves a dotted property path one segment at a time, trimming each segment and
		/// skipping empty ones, so "A..B" is read as "A.B". When a segment's type derives from
		/// BasicCollection, the next segment is looked up on the collection's item type, taken from
		/// the business config entry keyed by the collection type name in upper case. Example:
		/// "Supplier.Name" returns the type of Name on the type of Supplier. An empty path returns
		/// parentType.
		/// </summary>
		public static Type GetPropertyType(System.Type parentType, string Name)
		{
			Type columnType = null;
			if (Name == string.Empty)
			{
				columnType = parentType;
			}
			else
			{
				string[] splName = Name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
				string PropName = string.Empty;
				for (int i = 0; i < splName.Length; i++)
				{
					PropName = splName[i].Trim();

					columnType = GetPropertyTypeIn(parentType, PropName);
					if (columnType == null)
					{
						break;
					}
					if (StaticFunctions.IsAncestorType(columnType, typeof(BasicCollection)))
					{
						BusinessCollectionConfig collectionConfig = (BusinessCollectionConfig)InstanceInfo.Infrastructure.BusinessCore.Config.Collections[(columnType.Name).ToUpper()];
						// Loads the assembly named in the collection config and takes its SubItem
						// type, which becomes the type for the next path segment.
						Assembly collectionAssembly = Assembly.Load(collectionConfig.Assembly);
						parentType = collectionAssembly.GetType(collectionConfig.SubItem);

					}
					else
						parentType = columnType;

				}
			}
			return columnType;

		}

		/// <summary>
		/// Matches public instance properties ignoring case, so "supplier" finds Supplier; an
		/// unknown name throws EPropertyNotFound rather than returning null.
		/// </summary>
		private static Type GetPropertyTypeIn(System.Type ParentType, string Name)
		{
			Type columnType = null;

			PropertyInfo propertyInfo = ParentType.GetProperty(Name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

			if (propertyInfo != null)
				columnType = propertyInfo.PropertyType;
			else
				throw new EPropertyNotFound();
			return columnType;
		}

      /// <summary>
      /// An explicit IMPORTFIELD attribute wins. Otherwise the name is derived from the node path,
      /// and object-valued properties get "_ID" so they bind to an ID column. Examples: node
      /// Supplier of an object type gives "Supplier_ID"; the top template node with ExchangeName
      /// "PRODUCT" gives "PRODUCT_ID"; a plain Supplier &gt; Name gives "Supplier_Name".
      /// </summary>
      private string GetCSVFields(XmlNode node)
      {
          string csvFields = (string)StaticFunctions.GetAttributeValue(node, IMPORTFIELD, typeof(string), string.Empty);
          if (csvFields == string.Empty)
          {
              if (IsISObjectType(GetPropertyName(string.Empty, node)))
              {
                  csvFields = GetCSVName(string.Empty, node);
                  csvFields = (csvFields == string.Empty) ? _Data.ExchangeName + "_ID" : csvFields + "_ID";
              }
              else
              {
                  csvFields = GetCSVName(string.Empty, node);
              }
          }
          return csvFields;

      }

		/// <summary>
		/// Case-insensitive search by upper-casing both sides; returns the first matching column
		/// index or -1.
		/// </summary>
		private int FindColumn(string Name)
		{
			for (int i = 0; i < _Source.Length; i++)
			{
				if (_Source[i].ToUpper() == Name.ToUpper())
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Adds one Bind for each ';'-separated name that matches a file column, labelled with the
		/// TreeName attribute or the node name. Example: IMPORTFIELD "EAN;CODE" with columns CODE,
		/// NAME, EAN adds binds to indexes 2 and 0. Child nodes then go through
		/// AssignTreeToCSVList, which applies the disabled and language filters before recursing
		/// back here.
		/// </summary>
		private void CheckMappedColumns(XmlNode node)
		{
			string csvFields = GetCSVFields(node);
         string[] listFields = (string[])csvFields.Split(';');
			string[] bindstring = (string[])Array.CreateInstance(typeof(string), listFields.Length);
			string displayName = (string)StaticFunctions.GetAttributeValue(node, "TreeName", typeof(string), node.Name);
			bool autoImport = (bool)StaticFunctions.GetAttributeValue(node, IMPORTENABLED, typeof(bool), true);
			bool referImport = (bool)StaticFunctions.GetAttributeValue(node, IMPORTENABLED, typeof(bool), true);

			//vazby na sloupce
			Bind bind;
			int idx;
			for (int iterator = 0; iterator < listFields.Length; iterator++)
			{
				if (autoImport && (idx = FindColumn(listFields[iterator])) > -1)
				{
					bind = new Bind(node, idx);
					bind.XmlName = displayName;
					AssignParentToBind(bind);
					Binds.Add(bind);
				}
			}

			//iterace treenodes
			foreach (XmlNode subnode in node)
			{
				AssignTreeToCSVList(subnode);
			}
		}

      /// <summary>
      /// TreeLangSelect "all" is shown only when the templates are not limited to one language,
      /// "one" only when they are, and a missing or other value always; the comparison ignores
      /// case.
      /// </summary>
      private bool NodeIsEnabledForLang(XmlNode node)
      {
          string nodeLangSetting = (string)StaticFunctions.GetAttributeValue(node, "TreeLangSelect", typeof(string), string.Empty);


          switch (nodeLangSetting.ToLower())
          {
              case "all" :
                  return !this.exchangeTemplates.OnlyForOneLang.Value;
              case "one" :
                  return this.exchangeTemplates.OnlyForOneLang.Value;
              default:
                  return true;
          }
          


      }

		/// <summary>
		/// Replaces RootNode with a new tree built from the template node and the current column
		/// names; earlier binds on the old tree are dropped with it.
		/// </summary>
		private void AssignTreeToCSVListEx(XmlNode node)
		{
         this.RootNode = new CSVRootNode(node, InstanceInfo.Infrastructure.BusinessCore, this._Source, true);
		}

      /// <summary>
      /// Ignores its argument and empties every column's Nodes list; it must run before
      /// RefreshBinds(CSVNode), otherwise nodes would be added to the lists twice.
      /// </summary>
      private void ClearBinds(CSVNode node)
      {
          //Clear
          for (int cf = 0; cf < CSVFields.Length; cf++)
          {
              CSVFields[cf].Nodes.Clear();
          }
      }

      /// <summary>
      /// Depth-first walk; each node that has a Bind is added to the Nodes list of the column at
      /// Bind.ListIndex. A node carries one Bind, so it lands in at most one list, while one column
      /// may collect several nodes.
      /// </summary>
      private void RefreshBinds(CSVNode node)
      {
          if (node.Bind != null)
          {
              CSVFields[node.Bind.ListIndex].Nodes.Add(node);
          }
          foreach (CSVNode subNode in node.ChildNodes)
          {
              RefreshBinds(subNode);
          }
      }

		/// <summary>
		/// When a node is disabled or excluded by the language filter, its whole subtree is skipped
		/// too, because recursion into children happens only inside CheckMappedColumns.
		/// </summary>
		private void AssignTreeToCSVList(System.Xml.XmlNode node)
		{
			if (!(bool)StaticFunctions.GetAttributeValue(node, "TreeDisabled", typeof(bool), false))
			{
                if (NodeIsEnabledForLang(node))
                {
                    //kontrola sloupcu pro import
                    CheckMappedColumns(node);
                }
			}
		}

		/// <summary>
		/// Adds the node and then its descendants in pre-order, so the combo shows the tree
		/// flattened in document order.
		/// </summary>
		private void AssignNode(CSVNode node, DataGridViewComboBoxColumn column)
		{
			column.Items.Add(node);
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				AssignNode(node.ChildNodes[i], column);
			}
		}

      /// <summary>
      /// The standard redraw after any change to binds on the tree: it rebuilds every column's
      /// Nodes list, then Refresh makes the virtual-mode grid ask CellValueNeeded again for the
      /// visible cells.
      /// </summary>
      private void RefreshBindsEx()
      {
          ClearBinds(this.RootNode);
          RefreshBinds(this.RootNode);
          this.dgwCSVImport.Refresh();

      }
      /// <summary>
      /// Writes cells directly from the Binds list while eventsdisabled is set; the finally block
      /// clears the flag even on an exception. Every row is first reset, then each bind whose
      /// parent is not already imported adds its name to its row, ticks the row and shows the link
      /// image for refer binds. Example: binds "Name" and "Code" on row 0 give "Name, Code".
      /// </summary>
      private void RefreshBinds()
      {
          eventsdisabled = true;
          try
          {
              //první krok... vyčištění sloupců
              for (int cf = 0; cf < dgwCSVImport.Rows.Count; cf++)
              {
                  dgwCSVImport.Rows[cf].Cells[DEST_COLUMN].Value = string.Empty;
                  dgwCSVImport.Rows[cf].Cells[IMPORTENABLED_COLUMN].Value = false;
                  ((DataGridViewImageCell)dgwCSVImport.Rows[cf].Cells[REFER_COLUMN]).Value = Resources.trensparent;
              }

              //druhý krok .. přiřazení každé binds jeho sloupci
              String strValue;
              for (int i = 0; i < Binds.Count; i++)
              {
                  if (!Binds[i].ParentNode.AlreadyImport)
                  {
                      // ToString on the cell value relies on the first step having set every
                      // destination cell to the empty string.
                      strValue = dgwCSVImport.Rows[Binds[i].ListIndex].Cells[DEST_COLUMN].Value.ToString();
                      if ( strValue != null & strValue != string.Empty)
                          strValue = strValue + ", " + Binds[i].XmlName;
                      else
                          strValue = Binds[i].XmlName;
                      dgwCSVImport.Rows[Binds[i].ListIndex].Cells[DEST_COLUMN].Value = strValue;
                      dgwCSVImport.Rows[Binds[i].ListIndex].Cells[IMPORTENABLED_COLUMN].Value = true;
                      if (Binds[i].IsRefer)
                      {
                          ((DataGridViewImageCell)dgwCSVImport.Rows[Binds[i].ListIndex].Cells[REFER_COLUMN]).Value = Resources.link;
                      }
                  }
              }
          }
          finally
          {
              eventsdisabled = false;
          }
      }

		/// <summary>
		/// Matching binds are collected first and removed afterwards, because removing inside the
		/// index loop would shift the later items and skip the one after each removal.
		/// </summary>
		private void DeleteBinds(int RowIndex)
		{
			//remove all binds
			List<Bind> deleteBinds = new List<Bind>();
			for (int i = 0; i < Binds.Count; i++)
			{
				if (Binds[i].ListIndex == RowIndex)
					deleteBinds.Add(Binds[i]);
			}

			for (int i = 0; i < deleteBinds.Count; i++)
				Binds.Remove(deleteBinds[i]);
		}


		/// <summary>
		/// Opens the schema dialog for one row with the selected template, the row's source label,
		/// the current Binds, the column names and the import type. Only on OK are Binds replaced
		/// by the dialog's SavedBinds and the grid redrawn; on Cancel everything stays as it was.
		/// </summary>
		private void ShowTreeForm(int RowID)
		{
			ImportSchemaForm impForm = new ImportSchemaForm();
			impForm.ExchangeTemplates = exchangeTemplates;
			impForm.SelectedEntry = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
			impForm.SelSourceIndx = RowID;
			// Reading the source cell requires LoadConfig to have filled it for this row.
			impForm.SelSourceLabel = dgwCSVImport.Rows[RowID].Cells[SOURCE_COLUMN].Value.ToString();
			impForm.Binds = Binds;
			impForm.SourceCSV = _Source;
			impForm.ImportType = _ImportType;
			if (impForm.ShowDialog(this.ParentForm) == DialogResult.OK)
			{
				this.Binds = impForm.SavedBinds;				
				RefreshBinds();
			}
		}

		/// <summary>
		/// Always reports success with a null parent node.
		/// </summary>
		private bool CheckBinds(out XmlNode ParentNode)
		{
			ParentNode = null;
			return true;
		}

      /// <summary>
      /// Recursively visits every descendant and adds those whose resolved property type derives
      /// from ISObjectBase. Entries are appended and the list is not cleared here, and an
      /// unresolvable node name lets EPropertyNotFound escape from GetPropertyType.
      /// </summary>
      private void ReadParentNodes(XmlNode ParentElement)
      {
          Type isParentType; 
          foreach (XmlNode childNode in ParentElement.ChildNodes)
          {
              isParentType = GetPropertyType(ImportType, GetPropertyName(string.Empty, childNode));
              if (StaticFunctions.IsAncestorType(isParentType, typeof(ISObjectBase)))
              {
                  _ParentNodes.Add(childNode);
              }
              ReadParentNodes(childNode);
          }
      }

		private void AssignParentToBind(Bind bind)
		{
		}

		private void AssignParentToBind(Bind bind, XmlNode ParentNode)
		{
		}

      /// <summary>
      /// For each parent node, the reference node is the parent itself when SELECTEDREFERFIELD is
      /// empty, otherwise the dotted path turned into an XPath relative to the parent, e.g.
      /// "Supplier.Code" becomes "Supplier/Code". The first bind whose node is that same XmlNode
      /// object is marked as refer; a missing node leaves all binds untouched.
      /// </summary>
      private void FindDefaultReferBind()
      {
          string fieldName = string.Empty;
          XmlNode referNode;
          for (int i = 0; i <  _ParentNodes.Count ; i++)
          {
              fieldName = (string)StaticFunctions.GetAttributeValue(_ParentNodes[i], SELECTEDREFERFIELD, typeof(string), string.Empty);
              if (fieldName == string.Empty)
                  referNode = _ParentNodes[i];
              else
              {
                  fieldName = fieldName.Replace(".", "/");
                  referNode = _ParentNodes[i].SelectSingleNode(fieldName);
              }

              if (referNode != null)
              {
                  for (int j = 0; j < Binds.Count ; j++)
                  {
                      if (Binds[j].Node == referNode)
                      {
                          Binds[j].IsRefer = true;
                          break;
                      }
                  }
              }
          }
      }

      /// <summary>
      /// Returns the name unchanged.
      /// </summary>
      private string UpdateTemplete(XmlDocument doc, string name)
      {
          return name;
      }

		private string CreateNewTemplete(XmlDocument doc, string name)
		{
			XmlNode OutNode = null;
			return CreateNewTemplete(doc, name, out OutNode);
		}

		/// <summary>
		/// The GUID "N" format gives 32 hex digits without hyphens; the leading "A" keeps the
		/// result a valid XML element name, since a GUID may begin with a digit. The same naming is
		/// used wherever a template node is written.
		/// </summary>
		private string CreateNewTemplete(XmlDocument doc, string name, out XmlNode OutNode)
		{
			XmlNode ImportNodes = (XmlNode)doc.CreateElement("A" + Guid.NewGuid().ToString("N"));
			string retval = ImportNodes.Name;
			OutNode = null;
			return retval;
		}
		/// <summary>
		/// Compares by object reference and returns the first bind for the node, or null.
		/// </summary>
		private Bind FindBind(XmlNode node)
		{
			for (int i = 0; i < Binds.Count; i++)
			{
				if (Binds[i].Node == node)
					return Binds[i];
			}
			return null;

		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		private Bind FindParentBind(XmlNode ParentNode)
		{
			return null;
		}

		/// <summary>
		/// Appends each ancestor after the name collected so far, so the result runs from child to
		/// parent and includes ParentNode itself. Example: Name under Supplier under P gives
		/// "Name", then "Name.Supplier", then "Name.Supplier.P". If ParentNode is not an ancestor,
		/// the walk continues up to the document node.
		/// </summary>
		private void GetPropertyNameFromXml(XmlNode childNode, XmlNode ParentNode, ref string Result)
		{
			Result = (Result == string.Empty) ? childNode.Name : Result + "." + childNode.Name;
			if (childNode != ParentNode && childNode.ParentNode != null)
				GetPropertyNameFromXml(childNode.ParentNode, ParentNode, ref Result);

		}

		private void AddChildNodes(XmlNode ParentNode, XmlNode ParentOriginalNode)
		{
		}

		/// <summary>
		/// A null Value removes an existing attribute; a non-null Value creates the attribute when
		/// missing or overwrites it when present. With no attribute and a null Value nothing
		/// happens.
		/// </summary>
		private void SetAttributeValue(System.Xml.XmlNode node, string Name, string Value)
		{
			XmlAttribute attr = (XmlAttribute)node.Attributes.GetNamedItem(Name);
			if (attr != null && Value == null)
			{
				node.Attributes.Remove(attr);
			}
			if (attr == null && Value != null)
			{
				attr = node.OwnerDocument.CreateAttribute(Name);
				attr.Value = Value;
				node.Attributes.Append(attr);
			}

			if (attr != null && Value != null)
				attr.Value = Value;
		}

		private void EditdNodes(XmlNode ParentNode)
		{
		}

		/// <summary>
		/// Runs only with a template selected. It builds a new document with an EXPORT root, writes
		/// the tree under the template key, records the import file name and stores the document as
		/// ImportCSVSchema; ValidateForm calls it after the tree passes CheckNode.
		/// </summary>
		public void FillData()
		{
			if (cbTemplates.SelectedItem != null)
			{
				ExchangeTemplates.MyDictEntry selNode = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
                XmlDocument ResultDoc = new XmlDocument();
                //zalozeni dokumentu
                XmlDeclaration xmldecl = ResultDoc.CreateXmlDeclaration("1.0", "windows-1250", null);
                ResultDoc.AppendChild(ResultDoc.CreateElement("EXPORT"));
                ResultDoc.InsertBefore(xmldecl, ResultDoc.DocumentElement);


                 XmlNode ImportNodes = RootNode.WriteXml(ResultDoc.DocumentElement, this._Source, selNode.Key);
                 ResultDoc.DocumentElement.AppendChild(ImportNodes);
                 
                 StaticFunctions.SetAttributeValue(ImportNodes, "ImportFile", this._Data.ImportFile);
                       
               this._Data.ImportCSVSchema = ResultDoc;
               // With SpecialConditions set on a PRODUCT import, a follow-up wizard page is kept
               // right after the current one; without it, any page inserted earlier is removed.
               // For other exchange names the inserted page is left as it is.
               bool specialconditions = (bool)StaticFunctions.GetAttributeValue(ImportNodes, "SpecialConditions", typeof(bool), false);
               string specialform = (string)StaticFunctions.GetAttributeValue(ImportNodes, "SpecialForm", typeof(string), string.Empty);
               if (specialconditions)
               {
                   if (this._Data.ExchangeName == "PRODUCT")
                   {
                       Type typeFormProduct;
                       object instance;
                       // First insertion: ProductImport when SpecialForm is empty, otherwise the
                       // named type; SpecialForm then records the inserted page's list index.
                       if (this.SpecialForm < 0)
                       {
                           if (specialform == string.Empty)
                           {

                               (this.ParentForm as WizzForm).wizList.Insert((this.ParentForm as WizzForm).Cursor + 1, new ProductImport());
                               this.SpecialForm = (this.ParentForm as WizzForm).Cursor + 1;
                           }
                           else
                           {
                               // GetType with throwOnError false and ignoreCase true returns null
                               // for an unknown name, so no page is added; the name is still
                               // stored below. Example: SpecialForm "X" looks up
                               // "Quaretix.InShop.Designer.Modules.Exchange.X", and the instance
                               // is used only if it implements IWizzardItem.
                               typeFormProduct = this.GetType().Assembly.GetType("Quaretix.InShop.Designer.Modules.Exchange." + specialform, false, true);
                               if (typeFormProduct != null)
                               {
                                   instance = Activator.CreateInstance(typeFormProduct);
                                   if (instance is IWizzardItem)
                                   {
                                       (this.ParentForm as WizzForm).wizList.Insert((this.ParentForm as WizzForm).Cursor + 1, instance as IWizzardItem);
                                       this.SpecialForm = (this.ParentForm as WizzForm).Cursor + 1;
                                   }
                               }

                           }
                           this._specialFormName = specialform;
                       }
                       else
                       {
                           // The page is replaced only when the SpecialForm name changed since the
                           // last call; the same name keeps the existing page.
                           if (this._specialFormName != specialform)
                           {
                               (this.ParentForm as WizzForm).wizList.RemoveAt(this.SpecialForm);                              
                               this.SpecialForm = -1;

                               if (specialform == string.Empty)
                               {

                                   (this.ParentForm as WizzForm).wizList.Insert((this.ParentForm as WizzForm).Cursor + 1, new ProductImport());
                                   this.SpecialForm = (this.ParentForm as WizzForm).Cursor + 1;
                               }
                               else
                               {
                                   typeFormProduct = this.GetType().Assembly.GetType("Quaretix.InShop.Designer.Modules.Exchange." + specialform, false, true);
                                   if (typeFormProduct != null)
                                   {
                                       instance = Activator.CreateInstance(typeFormProduct);
                                       if (instance is IWizzardItem)
                                       {
                                           (this.ParentForm as WizzForm).wizList.Insert((this.ParentForm as WizzForm).Cursor + 1, instance as IWizzardItem);
                                           this.SpecialForm = (this.ParentForm as WizzForm).Cursor + 1;
                                       }
                                   }

                               }
                               this._specialFormName = specialform;

                           }
                       }
                   }
               }
               else
                   if (this.SpecialForm > -1)
                       {
                           (this.ParentForm as WizzForm).wizList.RemoveAt(this.SpecialForm);
                           this.SpecialForm = -1;
                       }

			}
		}

      /// <summary>
      /// Returns true once the name is non-empty and differs, ignoring case, from every template in
      /// the combo; otherwise it asks for another name and checks that one again from the start.
      /// Cancel returns false. Example: with "Stock" present, typing "stock" prompts; entering
      /// "Stock 2" returns true and leaves "Stock 2" in stringID.
      /// </summary>
      private bool CheckDuplicityName(ref string stringID)
      {
          bool result = true;
          for (int i = 0; i < cbTemplates.Items.Count; i++)
          {
              if (((ExchangeTemplates.MyDictEntry)cbTemplates.Items[i]).Value.ToLower() == stringID.ToLower() || stringID == string.Empty)
              {
                  InputQueryForm inputQuery = new InputQueryForm();
                  inputQuery.Text = inputQuery.ThinPanel.Text = "Uložení nové šablony importu";
                  inputQuery.TopMost = true;
                  inputQuery.LabeledEdit.Text = stringID;
                  inputQuery.LabeledEdit.Tag = "nova šablona";
                  inputQuery.LabeledEdit.LabelText = "Šablona s vybraným názvem existuje!\nNázev šablony";
                  inputQuery.ButtonOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_OK);
                  inputQuery.ButtonCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
                  if (inputQuery.ShowDialog() == DialogResult.OK)
                  {
                      stringID = inputQuery.LabeledEdit.Text;
                      result = CheckDuplicityName(ref stringID);
                  }
                  else
                      result = false;
                  break;
              }
          }

          return result;
      }

      /// <summary>
      /// Copies RootNode by writing it into a fresh document under a random name and building a new
      /// tree from that XML, so the dialog edits separate node objects. Afterwards only the direct
      /// children of the root are matched by CSVName, and a child that has no Bind takes the
      /// original child's Bind object.
      /// </summary>
      private CSVRootNode CloneCSVNode()
      {
            XmlDocument ResultDoc = new XmlDocument();
            //zalozeni dokumentu
            XmlDeclaration xmldecl = ResultDoc.CreateXmlDeclaration("1.0", "windows-1250", null);
            ResultDoc.AppendChild(ResultDoc.CreateElement("EXPORT"));
            ResultDoc.InsertBefore(xmldecl, ResultDoc.DocumentElement);


            XmlNode ImportNodes = RootNode.WriteXml(ResultDoc.DocumentElement, this._Source, "A" + Guid.NewGuid().ToString("N"));
            ResultDoc.DocumentElement.AppendChild(ImportNodes);
            CSVRootNode retval = new CSVRootNode(ImportNodes, InstanceInfo.Infrastructure.BusinessCore, this._Source, false);
            foreach (CSVNode childrenNode in retval.ChildNodes)
            {
                foreach (CSVNode refNode in RootNode.ChildNodes)
                {
                    if (childrenNode.CSVName == refNode.CSVName)
                    {
                        if (childrenNode.Bind == null && refNode.Bind != null)
                        {
                            childrenNode.Bind = refNode.Bind;
                        }
                    }

                }
            }

            return retval;
      }

		/// <summary>
		/// Opens the column-definition dialog for one column on a cloned tree, restoring the saved
		/// size and position first. RootNode is replaced only on OK, but the grid is redrawn either
		/// way; the return value tells whether OK was chosen.
		/// </summary>
		private bool ShowEditForm(int index)
		{
			bool result = false;
			ImportColumnDef uc = new ImportColumnDef();
			uc.Owner = this.ParentForm;
			uc.SelCSVField = CSVFields[index];
         uc.RootNode = CloneCSVNode();  
			uc.CSVFields = CSVFields;
			uc.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.CSVMapping_tvwFields_ChangeNodeCaption);

         try
         {
             // The stored value has the form "width;height", e.g. "800;600"; a part that does not
             // parse becomes 0. Any exception in this block is logged and skips the rest of it,
             // including attaching the handlers that save size and position.
             object formSize = InstanceInfo.Infrastructure.SQLConfig.ReadValue(
                 string.Format(CONFIG_IMPORT_SECTION_NAME, this.GetType().Name),
                 string.Format(CONFIG_IMPORT_SIZE_COMPUTER_USER, Environment.MachineName, Environment.UserName));
             if (formSize != null)
             {
                 string[] size = formSize.ToString().Split(';');
                 int i = 0;
                 int j = 0;
                 int.TryParse(size[0], out i);
                 int.TryParse(size[1], out j);

                 uc.Width = i;
                 uc.Height = j;
             }

             object formLocation = InstanceInfo.Infrastructure.SQLConfig.ReadValue(
                 string.Format(CONFIG_IMPORT_SECTION_NAME, this.GetType().Name),
                 string.Format(CONFIG_IMPORT_LOCATION_COMPUTER_USER, Environment.MachineName, Environment.UserName));
             if (formLocation != null)
             {
                 // Manual start position is needed so the restored Left and Top are used instead
                 // of the default placement.
                 uc.StartPosition = FormStartPosition.Manual;
                 string[] position = formLocation.ToString().Split(';');
                 int i = 0;
                 int j = 0;
                 int.TryParse(position[0], out i);
                 int.TryParse(position[1], out j);

                 uc.Left = i;
                 uc.Top = j;
             }
             // The handlers are attached only after size and position are restored, so restoring
             // them does not immediately write the same values back.
             uc.SizeChanged += new EventHandler(form_SizeChanged);
             uc.LocationChanged += new EventHandler(form_LocationChanged);
         }
         catch (Exception ex)
         {
             ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure, "LOG - nelze nasatvit velikost nebo pozici okna");          
         }

         if (uc.ShowDialog(this.ParentForm) == DialogResult.OK)
         {
             this.RootNode = uc.RootNode;
             result = true;
         }
         RefreshBindsEx();

			return result;
		}

      /// <summary>
      /// Makes selNode the single reference node of its parent. The parent's ReferField becomes the
      /// column name of the row stored in cmdGridFields.Tag by cmsGrid_Opening, and the previous
      /// reference node loses IsRefer. Both selNode and the previous reference node must have a
      /// Bind.
      /// </summary>
      private void CheckAsReferField(CSVNode selNode)
      {
          selNode.ParentNode.ReferField = CSVFields[(int)cmdGridFields.Tag].ColumnName;
          if (selNode.ParentNode.ReferNode != null)
          {
              selNode.ParentNode.ReferNode.Bind.IsRefer = false;
          }
          
          selNode.ParentNode.ReferNode = selNode;
          selNode.Bind.IsRefer = true;
      }

      /// <summary>
      /// Clears the parent's reference field and node and drops IsRefer on both the old reference
      /// node and selNode.
      /// </summary>
      private void UnCheckAsReferField(CSVNode selNode)
      {
          selNode.ParentNode.ReferField = null;
          if (selNode.ParentNode.ReferNode != null)
          {
              selNode.ParentNode.ReferNode.Bind.IsRefer = false;
          }

          selNode.ParentNode.ReferNode = null;
          selNode.Bind.IsRefer = false;
      }

      /// <summary>
      /// Adds one checkable "use as reference field" item per distinct parent of the nodes bound to
      /// this column, keyed by the parent's lower-cased XML element name, so parents with the same
      /// element name share one item. An item is pre-checked when any of those nodes is a refer
      /// bind; disabledcmsGrid keeps that from reaching item_CheckStateChanged.
      /// </summary>
      private void AddReferenced(CSVField SelectedField)
      {
          disabledcmsGrid = true;
          Hashtable hash = new Hashtable();
          ToolStripMenuItem item = null;
          foreach (CSVNode node in SelectedField.Nodes)
          {
              item = null;
              if (!hash.ContainsKey(node.ParentNode.XmlNode.Name.ToLower()))
              {
                  item = new ToolStripMenuItem();
                  item.CheckOnClick = true;
                  item.CheckedChanged += new EventHandler(item_CheckStateChanged);
                  item.Text = string.Format(referFieldFormat, node.ParentNode.DisplayName);
                  item.Tag = node.ParentNode;
                  cmsGrid.Items.Add(item);
                  hash.Add(node.ParentNode.XmlNode.Name.ToLower(), item);
                  cmsGrid.Invalidate();
              }
              else
                  item = (ToolStripMenuItem)hash[node.ParentNode.XmlNode.Name.ToLower()];

              if (node.Bind.IsRefer)
                  item.Checked = true;
          }
          disabledcmsGrid = false;
      }


      /// <summary>
      /// Builds the parameter submenu from the tree. The root is called with ShowNode false, so
      /// only its children are listed. NORMAL nodes become checkable leaves, ticked when bound to
      /// this column; other kinds become submenus holding their children. Disabled nodes are
      /// skipped together with their subtrees.
      /// </summary>
      private void AddNodeToList(CSVNode Node, ToolStripDropDownItem item, bool ShowNode,  CSVField SelectedField)
      {
          if (!ShowNode)
          {
              for (int i = 0; i < Node.ChildNodes.Count; i++)
                  AddNodeToList(Node.ChildNodes[i], item, true, SelectedField);
          }
          else
          {
              if ((Node.ItemTypeEnum == CSVNode.EnumObjectType.NORMAL))
              {
                  if (!Node.TreeDisabled)
                  {
                      ToolStripMenuItem itm = new ToolStripMenuItem();
                      itm.CheckOnClick = true;
                      itm.CheckedChanged += new EventHandler(itm_CheckedChanged);
                      itm.Text = Node.DisplayName;
                      item.DropDownItems.Add(itm);
                      // The flag stops itm_CheckedChanged from turning this pre-check into a new
                      // bind.
                      disabledcmsGrid = true;
                      if (SelectedField != null && Node.Bind != null)
                          itm.Checked = (Node.Bind.ListIndex == SelectedField.FieldIndex);
                      disabledcmsGrid = false;
                      itm.Tag = Node;
                  }

              }
              else
              {
                  if (!Node.TreeDisabled)
                  {
                      ToolStripMenuItem subitem = new ToolStripMenuItem();
                      subitem.Text = Node.DisplayName;
                      subitem.Overflow = ToolStripItemOverflow.AsNeeded;
                      subitem.Tag = Node;
                      item.DropDownItems.Add(subitem);
                      for (int i = 0; i < Node.ChildNodes.Count; i++)
                          AddNodeToList(Node.ChildNodes[i], subitem, true, SelectedField);
                  }
              }
          }
      }

      /// <summary>
      /// Reads the template config only when DataChanged is set, then looks up the template element
      /// by its key as an element name directly under the document element. When found, RootNode is
      /// rebuilt from it; when not, the previous tree stays. Built-in templates cannot be deleted
      /// or overwritten, so those buttons are disabled.
      /// </summary>
      private void cbTemplates_SelectedIndexChanged(object sender, EventArgs e)
      {
          if (cbTemplates.SelectedItem != null)
          {
              ExchangeTemplates.MyDictEntry selNode = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;

              if (this.DataChanged)
              {

                  this.exchangeTemplates.ReadXmlConfig(false);
                  DataChanged = false;
              }

              XmlNode curNode = exchangeTemplates.Document.DocumentElement.SelectSingleNode(selNode.Key.ToString());

              if (curNode != null)
              {
                  AssignTreeToCSVListEx(curNode);
              }
              RefreshBindsEx();


              dgwCSVImport.Refresh();

              btnDeleteSchema.Enabled = !selNode.BuiltIn;
              btnSaveSchema.Enabled = !selNode.BuiltIn;
          }
      }

      /// <summary>
      /// Only the button column opens the schema dialog; the checkbox column is handled through the
      /// content-click and value-changed handlers.
      /// </summary>
      private void dgwCSVImport_CellClick(object sender, DataGridViewCellEventArgs e)
      {
          bool openForm = false;
          switch (e.ColumnIndex)
          {
              case IMPORTENABLED_COLUMN:
                  break;
              case BUTTON_COLUMN:
                  openForm = true;
                  break;
          }

          if (openForm)
          {

              ShowTreeForm(e.RowIndex);
          }
      }

      /// <summary>
      /// A checkbox cell's new value is not committed until the cell is left; CommitEdit pushes it
      /// now so the value-changed handler runs at once, and isClick marks that change as coming
      /// from the user.
      /// </summary>
      private void dgwCSVImport_CellContentClick(object sender, DataGridViewCellEventArgs e)
      {
          switch (e.ColumnIndex)
          {
              case IMPORTENABLED_COLUMN:
                  isClick = true;
                  dgwCSVImport.CommitEdit(DataGridViewDataErrorContexts.Commit);
                  break;
          }
      }

      /// <summary>
      /// A ticked checkbox opens the schema dialog for the row; an unticked one removes all binds
      /// of that row and redraws. A null cell value counts as unticked.
      /// </summary>
      private void dgwCSVImport_CellValueChanged(object sender, DataGridViewCellEventArgs e)
      {

          switch (e.ColumnIndex)
          {
              case IMPORTENABLED_COLUMN:
                  if (isClick)
                  {
                      bool val = dgwCSVImport.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null && (bool)dgwCSVImport.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                      isClick = false;
                      if (val)
                          ShowTreeForm(e.RowIndex);
                      else
                      {
                          DeleteBinds(e.RowIndex);
                          RefreshBinds();
                      }

                  }
                  break;
          }
      }

      /// <summary>
      /// Only user templates are removed: the element whose name equals the selected key is taken
      /// out of the user's own schema document, which is then written back.
      /// </summary>
      private void btnDeleteSchema_Click(object sender, EventArgs e)
      {
          if (cbTemplates.SelectedItem != null)
          {
              ExchangeTemplates.MyDictEntry selNode = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
              if (!selNode.BuiltIn)
              {
                  XmlDocument docs = exchangeTemplates.ReadOwnSchemas();
                  foreach (XmlNode itm in docs.DocumentElement.ChildNodes)
                  {
                      if (selNode.Key == itm.Name)
                      {
                          docs.DocumentElement.RemoveChild(itm);
                      }
                  }
                  exchangeTemplates.WriteOwnSchemas(docs, string.Empty);
              }
          }
      }

      /// <summary>
      /// Overwrites a user template: the tree is written under a new random element name keeping
      /// the template's display name, the first element with the old key is removed and the new one
      /// appended. DataChanged is set even for built-in templates, where nothing is written, so the
      /// next selection re-reads the config.
      /// </summary>
      private void btnSaveSchema_Click(object sender, EventArgs e)
      {
          if (cbTemplates.SelectedItem != null)
          {
              ExchangeTemplates.MyDictEntry selNode = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
              XmlDocument docs = exchangeTemplates.ReadOwnSchemas();
              if (!selNode.BuiltIn)
              {
                  XmlNode templateNode = this.RootNode.WriteXml(docs.DocumentElement, this._Source, "A" + Guid.NewGuid().ToString("N"), selNode.Value);
                  foreach (XmlNode itm in docs.DocumentElement.ChildNodes)
                  {
                      if (selNode.Key == itm.Name)
                      {
                          docs.DocumentElement.RemoveChild(itm);
                          break;
                      }
                  }
                  docs.DocumentElement.AppendChild(templateNode);
                  exchangeTemplates.WriteOwnSchemas(docs, templateNode.Name);
              }
              DataChanged = true;
          }
      }

      /// <summary>
      /// Virtual mode: every displayed cell is computed from CSVFields, with the row index used as
      /// the column index. The refer column shows the link image when any bound node's bind is a
      /// refer; the checkbox is ticked when at least one bound node is not already imported, so a
      /// column with no nodes shows unticked. Nothing is supplied while CSVFields is null.
      /// </summary>
      private void dgwCSVImport_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
      {
          if (CSVFields != null)
          {
              bool isReferencedField;
              switch (e.ColumnIndex)
              {

                  case REFER_COLUMN:
                      //dotaz zda je parametr pouzity jako refer
                      isReferencedField = false;
                      for (int i = 0; i < CSVFields[e.RowIndex].Nodes.Count; i++)
                      {
                          if (CSVFields[e.RowIndex].Nodes[i].Bind != null)
                          {
                              if (CSVFields[e.RowIndex].Nodes[i].Bind.IsRefer)
                              {
                                  isReferencedField = true;
                                  break;
                              }
                          }

                      }
                      e.Value = isReferencedField ? Resources.link : Resources.trensparent;
                      break;
                  case SOURCE_COLUMN:
                      e.Value = CSVFields[e.RowIndex].DisplayName;
                      break;
                  case DEST_COLUMN:
                      e.Value = CSVFields[e.RowIndex].DisplayDestinationText;
                      break;
                  case IMPORTENABLED_COLUMN:
                      bool val = false;
                      for (int i = 0; i < CSVFields[e.RowIndex].Nodes.Count; i++)
                      {
                          if (!CSVFields[e.RowIndex].Nodes[i].AlreadyImport)
                          {
                              val = true;
                              break;
                          }
                      }
                      e.Value = val;
                      break;
                  case BUTTON_COLUMN:
                      e.Value = ">>";
                      break;
              }
          }
      }

      /// <summary>
      /// Save as: asks for a name, checks it for duplicates, then appends the tree as a new
      /// template element with a random element name and the chosen display name. When the
      /// own-schema document is still empty, it first gets a declaration and an EXPORT root.
      /// </summary>
      private void button1_Click(object sender, EventArgs e)
      {
          InputQueryForm inputQuery = new InputQueryForm();
          inputQuery.Text = inputQuery.ThinPanel.Text = "Uložení nové šablony importu";
          inputQuery.LabeledEdit.Text = "nova šablona";
          inputQuery.LabeledEdit.Tag = "nova šablona";
          inputQuery.TopMost = true;
          inputQuery.LabeledEdit.LabelText = "zadejte název nové šablony";
          inputQuery.ButtonOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_OK);
          inputQuery.ButtonCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
          if (inputQuery.ShowDialog() == DialogResult.OK)
          {
              //xml import schema
              string stringID = inputQuery.LabeledEdit.Text;
              if (CheckDuplicityName(ref stringID))
              {
                  XmlDocument docs = exchangeTemplates.ReadOwnSchemas();
                  if (docs.DocumentElement == null)
                  {
                      XmlDeclaration xmldecl = docs.CreateXmlDeclaration("1.0", "windows-1250", null);
                      docs.AppendChild(docs.CreateElement("EXPORT"));
                      docs.InsertBefore(xmldecl, docs.DocumentElement);
                  }
                  XmlNode templateNode;
                  templateNode = this.RootNode.WriteXml(docs.DocumentElement, this._Source, "A" + Guid.NewGuid().ToString("N"), stringID);
                  docs.DocumentElement.AppendChild(templateNode);
                  exchangeTemplates.WriteOwnSchemas(docs, templateNode.Name);
              }
          }
      }

      /// <summary>
      /// Stores the dialog position as "x;y", e.g. "120;80", under the machine and user key on
      /// every move; a failed write is only logged, so the dialog keeps working.
      /// </summary>
      private void form_LocationChanged(Object sender, EventArgs e)
      {
          try
          {
              string value = (sender as ImportColumnDef).Location.X + ";" + (sender as ImportColumnDef).Location.Y;
              InstanceInfo.Infrastructure.SQLConfig.WriteValue(
                  string.Format(CONFIG_IMPORT_SECTION_NAME, this.GetType().Name),
                  string.Format(CONFIG_IMPORT_LOCATION_COMPUTER_USER, Environment.MachineName, Environment.UserName), value);

          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }

      }
      /// <summary>
      /// Stores the dialog size as "width;height", the same format ShowEditForm parses back into
      /// Width and Height.
      /// </summary>
      private void form_SizeChanged(Object sender, EventArgs e)
      {
          try
          {
              string value = (sender as ImportColumnDef).Size.Width + ";" + (sender as ImportColumnDef).Size.Height;
              InstanceInfo.Infrastructure.SQLConfig.WriteValue(
                  string.Format(CONFIG_IMPORT_SECTION_NAME, this.GetType().Name), 
                  string.Format(CONFIG_IMPORT_SIZE_COMPUTER_USER, Environment.MachineName, Environment.UserName), value);

          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }

      }

      /// <summary>
      /// InitializeComponent subscribes this handler, so removing it also means removing that
      /// subscription.
      /// </summary>
      private void dgwCSVImport_CellValueChanged_1(object sender, DataGridViewCellEventArgs e)
      {

          
      }

      private void dgwCSVImport_CurrentCellDirtyStateChanged(object sender, EventArgs e)
      {
         
      }

		/// <summary>
		/// After the checkbox cell leaves edit mode, the grid is redrawn from the tree so the
		/// checkbox shows what CellValueNeeded derives from the binds.
		/// </summary>
		private void dgwCSVImport_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == IMPORTENABLED_COLUMN)
			{
				RefreshBindsEx();
			}
		}

      private void dgwCSVImport_CurrentCellChanged(object sender, EventArgs e)
      {

      }

      private void dgwCSVImport_CellClick_1(object sender, DataGridViewCellEventArgs e)
      {

      }

      /// <summary>
      /// Handles the "compare by parameter" subitems built by item_CheckStateChanged: checking one
      /// makes its node the parent's reference field, unchecking clears it; the grid is then
      /// redrawn. It does nothing while disabledcmsGrid is set.
      /// </summary>
      private void subitem_CheckedChanged(object sender, EventArgs e)
      {
          if (!disabledcmsGrid)
          {
              if (sender is ToolStripMenuItem)
              {
                  CSVNode selNode = (sender as ToolStripMenuItem).Tag as CSVNode;
                  if ((sender as ToolStripMenuItem).Checked)
                  {
                      CheckAsReferField(selNode);
                  }
                  else
                  {
                      UnCheckAsReferField(selNode);
                  }
              }
              RefreshBindsEx();
          }
      }

      /// <summary>
      /// Handles the "use as reference field" items added by AddReferenced. It collects the nodes
      /// bound to the current column whose parent is the item's parent node. With exactly one, that
      /// node is set or cleared directly; otherwise a submenu lists the candidates. Example: column
      /// CODE bound to both Supplier.Code and Supplier.Ean gives two subitems. Exceptions are
      /// logged.
      /// </summary>
      private void item_CheckStateChanged(object sender, EventArgs e)
      {

          try
          {
              if (!disabledcmsGrid)
              {
                  if (sender is ToolStripMenuItem)
                  {
                      List<CSVNode> nodes = new List<CSVNode>();
                      // The row was stored in cmdGridFields.Tag when the context menu opened.
                      CSVField currentfield = CSVFields[(int)cmdGridFields.Tag];
                      if ((sender as ToolStripMenuItem).Tag != null && (sender as ToolStripMenuItem).Tag is CSVNode)
                      {
                          if ((sender as ToolStripMenuItem).Checked)
                          {
                              for (int i = 0; i < currentfield.Nodes.Count; i++)
                              {
                                  if (currentfield.Nodes[i].ParentNode == (sender as ToolStripMenuItem).Tag as CSVNode)
                                  {
                                      nodes.Add(currentfield.Nodes[i]);
                                  }
                              }
                              if (nodes.Count == 1)
                              {
                                  CheckAsReferField(nodes[0]);
                              }
                              else
                              {
                                  (sender as ToolStripMenuItem).DropDownItems.Clear();
                                  (sender as ToolStripMenuItem).DropDownDirection = ToolStripDropDownDirection.BelowRight;
                                  for (int i = 0; i < nodes.Count; i++)
                                  {
                                      ToolStripMenuItem itm = new ToolStripMenuItem();
                                      itm.Text = string.Format(compareByParameterFormat, nodes[i].DisplayName);
                                      itm.Tag = nodes[i];
                                      itm.CheckOnClick = true;
                                      (sender as ToolStripMenuItem).DropDownItems.Add(itm);
                                      itm.CheckedChanged += new EventHandler(subitem_CheckedChanged);
                                      (sender as ToolStripMenuItem).ShowDropDown();
                                  }
                              }

                          }
                          else
                          {
                              for (int i = 0; i < currentfield.Nodes.Count; i++)
                              {
                                  if (currentfield.Nodes[i].ParentNode == (sender as ToolStripMenuItem).Tag as CSVNode)
                                  {
                                      nodes.Add(currentfield.Nodes[i]);
                                  }
                              }
                              if (nodes.Count == 1)
                              {
                                  UnCheckAsReferField(nodes[0]);
                              }
                              else
                              {
                                  (sender as ToolStripMenuItem).DropDownItems.Clear();
                                  (sender as ToolStripMenuItem).DropDownDirection = ToolStripDropDownDirection.BelowRight;
                                  for (int i = 0; i < nodes.Count; i++)
                                  {
                                      ToolStripMenuItem itm = new ToolStripMenuItem();
                                      itm.Text = string.Format(compareByParameterFormat, nodes[i].DisplayName);
                                      itm.Tag = nodes[i];
                                      // Checked is set before the handler is attached, so
                                      // pre-checking a subitem does not fire
                                      // subitem_CheckedChanged.
                                      itm.Checked = nodes[i].Bind.IsRefer;
                                      itm.CheckOnClick = true;
                                      (sender as ToolStripMenuItem).DropDownItems.Add(itm);
                                      itm.CheckedChanged += new EventHandler(subitem_CheckedChanged);
                                      (sender as ToolStripMenuItem).ShowDropDown();
                                  }
                              }
                          }
                      }



                  }
              }

          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);

          }
      }

      /// <summary>
      /// Header clicks (row -1) are ignored. The button column opens the column-definition dialog.
      /// On the checkbox column, a column with no bound nodes opens that dialog so a target can be
      /// chosen. A column that already has nodes is cleared instead: every node loses its Bind, and
      /// a node that was the reference also clears its parent's reference field and node.
      /// </summary>
      private void dgwCSVImport_CellContentClick_1(object sender, DataGridViewCellEventArgs e)
      {
          if (e.RowIndex > -1)
          {
              switch (e.ColumnIndex)
              {
                  case BUTTON_COLUMN:
                      ShowEditForm(e.RowIndex);
                      break;
                  case IMPORTENABLED_COLUMN:
                      CSVField field = CSVFields[e.RowIndex];
                      bool specialField = (field.Nodes.Count == 0);
                      if (specialField)
                      {
                          //musi se nastavit, ale naopak musi byt vybrana hodnota v node .. jako by se pouzil dvojity klik
                          this.ShowEditForm(e.RowIndex);

                          this.RefreshBindsEx();
                          // Moving the current cell away and back ends the checkbox cell's edit,
                          // so the grid shows the value CellValueNeeded computes from the binds.
                          dgwCSVImport.CurrentCell = dgwCSVImport[1, e.RowIndex];
                          dgwCSVImport.CurrentCell = dgwCSVImport[0, e.RowIndex];
                      }
                      else
                      {
                          for (int i = 0; i < field.Nodes.Count; i++)
                          {
                              if (field.Nodes[i].Bind != null && field.Nodes[i].Bind.IsRefer)
                              {
                                  field.Nodes[i].ParentNode.ReferField = null;
                                  field.Nodes[i].ParentNode.ReferNode = null;
                              }
                              field.Nodes[i].Bind = null;
                          }
                          this.RefreshBindsEx();
                      }

                      break;

              }
          }

      }

      /// <summary>
      /// Handles the parameter leaves built by AddNodeToList. Checking gives the node a new Bind to
      /// the row in cmdGridFields.Tag; a node holds one Bind, so this replaces any bind it had to
      /// another column. A CSVUniqueIDNode also becomes its parent's reference field. Unchecking
      /// removes the bind and, if it was the reference, the parent's reference data. The grid is
      /// then redrawn.
      /// </summary>
      private void itm_CheckedChanged(object sender, EventArgs e)
      {
          try
          {
              if (!disabledcmsGrid)
              {
                  DisableCloseMenu = true;
                  if (sender is ToolStripMenuItem)
                  {
                      if ((sender as ToolStripMenuItem).Tag != null && (sender as ToolStripMenuItem).Tag is CSVNode)
                      {
                          CSVNode selNode = (sender as ToolStripMenuItem).Tag as CSVNode;
                          if ((sender as ToolStripMenuItem).Checked)
                          {
                              selNode.Bind = new Bind(selNode.XmlNode, (int)cmdGridFields.Tag);
                              if (selNode is CSVUniqueIDNode)
                              {
                                  CheckAsReferField(selNode);
                              }
                          }
                          else
                          {
                              if (selNode.Bind != null)
                                  if (selNode.Bind.IsRefer)
                                  {
                                      selNode.ParentNode.ReferField = null;
                                      selNode.ParentNode.ReferNode = null;
                                  }
                              selNode.Bind = null;
                          }
                      }

                      RefreshBindsEx();


                  }
                  DisableCloseMenu = false;
              }
          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);

          }
      }



      private void dgwCSVImport_CellLeave(object sender, DataGridViewCellEventArgs e)
      {
      }


      /// <summary>
      /// For a user template, removes its element from the own-schema document; the document is
      /// then written back with a freshly generated "A"+GUID name and the config is marked for
      /// reload.
      /// </summary>
      private void button1_Click_1(object sender, EventArgs e)
      {
          try
          {
              if (cbTemplates.SelectedItem != null)
              {
                  ExchangeTemplates.MyDictEntry selNode = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
                  XmlDocument docs = this.exchangeTemplates.ReadOwnSchemas();
                  if (!selNode.BuiltIn)
                  {
                      foreach (XmlNode itm in docs.DocumentElement.ChildNodes)
                      {
                          if (selNode.Key == itm.Name)
                          {
                              docs.DocumentElement.RemoveChild(itm);
                              break;
                          }
                      }
                  }

                  string newTemplateName = CreateNewTemplete(docs, selNode.Value);
                  this.exchangeTemplates.WriteOwnSchemas(docs, newTemplateName);
                  DataChanged = true;
              }
          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }
      }

      /// <summary>
      /// When the menu becomes invisible, Close is called on it; any exception is logged.
      /// </summary>
      private void cmsGrid_VisibleChanged(object sender, EventArgs e)
      {
          try
          {
              if (cmsGrid.Visible)
              {
              }
              else
                  cmsGrid.Close();
          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }
      }


      /// <summary>
      /// Makes the clicked cell current on any mouse button, so the context menu's Opening handler,
      /// which reads CurrentCell, works on the row under the pointer rather than the previously
      /// selected one. Header cells (index -1) are ignored. On failure, the indexes and grid sizes
      /// are added to the log entry.
      /// </summary>
      private void dgwCSVImport_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
      {
          try
          {
              if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
                  dgwCSVImport.CurrentCell = dgwCSVImport[e.ColumnIndex, e.RowIndex];
          }
          catch (Exception ex)
          {
              string strValue = string.Empty;
              if (e != null)
              {
                  strValue = strValue + " e.ColumnIndex: " + e.ColumnIndex.ToString() + ", ";
                  strValue = strValue + " e.RowIndex: " + e.RowIndex.ToString() + ", ";
              }
              else
                  strValue = strValue + " 'e' bylo null, ";
              if (dgwCSVImport != null)
              {
                  strValue = strValue + " dgwCSVImport.ColumnCount: " + dgwCSVImport.ColumnCount.ToString() + ", ";
                  strValue = strValue + " dgwCSVImport.RowCount: " + dgwCSVImport.RowCount.ToString() + ". ";
              }
              else
                  strValue = strValue + " 'dgwCSVImport' bylo null, ";
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure, strValue);
          }

      }

      private void cmsGrid_Opened(object sender, EventArgs e)
      {

      }

      private void cmsLabel_EnabledChanged(object sender, EventArgs e)
      {

      }

      private void cmsLabel_Paint(object sender, PaintEventArgs e)
      {

      }

      private void cmsLabel_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {

      }

      private void cmsGrid_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {

      }

      /// <summary>
      /// Clicking an item cancels the close, so several parameters can be ticked in one go; any
      /// other close reason redraws the grid from the tree.
      /// </summary>
      private void cmsGrid_Closing(object sender, ToolStripDropDownClosingEventArgs e)
      {

          try
          {
              if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
              {
                  e.Cancel = true;
              }
              else
                  this.RefreshBindsEx();
          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }
      }

      /// <summary>
      /// Moves keyboard focus to the grid when the mouse rests over it; a failure is only logged.
      /// </summary>
      private void dgwCSVImport_MouseHover(object sender, EventArgs e)
      {
          try
          {
              (sender as DataGridView).Focus();
          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }

      }

      private void cmdGridFields_Click(object sender, EventArgs e)
      {

      }

      /// <summary>
      /// Rebuilds the menu each time it opens: clears the parameter submenu, removes every item
      /// after tsSep1 from the end backwards so indexes stay valid, stores the row in
      /// cmdGridFields.Tag for the item handlers, then adds the tree items, the reference items and
      /// the header text. Example: five items with the separator at index 2 removes indexes 4 and
      /// 3.
      /// </summary>
      private void cmsGrid_Opening(object sender, System.ComponentModel.CancelEventArgs e)
      {
          try
          {
              disabledcmsGrid = true;
              cmdGridFields.DropDownItems.Clear();
              if (dgwCSVImport.CurrentCell.RowIndex > -1)
              {
                  int Xcount = cmsGrid.Items.Count;
                  for (int i = Xcount - 1; i > cmsGrid.Items.IndexOf(tsSep1); i--)
                  {
                      cmsGrid.Items.RemoveAt(i);
                  }

                  cmdGridFields.Tag = dgwCSVImport.CurrentCell.RowIndex;
                  cmdGridFields.Text = string.Format(importToParameterText, CSVFields[dgwCSVImport.CurrentCell.RowIndex].DisplayName);
                  this.AddNodeToList(RootNode, cmdGridFields, false, CSVFields[dgwCSVImport.CurrentCell.RowIndex]);
                  this.AddReferenced(CSVFields[dgwCSVImport.CurrentCell.RowIndex]);
                  cmsLabel.Text = string.Format(sourceFieldFormat, CSVFields[dgwCSVImport.CurrentCell.RowIndex].DisplayName);

              }
              else
                  e.Cancel = true;
              disabledcmsGrid = false;
          }
          catch (Exception ex)
          {
              ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
          }
      }

      private void cmsGrid_Closed(object sender, ToolStripDropDownClosedEventArgs e)
      {

      }

      private void cmdGridFields_DoubleClick(object sender, EventArgs e)
      {

      }

		#region IWizzardItem Members
		/// <summary>
		/// Succeeds only when RootNode.CheckNode reports no problem; FillData then writes the
		/// schema into the exchange data. Otherwise a warning names the offending node and false is
		/// returned.
		/// </summary>
		bool IWizzardItem.ValidateForm()
		{
			CSVNode badNode;
			if (RootNode.CheckNode(out badNode))
			{
				FillData();
				return true;
			}
			else
				StandardHTMLDialog.Show(
					InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Error),
						string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.CSVMapping_MustBoundAll),badNode.QuickDisplayName),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}


		/// <summary>
		/// The full rebuild runs on the first call or when the data's import file differs from the
		/// name stored at the last load. FirstRun is tested first because _Data is still null on
		/// the first call, and the short-circuit keeps it from being read. The exchange name is
		/// mapped to a business object config whose assembly and item type give the import type.
		/// </summary>
		public void LoadConfig(IExchangeData ExchangeData)
		{
			(this.ParentForm as WizzForm).PictureVisible = false;
			if (FirstRun || _Data.ImportFile.ToLower() != fileName)
			{
				_Data = (ImportData)ExchangeData;
				fileName = _Data.ImportFile.ToLower();
				List<DefaultProps> defaultColumns = null;
				ISObjectType isObjectType = StaticFuncs.GetIsObjectType(InstanceInfo.Infrastructure.BusinessCore, _Data.ExchangeName.ToUpper(), out defaultColumns);

				BusinessObjectConfig isObjectConfig = (BusinessObjectConfig)InstanceInfo.Infrastructure.BusinessCore.Config.BusinessObjects[isObjectType.ConfigName.ToUpper()];
				Assembly objectAssembly = Assembly.Load(isObjectConfig.Assembly);
				_ImportType = objectAssembly.GetType(isObjectConfig.ItemType);

				exchangeTemplates.Data = _Data;

				string xmlpath = string.Empty;
				// The position of the default label does not matter in a C# switch. XML
				// still gets the XML template file, and every other type gets the CSV one.
				switch (ExchangeData.ExchangeFileType)
				{
					case EnumExchangeFile.CSV:
						xmlpath = XML_IMPORT_CSV;
						break;
					default:
						xmlpath = XML_IMPORT_CSV;
						break;
					case EnumExchangeFile.XML:
						xmlpath = XML_IMPORT_XML;
						break;
				}
            // An empty file is rejected with a localized exception before any parsing.
            if (new FileInfo(fileName).Length == 0)
                throw new Exception(InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Error_CSV2SmallFile));
            if (ReadColumnNamesEx())
            {

                // Rows are added in CSVFields order, so each row index equals its CSVFields index;
                // CellValueNeeded and every row-based handler rely on that.
                dgwCSVImport.Rows.Clear();

                foreach (CSVField field in CSVFields)
                {
                    int index = dgwCSVImport.Rows.Add();
                    DataGridViewRow actualRow = dgwCSVImport.Rows[index];
                    actualRow.Cells[SOURCE_COLUMN].Value = field.DisplayName;
                }

                // From here on the grid takes its cell values from CellValueNeeded.
                dgwCSVImport.VirtualMode = true;
                exchangeTemplates.BuiltSchemaPath = System.IO.Path.Combine(Quaretix.InShop.DataExchange.InshopInstaller.GetRoot(), "ExchangeClient\\" + xmlpath);

                this.exchangeTemplates.ReadXmlConfig(false);
                // Calls the selection handler directly so RootNode and the grid are built for the
                // template already selected in the combo.
                if (cbTemplates.SelectedItem != null)
                {
                    cbTemplates_SelectedIndexChanged(this, EventArgs.Empty);
                }

                FirstRun = false;

            }
            else
                (this.ParentForm as WizzForm).ShowPage(0);
			}

		}

		#endregion


		/// <summary>
		/// One column of the import file: FieldIndex is its position, ColumnName the name stored as
		/// a parent's reference field, DisplayName the text shown in the grid, and Nodes the tree
		/// nodes bound to it, rebuilt by RefreshBindsEx.
		/// </summary>
		public class CSVField
		{
			public int FieldIndex;
			public string ColumnName;
			public string DisplayName;
			public List<CSVNode> Nodes
			{
				get
				{
					return _Nodes;
				}
				set
				{
					_Nodes = value;
				}
			}


			/// <summary>
			/// Joins the bound nodes' display names with ", " in list order, e.g. Name and Code
			/// give "Name, Code"; an empty list gives the empty string.
			/// </summary>
			public string DisplayDestinationText
			{
				get
				{
					string retval = string.Empty;
               for (int i = 0; i < _Nodes.Count; i++)
               {
                  retval += (retval == string.Empty) ? _Nodes[i].DisplayName : ", " + _Nodes[i].DisplayName;
               }
					return retval;
				}
			}

			/// <summary>
			/// Starts as an empty list so ClearBinds and DisplayDestinationText can run before any
			/// binds exist.
			/// </summary>
			private List<CSVNode> _Nodes = new List<CSVNode>();
		}
	}
}
