/*
 * Edits XML product-feed settings in a WinForms user control. LoadSettings copies values from the
 * shared XmlFeedSettings object into check boxes, radio buttons and combo boxes, turning stored
 * strings such as comma-separated flag lists, "NumberN" or "TextN" tokens into control states and
 * combo indexes. While loading, eventsDisabled is raised so that SettingsOnTabChanged does not
 * enable the Save button for these programmatic changes; the same guard wraps the shop-info
 * refresh. The constructor adds a data-exchange strip whose sync and upload buttons first save
 * pending edits through BeforeAction. It also builds two delivery code/label lists once from fixed
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.BusinessLayer;
using System.Web;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Name prefix of the pay-per-click flag check boxes. What is left of a box's name after
        /// this prefix is removed is the flag token looked up in the comma-separated
        /// ZboziczPayClickEnabled value; for example, chbSeznamCzPayClickNew yields "New".
        /// </summary>
        public const string CHB_SEZNAM_PAY_CLICK_PREFIX = "chbSeznamCzPayClick";
        /// <summary>
        /// Name prefix of the show-on-listing check boxes in gbSeznamCzShowFirmy. The rest of the
        /// name, such as "Sale" from chbSeznamCzShowFirmySale, is matched against the split
        /// ZboziczShowOnFirmyCz list.
        /// </summary>
        public const string CHB_SEZNAM_PAY_SHOW_FIRMY = "chbSeznamCzShowFirmy";
        /// <summary>
        /// Name prefix of the Adwords flag check boxes in pnAdwordsEnabledPanel; the suffix after
        /// it, for example "Tip", is matched against the split GoogleAdwordsEnabled value.
        /// </summary>
        public const string CHB_GOOGLE_ADWORDS_ENABLED = "chbAdwordsEnabled";

        /// <summary>
        /// True while code is filling controls from the settings. SettingsOnTabChanged checks it,
        /// so loading does not enable btnSaveChanges. Every setter of this flag resets it in a
        /// finally block, so an exception cannot leave change tracking switched off.
        /// </summary>
        private Boolean eventsDisabled;
        /// <summary>
        /// Names of the control properties and Registered* properties that are listed for per-user
        /// persistence, filled by splitting a fixed string in the constructor.
        /// </summary>
        private string[] _SaveProperties;
        /// <summary>
        /// Code/label pairs built in the constructor from the "CODE=Label" list for the Zbozicz
        /// feed, such as ("DPD_PICKUP", "DPD Pickup").
        /// </summary>
        private List<System.Tuple<String,String>> ZboziczDeliveries;
        /// <summary>
        /// Code/label pairs for the Heurekacz feed, built the same way from a separate list that
        /// has different codes and labels.
        /// </summary>
        private List<System.Tuple<String, String>> HeurekaczDeliveries;
        private LanguageManager _LanguageManager;
        private XmlFeedSettings _XmlFeedSettings;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private Panel panel2;
        private ToolStrip toolStrip1;
        private AVThickPanel tpMain;
        private ToolStripButton btnSaveChanges;
        private TabControl tcXMLFeeds;
        private TabPage tpGeneral;
        private TabPage tbZBOZICZ;
        private AVGradientPanel gbSelectToPresnt;
        private CheckBox chbNullPrice;
        private CheckBox chbPreparing;
        private CheckBox chbSaleForbidden;
        private CheckBox chbHidden;
        private CheckBox chbIncludeRootCategory;
        private AVGradientPanel gbDescription;
        private RadioButton rbDescription2UserText;
        private RadioButton rbDescription2MetaDesc;
        private RadioButton rbDescription2EnhancedDesc;
        private RadioButton rbDescription2Description;
        private AVGradientPanel gbName;
        private RadioButton rbName2Caption;
        private RadioButton rbName2UserText;
        private RadioButton rbName2Name;
        private Panel pnZboziCZ;
        private RadioButton rbCategory2UserText;
        private RadioButton rbCategory2MetaTitle;
        private RadioButton rbCategory2Name;
        private AVGradientPanel gbSeznamCzPayClick;
        private Label lbSeznamCzMaxPayValue;
        private CheckBox chbSeznamCzPayClickSign1;
        private CheckBox chbSeznamCzPayClickNew;
        private CheckBox chbSeznamCzPayClickOnStore;
        private CheckBox chbSeznamCzPayClickSale;
        private CheckBox chbSeznamCzPayClickPreparing;
        private CheckBox chbSeznamCzPayClickTip;
        private CheckBox chbSeznamCzPayClickAction;
        private ComboBox cbSeznamCzMaxPayValue;
        private AVGradientPanel gbSeznamCzShowFirmy;
        private CheckBox chbSeznamCzShowFirmyNew;
        private CheckBox chbSeznamCzShowFirmyOnStore;
        private CheckBox chbSeznamCzShowFirmySale;
        private CheckBox chbSeznamCzShowFirmyPreparing;
        private CheckBox chbSeznamCzShowFirmyTip;
        private CheckBox chbSeznamCzShowFirmyAction;
        private CheckBox chbSeznamCzShowFirmySign1;
        private ComboBox cbCategory2userTextNum;
        private ComboBox cbName2userTextNum;
        private ComboBox cbDescription2userTextNum;
        private CheckBox chbSeznamCzPayClickSign3;
        private CheckBox chbSeznamCzPayClickSign2;
        private CheckBox chbSeznamCzShowFirmySign3;
        private CheckBox chbSeznamCzShowFirmySign2;
        private CheckBox chbSeznamCzParamsGenerate;
        private CheckBox chbHeurekaCzParamsGenerate;
        private ComboBox cbHeurekaCzMaxPayValue;
        private Label lbMaxClickValue;
        private ComboBox cbHeurekaCzVideoURL;
        private Label lbVideoURL;
        private InfoPanel infoPanel1;
        private CheckBox chbDescriptionTrim512;
        private TabPage tbHEUREKA;
        private ToolTip toolTip1;
        private AVGradientPanel gbCategorySettings;
        private PictureBox hlpDescription;
        private PictureBox hlpCategory;
        private PictureBox hlpSelectToPresnt;
        private PictureBox hlpName;
        private PictureBox hlpSeznamCzParamsGenerate;
        private PictureBox hlpSeznamCzShowFirmy;
        private PictureBox hlpSeznamCzPayClick;
        private PictureBox hlpHeurekaCzParamsGenerate;
        private PictureBox hlpSeznamCzPayClickValue;
        private PictureBox hlpHeurekaCzVideoURL;
        private PictureBox hlpHeurekaCzPayClickValue;
        private Panel pnTopSeparator;
        private Panel pnlDescription;
        private Label lblTabDesc;
        private PictureBox pbImage;
        private Label lblSelectToPresent;
        private Label lblName;
        private Label lblUseAsCategoryName;
        private ComboBox comboIncludeCategorization;
        private CheckBox chbIncludeCategorization;
        private ComboBox comboIncludeDepartment;
        private CheckBox chbIncludeDepartment;
        private Label lblIncludeInPath;
        private Label label2;
        private AVGradientPanel gpSelectToPresentTitle;
        private AVGradientPanel gpNameTitle;
        private AVGradientPanel gpDescriptionTitle;
        private AVGradientPanel gpCategorySettingsTitle;
        private Label lblSubtitle;
        private InfoPanel infoPanel2;
        private InfoPanel infoPanel3;
        private AVGradientPanel gpSeznamCzPayClickTitle;
        private RadioButton rbSeznamCzPayClickByFlag;
        private RadioButton rbSeznamCzPayClickAll;
        private Panel pnFlagsForSeznamCzPayClick;
        private Label lbSeznamCzShowFirmy;
        private AVGradientPanel gpSeznamCzShowFirmyTitle;
        private Panel pnGeneral;
        private Splitter splitter1;
        private TabPage tbGOOGLE;
        private InfoPanel infoPanel4;
        private AVGradientPanel avGradientPanel1;
        private PictureBox hlpAdwordsLabels;
        private ComboBox cbAddWordsLabels;
        private Label lAdwordsLabels;
        private RadioButton rbAdwordsFlags;
        private RadioButton rbAdwordsAll;
        private Panel pnAdwordsEnabledPanel;
        private CheckBox chbAdwordsEnabledSign1;
        private CheckBox chbAdwordsEnabledAction;
        private CheckBox chbAdwordsEnabledSign3;
        private CheckBox chbAdwordsEnabledTip;
        private CheckBox chbAdwordsEnabledSign2;
        private CheckBox chbAdwordsEnabledPreparing;
        private CheckBox chbAdwordsEnabledSale;
        private CheckBox chbAdwordsEnabledNew;
        private CheckBox chbAdwordsEnabledOnStore;
        private AVGradientPanel gpGoogleAdwordsTitle;
        private PictureBox hlpGoogleAdwords;
        private PictureBox hlpAdwordsGroup;
        private ComboBox cbAdwordsGrouping;
        private Label lAdwordsGrouping;
        private PictureBox hlpAdwordsEnabled;
        private AVGradientPanel avGradientPanel2;
        private PKNumericUpDown numMinPriority;
        private AVGradientPanel avGradientPanel3;
        private PictureBox pictureBox1;
        private Label label1;
        private RadioButton rbParametersMinPriority;
        private RadioButton rbParametersAll;
        private RadioButton rbDescription2FullEnhDescription;
        private RadioButton rbDescription2FullDescription;
        private AVGradientPanel avGradientPanel4;
        private AVLabeledEdit leIC;
        private AVGradientPanel gpRegZboziczTitle;
        private PictureBox hlpRegZboziCZ;
        private Button btnRegisterZboziCZ;
        private AVLabeledEdit leShopName;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private AVLabeledEdit leXmlFeedUrl;
        private AVLabeledEdit leShopUrl;
        private Label lblZboziCZRegStatus;
        private PictureBox pbZboziCZRegStatus;
        private PictureBox pictureBox2;
        private CheckBox chkSeznamczDeliveriesEnabled;
        private Button btnSeznamczDeliveriesMapping;
        private PictureBox pictureBox5;
        private CheckBox chkHeurekaczDeliveriesEnabled;
        private Button btnHeurekaczDeliveryMapping;

        /// <summary>
        /// Turns "NAME=Value" strings into tuples by passing each one to
        /// StaticFunctions.SplitNameValue and pairing parts 0 and 1, keeping the input order. For
        /// example, "GLS=GLS" becomes ("GLS", "GLS"). An empty array gives an empty list.
        /// </summary>
        private static List<System.Tuple<String, String>> toTupleList(String[] items)
        {
            List<System.Tuple<String, String>> result = new List<Tuple<string, string>>();
            foreach(String item in items)
            {
                String[] splittedValue = StaticFunctions.SplitNameValue(item);
                System.Tuple<String, String> ztuple = new System.Tuple<String, String>(splittedValue[0], splittedValue[1]);
                result.Add(ztuple);
            }

            return result;
        }


        public ModuleControl()
        {
            // Starts with change tracking active; LoadSettings and the shop-info handler raise the
            // flag only for their own duration.
            eventsDisabled = false;

            // Eleven entries: the visibility of four info panels, the width of infoPanel1, two
            // edit texts, and the four Registered* properties named by their property names.
            String SaveProperties = "infoPanel1.Visible;infoPanel2.Visible;infoPanel3.Visible;infoPanel4.Visible;infoPanel1.Width;leIC.Text;leShopName.Text;RegisteredFeedUrl;RegisteredShopUrl;RegisteredIC;RegisteredShopName";
            _SaveProperties = SaveProperties.Split(';');

            // Each ';'-separated item has the form CODE=Label, and toTupleList splits it into a
            // tuple. Labels may contain spaces, parentheses and accented letters, because only ';'
            // and the name/value separator are treated as delimiters.
            String deliveriesz = "CESKA_POSTA_NA_POSTU=Česká pošta (Na poštu);DPD_PICKUP=DPD Pickup;GEIS_POINT=Geis Point;GLS_PARCELSHOP=GLS Parcelshop;PPL_PARCELSHOP=PPL ParcelShop;ULOZENKA=Uloženka;ZASILKOVNA=Zásilkovna;VLASTNI_VYDEJNI_MISTA=Vlastní místa;CESKA_POSTA=Česká pošta;DPD=DPD;DHL=DHL;DSV=DSV;FOFR=FOFR;GEBRUDER_WEISS=Gebrüder Weiss;GEIS=Geis;GLS=GLS;HDS=HDS;INTIME=InTime;MESSENGER=MESSENGER;PPL=PPL;TNT=TNT;TOPTRANS=TOPTRANS;UPS=UPS;FEDEX=FedEx;RABEN_LOGISTICS=Raben Logistics;RHENUS=RHENUS;VLASTNI_PREPRAVA=Vlastní přeprava";
            ZboziczDeliveries = toTupleList(deliveriesz.Split(';'));
            // Uses the same CODE=Label format as the Zbozicz list. Several codes are shared with
            // it, but the labels differ, for example CESKA_POSTA.
            String deliveriesh = "CESKA_POSTA=Česká pošta - Balík do ruky;CESKA_POSTA_NA_POSTU=Česká pošta - Balík na poštu;CESKA_POSTA_DOPORUCENA_ZASILKA=Česká pošta - Doporučená zásilka;CSAD_LOGISTIK_OSTRAVA=ČSAD Logistik Ostrava;ULOZENKA=Uloženka;ZASILKOVNA=Zásilkovna;DPD_PICKUP=DPD Pickup;DPD=DPD (ne Parcelshop);DHL=DHL;DSV=DSV;FOFR=FOFR;GEBRUDER_WEISS=Gebrüder Weiss;GEIS=Geis (ne výdejní místa);GLS=GLS;HDS=HDS;INTIME=InTime;PPL=PPL;SEEGMULLER=Seegmuller;TNT=TNT;TOPTRANS=TOPTRANS;UPS=UPS;FEDEX=FedEx;RABEN_LOGISTICS=Raben Logistics;VLASTNI_PREPRAVA=Vlastní přeprava";
            HeurekaczDeliveries = toTupleList(deliveriesh.Split(';'));


            _lastXmlFeedCheck = DateTime.MinValue;

            components = null;
            // Both references are taken from the shared infrastructure before InitializeComponent.
            // Later setting reads go through _XmlFeedSettings, so they see whatever that shared
            // object holds when LoadSettings runs.
            _LanguageManager = InstanceInfo.Infrastructure.LanguageManager;
            _XmlFeedSettings = InstanceInfo.Infrastructure.BusinessCore.XmlFeedSettings;
            InitializeComponent();
            // The strip has to be created after InitializeComponent, because toolStrip1 does not
            // exist until then.
            Quaretix.InShop.Designer.GUI.Components.DataExchangeStrip tsDataExchange = new Quaretix.InShop.Designer.GUI.Components.DataExchangeStrip();
            toolStrip1.Items.Add(tsDataExchange);

            Quaretix.InShop.Designer.GUI.Components.DataExchangeStrip.SyncStructure syncstructuse = new Quaretix.InShop.Designer.GUI.Components.DataExchangeStrip.SyncStructure();
            // BeforeAction runs ahead of the strip's actions, so unsaved edits are written first
            // when a sync or upload is started.
            tsDataExchange.BeforeAction += BeforeAction;
            syncstructuse.DownloadAll = true;
            // Configures a WEBCONFIG sync that allows full download, full upload and upload of
            // changes, but not download of changes; SyncEnabled is set to false.
            syncstructuse.SyncType = "WEBCONFIG";
            syncstructuse.UploadAll = true;
            syncstructuse.UploadChanges = true;
            syncstructuse.DownloadChanges = false;
            syncstructuse.SyncEnabled = false;

            tsDataExchange.Infrastructure = InstanceInfo.Infrastructure;
            tsDataExchange.LoadStrips(syncstructuse);


            // UpdateGUI may fire change events on the controls, so Save is disabled again right
            // after it to start in an unchanged state.
            UpdateGUI();
            btnSaveChanges.Enabled = false;
            // When the shop changes, the registration URLs shown on screen are recomputed through
            // Infrastructure_OnShopInfoChanged.
            InstanceInfo.Infrastructure.OnShopInfoChanged += Infrastructure_OnShopInfoChanged;
        }


        private string _checkedXmlFeedUrl;
        private bool? _checkedXmlFeedUrlExists;
        private bool? _checkedDomainExists;
        private DateTime _lastXmlFeedCheck;

        /// <summary>
        /// Refreshes the registration fields with eventsDisabled raised, so the new texts written
        /// into the edits do not count as user edits and do not enable Save.
        /// </summary>
        void Infrastructure_OnShopInfoChanged(object sender, EventArgs e)
        {
            eventsDisabled = true;
            try
            {
                ShowZboziCZRegData();
            }
            finally
            {
                eventsDisabled = false;
            }
        }


        #region Zbozi.cz registrace

        private String feedUrlValue;
        private String shopUrlValue;
        private String icValue;
        private String shopNameValue;

        /// <summary>
        /// URL feedu zaregistrovaný na ZboziCZ
        /// </summary>
        private String RegisteredFeedUrl
        {
            get { return feedUrlValue; }
            set { feedUrlValue = value; }
        }

        /// <summary>
        /// URL obchodu zaregistrovaná na ZboziCZ
        /// </summary>
        private String RegisteredShopUrl
        {
            get { return shopUrlValue; }
            set { shopUrlValue = value; }
        }

        /// <summary>
        /// Zaregistrované IČ
        /// </summary>
        private String RegisteredIC
        {
            get { return icValue; }
            set { icValue = value; }
        }

        /// <summary>
        /// Zaregistrované jméno obchodu
        /// </summary>
        private String RegisteredShopName
        {
            get { return shopNameValue; }
            set { shopNameValue = value; }
        }


        #endregion

        #region Helper functions

        /// <summary>
        /// Copies every feed setting into the controls, tab by tab, and finishes with the
        /// registration data. LoadUserSettings runs first, so the per-user values are in place
        /// before the settings-driven controls are filled. The finally block turns change tracking
        /// back on even if a lookup or index assignment throws.
        /// </summary>
        public void LoadSettings()
        {
            eventsDisabled = true;
            try
            {
                LoadUserSettings();

                //tab general
                chbHidden.Checked = _XmlFeedSettings.IncludeHidden;
                // These four boolean settings map one to one onto their check boxes, with no
                // conversion.
                chbNullPrice.Checked = _XmlFeedSettings.IncludeNullPrice;
                chbPreparing.Checked = _XmlFeedSettings.IncludePreparing;
                chbSaleForbidden.Checked = _XmlFeedSettings.IncludeSaleForbidden;

                //tab title
                showTitleProperty();

                //tab description
                showDescriptionProperty();

                //tab category
                showTitleCategoryProperty();
                showParametersMinPriority();

                XmlFeedSettings.EnumLevelInclude levelInclude = XmlFeedSettings.EnumLevelInclude.IFMORE;
                // The stored value is upper-cased before lookup, so the match is case-sensitive
                // against the enum member names. An unknown or differently spelled value keeps the
                // IFMORE default rather than throwing from Enum.Parse.
                if (Enum.IsDefined(typeof(XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeDepartmentCategory.ToUpper()))
					levelInclude = (XmlFeedSettings.EnumLevelInclude)Enum.Parse(typeof(XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeDepartmentCategory.ToUpper());
                // The level setting is read as enum text; for example "always" becomes "ALWAYS",
                // which selects ALWAYS. showLevelInclude then maps it onto the check box and combo
                // pair.
                showLevelInclude(levelInclude, chbIncludeDepartment, comboIncludeDepartment);

                // The default is reset before the second lookup, so a valid department value does
                // not carry over to an invalid categorization value.
                levelInclude = XmlFeedSettings.EnumLevelInclude.IFMORE;
                if (Enum.IsDefined(typeof(XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeCategorization.ToUpper()))
					levelInclude = (XmlFeedSettings.EnumLevelInclude)Enum.Parse(typeof(XmlFeedSettings.EnumLevelInclude), _XmlFeedSettings.IncludeCategorization.ToUpper());
                showLevelInclude(levelInclude, chbIncludeCategorization, comboIncludeCategorization);

                chbIncludeRootCategory.Checked = _XmlFeedSettings.IncludeRootCategoryText;

                //SeznamCZ
                showZboziczPayClickEnabled();
                // For a value containing "Number", the character at index 6 is converted to a
                // digit by subtracting '0' (0x30). For example, "Number3" gives '3' - 0x30 = 3,
                // which selects item 3. Any other value selects item 0.
                if(_XmlFeedSettings.ZboziczPayClickValue.Contains("Number"))
                    cbSeznamCzMaxPayValue.SelectedIndex = _XmlFeedSettings.ZboziczPayClickValue[6] - 0x30;
                else
                    cbSeznamCzMaxPayValue.SelectedIndex = 0;

                // The stored value is a comma list of flag tokens. Each check box in the group is
                // set according to whether its name suffix is in the list, so boxes whose token is
                // absent are unchecked.
                String[] ShowOnFirmy = _XmlFeedSettings.ZboziczShowOnFirmyCz.Split(new Char[] { ',' });
                foreach (Control c in gbSeznamCzShowFirmy.Controls)
                {
                    // The exact runtime type name is compared, so only plain CheckBox instances
                    // match; a subclass of CheckBox would be skipped.
                    if (c.GetType().Name == "CheckBox")
                    {
                        CheckBox currentChb = (System.Windows.Forms.CheckBox)c;
                        if (currentChb.Name.Contains(CHB_SEZNAM_PAY_SHOW_FIRMY))
                            currentChb.Checked = isInArray(ShowOnFirmy, currentChb.Name.Replace(CHB_SEZNAM_PAY_SHOW_FIRMY, string.Empty));
                    }
                }


                chbSeznamCzParamsGenerate.Checked = _XmlFeedSettings.ZboziczParametersEnabled;
                chkSeznamczDeliveriesEnabled.Checked = _XmlFeedSettings.ZboziczDeliveriesEnabled;
                chkHeurekaczDeliveriesEnabled.Checked = _XmlFeedSettings.HeurekaczDeliveriesEnabled;
                chbHeurekaCzParamsGenerate.Checked = _XmlFeedSettings.HeurekaczParametersEnabled;

                // Decoded the same way as the Zbozicz pay-per-click value: "Number2" selects index
                // 2, and anything without "Number" selects index 0.
                if (_XmlFeedSettings.HeurekaczPayClickValue.Contains("Number"))
                    cbHeurekaCzMaxPayValue.SelectedIndex = _XmlFeedSettings.HeurekaczPayClickValue[6] - 0x30;
                else
                    cbHeurekaCzMaxPayValue.SelectedIndex = 0;

                // Index 4 of a "TextN" value is the digit, so "Text2" selects index 2 directly.
                // Any value without "Text" selects index 0.
                if (_XmlFeedSettings.HeurekaczVideoURL.Contains("Text"))
                    cbHeurekaCzVideoURL.SelectedIndex = _XmlFeedSettings.HeurekaczVideoURL[4] - (int)'0'; // rucni prevod indexu pro combobox
                else
                    cbHeurekaCzVideoURL.SelectedIndex = 0;

                //Google
                showGoogleAdwordsEnabled();
                // The combo starts with two fixed items, so the text digit is shifted by one:
                // "Text2" gives 2 + 1 = 3. Otherwise "keywords" (in any case) selects index 1, and
                // anything else selects index 0.
                if (_XmlFeedSettings.GoogleAdwordsLabels.Contains("Text"))
                    cbAddWordsLabels.SelectedIndex = _XmlFeedSettings.GoogleAdwordsLabels[4] - (int)'0' + 1; // rucni prevod indexu pro combobox
                else
                    switch (_XmlFeedSettings.GoogleAdwordsLabels.ToLower())
                    {
                        case "keywords":
                            cbAddWordsLabels.SelectedIndex = 1;
                            break;
                        default:
                            cbAddWordsLabels.SelectedIndex = 0;
                            break;
                    }

                // Three fixed items come before the text fields, so the digit is shifted by two:
                // "Text1" gives 1 + 2 = 3. Otherwise the category names select 1 or 2, matched
                // without regard to case, and any unknown value selects 0.
                if (_XmlFeedSettings.GoogleAdwordsGrouping.Contains("Text"))
                    cbAdwordsGrouping.SelectedIndex = _XmlFeedSettings.GoogleAdwordsGrouping[4] - (int)'0' + 2; // rucni prevod indexu pro combobox
                else
                    switch (_XmlFeedSettings.GoogleAdwordsGrouping.ToLower())
                    {
                        case "firstlevelcategory":
                            cbAdwordsGrouping.SelectedIndex = 1;
                            break;
                        case "lastlevelcategory":
                            cbAdwordsGrouping.SelectedIndex = 2;
                            break;
                        default:
                            cbAdwordsGrouping.SelectedIndex = 0;
                            break;
                    }


                // Je vybraný obchod
                ShowZboziCZRegData();
            }
            finally
            {
                eventsDisabled = false;
            }
        }
		
		/// <summary>
		/// Fills the read-only registration fields from the current shop. With a domain name, the
		/// shop URL comes from getUrl("/") and the feed URL from getShopUrl with the robots feed
		/// path. Without one, both fields are cleared, so a previous shop's URLs do not remain. It
		/// then refreshes the registration status for the URLs now shown.
		/// </summary>
		private void ShowZboziCZRegData()
		{
            if (!string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.DomainName))
            {
                String scheme = InstanceInfo.Infrastructure.ShopInfo.getUrl("/");
                leShopUrl.Text = scheme;
                String scheme2 = InstanceInfo.Infrastructure.ShopInfo.getShopUrl("robots/ZboziCZProducts.xml");
                leXmlFeedUrl.Text = scheme2;
            }
            else
            {
                leShopUrl.Text = string.Empty;
                leXmlFeedUrl.Text = string.Empty;
            }

            //Je zobrazený feed registrován? 
            ShowRegZboziCZStatus();
		}

        




        /// <summary>
        /// Loads the pay-per-click scope. "all" (in any case) selects the all-products radio button
        /// and disables the flag panel, leaving its boxes as they were. Any other value is treated
        /// as a comma list of flags, and each prefixed box is set from it.
        /// setupSeznamCzPayClickControls runs in both cases, after the radio buttons are set.
        /// </summary>
        private void showZboziczPayClickEnabled()
        {
            if (_XmlFeedSettings.ZboziczPayClickEnabled.ToLower() == "all")
            {
                rbSeznamCzPayClickAll.Checked = true;
                pnFlagsForSeznamCzPayClick.Enabled = false;
            }
            else
            {
                pnFlagsForSeznamCzPayClick.Enabled = true;
                rbSeznamCzPayClickByFlag.Checked = true;
                String[] flags = _XmlFeedSettings.ZboziczPayClickEnabled.Split(new Char[] { ',' });
                foreach (Control c in pnFlagsForSeznamCzPayClick.Controls)
                {
                    if (c.GetType().Name == "CheckBox")
                    {
                        CheckBox currentChb = (System.Windows.Forms.CheckBox)c;
                        if (currentChb.Name.Contains(CHB_SEZNAM_PAY_CLICK_PREFIX))
                            currentChb.Checked = isInArray(flags, currentChb.Name.Replace(CHB_SEZNAM_PAY_CLICK_PREFIX, string.Empty));
                    }
                }
            }
            setupSeznamCzPayClickControls();
        }

        /// <summary>
        /// Same pattern as the pay-per-click loader, for the Adwords scope. "all" disables the flag
        /// panel; otherwise the boxes are set from the comma-separated GoogleAdwordsEnabled list,
        /// and then setupGoogleAdwordsEnabledControls runs.
        /// </summary>
        private void showGoogleAdwordsEnabled()
        {
            if (_XmlFeedSettings.GoogleAdwordsEnabled.ToLower() == "all")
            {
                rbAdwordsAll.Checked = true;
                pnAdwordsEnabledPanel.Enabled = false;
            }
            else
            {
                pnAdwordsEnabledPanel.Enabled = true;
                rbAdwordsFlags.Checked = true;
                String[] flags = _XmlFeedSettings.GoogleAdwordsEnabled.Split(new Char[] { ',' });
                foreach (Control c in pnAdwordsEnabledPanel.Controls)
                {
                    if (c.GetType().Name == "CheckBox")
                    {
                        CheckBox currentChb = (System.Windows.Forms.CheckBox)c;
                        if (currentChb.Name.Contains(CHB_GOOGLE_ADWORDS_ENABLED))
                            currentChb.Checked = isInArray(flags, currentChb.Name.Replace(CHB_GOOGLE_ADWORDS_ENABLED, string.Empty));
                    }
                }
            }
            setupGoogleAdwordsEnabledControls();
        }
        #endregion

        #region Formular functions
        public LanguageManager LanguageManager
        {
            get
            {
                return _LanguageManager;
            }
            // Replacing the language manager calls UpdateGUI right away, so the visible texts
            // follow the new manager without a reload.
            set
            {
                _LanguageManager = value;
                UpdateGUI();
            }
        }

        public void ShowSettingsTab(int tabID)
        {
        }

        /// <summary>
        /// Called when a control value changes. It enables Save only outside programmatic loading;
        /// while eventsDisabled is set, the call has no effect.
        /// </summary>
        public void SettingsOnTabChanged()
        {
            if (!eventsDisabled)
                btnSaveChanges.Enabled = true;
        }

        /// <summary>
        /// Disables Save unconditionally, whatever the value of eventsDisabled.
        /// </summary>
        public void SettingsOnTabNotChanged()
        {
            btnSaveChanges.Enabled = false;
        }

        /// <summary>
        /// Saves the pending edits before the strip's tsSync, tsUploadAll or tsUploadChanges button
        /// acts, but only when Save is enabled, that is, when there are unsaved changes. Other
        /// buttons, and senders that are not a ToolStripButton, pass through without saving.
        /// </summary>
        private void BeforeAction(object sender, EventArgs e)
        {
            if (sender != null && sender is ToolStripButton)
                if (btnSaveChanges.Enabled &&
					((sender as ToolStripButton).Name == "tsSync" ||
					 (sender as ToolStripButton).Name == "tsUploadAll" ||
					 (sender as ToolStripButton).Name == "tsUploadChanges"))
                    SaveSettings(true);
        }

        /// <summary>
        /// The user-text combo is reset and disabled first, so it stays at index 0 and disabled for
        /// every value other than Text1 to Text5.
        /// </summary>
        private void showTitleCategoryProperty()
        {
            cbCategory2userTextNum.Enabled = false;
            cbCategory2userTextNum.SelectedIndex = 0;

            switch (_XmlFeedSettings.TitleCategoryProperty)
            {
                case "MetaTitle": rbCategory2MetaTitle.Checked = true; break;
                case "Name": rbCategory2Name.Checked = true; break;
                case "Text1":
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                    {
                        cbCategory2userTextNum.Enabled = true;
                        rbCategory2UserText.Checked = true;
                        try
                        {
                            // Character 4 of "TextN" minus '1' (0x31) gives a zero-based index:
                            // "Text3" gives '3' - '1' = 2. Any exception from the assignment is
                            // swallowed, leaving the index 0 set above.
                            cbCategory2userTextNum.SelectedIndex = (int)_XmlFeedSettings.TitleCategoryProperty[4] - 0x31;
                        }
                        catch { }
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Resets the combo and the trim box before matching, so only the cases that enable them
        /// leave them enabled.
        /// </summary>
        private void showDescriptionProperty()
        {
            cbDescription2userTextNum.SelectedIndex = 0;
            chbDescriptionTrim512.Enabled = false;
            cbDescription2userTextNum.Enabled = false;

            // "512" is removed before matching, so "Description_PlainText512" is handled like
            // "Description_PlainText". The suffix itself is read back separately below into the
            // trim check box.
            switch (_XmlFeedSettings.DescriptionProperty.Replace("512", string.Empty))
            {
                case "Description_PlainText": rbDescription2Description.Checked = true; chbDescriptionTrim512.Enabled = true; break;
                case "MetaDescription": rbDescription2MetaDesc.Checked = true; break;
                case "EnhancedDescription": chbDescriptionTrim512.Enabled = false; rbDescription2EnhancedDesc.Checked = true; break;
                case "Text1":
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                    {
                        chbDescriptionTrim512.Enabled = false;
                        cbDescription2userTextNum.Enabled = true;
                        rbDescription2UserText.Checked = true;
                        try
                        {
                            // Uses the same digit arithmetic as the category combo: "Text1" gives
                            // index 0 and "Text5" gives index 4.
                            cbDescription2userTextNum.SelectedIndex = (int)_XmlFeedSettings.DescriptionProperty[4] - 0x31;
                        }
                        catch { }
                        break;
                    }
                case "FullDescription": rbDescription2FullDescription.Checked = true; break;
                case "FullEnhancedDescription": rbDescription2FullEnhDescription.Checked = true; break;
                default: break;
            }

            // The check state depends only on whether "512" appears in the stored string,
            // whichever description source was matched. The enabled state comes from the switch
            // above.
            chbDescriptionTrim512.Checked = _XmlFeedSettings.DescriptionProperty.Contains("512");

        }

        /// <summary>
        /// Maps the title source onto the radio buttons. "MetaTitle" checks the caption radio
        /// button, and TextN enables the number combo. An unknown value leaves the radio buttons as
        /// they were, with the combo disabled at index 0.
        /// </summary>
        private void showTitleProperty()
        {
            cbName2userTextNum.Enabled = false; cbName2userTextNum.SelectedIndex = 0;

            switch (_XmlFeedSettings.TitleProperty)
            {
                case "MetaTitle": rbName2Caption.Checked = true; break;
                case "Name": rbName2Name.Checked = true; break;
                case "Text1":
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                    {
                        rbName2UserText.Checked = true;
                        cbName2userTextNum.Enabled = true;
                        // "Text4"[4] is '4', and subtracting 0x31 gives index 3. A failing
                        // assignment is ignored, and the index 0 set above remains.
                        try { cbName2userTextNum.SelectedIndex = (int)_XmlFeedSettings.TitleProperty[4] - 0x31; } catch { } break;
                    }
                default: break;
            }
        }


        /// <summary>
        /// A null priority means all parameters are used. The numeric box is still set to 1, so it
        /// holds a value if the user switches to the minimum-priority option. Otherwise the
        /// nullable value is converted to Decimal for the control.
        /// </summary>
        private void showParametersMinPriority()
        {
            if (_XmlFeedSettings.ParametersMinPriority == null)
            {
                rbParametersAll.Checked = true;
                numMinPriority.Value = 1;
            }
            else
            {
                rbParametersMinPriority.Checked = true;
                numMinPriority.Value = (Decimal)_XmlFeedSettings.ParametersMinPriority;
            }
        }

		private void showLevelInclude(XmlFeedSettings.EnumLevelInclude levelinclude, CheckBox checkBox, ComboBox combo)
		{
			// Index 0 is the last level and index 1 is the second level. NEVER unchecks the
			// box and disables the combo, but still resets it to 0, so it has a value when
			// re-enabled.
			switch(levelinclude)
			{
				case XmlFeedSettings.EnumLevelInclude.ALWAYS :
					checkBox.Checked = true;
					combo.SelectedIndex = 0;
					combo.Enabled = true;
					break;
				// IFMORE is also the fallback that LoadSettings uses for unrecognised stored text,
				// so such a value is shown as checked with index 1.
				case XmlFeedSettings.EnumLevelInclude.IFMORE :
					checkBox.Checked = true;
					combo.SelectedIndex = 1;
					combo.Enabled = true;
					break;
				case XmlFeedSettings.EnumLevelInclude.NEVER :
					checkBox.Checked = false;
					combo.SelectedIndex = 0;
					combo.Enabled = false;
					break;
				// A value outside the three handled members leaves the check box and combo
				// unchanged.
				default :break;
			}
		}
        #endregion
    }
}
