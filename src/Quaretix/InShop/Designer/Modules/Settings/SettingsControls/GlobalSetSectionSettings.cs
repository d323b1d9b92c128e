/*
 * A settings page (a WinForms UserControl) for global price rules and order numbering. The
 * constructor builds the designer controls and prepares a price calculator, the root level and a
 * manager role. It then captions the controls from the language manager, picks the starting tab
 * and applies the theme, with event handling switched off until the end. The ShowPayRules flag
 * selects which of two sections the page presents, and Description and Image read it each time
 * they are called. CheckOrderSettings checks the elements held by the order number constructor,
 * shows an error dialog for the first rule that fails, and returns whether the format is usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Modules;
using Label = System.Windows.Forms.Label;
using CheckBox = System.Windows.Forms.CheckBox;
using Button = System.Windows.Forms.Button;
using TextBox = System.Windows.Forms.TextBox;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{   
    //nepodarilo se precist fci s nejakym id, nastaveny custom field se ted necte => pridani atributu
    [TabID(900120)]
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        #region polozky
        
        /// <summary>
        /// Backs the read-only DataChanged property; nothing shown here sets it, so it stays false
        /// unless other members of the class change it.
        /// </summary>
        private bool dataChanged = false;
        /// <summary>
        /// Character limit kept as a constant; nothing shown here uses it.
        /// </summary>
        const int MAXCHARCOUNT = 30;
        const string DOCNUMPREV = "12345";
        const string CUSTNUMPREV = "00142";
        /// <summary>
        /// A .NET custom date format string that yields an eight-digit year, month and day with no
        /// separators.
        /// </summary>
        const string DATEFORMPREV = "yyyyMMdd";

        /// <summary>
        /// Chooses between the two sections this control can present; Description, Image and the
        /// constructor's tab choice all branch on it.
        /// </summary>
        bool _ShowPayRules = false;
        /// <summary>
        /// Starts false and is set to true only as the last step of the constructor, so it stays
        /// false while the designer code and localization fill in the controls.
        /// </summary>
        private bool enableEvents = false;
        
        private GlobalSettSection priceSettings;
        private GlobalSettSection orderSettings;
        private GlobalSettSection priceAdjustSection;

        /// <summary>
        /// Starts empty, holds one PriceAdjustSetting per string key, and is never reassigned.
        /// </summary>
        private Dictionary<string, PriceAdjustSetting> _priceAdjustSettingForCurrency = new Dictionary<string, PriceAdjustSetting>();
        private Country selectedCountry;
        private Discount buyingPriceDiscount;
        private Discount recommPriceDiscount;
        private Discount minBuyingPriceDiscount;
        private CalcPrice calcPrice;
        private Level level;
        private Role role;
        private OrderNumberConstructor orderNumberConstuctor;
        int draggedIndex;
        int lastIndex;
        private Hashtable orderNumberSettingsControls;
        private OrderStateMappings _orderStates;
        private bool _orderStatesChanged = false;
        private InShop.LayoutModule.LayoutModule layoutModule;
        private TagGroups _mailSetting;
        private bool _isPriceAdjustPopup = false;
        private bool _isPriceAdjustPopupWhenMouseDown = false;
        
        #endregion polozky

        #region ovladaci prvky

        /// <summary>
        /// Designer-managed container for components that need disposing along with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TabControl tGlobalSetSectionSettings;
        private TabPage tPriceSettings;
        private TabPage tOrderSettings;
        private Label lDefaultCountry;
        private CheckBox cbUsingBuyingPrice;
        private AVLabeledEdit leBuingPriceMargin;
        private CheckBox cbUsingRecommendedPrice;
        private AVLabeledEdit leRecommendedPriceMargin;
        private Button bDefaultCountry;
        private TextBox tbDefaultCountry;
        private Label lPriceRoundingType;
        private Label lComponentDiscountApplyWay;
        private ComboBox cmbPriceRoundingType;
        private ComboBox cmbComponentDiscountApplyWay;
        private Panel pDefaultDPHCountry;
        private AVGradientPanel gpDefaultDPHCountry;
        private Panel pMargins;
        private AVGradientPanel gpMargins;
        private Panel pRounding;
        private AVGradientPanel gpRounding;
        private AVLabeledEdit leExpirationTime;
        private Panel pGeneralSettings;
        private AVGradientPanel gpGeneralSettings;
        private Panel pDocumentNumber;
        private AVGradientPanel gpDocumentNumber;
        private ComboBox cmbOrderRoundingMask;
        private Label lOrderRoundingMask;
        private ComboBox cmbPriceRoundingMask;
        private Label lPriceRoundingMask;
        private Label lPriceRoundingPreview;
        private Label lOrderRoundingPreview;
        private AVLabeledEdit leMinBuyingPriceMargin;
        private CheckBox cbCheckPriceVersusBuying;
        private ComboBox cmbOrderRoundingType;
        private Label lOrderRoundingType;
        private Panel pnlPreorders;
        private CheckBox chbPreOrderNotInStore;
        private Label label2;
        private AVGradientPanel pcPreOrder;
        private CheckBox chbPreOrderPreparing;
        private DoubleBufferedListBox lbOrderNumber;
        private ToolStrip toolStrip1;
        private Label lblPreview;
        private RichTextBox tbPreview;
        private Label lblMask;
        private Label lblSettings;
        private Panel pnlSettings;
        private ToolStripDropDownButton btnAdd;
        private ToolStripLabel lblIntoOrder;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnDelete;
        private ImageList ilImages;
        private ToolStripMenuItem btnUserText;
        private ToolStripMenuItem btnDateTime;
        private ToolStripMenuItem btnCustomerNumber;
        private ToolStripMenuItem btnOrderNumber;
        private Panel pnlSettingsInnerPanel;
        private CheckBox chbPriceGroup;
        private CheckBox chbIndividualPrice;
        private Label leDiscountWay;
        private Label leSpDiscountWay;
        private ComboBox cbDiscountWay;
        private ComboBox cbSpDiscountWay;
        private CheckBox chbPaymentFreeByDelivery;
        private Panel pnlCustomFields;
        private Label label1;
        private AVGradientPanel avGradientPanel1;
        private OrderedProductOwnFieldSetting ownField3;
        private OrderedProductOwnFieldSetting ownField2;
        private OrderedProductOwnFieldSetting ownField1;
        private Panel pAmountPrices;
        private ComboBox cbAmountLimit;
        private Label lAmountLimit;
        private CheckBox chbAmountPricesEnabled;
        private Label label3;
        private ComboBox cbAplyDiscountOnAmountPrices;
        private Label lAplyDiscountOnAmountPrices;
        private AVGradientPanel pAmountPricesLabel;
        private Panel pnlOrderStates;
        private DataGridView dgOrderStates;
        private DataGridViewTextBoxColumn colOrderState;
        private DataGridViewCheckBoxColumn colSendInfo;
        private DataGridViewButtonColumn colEditOrderState;
        private AVGradientPanel avGradientPanel2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private ToolStrip toolStrip2;
        private ToolStripButton tsBtnAddOrderState;
        private ToolStripButton tsBtnDeleteOrderState;
        private Panel pnlInternational;
        private CheckBox chkAllowNoVatToRegisteredInEU;
        private CheckBox chkNoVATOutsideEU;
        private AVGradientPanel pInternationalLabel;
        private Label lblInternationalVATMode;
        private ComboBox cbInternationalVATMode;
        private CheckBox chkUseDefCountryVATForPrice;
        private ComboBox cbRecalcPriceWithDefCountry;
        private Label lblRecalcPricesRemark;
        private ComboBox cbVATRegistrationVerificationLevel;
        private CheckBox chkNoOnlinePaymentWithoutVATInEU;
        private CheckBox chkNoOnlinePaymentWithoutVATLocal;
        private CheckBox chkIAmTaxPayer;
        private Label lblVATRegistrationVerificationLevel;
        private CheckBox chkCheckCountryByIP;
        private PKHoverButton btnShowPriceAdjustCurrencies;
        private Label lblPriceAdjustSetting;
        private Label lblPriceAdjustLabel;
        private AVGradientPanel pnlAdjustPriceCurrencies;
        private AVCheckedListBox cblAdjustPriceCurrencies;
        private Button btnEditPriceAdjustSetting;
        private Panel pActionPrices;
        private CheckBox chkUseActionDiscountLimitOnActionPrice;
        private Label lblActionPricesRecalc;
        private RadioButton rbActionPriceRecalcDisabled;
        private RadioButton rbActionPriceRecalcEnabled;
        private AVGradientPanel pActionPricesLabel;
        private CheckBox chkActionPriceRecalcOnlyWithoutActionDiscount;

        #endregion ovladaci prvky

        /// <summary>
        /// ctor
        /// </summary>
        public GlobalSetSectionSettings()
        {
            // Cleared again before InitializeComponent, so the flag is already false while the
            // designer code sets initial control values.
            enableEvents = false;
            InitializeComponent();
            DoubleBuffered = true;
            // The calculator uses the business core and the currency of its active language; the
            // null argument is cast to CountryVATRate to pick the constructor overload that takes
            // a VAT rate, and none is given here.
            calcPrice = new CalcPrice(InstanceInfo.Infrastructure.BusinessCore,
                InstanceInfo.Infrastructure.BusinessCore.ActiveLanguage.Currency, (CountryVATRate)null);
            // Root level and the ManagerOverall role are fetched once here and kept in fields for
            // the life of the control.
            level = InstanceInfo.Infrastructure.BusinessCore.GetLevelRoot();
            role = InstanceInfo.Infrastructure.BusinessCore.GetRole(EnumRole.ManagerOverall);

            // The starting tab depends on the value _ShowPayRules has while the constructor runs:
            // the price tab when it is true, the order tab otherwise.
            if(_ShowPayRules)
                tGlobalSetSectionSettings.SelectedTab = tPriceSettings;
            else
                tGlobalSetSectionSettings.SelectedTab = tOrderSettings;
            // First localization pass; it runs again after ThemeForm further down.
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);       
            //zalozka 1
            tPriceSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1618);
            // Each caption below is looked up by a numeric string id in the language manager and
            // set explicitly, on top of the generic LocalizeControl pass.
            tOrderSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1619);
            lDefaultCountry.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1620);
            cbUsingBuyingPrice.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1621);
            cbUsingRecommendedPrice.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1622);
            leBuingPriceMargin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1623);
            leRecommendedPriceMargin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1624);
            bDefaultCountry.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1625);
            gpDefaultDPHCountry.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1626);
            gpRounding.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1628);
            gpMargins.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1627);
            lPriceRoundingType.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1629);
            lOrderRoundingType.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1656);
            lPriceRoundingMask.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1630);
            lOrderRoundingMask.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1640);
            lComponentDiscountApplyWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1631);
            gpDocumentNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1632);
            gpGeneralSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1638);
            leExpirationTime.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1639);
            leMinBuyingPriceMargin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1645);
            cbCheckPriceVersusBuying.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1649);
            pcPreOrder.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1730);
            chbPreOrderNotInStore.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1731);
            chbPreOrderPreparing.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1732);
            chbPaymentFreeByDelivery.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3915);


            //nastaveni barev
            if (ThemeColorManager.GetActiveTheme() != ThemeColorManager.XPTheme.Default)
            {
                // Under any theme other than Default, these five panels get a transparent
                // background, so the parent's background shows through them.
                pGeneralSettings.BackColor = pDocumentNumber.BackColor = pRounding.BackColor = pMargins.BackColor = pDefaultDPHCountry.BackColor = Color.Transparent;
            }
            //zalozka 2
            btnAdd.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1928);
            lblIntoOrder.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1929);
            btnDelete.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1930);
            lblMask.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1931);
            lblPreview.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1933);
            lblSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1932);
            btnUserText.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1934);
            btnDateTime.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1935);
            btnCustomerNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1936);
            btnOrderNumber.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(1937);
            chbIndividualPrice.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2215);
            chbPriceGroup.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2216);
            leDiscountWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2217);
            // Items are appended in a fixed order, so each text's index in the combo depends on
            // this sequence, and reordering these lines changes which index each text has.
            cbDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2218));
            cbDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2223));
            cbDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2219));
            leSpDiscountWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2220);
            cbSpDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2221));
            cbSpDiscountWay.Items.Add(InstanceInfo.Infrastructure.LanguageManager.GetString(2222));

            //nastaveni barev
            ThemeColorManager.ThemeForm(this);
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this); //musi se lokalizovat pod nastavenim barev

            cblAdjustPriceCurrencies.CheckOnDoubleClick = false;
            // Hooks the item measuring of the currency list so each row gets room for the edit
            // button.
            cblAdjustPriceCurrencies.MeasureItem += new MeasureItemEventHandler(cblAdjustPriceCurrencies_MeasureItem);
            
            // Set true only here, after all setup, theming and localization are done.
            enableEvents = true;
        }

        #region MeasureItem

        /// <summary>
        /// Widens every measured row of the currency list by the edit button's width plus a 4-pixel
        /// gap; for example, a 75-pixel button adds 79 pixels to each row.
        /// </summary>
        private void cblAdjustPriceCurrencies_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemWidth += btnEditPriceAdjustSetting.Width + 4;
        }

        #endregion

        #region interface

        /// <summary>
        /// popis
        /// </summary>
        public string Description
        {
            // The description comes from string id 2233 when the page shows price rules and 2232
            // otherwise, and is read on every call.
            get
            {
                if (_ShowPayRules)
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(2233);
                else
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(2232);

            }
        }

        /// <summary>
        /// vraci obrazek sekce
        /// </summary>
        public System.Drawing.Image Image
        {
            get
            {
                // Picks the header image by the same flag as Description: the price rules image
                // when set, the order numbering image otherwise.
                if (_ShowPayRules)
                    return Properties.Resources.pravidla_vypoctu_cen_nadpis;
                else
                    return Properties.Resources.cislovani_objednavek_nadpis;
            }
        }

        /// <summary>
        /// pokud doslo k nejakym zmenam, dataChanged se nastavi na true
        /// </summary>
        public bool DataChanged
        {
            get
            {
                // Returns the stored flag as it is; reading it does not reset it.
                return dataChanged;
            }
        }

        /// <summary>
        /// event ktery rika, ze se nacetla data z databaze
        /// </summary>
        public event DataChangedEventHandler DataChangedEvent;

        /// <summary>
        /// event pro ulozeni textu
        /// </summary>
        public event SaveTextEventHandler SaveTextEvent;

        /// <summary>
        /// vypis typu pro snychronizaci
        /// </summary>
        public string SyncType
        {
            get
            {
                // Delegates to getSyncType, which returns the same code whichever section is
                // shown.
                return getSyncType();
            }
        }

        /// <summary>
        /// Vrací kód, který určuje v kterém syncu ma byt sekce vypublikovana
        /// </summary>
        /// <returns>Kód syncu</returns>
        private string getSyncType()
        {
            // Always the constant "WEBCONFIG", so both sections of this control belong to the same
            // sync.
            return "WEBCONFIG";
        }

        #endregion interface

        /// <summary>
        /// zobrazit pravidla vypoctu cen
        /// </summary>
        public bool ShowPayRules
        {
            // Returns the stored flag unchanged.
            get
            {
                return _ShowPayRules;
            }
            set
            {
                // Only stores the flag; it does not switch the selected tab or refresh any
                // captions, while Description and Image pick up the new value on their next read.
                _ShowPayRules = value;
            }
        }

        /// <summary>
        /// zkontroluje validitu nastavení pro daný formát čísla objednávky
        /// </summary>
        /// <returns>true kdykoli pokud zadaný formát obsahuje minimální nastavení vyžadované dle vybraného formátu
        /// false v ostatním pripadě</returns>
        private bool CheckOrderSettings()
        {
            // Expects orderNumberConstuctor to be set before it is called; the first pass finds
            // the first element whose type is OrderNumber, and that element decides which
            // numbering rule applies.
            OrderNumberOrderNumber currentOrderNumber = null;
            foreach (IOrderNumberElement element in orderNumberConstuctor.Elements)
            {
                IOrderNumberElement cE = element as IOrderNumberElement;
                if (cE.ElementType == OrderNumberElementType.OrderNumber)
                {
                    // If an element reports the OrderNumber type but is not an
                    // OrderNumberOrderNumber, the as-cast gives null and the check below reports
                    // the order number as missing.
                    currentOrderNumber = cE as OrderNumberOrderNumber;
                    // Stops at the first match, so any further OrderNumber elements are ignored.
                    break;
                }
            }
            //musi se zadat cislo
            if (currentOrderNumber == null)
            {
                // No order number element at all: shows an error with title 1959 and text 1960,
                // then returns false.
                StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1959), InstanceInfo.Infrastructure.LanguageManager.GetString(1960), MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
                return false;
            }
            //pokud se jedna o sekvecni cislovani, musi v masce byt obsazeno aespon cislo
            if (currentOrderNumber.OrderNumberType == OrderNumberType.Sequence)
            {
                // Sequence numbering needs a Number element somewhere in the mask; the OrderNumber
                // element itself does not count, because its type is OrderNumber. For example,
                // elements OrderNumber(Sequence) and Number pass, but OrderNumber(Sequence) alone
                // fails.
                bool isNumbered = false;
                foreach (IOrderNumberElement element in orderNumberConstuctor.Elements)
                {
                    IOrderNumberElement cE = element as IOrderNumberElement;
                    if (cE.ElementType == OrderNumberElementType.Number)
                    {
                        isNumbered = true;
                        break;
                    }
                }
                if (!isNumbered)
                {
                    // No Number element in a sequence mask: shows the error with text 1961 and
                    // returns false, leaving the caller to handle the failure.
                    StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1959), InstanceInfo.Infrastructure.LanguageManager.GetString(1961), MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
                    return false;
                }
            }
            //pokud se jedna o nahodne cislovani, musi v masce byt obsazeno aespon nahodne cislo
            else if (currentOrderNumber.OrderNumberType == OrderNumberType.Random)
            {
                // Random numbering has the same kind of requirement, but the mask must contain a
                // Random element instead of a Number element.
                bool isNomberedRandom = false;
                foreach (IOrderNumberElement element in orderNumberConstuctor.Elements)
                {
                    IOrderNumberElement cE = element as IOrderNumberElement;
                    if (cE.ElementType == (OrderNumberElementType.Random))
                    {
                        isNomberedRandom = true;
                        break;
                    }
                }
                if (!isNomberedRandom)
                {
                    // No Random element in a random mask: shows the error with text 1962 and
                    // returns false.
                    StandardHTMLDialog.Show(InstanceInfo.Infrastructure.LanguageManager.GetString(1959), InstanceInfo.Infrastructure.LanguageManager.GetString(1962), MessageBoxButtons.OK, MessageBoxIcon.Error, InstanceInfo.Infrastructure.LanguageManager);
                    return false;
                }
            }
            // Reached when the element the rule needs is present, or when the order number type is
            // neither Sequence nor Random; those other types only need the OrderNumber element
            // found in the first pass.
            return true;
        }
    }
}
