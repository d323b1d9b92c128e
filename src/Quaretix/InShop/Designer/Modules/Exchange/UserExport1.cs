/*
 * A wizard page that lets the user pick an export template from a combo box, shows that template's
 * XML elements as a checkable tree, and turns the ticked elements into the export schema.
 * LoadConfig must run first: it stores the ExportData and points the shared ExchangeTemplates
 * object at the template file for the export's file type. It also hands that object the combo box
 * and the language option. Choosing a combo entry rebuilds the tree from the matching element of
 * the templates document, and ticks cascade to children and ancestors. Save and Save As write the
 * whole tree, with each node's tick state, into the user's own schema document as a new uniquely
 * named element. FillData, called by ValidateForm, copies only the ticked branches into
 * ExportData.ExportXmlSchema.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;


using Microsoft.Win32;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
	public partial class UserExport1 : UserControl,IWizzardItem
	{
		/// <summary>
		/// Template file names, combined with the ExchangeClient folder of the installation root in
		/// LoadConfig.
		/// </summary>
		private const string XML_EXPORT_XML = "exchange_templates_xml.xml";
		private const string XML_EXPORT_CSV = "exchange_templates.xml";
		private const string SCHEMA_EXPORT_XML = "SCHEMA_EXCHANGE";
		private const string SCHEMA_EXPORT_CSV = "SCHEMA_EXPORT_CSV";
		private const string SCHEMA_EXPORT = "SCHEMA_EXPORT_XML";

		private bool _CheckedChanged = false;
		private string _MainNode;
		private string fileExport = null;
		private string nameExport = null;


		/// <summary>
		/// File type whose templates were last read successfully; the second LoadConfig overload
		/// compares against it so the template file is reread only when the type changes. Null
		/// until the first successful read.
		/// </summary>
		private EnumExchangeFile? _FileType = null;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lFieldName = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lTreeFieldName = new System.Windows.Forms.Label();
            this.lblArray = new System.Windows.Forms.Label();
            this.lNodeDescript = new System.Windows.Forms.Label();
            this.lblDocumentName = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblSelectExportSchema = new System.Windows.Forms.Label();
            this.btnDeleteSchema = new System.Windows.Forms.Button();
            this.btnSaveSchema = new System.Windows.Forms.Button();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.cbTemplates = new System.Windows.Forms.ComboBox();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // lFieldName
            // 
            this.lFieldName.AutoSize = true;
            this.lFieldName.Location = new System.Drawing.Point(130, 25);
            this.lFieldName.Name = "lFieldName";
            this.lFieldName.Size = new System.Drawing.Size(70, 13);
            this.lFieldName.TabIndex = 5;
            this.lFieldName.Text = "                     ";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lTreeFieldName);
            this.panel4.Controls.Add(this.lblArray);
            this.panel4.Controls.Add(this.lNodeDescript);
            this.panel4.Controls.Add(this.lblDocumentName);
            this.panel4.Controls.Add(this.lblDescription);
            this.panel4.Controls.Add(this.lFieldName);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 417);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(476, 62);
            this.panel4.TabIndex = 7;
            // 
            // lTreeFieldName
            // 
            this.lTreeFieldName.AutoSize = true;
            this.lTreeFieldName.Location = new System.Drawing.Point(130, 3);
            this.lTreeFieldName.Name = "lTreeFieldName";
            this.lTreeFieldName.Size = new System.Drawing.Size(67, 13);
            this.lTreeFieldName.TabIndex = 9;
            this.lTreeFieldName.Text = "                    ";
            // 
            // lblArray
            // 
            this.lblArray.AutoSize = true;
            this.lblArray.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblArray.Location = new System.Drawing.Point(0, 3);
            this.lblArray.Name = "lblArray";
            this.lblArray.Size = new System.Drawing.Size(36, 13);
            this.lblArray.TabIndex = 8;
            this.lblArray.Text = "Pole:";
            // 
            // lNodeDescript
            // 
            this.lNodeDescript.AutoSize = true;
            this.lNodeDescript.Location = new System.Drawing.Point(130, 44);
            this.lNodeDescript.Name = "lNodeDescript";
            this.lNodeDescript.Size = new System.Drawing.Size(49, 13);
            this.lNodeDescript.TabIndex = 0;
            this.lNodeDescript.Text = "              ";
            // 
            // lblDocumentName
            // 
            this.lblDocumentName.AutoSize = true;
            this.lblDocumentName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDocumentName.Location = new System.Drawing.Point(0, 25);
            this.lblDocumentName.Name = "lblDocumentName";
            this.lblDocumentName.Size = new System.Drawing.Size(124, 13);
            this.lblDocumentName.TabIndex = 7;
            this.lblDocumentName.Text = "Název v dokumentu:";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDescription.Location = new System.Drawing.Point(0, 44);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(42, 13);
            this.lblDescription.TabIndex = 6;
            this.lblDescription.Text = "Popis:";
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 74);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(476, 343);
            this.treeView1.TabIndex = 9;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Controls.Add(this.lblSelectExportSchema);
            this.panel3.Controls.Add(this.btnDeleteSchema);
            this.panel3.Controls.Add(this.btnSaveSchema);
            this.panel3.Controls.Add(this.btnSaveAs);
            this.panel3.Controls.Add(this.cbTemplates);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(476, 74);
            this.panel3.TabIndex = 9;
            // 
            // lblSelectExportSchema
            // 
            this.lblSelectExportSchema.AutoSize = true;
            this.lblSelectExportSchema.Location = new System.Drawing.Point(3, 0);
            this.lblSelectExportSchema.Name = "lblSelectExportSchema";
            this.lblSelectExportSchema.Size = new System.Drawing.Size(121, 13);
            this.lblSelectExportSchema.TabIndex = 5;
            this.lblSelectExportSchema.Text = "Vyberte schéma exportu";
            // 
            // btnDeleteSchema
            // 
            this.btnDeleteSchema.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.delete;
            this.btnDeleteSchema.Location = new System.Drawing.Point(138, 46);
            this.btnDeleteSchema.Name = "btnDeleteSchema";
            this.btnDeleteSchema.Size = new System.Drawing.Size(67, 23);
            this.btnDeleteSchema.TabIndex = 4;
            this.btnDeleteSchema.Text = "Smazat";
            this.btnDeleteSchema.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteSchema.UseVisualStyleBackColor = true;
            this.btnDeleteSchema.Click += new System.EventHandler(this.btnDeleteSchema_Click);
            // 
            // btnSaveSchema
            // 
            this.btnSaveSchema.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.save;
            this.btnSaveSchema.Location = new System.Drawing.Point(3, 46);
            this.btnSaveSchema.Name = "btnSaveSchema";
            this.btnSaveSchema.Size = new System.Drawing.Size(62, 23);
            this.btnSaveSchema.TabIndex = 3;
            this.btnSaveSchema.Text = "Uložit";
            this.btnSaveSchema.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveSchema.UseVisualStyleBackColor = true;
            this.btnSaveSchema.Click += new System.EventHandler(this.btnSaveSchema_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnSaveAs.Location = new System.Drawing.Point(64, 46);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(75, 23);
            this.btnSaveAs.TabIndex = 2;
            this.btnSaveAs.Text = "Uložit jako...";
            this.btnSaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveAs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveAs.UseVisualStyleBackColor = true;
            this.btnSaveAs.Click += new System.EventHandler(this.button1_Click);
            // 
            // cbTemplates
            // 
            this.cbTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTemplates.FormattingEnabled = true;
            this.cbTemplates.Location = new System.Drawing.Point(3, 19);
            this.cbTemplates.Name = "cbTemplates";
            this.cbTemplates.Size = new System.Drawing.Size(221, 21);
            this.cbTemplates.TabIndex = 1;
            this.cbTemplates.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // UserExport1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel4);
            this.Name = "UserExport1";
            this.Size = new System.Drawing.Size(476, 479);
            this.Load += new System.EventHandler(this.UserExport1_Load);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Label lFieldName;
		/// <summary>
		/// Shared template store: LoadConfig configures it, the combo handler reads its Document,
		/// and the save and delete buttons read and write the user's own schemas through it.
		/// </summary>
		private ExchangeTemplates exchangeTemplates = new ExchangeTemplates();

		public bool CheckedChanged
		{
			get { return _CheckedChanged; }
			set { _CheckedChanged = value; }
		}
		/// <summary>
		/// Set while treeView1_AfterCheck cascades ticks, so the AfterCheck events raised by those
		/// programmatic Checked changes are ignored instead of cascading again.
		/// </summary>
		private bool _Checking = false;

		public string Node
		{
			get { return _MainNode; }
			set { _MainNode = value; }
		}

		/// <summary>
		/// Always allows the wizard to cancel.
		/// </summary>
		public bool CancelAction()
		{
			return true;
		}


		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.ComboBox cbTemplates;
		private System.Windows.Forms.Label lNodeDescript;
		private System.Windows.Forms.Button btnSaveAs;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label lblArray;
		private System.Windows.Forms.Label lblDocumentName;
		private System.Windows.Forms.Label lTreeFieldName;
		private System.Windows.Forms.Button btnDeleteSchema;
		private System.Windows.Forms.Button btnSaveSchema;
		private System.Windows.Forms.Label lblSelectExportSchema;



		public UserExport1()
		{
			InitializeComponent();
		}

		#region IWizzardItem Members

		/// <summary>
		/// Nastaveni hodnot
		/// </summary>
        public void LoadConfig(IExchangeData ExchangeData)
		{
			try
			{
                // The cast throws InvalidCastException for any other IExchangeData implementation;
                // the exception is logged and the rest of the setup is skipped.
                _ExportData = (ExportData)ExchangeData;

                exchangeTemplates.Data = ExchangeData;
				string nameFileType = string.Empty;

				// CSV and any type not listed share the CSV template file; only XML gets its own
				// file.
				switch (ExchangeData.ExchangeFileType)
				{
					case EnumExchangeFile.CSV:
						nameFileType = XML_EXPORT_CSV;
						break;
					default:
						nameFileType = XML_EXPORT_CSV;
						break;
					case EnumExchangeFile.XML:
						nameFileType = XML_EXPORT_XML;
						break;
				}

				exchangeTemplates.BuiltSchemaPath = System.IO.Path.Combine(InshopInstaller.GetRoot(),
					"ExchangeClient\\" +nameFileType);
				exchangeTemplates.Combo = cbTemplates;
				// Must be set before any tree is built, because NodeIsEnabledForLang reads its
				// Value.
				exchangeTemplates.OnlyForOneLang = ExportData.SelectedLang;

				LoadConfig(ExportData.ExportName, ExportData.ExportFile, ExportData.SelectedLang);
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

        public void LoadConfig(string name, EnumExchangeFile fileType, bool OnlyForOneLang)
		{
			try
			{
				// Reads the file when nothing has been loaded yet or the type differs from the
				// last one: XML then XML reads once, XML then CSV reads twice. _FileType is
				// assigned only after a successful read, so a failed read is retried on the next
				// call.
				if (!(_FileType.HasValue && _FileType == fileType))
				{
					exchangeTemplates.ReadXmlConfig(OnlyForOneLang, true);
					_FileType = fileType;
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Prida poduzly 
		/// </summary>
		/// <param name="node"></param>
		/// <param name="Nodes"></param>
		/// <param name="ParentNode"></param>
		private void AssignNodeToTree(XmlNode node, TreeNodeCollection Nodes, TreeNode ParentNode)
		{
			try
			{
				// An element hidden by TreeDisabled, marked mode="onlyimport" or filtered out by
				// language is skipped together with its whole subtree, since the recursion happens
				// only inside these checks.
				if (!(Boolean)StaticFunctions.GetAttributeValue(node, "TreeDisabled", typeof(Boolean), false) &&
					(string)StaticFunctions.GetAttributeValue(node, "mode", typeof(string), "all") != "onlyimport")
				{
					if (NodeIsEnabledForLang(node))
					{
						TreeNode nodeE = new TreeNode();
						nodeE.Text = (string)StaticFunctions.GetAttributeValue(node, "TreeName", string.Empty);
						nodeE.Tag = node;
						// Without a TreeChecked attribute a node inherits its parent's tick, and a
						// root starts unticked.
						Boolean chk = (ParentNode == null) ? false : ParentNode.Checked;
						nodeE.Checked = (Boolean)StaticFunctions.GetAttributeValue(node, "TreeChecked", typeof(Boolean), chk);
						Nodes.Add(nodeE);
						// Walks every XML child, so the tree mirrors the element hierarchy below
						// the template element.
						for (Int32 i = 0; i < node.ChildNodes.Count; i++)
						{
							AssignNodeToTree(node.ChildNodes[i], nodeE.Nodes, nodeE);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Porovna hodnoty v XML atributu "TreeLangSelect" s volbou exportu, jestli jde nastavit nebo ne
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private Boolean NodeIsEnabledForLang(XmlNode node)
		{
			Boolean retVal;
			// Case-insensitive: "all" shows the node only for multi-language exports, "one" only
			// for single-language ones, and a missing or other value always shows it.
			// OnlyForOneLang.Value throws if it was never set; AssignNodeToTree then logs the
			// exception and drops the node.
			switch (((string)StaticFunctions.GetAttributeValue(node, "TreeLangSelect", typeof(string), string.Empty)).ToLower())
			{
				case "all":
					retVal = !exchangeTemplates.OnlyForOneLang.Value;
					break;
				case "one":
					retVal = exchangeTemplates.OnlyForOneLang.Value;
					break;
				default:
					retVal = true;
					break;
			}
			return retVal;
		}

		#region ExportSchema
		public XmlDocument FillXmlSchema(XmlDocument document)
		{
			// Starts from the first root of the tree; an empty tree throws
			// ArgumentOutOfRangeException, which reaches the caller.
			AssignNodeToNewDocument(treeView1.Nodes[0], document.DocumentElement);
			return document;
		}

		public XmlDocument FillXmlSchemaEx(XmlDocument document, String Name, out String nodeName)
		{
			// Unlike FillXmlSchema, every node is written, ticked or not, and the generated top
			// element name is returned through nodeName.
			nodeName = AssignNodeToNewDocumentEx(treeView1.Nodes[0], document.DocumentElement, true, Name);
			return document;
		}

		/// <summary>
		/// Prida upravene vetve pro novy export
		/// </summary>
		/// <param name="treenode"></param>
		/// <param name="ParentNode"></param>
		/// <param name="isTop"></param>
		/// <param name="Name"></param>
		/// <returns></returns>
		private string AssignNodeToNewDocumentEx(TreeNode treenode, XmlNode ParentNode, Boolean isTop, String Name)
		{
			String nameExport = null;
			XmlNode node;
			if (isTop)
			{
				// The top element gets a fresh name: "A" plus a 32-character hex GUID. The prefix
				// keeps the name a valid XML name even when the GUID starts with a digit, and the
				// GUID makes it unique in practice.
				node = ParentNode.OwnerDocument.CreateElement("A" + Guid.NewGuid().ToString("N"));
				nameExport = node.Name;
				Boolean exist = false;
				XmlNode temp;
				foreach (XmlAttribute item in ((XmlNode)treenode.Tag).Attributes)
				{
					temp = node.OwnerDocument.ImportNode(item, false);
					// ISOBJECTTYPE records which template element the schema came from. If the
					// template already carries that attribute (compared case-insensitively) it is
					// kept; otherwise the original element name is written.
					if (temp.Name.ToUpper() == "ISOBJECTTYPE") exist = true;
					node.Attributes.Append(temp as XmlAttribute);
				}
				if (!exist)
				{
					temp = node.OwnerDocument.CreateAttribute("ISOBJECTTYPE");
					temp.Value = ((XmlNode)treenode.Tag).Name;
					node.Attributes.Append(temp as XmlAttribute);
				}
				ParentNode.AppendChild(node);
			}
			else
				node = ParentNode.OwnerDocument.ImportNode((XmlNode)treenode.Tag, false);
			// TreeChecked is rewritten as "True" or "False" from the current tick, so reloading
			// the schema through AssignNodeToTree restores the user's ticks.
			if (node.Attributes["TreeChecked"] != null) node.Attributes.RemoveNamedItem("TreeChecked");
			XmlAttribute tempX = node.OwnerDocument.CreateAttribute("TreeChecked");
			tempX.Value = treenode.Checked.ToString();
			node.Attributes.SetNamedItem(tempX);
			// Only the top element stores the tree caption as TreeName and the user-supplied
			// template name as Description.
			if (isTop)
			{
				if (node.Attributes["TreeName"] != null) node.Attributes.RemoveNamedItem("TreeName");
				tempX = node.OwnerDocument.CreateAttribute("TreeName");
				tempX.Value = treenode.Text;
				node.Attributes.SetNamedItem(tempX);

				if (node.Attributes["Description"] != null) node.Attributes.RemoveNamedItem("Description");
				tempX = node.OwnerDocument.CreateAttribute("Description");
				tempX.Value = Name;
				node.Attributes.SetNamedItem(tempX);
			}
            // For the top element the node is already the last child of ParentNode, so this second
            // call leaves the order unchanged.
            ParentNode.AppendChild(node);
			for (Int32 i = 0; i < treenode.Nodes.Count; i++)
			{
				// Child calls pass an empty name, and their null return is discarded; only the top
				// call's element name reaches the caller.
				AssignNodeToNewDocumentEx(treenode.Nodes[i], node, false, String.Empty);
			}
			return nameExport;
		}

		/// <summary>
		/// Projde TreeView a prida do soucasneho XmlDocumentu uzly, ktere jsou zaskrtle
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="ParentNode"></param>
        private void AssignNodeToNewDocument(TreeNode tree, XmlNode ParentNode)
		{
			try
			{
				// An unticked node drops its whole subtree. The cascade in treeView1_AfterCheck
				// keeps every ancestor of a ticked node ticked, so ticked nodes set through the UI
				// are reached.
				if (tree.Checked)
				{
					// Shallow import: the element keeps its attributes, and only ticked children
					// are added by the loop below.
					XmlNode node = ParentNode.OwnerDocument.ImportNode((XmlNode)tree.Tag, false);
					ParentNode.AppendChild(node);

                    for (Int32 i = 0; i < tree.Nodes.Count; i++)
					{
						AssignNodeToNewDocument(tree.Nodes[i], node);
					}
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		#endregion

		private void checkChilds(TreeNode Parent)
		{
			try
			{
				// Copies Parent's tick to every descendant, depth first.
				foreach (TreeNode tn in Parent.Nodes)
				{
					tn.Checked = Parent.Checked;
					checkChilds(tn);
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		private void CheckParent(TreeNode node)
		{
			try
			{
				// Ticks every ancestor up to the root, so a ticked node never sits under an
				// unticked branch that FillXmlSchema would skip.
				if (node.Parent != null)
				{
					node.Parent.Checked = true;
					CheckParent(node.Parent);
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Vrati jmeno polozky pro CSV, ktere je slozene se jmen jejich rodicu
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="treeNode"></param>
		/// <returns></returns>
		public static string GetCSVName(string Name, TreeNode treeNode)
		{
			// Prefixes the name with the XML element names of ancestors below the top level,
			// joined by underscores. Example: a level-2 node "Price" under level-1 element "Item"
			// gives "Item_Price"; the level-0 root is never included, and a level-1 node keeps its
			// own name.
			if (treeNode.Parent != null && treeNode.Parent.Level != 0)
			{
				XmlNode node = treeNode.Parent.Tag as XmlNode;
				Name = GetCSVName(node.Name + "_" + Name, treeNode.Parent);
			}
			return Name;
		}

		/// <summary>
		/// Overi, zda se jmeno v comboboxu opakuji
		/// </summary>
		/// <param name="stringID"></param>
		/// <returns></returns>
		Boolean CheckDuplicityName(ref string stringID)
		{
			// Returns true when the name matches no combo entry's Value case-insensitively. On a
			// clash, or an empty name when the combo has entries, it prompts for another name and
			// checks that recursively; cancelling returns false. The accepted name is passed back
			// through stringID.
			Boolean retVal = true;
			for (int i = 0; i < cbTemplates.Items.Count; i++)
			{
				if (((ExchangeTemplates.MyDictEntry)cbTemplates.Items[i]).Value.ToLower() == stringID.ToLower()
					|| stringID == string.Empty)
				{
					GUI.Components.InputQueryForm inputForm = new GUI.Components.InputQueryForm();
					inputForm.Text = inputForm.ThinPanel.Text = "Uložení nové šablony exportu";
					inputForm.TopMost = true;
					inputForm.LabeledEdit.Text = stringID;
					inputForm.LabeledEdit.Tag = "nova šablona";
					inputForm.LabeledEdit.LabelText = "Šablona s vybraným názvem existuje!\nNázev šablony";
					inputForm.ButtonOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_OK);
					inputForm.ButtonCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
					if (inputForm.ShowDialog() == DialogResult.OK)
					{
						stringID = inputForm.LabeledEdit.Text;
						retVal = CheckDuplicityName(ref stringID);
					}
					else
						retVal = false;
					// Only the first clash is handled here; the recursive call rechecks the whole
					// list for the new name.
					break;
				}
			}
			return retVal;
		}

		#endregion

		#region System functions

		/// <summary>
		/// Nacte znovu zdroj konfiguraču a podle nej nastavi templates
		/// </summary>
		internal void RefreshXmlConfig(Boolean OnlyForOneLang)
		{
			try
			{
				// Uses the single-argument overload and, unlike LoadConfig, leaves _FileType
				// unchanged.
				exchangeTemplates.ReadXmlConfig(OnlyForOneLang);
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}


		#endregion

		#region Event functions
		/// <summary>
		/// Odchytava udalosti Check, kdy je zaskrtnuty checkbox u UI
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
		{
			try
			{
				// Example: ticking a leaf ticks every ancestor up to the root. Unticking a branch
				// unticks all its descendants but leaves its ancestors ticked.
				if (!_Checking)
				{
					_Checking = true;
					checkChilds(e.Node);
					if (e.Node.Checked) CheckParent(e.Node);
					_Checking = false;
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Odchytava udalosti, pred potvrzenim checkboxu u UI
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
		{
			try
			{
				// Top-level nodes cannot change their tick; the change is cancelled before it
				// happens.
				if (e.Node.Level == 0)
					e.Cancel = true;
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
		}
		/// <summary>
		/// Odchyceni udalosti AfterSelect - nastavi obsah textboxu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				lTreeFieldName.Text = treeView1.SelectedNode.Text;
				XmlNode node = treeView1.SelectedNode.Tag as XmlNode;
                // XML exports show the element name; CSV and other types show the composite column
                // name from GetCSVName. ExportData must have been set by LoadConfig, otherwise the
                // exception is logged.
                if (ExportData.ExportFile == EnumExchangeFile.XML)
				{
					lFieldName.Text = node.Name;
				}
				else
				{
					lFieldName.Text = GetCSVName(node.Name, treeView1.SelectedNode);
				}
				lNodeDescript.Text = (string)StaticFunctions.GetAttributeValue(node, "TreeDescription", typeof(string), string.Empty);
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		/// <summary>
		/// Nacte hodnoty exportu podle vybraneho zdroje v comboboxu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (cbTemplates.SelectedItem != null)
				{
					ExchangeTemplates.MyDictEntry selectedItem = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
					// The entry's Key is used as an XPath relative to the root, i.e. the name of a
					// direct child element holding the template. If no element matches, the
					// previous tree stays in place.
					XmlNode dataNode = exchangeTemplates.Document.DocumentElement.SelectSingleNode(selectedItem.Key.ToString());
					if (dataNode != null)
					{
						Tree.Nodes.Clear();
						AssignNodeToTree(dataNode, Tree.Nodes, null);
					}
					Tree.ExpandAll();
					// Built-in templates can be neither overwritten nor deleted from this page.
					btnDeleteSchema.Enabled = !selectedItem.BuiltIn;
					btnSaveSchema.Enabled = !selectedItem.BuiltIn;
					// Scrolls to the first root; an empty tree throws here and the exception is
					// logged.
					Tree.TopNode = Tree.Nodes[0];
				}
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{

		}

		private void UserExport1_Load(object sender, EventArgs e)
		{
			try
			{
				// Texts come from the language manager. Each button is then sized to its text, and
				// the three buttons are laid out in a row with 5-pixel gaps: Save at Left 3 with
				// preferred width 62 puts Save As at 70.
				lblSelectExportSchema.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2795);
				lblArray.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2799);
				lblDocumentName.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2800);
				lblDescription.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2801);
				btnSaveSchema.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2796);
				btnSaveSchema.Width = btnSaveSchema.PreferredSize.Width;
				btnSaveAs.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2797);
				btnSaveAs.Width = btnSaveAs.PreferredSize.Width;
				btnDeleteSchema.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2798);
				btnDeleteSchema.Width = btnDeleteSchema.PreferredSize.Width;
				btnSaveAs.Left = btnSaveSchema.Left + btnSaveSchema.PreferredSize.Width + 5;
				btnDeleteSchema.Left = btnSaveAs.Left + btnSaveAs.PreferredSize.Width + 5;
				// Stretches the combo so its right edge lines up with the right edge of the delete
				// button.
				cbTemplates.Width = btnDeleteSchema.Left - cbTemplates.Left + btnDeleteSchema.Width;
			}
			catch (Exception ex)
			{
				ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
			}
		}

		#endregion

        #region Combobox content Functions

        /// <summary>
        /// Vymaže vybranou šablonu exportu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteSchema_Click(object sender, EventArgs e)
        {
            try
            {
                if (cbTemplates.SelectedItem != null)
                {
                    ExchangeTemplates.MyDictEntry selectedItem = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
                    // Only user-defined templates are removed, working on a fresh read of the
                    // user's own schema document.
                    if (!selectedItem.BuiltIn)
                    {
                        XmlDocument doc = exchangeTemplates.ReadOwnSchemas();

                        foreach (XmlNode item in doc.DocumentElement.ChildNodes)
                        {
                            // Matches direct children of the root by element name against the
                            // entry's Key.
                            if (selectedItem.Key == item.Name)
                            {
                                doc.DocumentElement.RemoveChild(item);
                            }
                        }

                        exchangeTemplates.WriteOwnSchemas(doc, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Uloží šablonu exportu pod novým názvem
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                GUI.Components.InputQueryForm inputForm = new GUI.Components.InputQueryForm();
                inputForm.Text = inputForm.ThinPanel.Text = "Uložení nové šablony exportu";
                inputForm.TopMost = true;
                inputForm.LabeledEdit.Text = "nova šablona";
                inputForm.LabeledEdit.Tag = "nova šablona";
                inputForm.LabeledEdit.LabelText = "zadejte název nové šablony";
                inputForm.ButtonOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_OK);
                inputForm.ButtonCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString((int)PredefinedLang.Button_Cancel);
                if (inputForm.ShowDialog() == DialogResult.OK)
                {
                    string stringID = inputForm.LabeledEdit.Text;
                    // CheckDuplicityName may replace stringID with a name entered in its follow-up
                    // prompt; false means the user gave up.
                    if (CheckDuplicityName(ref stringID))
                    {
                        XmlDocument docSchema = exchangeTemplates.ReadOwnSchemas();
                        // With no own schemas yet, starts a new document with a windows-1250
                        // declaration and an EXPORT root. The declaration is inserted before the
                        // root so it comes first.
                        if (docSchema.DocumentElement == null)
                        {
	                        XmlDeclaration xmldecl;
	                        xmldecl = docSchema.CreateXmlDeclaration("1.0", "windows-1250", null);
							docSchema.AppendChild(docSchema.CreateElement("EXPORT"));
							docSchema.InsertBefore(xmldecl, docSchema.DocumentElement);
                        }
                        string newNodeName;
                        // Appends the whole tree as a new uniquely named element whose Description
                        // is the chosen name.
                        docSchema = FillXmlSchemaEx(docSchema, stringID, out newNodeName);
                        exchangeTemplates.WriteOwnSchemas(docSchema, newNodeName);
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
            }

        }


        /// <summary>
        /// Uloží aktuálně vybrané templates
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveSchema_Click(object sender, EventArgs e)
        {
            try
            {
                if (cbTemplates.SelectedItem != null)
                {
                    ExchangeTemplates.MyDictEntry selectedItem = (ExchangeTemplates.MyDictEntry)cbTemplates.SelectedItem;
                    if (!selectedItem.BuiltIn)
                    {
                        // Overwriting removes the old element and appends a freshly built one.
                        // Each save therefore gives the template a new generated element name
                        // while keeping its display name (Value).
                        XmlDocument doc = exchangeTemplates.ReadOwnSchemas();
                        foreach (XmlNode item in doc.DocumentElement.ChildNodes)
                        {
                            if (selectedItem.Key == item.Name)
                            {
                                doc.DocumentElement.RemoveChild(item);
                            }
                        }
                        string newNodeName;
                        FillXmlSchemaEx(doc, selectedItem.Value, out newNodeName);

                        exchangeTemplates.WriteOwnSchemas(doc, newNodeName);
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex,  InstanceInfo.Infrastructure);
            }
        }
        #endregion

        #region IWizzardItem Members

        public void FillData()
        {
            try
            {
                ExportData.ExportSchemaPath = fileExport;
                // Resets the schema to an empty EXPORT root before copying, so repeated calls do
                // not pile up elements. ExportXmlSchema must already be an XmlDocument.
                ExportData.ExportXmlSchema.InnerXml = "<EXPORT />";
                ExportData.ExportXmlSchema = FillXmlSchema(ExportData.ExportXmlSchema);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
        }

        bool IWizzardItem.ValidateForm()
        {
            // Always reports the page as valid; failures in FillData are only logged.
            FillData();
            return true;
        }

        #endregion

        ExportData _ExportData = null;
        /// <summary>
        /// Set by LoadConfig; AfterSelect and FillData read it.
        /// </summary>
        internal ExportData ExportData
        {
            get { return _ExportData; }
            set { _ExportData = value; }
        }

        public TreeView Tree
        {
            get
            {
                return treeView1;
            }
        }
	}
}
