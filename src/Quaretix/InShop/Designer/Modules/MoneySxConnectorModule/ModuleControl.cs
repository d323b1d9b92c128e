/*
 * Holds the state behind a Windows Forms settings screen for a MoneySx connector: plain string and
 * flag fields for chosen keys and mappings, the child controls that edit them, lists of
 * DatabaseRow values, and one connector manager. The constructor builds the child controls with
 * change handling switched off. It then creates the connector manager, points the log explorer at
 * that manager's log folders and hands the same manager to an import and an export schema helper,
 * then themes the control. ConnectedToMoneyDB stores the connection state and refreshes the menu
 * on every write. SaveSettings uses the save button's enabled state to decide whether to ask the
 * user, and calls Save on Yes.
 */
namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using Quaretix.InShop.Designer;
    using Quaretix.InShop.Designer.Codebooks;
    using Quaretix.InShop.Designer.GUI.Components;
    using Quaretix.InShop.Designer.GUI.Dialogs;
    using Quaretix.InShop.BusinessLayer;
    using Quaretix.InShop.DataExchange.DataConnectors.MoneySx;
    using Quaretix.InShop.MoneySxConnectors.Utils;
    using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
    using Quaretix.InShop.DataConnectors.Configurations.Designer;
    using Quaretix.InShop.DataExchange.DataConnectors;
    using Quaretix.InShop.DataConnectors;

    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// These fields have no initializers. The strings stay null and the flag stays false until
        /// code assigns them, so readers must allow for null.
        /// </summary>
        private bool SQLLocalServerAtribute;
        private string eShopName;
        private string eShopGUID;
        /// <summary>
        /// The key fields from here down to KeyNahrComponent each share a suffix with a combo box
        /// declared further down, such as ProductKeyService with cmbProductKeyService and
        /// KatKeyRoot with cmbKatKeyRoot. The combo boxes and check boxes for the address keys are
        /// spelled Ard rather than Adr (cmbArdKeyCustomer, chbArdKeySendNews), so an exact-name
        /// search from one will not find the other.
        /// </summary>
        private string AdrKeyCustomer;
        private string AdrKeySendNews;
        private string KatKeyRoot;
        private string ProductKeyElectornic;
        private string ProductKeyService;
        private string ProductKeySeconhand;
        private string ProductKeyReconditioned;
        private string ProductKeyDamaged;
        /// <summary>
        /// The Alt, Dopl and Nahr keys come in Coupled and Component pairs. The controls follow the
        /// same pairing: rbAltCoupled and rbAltComponent, cmbAltCoupled and cmbAltComponent, and
        /// the same for Dopl and Nahr. Each of the three groups also has its own component check
        /// box, such as chbAltProductComponent.
        /// </summary>
        private string KeyAltCoupled;
        private string KeyAltComponent;
        private string KeyDoplCoupled;
        private string KeyDoplComponent;
        private string KeyNahrCoupled;
        private string KeyNahrComponent;
        /// <summary>
        /// The Map fields share a suffix with combo boxes such as cmbCatalogueNumber, cmbEAN and
        /// cmbSizeToPropertyHeight. The four size fields also have check boxes with the same
        /// suffix. The catalogue number, EAN, ISBN, name and description mappings have only a label
        /// and a combo box each.
        /// </summary>
        private string MapCatalogueNumber;
        private string MapEAN;
        private string MapISBN;
        private string MapProductName;
        private string MapProductDescription;
        private string MapProductEnhancedDescription;
        private string MapSizeToPropertyHeight;
        private string MapSizeToPropertyWidth;
        private string MapSizeToPropertyLength;
        private string MapSizeToPropertyWeight;

        /// <summary>
        /// This is the only child control whose properties the constructor sets by name. Both of
        /// its log folder roots are written right after InitializeComponent.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.LogProtocolExplorer logProtocolExplorer2;
        private System.Windows.Forms.Label lblTabDesc;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.TabControl tcMoneySettings;
        private System.Windows.Forms.TabPage tpPreferenceSettings;
        private System.Windows.Forms.TabPage tpMappingVatRates;
        private System.Windows.Forms.TabPage tpImportSettings;
        private System.Windows.Forms.OpenFileDialog ofdMoneyFile;
        private System.Windows.Forms.ToolStrip toolStrip1;
        /// <summary>
        /// Besides acting as a toolbar button, its Enabled value is what SaveSettings reads to tell
        /// whether there are edits to save. Any code that enables or disables it therefore decides
        /// whether SaveSettings asks the user at all.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnSaveChanges;
        private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpHeadLine;
        private System.Windows.Forms.ToolStripButton tsbImport;
        private System.Windows.Forms.ToolStripButton tsbExport;
        private System.Windows.Forms.TabPage tpMappingPriceLists;
        private System.Windows.Forms.TabPage tpMappingCurrencies;
        private System.Windows.Forms.TabPage tpMappingCountries;
        private System.Windows.Forms.CheckBox cbPriceWithVat;
        private System.Windows.Forms.CheckBox cbLogService;
        private System.Windows.Forms.FolderBrowserDialog fbdStylesheetLocation;
        private System.Windows.Forms.TabPage tpHistory;
        private System.Windows.Forms.ToolStripButton tsbConvert;
        private System.Windows.Forms.Button btnFindDbMoneySx;
        private System.Windows.Forms.Panel pnlCommunication;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel grCommunication;
        private System.Windows.Forms.Panel panel3;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel grbPokrocileVolby;
        private System.Windows.Forms.Panel panel4;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel grbZakaznici;
        private System.Windows.Forms.Panel panel5;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel grbZbozi;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleNewLevelParentLevel;
        private System.Windows.Forms.Button btnSelectLevel;
        private System.Windows.Forms.Panel panel1;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel grbObjednavky;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.TabControl tbcImportSettings;
        private System.Windows.Forms.TabPage tbpImportSettingsCatalogue;
        private System.Windows.Forms.TabPage tbpImportSettingsCustomer;
        /// <summary>
        /// Four DropDownTreeView fields hold schemas. Three are named for catalogue, customer and
        /// orders next to the import-settings tab pages, and one for order export next to the
        /// export-settings tab page. Each has a reset button named to match, such as
        /// btnCatalogueSchemaReset.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwCatalogue;
        private System.Windows.Forms.TabPage tbpImportSettingsOrders;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwCustomer;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwOrders;
        private System.Windows.Forms.Button btnCatalogueSchemaReset;
        private System.Windows.Forms.Button btnCustomerSchemaReset;
        private System.Windows.Forms.Button btnOrderSchemaReset;
        private System.Windows.Forms.TabPage tpExportSettings;
        private System.Windows.Forms.TabControl tbcExportSettings;
        private System.Windows.Forms.TabPage tbpExportSettingsOrders;
        private System.Windows.Forms.Button btnOrderExportSchemaReset;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwOrdersExport;
        private System.Windows.Forms.Button btnUnselectLevel;
        private System.Windows.Forms.ToolStripButton tsbSetupWizard;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbDatabase;
        private System.Windows.Forms.Label label1;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbInstanceName;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbServerName;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulStore;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulLogin;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton rbWA;
        private System.Windows.Forms.RadioButton rbSQL;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbUID;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbPassword;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulServer;
        private System.Windows.Forms.Button btnTestDbMoneySx;
        private System.Windows.Forms.Label lbZpristupneni;
        /// <summary>
        /// Three pieces of e-shop state sit side by side: this combo box, the eShopName and
        /// eShopGUID strings, and the eShopGUIDs list of MoneySxeShopGUID. The constructor fills
        /// none of them, so any code that links a selection here to the strings or the list has to
        /// keep them consistent itself.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbEshopName;
        private System.Windows.Forms.Label lbEShop;
        private System.Windows.Forms.TabPage tpMappingDeliveries;
        private System.Windows.Forms.TabPage tpMapPayments;
        private System.Windows.Forms.TabPage tpLanguages;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Each mapping grid from here down (VAT rates, price lists, payments, deliveries,
        /// countries, currencies, languages, and later flags and own fields) is declared with
        /// exactly two text-box columns. Seven of the nine have an info panel beside them, and
        /// despite the lbl prefix each of those is a RichTextBox, not a Label.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvVatRates;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnVatRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMapVatRate;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.RichTextBox lblVatRateMappingInfo;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView dgvPriceLists;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPriceListName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPriceListMap;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.RichTextBox lblPricelistMappingInfo;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private System.Windows.Forms.SplitContainer splitContainer6;
        private System.Windows.Forms.SplitContainer splitContainer7;
        private System.Windows.Forms.DataGridView dgvPaymentMethods;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInshopPaymentMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMoneyS5PaymentMap;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.RichTextBox lblPaymentMappingInfo;
        private System.Windows.Forms.DataGridView dgvDeliveryMethods;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInshopDeliveryMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMoneyS5DeliveryMap;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.RichTextBox lblDeliveryMappingInfo;
        private System.Windows.Forms.DataGridView dgvCountries;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCountryName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCountryMap;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.RichTextBox lblCountryMappingInfo;
        private System.Windows.Forms.DataGridView dgvCurrencies;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCurrencyCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCurrencyMap;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.RichTextBox lblCurrencyMappingInfo;
        private System.Windows.Forms.DataGridView dgvLanguages;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnInshopLanguageMap;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMoneyS5LanguageMap;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.RichTextBox lblLanguagesMappingInfo;
        /// <summary>
        /// Despite its stw prefix this field is a TabPage. The DropDownTreeView is the next field,
        /// stwStoreStates, so code that treats every stw field as a tree must leave this one out.
        /// </summary>
        private System.Windows.Forms.TabPage stwStoreStates_name;
        private Quaretix.InShop.Designer.GUI.Components.DropDownTreeView stwStoreStates;
        private System.Windows.Forms.Label lbOrderDateTimeIgnoreTo;
        private System.Windows.Forms.DateTimePicker dtpOrderDateTimeIgnoreTo;
        private System.Windows.Forms.CheckBox chbPrioritizeImageFromDB;
        /// <summary>
        /// The image options come as three sets of check box, browse button and folder text box:
        /// one each for DB products, products and categories. chbPrioritizeImageFromDB and
        /// chbAttachmentDBProduct are check boxes with no folder box of their own.
        /// </summary>
        private System.Windows.Forms.CheckBox chbImageDBProduct;
        private System.Windows.Forms.Button btnDBProductFolder;
        private System.Windows.Forms.TextBox txtDBProductFolder;
        private System.Windows.Forms.CheckBox chbImageProduct;
        private System.Windows.Forms.Button btnImageProductFolder;
        private System.Windows.Forms.TextBox txtImageProductFolder;
        private System.Windows.Forms.CheckBox chbImageCategory;
        private System.Windows.Forms.Button btnImageCategoryFolder;
        private System.Windows.Forms.TextBox txtImageCategoryFolder;
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.SetupWarning warningControl;
        private System.Windows.Forms.Label lbFileDirectory2;
        private System.Windows.Forms.Label lbFileDirectory;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulFiles;
        private System.Windows.Forms.Label lbFileDirectoryDB;
        private System.Windows.Forms.CheckBox chbAttachmentDBProduct;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbExportUserID;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulExport;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbExportSchemaKodOrder;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit tbExportSchemaKodCustommer;
        private System.Windows.Forms.ComboBox cmbArdKeySendNews;
        private System.Windows.Forms.CheckBox chbArdKeySendNews;
        private System.Windows.Forms.ComboBox cmbArdKeyCustomer;
        private System.Windows.Forms.CheckBox chbArdKeyCustomer;
        private System.Windows.Forms.CheckBox chbCustomerAsFirm;
        private System.Windows.Forms.CheckBox chbKatKeyRoot;
        private System.Windows.Forms.ComboBox cmbKatKeyRoot;
        private System.Windows.Forms.Panel gbAlt;
        private System.Windows.Forms.RadioButton rbAltComponent;
        private System.Windows.Forms.RadioButton rbAltCoupled;
        private System.Windows.Forms.Label lblAltCoupled;
        private System.Windows.Forms.Label lblAltComponent;
        private System.Windows.Forms.Label lbAlternativy;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulAlternative;
        private System.Windows.Forms.ComboBox cmbAltComponent;
        private System.Windows.Forms.ComboBox cmbAltCoupled;
        private System.Windows.Forms.CheckBox chbDoplProductComponent;
        private System.Windows.Forms.CheckBox chbNahrProductComponent;
        private System.Windows.Forms.CheckBox chbAltProductComponent;
        private System.Windows.Forms.ComboBox cmbDoplComponent;
        private System.Windows.Forms.ComboBox cmbDoplCoupled;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.RadioButton rbDoplComponent;
        private System.Windows.Forms.RadioButton rbDoplCoupled;
        private System.Windows.Forms.Label lblDoplCoupled;
        private System.Windows.Forms.Label lblDoplComponent;
        private System.Windows.Forms.Label lbDoplnky;
        private System.Windows.Forms.ComboBox cmbNahrComponent;
        private System.Windows.Forms.ComboBox cmbNahrCoupled;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.RadioButton rbNahrComponent;
        private System.Windows.Forms.RadioButton rbNahrCoupled;
        private System.Windows.Forms.Label lblNahrCoupled;
        private System.Windows.Forms.Label lblNahrComponent;
        private System.Windows.Forms.Label lbNahrady;
        private System.Windows.Forms.ComboBox cmbProductKeyDamaged;
        private System.Windows.Forms.CheckBox chbProductKeyDamaged;
        private System.Windows.Forms.ComboBox cmbProductKeyReconditioned;
        private System.Windows.Forms.CheckBox chbProductKeyReconditioned;
        private System.Windows.Forms.ComboBox cmbProductKeySeconhand;
        private System.Windows.Forms.CheckBox chbProductKeySeconhand;
        private System.Windows.Forms.ComboBox cmbProductKeyService;
        private System.Windows.Forms.CheckBox chbProductKeyService;
        private System.Windows.Forms.ComboBox cmbProductKeyElectornic;
        private System.Windows.Forms.CheckBox chbProductKeyElectornic;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulKind;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulKategory;
        private System.Windows.Forms.TabPage tpConnection;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulMapSpec;
        private System.Windows.Forms.ComboBox cmbCatalogueNumber;
        private System.Windows.Forms.Label lblCatalogueNumber;
        private System.Windows.Forms.TabPage tpFlags;
        private System.Windows.Forms.DataGridView dgvFlags;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnFlags;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMapFlags;
        private System.Windows.Forms.Label lblEAN;
        private System.Windows.Forms.ComboBox cmbEAN;
        private System.Windows.Forms.Label lblISBN;
        private System.Windows.Forms.ComboBox cmbISBN;
        private System.Windows.Forms.TabPage tpOwnFields;
        private System.Windows.Forms.DataGridView dgvOwnFields;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnOwnFields;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMapOwnFields;
        private System.Windows.Forms.ComboBox cmbProductName;
        private System.Windows.Forms.Label lblProductName;
        private System.Windows.Forms.Label lblProductDescription;
        private System.Windows.Forms.Label lblProductEnhancedDescription;
        private System.Windows.Forms.ComboBox cmbProductDescription;
        private System.Windows.Forms.ComboBox cmbProductEnhancedDescription;
        private System.Windows.Forms.CheckBox chbSizeToPropertyHeight;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulSizeToProperty;
        private System.Windows.Forms.ComboBox cmbSizeToPropertyHeight;
        private System.Windows.Forms.ComboBox cmbSizeToPropertyWidth;
        private System.Windows.Forms.CheckBox chbSizeToPropertyWidth;
        private System.Windows.Forms.ComboBox cmbSizeToPropertyWeight;
        private System.Windows.Forms.CheckBox chbSizeToPropertyWeight;
        private System.Windows.Forms.ComboBox cmbSizeToPropertyLength;
        private System.Windows.Forms.CheckBox chbSizeToPropertyLength;
        private System.Windows.Forms.CheckBox chbCurrencyToDefaultCurrency;

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private System.Collections.Generic.List<Quaretix.InShop.MoneySxConnectors.Utils.MoneySxeShopGUID> eShopGUIDs = new System.Collections.Generic.List<Quaretix.InShop.MoneySxConnectors.Utils.MoneySxeShopGUID>();

        public bool ConnectedToMoneyDB
        {
            get
            {
                // Reading has no side effects: it returns the stored value and never calls
                // RefreshFormMenu.
                return _connectedToMoneyDB;
            }
            // Every assignment calls RefreshFormMenu, even when the new value equals the old one,
            // so setting the connection state always refreshes the menu.
            set
            {
                // The value is stored before the refresh call so that RefreshFormMenu sees the new
                // value rather than the previous one if it reads ConnectedToMoneyDB.
                _connectedToMoneyDB = value;
                // If RefreshFormMenu throws, the new value is already stored, so the property
                // reports the new state even though the menu was not refreshed.
                RefreshFormMenu();
            }
        }
        /// <summary>
        /// The initializer sets this to true, but field initializers run before the constructor
        /// body, which sets it to false straight away.
        /// </summary>
        private bool eventsEnabled = true;
        /// <summary>
        /// Starts null, and nothing in the constructor assigns it, so readers must allow for no
        /// level having been selected.
        /// </summary>
        private Level selectedLevel;
        /// <summary>
        /// Created once in the constructor and then shared. The log explorer's roots come from its
        /// Setuper, and both schema helpers receive this same instance. Replacing the field later
        /// would leave those helpers holding the earlier manager.
        /// </summary>
        private MoneySxConnectorManager connectorManager;
        /// <summary>
        /// Both helpers are assigned only after InitializeComponent and connectorManager, so they
        /// are still null while InitializeComponent runs.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.ImportSchemaSetuperUIHelper importSchemaSetuperUIHelper;
        private Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary.ExportSchemaSetuperUIHelper exportSchemaSetuperUIHelper;
        /// <summary>
        /// Each list starts empty rather than null, so it can be enumerated before anything fills
        /// it.
        /// </summary>
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validUserData = new List<DatabaseRow>();
        /// <summary>
        /// Like validUserData, each of these lists begins empty. Their names line up with mapping
        /// grids declared above, such as validVatRates with dgvVatRates, validFlags with dgvFlags
        /// and validCurrencies with dgvCurrencies.
        /// </summary>
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validFlags = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validPrices = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validVatRates = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validDeliveryMethods = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validPaymentMethods = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validLanguages = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validCurrencies = new List<DatabaseRow>();
        /// <summary>
        /// These three lists line up by name with the ProductKey, AdrKey and KatKey fields and
        /// their combo boxes, not with a grid.
        /// </summary>
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validProductKeys = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validAdrKeys = new List<DatabaseRow>();
        private List<Quaretix.InShop.DataConnectors.Configurations.Designer.DatabaseRow> validKatKeys = new List<DatabaseRow>();
        /// <summary>
        /// Resources are looked up for BaseCodebook rather than for this control. Any resource name
        /// read through this manager must exist in BaseCodebook's resource set.
        /// </summary>
        private ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseCodebook));
        /// <summary>
        /// Starts false, and nothing in the constructor changes it.
        /// </summary>
        private bool isSettingsLoaded = false;
        /// <summary>
        /// The field initializer writes the backing field directly, not through the setter. No
        /// RefreshFormMenu call happens at construction, and the property reads false until
        /// something assigns it.
        /// </summary>
        private bool _connectedToMoneyDB = false;
        /// <summary>
        /// Starts null, so any code that disposes it must allow for it never having been assigned.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The control comes out ready to show but not yet loaded: isSettingsLoaded stays false,
        /// ConnectedToMoneyDB reads false and eventsEnabled is left false. Each later step depends
        /// on the one before, so the order below cannot be rearranged without passing a null
        /// manager on or touching a control that does not exist yet.
        /// </summary>
        public ModuleControl()
        {
            // Cleared before InitializeComponent so that handlers checking this flag ignore the
            // change events the designer code raises while it fills in control values. The
            // constructor never sets it back to true, so a newly built control keeps it false
            // until later code turns it on.
            this.eventsEnabled = false;
            // Every control field above is declared without an initializer, so each one stays null
            // until this call. Any constructor line that touches a control has to come after it.
            this.InitializeComponent();

            // Created only after InitializeComponent, because the next two lines write into
            // logProtocolExplorer2, which that call creates. It must also come before the two
            // schema helpers, which take this manager as an argument.
            this.connectorManager = new MoneySxConnectorManager(Quaretix.InShop.Designer.InstanceInfo.Infrastructure);
            // The explorer gets two roots from the connector's setuper: the current log folder
            // and, as an alternative, the old one.
            this.logProtocolExplorer2.LogFolderRoot = this.connectorManager.Setuper.LogFolder;
            // Both roots are read from the Setuper of the manager created just above, so they
            // always point at that same manager's folders.
            this.logProtocolExplorer2.AlternativeLogFolderRoot = this.connectorManager.Setuper.OldLogFolder;

            // Both schema helpers share the same language manager and the same connector manager
            // instance as this control.
            this.importSchemaSetuperUIHelper = new ImportSchemaSetuperUIHelper(InstanceInfo.Infrastructure.LanguageManager, connectorManager);
            // The export helper is built the same way as the import helper, from the same two
            // arguments in the same order. The two therefore work against one connector manager
            // and one language manager.
            this.exportSchemaSetuperUIHelper = new ExportSchemaSetuperUIHelper(InstanceInfo.Infrastructure.LanguageManager, connectorManager);
            // Theming comes last, after InitializeComponent has created the controls it is applied
            // over.
            ThemeColorManager.ThemeForm(this);
        }

        internal void ChangeLanguage()
        {
            
        }

        /// <summary>
        /// Both dialog strings are fetched from the language manager by index and shown with Yes
        /// and No buttons and a question icon. The method returns nothing, so a caller cannot tell
        /// whether the user saved, declined, or was never asked because the save button was
        /// disabled.
        /// </summary>
        internal void SaveSettings()
        {
            // The enabled state of the save button acts as the unsaved-changes marker. When the
            // button is disabled, the method returns without asking anything.
            if (this.btnSaveChanges.Enabled)
            {
                // Save runs only on Yes. On No this method neither saves nor reverts the edits,
                // and it leaves the save button as it was.
                if (StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(0), InstanceInfo.Infrastructure.LanguageManager.GetString(203), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    this.Save();
            }
        }

    }
}
