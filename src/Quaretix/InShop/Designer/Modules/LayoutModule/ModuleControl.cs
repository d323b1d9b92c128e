/*
 * Provides the designer panel for editing a layout module's user texts: a tree of text groups and
 * their texts, a profile selector, and an editor showing the selected text's default and custom
 * value for the active language. The constructor builds the module object, fills captions under an
 * events lock, builds the tree with LoadTexts and then fills profiles, so the first tree build
 * runs with no SelectedProfile and the queries fall back to the business core's ActiveProfile.
 * Selecting a node runs ShowTextInfo, editing enables btnUpdateText, and that enabled state acts
 * as the pending-change flag that tvTexts_BeforeSelect checks to offer, force or skip a save
 * according to AutoSaveChanges. The shared eventsLock counter keeps handlers such as TextChanged,
 * CheckedChanged and the view combos from reacting while code fills controls. Description images
 * of the selected text are tracked in the _prev* lists and _insertedFiles, reset on each selection
 * and compared after a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.UrlReferences;
using static Quaretix.InShop.BusinessLayer.URLReference;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Utils;
using Quaretix.InShop.Designer.DesignerUtilities;
using Quaretix.InShop.Designer.Modules.Properties;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.Designer.Modules.LayoutModule
{
    /// <summary>
    /// Summary description for ModuleControl.
    /// </summary>
    public class ModuleControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Receives, by ref through parseImagesInHtml, the file ids the image helper records while
        /// saving HTML; ShowTextInfo sets it back to null for every newly selected text, and
        /// removeInsertedFiles deletes each listed file and empties the list.
        /// </summary>
        List<Guid> _insertedFiles = null;

        // Stores list of already used description images and enhanced description images, to be able to remove them
        List<KeyValuePair<int, string>> _prevDescriptionImages = null;
        /// <summary>
        /// Reset to null together with the plain description list whenever a new snapshot is taken,
        /// and handed by ref to RemoveUnusedDescriptionImages so the helper can compare and update
        /// it.
        /// </summary>
        List<KeyValuePair<int, string>> _prevEnhDescriptionImages = null;

        /// <summary>
        /// FindText reads these modes: FromStart scans from the first node, Continue always starts
        /// after the selected node, and AutoContinue starts after it only when the selected node
        /// does not itself match the search text.
        /// </summary>
        public enum SearchModeEnum { AutoContinue, Continue, FromStart };
        /// <summary>
        /// Declaration order matches the four items added to tsSelView and tsSelView2 in UpdateGUI;
        /// getPriorityAsInt turns Merchant, Navigation and System into the categories 1, 2 and 3
        /// and All into Int32.MinValue.
        /// </summary>
        public enum TextPriorityEnum { Merchant = 0, Navigation, System, All };
        /// <summary>
        /// Chooses what tvTexts_BeforeSelect does with unsaved edits: Ask shows a dialog, Always
        /// saves without asking, Never leaves the edit unsaved.
        /// </summary>
        public enum AutoSaveModeEnum { Ask, Always, Never };
        #region Definition of lockEvents()
        /// <summary>
        /// A counter rather than a flag so locks can nest: tsSelView_SelectedIndexChanged_1 takes
        /// the lock (1), LoadTexts selects a node, ShowTextInfo locks (2) and unlocks (1), and the
        /// outer lock still holds until its own finally.
        /// </summary>
        private int eventsLock = 0;
        private void lockEvents()
        {
            eventsLock++;
        }
        /// <summary>
        /// Guards against going below zero, so an unmatched unlock leaves the counter at 0 instead
        /// of making later locks ineffective.
        /// </summary>
        private void unlockEvents()
        {
            if (eventsLock > 0)
                eventsLock--;
        }
        private bool isEventsLocked()
        {
            return (eventsLock > 0);
        }
        #endregion
        /// <summary>
        /// Created once in CreateComponentsEx; every profile, text group, new text and identifier
        /// check in this control goes through it.
        /// </summary>
        private Quaretix.InShop.LayoutModule.LayoutModule	layoutModule;
        /// <summary>
        /// Filled by LoadProfiles; getUsedTemplateSets reads profiles into a local of the same name
        /// instead of this field.
        /// </summary>
        private ProfileCollection	profiles = null;
        /// <summary>
        /// Stays null until LoadProfiles picks one; addGroupTexts and getAllGroupTexts then fall
        /// back to BusinessCore.ActiveProfile, and UpdateTexts writes this value into
        /// ActiveProfile.
        /// </summary>
        private Quaretix.InShop.LayoutModule.Profile					SelectedProfile = null;
        /// <summary>
        /// Cache of distinct template sets used by any profile's skins; LoadTexts rebuilds it on
        /// every tree build, and isTextVisible and isUsedTemplate fill it lazily when it is null.
        /// </summary>
        private List<TemplateSet> _usedTemplates = null;

        /// <summary>
        /// Created lazily by EnsureTemplateOptionsXmlLoaded and kept for the life of the control
        /// unless a forced reload replaces it.
        /// </summary>
        private TemplateOptionsProvider templateOptionsProvider = null;

        #region COM Components Designer definitions
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ImageList ilImages;
        private System.Windows.Forms.Panel pnlClientArea;
        private AVGradientPanel avGradientPanel2;
        private AVGradientPanel avGradientPanel1;
        private AVThickPanel tpStructure;
        private AVThinPanel tpSlimProfile;
        private GroupBox gbText;
        private System.Windows.Forms.Button btnUpdateText;
        private MKHtmlTextBox tbText;
        private AVLabeledEdit leTextIdentifier;
        private AVLabeledEdit leTextID;
        private MKHtmlTextBox tbOriginalText;
        private CheckBox cbUseText;
        private Label lblDefText;
        private Panel panel1;
        private AVTreeView tvTexts;
        private AVThickPanel tpText;
        private AVThinPanel tpSlimTextEdit;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox cbProfiles;
        private ToolStrip toolStrip1;
        private ToolStripButton btnAddText;
        private TextEditToolBar textEditToolBar1;
        private ToolStripButton btnDeleteText;
        private ToolStrip toolStrip2;
        private ToolStripComboBox tsSelView;
        private ToolStripLabel tsSearchLabel;
        private ToolStripTextBox tsSearch;
        private Panel panel3;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel tpSlimText;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnSearch;
        private ToolStripButton tsAddText;
        private ToolStrip toolStrip3;
        private ToolStripLabel tsSelViewLabel;
        private ToolStripComboBox tsSelView2;
        private ToolStripButton tsRemoveText;
        private ToolStripButton btnExportData;
        private ToolStripDropDownButton btnImportData;
        private ToolStripMenuItem btnImportXmlData;
        private ToolStripMenuItem btnImportCSVData;
        private PKToolStripSplitButton tsAutoSaveMain;
        private ToolStripMenuItem tsAutoSaveAlways;
        private ToolStripMenuItem tsAutoSaveAsk;
        private ToolStripMenuItem tsAutoSaveNever;
        #endregion

        /// <summary>
        /// The initializer bypasses the property setter, so the button image and tooltip come from
        /// the designer until UpdateGUI assigns AutoSaveChanges.
        /// </summary>
        private AutoSaveModeEnum autoSaveChanges = AutoSaveModeEnum.Ask;
        /// <summary>
        /// Persisted by name through PropertiesToSave; the setter touches tsAutoSaveMain, so it
        /// must not run before InitializeComponent has created that button.
        /// </summary>
        public AutoSaveModeEnum AutoSaveChanges
        {
            get { return autoSaveChanges; }
            set
            {
                autoSaveChanges = value;
                // Each of the three modes sets its own image and localized tooltip; a value
                // outside them leaves the button as it was.
                switch (value)
                {
                    case AutoSaveModeEnum.Always:
                    {
                        tsAutoSaveMain.ToolTipText = getText("tsAutoSave.Always.ToolTipText");
                        tsAutoSaveMain.Image = Quaretix.InShop.Designer.Modules.Properties.Resources.drive_go;
                        break;
                    }
                    case AutoSaveModeEnum.Ask:
                    {
                        tsAutoSaveMain.Image = Quaretix.InShop.Designer.Modules.Properties.Resources.drive_ask;
                        tsAutoSaveMain.ToolTipText = getText("tsAutoSave.Ask.ToolTipText");
                        break;
                    }
                    case AutoSaveModeEnum.Never:
                    {
                        tsAutoSaveMain.Image = Quaretix.InShop.Designer.Modules.Properties.Resources.drive_error;
                        tsAutoSaveMain.ToolTipText = getText("tsAutoSave.Never.ToolTipText");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: InitializeComponent creates the controls that every later step touches,
        /// CreateComponentsEx creates layoutModule, which LoadTexts and LoadProfiles query.
        /// </summary>
        public ModuleControl()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
            CreateComponentsEx();

            // Runs under the events lock, so filling and selecting the view combos here does not
            // trigger tsSelView_SelectedIndexChanged_1 and an early LoadTexts.
            UpdateGUI();
            // Runs before LoadProfiles, so SelectedProfile is still null and the text queries use
            // the business core's active profile.
            LoadTexts();
            // With several profiles this selects index 0 outside any events lock, which fires
            // cbProfiles_SelectedIndexChanged and recolors the already built tree.
            LoadProfiles();

			// toolStrip2 starts with tsSearchLabel, tsSearch and btnSearch at indexes 0 to 2, so
			// inserting at 3 places the strip right after the search button and before
			// toolStripSeparator2.
			DataExchangeStrip strip = new DataExchangeStrip();
			toolStrip2.Items.Insert(3, strip);
			// Sync type WEBCONFIG with full download, full upload and upload of changes on,
			// download of changes off and SyncEnabled false; LoadStrips receives this structure
			// after the strip has been given the shared infrastructure.
			DataExchangeStrip.SyncStructure structure = new DataExchangeStrip.SyncStructure();
			structure.DownloadAll = true;
			structure.SyncType = "WEBCONFIG";
			structure.UploadAll = true;
			structure.UploadChanges = true;
			structure.DownloadChanges = false;
			structure.SyncEnabled = false;
			strip.Infrastructure = InstanceInfo.Infrastructure;
			strip.LoadStrips(structure);
		}

        #region Component Designer COM code
        /// <summary>
        /// Holds components such as ilImages that InitializeComponent registers, so Dispose can
        /// release them together.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Creates components, which cannot be created by VS Designer
        /// </summary>
        private void CreateComponentsEx()
        {
            // Built from the shared infrastructure's database engine, log, cache manager and
            // business core.
            layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(
                InstanceInfo.Infrastructure.DbEngine,
                InstanceInfo.Infrastructure.LogObject,
                InstanceInfo.Infrastructure.CacheManager,
                InstanceInfo.Infrastructure.BusinessCore
                );
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the managed container is released on an explicit dispose; the base class then
            // disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleControl));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.pnlClientArea = new System.Windows.Forms.Panel();
            this.avGradientPanel2 = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsSearchLabel = new System.Windows.Forms.ToolStripLabel();
            this.tsSearch = new System.Windows.Forms.ToolStripTextBox();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsAutoSaveMain = new Quaretix.InShop.Designer.GUI.Components.PKToolStripSplitButton();
            this.tsAutoSaveAlways = new System.Windows.Forms.ToolStripMenuItem();
            this.tsAutoSaveAsk = new System.Windows.Forms.ToolStripMenuItem();
            this.tsAutoSaveNever = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tpSlimText = new System.Windows.Forms.ToolStripLabel();
            this.tsSelView = new System.Windows.Forms.ToolStripComboBox();
            this.tsAddText = new System.Windows.Forms.ToolStripButton();
            this.tsRemoveText = new System.Windows.Forms.ToolStripButton();
            this.btnExportData = new System.Windows.Forms.ToolStripButton();
            this.btnImportData = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnImportXmlData = new System.Windows.Forms.ToolStripMenuItem();
            this.btnImportCSVData = new System.Windows.Forms.ToolStripMenuItem();
            this.gbText = new System.Windows.Forms.GroupBox();
            this.textEditToolBar1 = new Quaretix.InShop.Designer.GUI.Components.TextEditToolBar();
            this.tbText = new Quaretix.InShop.Designer.GUI.Components.MKHtmlTextBox();
            this.leTextIdentifier = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leTextID = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.tbOriginalText = new Quaretix.InShop.Designer.GUI.Components.MKHtmlTextBox();
            this.btnUpdateText = new System.Windows.Forms.Button();
            this.cbUseText = new System.Windows.Forms.CheckBox();
            this.lblDefText = new System.Windows.Forms.Label();
            this.tpSlimTextEdit = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
            this.tpText = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
            this.avGradientPanel1 = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tvTexts = new Quaretix.InShop.Designer.GUI.Components.AVTreeView();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.tsSelViewLabel = new System.Windows.Forms.ToolStripLabel();
            this.tsSelView2 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAddText = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteText = new System.Windows.Forms.ToolStripButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbProfiles = new System.Windows.Forms.ComboBox();
            this.tpSlimProfile = new Quaretix.InShop.Designer.GUI.Components.AVThinPanel();
            this.tpStructure = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
            this.pnlClientArea.SuspendLayout();
            this.avGradientPanel2.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.gbText.SuspendLayout();
            this.avGradientPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.toolStrip3.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(234, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 489);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            // 
            // ilImages
            // 
            this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
            this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilImages.Images.SetKeyName(0, "kostka_small_bw.png");
            this.ilImages.Images.SetKeyName(1, "kostka_small.png");
            this.ilImages.Images.SetKeyName(2, "kostka_small_orange.png");
            this.ilImages.Images.SetKeyName(3, "outlook_slozka.png");
            // 
            // pnlClientArea
            // 
            this.pnlClientArea.Controls.Add(this.avGradientPanel2);
            this.pnlClientArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlClientArea.Location = new System.Drawing.Point(237, 0);
            this.pnlClientArea.Name = "pnlClientArea";
            this.pnlClientArea.Size = new System.Drawing.Size(839, 489);
            this.pnlClientArea.TabIndex = 6;
            // 
            // avGradientPanel2
            // 
            this.avGradientPanel2.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.ImageAlignTopLeft;
            this.avGradientPanel2.BackgroundImageEnabled = false;
            this.avGradientPanel2.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.avGradientPanel2.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.avGradientPanel2.Controls.Add(this.toolStrip2);
            this.avGradientPanel2.Controls.Add(this.gbText);
            this.avGradientPanel2.Controls.Add(this.tpSlimTextEdit);
            this.avGradientPanel2.Controls.Add(this.tpText);
            this.avGradientPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.avGradientPanel2.DoubleBufferedEnabled = true;
            this.avGradientPanel2.DrawBottomLine = true;
            this.avGradientPanel2.DrawGradient = true;
            this.avGradientPanel2.DrawLeftLine = true;
            this.avGradientPanel2.DrawRightLine = true;
            this.avGradientPanel2.DrawTopLine = true;
            this.avGradientPanel2.FrameBottomColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.FrameLeftColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.FrameRightColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.FrameTopColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.GradientAngle = 90F;
            this.avGradientPanel2.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.avGradientPanel2.Image = null;
            this.avGradientPanel2.ImageXPos = 4;
            this.avGradientPanel2.ImageYPos = 3;
            this.avGradientPanel2.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel2.Location = new System.Drawing.Point(0, 0);
            this.avGradientPanel2.Name = "avGradientPanel2";
            this.avGradientPanel2.Size = new System.Drawing.Size(839, 489);
            this.avGradientPanel2.TabIndex = 0;
            this.avGradientPanel2.TextMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel2.ThemesEnabled = true;
            this.avGradientPanel2.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // toolStrip2
            // 
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSearchLabel,
            this.tsSearch,
            this.btnSearch,
            this.toolStripSeparator2,
            this.tsAutoSaveMain,
            this.toolStripSeparator1,
            this.tpSlimText,
            this.tsSelView,
            this.tsAddText,
            this.tsRemoveText,
            this.btnExportData,
            this.btnImportData});
            this.toolStrip2.Location = new System.Drawing.Point(0, 43);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(839, 25);
            this.toolStrip2.TabIndex = 7;
            this.toolStrip2.Text = "toolStrip2";
            this.toolStrip2.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStrip2_ItemClicked);
            this.toolStrip2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            // 
            // tsSearchLabel
            // 
            this.tsSearchLabel.Name = "tsSearchLabel";
            this.tsSearchLabel.Size = new System.Drawing.Size(86, 22);
            this.tsSearchLabel.Text = "toolStripLabel1";
            this.tsSearchLabel.Click += new System.EventHandler(this.tsSearchLabel_Click);
            // 
            // tsSearch
            // 
            this.tsSearch.Name = "tsSearch";
            this.tsSearch.Size = new System.Drawing.Size(150, 25);
            this.tsSearch.Enter += new System.EventHandler(this.tsSearch_Enter);
            this.tsSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tsSearch_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.Image")));
            this.btnSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(46, 22);
            this.btnSearch.Text = "Hledat";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsAutoSaveMain
            // 
            this.tsAutoSaveMain.Checked = false;
            this.tsAutoSaveMain.ContextMenuStrip = null;
            this.tsAutoSaveMain.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAutoSaveMain.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsAutoSaveAlways,
            this.tsAutoSaveAsk,
            this.tsAutoSaveNever});
            this.tsAutoSaveMain.Image = ((System.Drawing.Image)(resources.GetObject("tsAutoSaveMain.Image")));
            this.tsAutoSaveMain.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAutoSaveMain.Name = "tsAutoSaveMain";
            this.tsAutoSaveMain.Size = new System.Drawing.Size(32, 22);
            this.tsAutoSaveMain.Text = "pkToolStripSplitButton1";
            // 
            // tsAutoSaveAlways
            // 
            this.tsAutoSaveAlways.Image = ((System.Drawing.Image)(resources.GetObject("tsAutoSaveAlways.Image")));
            this.tsAutoSaveAlways.Name = "tsAutoSaveAlways";
            this.tsAutoSaveAlways.Size = new System.Drawing.Size(183, 22);
            this.tsAutoSaveAlways.Text = "Ukládat automaticky";
            this.tsAutoSaveAlways.Click += new System.EventHandler(this.tsAutoSaveAlways_Click);
            // 
            // tsAutoSaveAsk
            // 
            this.tsAutoSaveAsk.Image = ((System.Drawing.Image)(resources.GetObject("tsAutoSaveAsk.Image")));
            this.tsAutoSaveAsk.Name = "tsAutoSaveAsk";
            this.tsAutoSaveAsk.Size = new System.Drawing.Size(183, 22);
            this.tsAutoSaveAsk.Text = "Vždy se dotázat";
            this.tsAutoSaveAsk.Click += new System.EventHandler(this.tsAutoSaveAsk_Click);
            // 
            // tsAutoSaveNever
            // 
            this.tsAutoSaveNever.Image = ((System.Drawing.Image)(resources.GetObject("tsAutoSaveNever.Image")));
            this.tsAutoSaveNever.Name = "tsAutoSaveNever";
            this.tsAutoSaveNever.Size = new System.Drawing.Size(183, 22);
            this.tsAutoSaveNever.Text = "Ukládat jen ručně";
            this.tsAutoSaveNever.Click += new System.EventHandler(this.tsAutoSaveNever_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tpSlimText
            // 
            this.tpSlimText.Name = "tpSlimText";
            this.tpSlimText.Size = new System.Drawing.Size(86, 22);
            this.tpSlimText.Text = "toolStripLabel1";
            this.tpSlimText.Visible = false;
            // 
            // tsSelView
            // 
            this.tsSelView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsSelView.Name = "tsSelView";
            this.tsSelView.Size = new System.Drawing.Size(121, 25);
            this.tsSelView.Visible = false;
            this.tsSelView.SelectedIndexChanged += new System.EventHandler(this.tsSelView_SelectedIndexChanged_1);
            // 
            // tsAddText
            // 
            this.tsAddText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsAddText.Image = ((System.Drawing.Image)(resources.GetObject("tsAddText.Image")));
            this.tsAddText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAddText.Name = "tsAddText";
            this.tsAddText.Size = new System.Drawing.Size(64, 22);
            this.tsAddText.Text = "Přidat text";
            this.tsAddText.Visible = false;
            this.tsAddText.Click += new System.EventHandler(this.btnAddText_Click);
            // 
            // tsRemoveText
            // 
            this.tsRemoveText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsRemoveText.Image = ((System.Drawing.Image)(resources.GetObject("tsRemoveText.Image")));
            this.tsRemoveText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsRemoveText.Name = "tsRemoveText";
            this.tsRemoveText.Size = new System.Drawing.Size(82, 22);
            this.tsRemoveText.Text = "Odstranit text";
            this.tsRemoveText.Visible = false;
            this.tsRemoveText.Click += new System.EventHandler(this.btnDeleteText_Click);
            // 
            // btnExportData
            // 
            this.btnExportData.Image = ((System.Drawing.Image)(resources.GetObject("btnExportData.Image")));
            this.btnExportData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExportData.Name = "btnExportData";
            this.btnExportData.Size = new System.Drawing.Size(92, 22);
            this.btnExportData.Text = "Exportovat...";
            this.btnExportData.Click += new System.EventHandler(this.btnExportData_Click);
            // 
            // btnImportData
            // 
            this.btnImportData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnImportXmlData,
            this.btnImportCSVData});
            this.btnImportData.Image = ((System.Drawing.Image)(resources.GetObject("btnImportData.Image")));
            this.btnImportData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnImportData.Name = "btnImportData";
            this.btnImportData.Size = new System.Drawing.Size(104, 22);
            this.btnImportData.Text = "Importovat...";
            // 
            // btnImportXmlData
            // 
            this.btnImportXmlData.Name = "btnImportXmlData";
            this.btnImportXmlData.Size = new System.Drawing.Size(270, 22);
            this.btnImportXmlData.Text = "Importovat texty z formátu XML";
            this.btnImportXmlData.Click += new System.EventHandler(this.btnImportXmlData_Click);
            // 
            // btnImportCSVData
            // 
            this.btnImportCSVData.Name = "btnImportCSVData";
            this.btnImportCSVData.Size = new System.Drawing.Size(270, 22);
            this.btnImportCSVData.Text = "Importovat texty z textového formátu";
            this.btnImportCSVData.Click += new System.EventHandler(this.btnImportCSVData_Click);
            // 
            // gbText
            // 
            this.gbText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbText.BackColor = System.Drawing.Color.Transparent;
            this.gbText.Controls.Add(this.textEditToolBar1);
            this.gbText.Controls.Add(this.leTextIdentifier);
            this.gbText.Controls.Add(this.leTextID);
            this.gbText.Controls.Add(this.tbOriginalText);
            this.gbText.Controls.Add(this.btnUpdateText);
            this.gbText.Controls.Add(this.tbText);
            this.gbText.Controls.Add(this.cbUseText);
            this.gbText.Controls.Add(this.lblDefText);
            this.gbText.Location = new System.Drawing.Point(15, 76);
            this.gbText.Name = "gbText";
            this.gbText.Size = new System.Drawing.Size(807, 398);
            this.gbText.TabIndex = 6;
            this.gbText.TabStop = false;
            this.gbText.Text = "Hodnota textu pro zvolenou jazykovou mutaci a profil";
            this.gbText.Visible = false;
            // 
            // textEditToolBar1
            // 
            this.textEditToolBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditToolBar1.BackColor = System.Drawing.Color.Transparent;
            this.textEditToolBar1.Enabled = false;
            this.textEditToolBar1.FormPlacementManager = null;
            this.textEditToolBar1.InsertImageEnabled = false;
            this.textEditToolBar1.LanguageManager = null;
            this.textEditToolBar1.LocalImages = null;
            this.textEditToolBar1.LocalImagesRoot = null;
            this.textEditToolBar1.Location = new System.Drawing.Point(708, 194);
            this.textEditToolBar1.Name = "textEditToolBar1";
            this.textEditToolBar1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textEditToolBar1.Size = new System.Drawing.Size(84, 27);
            this.textEditToolBar1.TabIndex = 11;
            this.textEditToolBar1.TextBox = this.tbText;
            this.textEditToolBar1.UndoVisible = false;
            // 
            // tbText
            // 
            this.tbText.AcceptsReturn = true;
            this.tbText.AcceptsTab = true;
            this.tbText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbText.EmptyText = "";
            this.tbText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbText.HtmlText = "";
            this.tbText.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tbText.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpTop;
            this.tbText.LabelSpacing = 3;
            this.tbText.LabelText = "";
            this.tbText.Location = new System.Drawing.Point(12, 222);
            this.tbText.MaxLength = 0;
            this.tbText.Multiline = true;
            this.tbText.Name = "tbText";
            this.tbText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbText.Size = new System.Drawing.Size(780, 140);
            this.tbText.TabIndex = 0;
            this.tbText.TextChanged += new System.EventHandler(this.tbText_TextChanged);
            this.tbText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            this.tbText.Leave += new System.EventHandler(this.tbText_Leave);
            // 
            // leTextIdentifier
            // 
            this.leTextIdentifier.AcceptsReturn = true;
            this.leTextIdentifier.AcceptsTab = true;
            this.leTextIdentifier.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leTextIdentifier.EmptyText = "";
            this.leTextIdentifier.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leTextIdentifier.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpTop;
            this.leTextIdentifier.LabelSpacing = 0;
            this.leTextIdentifier.LabelText = "Idetifikator textu";
            this.leTextIdentifier.Location = new System.Drawing.Point(12, 78);
            this.leTextIdentifier.Name = "leTextIdentifier";
            this.leTextIdentifier.ReadOnly = true;
            this.leTextIdentifier.Size = new System.Drawing.Size(780, 21);
            this.leTextIdentifier.TabIndex = 8;
            this.leTextIdentifier.TextChanged += new System.EventHandler(this.leTextID_TextChanged);
            this.leTextIdentifier.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            this.leTextIdentifier.Leave += new System.EventHandler(this.leTextIdentifier_Leave);
            // 
            // leTextID
            // 
            this.leTextID.AcceptsReturn = true;
            this.leTextID.AcceptsTab = true;
            this.leTextID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leTextID.EmptyText = "";
            this.leTextID.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leTextID.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpTop;
            this.leTextID.LabelSpacing = 0;
            this.leTextID.LabelText = "Nazev textu ve stromu";
            this.leTextID.Location = new System.Drawing.Point(12, 36);
            this.leTextID.Name = "leTextID";
            this.leTextID.ReadOnly = true;
            this.leTextID.Size = new System.Drawing.Size(780, 21);
            this.leTextID.TabIndex = 5;
            this.leTextID.TextChanged += new System.EventHandler(this.leTextID_TextChanged);
            this.leTextID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            this.leTextID.Leave += new System.EventHandler(this.leTextID_Leave);
            // 
            // tbOriginalText
            // 
            this.tbOriginalText.AcceptsReturn = true;
            this.tbOriginalText.AcceptsTab = true;
            this.tbOriginalText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOriginalText.EmptyText = "";
            this.tbOriginalText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbOriginalText.HtmlText = "";
            this.tbOriginalText.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tbOriginalText.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.lpTop;
            this.tbOriginalText.LabelSpacing = 3;
            this.tbOriginalText.LabelText = "";
            this.tbOriginalText.Location = new System.Drawing.Point(12, 122);
            this.tbOriginalText.Multiline = true;
            this.tbOriginalText.Name = "tbOriginalText";
            this.tbOriginalText.ReadOnly = true;
            this.tbOriginalText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbOriginalText.Size = new System.Drawing.Size(780, 69);
            this.tbOriginalText.TabIndex = 2;
            this.tbOriginalText.TextChanged += new System.EventHandler(this.tbText_TextChanged);
            this.tbOriginalText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            this.tbOriginalText.Leave += new System.EventHandler(this.tbText_Leave);
            // 
            // btnUpdateText
            // 
            this.btnUpdateText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUpdateText.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnUpdateText.Location = new System.Drawing.Point(12, 368);
            this.btnUpdateText.Name = "btnUpdateText";
            this.btnUpdateText.Size = new System.Drawing.Size(117, 21);
            this.btnUpdateText.TabIndex = 1;
            this.btnUpdateText.Text = "Upravit text";
            this.btnUpdateText.UseVisualStyleBackColor = false;
            this.btnUpdateText.Click += new System.EventHandler(this.btnUpdateText_Click);
            this.btnUpdateText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            // 
            // cbUseText
            // 
            this.cbUseText.AutoSize = true;
            this.cbUseText.Location = new System.Drawing.Point(12, 204);
            this.cbUseText.Name = "cbUseText";
            this.cbUseText.Size = new System.Drawing.Size(112, 17);
            this.cbUseText.TabIndex = 4;
            this.cbUseText.Text = "Pouzit vlastni text";
            this.cbUseText.UseVisualStyleBackColor = true;
            this.cbUseText.CheckedChanged += new System.EventHandler(this.cbUseText_CheckedChanged);
            this.cbUseText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            // 
            // lblDefText
            // 
            this.lblDefText.AutoSize = true;
            this.lblDefText.Location = new System.Drawing.Point(12, 107);
            this.lblDefText.Name = "lblDefText";
            this.lblDefText.Size = new System.Drawing.Size(71, 13);
            this.lblDefText.TabIndex = 3;
            this.lblDefText.Text = "Implicitni text";
            // 
            // tpSlimTextEdit
            // 
            this.tpSlimTextEdit.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.ImageAlignTopLeft;
            this.tpSlimTextEdit.BackgroundImageEnabled = false;
            this.tpSlimTextEdit.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpSlimTextEdit.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpSlimTextEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpSlimTextEdit.DoubleBufferedEnabled = true;
            this.tpSlimTextEdit.DrawBottomLine = true;
            this.tpSlimTextEdit.DrawGradient = true;
            this.tpSlimTextEdit.DrawLeftLine = true;
            this.tpSlimTextEdit.DrawRightLine = true;
            this.tpSlimTextEdit.DrawTopLine = true;
            this.tpSlimTextEdit.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimTextEdit.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimTextEdit.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimTextEdit.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.tpSlimTextEdit.GradientAngle = 90F;
            this.tpSlimTextEdit.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpSlimTextEdit.Image = null;
            this.tpSlimTextEdit.ImageXPos = 4;
            this.tpSlimTextEdit.ImageYPos = 3;
            this.tpSlimTextEdit.InnerMargin = new System.Windows.Forms.Padding(0);
            this.tpSlimTextEdit.Location = new System.Drawing.Point(0, 24);
            this.tpSlimTextEdit.Name = "tpSlimTextEdit";
            this.tpSlimTextEdit.Size = new System.Drawing.Size(839, 19);
            this.tpSlimTextEdit.TabIndex = 5;
            this.tpSlimTextEdit.Text = "avThinPanel1";
            this.tpSlimTextEdit.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpSlimTextEdit.ThemesEnabled = true;
            this.tpSlimTextEdit.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tpText
            // 
            this.tpText.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tpText.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.ImageAlignTopLeft;
            this.tpText.BackgroundImageEnabled = false;
            this.tpText.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpText.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpText.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpText.DoubleBufferedEnabled = true;
            this.tpText.DrawBottomLine = false;
            this.tpText.DrawGradient = false;
            this.tpText.DrawLeftLine = true;
            this.tpText.DrawRightLine = true;
            this.tpText.DrawTopLine = true;
            this.tpText.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.tpText.ForeColor = System.Drawing.Color.White;
            this.tpText.FrameBottomColor = System.Drawing.Color.Gray;
            this.tpText.FrameLeftColor = System.Drawing.Color.Gray;
            this.tpText.FrameRightColor = System.Drawing.Color.Gray;
            this.tpText.FrameTopColor = System.Drawing.Color.Gray;
            this.tpText.GradientAngle = 90F;
            this.tpText.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpText.Image = null;
            this.tpText.ImageXPos = 4;
            this.tpText.ImageYPos = 3;
            this.tpText.InnerMargin = new System.Windows.Forms.Padding(0);
            this.tpText.Location = new System.Drawing.Point(0, 0);
            this.tpText.Name = "tpText";
            this.tpText.Size = new System.Drawing.Size(839, 24);
            this.tpText.TabIndex = 2;
            this.tpText.Text = "Struktura";
            this.tpText.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpText.ThemesEnabled = true;
            this.tpText.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // avGradientPanel1
            // 
            this.avGradientPanel1.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.ImageAlignTopLeft;
            this.avGradientPanel1.BackgroundImageEnabled = false;
            this.avGradientPanel1.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.avGradientPanel1.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.avGradientPanel1.Controls.Add(this.panel1);
            this.avGradientPanel1.Controls.Add(this.panel2);
            this.avGradientPanel1.Controls.Add(this.tpSlimProfile);
            this.avGradientPanel1.Controls.Add(this.tpStructure);
            this.avGradientPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.avGradientPanel1.DoubleBufferedEnabled = true;
            this.avGradientPanel1.DrawBottomLine = true;
            this.avGradientPanel1.DrawGradient = true;
            this.avGradientPanel1.DrawLeftLine = true;
            this.avGradientPanel1.DrawRightLine = true;
            this.avGradientPanel1.DrawTopLine = true;
            this.avGradientPanel1.FrameBottomColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameLeftColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameRightColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameTopColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.GradientAngle = 90F;
            this.avGradientPanel1.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.avGradientPanel1.Image = null;
            this.avGradientPanel1.ImageXPos = 4;
            this.avGradientPanel1.ImageYPos = 3;
            this.avGradientPanel1.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.avGradientPanel1.Name = "avGradientPanel1";
            this.avGradientPanel1.Size = new System.Drawing.Size(234, 489);
            this.avGradientPanel1.TabIndex = 4;
            this.avGradientPanel1.TextMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.ThemesEnabled = true;
            this.avGradientPanel1.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.toolStrip3);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 75);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(234, 414);
            this.panel1.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tvTexts);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(1, 26);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(232, 387);
            this.panel3.TabIndex = 13;
            // 
            // tvTexts
            // 
            this.tvTexts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvTexts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvTexts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tvTexts.HideSelection = false;
            this.tvTexts.ImageIndex = 0;
            this.tvTexts.ImageList = this.ilImages;
            this.tvTexts.Location = new System.Drawing.Point(0, 0);
            this.tvTexts.Name = "tvTexts";
            this.tvTexts.SelectedImageIndex = 0;
            this.tvTexts.ShowLines = false;
            this.tvTexts.Size = new System.Drawing.Size(232, 387);
            this.tvTexts.TabIndex = 0;
            this.tvTexts.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvTexts_BeforeSelect);
            this.tvTexts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTexts_AfterSelect);
            this.tvTexts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            this.tvTexts.MouseEnter += new System.EventHandler(this.tvTexts_MouseEnter);
            // 
            // toolStrip3
            // 
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSelViewLabel,
            this.tsSelView2});
            this.toolStrip3.Location = new System.Drawing.Point(1, 1);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.Size = new System.Drawing.Size(232, 25);
            this.toolStrip3.TabIndex = 1;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // tsSelViewLabel
            // 
            this.tsSelViewLabel.Name = "tsSelViewLabel";
            this.tsSelViewLabel.Size = new System.Drawing.Size(53, 22);
            this.tsSelViewLabel.Text = "Zobrazit:";
            // 
            // tsSelView2
            // 
            this.tsSelView2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsSelView2.Name = "tsSelView2";
            this.tsSelView2.Size = new System.Drawing.Size(121, 25);
            this.tsSelView2.SelectedIndexChanged += new System.EventHandler(this.tsSelView_SelectedIndexChanged_1);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddText,
            this.btnDeleteText});
            this.toolStrip1.Location = new System.Drawing.Point(1, 1);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(232, 25);
            this.toolStrip1.TabIndex = 11;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.Visible = false;
            // 
            // btnAddText
            // 
            this.btnAddText.Enabled = false;
            this.btnAddText.Image = ((System.Drawing.Image)(resources.GetObject("btnAddText.Image")));
            this.btnAddText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddText.Name = "btnAddText";
            this.btnAddText.Size = new System.Drawing.Size(80, 22);
            this.btnAddText.Text = "Pridat text";
            this.btnAddText.Visible = false;
            this.btnAddText.Click += new System.EventHandler(this.btnAddText_Click);
            // 
            // btnDeleteText
            // 
            this.btnDeleteText.Enabled = false;
            this.btnDeleteText.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteText.Image")));
            this.btnDeleteText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteText.Name = "btnDeleteText";
            this.btnDeleteText.Size = new System.Drawing.Size(98, 22);
            this.btnDeleteText.Text = "Odstranit text";
            this.btnDeleteText.Visible = false;
            this.btnDeleteText.Click += new System.EventHandler(this.btnDeleteText_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.cbProfiles);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 43);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(1);
            this.panel2.Size = new System.Drawing.Size(234, 32);
            this.panel2.TabIndex = 8;
            // 
            // cbProfiles
            // 
            this.cbProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProfiles.FormattingEnabled = true;
            this.cbProfiles.Location = new System.Drawing.Point(7, 7);
            this.cbProfiles.Name = "cbProfiles";
            this.cbProfiles.Size = new System.Drawing.Size(221, 21);
            this.cbProfiles.TabIndex = 5;
            this.cbProfiles.SelectedIndexChanged += new System.EventHandler(this.cbProfiles_SelectedIndexChanged);
            this.cbProfiles.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbProfiles_Format);
            // 
            // tpSlimProfile
            // 
            this.tpSlimProfile.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.ImageAlignTopLeft;
            this.tpSlimProfile.BackgroundImageEnabled = false;
            this.tpSlimProfile.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpSlimProfile.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpSlimProfile.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpSlimProfile.DoubleBufferedEnabled = true;
            this.tpSlimProfile.DrawBottomLine = true;
            this.tpSlimProfile.DrawGradient = true;
            this.tpSlimProfile.DrawLeftLine = true;
            this.tpSlimProfile.DrawRightLine = true;
            this.tpSlimProfile.DrawTopLine = true;
            this.tpSlimProfile.FrameBottomColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimProfile.FrameLeftColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimProfile.FrameRightColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tpSlimProfile.FrameTopColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
            this.tpSlimProfile.GradientAngle = 90F;
            this.tpSlimProfile.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpSlimProfile.Image = null;
            this.tpSlimProfile.ImageXPos = 4;
            this.tpSlimProfile.ImageYPos = 3;
            this.tpSlimProfile.InnerMargin = new System.Windows.Forms.Padding(0);
            this.tpSlimProfile.Location = new System.Drawing.Point(0, 24);
            this.tpSlimProfile.Name = "tpSlimProfile";
            this.tpSlimProfile.Size = new System.Drawing.Size(234, 19);
            this.tpSlimProfile.TabIndex = 4;
            this.tpSlimProfile.Text = "avThinPanel1";
            this.tpSlimProfile.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpSlimProfile.ThemesEnabled = true;
            this.tpSlimProfile.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tpStructure
            // 
            this.tpStructure.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tpStructure.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.ImageAlignTopLeft;
            this.tpStructure.BackgroundImageEnabled = false;
            this.tpStructure.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpStructure.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpStructure.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpStructure.DoubleBufferedEnabled = true;
            this.tpStructure.DrawBottomLine = false;
            this.tpStructure.DrawGradient = false;
            this.tpStructure.DrawLeftLine = true;
            this.tpStructure.DrawRightLine = true;
            this.tpStructure.DrawTopLine = true;
            this.tpStructure.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.tpStructure.ForeColor = System.Drawing.Color.White;
            this.tpStructure.FrameBottomColor = System.Drawing.Color.Gray;
            this.tpStructure.FrameLeftColor = System.Drawing.Color.Gray;
            this.tpStructure.FrameRightColor = System.Drawing.Color.Gray;
            this.tpStructure.FrameTopColor = System.Drawing.Color.Gray;
            this.tpStructure.GradientAngle = 90F;
            this.tpStructure.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpStructure.Image = null;
            this.tpStructure.ImageXPos = 4;
            this.tpStructure.ImageYPos = 3;
            this.tpStructure.InnerMargin = new System.Windows.Forms.Padding(0);
            this.tpStructure.Location = new System.Drawing.Point(0, 0);
            this.tpStructure.Name = "tpStructure";
            this.tpStructure.Size = new System.Drawing.Size(234, 24);
            this.tpStructure.TabIndex = 1;
            this.tpStructure.Text = "Struktura";
            this.tpStructure.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpStructure.ThemesEnabled = true;
            this.tpStructure.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // ModuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlClientArea);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.avGradientPanel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "ModuleControl";
            this.Size = new System.Drawing.Size(1076, 489);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModuleControl_KeyDown);
            this.pnlClientArea.ResumeLayout(false);
            this.avGradientPanel2.ResumeLayout(false);
            this.avGradientPanel2.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.gbText.ResumeLayout(false);
            this.gbText.PerformLayout();
            this.avGradientPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		#endregion
		#region Form Management
		public void LoadSettings()
		{
            // Restores the three properties named in PropertiesToSave, which may set
            // AutoSaveChanges and so refresh the button image before the check below.
            InstanceInfo.Infrastructure.FormPlacementManager.LoadProperties(this, string.Empty, PropertiesToSave);

            #region Adjustment of AutoSaveChanges combobox
            // Pokud ukladat do temporary (ktere se po dni ma zrusit) je jiz do jen temporary
            // a bylo dnes dotazovano v tuto dobu, nastavi se zobrazeni na ask
            if ((AutoSaveChanges != AutoSaveModeEnum.Ask) &&
                (AutoSaveIsTemporary))
            {
                // Example: Always was chosen as a temporary answer yesterday, so
                // needResetTemporaryAutoSave is true and the control goes back to asking.
                if (needResetTemporaryAutoSave())
                    AutoSaveChanges = AutoSaveModeEnum.Ask;
            }
            #endregion
		}
		/// <summary>
		/// Uses the same empty key as LoadSettings so both read and write the same stored set.
		/// </summary>
		public void SaveSettings()
		{
            InstanceInfo.Infrastructure.FormPlacementManager.SaveProperties(this, string.Empty);
		}

        /// <summary>
        /// These strings must stay equal to the property names; AutoSaveIsTemporary and
        /// AutoSaveAskedTime are private properties but are still stored and restored through this
        /// list.
        /// </summary>
        private String[] PropertiesToSave = { "AutoSaveChanges", "AutoSaveIsTemporary", "AutoSaveAskedTime" };

		#endregion

        #region UpdateGUI

        /// <summary>
        /// Fills captions from numbered LanguageManager strings and getText keys and applies the
        /// theme; everything runs inside lockEvents so the property sets and combo selections do
        /// not reach the change handlers.
        /// </summary>
        private void UpdateGUI()
        {
            this.lockEvents();
            try
            {
                #region SetupComponents
                // Starts in Ask mode so the button shows the ask image and tooltip; LoadSettings
                // may later replace this with a stored choice.
                this.AutoSaveChanges = AutoSaveModeEnum.Ask;
                this.tpStructure.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1127);
                this.tpSlimProfile.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1128);
                this.tpSlimText.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1129);
                this.gbText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1125);
                this.btnUpdateText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1126);
                this.tpText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1130);
                this.tpSlimTextEdit.Text = " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1131);
                this.lblDefText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1132);
                this.cbUseText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1133);
                this.btnAddText.Text = this.btnAddText.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(1197);
                this.btnDeleteText.Text = this.btnDeleteText.ToolTipText = InstanceInfo.Infrastructure.LanguageManager.GetString(1198);
                this.textEditToolBar1.btnEdit.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2847);
                this.textEditToolBar1.btnLoadFile.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2848);
                this.tsSearchLabel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2251);
                this.leTextID.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1509);
                this.leTextIdentifier.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1510);
                
                // Both combos get the same four captions in TextPriorityEnum order, so
                // tsSelView_SelectedIndexChanged_1 can keep them in step by copying SelectedIndex.
                this.tsSelView.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2236));
                this.tsSelView.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2237));
                this.tsSelView.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2238));
                this.tsSelView.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2239));

                this.tsSelView2.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2236));
                this.tsSelView2.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2237));
                this.tsSelView2.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2238));
                this.tsSelView2.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2239));

                // Selecting index 0 raises SelectedIndexChanged, which the handler ignores because
                // the events lock is held.
                this.tsSelView.SelectedIndex = 0;
                this.tsSelView2.SelectedIndex = 0;

                this.tsSelView2.ToolTipText = getText("tsSelView.ToolTipText");
                this.tsSelViewLabel.Text = getText("tsSelViewLabel");

                // Widens each combo to its longest entry after the localized items are in place.
                AVLabeledEdit.SetWidthOfComboBox(tsSelView);
                AVLabeledEdit.SetWidthOfComboBox(tsSelView2);

                // Defaults to "0" so the add and remove buttons stay hidden unless the
                // Restrictions/AddTexts setting is exactly "1"; ModuleControl_KeyDown can still
                // reveal the add button.
                string addTexts = "0";
                if (InstanceInfo.Infrastructure.ConfigManager.ValueExists("Restrictions", "AddTexts"))
                    addTexts = InstanceInfo.Infrastructure.ConfigManager.ReadValue("Restrictions", "AddTexts");
                // Chained assignment gives both buttons the same visibility.
                this.tsAddText.Visible = 
				this.tsRemoveText.Visible = addTexts == "1";

                this.textEditToolBar1.LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
                this.textEditToolBar1.FormPlacementManager = InstanceInfo.Infrastructure.FormPlacementManager;

                this.btnExportData.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2924);
                this.btnImportData.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2925);

                this.btnExportData.ToolTipText = this.getText("btnExportData.ToolTipText");
                this.btnImportData.ToolTipText = this.getText("btnImportData.ToolTipText");

				this.btnImportCSVData.ToolTipText = this.btnImportCSVData.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2927);
				this.btnImportXmlData.ToolTipText = this.btnImportXmlData.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2926);
                #endregion
                #region Adjust appearance
                // Overrides the designer value true for this panel.
                this.avGradientPanel2.DoubleBufferedEnabled = false;

                #region Apply theme colors
                // Applied after the captions so the themed form already carries its final texts.
                Quaretix.InShop.Designer.GUI.Components.ThemeColorManager.ThemeForm(this);
                #endregion
                #endregion
                #region Setup AutoSave components
                this.tsAutoSaveMain.Text = getText("tsAutoSave.Ask");
                this.tsAutoSaveAlways.Text = getText("tsAutoSave.Always");
                this.tsAutoSaveNever.Text = getText("tsAutoSave.Never");
                #endregion
            }
            finally
            {
                this.unlockEvents();
            }
        }

        #endregion
        #region Profiles and Texts
        #region LoadProfiles()
        /// <summary>
        /// Ignored while events are locked; otherwise the new profile is stored and UpdateTexts
        /// recolors the tree icons and refreshes the editor for it.
        /// </summary>
        private void cbProfiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (isEventsLocked())
				return;

			// A non-Profile item yields null here, which UpdateTexts then writes into
			// ActiveProfile.
			SelectedProfile = cbProfiles.SelectedItem as Quaretix.InShop.LayoutModule.Profile;
			UpdateTexts();
		}
        /// <summary>
        /// Also wired to tbOriginalText; an enabled btnUpdateText is the only pending-change marker
        /// that tvTexts_BeforeSelect looks at.
        /// </summary>
        private void tbText_TextChanged(object sender, System.EventArgs e)
        {
            if (!isEventsLocked())
                btnUpdateText.Enabled = true;
        }
        /// <summary>
        /// Shared by tbText and tbOriginalText; the cast relies on both being TextBox-derived.
        /// </summary>
        private void tbText_Leave(object sender, System.EventArgs e)
        {
            (sender as TextBox).Text = (sender as TextBox).Text.Trim();
        }

        /// <summary>
        /// With exactly one profile the selector panel and its caption are hidden and that profile
        /// is used; with any other count, including zero, the combo is shown and filled.
        /// </summary>
        private void LoadProfiles()
		{
            profiles = layoutModule.GetProfiles();

            // No combo selection happens in this branch, so cbProfiles_SelectedIndexChanged does
            // not run and the tree keeps the colors it was built with.
            if (profiles.Count == 1)
            {
                SelectedProfile = profiles[0] as Quaretix.InShop.LayoutModule.Profile;

                tpSlimProfile.Visible = false;
                panel2.Visible = false;
            }
            else
            {
                tpSlimProfile.Visible = true;
                panel2.Visible = true;

                cbProfiles.BeginUpdate();
                try
                {
                    cbProfiles.Items.Clear();
                    for (int i = 0; i <= profiles.Count - 1; i++)
                    {
                        cbProfiles.Items.Add(profiles[i]);
                    }

                    // Guards the empty case; with no profiles nothing is selected and
                    // SelectedProfile keeps its previous value.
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
		/// Does nothing on an empty tree; otherwise recolors text icons for the current profile
		/// and, when a node is selected, reloads the editor through ShowTextInfo.
		/// </summary>
		public void UpdateTexts()
		{
            if (tvTexts.Nodes.Count == 0)
				return;

            tvTexts.BeginUpdate();
            try
            {
                TreeNode node = tvTexts.Nodes[0];
				// Set before the walk so code that reads ActiveProfile, such as FindInTreeNode and
				// the null-profile fallback in the query builders, sees the chosen profile.
				InstanceInfo.Infrastructure.BusinessCore.ActiveProfile = SelectedProfile;
                // Walks only top-level siblings and stops at the first one not tagged with a
                // TextGroup; addGroupNodes tags every top-level node with its group.
                while (node != null && node.Tag is TextGroup)
                {
                    TextGroup group = node.Tag as TextGroup;
                    updateTextsInGroup(node, group);
                    node = node.NextNode;
                }
            }
            finally
            {
                tvTexts.EndUpdate();
            }

            // Refresh vlastni zobrazeni obsahu
            if (tvTexts.SelectedNode != null)
                ShowTextInfo();
		}
        #region updateTextsInGroup(TreeNode node, TextGroup group)
        /// <summary>
        /// Gathers the text nodes that belong to this group, either directly under it or under its
        /// untagged category folders, then gives each icon 0 when the text is absent from
        /// SelectedUserTexts, 1 when present without a custom text and 2 when UseUserText is true.
        /// </summary>
        private static void updateTextsInGroup(TreeNode node, TextGroup group)
        {
            UserTextForGroupCollection sut = group.SelectedUserTexts;

            bool found = false;
            bool userText = false;
            List<TreeNode> childTexts = new List<TreeNode>();
            // Child groups are recursed first so the whole subtree is recolored with one call on
            // the top node.
            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.Tag != null && childNode.Tag is TextGroup)
                {
                    updateTextsInGroup(childNode, childNode.Tag as TextGroup);
                }
                else if (childNode.Tag != null && childNode.Tag is UserText)
                    childTexts.Add(childNode);
                else if(childNode.Tag == null)
                {
                    // Untagged children are the italic category folders added by addGroupTexts;
                    // only their direct UserText children are collected.
                    foreach (TreeNode child in childNode.Nodes)
                        if (child.Tag != null && child.Tag is UserText)
                            childTexts.Add(child);
                }
            }

            // Nested scan over SelectedUserTexts for every collected node, so cost grows with
            // texts times selected entries.
            for (int i = 0; i <= childTexts.Count - 1; i++)
            {
                // Reset for each node; userText is read only when found is true, so its value from
                // a previous node never leaks.
                found = false;
				TreeNode oneNode = childTexts[i];
                for (int j = 0; j <= sut.Count - 1; j++)
                {
                    // Texts are matched by IDUserText, not by object identity, so different
                    // instances of the same text still match.
                    if (((UserText)sut[j]).IDUserText.CompareTo(((UserText)oneNode.Tag).IDUserText) == 0)
                    {
                        userText = ((UserText)sut[j]).UserLanguageText.UseUserText;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    if (!userText)
                    {
                        oneNode.ImageIndex = 1;
                        oneNode.SelectedImageIndex = 1;
                    }
                    else
                    {
                        oneNode.ImageIndex = 2;
                        oneNode.SelectedImageIndex = 2;
                    }
                }
                else
                {
                    oneNode.ImageIndex = 0;
                    oneNode.SelectedImageIndex = 0;
                }
            }
        }

        #endregion

        /// <summary>
        /// Collects each skin named by any profile's skin usage conditions once, keyed by IDSkin,
        /// then keeps each non-null template set once, keyed by IDTemplateSet; two skins on the
        /// same template set give one entry.
        /// </summary>
        private List<TemplateSet> getUsedTemplateSets()
        {
            List<TemplateSet> result = new List<TemplateSet>();
            Dictionary<int, bool> helperDict = new Dictionary<int, bool>();

            Dictionary<int, Skin> foundSkins = new Dictionary<int, Skin>();
            // Fetched fresh rather than taken from the profiles field, so this works before
            // LoadProfiles has run.
            ProfileCollection profiles = layoutModule.GetProfiles();
            foreach (Quaretix.InShop.LayoutModule.Profile profile in profiles)
            {
                foreach (SkinUsageCondition c in profile.AllSkinUsageConditions)
                {
                    if (!foundSkins.ContainsKey(c.IDSkin))
                        foundSkins.Add(c.IDSkin, c.Skin);
                }
            }

            // Skins with no template set contribute nothing.
            foreach (int key in foundSkins.Keys)
            {
                Skin skin = foundSkins[key];
                if (skin.TemplateSet != null)
                {
                    if (!helperDict.ContainsKey(skin.TemplateSet.IDTemplateSet))
                    {
                        result.Add(skin.TemplateSet);
                        helperDict.Add(skin.TemplateSet.IDTemplateSet, true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Name match ignores case by lowering both sides; the cache is built on first use when
        /// LoadTexts has not filled it.
        /// </summary>
        private bool isUsedTemplate(string name)
        {
            if (_usedTemplates == null)
                _usedTemplates = getUsedTemplateSets();

            foreach (TemplateSet item in _usedTemplates)
            {
                if (item.Name.ToLower() == name.ToLower())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Combines Bin with "..\config", so the file is looked for in a config folder beside the
        /// Bin folder.
        /// </summary>
        private static string getTemplateOptionsXmlFileName()
        {
            // Predpoklada, ze Bin se nachazi v Source
            string configDir = Path.Combine(InstanceInfo.Infrastructure.DesignerPaths.Bin, @"..\config");
            return Path.Combine(configDir, "TemplateOptions_cfg.xml");
        }

        /// <summary>
        /// With force false an existing provider is reused; a missing file still leaves a new
        /// provider in place, just without Load having been called.
        /// </summary>
        private void EnsureTemplateOptionsXmlLoaded(bool force)
        {
            if ((templateOptionsProvider == null) ||
                force)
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
        /// When no options file was loaded every text is shown; otherwise the provider decides
        /// using the cached template sets in use.
        /// </summary>
        private bool isTextVisible(UserText userText)
        {
            EnsureTemplateOptionsXmlLoaded(false);
            if (templateOptionsProvider == null ||
                !templateOptionsProvider.Loaded)
                return true;

            if (_usedTemplates == null)
                _usedTemplates = getUsedTemplateSets();

            // jestlize existuje evidovanej text
            return templateOptionsProvider.getIsUserTextVisible(userText, _usedTemplates);
        }
		#region LoadTexts
		/// <summary>
		/// Maps the combo index to a priority in the order UpdateGUI added the items; any other
		/// index, such as -1 for no selection, gives Merchant.
		/// </summary>
		private TextPriorityEnum getSelectedPriority()
		{
			switch (tsSelView.SelectedIndex)
			{
				case 0:
				    return TextPriorityEnum.Merchant;
				case 1:
				    return TextPriorityEnum.Navigation;
				case 2:
				    return TextPriorityEnum.System;
				case 3:
				    return TextPriorityEnum.All;
			}
			return TextPriorityEnum.Merchant;
		}
        /// <summary>
        /// Category numbers 1 to 3 are what UserText.Category holds; All returns Int32.MinValue,
        /// the same value addGroupTexts treats as an unset category before mapping it to 1.
        /// </summary>
        private int getPriorityAsInt(TextPriorityEnum priority)
        {
            switch (priority)
            {
                case TextPriorityEnum.Merchant:
                    return 1;
                case TextPriorityEnum.Navigation:
                    return 2;
                case TextPriorityEnum.System:
                    return 3;
                case TextPriorityEnum.All:
                    return Int32.MinValue;
            }
            return Int32.MinValue;
        }

        /// <summary>
        /// Reverse of getPriorityAsInt with 0 also treated as Merchant; Int32.MinValue and anything
        /// above 3 give All.
        /// </summary>
        private TextPriorityEnum intToPriority(int value)
        {
            switch (value)
            {
                case 0:
                case 1:
                    return TextPriorityEnum.Merchant;
                case 2:
                    return TextPriorityEnum.Navigation;
                case 3:
                    return TextPriorityEnum.System;
                default:
                    return TextPriorityEnum.All;
            }
        }
        /// <summary>
        /// Rebuilds the whole tree from the top-level groups, then selects the first node, which
        /// raises AfterSelect and fills the editor; BeginUpdate only defers painting, not events.
        /// </summary>
        public void LoadTexts()
		{

			// Sets both the global and the control cursor; the finally block restores only the
			// control cursor.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			tvTexts.BeginUpdate();
			try
			{
				Cursor = Cursors.WaitCursor;

                // Refreshed before any node is added so isTextVisible judges against the current
                // skins.
                _usedTemplates = getUsedTemplateSets();

				// Clearing drops the old selection and all node references, so callers that need a
				// node, such as AddNewText, must select again afterwards.
				tvTexts.Nodes.Clear();
				TextGroupCollection topLevelNodes = layoutModule.GetTopLevelTextGroups();
				topLevelNodes.OrderByPriority = true;
				foreach (TextGroup topLevelGroup in topLevelNodes)
				{
                    addGroupNodes(topLevelGroup);
				}

				// Only the first top-level node is selected; an empty module leaves the selection
				// null.
				if (tvTexts.Nodes.Count > 0)
					tvTexts.SelectedNode = tvTexts.Nodes[0];
			}
			finally
			{
				Cursor = Cursors.Default;
				tvTexts.EndUpdate();
			}
		}

        /// <summary>
        /// Entry for top-level groups: no parent node, nesting 0, and the merchant-text flag is not
        /// needed.
        /// </summary>
        private void addGroupNodes(TextGroup group)
        {
            bool hasMerchantTexts;
            addGroupNodes(group, null, 0, out hasMerchantTexts);
        }
        
        /// <summary>
        /// Builds the node for one group, recursing into child groups first so they sit above the
        /// group's own texts; merchant texts go directly under it and navigation and system texts
        /// into italic folders. The node is attached only if it ended up with children, so empty
        /// groups and empty subtrees vanish from the tree.
        /// </summary>
        private void addGroupNodes(TextGroup group, TreeNode rootNode, int nesting, out bool hasMerchantTexts)
        {
            TreeNode newNode = new TreeNode();
            newNode.Tag = group;
            newNode.ImageIndex = 3;
            newNode.SelectedImageIndex = 3;
            // Group caption is the group's TextID, and image 3 is the folder picture shared with
            // category folders.
            newNode.Text = group.ISObject.TextID;

            hasMerchantTexts = false;
              
            // Child nodes are attached to newNode before newNode itself is attached, so a child
            // group's node still counts toward this node's child total.
            TextGroupCollection childGroups = group.ChildGroups;
            childGroups.OrderByPriority = true;
            if (childGroups.Count > 0)
            {
                foreach (TextGroup subGroup in childGroups)
                {
                    bool merchantTexts;
                    addGroupNodes(subGroup, newNode, nesting + 1, out merchantTexts);
                    if (merchantTexts)
                        hasMerchantTexts = true;
                }
            }

            // One filtered view serves all three category passes below instead of one query per
            // category.
            AllUserTextForGroupCollection groupTexts = getAllGroupTexts(group);

            // Only the merchant pass decides the bold marking; a group whose subtree has only
            // navigation or system texts is drawn regular.
            int count = addGroupTexts(group, newNode, TextPriorityEnum.Merchant, groupTexts, false, string.Empty);
            if (count > 0)
                hasMerchantTexts = true;

            // The navigation and system folders get fixed captions and are added only when they
            // would hold at least one visible text.
            addGroupTexts(group, newNode, TextPriorityEnum.Navigation, groupTexts, true, "Navigační");
            addGroupTexts(group, newNode, TextPriorityEnum.System, groupTexts, true, "Systémové");

            // Bold font is derived from the tree font so only the style differs.
            if (newNode.Nodes.Count > 0)
            {
                if (hasMerchantTexts)
                    newNode.NodeFont = new Font(this.tvTexts.Font, FontStyle.Bold);
                else
                    newNode.NodeFont = new Font(this.tvTexts.Font, FontStyle.Regular);

                // A null rootNode means a top-level group.
                if (rootNode == null)
                    tvTexts.Nodes.Add(newNode);
                else
                    rootNode.Nodes.Add(newNode);

                newNode.Collapse();
            }
        }
        /// <summary>
        /// Builds its own view of the group's texts filtered by priority, profile and language;
        /// unlike the list overload, the folder is attached as soon as the query returns rows,
        /// before visibility filtering.
        /// </summary>
        private int addGroupTexts(TextGroup group, TreeNode groupNode, TextPriorityEnum priority, bool inSubnode, string subNodeText)
        {
            int result = 0;
            AllUserTextForGroupCollection userTexts = group.AllUserTexts.GetView() as AllUserTextForGroupCollection;
            userTexts.OrderByPriority = true;
            userTexts.Priority = getPriorityAsInt(priority);

            // Adding UseUserText to the selected fields lets GetConstraintValue read it for each
            // row below.
            ConstraintDef constraint = InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("UseUserText");
            userTexts.DynamicSql.SelectedFields.Add(constraint);

            Quaretix.InShop.LayoutModule.Profile useProfile = SelectedProfile;
            if (useProfile == null)
                useProfile = InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Quaretix.InShop.LayoutModule.Profile;
            WhereFilterValue filter;
            filter = userTexts.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint(
                "IDProfile"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = useProfile.IDProfile;

            filter = userTexts.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint(
                "IDLanguage"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = GetSelectedLanguage().IDLanguage;

            // The Count check runs the filtered query; an empty result adds nothing and returns 0.
            if (userTexts.Count > 0)
            {
                TreeNode parentNode = groupNode;
                // Category folders carry no Tag, which is how updateTextsInGroup and
                // getCurrentGroup recognise them.
                if (inSubnode)
                {
                    parentNode = new TreeNode(subNodeText);
                    parentNode.ImageIndex = 3;
                    parentNode.SelectedImageIndex = 3;
                    groupNode.Nodes.Add(parentNode);
                    parentNode.NodeFont = new Font(this.tvTexts.Font, FontStyle.Italic);
                }
                foreach (UserText userText in userTexts)
                {
                    if (isTextVisible(userText))
                    {
                        TreeNode subNode = new TreeNode();
                        subNode.Tag = userText;
                        // tuto uclozku je aplikacni font zrejme pouzit naschval
                        subNode.NodeFont = this.Font;
                        subNode.Text = userText.ISObject.TextID;
                        int itemIndex = 0;
                        // Icon rule: no value or DBNull gives 0, a false UseUserText gives 1, a
                        // true one gives 2, matching the indexes updateTextsInGroup uses.
                        if (useProfile != null)
                        {
                            object value = userText.GetConstraintValue(constraint);
                            if (value != null && value != DBNull.Value)
                            {
                                itemIndex = 1;
                                if (Convert.ToBoolean(value))
                                    itemIndex = 2;
                            }
                        }

                        subNode.ImageIndex = itemIndex;
                        subNode.SelectedImageIndex = itemIndex;
                        parentNode.Nodes.Add(subNode);
                        result++;
                    }
                }
                // Only folders are collapsed here; the group node itself is collapsed by
                // addGroupNodes.
                if (parentNode != groupNode)
                    parentNode.Collapse();
            }
            return result;
        }

        /// <summary>
        /// Walks the prefetched texts and keeps those whose category equals the requested priority
        /// and that isTextVisible allows; returns how many nodes were added.
        /// </summary>
        private int addGroupTexts(TextGroup group, TreeNode groupNode, TextPriorityEnum priority, 
                                    AllUserTextForGroupCollection texts, bool inSubnode, string subNodeText)
        {
            int result = 0;
            ConstraintDef constraint = InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("UseUserText");

            Quaretix.InShop.LayoutModule.Profile useProfile = SelectedProfile;
            if (useProfile == null)
                useProfile = InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Quaretix.InShop.LayoutModule.Profile;

            if (texts.Count > 0)
            {
                TreeNode parentNode = groupNode;
                if (inSubnode)
                {
                    parentNode = new TreeNode(subNodeText);
                    parentNode.ImageIndex = 3;
                    parentNode.SelectedImageIndex = 3;
                    parentNode.NodeFont = new Font(this.tvTexts.Font, FontStyle.Italic);
                }

				int pri = getPriorityAsInt(priority);
                foreach (UserText userText in texts)
                {
					// A category of Int32.MinValue counts as 1, so texts with no category are
					// listed among merchant texts; for example categories MinValue, 2 and 3 land
					// in the merchant pass, the navigation folder and the system folder.
					int category = userText.Category;
					if (category == int.MinValue)
						category = 1;

					// Visibility is checked only after the category matches, so the template
					// options are consulted only for texts of this pass.
					if (category == pri &&
						isTextVisible(userText))
                    {
                        TreeNode subNode = new TreeNode();
                        subNode.Tag = userText;
                        // tuto uclozku je aplikacni font zrejme pouzit naschval
                        subNode.NodeFont = this.Font;
                        subNode.Text = userText.ISObject.TextID;
                        int itemIndex = 0;
                        if (useProfile != null)
                        {
                            object value = userText.GetConstraintValue(constraint);
                            if (value != null && value != DBNull.Value)
                            {
                                itemIndex = 1;
                                if (Convert.ToBoolean(value))
                                    itemIndex = 2;
                            }
                        }

                        subNode.ImageIndex = itemIndex;
                        subNode.SelectedImageIndex = itemIndex;
                        parentNode.Nodes.Add(subNode);
                        result++;
                    }
                }

                // The folder is attached only when it received at least one text, so no empty
                // italic folders appear.
                if (result > 0)
                {
                    if (inSubnode) 
                        groupNode.Nodes.Add(parentNode);
                    if (parentNode != groupNode)
                        parentNode.Collapse();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a view of all the group's texts ordered by priority, carrying the UseUserText
        /// field and filtered to the chosen or active profile and the active language.
        /// </summary>
        private AllUserTextForGroupCollection getAllGroupTexts(TextGroup group)
        {
            AllUserTextForGroupCollection userTexts = group.AllUserTexts.GetView() as AllUserTextForGroupCollection;
            userTexts.OrderByPriority = true;
            ConstraintDef constraint = InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint("UseUserText");
            // Without this field GetConstraintValue in addGroupTexts would have no UseUserText
            // value and every icon would be 0.
            userTexts.DynamicSql.SelectedFields.Add(constraint);

            Quaretix.InShop.LayoutModule.Profile useProfile = SelectedProfile;
            if (useProfile == null)
                useProfile = InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Quaretix.InShop.LayoutModule.Profile;
            WhereFilterValue filter;
            filter = userTexts.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint(
                "IDProfile"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = useProfile.IDProfile;

            filter = userTexts.DynamicSql.FilterRoot.AddFilterValue(InstanceInfo.Infrastructure.BusinessCore.Config.GetConstraint(
                "IDLanguage"));
            filter.CompareOperator = EnumCompareOperator.ISEQUAL;
            filter.Value = GetSelectedLanguage().IDLanguage;

            return userTexts;
        }
		#endregion

		/// <summary>
		/// Shows each profile by its TextID; the cast relies on LoadProfiles adding only Profile
		/// objects.
		/// </summary>
		private void cbProfiles_Format(object sender, ListControlConvertEventArgs e)
		{
			e.Value = ((Quaretix.InShop.LayoutModule.Profile)e.ListItem).ISObject.TextID; 
		}
		#endregion
		#endregion

		/// <summary>
		/// Expands the newly selected node if it is collapsed, then refreshes the editor panel.
		/// </summary>
		private void tvTexts_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Parses as: selection exists and is not expanded.
			if (!(this.tvTexts.SelectedNode == null || this.tvTexts.SelectedNode.IsExpanded))
				this.tvTexts.SelectedNode.Expand();

			this.ShowTextInfo();		
		}

		/// <summary>
		/// Loads the selected text into the editor under the events lock, so filling the boxes and
		/// checkbox does not enable btnUpdateText; non-text nodes hide the editor.
		/// </summary>
		private void ShowTextInfo()
		{
			// The counter allows this lock inside callers that already hold one, such as the view
			// combo handler.
			lockEvents();
			try
			{
                // No selection disables both add and remove and leaves the editor as it was.
                if (tvTexts.SelectedNode == null)
                {
                    tsAddText.Enabled = tsRemoveText.Enabled = false;
                    return;
                }

                tsAddText.Enabled = true;

				// Group nodes and untagged category folders take the else branch and hide the
				// editor.
				if ((tvTexts.SelectedNode.Level > 0) && (tvTexts.SelectedNode.Tag != null) && (tvTexts.SelectedNode.Tag is UserText))
				{
					// Per-text image state is cleared so a later save compares against this text's
					// images, not the previous one's.
					_insertedFiles = null;
					_prevDescriptionImages = null;
					_prevEnhDescriptionImages = null;

					UserText userText = (UserText)tvTexts.SelectedNode.Tag;

					// Get used images
					HtmlImageHelper imgHelper = new HtmlImageHelper(userText, InstanceInfo.Infrastructure, this.GetSelectedLanguage());
					// Snapshot of the images the text references before editing;
					// removeUnusedDescriptionImages compares against it after a save.
					EnsurePrevDescriptionImages(imgHelper);

					string imageTempDir = InstanceInfo.Infrastructure.DesignerPaths.Temp;
					// Images are written to the designer temp folder and offered to the toolbar
					// from there as local images.
					imgHelper.SaveImagesToDir(imageTempDir);
					textEditToolBar1.InsertImageEnabled = true;
					textEditToolBar1.LocalImages = imgHelper.GetDescriptionPictures();
					textEditToolBar1.LocalImagesRoot = imageTempDir;

					// Built-in texts cannot be removed; for others the button is also made
					// visible, even when configuration hid it.
					tsRemoveText.Enabled = !userText.ISObject.BuiltIn;
					if (tsRemoveText.Enabled)
						tsRemoveText.Visible = true;
					// All three fields start read-only and become editable only for a non-built-in
					// text while the remove button is visible.
					this.leTextID.ReadOnly = true;
					this.leTextIdentifier.ReadOnly = true;
					this.tbOriginalText.ReadOnly = true;
					if (this.tsRemoveText.Visible)
					{
						this.leTextID.ReadOnly = userText.ISObject.BuiltIn;
						this.leTextIdentifier.ReadOnly = userText.ISObject.BuiltIn;
						this.tbOriginalText.ReadOnly = userText.ISObject.BuiltIn;
					}

					// A text with no language entry for this profile and language shows message 73
					// as its default, an unchecked box and an empty custom text; saving then
					// creates the entry.
					if (userText.UserLanguageText != null)
					{
						tbOriginalText.HtmlText = userText.UserLanguageText.DefaultText;
						cbUseText.Checked = userText.UserLanguageText.UseUserText;
						tbText.HtmlText = userText.UserLanguageText.Text;

						// Zobrazi data
						leTextID.Text = userText.ISObject.TextID;
						leTextIdentifier.Text = userText.UserTextIdentifier;
					}
					else
					{
						tbOriginalText.HtmlText = InstanceInfo.Infrastructure.LanguageManager.GetString(73);
						cbUseText.Checked = false;
						tbText.HtmlText = string.Empty;

						leTextID.Text = userText.ISObject.TextID;
						leTextIdentifier.Text = userText.UserTextIdentifier;
					}

					// Povoli-zakaze text
					tbText.Enabled = cbUseText.Checked;
					// The checkbox handler has already synced the editor and toolbar when Checked
					// changed; the assignment just above covers the case where it did not change.
					tbOriginalText.Enabled = true;

					// Cleared last so the freshly loaded text starts with no pending change.
					btnUpdateText.Enabled = false;
					gbText.Visible = true;
				}
				else
				{
					gbText.Visible = false;
					tsAddText.Enabled = false;
				}
			}
			finally
			{
				this.unlockEvents();
			}
		}

        /// <summary>
        /// Validates the identifiers already written into the object by the Leave handlers, then
        /// saves the text, its images and the group and refreshes the tree. tvTexts_BeforeSelect
        /// also calls this while SelectedNode is still the edited node, so it saves the text being
        /// left.
        /// </summary>
        private void btnUpdateText_Click(object sender, System.EventArgs e)
        {
            if (tvTexts.SelectedNode == null)
                return;

            // The button sits in gbText, which ShowTextInfo shows only for UserText nodes, and
            // BeforeSelect checks the tag before calling.
            UserText userText = (UserText)tvTexts.SelectedNode.Tag;

            // Each failed check shows an error, focuses the offending field and returns without
            // saving anything.
            if (userText.ISObject.TextID == string.Empty)
            {
                StandardHTMLDialog.Show(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1512),
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1511),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                leTextID.Focus();
                return;
            }

            if (userText.UserTextIdentifier == string.Empty)
            {
                StandardHTMLDialog.Show(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1512),
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1513),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                leTextIdentifier.Focus();
                return;
            }

            // The text's own key is passed with the identifier so the check is made against other
            // texts.
            if (TextIdentifierExists(userText.UserTextIdentifier, userText.PrimaryKey) == true)
            {
                StandardHTMLDialog.Show(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1512),
                    string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1514),userText.UserTextIdentifier),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                leTextIdentifier.Focus();
                return;
            }

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Takes the image snapshot if ShowTextInfo did not, so the cleanup below always
                // has a before list.
                EnsurePrevDescriptionImages();

                string htmlText = tbText.HtmlText;
                // The helper receives the editor HTML and returns the string that is stored; any
                // file ids it records go into _insertedFiles.
                htmlText = parseImagesInHtml(tbText.HtmlText);

                // Both branches write the same fields; the second first creates the missing
                // language entry for this profile and language.
                if (userText.UserLanguageText != null)
                {
                    userText.PrepareForUpdate();
                    userText.UserLanguageText.UseUserText = cbUseText.Checked;
                    userText.UserLanguageText.Text = htmlText;
                    //ak nie je vstavany
                    if (!userText.ISObject.BuiltIn)
                        userText.UserLanguageText.DefaultText = tbOriginalText.HtmlText;
                    // DefaultText is overwritten only for non-built-in texts, the only case where
                    // ShowTextInfo leaves tbOriginalText editable.
                    userText.Save(false);
                }
                else
                {
                    userText.PrepareForUpdate();
                    userText.CreateUserLanguageText();
                    userText.UserLanguageText.UseUserText = cbUseText.Checked;
                    userText.UserLanguageText.Text = htmlText;
                    //ak nie je vstavany
                    if (!userText.ISObject.BuiltIn)
                        userText.UserLanguageText.DefaultText = tbOriginalText.HtmlText;

                    userText.Save(false);
                }

                // Writing back the rewritten HTML raises TextChanged outside the lock and enables
                // the button, which is why it is disabled again further down.
                if (tbText.HtmlText != htmlText)
                    tbText.HtmlText = htmlText;

                // After succefull save, remove unused description images
                removeUnusedDescriptionImages();

                // The group is saved and its SelectedUserTexts reloaded so UpdateTexts reads the
                // new UseUserText when recoloring.
                TextGroup group = getCurrentGroup();
                if (group != null)
                {
                    group.Save();
                    group.SelectedUserTexts.Refresh();
                }

                // The caption follows TextID, which leTextID_Leave may have changed.
                tvTexts.SelectedNode.Text = userText.ISObject.TextID;
                btnUpdateText.Enabled = false;
                // Recolors the icons and, through ShowTextInfo, reloads the editor from the saved
                // object.
                UpdateTexts();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
            return;
        }

        /// <summary>
        /// Finds the group that owns the selection: the node's own group, the parent group of a
        /// text, the grandparent group of a text inside a category folder, or the parent of a
        /// folder; anything else gives null.
        /// </summary>
        private TextGroup getCurrentGroup()
        {
            if (tvTexts.SelectedNode == null)
                return null;

            if (tvTexts.SelectedNode.Tag != null && tvTexts.SelectedNode.Tag is TextGroup)
                return tvTexts.SelectedNode.Tag as TextGroup;

            if (tvTexts.SelectedNode.Tag != null && tvTexts.SelectedNode.Tag is UserText)
            {
                // A text whose parent is tagged with a group sits directly under that group.
                if (tvTexts.SelectedNode.Parent != null && tvTexts.SelectedNode.Parent.Tag != null && tvTexts.SelectedNode.Parent.Tag is TextGroup)
                    return tvTexts.SelectedNode.Parent.Tag as TextGroup;

                // An untagged parent is a category folder, so the group is one level further up.
                if (tvTexts.SelectedNode.Parent != null && tvTexts.SelectedNode.Parent.Tag == null && tvTexts.SelectedNode.Parent.Parent != null)
                {
                    return tvTexts.SelectedNode.Parent.Parent.Tag as TextGroup;
                }
            }

            // A selected category folder resolves to the group above it.
            if (tvTexts.SelectedNode.Tag == null && tvTexts.SelectedNode.Parent != null && tvTexts.SelectedNode.Parent.Tag is TextGroup)
                return tvTexts.SelectedNode.Parent.Tag as TextGroup;

            return null;
        }

        /// <summary>
        /// Runs even under the events lock so the editor and toolbar always follow the checkbox;
        /// only marking the change is suppressed while locked.
        /// </summary>
        private void cbUseText_CheckedChanged(object sender, System.EventArgs e)
        {
            tbText.Enabled = cbUseText.Checked;
            textEditToolBar1.Enabled = cbUseText.Checked;
            //Povoli ulozeni textu
            if (!isEventsLocked())
                btnUpdateText.Enabled = true;
        }

        private void btnAddText_Click(object sender, System.EventArgs e)
        {
            AddNewText();
        }

        /// <summary>
        /// Asks for a name, repeats the prompt while the normalized identifier already exists and
        /// the user picks OK, then creates, saves and adds the text to the current group and
        /// selects it in the rebuilt tree.
        /// </summary>
        private void AddNewText()
        {
            if (tvTexts.SelectedNode == null)
                return;

            TextGroup group = getCurrentGroup();
            if (group == null)
                return;

            // Cancelling the input dialog returns before anything is created.
            string newTextID = string.Empty;
            // Loop state: 0 asks again, 1 means the name is free, 2 means the user cancelled after
            // a duplicate.
            short settingsState = 0;
            do
            {
                // The suggested name fills format string 1202 with hour, minute and second joined
                // without padding, so 9:05:03 gives "953".
                newTextID = string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1202),
                    System.DateTime.Now.Hour.ToString() + System.DateTime.Now.Minute.ToString() +
                    System.DateTime.Now.Second.ToString());

                // The dialog writes the edited name back into newTextID through the out argument.
                if (InputQuery.Show(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1199),
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1200),
                    " " + InstanceInfo.Infrastructure.LanguageManager.GetString(1201),
                    InstanceInfo.Infrastructure.LanguageManager.GetString(1200),
                    newTextID, InstanceInfo.Infrastructure, out newTextID) == false)
                    return;

                //ak neexistuje moze pokracovat v ulozeni
                if (TextIdentifierExists(newTextID.NormalizeToStringIdentifier()) == true)
                {
                    // OK on the duplicate message loops back with a new suggestion; Cancel ends
                    // without creating anything.
                    if (Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(
                        InstanceInfo.Infrastructure.LanguageManager.GetString(1512),
                        string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(1514),newTextID),
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                        settingsState = 0;
                    else
                        settingsState = 2;
                }
                else
                    settingsState = 1;

            } while (settingsState == 0);
            if (settingsState == 2)
                return;

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                // The text is saved before the group so the group saves with an already stored
                // member.
                UserText newText = layoutModule.CreateUserText();
                newText.PrepareForUpdate();
                newText.ISObject.TextID = newTextID;
                // The identifier is the normalized form of the name, the same form the duplicate
                // check used.
                newText.UserTextIdentifier = newTextID.NormalizeToStringIdentifier();
                newText.CreateUserLanguageText();
                // New texts start on their default text, given by string 1203.
                newText.UserLanguageText.UseUserText = false;
                newText.UserLanguageText.DefaultText = InstanceInfo.Infrastructure.LanguageManager.GetString(1203);
                newText.Save(false);

                // PrepareForUpdate precedes the change, the same order as the other edit paths.
                group.PrepareForUpdate();
                group.Add(newText);
                group.Save();

                // Reload structure
                LoadTexts();
                // The rebuild clears the tree, so the new text is found again by key and selected,
                // which raises AfterSelect and fills the editor.
                UpdateTexts();
                // Selects edited or opens new text
                SelectText(newText.PrimaryKey);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Tries each top-level node in turn and stops at the first branch that selects a node.
        /// </summary>
        public void SelectText(int textID)
        {
            for (int i = 0; i <= tvTexts.Nodes.Count - 1; i++)
            {
                if (selectTextInNode(tvTexts.Nodes[i], textID))
                    return;
            }
        }

        /// <summary>
        /// Looks at rootNode's children for a UserText whose IDUserText equals textID; other
        /// children are searched through their own children recursively.
        /// </summary>
        private bool selectTextInNode(TreeNode rootNode, int textID)
        {
            for (int i = 0; i <= rootNode.Nodes.Count - 1; i++)
            {
                TreeNode oneNode = rootNode.Nodes[i];
                // A true result propagates up and ends every enclosing loop.
                if (oneNode.Tag != null && oneNode.Tag is UserText)
                {
                    UserText text = oneNode.Tag as UserText;
                    if (text.IDUserText == textID)
                    {
                        tvTexts.SelectedNode = oneNode;
                        return true;
                    }
                }
                else
                {
                    for (int j = 0; j < oneNode.Nodes.Count; j++)
                    {
                        if (selectTextInNode(oneNode.Nodes[j], textID))
                            return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Marks the selected text as deleted and saves it, then rebuilds the tree so it
        /// disappears. Nothing happens unless a UserText node is selected.
        /// </summary>
        private void btnDeleteText_Click(object sender, System.EventArgs e)
        {
            if (tvTexts.SelectedNode == null || !(tvTexts.SelectedNode.Tag is UserText))
               return;

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Remove the node
                UserText userText = (UserText)tvTexts.SelectedNode.Tag;

                // PrepareForUpdate comes before the change, as in the other edit paths.
                userText.PrepareForUpdate();
                // The text is only marked as deleted; the Save call below writes that state.
                userText.SignedAsDeleted(false);

                userText.Save(false);

                // The rebuild leaves out the deleted text and selects the first node.
                LoadTexts();
                UpdateTexts();
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Shared by leTextID and leTextIdentifier; manual edits mark a pending change, while
        /// code-driven fills under the lock do not.
        /// </summary>
        private void leTextID_TextChanged(object sender, System.EventArgs e)
        {
            if (!isEventsLocked())
                btnUpdateText.Enabled = true;
        }
        /// <summary>
        /// Copies the trimmed name into the selected text without saving; btnUpdateText_Click
        /// validates and stores it.
        /// </summary>
        private void leTextID_Leave(object sender, System.EventArgs e)
        {
            //ak je grupa tak nemeni text
            if (tvTexts.SelectedNode.Tag == null ||
                tvTexts.SelectedNode.Tag is TextGroup)
                return;

            (sender as TextBox).Text = (sender as TextBox).Text.Trim();
            //Zmeni ID v danom objekte
            UserText userText = (UserText)tvTexts.SelectedNode.Tag;
            if (userText == null)
                return;
            // The object now carries the new name, so the empty-name check in btnUpdateText_Click
            // sees what the user typed.
            userText.ISObject.TextID = (sender as TextBox).Text;
        }

        /// <summary>
        /// Trims and normalizes the identifier, stores it on the selected text without saving, and
        /// turns the label into a red warning when it is empty or used by another text.
        /// </summary>
        private void leTextIdentifier_Leave(object sender, System.EventArgs e)
        {
            //ak je grupa tak nemeni text
            if (tvTexts.SelectedNode.Tag == null ||
                tvTexts.SelectedNode.Tag is TextGroup)
                return;

            (sender as TextBox).Text = (sender as TextBox).Text.Trim().NormalizeToStringIdentifier();
            //Zmeni ID v danom objekte
            UserText userText = (UserText)tvTexts.SelectedNode.Tag;
            if (userText == null)
                return;
            // The box shows the normalized value, so the user sees the form that will be checked
            // and saved.
            userText.UserTextIdentifier = (sender as TextBox).Text;

            // Empty shows message 1516 and a duplicate shows 1515, both in red; a valid value
            // restores label 1510 in the normal color.
            if (userText.UserTextIdentifier == string.Empty)
            {
                leTextIdentifier.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1516);
                leTextIdentifier.Label.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                if (TextIdentifierExists(userText.UserTextIdentifier, userText.PrimaryKey) == true)
                {
                    leTextIdentifier.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1515);
                    leTextIdentifier.Label.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    leTextIdentifier.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1510);
                    leTextIdentifier.Label.ForeColor = System.Drawing.SystemColors.ControlText;
                }
            }
        }

        #region Support for remove identifiers
        /// <summary>
        /// Asks layoutModule whether any stored text already uses the identifier; AddNewText uses
        /// it before the new text has a key.
        /// </summary>
        private bool TextIdentifierExists(string id)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            bool result = false;
            try
            {
                result = layoutModule.IsUserTextInDB(id);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
            return result;
        }
        /// <summary>
        /// Passes the text's own key with the identifier, the form used when checking an already
        /// existing text.
        /// </summary>
        private bool TextIdentifierExists(string id, int textID)
        {
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            bool result = false;
            try
            {
                result = layoutModule.IsUserTextInDB(id, textID);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
            return result;
        }
        #endregion
		private void tsSelView_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void tpSlimText_Paint(object sender, PaintEventArgs e)
		{

		}

		/// <summary>
		/// Both view combos share this handler; the lock stops the mirrored SelectedIndex
		/// assignment from re-entering, and the tree is then rebuilt once.
		/// </summary>
		private void tsSelView_SelectedIndexChanged_1(object sender, System.EventArgs e)
		{
			if (this.isEventsLocked())
				return;

			// LoadTexts inside the lock selects the first node, and ShowTextInfo nests its own
			// lock inside this one.
			this.lockEvents();
			try
			{
				// synchro
				if (sender == this.tsSelView)
				{
					this.tsSelView2.SelectedIndex = this.tsSelView.SelectedIndex;
				}
				else
					this.tsSelView.SelectedIndex = this.tsSelView2.SelectedIndex;

				// The combo selection is not read by the shown tree building, which adds merchant,
				// navigation and system texts on every rebuild.
				this.LoadTexts();
			}
			finally
			{
				this.unlockEvents();
			}
		}

		private void tsSearchLabel_Click(object sender, EventArgs e)
		{

		}

        /// <summary>
        /// The button searches in AutoContinue mode, so repeated clicks move on only past a
        /// selected node that already matches.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            this.DoSearch(SearchModeEnum.AutoContinue);
        }

        /// <summary>
        /// A whitespace-only query does nothing; a hit is selected and scrolled to the top of the
        /// view.
        /// </summary>
        private void DoSearch(SearchModeEnum mode)
        {
            string searchText = this.tsSearch.Text.Trim();
            // Searches only when something remains after trimming.
            if (searchText != string.Empty)
            {
                SearchModeEnum usedMode = mode;
                // usedMode reports Continue only when the scan actually began after the selected
                // node.
                TreeNode node = FindText(searchText, this.tvTexts.SelectedNode, mode, out usedMode);
                if (node != null)
                {
                    tvTexts.SelectedNode = node;
                    tvTexts.TopNode = node;
                }
                else
                {
                    // When the scan started after the selection and found nothing, the user is
                    // offered a restart from the top; answering No suppresses the not-found
                    // message.
                    bool showNoText = true;
                    // docti se na traseni od zacatku - pokud by ta nic nenasla také
                    if (usedMode == SearchModeEnum.Continue)
                    {
                        DialogResult r = StandardHTMLDialog.Show(
                              InstanceInfo.Infrastructure.LanguageManager.GetString(2253),
                              string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2254),
                                this.Text),
                              MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (r == DialogResult.Yes)
                        {
                            // The restart scans from the first node; if it also misses, the
                            // not-found message follows.
                            node = FindText(searchText, this.tvTexts.SelectedNode, SearchModeEnum.FromStart, out usedMode);
                            if (node != null)
                            {
                                tvTexts.SelectedNode = node;
                                tvTexts.TopNode = node;
                                return;
                            }
                        }
                        else
                        {
                            showNoText = false;
                        }
                    }
                    // Shown for misses that began at the top, and for restarts that still found
                    // nothing.
                    if (showNoText)
                        StandardHTMLDialog.Show(
                              InstanceInfo.Infrastructure.LanguageManager.GetString(2253),
                              string.Format(InstanceInfo.Infrastructure.LanguageManager.GetString(2255), tsSearch.Text.Trim()),
                              MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
        /// <summary>
        /// Pre-order flattening: each node comes before its children, so list order follows the
        /// tree from top to bottom as it would look fully expanded.
        /// </summary>
        private void PrepareTreeCollection(ref List<TreeNode> nodes, TreeNode node)
        {
            nodes.Add(node);

            foreach (TreeNode child in node.Nodes)
                PrepareTreeCollection(ref nodes, child);
        }

        /// <summary>
        /// Only UserText nodes can match; groups and category folders always return false.
        /// </summary>
        private bool FindInTreeNode(string Text, TreeNode node)
        {
            if (node.Tag != null && node.Tag is UserText)
            {
                UserText text = node.Tag as UserText;
                // Case-insensitive substring search in the current culture, tried first on TextID
                // and then on the identifier.
                if (text.TextID.IndexOf(
                    Text, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
                    return true;
                if (text.UserTextIdentifier.IndexOf(
                    Text, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
                    return true;

                // The language entry is taken for the business core's active profile and language,
                // which UpdateTexts keeps in step with the profile combo.
                UserLanguageText langText = text.AllUserLanguageTexts.GetByProfileAndLang(
                    InstanceInfo.Infrastructure.BusinessCore.ActiveProfile as Quaretix.InShop.LayoutModule.Profile,
                    InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage);
                if (langText != null)
                {
                    if (langText.DefaultText.IndexOf(
                        Text, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
                        return true;
                    // The custom text is searched only when it is in use, so an unused stored
                    // value never produces a hit.
                    if (langText.UseUserText)
                    {
                        if (langText.Text.IndexOf(
                            Text, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
                            return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Flattens every top-level subtree and scans forward from a start index: -1 for FromStart,
        /// for a selection not in the list, or for an AutoContinue selection that matches itself;
        /// otherwise the index of the selected node.
        /// </summary>
        private TreeNode FindText(string Text, TreeNode SelectedNode, SearchModeEnum mode, out SearchModeEnum usedMode)
        {
            usedMode = SearchModeEnum.FromStart;
            if (tvTexts.Nodes.Count > 0)
            {
                List<TreeNode> nodes = new List<TreeNode>();
                for (int i = 0; i <= tvTexts.Nodes.Count - 1; i++)
                {
                    PrepareTreeCollection(ref nodes, tvTexts.Nodes[i]);
                }

                // Example: flattened list [A, B, C, D] with B selected in Continue mode starts at
                // index 2 and checks C then D.
                TreeNode startNode = SelectedNode;
                int nodeFrom = -1;
                // FromStart skips this block, so usedMode stays FromStart and the scan covers the
                // whole list.
                if ((SelectedNode != null) && (mode != SearchModeEnum.FromStart))
                {
                    // In AutoContinue a selected node that matches itself leaves nodeFrom at -1,
                    // so the scan restarts at the top and returns the first match in the list.
                    if ((mode == SearchModeEnum.Continue) || !FindInTreeNode(Text, SelectedNode))
                    {
                        nodeFrom = nodes.IndexOf(startNode);
                        if (nodeFrom != -1)
                            usedMode = SearchModeEnum.Continue;

                    }
                }

                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    // Scanning stops at the end of the list; it does not wrap around, which
                    // DoSearch handles by asking.
                    for (int i = nodeFrom + 1; i < nodes.Count; i++)
                    {
                        if (FindInTreeNode(Text, nodes[i]))
                            return nodes[i];
                    }
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
            return null;
        }

		private void tsSearch_Enter(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Hooked to the control and most child editors: Ctrl+Shift+F5 reveals the add-text button,
		/// F3 continues the last search and Ctrl+F moves focus to the search box.
		/// </summary>
		private void ModuleControl_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl + Shift + F5 : Zobrazeni panelu pro pridani textu
			if (e.KeyCode == Keys.F5
				&& e.Control == true
				&& e.Shift == true
				)
				this.tsAddText.Visible = true;

			// search again
			if (e.KeyCode == Keys.F3)
			{
				// Suppressing the key keeps F3 from also reaching the focused editor.
				this.DoSearch(SearchModeEnum.Continue);
				e.SuppressKeyPress = true;
				e.Handled = true;
			}

			// start search
			if (e.KeyCode == Keys.F
				&& e.Control == true)
			{
				// Focus is moved only when the search box can take it, and only then is the key
				// consumed.
				if (this.tsSearch.CanSelect)
				{
					this.tsSearch.Focus();
					e.SuppressKeyPress = true;
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Enter runs the button's AutoContinue search and F3 a Continue search from inside the
		/// search box.
		/// </summary>
		private void tsSearch_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				this.btnSearch_Click(sender, e);
			if (e.KeyCode == Keys.F3)
				this.DoSearch(SearchModeEnum.Continue);
		}

		/// <summary>
		/// Export is carried out by the module with the fixed GUID, which receives the entity name
		/// "UserText" and this module instance's unique id.
		/// </summary>
		private void btnExportData_Click(object sender, EventArgs e)
		{
			InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
				new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"),
				"ExportData",
				new object[] { "UserText", InstanceInfo.ModuleInstance.ModuleUniqueID.ToString() }
				);
		}

		private void btnImportData_Click(object sender, EventArgs e)
		{

		}

		private void btnImportXmlData_Click(object sender, EventArgs e)
		{
			// The import runs in the same external module, given only the entity name.
			InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
				new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"),
				"ImportXMLData",
				new object[] { "UserText" }
				);
		}

		private void btnImportCSVData_Click(object sender, EventArgs e)
		{
			InstanceInfo.Infrastructure.InterModuleMethodInvoker.InvokeModuleMethod(
				new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"),
				"ImportCSVData",
				new object[] { "UserText" }
				);

			// After the text-format import only the icons and editor are refreshed; the tree
			// structure itself is not rebuilt.
			UpdateTexts();
		}

		private void toolStrip2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{

		}

		/// <summary>
		/// Hovering over the tree gives it keyboard focus unless the custom-text editor is focused,
		/// so typing in tbText is not interrupted.
		/// </summary>
		private void tvTexts_MouseEnter(object sender, EventArgs e)
		{
			// Puvodni chovani to nenechalo odejit z okna s TbText
			// kdyz se dostane sem, nastavi kurzor mysky do stromu
			// pridano lepsi chovani: kurzor vstupuje, pokud neni ve vnitrnim okne

			if (sender is TreeView)
			{
				// Other fields, such as tbOriginalText or the identifier boxes, do lose focus
				// here.
				if (!tbText.Focused)
				{
					TreeView tw = sender as TreeView;
					tw.Focus();
				}
			}
		}

		#region Helper functions
        /// <summary>
        /// Looks up the key with the "LayoutModuleConfigTexts." prefix, so "tsAutoSave.Ask" asks
        /// for "LayoutModuleConfigTexts.tsAutoSave.Ask".
        /// </summary>
        private String getText(string key)
        {
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                string result = InstanceInfo.Infrastructure.LanguageManager.GetString("LayoutModuleConfigTexts." + key);
                if(!String.IsNullOrEmpty(result))
                   return result;
            }
            // Without a language manager or with an empty result the bare key is shown, which
            // keeps captions non-empty.
            return key;
        }
        private bool needResetTemporaryAutoSave()
        {
            // True when the question was asked on an earlier day of the year or in an earlier
            // year; asked on day 365 of one year and checked on day 1 of the next, the first test
            // fails and the year test returns true. An unset time, year 1, is always reset.
            bool result = AutoSaveAskedTime.DayOfYear < System.DateTime.Now.DayOfYear ||
                AutoSaveAskedTime.Year < System.DateTime.Now.Year;
            return result;

        }
		#endregion

        /// <summary>
        /// Runs before the selection moves, so SelectedNode is still the edited text; an enabled
        /// btnUpdateText marks unsaved edits, and the selection change is never cancelled here.
        /// </summary>
        void tvTexts_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Dotazovat se pouze pokud je zvoleno co ulozit
            if (tvTexts.SelectedNode != null &&
                btnUpdateText.Enabled)
            {
                // Only text nodes can hold edits; a group or folder leaves the event alone.
                UserText selectedText = tvTexts.SelectedNode.Tag as UserText;
                if (selectedText != null)
                {
                    bool doSave = false;
                    // A remembered answer expires once a day has passed, falling back to Ask
                    // before the mode is read below.
                    if ((AutoSaveChanges != AutoSaveModeEnum.Ask) &&
                        (AutoSaveIsTemporary))
                    {
                        if (needResetTemporaryAutoSave())
                        {
                            AutoSaveChanges = AutoSaveModeEnum.Ask;
                        }
                    }

                    // The dialog offers a don't-ask option; its choice is returned through
                    // setDontAsk.
                    if (AutoSaveChanges == AutoSaveModeEnum.Ask)
                    {
                        string message = getText("captionQuerySaveChangedText");
                        string title = getText("querySaveChangedText");
                        bool setDontAsk = false;

                        if (StandardHTMLDialog.Show(message, title, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question, InstanceInfo.Infrastructure.LanguageManager, true, out setDontAsk) == DialogResult.Yes)
                        {
                            doSave = true;
                        }

                        // With don't-ask, the answer becomes Always or Never, flagged as temporary
                        // with the current time and stored at once so it survives a restart.
                        if (setDontAsk)
                        {
                            if (doSave)
                                AutoSaveChanges = AutoSaveModeEnum.Always;
                            else
                                AutoSaveChanges = AutoSaveModeEnum.Never;
                            AutoSaveIsTemporary = true;
                            AutoSaveAskedTime = DateTime.Now;
                            SaveSettings();

                        }
                    }
                    else if (AutoSaveChanges == AutoSaveModeEnum.Always)
                    {
                        doSave = true;
                    }


                    // Saving reuses the button handler, which may still refuse the save with a
                    // validation message while the selection moves on.
                    if (doSave)
                        btnUpdateText_Click(sender, e);
                }
            }
        }
        #region AutoSaveToolButton
        private void tsAutoSave_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A choice made from the menu is permanent, so the temporary flag is cleared and the daily
        /// reset no longer applies.
        /// </summary>
        private void tsAutoSaveAlways_Click(object sender, EventArgs e)
        {
            AutoSaveChanges = AutoSaveModeEnum.Always;
            AutoSaveIsTemporary = false;
        }
        /// <summary>
        /// True only when the current mode came from the dialog's don't-ask option; LoadSettings
        /// and BeforeSelect use it to expire that choice.
        /// </summary>
        bool autoSaveIsTemporary = false;
        private bool AutoSaveIsTemporary
        {
            get { return autoSaveIsTemporary; }
            set { autoSaveIsTemporary = value; }
        }
        /// <summary>
        /// Defaults to DateTime.MinValue until the dialog records an answer;
        /// needResetTemporaryAutoSave compares it with today.
        /// </summary>
        DateTime autoSaveAskedTime;
        private DateTime AutoSaveAskedTime
        {
            get { return autoSaveAskedTime; }
            set { autoSaveAskedTime = value; }
        }

        /// <summary>
        /// Ask needs no flag change, since the expiry check applies only to modes other than Ask.
        /// </summary>
        private void tsAutoSaveAsk_Click(object sender, EventArgs e)
        {
            AutoSaveChanges = AutoSaveModeEnum.Ask;
        }

        /// <summary>
        /// Like Always, a menu choice of Never is permanent and clears the temporary flag.
        /// </summary>
        private void tsAutoSaveNever_Click(object sender, EventArgs e)
        {
            AutoSaveChanges = AutoSaveModeEnum.Never;
            AutoSaveIsTemporary = false;
        }
        #endregion

        /// <summary>
        /// Null when nothing or a non-text node is selected; the image helpers below are built on
        /// this value.
        /// </summary>
        private UserText CurrentUserText
        {
            get
            {
                if (tvTexts.SelectedNode != null &&
                    (tvTexts.SelectedNode.Tag is UserText))
                {
                    return tvTexts.SelectedNode.Tag as UserText;
                }
                else
                    return null;
            }
        }

        #region UrlReferences support

        /// <summary>
        /// Texts are always edited in the business core's active language; the control has no
        /// language selector of its own.
        /// </summary>
        private Language GetSelectedLanguage()
        {
            return InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage;
        }
        /// <summary>
        /// Copies the business core's languages into a list for the helper methods that take one.
        /// </summary>
        private List<Language> getAllLanguages()
        {
            List<Language> result = new List<Language>();
            foreach (Language lang in InstanceInfo.Infrastructure.BusinessCore.GetLanguages())
            {
                result.Add(lang);
            }
            return result;
        }
        /// <summary>
        /// Builds a helper for the current text only when no snapshot exists for this selection
        /// yet.
        /// </summary>
        private void EnsurePrevDescriptionImages()
        {
            if (_prevDescriptionImages == null)
            {
                HtmlImageHelper imgHelper = new HtmlImageHelper(CurrentUserText, InstanceInfo.Infrastructure, this.GetSelectedLanguage());
                EnsurePrevDescriptionImages(imgHelper);
            }
        }

        /// <summary>
        /// The null check makes this run once per selection, since ShowTextInfo clears the list
        /// whenever a new text is chosen.
        /// </summary>
        private void EnsurePrevDescriptionImages(HtmlImageHelper imgHelper)
        {
            if (_prevDescriptionImages == null)
            {
                List<Language> langs = this.getAllLanguages();

                // The snapshot spans every language, so an image still referenced in another
                // language is present in the before list.
                _prevDescriptionImages = imgHelper.getDescriptionFiles(EnumUrlReferenceType.entityDescription, langs);
                _prevEnhDescriptionImages = null;
            }
        }

        /// <summary>
        /// Handles entity description references without deep processing and passes _insertedFiles
        /// by ref so the helper can record the files it stores.
        /// </summary>
        private string parseImagesInHtml(string htmlCode)
        {
            EnumUrlReferenceType ofType = EnumUrlReferenceType.entityDescription;
            bool deep = false;
            HtmlImageHelper imgHelper = new HtmlImageHelper(CurrentUserText, InstanceInfo.Infrastructure, this.GetSelectedLanguage());
            return imgHelper.ParseAndSaveImages(ofType, htmlCode, true, ref _insertedFiles, deep);
        }

        /// <summary>
        /// Called only after a successful save, so images are removed based on what the saved text
        /// still references.
        /// </summary>
        private void removeUnusedDescriptionImages()
        {
            HtmlImageHelper imgHelper = new HtmlImageHelper(CurrentUserText, InstanceInfo.Infrastructure, this.GetSelectedLanguage()); ;
            List<Language> allLangs = this.getAllLanguages();
            // Both snapshot lists go by ref, so the helper can update or replace them.
            imgHelper.RemoveUnusedDescriptionImages(
                ref _prevDescriptionImages, 
                ref _prevEnhDescriptionImages,
                allLangs);
        }

        /// <summary>
        /// Removes inserted files
        /// </summary>
        private void removeInsertedFiles()
        {
            // Null or empty list means nothing to delete.
            if ((_insertedFiles != null) && (_insertedFiles.Count > 0))
            {
                SQLFileSystem sqlFS = new SQLFileSystem(InstanceInfo.Infrastructure.DbEngine);
                foreach (Guid file in _insertedFiles)
                {
                    // Each recorded file is removed from the SQL file system straight away rather
                    // than being queued.
                    sqlFS.DeleteFileImmediately(file);
                }
                // Cleared afterwards so a second call does not try the same ids again.
                _insertedFiles.Clear();
            }
        }
        #endregion [UrlReferences support]
    }
}
