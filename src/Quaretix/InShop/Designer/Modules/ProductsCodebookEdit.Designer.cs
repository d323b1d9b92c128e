using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    partial class ProductsCodebookEdit
    {
        private TabControl tcMain;
        private TabPage tpInfo;
        private TabPage tpCategories;
        private TabPage tpPrices;
        private TabPage tpDescription;
        private TabPage tpRelations;
        private TabPage tpPictures;
        private TabPage tpProperties;
        private TabPage tpDiscounts;
        private TabPage tabSEO;
        private TabPage tbOwnFields;
        private TabPage tpOtherRefers;
        private TabPage tpComponents;
        private TabPage tpExternalCategorization;
        private TabPage tpInternationalSale;

        private AVLabeledEdit leProductName;
        private AVLabeledEdit leManufacturer;
        private AVLabeledEdit leSupplier;
        private AVLabeledEdit leVATRate;
        private Button btnSelectManufacturer;
        private Button btnSelectSupplier;
        private Button btnSelectVATRate;
        private CheckedListBox lbFlags;
        private Button btnEditOwnFieldNames;

        private ContextMenuStrip ctxTreeMenu;
        private ToolStripMenuItem tsSetAsMainCategory;

        private ComboBox cbCurrencies;
        private ToolStrip tsPriceRoles;
        private ToolStripButton stripBuying;
        private ToolStripButton stripEndPrice;
        private ToolStripButton stripRecPrice;
        private DataGridView dgPriceLists;
        private DataGridView dgAmountPrices;
        private Timer timeFocusSender;

        private Panel panel20;
        private Panel panel31;

        private TabControl tcRelationTypes;
        private ToolStrip tsRelations;
        private ToolStripButton tsRelationDirectionMain;
        private ToolStripButton tsRelationDirectionSlave;
        private Label lblRelationsCaption;
        private DataGridView dgRelations;

        private ImageListBox imageListBox;

        private ListBox lbParameters;
        private DataGridView dgParameters;
        private Panel pnlPropertyClientArea;
        private ToolStrip tsParameters;
        private MKMoveToolStrip tsParamUp;
        private MKMoveToolStrip tsParamDown;
        private ListBox lbSelectableParameters;
        private DataGridView dgSelectableParameters;
        private Panel pnlPropertyClientAreaPanel;
        private ToolStrip tsSelectableParameters;
        private MKMoveToolStrip tsSelectableParamUp;
        private MKMoveToolStrip tsSelectableParamDown;

        private CurrencyEdit ceActionDiscount;
        private CurrencyEdit ceDiscountValue;
        private CurrencyEdit ceFinallyValue;

        private TextBox tbOldUrl;

        private ListBox lbProducts;
        private CheckBox chkUseComponentVATOnAssembly;
        private CheckBox chkForceAssemblyAsService;

        private TextBox tbGoogleCategory;
        private TextBox tbHeurekaCategory;
        private TextBox tbZboziCZCategory;
        private TextBox tbSizeID;
        private Button btnSelectGoogleCategory;
        private Button btnSelectHeurekaCategory;
        private Button btnSelectZboziCZCategory;
        private Button btnSelectSizeID;

        private ComboBox cbVATChargeMode;
        private ComboBox cbInternationalSale;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Plain layout: every tab holds its controls stacked from the top (DockStyle.Top), the
        /// main list or grid of a tab fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcMain = new TabControl();
            this.tpInfo = new TabPage();
            this.tpCategories = new TabPage();
            this.tpPrices = new TabPage();
            this.tpDescription = new TabPage();
            this.tpRelations = new TabPage();
            this.tpPictures = new TabPage();
            this.tpProperties = new TabPage();
            this.tpDiscounts = new TabPage();
            this.tabSEO = new TabPage();
            this.tbOwnFields = new TabPage();
            this.tpOtherRefers = new TabPage();
            this.tpComponents = new TabPage();
            this.tpExternalCategorization = new TabPage();
            this.tpInternationalSale = new TabPage();
            this.SuspendLayout();

            this.tcMain.Dock = DockStyle.Fill;
            this.tcMain.Name = "tcMain";
            this.tpInfo.Name = "tpInfo";
            this.tpCategories.Name = "tpCategories";
            this.tpPrices.Name = "tpPrices";
            this.tpDescription.Name = "tpDescription";
            this.tpRelations.Name = "tpRelations";
            this.tpPictures.Name = "tpPictures";
            this.tpProperties.Name = "tpProperties";
            this.tpDiscounts.Name = "tpDiscounts";
            this.tabSEO.Name = "tabSEO";
            this.tbOwnFields.Name = "tbOwnFields";
            this.tpOtherRefers.Name = "tpOtherRefers";
            this.tpComponents.Name = "tpComponents";
            this.tpExternalCategorization.Name = "tpExternalCategorization";
            this.tpInternationalSale.Name = "tpInternationalSale";
            this.tcMain.TabPages.AddRange(new TabPage[] { tpInfo, tpCategories, tpPrices, tpDescription, tpRelations, tpPictures, tpProperties,
                tpDiscounts, tabSEO, tbOwnFields, tpOtherRefers, tpComponents, tpExternalCategorization, tpInternationalSale });

            // tpInfo
            this.leProductName = new AVLabeledEdit();
            this.leProductName.Name = "leProductName";
            this.leProductName.TextChanged += new System.EventHandler(this.leProductName_TextChanged);
            this.leManufacturer = new AVLabeledEdit();
            this.leManufacturer.Name = "leManufacturer";
            this.leManufacturer.ReadOnly = true;
            this.leManufacturer.DoubleClick += new System.EventHandler(this.leManufacturer_DoubleClick);
            this.btnSelectManufacturer = new Button();
            this.btnSelectManufacturer.Name = "btnSelectManufacturer";
            this.btnSelectManufacturer.Text = "...";
            this.btnSelectManufacturer.Click += new System.EventHandler(this.btnSelectManufacturer_Click);
            this.leSupplier = new AVLabeledEdit();
            this.leSupplier.Name = "leSupplier";
            this.leSupplier.ReadOnly = true;
            this.leSupplier.DoubleClick += new System.EventHandler(this.leSupplier_DoubleClick);
            this.btnSelectSupplier = new Button();
            this.btnSelectSupplier.Name = "btnSelectSupplier";
            this.btnSelectSupplier.Text = "...";
            this.btnSelectSupplier.Click += new System.EventHandler(this.btnSelectSupplier_Click);
            this.leVATRate = new AVLabeledEdit();
            this.leVATRate.Name = "leVATRate";
            this.leVATRate.ReadOnly = true;
            this.leVATRate.DoubleClick += new System.EventHandler(this.leVATRate_DoubleClick);
            this.btnSelectVATRate = new Button();
            this.btnSelectVATRate.Name = "btnSelectVATRate";
            this.btnSelectVATRate.Text = "...";
            this.btnSelectVATRate.Click += new System.EventHandler(this.btnSelectVATRate_Click);
            this.lbFlags = new CheckedListBox();
            this.lbFlags.Name = "lbFlags";
            this.lbFlags.Dock = DockStyle.Fill;
            this.lbFlags.CheckOnClick = true;
            this.lbFlags.ItemCheck += new ItemCheckEventHandler(this.lbFlags_ItemCheck);
            this.btnEditOwnFieldNames = new Button();
            this.btnEditOwnFieldNames.Name = "btnEditOwnFieldNames";
            this.btnEditOwnFieldNames.Dock = DockStyle.Bottom;
            this.btnEditOwnFieldNames.Click += new System.EventHandler(this.btnEditOwnFieldNames_Click);
            this.tpInfo.Controls.Add(this.lbFlags);
            this.tpInfo.Controls.Add(this.btnEditOwnFieldNames);
            AddRow(this.tpInfo, this.leVATRate, this.btnSelectVATRate);
            AddRow(this.tpInfo, this.leSupplier, this.btnSelectSupplier);
            AddRow(this.tpInfo, this.leManufacturer, this.btnSelectManufacturer);
            AddRow(this.tpInfo, this.leProductName, null);

            // tpCategories (the tree itself is added by the constructor)
            this.tsSetAsMainCategory = new ToolStripMenuItem();
            this.tsSetAsMainCategory.Name = "tsSetAsMainCategory";
            this.tsSetAsMainCategory.Click += new System.EventHandler(this.tsSetAsMainCategory_Click);
            this.ctxTreeMenu = new ContextMenuStrip(this.components);
            this.ctxTreeMenu.Name = "ctxTreeMenu";
            this.ctxTreeMenu.Items.Add(this.tsSetAsMainCategory);
            this.ctxTreeMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ctxTreeMenuItem1_Opening);

            // tpPrices
            this.cbCurrencies = new ComboBox();
            this.cbCurrencies.Name = "cbCurrencies";
            this.cbCurrencies.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCurrencies.Dock = DockStyle.Top;
            this.cbCurrencies.SelectedIndexChanged += new System.EventHandler(this.cbCurrencies_SelectedIndexChanged);
            this.stripBuying = new ToolStripButton();
            this.stripBuying.Name = "stripBuying";
            this.stripBuying.Click += new System.EventHandler(this.stripPriceRole_Click);
            this.stripEndPrice = new ToolStripButton();
            this.stripEndPrice.Name = "stripEndPrice";
            this.stripEndPrice.Click += new System.EventHandler(this.stripPriceRole_Click);
            this.stripRecPrice = new ToolStripButton();
            this.stripRecPrice.Name = "stripRecPrice";
            this.stripRecPrice.Click += new System.EventHandler(this.stripPriceRole_Click);
            this.tsPriceRoles = new ToolStrip();
            this.tsPriceRoles.Name = "tsPriceRoles";
            this.tsPriceRoles.GripStyle = ToolStripGripStyle.Hidden;
            this.tsPriceRoles.Items.AddRange(new ToolStripItem[] { this.stripBuying, this.stripEndPrice, this.stripRecPrice });
            this.dgPriceLists = NewPriceGrid("dgPriceLists");
            this.dgPriceLists.Dock = DockStyle.Fill;
            this.dgPriceLists.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dgPriceLists_CellBeginEdit);
            this.dgPriceLists.CellEndEdit += new DataGridViewCellEventHandler(this.dgPriceLists_CellEndEdit);
            this.dgPriceLists.CellParsing += new DataGridViewCellParsingEventHandler(this.dgPriceLists_CellParsing);
            this.dgPriceLists.SelectionChanged += new System.EventHandler(this.dgPriceLists_SelectionChanged);
            this.dgAmountPrices = NewPriceGrid("dgAmountPrices");
            this.dgAmountPrices.Dock = DockStyle.Bottom;
            this.dgAmountPrices.Height = 120;
            this.dgAmountPrices.CellParsing += new DataGridViewCellParsingEventHandler(this.dgPriceLists_CellParsing);
            this.timeFocusSender = new Timer(this.components);
            this.timeFocusSender.Interval = 10;
            this.timeFocusSender.Tick += new System.EventHandler(this.timeFocusSender_Tick);
            this.tpPrices.Controls.Add(this.dgPriceLists);
            this.tpPrices.Controls.Add(this.dgAmountPrices);
            this.tpPrices.Controls.Add(this.tsPriceRoles);
            this.tpPrices.Controls.Add(this.cbCurrencies);
            this.tsPriceRoles.Dock = DockStyle.Top;
            this.cbCurrencies.SendToBack();

            // tpDescription: the two editors are made and placed by the Init*Editor methods
            this.panel20 = new Panel();
            this.panel20.Name = "panel20";
            this.panel20.Dock = DockStyle.Top;
            this.panel20.Height = 200;
            this.panel31 = new Panel();
            this.panel31.Name = "panel31";
            this.panel31.Dock = DockStyle.Fill;
            this.tpDescription.Controls.Add(this.panel31);
            this.tpDescription.Controls.Add(this.panel20);
            CreateWysiwygEditors();
            InitDescriptionEditor();
            InitEnhancedDescriptionEditor();

            // tpRelations: one tab per ProductsRelationsType, in the enum's order
            this.tcRelationTypes = new TabControl();
            this.tcRelationTypes.Name = "tcRelationTypes";
            this.tcRelationTypes.Dock = DockStyle.Top;
            this.tcRelationTypes.Height = 24;
            foreach (string relType in System.Enum.GetNames(typeof(ProductsRelationsType)))
                this.tcRelationTypes.TabPages.Add(relType, relType);
            this.tcRelationTypes.SelectedIndexChanged += new System.EventHandler(this.tcRelationTypes_SelectedIndexChanged);
            this.tsRelationDirectionMain = new ToolStripButton();
            this.tsRelationDirectionMain.Name = "tsRelationDirectionMain";
            this.tsRelationDirectionMain.Click += new System.EventHandler(this.vazbyKVýrobkuToolStripMenuItem_Click);
            this.tsRelationDirectionSlave = new ToolStripButton();
            this.tsRelationDirectionSlave.Name = "tsRelationDirectionSlave";
            this.tsRelationDirectionSlave.Click += new System.EventHandler(this.tsRelationDirectionSlave_Click);
            this.tsRelations = new ToolStrip();
            this.tsRelations.Name = "tsRelations";
            this.tsRelations.GripStyle = ToolStripGripStyle.Hidden;
            this.tsRelations.Dock = DockStyle.Top;
            this.tsRelations.Items.AddRange(new ToolStripItem[] { this.tsRelationDirectionMain, this.tsRelationDirectionSlave });
            this.lblRelationsCaption = new Label();
            this.lblRelationsCaption.Name = "lblRelationsCaption";
            this.lblRelationsCaption.Dock = DockStyle.Top;
            this.dgRelations = new DataGridView();
            this.dgRelations.Name = "dgRelations";
            this.dgRelations.Dock = DockStyle.Fill;
            this.dgRelations.AllowUserToAddRows = false;
            this.dgRelations.ReadOnly = true;
            this.dgRelations.RowHeadersVisible = false;
            this.dgRelations.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgRelations.Columns.Add(new DataGridViewImageColumn());
            this.dgRelations.Columns.Add("colCode", string.Empty);
            this.dgRelations.Columns.Add("colName", string.Empty);
            this.dgRelations.Columns.Add("colManufacturer", string.Empty);
            this.dgRelations.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgRelations_CellFormatting);
            this.tpRelations.Controls.Add(this.dgRelations);
            this.tpRelations.Controls.Add(this.lblRelationsCaption);
            this.tpRelations.Controls.Add(this.tsRelations);
            this.tpRelations.Controls.Add(this.tcRelationTypes);

            // tpPictures
            this.imageListBox = new ImageListBox();
            this.imageListBox.Name = "imageListBox";
            this.imageListBox.Dock = DockStyle.Fill;
            this.imageListBox.OnThumbnailGenerated += new System.EventHandler(this.imageListBox_OnThumbnailGenerated);
            this.tpPictures.Controls.Add(this.imageListBox);

            // tpProperties: parameters above, selectable parameters below
            this.lbParameters = NewParameterList("lbParameters");
            this.dgParameters = NewParameterGrid("dgParameters");
            this.dgParameters.SelectionChanged += new System.EventHandler(this.dgParameters_SelectionChanged);
            this.pnlPropertyClientArea = new Panel();
            this.pnlPropertyClientArea.Name = "pnlPropertyClientArea";
            this.tsParamUp = new MKMoveToolStrip(this.lbParameters, true);
            this.tsParamDown = new MKMoveToolStrip(this.lbParameters, false);
            this.tsParameters = new ToolStrip(this.tsParamUp, this.tsParamDown);
            this.lbSelectableParameters = NewParameterList("lbSelectableParameters");
            this.dgSelectableParameters = NewParameterGrid("dgSelectableParameters");
            this.dgSelectableParameters.SelectionChanged += new System.EventHandler(this.dgSelectableParameters_SelectionChanged);
            this.pnlPropertyClientAreaPanel = new Panel();
            this.pnlPropertyClientAreaPanel.Name = "pnlPropertyClientAreaPanel";
            this.tsSelectableParamUp = new MKMoveToolStrip(this.lbSelectableParameters, true);
            this.tsSelectableParamDown = new MKMoveToolStrip(this.lbSelectableParameters, false);
            this.tsSelectableParameters = new ToolStrip(this.tsSelectableParamUp, this.tsSelectableParamDown);
            TableLayoutPanel tlpProperties = new TableLayoutPanel();
            tlpProperties.Dock = DockStyle.Fill;
            tlpProperties.ColumnCount = 2;
            tlpProperties.RowCount = 2;
            tlpProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpProperties.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpProperties.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpProperties.Controls.Add(StackPanel(this.dgParameters, this.tsParameters), 0, 0);
            tlpProperties.Controls.Add(this.pnlPropertyClientArea, 1, 0);
            tlpProperties.Controls.Add(StackPanel(this.dgSelectableParameters, this.tsSelectableParameters), 0, 1);
            tlpProperties.Controls.Add(this.pnlPropertyClientAreaPanel, 1, 1);
            this.pnlPropertyClientArea.Dock = DockStyle.Fill;
            this.pnlPropertyClientAreaPanel.Dock = DockStyle.Fill;
            this.tpProperties.Controls.Add(tlpProperties);
            // the lists keep the order of the parameters; the grids show them
            this.tpProperties.Controls.Add(this.lbParameters);
            this.tpProperties.Controls.Add(this.lbSelectableParameters);

            // tpDiscounts
            this.ceActionDiscount = new CurrencyEdit();
            this.ceActionDiscount.Name = "ceActionDiscount";
            this.ceActionDiscount.Leave += new System.EventHandler(this.ceActionDiscount_Leave);
            this.ceActionDiscount.OnValueChanged += new System.EventHandler(this.ceDiscount_OnValueChanged);
            this.ceDiscountValue = new CurrencyEdit();
            this.ceDiscountValue.Name = "ceDiscountValue";
            this.ceDiscountValue.Leave += new System.EventHandler(this.ceDiscountValue_Leave);
            this.ceDiscountValue.OnValueChanged += new System.EventHandler(this.ceDiscount_OnValueChanged);
            this.ceFinallyValue = new CurrencyEdit();
            this.ceFinallyValue.Name = "ceFinallyValue";
            this.ceFinallyValue.Leave += new System.EventHandler(this.ceFinallyValue_Leave);
            this.ceFinallyValue.OnValueChanged += new System.EventHandler(this.ceFinallyValue_OnValueChanged);
            AddRow(this.tpDiscounts, this.ceFinallyValue, null);
            AddRow(this.tpDiscounts, this.ceDiscountValue, null);
            AddRow(this.tpDiscounts, this.ceActionDiscount, null);

            // tabSEO
            this.tbOldUrl = new TextBox();
            this.tbOldUrl.Name = "tbOldUrl";
            this.tbOldUrl.TextChanged += new System.EventHandler(this.tbOldUrl_TextChanged);
            AddRow(this.tabSEO, this.tbOldUrl, null);

            // tpComponents
            this.lbProducts = new ListBox();
            this.lbProducts.Name = "lbProducts";
            this.lbProducts.Dock = DockStyle.Fill;
            this.lbProducts.SelectedIndexChanged += new System.EventHandler(this.lbProducts_SelectedIndexChanged);
            this.chkUseComponentVATOnAssembly = new CheckBox();
            this.chkUseComponentVATOnAssembly.Name = "chkUseComponentVATOnAssembly";
            this.chkUseComponentVATOnAssembly.Dock = DockStyle.Bottom;
            this.chkUseComponentVATOnAssembly.CheckedChanged += new System.EventHandler(this.chkUseComponentVATOnAssembly_CheckedChanged);
            this.chkForceAssemblyAsService = new CheckBox();
            this.chkForceAssemblyAsService.Name = "chkForceAssemblyAsService";
            this.chkForceAssemblyAsService.Dock = DockStyle.Bottom;
            this.chkForceAssemblyAsService.CheckedChanged += new System.EventHandler(this.chkForceAssemblyAsService_CheckedChanged);
            this.tpComponents.Controls.Add(this.lbProducts);
            this.tpComponents.Controls.Add(this.chkUseComponentVATOnAssembly);
            this.tpComponents.Controls.Add(this.chkForceAssemblyAsService);

            // tpExternalCategorization
            this.tbGoogleCategory = new TextBox();
            this.tbGoogleCategory.Name = "tbGoogleCategory";
            this.tbGoogleCategory.TextChanged += new System.EventHandler(this.tbGoogleCategory_TextChanged);
            this.btnSelectGoogleCategory = new Button();
            this.btnSelectGoogleCategory.Name = "btnSelectGoogleCategory";
            this.tbHeurekaCategory = new TextBox();
            this.tbHeurekaCategory.Name = "tbHeurekaCategory";
            this.tbHeurekaCategory.TextChanged += new System.EventHandler(this.tbHeurekaCategory_TextChanged);
            this.btnSelectHeurekaCategory = new Button();
            this.btnSelectHeurekaCategory.Name = "btnSelectHeurekaCategory";
            this.tbZboziCZCategory = new TextBox();
            this.tbZboziCZCategory.Name = "tbZboziCZCategory";
            this.tbZboziCZCategory.TextChanged += new System.EventHandler(this.tbZboziCZCategory_TextChanged);
            this.btnSelectZboziCZCategory = new Button();
            this.btnSelectZboziCZCategory.Name = "btnSelectZboziCZCategory";
            this.tbSizeID = new TextBox();
            this.tbSizeID.Name = "tbSizeID";
            this.tbSizeID.TextChanged += new System.EventHandler(this.tbSizeID_TextChanged);
            this.btnSelectSizeID = new Button();
            this.btnSelectSizeID.Name = "btnSelectSizeID";
            foreach (Button b in new Button[] { btnSelectGoogleCategory, btnSelectHeurekaCategory, btnSelectZboziCZCategory, btnSelectSizeID })
            {
                b.Text = "...";
                b.Click += new System.EventHandler(this.btnSelectGoogleCategory_Click);
            }
            AddRow(this.tpExternalCategorization, this.tbSizeID, this.btnSelectSizeID);
            AddRow(this.tpExternalCategorization, this.tbZboziCZCategory, this.btnSelectZboziCZCategory);
            AddRow(this.tpExternalCategorization, this.tbHeurekaCategory, this.btnSelectHeurekaCategory);
            AddRow(this.tpExternalCategorization, this.tbGoogleCategory, this.btnSelectGoogleCategory);

            // tpInternationalSale
            this.cbVATChargeMode = new ComboBox();
            this.cbVATChargeMode.Name = "cbVATChargeMode";
            this.cbVATChargeMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbVATChargeMode.SelectedIndexChanged += new System.EventHandler(this.cbVATChargeMode_SelectedIndexChanged);
            this.cbInternationalSale = new ComboBox();
            this.cbInternationalSale.Name = "cbInternationalSale";
            this.cbInternationalSale.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbInternationalSale.SelectedIndexChanged += new System.EventHandler(this.cbInternationalSale_SelectedIndexChanged);
            AddRow(this.tpInternationalSale, this.cbInternationalSale, null);
            AddRow(this.tpInternationalSale, this.cbVATChargeMode, null);

            this.Controls.Add(this.tcMain);
            this.Name = "ProductsCodebookEdit";
            this.Size = new System.Drawing.Size(760, 540);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One row docked to the top of a tab: the edit filling the row, its button on the right.
        /// Rows added later stand above the earlier ones.
        /// </summary>
        private static void AddRow(Control parent, Control edit, Control button)
        {
            Panel row = new Panel();
            row.Dock = DockStyle.Top;
            row.Height = 28;
            row.Padding = new Padding(4);
            edit.Dock = DockStyle.Fill;
            row.Controls.Add(edit);
            if (!(edit is AVLabeledEdit))
            {
                Label label = new Label();
                label.Name = "lbl" + edit.Name;
                label.Dock = DockStyle.Left;
                label.Width = 160;
                row.Controls.Add(label);
            }
            if (button != null)
            {
                button.Dock = DockStyle.Right;
                button.Width = 28;
                row.Controls.Add(button);
            }
            parent.Controls.Add(row);
        }

        private static Panel StackPanel(Control fill, Control top)
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            fill.Dock = DockStyle.Fill;
            top.Dock = DockStyle.Top;
            panel.Controls.Add(fill);
            panel.Controls.Add(top);
            return panel;
        }

        private static DataGridView NewPriceGrid(string name)
        {
            DataGridView grid = new DataGridView();
            grid.Name = name;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DataGridViewImageColumn icon = new DataGridViewImageColumn();
            icon.ReadOnly = true;
            icon.FillWeight = 10;
            grid.Columns.Add(icon);
            grid.Columns.Add("colName", string.Empty);
            grid.Columns.Add("colValue", string.Empty);
            grid.Columns.Add("colValueWithVat", string.Empty);
            return grid;
        }

        private static ListBox NewParameterList(string name)
        {
            ListBox list = new ListBox();
            list.Name = name;
            list.Visible = false;
            return list;
        }

        private static DataGridView NewParameterGrid(string name)
        {
            DataGridView grid = new DataGridView();
            grid.Name = name;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.AutoGenerateColumns = false;
            DataGridViewTextBoxColumn colName = new DataGridViewTextBoxColumn();
            colName.DataPropertyName = "PropertyName";
            grid.Columns.Add(colName);
            DataGridViewTextBoxColumn colValue = new DataGridViewTextBoxColumn();
            colValue.DataPropertyName = "ParamValue";
            grid.Columns.Add(colValue);
            return grid;
        }
    }
}
