/*
 * Shows the layout module's tag groups and tags as a tree on the left, and the properties of the
 * selected tag as a grid on the right. Values are edited through a dialog or a context menu and
 * saved through the owning group. The tree is filtered three ways: by a template-options file, by
 * a debounced search box, and by a "new only" mode driven by dates in a per-language hint XML. The
 * same hint XML supplies info-panel texts, bold marks and property dependencies that turn rows
 * read-only. The fields _selectedGroup, _selectedTag, _usedTemplates, hintXml, _newNodes and
 * _treeNodesTable carry state between rebuilding the tree, selecting a node, filling the grid and
 * editing values. They must be used in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks;
using System.IO;
using Quaretix.InShop.Designer.GUI.Components;
using System.Xml;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Designer.DesignerUtilities;


namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    using LayoutModule = Quaretix.InShop.LayoutModule.LayoutModule;
    using TagProperties = Quaretix.InShop.LayoutModule.TagProperties;

    public partial class ModuleControl : UserControl
    {

        #region Private declarations

        /// <summary>
        /// Created in CreateComponentsEx and also published as InstanceInfo.LayoutModule. It
        /// supplies the profiles and tag groups everything else reads.
        /// </summary>
        LayoutModule layoutModule;
        ProfileCollection profiles;
        /// <summary>
        /// LoadTags writes this into BusinessCore.ActiveProfile before reading tag groups, so the
        /// tree and the stored values shown follow this profile.
        /// </summary>
        Quaretix.InShop.LayoutModule.Profile SelectedProfile;
        private int SelTag = -1;
        /// <summary>
        /// Names handed to FormPlacementManager.LoadProperties in LoadSettings; only these
        /// properties are restored from saved placement data.
        /// </summary>
        private string[] propertiesToLoad;
        /// <summary>
        /// Loaded lazily by EnsureHintXmlLoaded and queried with XPath paths of the form
        /// /GROUPS/GROUP/TAG/PROPERTY, each level matched by its name attribute.
        /// </summary>
        System.Xml.XmlDocument hintXml;
        private Dictionary<string, DateTime> _newNodes;
        /// <summary>
        /// Created on first use by EnsureTemplateOptionsXmlLoaded. While it is null or not Loaded,
        /// every group, tag and property visibility check returns true.
        /// </summary>
        private TemplateOptionsProvider templateOptionsProvider;
        /// <summary>
        /// Set by each rebuild to whether a non-empty pattern was used, the "onlynew" pattern
        /// included; button1_Click reads it to decide which filter to apply next.
        /// </summary>
        private bool _isSearch = false;
        /// <summary>
        /// True only after an unfiltered rebuild that ran to its end. The public LoadTags overloads
        /// rebuild the whole tree whenever it is false, for example after a search.
        /// </summary>
        private bool _allTagsLoaded = false;
        

        #endregion Private declarations

        #region Ctor

        /// <summary>
        /// Order matters: CreateComponentsEx must create layoutModule before LoadProfiles reads
        /// profiles. LoadProfiles may already build the tree, either directly or through the combo
        /// box's SelectedIndexChanged.
        /// </summary>
        public ModuleControl()
        {
            InitializeComponent();
            CreateComponentsEx();
            LoadProfiles();
            UpdateGUI();
            DataExchangeStrip dataStrip = new DataExchangeStrip();
            // Inserted at index 0, so the data-exchange strip sits before any other items in
            // toolStrip1. Its sync flags are set below and take effect only when LoadStrips is
            // called after Infrastructure has been assigned.
            toolStrip1.Items.Insert(0, dataStrip);
            DataExchangeStrip.SyncStructure syn = new DataExchangeStrip.SyncStructure();
            syn.DownloadAll = true;
            syn.SyncType = "WEBCONFIG";
            syn.UploadAll = true;
            syn.UploadChanges = true;
            syn.DownloadChanges = false;
            syn.SyncEnabled = false;
            dataStrip.Infrastructure = InstanceInfo.Infrastructure;
            dataStrip.LoadStrips(syn);

            // Replaces any table that LoadTags filled during LoadProfiles with an empty one.
            // findSelectedNode by name falls back to walking the tree when a key is missing, and
            // the next rebuild refills the table.
            _treeNodesTable = new Dictionary<string, TreeNode>();

            // Splitting a single name on ';' gives the one-element array {"InfoPanelVisible"};
            // more property names can be appended, separated by semicolons.
            PropertiesToLoad = "InfoPanelVisible".Split(new char[] { ';' });
        }

        #endregion Ctor

        #region Public properties

        /// <summary>
        /// The user's preference for the info panel, kept apart from _isInfo. The panel is shown
        /// only when this is true and the current selection has hint text.
        /// </summary>
        bool _infoPanelVisible = true;
        /// <summary>
        /// Every assignment goes through setInfoPanelVisible, which also saves settings and
        /// repositions the property grid; the getter returns the stored preference only.
        /// </summary>
        public bool InfoPanelVisible
        {
            get { return _infoPanelVisible; }
            set
            {
                setInfoPanelVisible(value);
            }
        }

        /// <summary>
        /// Refills the grid for the tag last shown by ShowTagProperties without hidden properties;
        /// does nothing while a group or nothing has been shown.
        /// </summary>
        public void RefreshCurrentTag()
        {
            if (_selectedTag != null)
                ShowTagProperties(_selectedTag, false);
        }

        /// <summary>
        /// When no info text exists (_isInfo false), the preference is only stored. setIsInfo(true)
        /// applies it later. For example, closing the panel while a tag has info hides the panel
        /// and shows the reopen button instead.
        /// </summary>
        private void setInfoPanelVisible(bool value)
        {
            _infoPanelVisible = value;
            if (_isInfo)
            {
                infoPanel.Visible = value;

                btnShowInfoPanel.Visible = !value;
            }
            SaveSettings();
            updatePanelPropsPosition();
        }

        bool _isInfo = false;
        /// <summary>
        /// False hides both the panel and its reopen button. True shows exactly one of them
        /// according to _infoPanelVisible. The grid is then moved, because its top depends on
        /// whether the panel is visible.
        /// </summary>
        private void setIsInfo(bool value)
        {
            _isInfo = value;
            if (!_isInfo)
            {
                infoPanel.Visible = false;
                btnShowInfoPanel.Visible = false;
            } else
            {
                btnShowInfoPanel.Visible = !_infoPanelVisible;
                infoPanel.Visible = _infoPanelVisible;
            }
            updatePanelPropsPosition();
        }

        public string[] PropertiesToLoad
        {
            get { return propertiesToLoad; }
            set { propertiesToLoad = value; }
        }

        #endregion Public properties

        #region Create components methods
        /// <summary>
        /// Builds the layout module from the infrastructure services and registers it globally;
        /// getCurrentTemplateSet reads InstanceInfo.LayoutModule, so this must run before anything
        /// asks for a template set.
        /// </summary>
        private void CreateComponentsEx()
        {
            layoutModule = new LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);
            InstanceInfo.LayoutModule = layoutModule;
        }
        
        /// <summary>
        /// Fallback chain: the active skin, else the default skin of the active profile, else the
        /// default skin of the default profile. From that skin it returns TemplateSet, or
        /// DefaultTemplateSet when that is null. It is called per row and per painted cell, so its
        /// cost multiplies with the grid size.
        /// </summary>
        private TemplateSet getCurrentTemplateSet()
        {
            Skin skin = InstanceInfo.Infrastructure.BusinessCore.ActiveSkin as Skin;
            if (skin == null)
            {
                Quaretix.InShop.LayoutModule.Profile profile = InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Quaretix.InShop.LayoutModule.Profile;
                if (profile == null)
                    profile = InstanceInfo.LayoutModule.GetDefaultProfile();
                skin = InstanceInfo.LayoutModule.GetDefaultSkin(profile);
            }
            TemplateSet ts = skin.TemplateSet;
            if (ts == null)
                ts = skin.DefaultTemplateSet;
            return ts;
        }

        #endregion Create components methods

        #region Save/Load settings

        /// <summary>
        /// Restores saved properties, then rebuilds the tree only when template sets were already
        /// computed and the current list differs from it. _usedTemplates is cleared first so
        /// visibility checks recompute it. A selected tag's IDTag is passed on as the key compared
        /// against each tag's PrimaryKey.
        /// </summary>
        public void LoadSettings()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, null, PropertiesToLoad);
            bool reloadTags = false;
            if (_usedTemplates != null)
            {
                List<TemplateSet> newList = getUsedTemplateSets();
                reloadTags = !equalsTemplateSets(_usedTemplates, newList);
            }
            if (reloadTags)
            {
                _usedTemplates = null;
                if (_selectedTag != null)
                    LoadTags(_selectedTag.IDTag);
                else
                    LoadTags();
            }
        }

        /// <summary>
        /// Order-sensitive comparison by IDTemplateSet, and false when either list is null. For
        /// example, ids [1,2] against [2,1] count as different and cause a reload in LoadSettings.
        /// </summary>
        private bool equalsTemplateSets(List<TemplateSet> list1, List<TemplateSet> list2)
        {
            if (list1 == null || list2 == null)
                return false;
            if (list1.Count != list2.Count)
                return false;
            for (int i = 0; i < list1.Count; i++)
            {
                if (list1[i].IDTemplateSet != list2[i].IDTemplateSet)
                    return false;
            }
            return true;
        }

        public void SaveSettings()
        {
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, null);
        }

        /// <summary>
        /// With the info panel visible, the grid starts 10 px below it; otherwise at 79, its
        /// designer position. Height fills the parent minus a 10 px bottom margin. Example: panel
        /// top 68, height 78 gives top 156; in a 473 px parent the height becomes 307.
        /// </summary>
        private void updatePanelPropsPosition()
        {
            if (infoPanel.Visible)
            {
                pnlProps.Top = infoPanel.Top + infoPanel.Height + 10;
            } else
                pnlProps.Top = 79;

            pnlProps.Height = pnlProps.Parent.ClientSize.Height - pnlProps.Top - 10;
        }



        #endregion Save/Load settings

        #region Private methods

        /// <summary>
        /// Captions come from the language manager by id or key. Column headers are set by index,
        /// so the designer column order is relied on: description, text, value, button. tpText.Tag
        /// keeps the base caption so tvTexts_AfterSelect can append the node text without piling up
        /// earlier names.
        /// </summary>
        private void UpdateGUI()
        {
            tpStructure.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1146);
            tpSlimProfile.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1128);
            tpText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1148);
            tpText.Tag = InstanceInfo.Infrastructure.LanguageManager.GetString(1148);
            tpSlimTextEdit.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1149);
            tpSlimText.Text = string.Empty;
            dgProps.Columns[0].HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(1144);
            dgProps.Columns[1].HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(1242);
            dgProps.Columns[2].HeaderText = InstanceInfo.Infrastructure.LanguageManager.GetString(1145);
            dgProps.Columns[3].HeaderText = string.Empty; 
            toolTip1.SetToolTip(btnShowInfoPanel, InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleConfigTagProperties.btnShowInfoPanel.ToolTip"));
            lblSelectSubgroup.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleConfigTagProperties.lblSelectSubGroup");

            ThemeColorManager.ThemeForm(this);


            infoPanel.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            infoPanel.DefaultParagraphBottomMargin = 5;

            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("Normal", this, "LayoutModuleConfigTagProperties");
        }

        /// <summary>
        /// Also raised when LoadProfiles sets SelectedIndex to 0, which is how the initial tree
        /// gets built when there are several profiles.
        /// </summary>
        private void cbProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedProfile = cbProfiles.SelectedItem as Quaretix.InShop.LayoutModule.Profile;
            LoadTags();
        }

        /// <summary>
        /// With exactly one profile, the selector is hidden and the tree is loaded directly.
        /// Otherwise the combo box is filled, and selecting index 0 fires SelectedIndexChanged,
        /// which loads the tree. With zero profiles the empty selector is shown and no tree is
        /// loaded here.
        /// </summary>
        private void LoadProfiles()
        {
            profiles = layoutModule.GetProfiles();
            if (profiles.Count == 1)
            {
                SelectedProfile = profiles[0] as Quaretix.InShop.LayoutModule.Profile;
                tpSlimProfile.Visible = false;
                panel2.Visible = false;
                LoadTags();
            } else 
            {
                tpSlimProfile.Visible = true;
                panel2.Visible = true;
                cbProfiles.Visible = true;
                cbProfiles.BeginUpdate();
                try
                {
                    cbProfiles.Items.Clear();
                    for (int i = 0; i <= profiles.Count - 1; i++)
                        cbProfiles.Items.Add(profiles[i]);
                    if (profiles.Count > 0)
                    {
                        cbProfiles.SelectedIndex = 0;
                        SelectedProfile = cbProfiles.SelectedItem as Quaretix.InShop.LayoutModule.Profile;
                    }
                }
                finally
                {
                    cbProfiles.EndUpdate();
                }
            }
            
        }

        /// <summary>
        /// Cache of template sets used by any profile's skins; refreshed by each public LoadTags,
        /// cleared by LoadSettings, and computed on demand by the visibility checks.
        /// </summary>
        List<TemplateSet> _usedTemplates;

        /// <summary>
        /// Two passes. First collect distinct skins by IDSkin across the skin usage conditions of
        /// all profiles, then distinct template sets by IDTemplateSet. Skins whose TemplateSet is
        /// null contribute nothing. For example, three conditions naming skins 5, 5 and 7, both
        /// skins using template set 3, yield one entry.
        /// </summary>
        private List<TemplateSet> getUsedTemplateSets()
        {
            List<TemplateSet> list = new List<TemplateSet>();
            Dictionary<int, bool> id = new Dictionary<int, bool>();
            Dictionary<int, Skin> allSkins = new Dictionary<int, Skin>();

            ProfileCollection profs = layoutModule.GetProfiles();
            foreach(Quaretix.InShop.LayoutModule.Profile p in profs)
            {
                foreach (SkinUsageCondition sc in p.AllSkinUsageConditions)
                {
                    if (!allSkins.ContainsKey(sc.IDSkin))
                        allSkins.Add(sc.IDSkin, sc.Skin);
                }
            }

            foreach (int i in allSkins.Keys)
            {
                Skin skin = allSkins[i];
                if (skin.TemplateSet != null)
                {
                    if (!id.ContainsKey(skin.TemplateSet.IDTemplateSet))
                    {
                        list.Add(skin.TemplateSet);
                        id.Add(skin.TemplateSet.IDTemplateSet, true);
                    }
                }
            }

            return list;
        }

        private bool isUsedTemplate(string name)
        {
            if (_usedTemplates == null)
                _usedTemplates = getUsedTemplateSets();
            foreach (TemplateSet ts in _usedTemplates)
            {
                if (ts.Name.ToLower() == name.ToLower())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Forces a full rebuild, then reselects the remembered group or tag through the object
        /// overload.
        /// </summary>
        public void LoadTags()
        {
            _allTagsLoaded = false;
            LoadTags(_selectedGroup, _selectedTag, null);
        }

        TagGroups _selectedGroup;
        /// <summary>
        /// Set by ShowTagProperties and fillGroupsInView, so it tracks what the right-hand side
        /// currently shows.
        /// </summary>
        Tag _selectedTag;
        /// <summary>
        /// Row to make current on the next ShowTagProperties call; that method clears it after use.
        /// </summary>
        TagProperties _showProperty = null;

        
        /// <summary>
        /// Rebuilds only when the tree is not complete. Both remembered fields are cleared before
        /// SelectedNode is assigned; the resulting AfterSelect sets them again and consumes
        /// _showProperty. When nothing matches, the first root node is selected.
        /// </summary>
        public void LoadTags(TagGroups selectedGroup, Tag selectedTag, TagProperties selectedProperty)
        {
            if (!_allTagsLoaded)
                LoadTags(-1);
            // Refreshed on every call, even when the tree itself is reused, so the visibility
            // checks during later grid fills use current template sets.
            _usedTemplates = getUsedTemplateSets();
            if (selectedGroup != null || selectedTag != null)
            {
                TreeNode n = findSelectedNode(tvTags.Nodes, selectedGroup, selectedTag);
                _selectedGroup = null;
                _selectedTag = null;
                _showProperty = selectedProperty;
                tvTags.SelectedNode = n;
            }
            if (tvTags.SelectedNode == null)
            {
                if (tvTags.Nodes.Count > 0)
                    tvTags.SelectedNode = tvTags.Nodes[0];
            }
        }

        /// <summary>
        /// Same flow as the object overload, but the group and tag are matched by name through
        /// findSelectedNode's lowercase key table.
        /// </summary>
        public void LoadTags(string selectedGroup, string selectedTag, TagProperties selectedProperty)
        {
            if (!_allTagsLoaded)
                LoadTags(-1);
            _usedTemplates = getUsedTemplateSets();
            if (selectedGroup != null || selectedTag != null)
            {
                TreeNode n = findSelectedNode(tvTags.Nodes, selectedGroup, selectedTag);
                _selectedGroup = null;
                _selectedTag = null;
                _showProperty = selectedProperty;
                tvTags.SelectedNode = n;
            }
            if (tvTags.SelectedNode == null)
            {
                if (tvTags.Nodes.Count > 0)
                    tvTags.SelectedNode = tvTags.Nodes[0];
            }
        }

        /// <summary>
        /// Lowercase "group" and "group/tag" keys mapped to tree nodes; cleared and refilled by
        /// every rebuild.
        /// </summary>
        private Dictionary<string, TreeNode> _treeNodesTable;

        /// <summary>
        /// With only a tag given, its group is derived from it. The first pass checks this level: a
        /// matching group returns itself or descends into its children, and a matching tag id
        /// returns. The second pass recurses into every node with children. Both null returns null
        /// at once.
        /// </summary>
        public TreeNode findSelectedNode(TreeNodeCollection nodes, TagGroups selectedGroup, Tag selectedTag)
        {
            if (selectedGroup == null && selectedTag == null)
                return null;
            if (selectedGroup == null && selectedTag != null)
                selectedGroup = selectedTag.TagGroups;

            foreach (TreeNode n in nodes)
            {
                if (n.Tag is TagGroups)
                {
                    TagGroups tg = n.Tag as TagGroups;
                    if (tg.IDTagGroups == selectedGroup.IDTagGroups)
                    {
                        if (selectedTag == null)
                            return n;
                        return findSelectedNode(n.Nodes, selectedGroup, selectedTag);
                    }
                }
                if (n.Tag is Tag && selectedTag != null)
                {
                    Tag t = n.Tag as Tag;
                    if (t.IDTag == selectedTag.IDTag)
                        return n;
                }
            }
            foreach (TreeNode n in nodes)
            {
                if (n.Nodes.Count > 0)
                {
                    TreeNode n1 = findSelectedNode(n.Nodes, selectedGroup, selectedTag);
                    if (n1 != null)
                        return n1;
                }
            }
            return null;
        }

        /// <summary>
        /// An empty group name returns null. The key is "group" or "group/tag" in lowercase, e.g.
        /// "Header","Logo" gives "header/logo", and is tried in the table first. Otherwise the tree
        /// is searched with case-insensitive name comparisons, the same way the object overload
        /// does.
        /// </summary>
        public TreeNode findSelectedNode(TreeNodeCollection nodes, string groupName, string tagName)
        {
            if (string.IsNullOrEmpty(groupName))
                return null;

            TreeNode n1;
            string key = groupName.ToLower();
            if (!string.IsNullOrEmpty(tagName))
                key += "/" + tagName.ToLower();
            if (_treeNodesTable.ContainsKey(key))
                return _treeNodesTable[key];

            foreach (TreeNode n in nodes)
            {
                if (n.Tag is TagGroups)
                {
                    TagGroups tg = n.Tag as TagGroups;
                    if (string.Compare(tg.Name, groupName, true) == 0)
                    {
                        if (string.IsNullOrEmpty(tagName))
                            return n;
                        n1 = findSelectedNode(n.Nodes, groupName, tagName);
                        return n1;
                    }
                }
                if (n.Tag is Tag && !string.IsNullOrEmpty(tagName))
                {
                    Tag t = n.Tag as Tag;
                    if (string.Compare(t.Name, tagName, true) == 0)
                        return n;
                }
            }
            foreach (TreeNode n in nodes)
            {
                if (n.Nodes.Count > 0)
                {
                    n1 = findSelectedNode(n.Nodes, groupName, tagName);
                    if (n1 != null)
                        return n1;
                }
            }
            return null;
        }

        /// <summary>
        /// Unfiltered rebuild; a key of -1 marks no tag for selection.
        /// </summary>
        private void LoadTags(int selectedTagPrimaryKey)
        {
            LoadTags(selectedTagPrimaryKey, null);
        }

        /// <summary>
        /// Rebuilds the whole tree under the active profile, keeping groups and tags that pass
        /// template visibility and the optional filter. Groups that end up without tags are left
        /// out.
        /// </summary>
        private void LoadTags(int selectedTagPrimaryKey, string searchPattern)
        {
            // The flag is cleared before the rebuild. If an exception is logged below, the tree
            // stays marked incomplete and the next public LoadTags call reloads it.
            _allTagsLoaded = false;
            if (_treeNodesTable != null)
                _treeNodesTable.Clear();
            else
                _treeNodesTable = new Dictionary<string, TreeNode>();
            // Normalisation: trimmed, lowercased, diacritics removed. For example, "  Logo "
            // becomes "logo". A typed search that normalises to "onlynew" switches to the
            // new-items filter.
            string pattern = string.IsNullOrEmpty(searchPattern) ? string.Empty : StringUtils.RemoveDiacriticsStr(searchPattern.Trim().ToLower()); ;
            bool isSearch = !string.IsNullOrEmpty(pattern);
            bool showOnlyNew = pattern == "onlynew";

            // The new-items filter reads _newNodes, which exists only after the hint XML has been
            // loaded.
            if (showOnlyNew)
                EnsureHintXmlLoaded(false);

            _isSearch = isSearch;

            TreeNode selNode = null;
            tvTags.BeginUpdate();
            try
            {
                tvTags.Nodes.Clear();
                
                InstanceInfo.Infrastructure.BusinessCore.ActiveProfile = SelectedProfile;

                TagGroupsCollection coll = layoutModule.GetTagGroups();
                // The same priority ordering setup is applied to each group's tag collection below
                // and to the property collection in ShowTagProperties.
                coll.OrderByPriority = true;
                
                for (int i = 0; i <= coll.Count - 1; i++)
                {
                    TagGroups tg = coll[i];

                    bool isVisible = isTagGroupVisible(tg);

                    if (!isVisible)
                        continue;

                    TreeNode tn = new TreeNode();

                    // Dictionary.Add throws on a second group with the same lowercase name. The
                    // catch below logs the exception and leaves the tree as far as it got, with
                    // _allTagsLoaded false.
                    _treeNodesTable.Add(tg.Name.ToLower(), tn);

                    tn.Tag = coll[i];
                    tn.ImageIndex = 1;
                    tn.SelectedImageIndex = 1;
                    tn.Text = coll[i].Description;
                    bool isGroupNew = isGroupMarkedAsNew(coll[i]);
                    TagCollection tagCol = coll[i].Tags;

                    tagCol.Priority = int.MinValue;
                    tagCol.Using = int.MinValue;
                    tagCol.OrderByPriority = true;

                    if (tagCol.Count > 0)
                    {
                        {
                            for (int j = 0; j <= tagCol.Count - 1; j++)
                            {
                                Tag tag = tagCol[j];
                                if (showOnlyNew)
                                {
                                    if (!isGroupNew && !isTagMarkedAsNew(tag) && !hasTagPropertiesMarkedAsNew(tag))
                                    {
                                        continue;
                                    }
                                }
                                else if (isSearch && !containsSearch(pattern, tag.Description))
                                {
                                    bool propertyFound = false;
                                    foreach (TagProperties tagProperty in tag.TagProperties)
                                    {
                                        string possibleValues;
                                        if (isTagPropertyVisible(tag, tagProperty, out possibleValues))
                                        {
                                            if (containsSearch(pattern, tagProperty.Description))
                                            {
                                                propertyFound = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (!propertyFound)
                                        continue;
                                }
                                // Template visibility is checked after the filters, so a tag
                                // matched by search can still be dropped here.
                                if (!isTagVisible(tag))
                                    continue;
                                TreeNode tn1 = new TreeNode();
                                tn1.Tag = tag;

                                string key = tag.TagGroups.Name.ToLower() + "/" + tag.Name.ToLower();
                                _treeNodesTable.Add(key, tn1);

                                // Only the tag whose PrimaryKey equals the requested key becomes
                                // the selection candidate; -1 matches none.
                                if (tag.PrimaryKey == selectedTagPrimaryKey)
                                    selNode = tn1;
                                tn1.NodeFont = this.Font;
                                tn1.Text = tag.Description;
                                tn1.ImageIndex = 0;
                                tn1.SelectedImageIndex = 0;
                                tn.Nodes.Add(tn1);
                            }
                        }
                        // A group is added and expanded only when at least one tag survived, so a
                        // search with no hits in a group removes the whole group from view.
                        if (tn.Nodes.Count > 0)
                        {
                            tvTags.Nodes.Add(tn);
                            tn.Expand();
                        }
                    }

                }
                // With no candidate and no remembered group, the first root node is selected.
                // Otherwise selNode is assigned even when null, and the view scrolls so the tag's
                // group is at the top. Callers then fall back to the first root when nothing ended
                // up selected.
                if (tvTags.Nodes.Count > 0)
                {
                    if (selNode == null && _selectedGroup == null)
                        tvTags.SelectedNode = tvTags.Nodes[0];
                    else
                    {
                        tvTags.SelectedNode = selNode;
                        if (selNode != null)
                            tvTags.TopNode = selNode.Parent;
                    }
                }
                // Filtered trees do not count as complete, which forces the next public LoadTags
                // to rebuild from scratch.
                _allTagsLoaded = !isSearch && !showOnlyNew;
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                tvTags.EndUpdate();
                // Runs in finally, so "new" icons are applied even when the rebuild stopped on an
                // exception.
                markNewTreeItems();
            }
        }

        private void markNewTreeItems()
        {
            EnsureHintXmlLoaded(false);
            if (_newNodes != null)
            {
                foreach (string key in _newNodes.Keys)
                {
                    string[] str = key.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    string group = str[0];
                    string tag = string.Empty;
                    if (str.Length > 1)
                        tag = str[1];
                    
                    TreeNode node = findSelectedNode(tvTags.Nodes, group, tag);
                    if (node != null)
                    {
                        int imageIndex = 2;
                        if (string.IsNullOrEmpty(tag))
                            imageIndex = 3;
                        node.ImageIndex = imageIndex;
                        node.SelectedImageIndex = imageIndex;
                        if (node.Nodes.Count > 0)
                        {
                            foreach (TreeNode t1 in node.Nodes)
                            {
                                t1.ImageIndex = 2;
                                t1.SelectedImageIndex = 2;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The combo box shows each profile's ISObject.TextID instead of the object's ToString.
        /// </summary>
        private void cbProfiles_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ((Quaretix.InShop.LayoutModule.Profile) e.ListItem).ISObject.TextID;
        }

        /// <summary>
        /// Reads tvTags.SelectedNode rather than e.Node, which is why ModuleControl_VisibleChanged
        /// can call this with a dummy node. Level 0 (a group) shows the list of its tags; any
        /// deeper node is treated as a Tag and shows the property grid.
        /// </summary>
        private void tvTexts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            tpText.Text = tpText.Tag.ToString() + " " + tvTags.SelectedNode.Text;
            if (tvTags.SelectedNode.Level == 0)
            {
                pnlProps.Visible = false;
                infoPanel.Visible = false;
                tpSlimTextEdit.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleConfigTagProperties.HintSelectSubGroup");
                fillGroupsInView(tvTags.SelectedNode);
                panelSubgroups.Visible = true;
                _tagInfo = string.Empty;
                // Groups never show info text here; setIsInfo(false) hides both the panel and its
                // reopen button.
                setIsInfo(false);
                lazyFocus(lvGroups);
            }
            else
            {
                tpSlimTextEdit.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1149);
                // Layout is suspended while the grid is refilled and the panels are swapped, then
                // resumed once at the end.
                pnlProps.Parent.SuspendLayout();
                ShowTagProperties((Tag)tvTags.SelectedNode.Tag, false);
                // Computed after the grid is filled. updateInfoPanelForCurrentProperty then
                // combines it with the hint of the current row and may override the visibility
                // just set.
                _tagInfo = getCurrentTagInfo();
               
                setIsInfo(!string.IsNullOrEmpty(_tagInfo));

                updateInfoPanelForCurrentProperty();

                panelSubgroups.Visible = false;
                pnlProps.Visible = true;
                pnlProps.Parent.ResumeLayout();
                lazyFocus(dgProps);
            }
        }

        /// <summary>
        /// Ondelaye focus na zadany control
        /// </summary>
        /// <param name="control"></param>
        private void lazyFocus(Control control)
        {
            timer1.Enabled = false;
            timer1.Interval = 800;
            timer1.Tag = control;
            timer1.Enabled = true;
        }

        /// <summary>
        /// Naplni seznam tagy vybrane skupiny.
        /// </summary>
        /// <param name="groupNode"></param>
        private void fillGroupsInView(TreeNode groupNode)
        {
            lvGroups.Items.Clear();
            _selectedTag = null;
            _selectedGroup = groupNode.Tag as TagGroups;
            bool isGroupNew = isGroupMarkedAsNew(_selectedGroup);
            foreach (TreeNode node in groupNode.Nodes)
            {
                Tag tag = node.Tag as Tag;
                ListViewItem item = new ListViewItem(tag.Description);
                item.Tag = node;
                item.Name = tag.Name;
                int imageIndex = 0;
                bool isTagNew = isTagMarkedAsNew(tag);
                if (isGroupNew || isTagNew)
                    imageIndex = 2;
                item.ImageIndex = imageIndex;
                lvGroups.Items.Add(item);
            }
        }

        /// <summary>
        /// Groups are keyed by plain name; _newNodes ignores case, so the hint XML's names need not
        /// match in case.
        /// </summary>
        private bool isGroupMarkedAsNew(TagGroups group)
        {
            bool result = false;
            if (_newNodes != null && _newNodes.Count > 0)
            {
                string key = group.Name;
                result = _newNodes.ContainsKey(key);
            }
            return result;
        }

        private bool isTagMarkedAsNew(Tag tag)
        {
            bool result = false;
            if (_newNodes != null && _newNodes.Count > 0)
            {
                string key = tag.TagGroups.Name + "/" + tag.Name;
                result = _newNodes.ContainsKey(key);
            }
            return result;
        }

        private bool hasTagPropertiesMarkedAsNew(Tag tag)
        {
            bool result = false;
            if (_newNodes != null && _newNodes.Count > 0)
            {
                string key = tag.TagGroups.Name + "/" + tag.Name + "/*";
                result = _newNodes.ContainsKey(key);
            }
            return result;
        }

        /// <summary>
        /// Key "group/tag/property", built from the property's own TagItem rather than the selected
        /// tag.
        /// </summary>
        private bool isPropertyMarkedAsNew(TagProperties property)
        {
            bool result = false;
            if (_newNodes != null && _newNodes.Count > 0)
            {
                string key = property.TagItem.TagGroups.Name + "/" + property.TagItem.Name + "/" + property.Name;
                result = _newNodes.ContainsKey(key);
            }
            return result;
        }

        /// <summary>
        /// False when TextID is empty, when building UserText throws, or when no user-language text
        /// exists; otherwise the UseUserText flag decides.
        /// </summary>
        private static bool HasUserText(TagProperties tagProperty)
        {
            string textId = tagProperty.TextID;

            if (string.IsNullOrEmpty(textId))
                return false;

            UserText userText;
            try
            {
                userText = new UserText(InstanceInfo.Infrastructure.BusinessCore, textId);
            }
            catch (Exception)
            {
                userText = null;
            }

            if (userText != null && userText.UserLanguageText != null)
                return userText.UserLanguageText.UseUserText;
            return false;
        }

        /// <summary>
        /// Counts how far the DependsOn chain goes through properties of the same tag. Example: A
        /// depends on B, B on C, C on nothing gives 2. The walk stops at a missing property and
        /// returns at most 4, which also ends circular chains. The result sets the indent to 10 +
        /// 15 × level px.
        /// </summary>
        private int getDependencyLevel(Tag tag, TagProperties tagProperty)
        {
            if (string.IsNullOrEmpty(tagProperty.DependsOn))
                return 0;
            string dependsOn = tagProperty.DependsOn;
            int level = 0;
            while (!string.IsNullOrEmpty(dependsOn))
            {
                TagProperties tp = tag.GetTagProperty(dependsOn);
                if (tp != null)
                {
                    level++;
                    dependsOn = tp.DependsOn;
                    if (level > 3 || string.IsNullOrEmpty(dependsOn))
                        return level;
                }
                else
                    break;
            }
            return level;
        }

        /// <summary>
        /// RowCount is first set to all properties, then trimmed to the rows actually filled; props
        /// is the index of the last filled row. Hidden properties are skipped unless showHidden
        /// (Ctrl+F5), and then they are drawn gray. The template's narrowed value list is copied
        /// into AllowedValues only in normal mode.
        /// </summary>
        private void ShowTagProperties(Tag tag, bool showHidden)
        {
            bool hasSearch = false;
            bool searchResult = false;

            // Diacritics are removed here but case is not changed; containsSearch lowercases this
            // text itself.
            string searchText = StringUtils.RemoveDiacriticsStr(txbSearch.Text.Trim());
            hasSearch = searchText != string.Empty;

            _selectedTag = tag;
            _selectedGroup = tag.TagGroups;
            
            TemplateSet templateSet = getCurrentTemplateSet();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                dgProps.Tag = tag;
                tag.TagProperties.OrderByPriority = true;
                tag.TagProperties.Priority = int.MinValue;
                tag.TagProperties.Using = int.MinValue;
                dgProps.RowCount = tag.TagProperties.Count;
                int props = -1;
                int showPropIndex = -1;

                for (int i = 0; i <= tag.TagProperties.Count - 1; i++)
                {
                    TagProperties tagProperty = tag.TagProperties[i];
                    bool visible = true;

                    bool hasOnlyTemplateValues = tagProperty.DefaultValuesForTemplates.Count > 0;

                    visible = isTagPropertyVisible(tag, tagProperty, out string possibleValues);

                    if (!visible && !showHidden)
                        continue;

                    if (possibleValues != null && !showHidden)
                        tagProperty.AllowedValues = possibleValues;

                    props++;

                    if (_showProperty != null)
                    {
                        if (_showProperty.IDTagProperties == tagProperty.IDTagProperties)
                            showPropIndex = props;
                    }

                    dgProps.Rows[props].Tag = tagProperty;
                    // DependsOn and IsRequired are overwritten from the hint XML on every fill, so
                    // that file is their only source here; enabledValues is used only when a
                    // dependency exists.
                    tagProperty.DependsOn = getDependsOnFromXml(tag, tagProperty, out string[] enabledValues, out bool isRequired);
                    tagProperty.IsRequired = isRequired;
                    dgProps.Rows[props].ReadOnly = false;

                    if (!string.IsNullOrEmpty(tagProperty.DependsOn))
                    {
                        tagProperty.EnabledForValues = enabledValues;

                        if (tagProperty.EnabledForValues != null)
                        {
                            // The parent row is looked up by name among the rows' Tag values. When
                            // found, the child is registered with the parent so later edits can
                            // re-evaluate it through updateDependentRows.
                            int rowIndex = findPropertyRow(tagProperty.DependsOn);
                            if (rowIndex != -1)
                            {
                                TagProperties tp1 = getPropertyAtRow(rowIndex);
                                // Taken from the parent row's state before the value test. A
                                // read-only parent forces the child read-only whatever the
                                // parent's value.
                                bool enabled = !dgProps.Rows[rowIndex].ReadOnly;
                                if (tp1 != null)
                                {
                                    tp1.AddDependent(tagProperty);
                                    // The parent's effective value: its stored value, or the
                                    // template default when none is stored.
                                    object mainValue = GetTagPropertyValue(tp1);
                                    if (mainValue != null)
                                    {
                                        bool enabledByValue = isEnabledByParentValue(enabledValues, mainValue);
                                        
                                        if (enabledByValue)
                                            dgProps.Rows[props].ReadOnly = false;
                                        else
                                            dgProps.Rows[props].ReadOnly = true;
                                    }
                                }
                                if (!enabled)
                                    dgProps.Rows[props].ReadOnly = true;
                            }
                        }
                    }

                    dgProps.Rows[props].Cells[0].Value = tagProperty.Description;
                    dgProps.Rows[props].Cells[1].Value = GetTagPropertyUserLanguageText(tagProperty);
                    dgProps.Rows[props].Cells[2].Value = GetTagPropertyValueForDisplay(tagProperty);
                    // The button column only shows an ellipsis; dgProps_CellClick on that column
                    // opens the edit dialog.
                    dgProps.Rows[props].Cells[3].Value = "…";
                    dgProps.Rows[props].DefaultCellStyle.ForeColor = SystemColors.ControlText;
                        
                    if (!visible)
                        dgProps.Rows[props].DefaultCellStyle.ForeColor = SystemColors.GrayText;

                    if (!string.IsNullOrEmpty(tagProperty.DependsOn))
                    {
                        int level = getDependencyLevel(tag, tagProperty);
                        // Dependent rows are indented by their depth. Level 2 gives a left padding
                        // of 40 px against the 10 px of a row without a dependency.
                        dgProps.Rows[props].Cells[0].Style.Padding = new Padding(10 + 15 * level, dgProps.Rows[props].DefaultCellStyle.Padding.Top, dgProps.Rows[props].DefaultCellStyle.Padding.Right, dgProps.Rows[props].DefaultCellStyle.Padding.Bottom);
                    }
                    else
                        dgProps.Rows[props].Cells[0].Style.Padding = new Padding(10, dgProps.DefaultCellStyle.Padding.Top, dgProps.DefaultCellStyle.Padding.Right, dgProps.DefaultCellStyle.Padding.Bottom);

                    // Must run after ReadOnly is final for this row, since read-only rows get gray
                    // text and skip the highlight for a missing required value.
                    setRowTextColors(tagProperty, props, templateSet);

                    bool isPropMarked = isPropertyMarked(tag, tagProperty);

                    if (isPropMarked)
                        dgProps.Rows[props].Cells[0].Style.Font = new Font(dgProps.Font, FontStyle.Bold);
                    else
                        dgProps.Rows[props].Cells[0].Style.Font = new Font(dgProps.Font, FontStyle.Regular);
                    
                    // Alternating back colors come from the theme and are counted over visible
                    // rows, not over the tag's property index.
                    if (props % 2 != 0)
                    {
                        dgProps.Rows[props].DefaultCellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.DataGridViewEvenRow).FirstColor;
                    } else
                    {
                        dgProps.Rows[props].DefaultCellStyle.BackColor = ThemeColorManager.GetColorElementData(ColorElement.ToolStripBackground).FirstColor;
                    }
                    dgProps.Rows[props].Cells[3].Style.BackColor = SystemColors.Control;
                    dgProps.Rows[props].Cells[3].Style.SelectionBackColor = SystemColors.Control;

                    // The first visible property whose description contains the search text
                    // becomes the current cell; later matches are ignored.
                    if (hasSearch)
                    {
                        if (!searchResult)
                        {
                            if (containsSearch(searchText, tagProperty.Description))
                            {
                                searchResult = true;
                                dgProps.CurrentCell = dgProps.Rows[props].Cells[0];
                            }
                        }
                    }
                }
                // Example: 12 properties, 9 visible, so props ends at 8 and the grid is cut back
                // to 9 rows.
                int rowCount = props + 1;
                if (dgProps.RowCount > rowCount)
                    dgProps.RowCount = rowCount;

                if (showPropIndex != -1)
                    dgProps.CurrentCell = dgProps.Rows[showPropIndex].Cells[0];
                
                _showProperty = null;
                
                dgProps.Invalidate();
                               
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Rules: a null list enables; a first entry "*" enables. A single entry "!x" enables
        /// unless the lowercased value equals x, ignoring case. Otherwise the lowercased value must
        /// appear exactly in the list, so list entries need to be lowercase. Examples:
        /// ["left","right"] with value "Left" gives true; ["!none"] with "None" gives false; a bool
        /// true is compared as "true".
        /// </summary>
        private static bool isEnabledByParentValue(string[] enabledForValues, object mainValue)
        {
            if (enabledForValues == null)
                return true;
            if (enabledForValues.Length > 0 && enabledForValues[0] == "*")
                return true;
            string mainValString = string.Empty;
            if (mainValue != null)
                mainValString = mainValue.ToString().ToLower();
            if (enabledForValues.Length == 1 && enabledForValues[0].StartsWith("!"))
            {
                bool enabledByValue = enabledForValues[0].ToLower() == ("!" + mainValString);
                return !enabledByValue;
            }
            int index = Array.IndexOf(enabledForValues, mainValString);
            return index != -1;
        }

        /// <summary>
        /// A null value never matches. The value is trimmed, lowercased and stripped of diacritics;
        /// searchText is only lowercased, so callers must strip diacritics from it first.
        /// </summary>
        private static bool containsSearch(string searchText, string value)
        {
            if (value == null)
                return false;
            return StringUtils.RemoveDiacriticsStr(value.Trim().ToLower()).Contains(searchText.ToLower());
        }

        /// <summary>
        /// Reads the PROPERTY node of this tag. "required" is set only when the attribute is
        /// present. "enabledforvalues" is split on ';' only when "dependson" is present. Returns
        /// the trimmed dependson name, or null when there is no node or no dependency. Names are
        /// placed inside single-quoted XPath literals.
        /// </summary>
        private string getDependsOnFromXml(Tag tag, TagProperties tagProperties, out string[] enabledForValues, out bool required)
        {
            EnsureHintXmlLoaded(false);
            enabledForValues = null;
            required = false;
            XmlNode n = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + tagProperties.Name + "']");
            if (n != null)
            {
                string strReq = StaticFunctions.GetAttributeValue(n, "required");
                if (!string.IsNullOrEmpty(strReq))
                {
                    required = StaticFunctions.BoolFromString(strReq);
                }

                string dependsOn = StaticFunctions.GetAttributeValue(n, "dependson");
                if (!string.IsNullOrEmpty(dependsOn))
                {
                    string str = dependsOn.Trim();
                    string enabledValues = StaticFunctions.GetAttributeValue(n, "enabledforvalues");
                    if (!string.IsNullOrEmpty(enabledValues))
                        enabledForValues = enabledValues.Split(new char[] { ';' });
                    return str;
                }
            }
            return null;
        }

        /// <summary>
        /// ManagerHidden hides a property regardless of template options. Without a loaded options
        /// file, every other property is visible with no narrowed values; otherwise the provider
        /// decides using the template sets in use and may return a reduced value list.
        /// </summary>
        private bool isTagPropertyVisible(Tag tag, TagProperties tagProperties, out string possibleValues)
        {
            if (tagProperties.ManagerHidden)
            {
                possibleValues = null;
                return false;
            }
                
            EnsureTemplateOptionsXmlLoaded(false);
            if (templateOptionsProvider == null || !templateOptionsProvider.Loaded)
            {
                possibleValues = null;
                return true;
            }

            if (_usedTemplates == null)
                _usedTemplates = getUsedTemplateSets();

            return templateOptionsProvider.getIsTagPropertyVisible(tag, tagProperties, _usedTemplates, out possibleValues);
        }

        /// <summary>
        /// Besides the provider's verdict, a tag is hidden when all of its properties are
        /// ManagerHidden. Example: 3 properties, 3 hidden gives a count of 0, so it is hidden. This
        /// count is only checked when an options file is loaded.
        /// </summary>
        private bool isTagVisible(Tag tag)
        {
            EnsureTemplateOptionsXmlLoaded(false);
            if (templateOptionsProvider == null || !templateOptionsProvider.Loaded)
                return true;

            if (_usedTemplates == null)
                _usedTemplates = getUsedTemplateSets();

            bool visible = templateOptionsProvider.getIsTagVisible(tag, _usedTemplates);
            if (visible)
            {
                int count = tag.TagProperties.Count;
                for (int i = 0; i < tag.TagProperties.Count; i++)
                {
                    if (tag.TagProperties[i].ManagerHidden)
                        count--;
                }
                if (count <= 0)
                    visible = false;
            }

            return visible;
        }

        private bool isTagGroupVisible(TagGroups tagGroup)
        {
            EnsureTemplateOptionsXmlLoaded(false);
            if (templateOptionsProvider == null || !templateOptionsProvider.Loaded)
                return true;

            if (_usedTemplates == null)
                _usedTemplates = getUsedTemplateSets();

            return templateOptionsProvider.getIsTagGroupVisible(tagGroup, _usedTemplates);
        }

        /// <summary>
        /// Value cell: gray when read-only; salmon background when required and empty. Blue bold
        /// for a non-default stored value, red (with the description) when the value is invalid for
        /// the template set. Blue bold also when the default differs from the template default. The
        /// text cell turns blue bold when a user text is active.
        /// </summary>
        private void setRowTextColors(TagProperties tagProperty, int rowIndex, TemplateSet templateSet)
        {
            Color color = SystemColors.ControlText;
            Color selColor = SystemColors.HighlightText;
            bool propIsReadOnly = dgProps.Rows[rowIndex].ReadOnly;
            Color backColor = dgProps.Rows[rowIndex].DefaultCellStyle.BackColor;
            if (propIsReadOnly)
            {
                color = SystemColors.GrayText;
                selColor = SystemColors.HighlightText;
            } else
            {
                if (tagProperty.IsRequired)
                {
                    if (tagProperty.TagValue == null || string.IsNullOrEmpty(tagProperty.TagValue.strValue))
                    {
                        backColor = Color.LightSalmon;
                    }
                }
            }
            dgProps.Rows[rowIndex].Cells[2].Style.BackColor = backColor;
            // Kept separately because color is reused for the text column below and may still
            // change to blue after the value cell is done.
            Color colorTValue = color;
            Color colorSelTValue = selColor;
            dgProps.Rows[rowIndex].DefaultCellStyle.SelectionForeColor = colorSelTValue;
            if (dgProps.Rows[rowIndex].ReadOnly)
            {
                dgProps.Rows[rowIndex].Cells[0].Style.ForeColor = color;
                dgProps.Rows[rowIndex].Cells[0].Style.SelectionForeColor = selColor;
            }
            else
            {
                dgProps.Rows[rowIndex].Cells[0].Style.ForeColor = dgProps.ForeColor;
                dgProps.Rows[rowIndex].Cells[0].Style.SelectionForeColor = colorSelTValue;
            }

            bool hasUserText = HasUserText(tagProperty);

            if (tagProperty.TagValue != null && tagProperty.IsDefault == false && !propIsReadOnly)
            {
                colorTValue = Color.Blue;
                dgProps.Rows[rowIndex].Cells[2].Style.Font = new Font(dgProps.Font, FontStyle.Bold);
                hasUserText = HasUserText(tagProperty);
            } else
            {
                colorTValue = color;
                dgProps.Rows[rowIndex].Cells[2].Style.Font = new Font(dgProps.Font, FontStyle.Regular);
            }

            if (tagProperty.TagValue != null && tagProperty.DefaultValuesForTemplates.Count > 0)
            {
                if (tagProperty.IsInvalidValue(templateSet))
                {
                    colorTValue = Color.Red;
                    colorSelTValue = Color.Red;
                    dgProps.Rows[rowIndex].Cells[0].Style.ForeColor = colorTValue;
                    dgProps.Rows[rowIndex].Cells[0].Style.SelectionForeColor = colorSelTValue;
                }
                else if (tagProperty.IsDefault)
                {
                    object tplVal = tagProperty.GetDefaultValue(templateSet);
                    if (tagProperty.DefaultValue != tplVal)
                    {
                        colorTValue = Color.Blue;
                        dgProps.Rows[rowIndex].Cells[2].Style.Font = new Font(dgProps.Font, FontStyle.Bold);
                    }
                }
            }

            dgProps.Rows[rowIndex].Cells[2].Style.ForeColor = colorTValue;
            dgProps.Rows[rowIndex].Cells[2].Style.SelectionForeColor = colorSelTValue;

            if (hasUserText)
            {
                color = Color.Blue;
                dgProps.Rows[rowIndex].Cells[1].Style.Font = new Font(dgProps.Font, FontStyle.Bold);
            }
            else
                dgProps.Rows[rowIndex].Cells[1].Style.Font = new Font(dgProps.Font, FontStyle.Regular);
            dgProps.Rows[rowIndex].Cells[1].Style.ForeColor = color;
            dgProps.Rows[rowIndex].Cells[1].Style.SelectionForeColor = colorSelTValue;
        }

        /// <summary>
        /// Scans every language entry and keeps the one for the active language, the last one if
        /// there are several. It returns the user text when UseUserText is set and the default text
        /// otherwise. An empty TextID or any exception gives an empty string.
        /// </summary>
        private string GetTagPropertyUserLanguageText(TagProperties tagProperty)
        {
            string result = string.Empty;

            string textId = tagProperty.TextID;
            if (string.IsNullOrEmpty(textId))
                return result;

            try
            {
                UserText userText = new UserText(InstanceInfo.Infrastructure.BusinessCore, textId);
                if (userText != null)
                {
                    foreach (UserLanguageText ult in userText.AllUserLanguageTexts)
                    {
                        if (ult.IDLanguage == InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage.IDLanguage)
                            result = ult.UseUserText ? ult.Text : ult.DefaultText;
                    }
                }
            }
            catch (Exception) {
                return string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Without a stored value the template default is used; language-dependent values come from
        /// GetTagPropertyValue. Possible-text mapping is tried first, and string arrays always
        /// count as mapped. Otherwise bools become one of two localized strings, Position values go
        /// through GetTagValueEnum, and anything else uses ToString. With no stored value and
        /// template defaults present, the text is wrapped in the localized "default by templates"
        /// format.
        /// </summary>
        private string GetTagPropertyValueForDisplay(TagProperties tagProperty)
        {
            string result;

            TemplateSet templateSet = getCurrentTemplateSet();
            object def = tagProperty.GetDefaultValue(templateSet);
            
            object val = null;
            if (tagProperty.TagValue == null)
                val = def;
            else
            {
                if (tagProperty.LangDependant)
                {
                    val = tagProperty.GetTagPropertyValue();
                }
                else
                    val = tagProperty.TagValue.Value;

            }

            bool isValue = false;
            string text = string.Empty;
            if (tagProperty.Type != typeof(string[]))
            {
                text = GetPossibleText(tagProperty, templateSet, ref isValue);
            }
            else
            {
                text = GetPossibleTexts(tagProperty, templateSet, ref isValue);
                isValue = true;
            }
                
            if (isValue)
            {
                // nothing
            }
            else
            {
                if (tagProperty.Type == typeof(bool))
                    text = (bool)val ? InstanceInfo.Infrastructure.LanguageManager.GetString(1150) : InstanceInfo.Infrastructure.LanguageManager.GetString(1151);
                else if (tagProperty.Type.IsEnum)
                {
                    text = GetTagValueEnum(val);
                }
                else
                    text = val == null ? string.Empty : val.ToString();
            }

            if (tagProperty.TagValue == null && tagProperty.DefaultValuesForTemplates.Count > 0)
            {
                string loc = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleConfigTagProperties.DefaultByTemplates");
                result = string.Format(loc, text);
            } else
                result = text;

            return result;
        }

        /// <summary>
        /// Unlike the display method, this ignores LangDependant and returns TagValue.Value
        /// directly; dependency checks use it.
        /// </summary>
        private object GetTagPropertyValue(TagProperties tagProperty)
        {
            TemplateSet templateSet = getCurrentTemplateSet();
            object def = tagProperty.GetDefaultValue(templateSet);

            object val = null;
            if (tagProperty.TagValue == null)
                val = def;
            else
                val = tagProperty.TagValue.Value;

            return val;
        }

        /// <summary>
        /// Template-specific lists replace the property's own lists only when non-empty. For
        /// strings, the trimmed value is matched case-insensitively against possible values up to
        /// the count of texts. Example: values ["L","R"], texts ["Left","Right"], stored " r "
        /// gives "Right" with isValue true. An unmatched non-empty value is returned raw. An empty
        /// one falls back to the template's text for the default.
        /// </summary>
        private string GetPossibleText(TagProperties tagProperty, TemplateSet templateSet, ref bool isValue)
        {
            isValue = false;
            List<string> possibleTexts = tagProperty.PossibleTexts;
            List<object> possibleValues = tagProperty.PossibleValues;
            TagPropertiesDefValueForTemplate forTemplate = tagProperty.GetDefaultForTemplate(templateSet);
            
            if (forTemplate != null)
            {
                if (forTemplate.PossibleTexts != null && forTemplate.PossibleTexts.Count > 0)
                    possibleTexts = forTemplate.PossibleTexts;
                if (forTemplate.PossibleValues != null && forTemplate.PossibleValues.Count > 0)
                    possibleValues = forTemplate.PossibleValues;
            }

            if (possibleTexts != null && possibleTexts.Count > 0)
            {
                object def = tagProperty.GetDefaultValue(templateSet);
                if (tagProperty.Type == typeof(string))
                {
                    if (possibleValues != null && possibleValues.Count > 0)
                    {
                        string strV = string.Empty;
                        if (def != null)
                            strV = def.ToString();
                        string strValue = tagProperty.TagValue != null ? tagProperty.TagValue.Value.ToString().Trim() : strV;
                        for (int i = 0; i <= possibleValues.Count - 1; i++)
                        {
                            if (!(i < possibleTexts.Count))
                                break;
                            if (string.Compare(strValue, possibleValues[i].ToString().Trim(), true) == 0)
                            {
                                isValue = true;
                                return possibleTexts[i];
                            }
                        }
                        if (!string.IsNullOrEmpty(strValue))
                            return strValue;
                        if (forTemplate != null)
                        {
                            if (forTemplate.PossibleValues != null && forTemplate.PossibleTexts != null)
                            {
                                string valueText = forTemplate.GetValueText(def);
                                if (!string.IsNullOrEmpty(valueText))
                                {
                                    strV = valueText;
                                    if (def != null)
                                        isValue = valueText != def.ToString();
                                }
                            }
                        }
                        return strV;
                    }
                }
                else if (tagProperty.Type == typeof(bool))
                {
                    // The base default is converted to bool first and replaced by the template
                    // default when that is a bool. The first possible text stands for true and the
                    // second for false; both come from the property's own list, not the
                    // template's.
                    bool defBool = (bool)StaticFunctions.ConvertToSystemType(tagProperty.DefaultValue, typeof(bool));
                    if (def != null && def is bool)
                        defBool = (bool)def;
                    bool valBool = tagProperty.TagValue == null ? defBool : (bool)tagProperty.TagValue.Value;
                    if (!(tagProperty.PossibleTexts.Count < 2))
                    {
                        string text1;
                        if (valBool)
                            text1 = tagProperty.PossibleTexts[0];
                        else
                            text1 = tagProperty.PossibleTexts[1];
                        return text1;
                    }
                }
            }
            
            return string.Empty;
        }

        private int indexInArray(string[] arr, string item)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (string.Compare(arr[i], item, true) == 0)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Case-insensitive match on each element's ToString; null elements are skipped, and -1
        /// means not found.
        /// </summary>
        private int indexInList(List<object> arr, string item)
        {
            for (int i = 0; i < arr.Count; i++)
            {
                object o = arr[i];
                if (o != null && string.Compare(o.ToString(), item, true) == 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// For string-array values, each element is mapped to its possible text and unknown
        /// elements are kept raw, joined with ", ". Example: values ["a","b"], texts ["A","B"],
        /// stored ["b","x"] gives "B, x". If a single value maps to itself and the first possible
        /// value is that value in brackets, e.g. "[all]" for "all", the first text is used instead.
        /// </summary>
        private string GetPossibleTexts(TagProperties tagProperty, TemplateSet templateSet, ref bool isValue)
        {
            isValue = false;
            List<string> possibleTexts = tagProperty.PossibleTexts;
            List<object> possibleValues = tagProperty.PossibleValues;
            TagPropertiesDefValueForTemplate forTemplate = tagProperty.GetDefaultForTemplate(templateSet);

            if (forTemplate != null)
            {
                if (forTemplate.PossibleTexts != null && forTemplate.PossibleTexts.Count > 0)
                    possibleTexts = forTemplate.PossibleTexts;
                if (forTemplate.PossibleValues != null && forTemplate.PossibleValues.Count > 0)
                    possibleValues = forTemplate.PossibleValues;
            }

            if (possibleTexts != null && possibleTexts.Count > 0)
            {
                object def = tagProperty.GetDefaultValue(templateSet);

                if (tagProperty.Type == typeof(string[]))
                {
                    if (possibleValues != null && possibleValues.Count > 0)
                    {
                        string[] strV = null;
                        if (def != null)
                            strV = def as string[];
                        string[] strValue = tagProperty.TagValue != null ? tagProperty.TagValue.Value as string[] : strV;
                        string text = string.Empty;

                        foreach (string s in strValue)
                        {
                            int index = indexInList(possibleValues, s);
                            if (!string.IsNullOrEmpty(text))
                                text += ", ";
                            if (index != -1)
                                text += possibleTexts[index];
                            else
                                text += s;

                        }
                        if (strValue.Length == 1 && text == strValue[0])
                        {
                            if (strValue.Length == 1 && possibleValues.Count > 0)
                            {
                                if (possibleValues[0].ToString().StartsWith("["))
                                {
                                    if (possibleValues[0].ToString() == "[" + strValue[0] + "]")
                                        text = possibleTexts[0];
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(text))
                            return text;
                        if (forTemplate != null)
                        {
                            if (forTemplate.PossibleValues != null && forTemplate.PossibleTexts != null)
                            {
                                strValue = def as string[];
                                foreach (string s in strValue)
                                {
                                    string valueText = forTemplate.GetValueText(def);
                                    if (!string.IsNullOrEmpty(valueText))
                                    {
                                        if (!string.IsNullOrEmpty(text))
                                            text += ", ";
                                        text += valueText;
                                        if (def != null)
                                            isValue = valueText != def.ToString();
                                    }
                                }
                                return text;
                            }
                        }
                        // Reached only when nothing mapped and no template lists exist; shows the
                        // default array joined the same way.
                        return String.Join(", ", strV);
                    }
                }
                else if (tagProperty.Type == typeof(bool))
                {
                    bool defBool = (bool)StaticFunctions.ConvertToSystemType(tagProperty.DefaultValue, typeof(bool));
                    if (def != null && def is bool)
                        defBool = (bool)def;
                    bool valBool = tagProperty.TagValue == null ? defBool : (bool)tagProperty.TagValue.Value;
                    if (!(tagProperty.PossibleTexts.Count < 2))
                    {
                        string text1;
                        if (valBool)
                            text1 = tagProperty.PossibleTexts[0];
                        else
                            text1 = tagProperty.PossibleTexts[1];
                        return text1;
                    }
                }
            }

            return string.Empty;
        }
        
        /// <summary>
        /// Only the button column reacts here; read-only rows and header clicks (row -1) are
        /// ignored.
        /// </summary>
        private void dgProps_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                if (dgProps.Rows[e.RowIndex].ReadOnly)
                    return;

                DoEditItem(getPropertyAtRow(e.RowIndex), e.RowIndex);
            }
        }

        /// <summary>
        /// The group comes from the parent tree node, so a tag node must be selected. On OK, a
        /// default choice removes the value stored for the active profile; otherwise a value record
        /// is created when needed and assigned. After Save(false), the text and value cells, their
        /// colors and the dependent rows are refreshed. The using block disposes the dialog in
        /// every case.
        /// </summary>
        private void DoEditItem(TagProperties tagProperty, int rowIndex)
        {
            if (tagProperty == null)
                return;

            TagGroups tagGroups = ((TreeNode)tvTags.SelectedNode.Parent).Tag as TagGroups;
            TemplateSet templateSet = getCurrentTemplateSet();
            using (TagValueEdit TagValueEdit = new TagValueEdit(tagProperty, templateSet))
            {
                if (TagValueEdit.ShowDialog(this) == DialogResult.OK)
                {
                    tagGroups.PrepareForUpdate();
                    if (TagValueEdit.IsDefault)
                    {
                        tagProperty.RemoveValueForProfile(InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.PrimaryKey);
                    }
                    else
                    {
                        if (tagProperty.TagValue == null && TagValueEdit.TagValue != null)
                            tagProperty.CreateTagPropertiesValue();
                        tagGroups.PrepareForUpdate();
                        if (tagProperty.TagValue != null)
                            tagProperty.TagValue.Value = TagValueEdit.TagValue;
                    }
                    tagGroups.Save(false);
                    if (TagValueEdit.UserText != null)
                    {
                        TagValueEdit.UpdateTextData();
                        dgProps.Rows[rowIndex].Cells[1].Value = GetTagPropertyUserLanguageText(tagProperty);
                    }

                    dgProps.Rows[rowIndex].Cells[2].Value = GetTagPropertyValueForDisplay(tagProperty);
                    setRowTextColors(tagProperty, rowIndex, templateSet);
                    if (tagProperty.DependentProperties != null)
                        updateDependentRows(true, tagProperty, templateSet);
                    dgProps.Refresh();
                }
            }
        }

        /// <summary>
        /// The value must not be null, since GetType is called on it. Position values map to
        /// localized strings, with the default branch covering any other Position value; other
        /// enums fall back to ToString.
        /// </summary>
        public string GetTagValueEnum(object value)
        {
            if (value.GetType() == typeof(Position))
            {
                switch ((Position)value)
                {
                    case Position.None:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1162);
                    case Position.Top:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1159);
                    case Position.Left:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1160);
                    case Position.Right:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1161);
                    default:
                        return InstanceInfo.Infrastructure.LanguageManager.GetString(1158);
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// The parent counts as enabled only when its own row is not read-only and parentEnabled is
        /// true; a parent not found in the grid disables all its dependents. Each dependent becomes
        /// read-only when its enabling values do not match or the parent is disabled, and is
        /// recolored only when that changes. Example: A=false with B enabled for "true" makes B
        /// read-only, then C under B becomes read-only in the recursion.
        /// </summary>
        private void updateDependentRows(bool parentEnabled, TagProperties tagProperty, TemplateSet templateSet)
        {
            bool currPropEnabled = false;
            int propRow = findPropertyRow(tagProperty.Name);
            if (propRow != -1)
            {
                currPropEnabled = dgProps.Rows[propRow].ReadOnly ? false : parentEnabled;
            }
            object mainValue = GetTagPropertyValue(tagProperty);
            foreach (TagProperties tp in tagProperty.DependentProperties)
            {
                int rowIndex = findPropertyRow(tp.Name);
                bool rowRoadOnly = !isEnabledByParentValue(tp.EnabledForValues, mainValue) || !currPropEnabled;
                
                if (dgProps.Rows[rowIndex].ReadOnly != rowRoadOnly)
                {
                    dgProps.Rows[rowIndex].ReadOnly = rowRoadOnly;
                    setRowTextColors(tp, rowIndex, templateSet);
                }

                if (tp.DependentProperties != null)
                    updateDependentRows(currPropEnabled, tp, templateSet);
            }
        }

        private void cbProfiles_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void cbProfiles_EnabledChanged(object sender, EventArgs e)
        {
            
        }

        private void dgProps_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void tvTags_MouseHover(object sender, EventArgs e)
        {
            if (sender is TreeView)
            {
                TreeView tv = sender as TreeView;
            }
            
        }

        /// <summary>
        /// Re-runs the selection handler, which reads tvTags.SelectedNode and ignores the dummy
        /// node, so the grid and info panel are refilled whenever the control becomes visible with
        /// a selection. Exceptions are logged, and the cursor is reset in finally.
        /// </summary>
        private void ModuleControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if ((sender as ModuleControl).Visible && tvTags.SelectedNode != null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    tvTexts_AfterSelect(sender, new TreeViewEventArgs(new TreeNode()));
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Debounce: each keystroke restarts the 200 ms timer2, so the search runs once, 200 ms
        /// after the last change.
        /// </summary>
        private void txbSearch_TextChanged(object sender, EventArgs e)
        {
            timer2.Stop();
            timer2.Start();
        }

        /// <summary>
        /// After the filtered rebuild, the first node is selected when nothing is. If the grid is
        /// showing and its first row belongs to a different tag than the selected node, the first
        /// root is selected instead. This keeps the grid from showing properties of a tag that is
        /// no longer selected.
        /// </summary>
        private void startSearch()
        {
            LoadTags(-1, txbSearch.Text);
            if (tvTags.SelectedNode == null)
            {
                if (tvTags.Nodes.Count > 0)
                    tvTags.SelectedNode = tvTags.Nodes[0];
            }
            if (tvTags.SelectedNode != null)
            {
                if (dgProps.Visible)
                {
                    TagProperties tp = getPropertyAtRow(0);
                    if (tp == null || ((Tag)tvTags.SelectedNode.Tag).IDTag != tp.IDTag)
                    {
                        tvTags.SelectedNode = tvTags.Nodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged, so Escape leads through the debounce timer to an
        /// unfiltered rebuild.
        /// </summary>
        private void txbSearch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                ((TextBox)sender).Text = string.Empty;
        }

        /// <summary>
        /// Header double-clicks (row -1) and read-only rows are ignored; otherwise the same dialog
        /// opens as for the button column.
        /// </summary>
        private void dgProps_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            Tag tag = (Tag)tvTags.SelectedNode.Tag;
            if (dgProps.Rows[e.RowIndex].ReadOnly)
                return;

            TagProperties tp = getPropertyAtRow(e.RowIndex);
            DoEditItem(tp, e.RowIndex);
        }

        /// <summary>
        /// Rows get their Tag in ShowTagProperties; a row without one yields null.
        /// </summary>
        private TagProperties getPropertyAtRow(int RowIndex)
        {
            if (dgProps.Rows[RowIndex].Tag == null)
                return null;
            return dgProps.Rows[RowIndex].Tag as TagProperties;
        }

        /// <summary>
        /// Case-insensitive name search over all grid rows; -1 when no row carries that property.
        /// </summary>
        private int findPropertyRow(string propertyName)
        {
            for (int i = 0; i < dgProps.Rows.Count; i++)
            {
                TagProperties tp = getPropertyAtRow(i);
                if (tp != null && tp.Name.ToLower() == propertyName.ToLower())
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Expects a current row; callers reach it from key and menu events, which need one.
        /// </summary>
        private TagProperties getSelectedProperty()
        {
            return getPropertyAtRow(dgProps.CurrentRow.Index);
        }

        /// <summary>
        /// With EditMode set to EditProgrammatically, in-cell editing is always cancelled and the
        /// edit is sent to the dialog instead, unless the row is read-only.
        /// </summary>
        private void dgProps_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            e.Cancel = true;

            if (e.RowIndex < 0)
                return;

            if (dgProps.Rows[e.RowIndex].ReadOnly)
                return;

            Tag tag = (Tag)tvTags.SelectedNode.Tag;
            DoEditItem(getPropertyAtRow(e.RowIndex), e.RowIndex);
        }

        /// <summary>
        /// Enter edits the current row, and Back or Escape move up to the group node. Ctrl+Alt+F10
        /// regenerates the hint file; Ctrl+Alt+F5 reloads the hint XML and info text. The
        /// Ctrl+Alt+F5 test comes first because that combination also meets the plain Ctrl+F5 test,
        /// which refills the grid with hidden properties grayed.
        /// </summary>
        private void dgProps_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (dgProps.CurrentRow.ReadOnly)
                    return;
                Tag tag = (Tag)tvTags.SelectedNode.Tag;
                DoEditItem(getSelectedProperty(), dgProps.CurrentRow.Index);
                e.Handled = true;
            }
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Escape)
            {
                tvTags.SelectedNode = tvTags.SelectedNode.Parent;
                e.Handled = true;
            }
            if (e.KeyCode == Keys.F10 && e.Alt && e.Control)
            {
                generateTagListFile();
            }
            if (e.KeyCode == Keys.F5 && e.Alt && e.Control)
            {
                EnsureHintXmlLoaded(true);
                _tagInfo = getCurrentTagInfo();
                updateInfoPanelForCurrentProperty();
            }
            else if (e.KeyCode == Keys.F5 && e.Control && _selectedTag != null)
            {
                ShowTagProperties(_selectedTag, true);
            }

        }

        /// <summary>
        /// Prefers the selected tag's hint and falls back to its group's hint; either may come from
        /// an HTML file or the XML.
        /// </summary>
        private string getCurrentTagInfo()
        {
            string info = getInfoText(getCurrentTag());

            if (string.IsNullOrEmpty(info))
            {
                TagGroups tg = getCurrentGroup();
                info = getInfoText(tg);
            }

            return info;
        }

        /// <summary>
        /// The PROPERTY node's "mark" attribute set to "1" or "true" (any case) makes the
        /// description bold in ShowTagProperties.
        /// </summary>
        private bool isPropertyMarked(Tag tag, TagProperties property)
        {
            EnsureHintXmlLoaded(false);
            XmlNode n = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + property.Name + "']/@mark");
            if (n != null)
            {
                string s = n.InnerText.Trim();
                if (s == "1" || s.ToLower() == "true")
                    return true;
            }
            return false;
        }

        private void lvGroups_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {

        }

        private void lvGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Selecting the stored tree node raises AfterSelect, which shows that tag's grid.
        /// </summary>
        private void lvGroups_Click(object sender, EventArgs e)
        {
            if (lvGroups.SelectedItems.Count > 0)
                tvTags.SelectedNode = lvGroups.SelectedItems[0].Tag as TreeNode;
        }

        private void lvGroups_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (lvGroups.SelectedItems.Count > 0)
                    tvTags.SelectedNode = lvGroups.SelectedItems[0].Tag as TreeNode;
            }
            // Back or Escape in the list returns focus to the tree without changing the selection.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Escape)
            {
                tvTags.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds a new hint XML from all tag groups, unfiltered, carrying over the leading
        /// comment, Hint texts and the mark and dependson attributes from the current file. Other
        /// attributes such as added, required and enabledforvalues are not copied. A group gets
        /// Description and Hint only when it has a description; tags and properties always get a
        /// Hint element.
        /// </summary>
        private void generateTagListFile()
        {
            string fileName = getHintXmlFileName();

            // A local document that shadows the field; the loaded hints are not refreshed here,
            // and Ctrl+Alt+F5 reloads them.
            XmlDocument hintXml = null;

            XmlDocument doc = new XmlDocument();

            if (File.Exists(fileName))
            {
                hintXml = new XmlDocument();
                hintXml.Load(fileName);
                if (hintXml.HasChildNodes)
                {
                    XmlNode node = hintXml.ChildNodes[0];
                    if (node.NodeType == XmlNodeType.Comment)
                    {
                        XmlComment c = doc.CreateComment(node.Value);
                        doc.AppendChild(c);
                    }
                }
            }

            XmlNode gr = doc.CreateElement("GROUPS");
            doc.AppendChild(gr);

            TagGroupsCollection coll = layoutModule.GetTagGroups();
            for (int i = 0; i <= coll.Count - 1; i++)
            {
                TagGroups tg = coll[i];
                // node GROUP
                XmlNode n = doc.CreateElement("GROUP");
                if (!string.IsNullOrEmpty(tg.Description))
                {
                    XmlNode d = doc.CreateElement("Description");
                    d.InnerText = tg.Description;
                    n.AppendChild(d);
                    XmlNode h = doc.CreateElement("Hint");
                    n.AppendChild(h);
                    if (hintXml != null)
                    {
                        XmlNode g1 = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tg.Name + "']/Hint");
                        if (g1 != null)
                        {
                            h.InnerText = g1.InnerText;
                        }
                    }
                }

                gr.AppendChild(n);
                StaticFunctions.SetAttributeValue(n, "name", tg.Name);
                TagCollection lt = coll[i].Tags;
                for (int j = 0; j < lt.Count; j++)
                {
                    // node tag
                    Tag tag = lt[j];
                    XmlNode t = doc.CreateElement("TAG");

                    StaticFunctions.SetAttributeValue(t, "name", tag.Name);

                    n.AppendChild(t);

                    if (!string.IsNullOrEmpty(tag.Description))
                    {
                        XmlNode td = doc.CreateElement("Description");
                        td.InnerText = tag.Description;
                        t.AppendChild(td);
                    }
                    

                    XmlNode t1 = doc.CreateElement("Hint");
                    t.AppendChild(t1);

                    if (hintXml != null)
                    {
                        XmlNode t2 = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tg.Name + "']/TAG[@name='" + tag.Name + "']/Hint");
                        if (t2 != null)
                        {
                            t1.InnerText = t2.InnerText;
                        }
                    }

                    foreach (TagProperties tagProp in tag.TagProperties)
                    {
                        // node property
                        XmlNode prop = doc.CreateElement("PROPERTY");

                        StaticFunctions.SetAttributeValue(prop, "name", tagProp.Name);

                        t.AppendChild(prop);

                        if (!string.IsNullOrEmpty(tagProp.Description))
                        {
                            XmlNode pd = doc.CreateElement("Description");
                            pd.InnerText = tagProp.Description;
                            prop.AppendChild(pd);
                        }

                        XmlNode p1 = doc.CreateElement("Hint");
                        p1.InnerText = string.Empty;
                        prop.AppendChild(p1);

                        if (hintXml != null)
                        {
                            XmlNode p2 = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tg.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + tagProp.Name + "']/Hint");
                            if (p2 != null)
                            {
                                p1.InnerText = p2.InnerText.Trim();
                            }
                            XmlNode p3 = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tg.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + tagProp.Name + "']/@mark");
                            if (p3 != null)
                            {
                                StaticFunctions.SetAttributeValue(prop, "mark", p3.InnerText);
                            }
                            XmlNode p4 = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tg.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + tagProp.Name + "']/@dependson");
                            if (p4 != null)
                            {
                                StaticFunctions.SetAttributeValue(prop, "dependson", p4.InnerText);
                            }
                        }
                    }
                }
            }
            // The old file is renamed to .bak, replacing an older backup, before the new document
            // is written under the original name.
            if (hintXml != null)
            {
                string bak = fileName + ".bak";
                if (File.Exists(bak))
                {
                    File.Delete(bak);
                }
                File.Move(fileName, bak);
            }

            doc.Save(fileName);
        }

        /// <summary>
        /// Path: Languages/Templates/&lt;language code&gt;/PropertyTagHints.xml, so every UI
        /// language has its own hint file.
        /// </summary>
        private static string getHintXmlFileName()
        {
            string dir = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Languages, @"Templates");

            dir = Path.Combine(dir, InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageCode);

            string fileName = Path.Combine(dir, "PropertyTagHints.xml");

            return fileName;
        }

        /// <summary>
        /// Resolved relative to the Bin directory, giving a config folder next to it.
        /// </summary>
        private static string getTemplateOptionsXmlFileName()
        {
            string dir = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Bin, @"..\config");

            string fileName = Path.Combine(dir, "TemplateOptions_cfg.xml");
            return fileName;
        }

        /// <summary>
        /// Per-item HTML hints live in a PropertyTagHints folder beside the XML; getInfoText builds
        /// names like "Group.Tag.Property.html".
        /// </summary>
        private static string getHintFileName(string name)
        {
            string dir = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Languages, @"Templates");

            dir = Path.Combine(dir, InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage.LanguageCode);
            dir = Path.Combine(dir, "PropertyTagHints");
            string fileName = Path.Combine(dir, name);

            return fileName;
        }

        /// <summary>
        /// Down arrow moves focus from the search box into the tree.
        /// </summary>
        private void txbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                tvTags.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// One-shot: the timer disables itself first, then focuses the stored control only when it
        /// can take focus and does not already have it.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            if (timer1.Tag != null && timer1.Tag is Control)
            {
                Control control = (Control)timer1.Tag;
                if (control.CanFocus && !control.Focused)
                    control.Focus();
            }
        }

        /// <summary>
        /// A mouse click in the tree cancels any pending delayed focus.
        /// </summary>
        private void tvTags_MouseClick(object sender, MouseEventArgs e)
        {
            timer1.Enabled = false;
        }

        /// <summary>
        /// Sets the focus timer's interval to 1500 ms; lazyFocus sets it back to 800 on its next
        /// call.
        /// </summary>
        private void tvTags_KeyDown(object sender, KeyEventArgs e)
        {
            timer1.Interval = 1500;
        }

        private void EnsureHintXmlLoaded(bool force)
        {
            if (hintXml == null || force)
            {
                hintXml = new XmlDocument();
                _newNodes = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);

                string fileName = getHintXmlFileName();

                if (File.Exists(fileName))
                {
                    try
                    {
                        hintXml.Load(fileName);
                        XmlNodeList grs = hintXml.SelectNodes("/GROUPS/GROUP");
                        foreach (XmlNode n in grs)
                        {
                            appendNewNode("", n, out DateTime date);
                            string grpName = StaticFunctions.GetAttributeValue(n, "name");
                            XmlNodeList tags = n.SelectNodes("TAG");
                            foreach (XmlNode t in tags)
                            {
                                string path = grpName;
                                bool tagAdded = appendNewNode(path, t, out date);
                                string parentPath = path;
                                XmlNodeList props = t.SelectNodes("PROPERTY");
                                string tagName = StaticFunctions.GetAttributeValue(t, "name");
                                path = parentPath + "/" + tagName;
                                foreach (XmlNode p in props)
                                {
                                    if (appendNewNode(path, p, out date) && !tagAdded)
                                    {
                                        string tagstr = path + "/*";
                                        if (!_newNodes.ContainsKey(tagstr))
                                        {
                                            _newNodes.Add(tagstr, date);
                                            tagAdded = true;
                                        }
                                    }
                                }
                            }
                        }

                        // The new-only button appears only when something is new; if the file is
                        // missing, its visibility is left unchanged.
                        btnShowOnlyNew.Visible = _newNodes.Count > 0;
                    }
                    catch (Exception ex)
                    {
                        string message = "Soubor " + fileName + " nemůže být načten.\n" + ex.Message;
                        StandardHTMLDialog.Show("Chyba při načítání souboru", message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the key from the parent path and the node's name attribute; an empty parent gives
        /// just the name. Dates newer than three months before now are recorded; Dictionary.Add
        /// throws on a repeated key, which ends loading in the caller's catch. Example: added two
        /// months ago counts as new, four months ago does not.
        /// </summary>
        private bool appendNewNode(string parentPath, XmlNode node, out DateTime date)
        {
            date = DateTime.MinValue;
            string nodeName = StaticFunctions.GetAttributeValue(node, "name");
            string path = parentPath;
            if (!string.IsNullOrEmpty(path))
                path += "/";
            path += nodeName;
            string addStr = StaticFunctions.GetAttributeValue(node, "added");
            if (!string.IsNullOrEmpty(addStr))
            {
                DateTime addDate = StaticFunctions.ConvertToDateTime(addStr, DateTime.MinValue);
                if (addDate > DateTime.Now.AddMonths(-3))
                {
                    _newNodes.Add(path, addDate);
                    date = addDate;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The provider object is always created, but Load is called only when the file exists;
        /// callers check Loaded before trusting it.
        /// </summary>
        private void EnsureTemplateOptionsXmlLoaded(bool force)
        {
            if (templateOptionsProvider == null || force)
            {
                templateOptionsProvider = new TemplateOptionsProvider();
                string fileName = getTemplateOptionsXmlFileName();

                if (File.Exists(fileName))
                {
                    templateOptionsProvider.Load(fileName);
                }
            }
        }

        /// <summary>
        /// Vrati informacni text k vlastnosti tagu.
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private string getInfoText(Tag tag, TagProperties property)
        {
            EnsureHintXmlLoaded(false);
            string fileName = tag.TagGroups.Name + "." + tag.Name + "." + property.Name;
            fileName = getHintFileName(fileName + ".html");
            if (File.Exists(fileName))
            {
                using (StreamReader s = new StreamReader(fileName))
                {
                    return s.ReadToEnd();
                }
            }
            else
            {
                XmlNode n = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/PROPERTY[@name='" + property.Name + "']/Hint");
                if (n != null)
                {
                    return n.InnerText.Trim();
                }
                return null;
            }
        }

        /// <summary>
        /// Null for a null tag; otherwise "Group.Tag.html" first, then the tag's Hint element.
        /// </summary>
        private string getInfoText(Tag tag)
        {
            EnsureHintXmlLoaded(false);
            if (tag == null)
                return null;
            string fileName = tag.TagGroups.Name + "." + tag.Name;
            fileName = getHintFileName(fileName + ".html");
            if (File.Exists(fileName))
            {
                using (StreamReader s = new StreamReader(fileName))
                {
                    return s.ReadToEnd();
                }
            }
            else
            {
                XmlNode n = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + tag.TagGroups.Name + "']/TAG[@name='" + tag.Name + "']/Hint");
                if (n != null)
                {
                    return n.InnerText.Trim();
                }
                return null;
            }
        }

        /// <summary>
        /// Null for a null group; otherwise "Group.html" first, then the group's Hint element.
        /// </summary>
        private string getInfoText(TagGroups group)
        {
            EnsureHintXmlLoaded(false);
            if (group == null)
                return null;
            string fileName = group.Name;
            fileName = getHintFileName(fileName + ".html");
            if (File.Exists(fileName))
            {
                using (StreamReader s = new StreamReader(fileName))
                {
                    return s.ReadToEnd();
                }
            }
            else
            {
                XmlNode n = hintXml.SelectSingleNode("/GROUPS/GROUP[@name='" + group.Name + "']/Hint");
                if (n != null)
                {
                    return n.InnerText.Trim();
                }
                return null;
            }
        }

        private void dgProps_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Hint of the selected tag, or of its group, computed on selection and reused for every
        /// row change.
        /// </summary>
        string _tagInfo;
        private void updateInfoPanelForCurrentProperty()
        {
            if (dgProps != null && dgProps.CurrentRow != null)
                updateInfoPanelForProperty(dgProps.CurrentRow.Index);
        }

        /// <summary>
        /// Combines the tag hint, the current property's hint prefixed with its bold description,
        /// and a localized suffix in dark red. Example: "Sets logo" and "Width in px" give
        /// "&lt;p&gt;Sets logo&lt;/p&gt;&lt;p&gt;&lt;b&gt;Width: &lt;/b&gt;Width in
        /// px&lt;br&gt;suffix&lt;/p&gt;". With both hints empty but a suffix present, the result is
        /// "&lt;p&gt;suffix&lt;/p&gt;", so the panel still counts as having info. The row bound is
        /// checked against all properties, not visible rows.
        /// </summary>
        private void updateInfoPanelForProperty(int RowIndex)
        {
            string infoText = _tagInfo;
            string propTagText = string.Empty;
            string propName = string.Empty;
            Tag tag = getCurrentTag();
            // With a group selected there is no tag, so the panel keeps the state
            // tvTexts_AfterSelect gave it.
            if (tag == null)
                return;
            string addText = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleConfigTagProperties.InfoTextSuffix");
            if (RowIndex >= 0 && RowIndex < tag.TagProperties.Count)
            {
                TagProperties property = getPropertyAtRow(RowIndex);
                if (property != null)
                {
                    propTagText = getInfoText(tag, property);
                    propName = property.Description;
                }
            }
            if (!string.IsNullOrEmpty(propTagText) && !string.IsNullOrEmpty(propName))
            {
                propTagText = "<b>" + propName + ": </b>" + propTagText;
            }
            if (!string.IsNullOrEmpty(addText) && (!string.IsNullOrEmpty(propTagText) || !string.IsNullOrEmpty(infoText)))
                addText = "<font color=\"darkred\">" + addText + "</font>";
            if (!string.IsNullOrEmpty(infoText) && !string.IsNullOrEmpty(propTagText))
            {
                if (!infoText.StartsWith("<p"))
                    infoText = "<p>" + infoText + "</p>";
                if (!propTagText.StartsWith("<p"))
                {
                    propTagText = "<p>" + propTagText + "<br>" + addText + "</p>";
                }
                else
                    propTagText = propTagText + "<br>" + addText;
                infoText += propTagText;
            }
            else
            {
                infoText += propTagText;
                if (!string.IsNullOrEmpty(addText))
                {
                    if (!string.IsNullOrEmpty(infoText) && !infoText.StartsWith("<p"))
                        infoText = "<p>" + infoText + "</p>";
                    infoText = infoText + "<p>" + addText + "</p>";
                }
            }
            setIsInfo(!string.IsNullOrEmpty(infoText));
            infoPanel.Text = infoText;
        }

        private Tag getCurrentTag()
        {
            if (tvTags.SelectedNode == null)
                return null;
            return tvTags.SelectedNode.Tag as Tag;
        }

        /// <summary>
        /// Falls back to the node's own Tag, which is a TagGroups when a group is selected.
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
        /// Every row change rebuilds the info text for the newly current property.
        /// </summary>
        private void dgProps_SelectionChanged(object sender, EventArgs e)
        {
            updateInfoPanelForCurrentProperty();
        }

        private void infoPanel_CloseClicked(object sender, EventArgs e)
        {
            InfoPanelVisible = false;
        }

        private void btnShowInfoPanel_Click(object sender, EventArgs e)
        {
            InfoPanelVisible = true;
        }

        /// <summary>
        /// F1 over the grid reopens the info panel.
        /// </summary>
        private void pnlProps_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            InfoPanelVisible = true;
        }

        /// <summary>
        /// Bool values in the value column get an icon plus text shifted right by the icon width +
        /// 3 px and centred using the height of "H". Example: a 22 px cell and a 16 px icon give an
        /// offset of 6, so the icon is drawn 3 px down. New properties get an asterisk icon before
        /// the description, painted before the content.
        /// </summary>
        private void dgProps_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                TagProperties tag = getPropertyAtRow(e.RowIndex); 
                TemplateSet templateSet = getCurrentTemplateSet();
                object val = null;
                object def = tag.GetDefaultValue(templateSet);
                if (tag.TagValue == null)
                    val = def;
                else
                    val = tag.TagValue.Value;
                if (tag.Type == typeof(bool))
                {
                    e.Paint(e.CellBounds, DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.SelectionBackground | DataGridViewPaintParts.Border | DataGridViewPaintParts.Background | DataGridViewPaintParts.Focus);
                    bool v = (bool)val;
                    Graphics grfx = e.Graphics;

                    int yPos = (e.CellBounds.Height - Properties.Resources.ok.Height);

                    if (v)
                        grfx.DrawImage(Properties.Resources.ok, e.CellBounds.X, e.CellBounds.Y + yPos/2);
                    else
                        grfx.DrawImage(Properties.Resources.no, e.CellBounds.X, e.CellBounds.Y + yPos/2);

                    int x = (Properties.Resources.ok.Width + 3);

                    Rectangle rect = new Rectangle(e.CellBounds.X + x, e.CellBounds.Y, e.CellBounds.Width - x, e.CellBounds.Height);

                    // Draw the Text
                    SizeF charSize = e.Graphics.MeasureString("H", e.CellStyle.Font);
                    e.Paint(e.CellBounds, DataGridViewPaintParts.SelectionBackground);
                    Color color = e.CellStyle.ForeColor;
                    if ((e.State & DataGridViewElementStates.Selected) != 0)
                        color = e.CellStyle.SelectionForeColor;
                    using (Brush brush = new SolidBrush(color))
                    {
                        e.Graphics.DrawString(e.FormattedValue.ToString(), e.CellStyle.Font, brush,
                            rect.X, rect.Y + (rect.Height - charSize.Height) / 2);
                    }

                    e.Handled = true;
                }
            }
            else if (e.ColumnIndex == 0 && e.RowIndex >= 0 && _newNodes != null && _newNodes.Count > 0)
            {
                TagProperties tag = getPropertyAtRow(e.RowIndex);
                string path = tag.TagItem.TagGroups.Name + "/" + tag.TagItem.Name + "/" + tag.Name;
                if (_newNodes.ContainsKey(path))
                {
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Background);
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
                    e.PaintBackground(e.CellBounds, true);
                    if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                        e.Paint(e.CellBounds, DataGridViewPaintParts.SelectionBackground);
                    else
                        e.Paint(e.CellBounds, DataGridViewPaintParts.ContentBackground);
                    Graphics grfx = e.Graphics;

                    grfx.DrawImage(Properties.Resources.asteriks_violet, e.CellBounds.X, e.CellBounds.Y + 1);
			        e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground);

			        e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Read-only rows get no menu. The property is stored in contextMenuStrip1.Tag for the
        /// click handlers. Bools show yes/no, plus a template-default entry when template defaults
        /// exist; strings with possible values get generated items; anything else shows only the
        /// change-value entry.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int row = dgProps.CurrentCell.RowIndex;
            if (dgProps.Rows[row].ReadOnly)
            {
                e.Cancel = true;
                return;
            }
            TagProperties tagProperty = getSelectedProperty();
            contextMenuStrip1.Tag = tagProperty;
            removeOldListMenuItems();
            
            tsMenuItemChangeValue.Visible = false;
            tsMenuItemYes.Visible = false;
            tsMenuItemNo.Visible = false;
            tsDefBoolMenuItem.Visible = false;
            if (tagProperty.Type == typeof(bool))
            {
                tsMenuItemYes.Visible = true;
                tsMenuItemNo.Visible = true;
                tsDefBoolMenuItem.Checked = false;
                // The check starts from the base default and is replaced by the stored value. A
                // template-default text is built separately from the template's default, and when
                // nothing is stored only that entry is checked.
                bool defBool = (bool)StaticFunctions.ConvertToSystemType(tagProperty.DefaultValue, typeof(bool));
                bool currDefBool = defBool;
                TemplateSet templateSet = getCurrentTemplateSet();
                object obj = tagProperty.GetDefaultValue(templateSet);
                if (obj != null)
                    currDefBool = (bool)obj;
                if (tagProperty.TagValue != null)
                    defBool = (bool)tagProperty.TagValue.Value;
                tsMenuItemYes.Checked = defBool;
                tsMenuItemNo.Checked = !defBool;
                if (tagProperty.DefaultValuesForTemplates.Count > 0)
                {
                    tsDefBoolMenuItem.Visible = true;
                    string loc = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.DefaultByTemplates");
                    string yes = InstanceInfo.Infrastructure.LanguageManager.GetString("Yes");
                    string no = InstanceInfo.Infrastructure.LanguageManager.GetString("No");
                    string text;
                    if (currDefBool)
                        text = yes;
                    else
                        text = no;
                    tsDefBoolMenuItem.Text = string.Format(loc, text);
                    if (tagProperty.TagValue == null)
                    {
                        tsMenuItemYes.Checked = false;
                        tsMenuItemNo.Checked = false;
                        tsDefBoolMenuItem.Checked = true;
                    }
                }
            }
            else if (tagProperty.Type == typeof(string) && tagProperty.PossibleValues != null && tagProperty.PossibleValues.Count > 0)
            {
                createListMenuItems(tagProperty);
            }
            else
                tsMenuItemChangeValue.Visible = true;
        }

        /// <summary>
        /// When template defaults exist, it first adds a "default by templates" item with a null
        /// Tag, checked when no value is stored. It then adds one item per allowed value, labelled
        /// from the texts, or from the values when there are no texts. Template lists replace the
        /// property lists when non-empty, and the values list must have at least as many entries as
        /// the texts.
        /// </summary>
        private void createListMenuItems(TagProperties tagProperty)
        {
            ToolStripMenuItem item = null;
            try
            {
                List<string> allTexts = tagProperty.PossibleTexts;
                List<object> allValues = tagProperty.PossibleValues;
                bool defIsSet = false;
                if (tagProperty.DefaultValuesForTemplates.Count > 0)
                {
                    string loc = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.DefaultByTemplates");
                    string emptyVal = InstanceInfo.Infrastructure.LanguageManager.GetString("TagValueEditControl.EmptyValue");
                    TemplateSet templateSet = getCurrentTemplateSet();
                    object defVal = tagProperty.GetDefaultValue(templateSet);
                    string defValStr = string.Empty;
                    if (defVal != null)
                        defValStr = tagProperty.GetValueText(defVal);
                    else
                        defValStr = emptyVal;
                    TagPropertiesDefValueForTemplate forTemplate = tagProperty.GetDefaultForTemplate(templateSet);
                    if (forTemplate != null)
                    {
                        if (forTemplate.PossibleTexts != null && forTemplate.PossibleTexts.Count > 0)
                        {
                            allTexts = forTemplate.PossibleTexts;
                        }
                        if (forTemplate.PossibleValues != null && forTemplate.PossibleValues.Count > 0)
                            allValues = forTemplate.PossibleValues;
                        if (forTemplate.PossibleValues != null && forTemplate.PossibleTexts != null)
                        {
                            string valueText = forTemplate.GetValueText(defVal);
                            if (!string.IsNullOrEmpty(valueText))
                                defValStr = valueText;
                        }
                    }
                    
                    loc = string.Format(loc, defValStr);

                    item = new ToolStripMenuItem(loc);
                    item.Tag = null;
                    item.Click += tsItem_Click;
                    item.Checked = tagProperty.TagValue == null || tagProperty.TagValue.Value == null;
                    contextMenuStrip1.Items.Add(item);
                    defIsSet = true;
                }


                if (allTexts != null && allTexts.Count > 0)
                {
                    for (int i = 0; i <= allTexts.Count - 1; i++)
                    {
                        if (!tagProperty.IsAllowedValue(allValues[i].ToString()))
                            continue;

                        item = new ToolStripMenuItem(allTexts[i].ToString());
                        item.Tag = allValues[i];
                        item.Click += tsItem_Click;
                        // A stored value decides the check; without one, the base default decides,
                        // but only when no template-default item already holds the check.
                        if (tagProperty.TagValue != null)
                            item.Checked = (string)tagProperty.TagValue.Value == (string)item.Tag;
                        else
                            if (!defIsSet)
                                item.Checked = (string)tagProperty.DefaultValue == (string)item.Tag;
                        contextMenuStrip1.Items.Add(item);
                    }
                }
                else
                {
                    for (int i = 0; i <= allValues.Count - 1; i++)
                    {
                        if (!tagProperty.IsAllowedValue(allValues[i].ToString()))
                            continue;

                        item = new ToolStripMenuItem(allValues[i].ToString());
                        item.Tag = allValues[i];
                        item.Click += tsItem_Click;
                        if (tagProperty.TagValue != null)
                            item.Checked = (object)tagProperty.TagValue.Value == item.Tag;
                        else
                            if (!defIsSet)
                                item.Checked = (object)tagProperty.DefaultValue == item.Tag;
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
        /// Walks backwards so removing items does not shift the ones still to visit. Every item
        /// except the change-value, yes and no entries is removed, unsubscribed and disposed.
        /// </summary>
        private void removeOldListMenuItems()
        {
            for (int i = contextMenuStrip1.Items.Count - 1; i >= 0; i--)
            {
                ToolStripMenuItem item = contextMenuStrip1.Items[i] as ToolStripMenuItem;
                if (item != tsMenuItemChangeValue && item != tsMenuItemNo && item != tsMenuItemYes)
                {
                    contextMenuStrip1.Items.RemoveAt(i);
                    item.Click -= tsItem_Click;
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// A null Tag comes from the template-default item and tells updatePropertyValue to drop
        /// the stored value.
        /// </summary>
        private void tsItem_Click(object sender, EventArgs e)
        {
            TagProperties tagProperty = contextMenuStrip1.Tag as TagProperties;
            if (tagProperty != null)
            {
                object value = (sender as ToolStripMenuItem).Tag;
                updatePropertyValue(tagProperty, value);
            }
        }

        /// <summary>
        /// Same dialog path as a double-click, blocked on read-only rows.
        /// </summary>
        private void tsMenuItemChangeValue_Click(object sender, EventArgs e)
        {
            TagProperties tagProperty = contextMenuStrip1.Tag as TagProperties;
            if (tagProperty != null)
            {
                if (dgProps.CurrentRow.ReadOnly)
                    return;
                DoEditItem(tagProperty, dgProps.CurrentRow.Index);
            }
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
        /// Acts on the current cell's row. A null value with template defaults removes the
        /// profile's stored value, falling back to the template default. Any other value, null
        /// included, is stored after creating a value record if needed. After Save the row and its
        /// dependents are refreshed; errors are logged and shown.
        /// </summary>
        private void updatePropertyValue(TagProperties tagProperty, object value)
        {
            try
            {
                int rowIndex = dgProps.CurrentCell.RowIndex;
                if (dgProps.Rows[rowIndex].ReadOnly)
                    return;
                TemplateSet templateSet = getCurrentTemplateSet();

                TagGroups tagGroups = ((TreeNode)tvTags.SelectedNode.Parent).Tag as TagGroups;
                tagGroups.PrepareForUpdate();
                if (value == null && tagProperty.DefaultValuesForTemplates.Count > 0)
                {
                    tagProperty.RemoveValueForProfile(InstanceInfo.Infrastructure.BusinessCore.ActiveProfile.PrimaryKey);
                }
                else
                {
                    if (tagProperty.TagValue == null)
                        tagProperty.CreateTagPropertiesValue();
                    tagProperty.TagValue.Value = value;
                }
                tagGroups.Save();
                dgProps.Rows[rowIndex].Cells[2].Value = GetTagPropertyValueForDisplay(tagProperty);
                setRowTextColors(tagProperty, rowIndex, templateSet);
                if (tagProperty.DependentProperties != null)
                {
                    updateDependentRows(true, tagProperty, templateSet);
                }
                dgProps.Refresh();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
                MessageBox.Show(this, ex.Message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// Right-click moves the current cell to the clicked row, because contextMenuStrip1_Opening
        /// reads CurrentCell to pick the property.
        /// </summary>
        private void dgProps_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                dgProps.CurrentCell = dgProps.Rows[e.RowIndex].Cells[e.ColumnIndex];
            }
        }

        /// <summary>
        /// One-shot: stops itself before searching, so a new keystroke during the search starts a
        /// fresh 200 ms wait.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            timer2.Stop();
            startSearch();
        }

        private void infoPanel_LinkClicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// "texts:" links become "configtexts:" and go to FollowLink with every other unmatched
        /// link; http and https open through Process.Start. For "configtags:", the 11-character
        /// prefix is removed. Example: "configtags:/Header/Logo" becomes "select:Header/Logo",
        /// while a bare "/Header/Logo" becomes "select:/Header/Logo", keeping its slash.
        /// </summary>
        private void infoPanel_TextLinkClicked(object sender, LinkClickedEventArgs e)
        {
            string text = e.LinkText;
            string text1 = text;
            if (text1.StartsWith("texts:"))
                text1 = "config" + text1;
            if (text1.StartsWith("http:") || text1.StartsWith("https:"))
            {
                Process.Start(text1);
            } else if (text1.StartsWith("configtags:"))
            {
                text = text1.Substring(11);
                if (!text.StartsWith("select:")  && !text.StartsWith("show:"))
                {
                    // pokud nezacina na select: a nebo na show:, tak se to jen vybere
                    if (text.StartsWith("/"))
                        text = text.Substring(1);
                    text = "select:" + text;
                }
                MethodInvoker mi = new MethodInvoker();
                mi.DoAction(text);
            } else if (text1.StartsWith("/"))
            {
                text = text1;
                text = "select:" + text;
                MethodInvoker mi = new MethodInvoker();
                mi.DoAction(text);
            } else
            {
                InstanceInfo.Infrastructure.InterModuleMethodInvoker.FollowLink(text1);
            }
        }

        /// <summary>
        /// Toggles: outside a search it applies the new-only filter. During a search, or new-only
        /// mode, it reloads with the box's text, and empty text gives the full tree and clears
        /// _isSearch. Selection is then corrected the same way as in startSearch.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!_isSearch)
            {
                LoadTags(-1, "onlynew");
            } else
                LoadTags(-1, txbSearch.Text);
            if (tvTags.SelectedNode == null)
            {
                if (tvTags.Nodes.Count > 0)
                    tvTags.SelectedNode = tvTags.Nodes[0];
            }
            if (tvTags.SelectedNode != null)
            {
                if (dgProps.Visible)
                {
                    TagProperties tp = getPropertyAtRow(0);
                    if (tp == null || ((Tag)tvTags.SelectedNode.Tag).IDTag != tp.IDTag)
                    {
                        tvTags.SelectedNode = tvTags.Nodes[0];
                    }
                }
            }
        }

        #endregion Private methods

    }


}
