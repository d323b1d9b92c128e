/*
 * Shows the tags of one tag group in a tree on the left and the selected tag's properties in a
 * grid on the right. The user changes values through an edit dialog, a context menu or the
 * keyboard, and the control feeds hint text to an attached info panel. LoadTags builds the tree;
 * selecting a node runs ShowTagProperties, which fills one grid row per property, keeps each
 * property in its row's Tag and then refreshes the panel. Edits go through DoEditItem or
 * updatePropertyValue, which write the value, save the group when AutoSave is on and raise
 * OnValueChanged. Hints come from per-language HTML files and a cached XML file, found through the
 * static InstanceInfo.Infrastructure, and Infrastructure plus either TagGroups or TagGroupID must
 * be set before LoadTags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    using LayoutModule = Quaretix.InShop.LayoutModule.LayoutModule;
    using TagProperties = Quaretix.InShop.LayoutModule.TagProperties;

	/// <summary>
	/// Represents user control with list of tags to select tag group properties.
	/// </summary>
    public partial class TagGroupControl : UserControl
	{
        /// <summary>
        /// Created lazily by the first LoadTags from the Infrastructure services and then reused;
        /// LoadTags also publishes it as InstanceInfo.LayoutModule, which getCurrentTemplateSet
        /// relies on.
        /// </summary>
        LayoutModule layoutModule = null;
        /// <summary>
        /// When true, each edit saves the whole tag group at once; when false the value is only
        /// written into the property objects and the container is expected to save.
        /// </summary>
        private bool _autoSave = true;
        /// <summary>
        /// Either assigned from outside through TagGroups or looked up by TagGroupID on the first
        /// LoadTags; the edit methods save through this object.
        /// </summary>
        private TagGroups _TagGroups = null;
        /// <summary>
        /// Cached hint document; EnsureHintXmlLoaded fills it on first use and only reloads it when
        /// forced, so edits to the XML file show up only after a forced reload.
        /// </summary>
        private XmlDocument hintXml;
        /// <summary>
        /// Hint text for the selected tag, or its group when the tag has none; computed once per
        /// ShowTagProperties and reused each time the current grid row changes.
        /// </summary>
        private string _tagInfo;
        private InfoPanel _infoPanel;
        private Quaretix.InShop.Designer.Modules.DesignerInfrastructure _Infrastructure;
        private string _TagGroupID;

		/// <summary>
		/// Initializes a new instance of the <see cref="TagGroupControl"/> class.
		/// </summary>
		public TagGroupControl()
		{
            // The designer controls must exist before UpdateGui, because UpdateGui writes the grid
            // column headers.
            this.InitializeComponent();
            // Takes the shared infrastructure if one is already registered; UpdateGui reads
            // _Infrastructure without a null check, so it only runs when one is present.
            this._Infrastructure = InstanceInfo.Infrastructure;
            if (InstanceInfo.Infrastructure != null)
                this.UpdateGui();
		}


		/// <summary>
		/// Gets or sets <see cref="Quaretix.InShop.Designer.Modules.DesignerInfrastructure"/> associated with that control.
		/// This string must be set before using <see cref="UpdateGui"/> method.
		/// </summary>
		/// <value>The infrastructure.</value>
        public Quaretix.InShop.Designer.Modules.DesignerInfrastructure Infrastructure
        {
            get
            {
                return this._Infrastructure;
            }
            set
            {
                this._Infrastructure = value;
                // Assigning a non-null infrastructure refreshes the localized headers and theme at
                // once; assigning null only clears the field.
                if (value != null)
                    this.UpdateGui();
            }
        }

        /// <summary>
        /// Infopanel, ktery bude obsahovat nápovědu ke tagům a jejich vlastnostem.
        /// </summary>
        /// <value>The info panel.</value>
        public Quaretix.InShop.Designer.GUI.Components.InfoPanel InfoPanel
        {
            get { return _infoPanel; }
            set { _infoPanel = value; }
        }

        private string _fixedInfoText;
        /// <summary>
        /// may be changed from external when devel mode is on.
        /// </summary>
        /// <value>The fixed info text.</value>
        public string FixedInfoText
        {
            get { return _fixedInfoText; }
            set { _fixedInfoText = value; }
        }

		/// <summary>
		/// Gets or sets the tag group ID.
		/// </summary>
		/// <value>The tag group ID.</value>
		public string TagGroupID
		{
			get { return this._TagGroupID; }
			set { this._TagGroupID = value; }
        }

		/// <summary>
		/// Gets or sets the <see cref="Quaretix.InShop.LayoutModule.TagGroups"/> object.
		/// </summary>
		/// <value>The tag groups.</value>
        public TagGroups TagGroups
        {
            get { return this._TagGroups; }
            set { this._TagGroups = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to save changes after each modification.
        /// </summary>
        /// <value><c>true</c> if [auto save]; otherwise, <c>false</c>.</value>
        public bool AutoSave
        {
            get { return _autoSave; }
            set
            {
                _autoSave = value;
            }
        }

        /// <summary>
        /// Happens when any value changed.
        /// </summary>
        public event EventHandler OnValueChanged;

        /// <summary>
        /// Scans every group returned by the layout module and returns the first whose Name matches
        /// _TagGroupID without regard to case, or null when none matches. _TagGroupID must be
        /// non-null, since ToLower is called on it.
        /// </summary>
        private TagGroups FindTagGroup()
        {
            TagGroupsCollection tagGroups = layoutModule.GetTagGroups();
            for (int i = 0; i < tagGroups.Count; i++)
            {
                if (tagGroups[i].Name.ToLower() == _TagGroupID.ToLower())
                    return tagGroups[i];
            }
            return null;
        }

        /// <summary>
        /// Loads the tags from database and add all tags to tree.
        /// </summary>
        public void LoadTags()
        {
            // Passing -1 asks for no particular tag, so unless a tag has that key the first tree
            // node ends up selected.
            LoadTags(-1);
        }

        /// <summary>
        /// Hides list of tags.
        /// </summary>
        public void HideTags()
        {
            // Collapsing the first panel lets the property grid take the whole width; the tree
            // keeps its nodes and selection.
            splitContainer1.Panel1Collapsed = true;
        }


        /// <summary>
        /// Expands tree to specified tag and show properties.
        /// </summary>
        /// <param name="TagName">Name of the tag.</param>
        public void SelectTag(string TagName)
        {
            // Only root nodes are searched, matching the flat list that LoadTags builds; the first
            // node whose Tag is a Tag with the given name, compared without regard to case, is
            // selected and its properties are shown.
            for (int i = 0; i < tvTags.Nodes.Count; i++)
            {
                if (tvTags.Nodes[i].Tag != null) // je to tag
                {
                    if (tvTags.Nodes[i].Tag is Tag)
                    {
                        if ((tvTags.Nodes[i].Tag as Tag).Name.ToLower() == TagName.ToLower())
                        {
                            tvTags.SelectedNode = tvTags.Nodes[i];
                            ShowTagProperties(tvTags.Nodes[i].Tag as Tag);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnTagSelect control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void btnTagSelect_Click(object sender, EventArgs e)
        {
            // Only a ToolStripButton whose Tag holds a string is handled; that string is taken as
            // the tag name and passed to SelectTag, and any other sender is ignored.
            if (sender is ToolStripButton &&
                (sender as ToolStripButton).Tag is string)
            {
                string TagName = (sender as ToolStripButton).Tag as string;
                this.SelectTag(TagName);
            }
        }

        /// <summary>
        /// Gets the tag switch control for this user control.
        /// </summary>
        /// <value>The tag switch.</value>
        public ToolStrip TagSwitch
        {
            get
            {
                return this.tsSwitch;
            }
        }




        /// <summary>
        /// Rebuilds the tree from the current tag group, one root node per tag in priority order,
        /// and selects the node whose tag PrimaryKey equals SelTag, or the first node. Selecting a
        /// node raises AfterSelect, which fills the grid, so no separate ShowTagProperties call is
        /// needed here.
        /// </summary>
        private void LoadTags(int SelTag)
        {
            // Reads DbEngine and the other services from Infrastructure, so Infrastructure must be
            // set before the first load.
            if (layoutModule == null)
                this.layoutModule = new LayoutModule(Infrastructure.DbEngine, Infrastructure.LogObject, Infrastructure.CacheManager, Infrastructure.BusinessCore);

            
            InstanceInfo.LayoutModule = this.layoutModule;

            // The group is looked up by ID only once; a group assigned through TagGroups is kept,
            // and later loads reuse whichever group was found first.
            if (_TagGroups == null)
            {
                this._TagGroups = this.FindTagGroup();
            }

            // When no group matches TagGroupID the tree is left untouched and nothing is selected.
            if (_TagGroups != null)
            {
                TreeNode iFind = null;
                // BeginUpdate stops repainting while nodes are cleared and added; the finally
                // block makes sure EndUpdate runs even if reading a tag throws.
                tvTags.BeginUpdate();
                try
                {

                    tvTags.Nodes.Clear();
                    
                    // Priority ordering is switched on before the count and indexer are read, so
                    // the tree order follows it.
                    _TagGroups.Tags.OrderByPriority = true;
                    if (_TagGroups.Tags.Count > 0)
                    {
                        for (int i = 0; i <= _TagGroups.Tags.Count - 1; i++)
                        {
                            // load tags and add it to list
                            TreeNode iNode = new TreeNode();
                            iNode.Tag = _TagGroups.Tags[i];
                            // Remembers the node to preselect; if several tags had the same key
                            // the last one would win.
                            if (_TagGroups.Tags[i].PrimaryKey == SelTag)
                                iFind = iNode;
                            iNode.NodeFont = this.Font;
                            iNode.Text = _TagGroups.Tags[i].Description;
                            iNode.ImageIndex = 0;
                            iNode.SelectedImageIndex = 0;
                            this.tvTags.Nodes.Add(iNode);
                        }
                    }

                    // On an empty group nothing is selected and the grid keeps whatever it showed
                    // before.
                    if (tvTags.Nodes.Count > 0)
                    {
                        if (iFind == null)
                            this.tvTags.SelectedNode = this.tvTags.Nodes[0];
                        else
                        {
                            this.tvTags.SelectedNode = iFind;
                            this.tvTags.TopNode = iFind.Parent;
                        }
                    }
                }
                finally
                {
                    tvTags.EndUpdate();
                }
            }
        }


		/// <summary>
		/// Updates the GUI. Must be called eny time any GUI-related datamember changed, e.g. when
		/// <see cref="Infrastructure"/> changed.
		/// </summary>
        public void UpdateGui()
        {
            // Header texts come from the language manager by string ID; the third column holds
            // only the edit button and gets an empty header.
            this.dgProps.Columns[0].HeaderText = this._Infrastructure.LanguageManager.GetString(1144); // Vlastnost
            this.dgProps.Columns[1].HeaderText = this._Infrastructure.LanguageManager.GetString(1145); // Hodnota
            this.dgProps.Columns[2].HeaderText = String.Empty; // sloupec pro menu

            // Applies the theme colors to the whole control tree after the texts are set.
            ThemeColorManager.ThemeForm(this);
        }

        /// <summary>
        /// Returns reference to tree nodes in left control
        /// </summary>
        /// <value>The tag nodes.</value>
        public TreeNodeCollection TagNodes
        {
            get
            {
                return this.tvTags.Nodes;
            }
        }

        /// <summary>
        /// Every selection change refills the grid for the chosen node. The cast expects each
        /// node's Tag to hold a Tag, as LoadTags sets it.
        /// </summary>
        private void tvTags_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowTagProperties((Tag)this.tvTags.SelectedNode.Tag);
            dgProps.Visible = true;
        }


        /// <summary>
        /// Fills the grid with one row per property of the tag, in priority order, setting text,
        /// indentation, colors and fonts, then updates the info panel for the current row. The wait
        /// cursor is restored in the finally block even when a lookup throws.
        /// </summary>
        private void ShowTagProperties(Tag tag)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                dgProps.Tag = tag;
                // getCurrentTagInfo reads the tree's selected node, not the tag parameter, so the
                // selected node must already point at this tag when this runs.
                _tagInfo = getCurrentTagInfo();

                tag.TagProperties.OrderByPriority = true;
                // Setting RowCount creates or removes rows so that row i can be filled from
                // property i below.
                dgProps.RowCount = tag.TagProperties.Count;
                for (int i = 0; i <= tag.TagProperties.Count - 1; i++)
                {
                    TagProperties iProperty = tag.TagProperties[i];
                    // Keeping the property in the row's Tag is how every handler later finds the
                    // property behind a row, through getPropertyAtRow.
                    dgProps.Rows[i].Tag = iProperty;

                    // get the property from the xml config file - get its dependson and hints
                    iProperty.DependsOn = getDependsOnFromXml(tag, iProperty);

                    dgProps.Rows[i].Cells[0].Value = iProperty.Description;
                    // The value column shows display text: a possible text if one matches,
                    // otherwise localized yes or no, an enum name or the raw value.
                    dgProps.Rows[i].Cells[1].Value = GetTagPropertyValue(iProperty);
                    // This text is shown on the button in the third column; a click on that column
                    // opens the edit dialog.
                    dgProps.Rows[i].Cells[2].Value = "…";

                    dgProps.Rows[i].DefaultCellStyle.ForeColor = SystemColors.ControlText;
                    // Dependent properties are indented by 15 pixels per level of the chain; for
                    // example a property two links down from an independent one gets 30 pixels of
                    // left padding, while keeping the row's other padding sides.
                    if (!String.IsNullOrEmpty(iProperty.DependsOn))
                    {
                        int tagLevel = getDependencyLevel(tag, iProperty);
                        dgProps.Rows[i].Cells[0].Style.Padding = new Padding(15 * tagLevel, dgProps.Rows[i].DefaultCellStyle.Padding.Top, dgProps.Rows[i].DefaultCellStyle.Padding.Right, dgProps.Rows[i].DefaultCellStyle.Padding.Bottom);
                    }
                    else dgProps.Rows[i].Cells[0].Style.Padding = dgProps.DefaultCellStyle.Padding;

                    setRowTextColors(iProperty, i);
                    
                    // Properties flagged with a mark attribute in the hint XML get a bold name;
                    // the font is set both ways because rows are reused across tags.
                    bool isMarked = isPropertyMarked(tag, iProperty);
                    if (isMarked) dgProps.Rows[i].Cells[0].Style.Font = new Font(dgProps.Font, FontStyle.Bold);
                    else dgProps.Rows[i].Cells[0].Style.Font = new Font(dgProps.Font, FontStyle.Regular);

                    // Odd rows take the alternate themed background, so rows 0, 2 and 4 share one
                    // color and rows 1, 3 and 5 the other.
                    if (i % 2 != 0)
                    {
                        dgProps.Rows[i].DefaultCellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.TagProperties_DataGridAlternate).FirstColor;
                    }
                    else
                    {
                        dgProps.Rows[i].DefaultCellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.TagProperties_DataGrid).FirstColor;
                    }

                    // column 3 done
                    dgProps.Rows[i].Cells[2].Style.BackColor = SystemColors.Control;
                    dgProps.Rows[i].Cells[2].Style.SelectionBackColor = SystemColors.Control;
                }

                // Forces a repaint so the custom painting of boolean cells runs against the new
                // rows.
                dgProps.Invalidate();
                this.UpdateInfoPanelForCurrentProperty();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Looks up the mark attribute for this group, tag and property in the hint XML; a trimmed
        /// value of 1, or true in any case, counts as marked, and a missing attribute or file means
        /// not marked.
        /// </summary>
        private bool isPropertyMarked(Tag tag, TagProperties property)
        {
            EnsureHintXmlLoaded(false);

            XmlNode markNode = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + property.Name + "']/@mark");
            if (markNode != null)
            {
                string mark = markNode.InnerText.Trim();
                if (mark == "1" || mark.ToLower() == "true")
                    return true;
            }
            return false;

        }


        /// <summary>
        /// Returns the UseUserText flag of the user text named by the property's TextID. An empty
        /// TextID, a failing UserText constructor or a missing language text all count as no user
        /// text.
        /// </summary>
        private static bool HasUserText(TagProperties tagProperty)
        {
            string textID = tagProperty.TextID;
            
            if (String.IsNullOrEmpty(textID))
                return false;

            UserText userText;
            try
            {
                userText = new Quaretix.InShop.LayoutModule.UserText(InstanceInfo.Infrastructure.BusinessCore, textID);
            }
            catch (Exception)
            {
                userText = null;
            }

            if (userText != null && userText.UserLanguageText != null)
                return userText.UserLanguageText.UseUserText;
            else return false;

        }

        /// <summary>
        /// Gets the dependency level for this property. For example, if
        /// property 2 depends on property 1, and property1 from tag A in group B, then in DataGridView list
        /// is property 2 drawn with some space to the left. If property two does not depend on anything, then
        /// the indent is 0.
        /// </summary>
        /// <param name="tag">tag, that all these properties belongs to</param>
        /// <param name="tagProperty">property in that tag</param>
        /// <returns></returns>
        private int getDependencyLevel(Tag tag, TagProperties tagProperty)
        {
            // Independent properties have level 0 and skip the walk below.
            if (String.IsNullOrEmpty(tagProperty.DependsOn))
                return 0;

            string dependsOnName = tagProperty.DependsOn;
            int lvl = 0;

            // find the property that current property (tagProperty) depends on
            // it is stored in tagproperty.DependsOn, which on the other hand is a string (the name of the target property in Tag)
            // repeat until it reaches property that doens't depend on anything (dependsOn != null)

            while (!String.IsNullOrEmpty(dependsOnName))
            {
                // Each step resolves the name of the property depended on within the same tag and
                // moves to what that property depends on.
                TagProperties property = tag.GetTagProperty(dependsOnName);
                if (property != null) // increase dependency level
                {
                    lvl++;
                    dependsOnName = property.DependsOn;

                    // The walk stops at the first independent property or after four steps. For
                    // example, A depends on B, B on C, and C on nothing: lvl becomes 1 at B, 2 at
                    // C, where DependsOn is empty, so 2 is returned. A chain of six or a loop such
                    // as A on B and B on A returns 4.
                    if (lvl > 3 || String.IsNullOrEmpty(dependsOnName))
                        return lvl;
                }
                else
                {
                    // chyba v registrování tagproperties, neřešíme
                    break;
                }
            }

            // Reached when a name does not resolve to a property; the levels counted so far are
            // returned.
            return lvl;
        }


        /// <summary>
        /// Loads the hint XML once, or again when force is true. If the file does not exist an
        /// empty document is still stored, so every XPath lookup returns null, no hints appear, and
        /// no new attempt is made until a forced reload.
        /// </summary>
        private void EnsureHintXmlLoaded(bool force)
        {
            if (hintXml == null || force)
            {
                hintXml = new XmlDocument();
                string fileName = getHintXmlFileName();

                if (File.Exists(fileName))
                {
                    hintXml.Load(fileName);
                }
            }
        }

        /// <summary>
        /// Looks for a hint HTML file named group.tag.property.html first and returns its whole
        /// content unchanged; only when that file does not exist is the Hint element of the
        /// PROPERTY node in the XML used, trimmed. Returns null when neither has a hint.
        /// </summary>
        private string getInfoText(Tag tag, TagProperties property)
        {
            // first load the hintXml file - file "PropertyTagHints.xml" in template/English? or any other language
            EnsureHintXmlLoaded(false);

            string fileid = tag.TagGroups.Name + "." + tag.Name + "." + property.Name;
            // For example group Header, tag Logo and property Width give Header.Logo.Width.html in
            // the PropertyTagHints folder of the selected language. The file is checked on every
            // call, so HTML hints are never cached.
            string hintFileName = getHintFileName(fileid + ".html");
            if (File.Exists(hintFileName))
            {
                using (StreamReader sr = new StreamReader(hintFileName))
                {
                    string hintFromFile = sr.ReadToEnd();
                    return hintFromFile;
                }
            }


            // try to get info from xml file, if there is something unhandled
            XmlNode node = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + property.Name + "']/Hint");
            if (node != null)
            {
                return node.InnerText.Trim();
            }			
            else
                return null; // no hints
        }


        /// <summary>
        /// Same lookup as the property overload one level up: group.tag.html first, then the Hint
        /// element of the TAG node. A null tag yields null, after the XML has been loaded.
        /// </summary>
        private string getInfoText(Tag tag)
        {
            EnsureHintXmlLoaded(false);

            if (tag == null)
                return null;

			string fileid = tag.TagGroups.Name + "." + tag.Name;
			string hintFileName = getHintFileName(fileid + ".html");
			if (File.Exists(hintFileName))
			{
				using (StreamReader sr = new StreamReader(hintFileName))
				{
					string hintFromFile = sr.ReadToEnd();
					return hintFromFile;
				}
			}


			// try to get info from xml file, if there is something unhandled
			XmlNode node = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/Hint");
			if (node != null)
			{
				return node.InnerText.Trim();
			}
			else
				return null; // no hints
        }

        /// <summary>
        /// Group-level hint: group.html first, then the Hint element of the GROUP node, or null for
        /// a null group or when neither exists.
        /// </summary>
        private string getInfoText(TagGroups group)
        {
            EnsureHintXmlLoaded(false);

            if (group == null)
                return null;

			string fileid = group.Name;
			string hintFileName = getHintFileName(fileid + ".html");
			if (File.Exists(hintFileName))
			{
				using (StreamReader sr = new StreamReader(hintFileName))
				{
					string hintFromFile = sr.ReadToEnd();
					return hintFromFile;
				}
			}


			// try to get info from xml file, if there is something unhandled
			XmlNode node = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + group.Name + "']/Hint");
			if (node != null)
			{
				return node.InnerText.Trim();
			}
			else
				return null; // no hints
        }


        /// <summary>
        /// Builds Languages/Templates/&lt;language code&gt;/PropertyTagHints.xml from the designer
        /// paths and the selected language, so switching language points at another file.
        /// </summary>
        private static string getHintXmlFileName()
        {
            string path = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Languages, "Templates");
            path = Path.Combine(path, InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageCode);

            
            string fileName = Path.Combine(path, "PropertyTagHints.xml");
            return fileName;
        }

        /// <summary>
        /// Same language folder as the XML file, with the HTML hint files kept in a
        /// PropertyTagHints subfolder.
        /// </summary>
        private static string getHintFileName(string name)
        {
            string path = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Languages, "Templates");
            path = Path.Combine(path, InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageCode);
            path = Path.Combine(path, "PropertyTagHints");
            string fileName = Path.Combine(path, name);
            return fileName;
        }

        private void dgProps_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
        }


        /// <summary>
        /// Returns null when nothing is selected or the selected node carries something other than
        /// a Tag.
        /// </summary>
        private Tag getCurrentTag()
        {
            if (tvTags.SelectedNode == null)
                return null;

            return tvTags.SelectedNode.Tag as Tag;
        }

        /// <summary>
        /// Prefers the group of the selected tag and falls back to a node whose Tag is a group
        /// itself; null when neither applies.
        /// </summary>
        private TagGroups getCurrentGroup()
        {
            Tag tag = getCurrentTag();
            if (tag != null)
                return tag.TagGroups;

            if (tvTags.SelectedNode == null)
                return null;

            return tvTags.SelectedNode.Tag as TagGroups;
        }


        /// <summary>
        /// The grid's current row decides which property hint is shown; with no current row the
        /// panel text is left as it was.
        /// </summary>
        public void UpdateInfoPanelForCurrentProperty()
        {
            if (dgProps.CurrentRow != null)
                updateInfoPanelForProperty(dgProps.CurrentRow.Index);
        }

        /// <summary>
        /// Builds the HTML shown in the info panel from the cached tag hint, the hint of the
        /// property at RowIndex and FixedInfoText. Nothing happens when no panel is attached or no
        /// tag is selected.
        /// </summary>
        private void updateInfoPanelForProperty(int RowIndex)
        {
            if (_infoPanel == null)
                return;

			string tagInfo = _tagInfo;
			string propertyInfo = string.Empty;
			string propertyDesc = string.Empty;
			Tag tag = getCurrentTag();
			if (tag == null)
				return;

            string markInfo = string.Empty;

            // The index is checked against the tag's property count, because the grid is filled
            // with exactly one row per property.
            if (RowIndex >= 0 && RowIndex < tag.TagProperties.Count)
            {
                // get info for property
                TagProperties property = getPropertyAtRow(RowIndex);
                if (property != null)
                {
                    propertyInfo = getInfoText(tag, property);
                    propertyDesc = property.Description;
                }
            }

            if (!String.IsNullOrEmpty(propertyInfo) && !String.IsNullOrEmpty(propertyDesc))
            {
                // The property's description is put in bold in front of its hint; for example
                // Width with hint Sets the size becomes <b>Width: </b>Sets the size.
                propertyInfo = "<b>" + propertyDesc + ": </b>" + propertyInfo;
            }

            if (!String.IsNullOrEmpty(markInfo) && (!String.IsNullOrEmpty(propertyInfo) || !String.IsNullOrEmpty(tagInfo)))
                markInfo = "<font color=\"darkred\">" + markInfo + "</font>";


            // general message - extHint
            markInfo = FixedInfoText + " " + markInfo;

            // When both texts exist each is wrapped in a paragraph unless it already starts with
            // <p, and the fixed text follows the property hint after a line break. For example tag
            // text T and property text P with no fixed text give <p>T</p><p>P<br> </p>.
            if (!String.IsNullOrEmpty(tagInfo) && !String.IsNullOrEmpty(propertyInfo))
            {
                if (!tagInfo.StartsWith("<p")) tagInfo = "<p>" + tagInfo + "</p>"; 

				if (!propertyInfo.StartsWith("<p"))
					propertyInfo = "<p>" + propertyInfo + "<br>" + markInfo + "</p>";
				else
					propertyInfo = propertyInfo + "<br>" + markInfo;

                tagInfo += propertyInfo;
            }
            else
            {
                // only one or nothing
                tagInfo += propertyInfo;
                // and check for mark notify for hint
                if (!String.IsNullOrEmpty(markInfo))
                {
                    if (!String.IsNullOrEmpty(tagInfo) && (!tagInfo.StartsWith("<p")))
                        tagInfo = "<p>" + tagInfo + "</p>";

                    tagInfo = tagInfo + "<p>" + markInfo + "</p>";
                }
            }
            _infoPanel.Text = tagInfo;
        }

        /// <summary>
        /// Returns the trimmed dependson attribute of the property in the hint XML, or null when
        /// there is none; ShowTagProperties writes the result into the property's DependsOn on each
        /// display.
        /// </summary>
        private string getDependsOnFromXml(Tag tag, TagProperties tagProperties)
        {
            EnsureHintXmlLoaded(false);

            XmlNode hintDependsOn = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + tagProperties.Name + "']/@dependson");
            if (hintDependsOn != null)
            {
                return hintDependsOn.InnerText.Trim();
            }             
            else return null; // no hints
        }


        /// <summary>
        /// Shows a property whose stored value exists and is not the default in bold blue, and
        /// every other value in regular system text color; selected text uses the highlight text
        /// color in both cases.
        /// </summary>
        private void setRowTextColors(TagProperties tagProperty, int rowIndex)
        {
            Color cellForeColor = SystemColors.ControlText;
            Color cellbackColor = SystemColors.HighlightText;

            this.dgProps.Rows[rowIndex].DefaultCellStyle.SelectionForeColor = cellbackColor;

			bool hasText = HasUserText(tagProperty);

            // A property with no stored value, or one marked as default, is treated as unchanged.
            if (tagProperty.TagValue != null && !tagProperty.IsDefault)
            {
                // set color of changed one
                cellForeColor = Color.Blue;
                dgProps.Rows[rowIndex].Cells[1].Style.Font = new Font(dgProps.Font, FontStyle.Bold);
				hasText = HasUserText(tagProperty);
            }
            else
            {
                cellForeColor = SystemColors.ControlText;
                dgProps.Rows[rowIndex].Cells[1].Style.Font = new Font(dgProps.Font, FontStyle.Regular);
            }

            dgProps.Rows[rowIndex].Cells[1].Style.ForeColor = cellForeColor;
            dgProps.Rows[rowIndex].Cells[1].Style.SelectionForeColor = cellbackColor;
        }


        /// <summary>
        /// Get current property value or value stored in database or default value
        /// </summary>
        /// <param name="tagProperty">The tag property.</param>
        /// <returns></returns>
        private string GetTagPropertyValue(TagProperties tagProperty)
        {
            // Uses the stored value when there is one, otherwise the default, so display matches
            // what the property currently evaluates to.
            object objValue = tagProperty.TagValue == null ? tagProperty.DefaultValue : tagProperty.TagValue.Value;

            bool isValue = false;
            // A matching possible text replaces the raw value when isValue comes back true.
            string possText = this.GetPossibleText(tagProperty, ref isValue);

            // For boolean properties GetPossibleText returns text without setting isValue, so they
            // fall through to the localized yes or no strings below.
            if (isValue)
                return possText;  // return assinged text

            // no value string assigned, process objValue
            // because objValue is always set, we don't bother to check its nullity
            if (tagProperty.Type == typeof(bool))
                return (bool)objValue ? InstanceInfo.Infrastructure.LanguageManager.GetString(1150) : InstanceInfo.Infrastructure.LanguageManager.GetString(1151);			
            else if (tagProperty.Type.IsEnum)
                return this.GetTagValueEnum(objValue);
            else
                return objValue.ToString();
        }

        /// <summary>
        /// Loads the current/default template set.
        /// </summary>
        /// <returns> TemplateSet for the current TagGroup </returns>
        private TemplateSet getCurrentTemplateSet()
        {
            // Uses the active skin; without one it falls back to the active profile, or the layout
            // module's default profile, and takes that profile's default skin. The fallback path
            // needs InstanceInfo.LayoutModule, which LoadTags sets.
            Skin actSkin = (Skin)InstanceInfo.Infrastructure.BusinessCore.ActiveSkin;
            if (actSkin == null)
            {
                Quaretix.InShop.LayoutModule.Profile profile = (Quaretix.InShop.LayoutModule.Profile)InstanceInfo.Infrastructure.BusinessCore.ActiveProfile;
                if (profile == null)
                    profile = InstanceInfo.LayoutModule.GetDefaultProfile();
                actSkin = InstanceInfo.LayoutModule.GetDefaultSkin(profile);
            }

            TemplateSet templateSet = actSkin.TemplateSet;

            // A skin without its own template set uses its default one.
            if (templateSet == null)
                templateSet = actSkin.DefaultTemplateSet;

            return templateSet;
        }



        /// <summary>
        /// Opens the modal value editor for the property with the current template set. Only on OK
        /// is the value written, creating the stored value first if the property had none, then
        /// saved if AutoSave is on, announced through OnValueChanged and shown again in the row.
        /// </summary>
        private void DoEditItem(TagProperties tagProperty, int rowIndex)
        {

            // seznam TemplateSetu
            TemplateSet templateSet = getCurrentTemplateSet();

            using (TagValueEdit frmEdit = new TagValueEdit(tagProperty, templateSet))
            {
                if (frmEdit.ShowDialog() == DialogResult.OK)
                {
                    // save value
                    this.TagGroups.PrepareForUpdate();
                    if (tagProperty.TagValue == null)
                        tagProperty.CreateTagPropertiesValue();
                    this.TagGroups.PrepareForUpdate();

                    // frmEdit.TagValue is read here, before the using block disposes the dialog.
                    tagProperty.TagValue.Value = frmEdit.TagValue;
                    if (_autoSave) // otherwise save is done by container
                        this.TagGroups.Save(false);
                    
                    if (this.OnValueChanged != null)
                        this.OnValueChanged(this, EventArgs.Empty);

                    // update list line
                    this.dgProps.Rows[rowIndex].Cells[1].Value = this.GetTagPropertyValue(tagProperty);
                    // Unlike updatePropertyValue this sets plain text colors directly instead of
                    // calling setRowTextColors.
                    this.dgProps.Rows[rowIndex].Cells[1].Style.ForeColor = this.dgProps.Rows[rowIndex].Cells[1].Style.SelectionForeColor = SystemColors.ControlText;
                }
            }
        }

        /// <summary>
        /// Gets the multilangual name of the enum.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public string GetTagValueEnum(object value)
        {
            // Only the Position enum has localized names; an undefined Position value gets the
            // text of the default case, and any other type is shown through ToString.
            if (value.GetType() == typeof(Position))
            {
                switch ((Position)value)
                {
                    default:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1158);
                    case Position.Left:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1159);
                    case Position.Right:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1160);
                    case Position.Top:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1161);
                    case Position.Bottom:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1162);
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// Get the possible text
        /// </summary>
        /// <param name="tagProperty">The tag property.</param>
        /// <param name="isValue"> Vrací false pokud je GetPossibleText vrácen PossibleText, jinak true</param>
        /// <returns></returns>
        private string GetPossibleText(TagProperties tagProperty, ref bool isValue)
        {
            // Returns a display text for the current or default value, or an empty string when
            // none applies; isValue is true only after a string value matched one of
            // PossibleValues.
            isValue = false;

            if (tagProperty.PossibleTexts != null && tagProperty.PossibleTexts.Count > 0)
            {
                if (tagProperty.Type == typeof(string))
                {
                    if (tagProperty.PossibleValues != null && tagProperty.PossibleValues.Count > 0)
                    {
                        // For string properties the value is trimmed and compared without regard
                        // to case, and the text at the same index is used. For example
                        // PossibleValues L and R with texts Left side and Right side and a stored
                        // value of r give Right side.
                        string val = tagProperty.TagValue != null ?
                            tagProperty.TagValue.Value.ToString().Trim() :
                            tagProperty.DefaultValue.ToString().Trim();

                        for (int i = 0; i <= tagProperty.PossibleValues.Count - 1; i++)
                            if (string.Compare(val, tagProperty.PossibleValues[i].ToString().Trim(), true) == 0)
                            {
                                isValue = true;
                                return tagProperty.PossibleTexts[i];
                            }
                    }
                }
                else if (tagProperty.Type == typeof(bool))
                {
                    // Boolean properties map true to the first possible text and false to the
                    // second, and need at least two texts; a missing stored value falls back to
                    // the converted default.
                    bool booleanValue = tagProperty.TagValue == null ? (bool)Quaretix.InShop.Misc.General.StaticFunctions.ConvertToSystemType(tagProperty.DefaultValue, typeof(bool)) : (bool)tagProperty.TagValue.Value;
                    if (tagProperty.PossibleTexts.Count > 1)
                    {
                        if (booleanValue) return tagProperty.PossibleTexts[0];
                        else return tagProperty.PossibleTexts[1];
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Only a click on the button column of a data row opens the editor; header clicks have a
        /// row index of -1.
        /// </summary>
        private void dgProps_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                Tag tag = (Tag)this.tvTags.SelectedNode.Tag;
                this.DoEditItem(this.getPropertyAtRow(e.RowIndex), e.RowIndex);
            }
        }

        /// <summary>
        /// Returns the property kept in the row's Tag by ShowTagProperties, or null for a row
        /// without one.
        /// </summary>
        private TagProperties getPropertyAtRow(int RowIndex)
        {
            if (dgProps.Rows[RowIndex].Tag == null) 
                return null;
            return dgProps.Rows[RowIndex].Tag as TagProperties;
        }


        /// <summary>
        /// Draws boolean values in the value column as an ok or no image followed by the display
        /// text; every other cell is painted by the grid as usual.
        /// </summary>
        private void dgProps_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                TagProperties prop = getPropertyAtRow(e.RowIndex);
                object objValue = prop.TagValue == null ? prop.DefaultValue : prop.TagValue.Value;
                
                if (prop.Type == typeof(bool))
                {
                    // Paints everything except the content, so the image and text drawn below sit
                    // on the normal background and selection colors.
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border
                                        | DataGridViewPaintParts.Background
                                        | DataGridViewPaintParts.ContentBackground
                                        | DataGridViewPaintParts.SelectionBackground
                                        | DataGridViewPaintParts.Focus);

                    bool bValue = (bool)objValue;
                    Graphics g = e.Graphics;
                    // Centers the image vertically: with a 22 pixel cell and a 16 pixel image,
                    // space is 6 and the image is drawn 3 pixels below the cell top.
                    int space = e.CellBounds.Height - Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.ok.Height;

                    if (bValue)
                        g.DrawImage(Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.ok, e.CellBounds.X, e.CellBounds.Y + space/2);
                    else
                        g.DrawImage(Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.no, e.CellBounds.X, e.CellBounds.Y + space/2);

                    // margin 3
                    int imageMargin = Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.Properties.Resources.ok.Width + 3;
                    // The text starts 3 pixels after the image and is centered vertically using
                    // the height of a single measured character.
                    Rectangle textBounds = new Rectangle(e.CellBounds.X + imageMargin, e.CellBounds.Y,
                        e.CellBounds.Width - imageMargin, e.CellBounds.Height);
                    SizeF textSize = e.Graphics.MeasureString("H", e.CellStyle.Font);

                    e.Paint(e.CellBounds, DataGridViewPaintParts.SelectionBackground);

                    // paint text
                    Color txtColor = e.CellStyle.ForeColor;
                    // Selected rows use the selection text color so the text follows the row
                    // highlighting.
                    if ((e.State & DataGridViewElementStates.Selected) != 0)
                        txtColor = e.CellStyle.SelectionForeColor;

                    Brush textBrush = new SolidBrush(txtColor);
                    try
                    {
                        e.Graphics.DrawString(e.FormattedValue.ToString(), e.CellStyle.Font, textBrush,
                            textBounds.X, textBounds.Y + (textBounds.Height - textSize.Height) / 2);
                    }
                    finally
                    {
                        textBrush.Dispose();
                    }
                    // Marks the cell as painted so the grid does not draw its own text over the
                    // image.
                    e.Handled = true;
                }
            }
        }

        private void dgProps_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header double clicks are ignored; any other double click opens the editor for that
            // row's property.
            if (e.RowIndex < 0) return;

            Tag tag = (Tag)this.tvTags.SelectedNode.Tag;
            TagProperties tagProperty = getPropertyAtRow(e.RowIndex);
            DoEditItem(tagProperty, e.RowIndex);
        }


        /// <summary>
        /// The property of the grid's current row, or null when there is no current row.
        /// </summary>
        private TagProperties getSelectedProperty()
        {
            if (this.dgProps.CurrentRow == null)
                return null;

            return getPropertyAtRow(this.dgProps.CurrentRow.Index);
        }

        /// <summary>
        /// Returns the selected tag's hint, or the hint of its group when the tag has none; null
        /// when neither exists.
        /// </summary>
        private string getCurrentTagInfo()
        {
            string propertyInfo = getInfoText(getCurrentTag());
            // tag info not found, try group
            if (String.IsNullOrEmpty(propertyInfo))
            {
                TagGroups tagGroup = getCurrentGroup();
                propertyInfo = getInfoText(tagGroup); // or null
            }
            return propertyInfo;
        }


        private void dgProps_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the editor for the current row; the handler is marked done so the grid
            // does not also move to the next row.
            if (e.KeyCode == Keys.Return)
            {
                Tag tag = (Tag)this.tvTags.SelectedNode.Tag;
                DoEditItem(getSelectedProperty(), dgProps.CurrentRow.Index);
                e.Handled = true;
                return;
            }

            // Backspace or Escape selects the parent of the selected tree node.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Escape)
            {
                // move one level up
                this.tvTags.SelectedNode = this.tvTags.SelectedNode.Parent;
                e.Handled = true;
                return;
            }

            // shortcut for reloading text
            if (e.KeyCode == Keys.F5 && e.Alt && e.Control)
            {
                // Ctrl+Alt+F5 rereads the hint XML and rebuilds both tag and property hints, so
                // edited hint files can be checked without reopening the control.
                EnsureHintXmlLoaded(true);
                _tagInfo = getCurrentTagInfo();
                this.UpdateInfoPanelForCurrentProperty();
                return;
            }
        }

        /// <summary>
        /// Keeps the info panel in step with keyboard and mouse row changes.
        /// </summary>
        private void dgProps_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateInfoPanelForCurrentProperty();
        }

        /// <summary>
        /// Sets up the context menu for the current row's property before it opens. The property is
        /// stored in the menu's Tag, where each click handler reads it back, and items added on the
        /// last opening are removed first. With no property the menu is cancelled; otherwise
        /// booleans show Yes and No, strings with possible values show one item per value, and
        /// every other type shows only the change-value item.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            TagProperties tagProperty = getSelectedProperty();
            contextMenuStrip1.Tag = tagProperty;
 
            removeOldListMenuItems();

            if (tagProperty == null)
            {
                e.Cancel = true;
                return;
            }

            tsMenuItemChangeValue.Visible = false;
            tsMenuItemYes.Visible = false;
            tsMenuItemNo.Visible = false;

            if (tagProperty.Type == typeof(bool))
            {
                tsMenuItemYes.Visible = true;
                tsMenuItemNo.Visible = true;

                // The check mark follows the stored value when there is one, otherwise the
                // converted default.
                bool isChecked = (bool)Quaretix.InShop.Misc.General.StaticFunctions.ConvertToSystemType(tagProperty.DefaultValue, typeof(bool));
                if (tagProperty.TagValue != null) isChecked = (bool)tagProperty.TagValue.Value;
                tsMenuItemYes.Checked = isChecked;
                tsMenuItemNo.Checked = !isChecked;

            }
            else if (tagProperty.Type == typeof(string)
                && tagProperty.PossibleValues != null
                && tagProperty.PossibleValues.Count > 0
            )
            {
                createListMenuItems(tagProperty);
            }
            else
            {
                tsMenuItemChangeValue.Visible = true;
            }
        }

        /// <summary>
        /// Adds one checkable menu item per possible value, each keeping its value in its Tag for
        /// tsItem_Click. Items are labelled with the matching possible texts when there are any,
        /// and with the values themselves otherwise.
        /// </summary>
        private void createListMenuItems(TagProperties tagProperty)
        {
            ToolStripMenuItem item = null;
            try
            {
                // there exist both
                if (tagProperty.PossibleTexts != null && tagProperty.PossibleTexts.Count > 0)
                {
                    for (int i = 0; i < tagProperty.PossibleTexts.Count; i++)
                    {
                        item = new ToolStripMenuItem(tagProperty.PossibleTexts[i].ToString());
                        // Texts and values are matched by position, so PossibleValues needs at
                        // least as many entries as PossibleTexts.
                        item.Tag = tagProperty.PossibleValues[i];
                        item.Click += new EventHandler(tsItem_Click);
                        // is checked?
                        if (tagProperty.TagValue != null)
                            item.Checked = ((string)tagProperty.TagValue.Value == (string)item.Tag);
                        else
                            item.Checked = ((string)tagProperty.DefaultValue == (string)item.Tag);

                        contextMenuStrip1.Items.Add(item);
                    }
                }
                else /* only values */
                {
                    // Without texts, values are compared with object.Equals rather than as
                    // strings.
                    for (int i = 0; i < tagProperty.PossibleValues.Count; i++)
                    {
                        item = new ToolStripMenuItem(tagProperty.PossibleValues[i].ToString());
                        item.Tag = tagProperty.PossibleValues[i];
                        item.Click += new EventHandler(tsItem_Click);
                        // is checked?
                        if (tagProperty.TagValue != null)
                            item.Checked = object.Equals(tagProperty.TagValue.Value, item.Tag);
                        else
                            item.Checked = object.Equals(tagProperty.DefaultValue, item.Tag);
                        contextMenuStrip1.Items.Add(item);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes the items added by createListMenuItems while keeping the three fixed items.
        /// Walking from the end means RemoveAt never shifts an item that has not been checked yet.
        /// </summary>
        private void removeOldListMenuItems()
        {
            // remove previous items
            for (int i = contextMenuStrip1.Items.Count - 1; i >= 0; i--)
            {
                ToolStripMenuItem item = contextMenuStrip1.Items[i] as ToolStripMenuItem;
                if (item == tsMenuItemChangeValue || item == tsMenuItemNo || item == tsMenuItemYes)
                    continue;

                contextMenuStrip1.Items.RemoveAt(i);
                // and dispose
                item.Click -= new EventHandler(tsItem_Click);
                item.Dispose();
            }
        }

        /// <summary>
        /// The clicked item's Tag holds the value to store, and the property comes from the menu's
        /// Tag set while opening.
        /// </summary>
        private void tsItem_Click(object sender, EventArgs e)
        {
            TagProperties tagProperty = contextMenuStrip1.Tag as TagProperties;
            if (tagProperty != null)
            {
                object val = (sender as ToolStripMenuItem).Tag;
                updatePropertyValue(tagProperty, val);
            }
        }

        /// <summary>
        /// Opens the full editor for the property the menu was opened on, using the current row as
        /// the row to refresh.
        /// </summary>
        private void tsMenuItemChangeValue_Click(object sender, EventArgs e)
        {
            TagProperties tagProperty = contextMenuStrip1.Tag as TagProperties;
            if (tagProperty != null)
                DoEditItem(tagProperty, this.dgProps.CurrentRow.Index);
        }

        private void tsMenuItemYes_Click(object sender, EventArgs e)
        {
            TagProperties tagProperty = contextMenuStrip1.Tag as TagProperties;
            if (tagProperty != null)
            {
                updatePropertyValue(tagProperty, true);
            }
        }

        /// <summary>
        /// Writes value into the property, creating the stored value first if needed, saves the
        /// group when AutoSave is on, raises OnValueChanged and refreshes the current row's text
        /// and colors.
        /// </summary>
        private void updatePropertyValue(TagProperties tagProperty, object value)
        {
            // Any exception, including one from Save, ends the update and its message is shown.
            // The row then keeps its old text and colors.
            try
            {
                TagGroups group = this.TagGroups;
                group.PrepareForUpdate();

                if (tagProperty.TagValue == null)
                    tagProperty.CreateTagPropertiesValue();

                tagProperty.TagValue.Value = value;
                if (_autoSave)
                    group.Save();

                if (this.OnValueChanged != null)
                    this.OnValueChanged(this, EventArgs.Empty);

                // The row to refresh is the current cell's row, which dgProps_CellMouseDown moves
                // to the right-clicked row before the menu opens.
                int rowIndex = this.dgProps.CurrentCell.RowIndex;

                // update list line
                this.dgProps.Rows[rowIndex].Cells[1].Value = this.GetTagPropertyValue(tagProperty);
                this.setRowTextColors(tagProperty, rowIndex);
                this.dgProps.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, String.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void tsMenuItemNo_Click(object sender, EventArgs e)
        {
            TagProperties tagProperty = contextMenuStrip1.Tag as TagProperties;

            if (tagProperty != null)
            {
                updatePropertyValue(tagProperty, false);
            }
        }

        private void dgProps_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
        }

        /// <summary>
        /// A right click makes the clicked cell current, so the context menu and
        /// getSelectedProperty work on the row under the mouse instead of the previously selected
        /// one.
        /// </summary>
        private void dgProps_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                dgProps.CurrentCell = dgProps.Rows[e.RowIndex].Cells[e.ColumnIndex];
            }
        }
	}
}
