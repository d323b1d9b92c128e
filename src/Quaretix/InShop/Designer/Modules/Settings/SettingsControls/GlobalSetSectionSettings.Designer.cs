using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls {
  public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges {
        /// <summary>
        /// Designer-generated layout; each panel suspends layout before children are added and
        /// resumes afterwards, so editing this by hand can desync the form designer.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalSetSectionSettings));
            this.tGlobalSetSectionSettings = new System.Windows.Forms.TabControl();
            this.tPriceSettings = new System.Windows.Forms.TabPage();
            this.pActionPrices = new System.Windows.Forms.Panel();
            this.chkActionPriceRecalcOnlyWithoutActionDiscount = new System.Windows.Forms.CheckBox();
            this.chkUseActionDiscountLimitOnActionPrice = new System.Windows.Forms.CheckBox();
            this.lblActionPricesRecalc = new System.Windows.Forms.Label();
            this.rbActionPriceRecalcDisabled = new System.Windows.Forms.RadioButton();
            this.rbActionPriceRecalcEnabled = new System.Windows.Forms.RadioButton();
            this.pActionPricesLabel = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pnlInternational = new System.Windows.Forms.Panel();
            this.lblVATRegistrationVerificationLevel = new System.Windows.Forms.Label();
            this.chkCheckCountryByIP = new System.Windows.Forms.CheckBox();
            this.chkNoOnlinePaymentWithoutVATLocal = new System.Windows.Forms.CheckBox();
            this.chkNoOnlinePaymentWithoutVATInEU = new System.Windows.Forms.CheckBox();
            this.chkUseDefCountryVATForPrice = new System.Windows.Forms.CheckBox();
            this.chkAllowNoVatToRegisteredInEU = new System.Windows.Forms.CheckBox();
            this.chkNoVATOutsideEU = new System.Windows.Forms.CheckBox();
            this.lblRecalcPricesRemark = new System.Windows.Forms.Label();
            this.pInternationalLabel = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.lblInternationalVATMode = new System.Windows.Forms.Label();
            this.cbRecalcPriceWithDefCountry = new System.Windows.Forms.ComboBox();
            this.cbVATRegistrationVerificationLevel = new System.Windows.Forms.ComboBox();
            this.cbInternationalVATMode = new System.Windows.Forms.ComboBox();
            this.pAmountPrices = new System.Windows.Forms.Panel();
            this.cbAmountLimit = new System.Windows.Forms.ComboBox();
            this.lAmountLimit = new System.Windows.Forms.Label();
            this.chbAmountPricesEnabled = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbAplyDiscountOnAmountPrices = new System.Windows.Forms.ComboBox();
            this.lAplyDiscountOnAmountPrices = new System.Windows.Forms.Label();
            this.pAmountPricesLabel = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pMargins = new System.Windows.Forms.Panel();
            this.pnlAdjustPriceCurrencies = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.btnEditPriceAdjustSetting = new System.Windows.Forms.Button();
            this.cblAdjustPriceCurrencies = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
            this.cbDiscountWay = new System.Windows.Forms.ComboBox();
            this.cbSpDiscountWay = new System.Windows.Forms.ComboBox();
            this.leSpDiscountWay = new System.Windows.Forms.Label();
            this.leDiscountWay = new System.Windows.Forms.Label();
            this.chbPriceGroup = new System.Windows.Forms.CheckBox();
            this.chbIndividualPrice = new System.Windows.Forms.CheckBox();
            this.cbCheckPriceVersusBuying = new System.Windows.Forms.CheckBox();
            this.leMinBuyingPriceMargin = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.gpMargins = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.cbUsingBuyingPrice = new System.Windows.Forms.CheckBox();
            this.leBuingPriceMargin = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.cmbComponentDiscountApplyWay = new System.Windows.Forms.ComboBox();
            this.cbUsingRecommendedPrice = new System.Windows.Forms.CheckBox();
            this.leRecommendedPriceMargin = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lComponentDiscountApplyWay = new System.Windows.Forms.Label();
            this.pRounding = new System.Windows.Forms.Panel();
            this.btnShowPriceAdjustCurrencies = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.lPriceRoundingPreview = new System.Windows.Forms.Label();
            this.cmbPriceRoundingMask = new System.Windows.Forms.ComboBox();
            this.lblPriceAdjustSetting = new System.Windows.Forms.Label();
            this.lblPriceAdjustLabel = new System.Windows.Forms.Label();
            this.lPriceRoundingMask = new System.Windows.Forms.Label();
            this.gpRounding = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.lPriceRoundingType = new System.Windows.Forms.Label();
            this.cmbPriceRoundingType = new System.Windows.Forms.ComboBox();
            this.pDefaultDPHCountry = new System.Windows.Forms.Panel();
            this.chkIAmTaxPayer = new System.Windows.Forms.CheckBox();
            this.gpDefaultDPHCountry = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.tbDefaultCountry = new System.Windows.Forms.TextBox();
            this.lDefaultCountry = new System.Windows.Forms.Label();
            this.bDefaultCountry = new System.Windows.Forms.Button();
            this.tOrderSettings = new System.Windows.Forms.TabPage();
            this.pnlCustomFields = new System.Windows.Forms.Panel();
            this.ownField3 = new Quaretix.InShop.Designer.Modules.Settings.SettingsControls.OrderedProductOwnFieldSetting();
            this.ownField2 = new Quaretix.InShop.Designer.Modules.Settings.SettingsControls.OrderedProductOwnFieldSetting();
            this.ownField1 = new Quaretix.InShop.Designer.Modules.Settings.SettingsControls.OrderedProductOwnFieldSetting();
            this.label1 = new System.Windows.Forms.Label();
            this.avGradientPanel1 = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pnlPreorders = new System.Windows.Forms.Panel();
            this.chbPreOrderPreparing = new System.Windows.Forms.CheckBox();
            this.chbPreOrderNotInStore = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pcPreOrder = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pnlOrderStates = new System.Windows.Forms.Panel();
            this.dgOrderStates = new System.Windows.Forms.DataGridView();
            this.colOrderState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSendInfo = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colEditOrderState = new System.Windows.Forms.DataGridViewButtonColumn();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsBtnAddOrderState = new System.Windows.Forms.ToolStripButton();
            this.tsBtnDeleteOrderState = new System.Windows.Forms.ToolStripButton();
            this.avGradientPanel2 = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pGeneralSettings = new System.Windows.Forms.Panel();
            this.chbPaymentFreeByDelivery = new System.Windows.Forms.CheckBox();
            this.cmbOrderRoundingType = new System.Windows.Forms.ComboBox();
            this.lOrderRoundingType = new System.Windows.Forms.Label();
            this.lOrderRoundingPreview = new System.Windows.Forms.Label();
            this.cmbOrderRoundingMask = new System.Windows.Forms.ComboBox();
            this.lOrderRoundingMask = new System.Windows.Forms.Label();
            this.leExpirationTime = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.gpGeneralSettings = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pDocumentNumber = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAdd = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnUserText = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDateTime = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCustomerNumber = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOrderNumber = new System.Windows.Forms.ToolStripMenuItem();
            this.lblIntoOrder = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.pnlSettings = new System.Windows.Forms.Panel();
            this.pnlSettingsInnerPanel = new System.Windows.Forms.Panel();
            this.tbPreview = new System.Windows.Forms.RichTextBox();
            this.lbOrderNumber = new Quaretix.InShop.Designer.GUI.Components.DoubleBufferedListBox();
            this.lblSettings = new System.Windows.Forms.Label();
            this.lblPreview = new System.Windows.Forms.Label();
            this.lblMask = new System.Windows.Forms.Label();
            this.gpDocumentNumber = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tGlobalSetSectionSettings.SuspendLayout();
            this.tPriceSettings.SuspendLayout();
            this.pActionPrices.SuspendLayout();
            this.pnlInternational.SuspendLayout();
            this.pAmountPrices.SuspendLayout();
            this.pMargins.SuspendLayout();
            this.pnlAdjustPriceCurrencies.SuspendLayout();
            this.pRounding.SuspendLayout();
            this.pDefaultDPHCountry.SuspendLayout();
            this.tOrderSettings.SuspendLayout();
            this.pnlCustomFields.SuspendLayout();
            this.pnlPreorders.SuspendLayout();
            this.pnlOrderStates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgOrderStates)).BeginInit();
            this.toolStrip2.SuspendLayout();
            this.pGeneralSettings.SuspendLayout();
            this.pDocumentNumber.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // tGlobalSetSectionSettings
            // 
            this.tGlobalSetSectionSettings.Controls.Add(this.tPriceSettings);
            this.tGlobalSetSectionSettings.Controls.Add(this.tOrderSettings);
            this.tGlobalSetSectionSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tGlobalSetSectionSettings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tGlobalSetSectionSettings.Location = new System.Drawing.Point(15, 0);
            this.tGlobalSetSectionSettings.Name = "tGlobalSetSectionSettings";
            this.tGlobalSetSectionSettings.SelectedIndex = 0;
            this.tGlobalSetSectionSettings.Size = new System.Drawing.Size(665, 902);
            this.tGlobalSetSectionSettings.TabIndex = 0;
            this.tGlobalSetSectionSettings.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // tPriceSettings
            // 
            this.tPriceSettings.AutoScroll = true;
            this.tPriceSettings.BackColor = System.Drawing.SystemColors.Window;
            this.tPriceSettings.Controls.Add(this.pActionPrices);
            this.tPriceSettings.Controls.Add(this.pnlInternational);
            this.tPriceSettings.Controls.Add(this.pAmountPrices);
            this.tPriceSettings.Controls.Add(this.pMargins);
            this.tPriceSettings.Controls.Add(this.pRounding);
            this.tPriceSettings.Controls.Add(this.pDefaultDPHCountry);
            this.tPriceSettings.Location = new System.Drawing.Point(4, 22);
            this.tPriceSettings.Name = "tPriceSettings";
            this.tPriceSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tPriceSettings.Size = new System.Drawing.Size(657, 876);
            this.tPriceSettings.TabIndex = 0;
            this.tPriceSettings.Text = "Vypocet ceny";
            // 
            // pActionPrices
            // 
            this.pActionPrices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pActionPrices.BackColor = System.Drawing.Color.Transparent;
            this.pActionPrices.Controls.Add(this.chkActionPriceRecalcOnlyWithoutActionDiscount);
            this.pActionPrices.Controls.Add(this.chkUseActionDiscountLimitOnActionPrice);
            this.pActionPrices.Controls.Add(this.lblActionPricesRecalc);
            this.pActionPrices.Controls.Add(this.rbActionPriceRecalcDisabled);
            this.pActionPrices.Controls.Add(this.rbActionPriceRecalcEnabled);
            this.pActionPrices.Controls.Add(this.pActionPricesLabel);
            this.pActionPrices.Location = new System.Drawing.Point(6, 600);
            this.pActionPrices.Name = "pActionPrices";
            this.pActionPrices.Size = new System.Drawing.Size(2440, 128);
            this.pActionPrices.TabIndex = 21;
            // 
            // chkActionPriceRecalcOnlyWithoutActionDiscount
            // 
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.AutoSize = true;
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.Location = new System.Drawing.Point(415, 52);
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.Name = "chkActionPriceRecalcOnlyWithoutActionDiscount";
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.Size = new System.Drawing.Size(213, 17);
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.TabIndex = 4;
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.Text = "jen u výrobků, které nemají akční slevu";
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.UseVisualStyleBackColor = true;
            this.chkActionPriceRecalcOnlyWithoutActionDiscount.CheckedChanged += new System.EventHandler(this.chkActionPriceRecalcOnlyWithoutActionDiscount_CheckedChanged);
            // 
            // chkUseActionDiscountLimitOnActionPrice
            // 
            this.chkUseActionDiscountLimitOnActionPrice.AutoSize = true;
            this.chkUseActionDiscountLimitOnActionPrice.Location = new System.Drawing.Point(27, 108);
            this.chkUseActionDiscountLimitOnActionPrice.Name = "chkUseActionDiscountLimitOnActionPrice";
            this.chkUseActionDiscountLimitOnActionPrice.Size = new System.Drawing.Size(282, 17);
            this.chkUseActionDiscountLimitOnActionPrice.TabIndex = 3;
            this.chkUseActionDiscountLimitOnActionPrice.Text = "Omezit platnost akční ceny podle platnosti akční slevy";
            this.chkUseActionDiscountLimitOnActionPrice.UseVisualStyleBackColor = true;
            this.chkUseActionDiscountLimitOnActionPrice.CheckedChanged += new System.EventHandler(this.chkUseActionDiscountLimitOnActionPrice_CheckedChanged);
            // 
            // lblActionPricesRecalc
            // 
            this.lblActionPricesRecalc.AutoSize = true;
            this.lblActionPricesRecalc.Location = new System.Drawing.Point(21, 33);
            this.lblActionPricesRecalc.Name = "lblActionPricesRecalc";
            this.lblActionPricesRecalc.Size = new System.Drawing.Size(222, 13);
            this.lblActionPricesRecalc.TabIndex = 2;
            this.lblActionPricesRecalc.Text = "Přepočet cen z akčního ceníku pro jiné měny:";
            // 
            // rbActionPriceRecalcDisabled
            // 
            this.rbActionPriceRecalcDisabled.AutoSize = true;
            this.rbActionPriceRecalcDisabled.Location = new System.Drawing.Point(37, 74);
            this.rbActionPriceRecalcDisabled.Name = "rbActionPriceRecalcDisabled";
            this.rbActionPriceRecalcDisabled.Size = new System.Drawing.Size(349, 17);
            this.rbActionPriceRecalcDisabled.TabIndex = 1;
            this.rbActionPriceRecalcDisabled.TabStop = true;
            this.rbActionPriceRecalcDisabled.Text = "Zakázáno - akční cena se použije jen pro měny, pro které je zadaná";
            this.rbActionPriceRecalcDisabled.UseVisualStyleBackColor = true;
            this.rbActionPriceRecalcDisabled.CheckedChanged += new System.EventHandler(this.rbActionPriceRecalcDisabled_CheckedChanged);
            // 
            // rbActionPriceRecalcEnabled
            // 
            this.rbActionPriceRecalcEnabled.AutoSize = true;
            this.rbActionPriceRecalcEnabled.Location = new System.Drawing.Point(37, 51);
            this.rbActionPriceRecalcEnabled.Name = "rbActionPriceRecalcEnabled";
            this.rbActionPriceRecalcEnabled.Size = new System.Drawing.Size(357, 17);
            this.rbActionPriceRecalcEnabled.TabIndex = 1;
            this.rbActionPriceRecalcEnabled.TabStop = true;
            this.rbActionPriceRecalcEnabled.Text = "Povoleno - akční cena se použije i pro měny, pro které nejsou zadané";
            this.rbActionPriceRecalcEnabled.UseVisualStyleBackColor = true;
            this.rbActionPriceRecalcEnabled.CheckedChanged += new System.EventHandler(this.rbActionPriceRecalcEnabled_CheckedChanged);
            // 
            // pActionPricesLabel
            // 
            this.pActionPricesLabel.BackColor = System.Drawing.Color.Transparent;
            this.pActionPricesLabel.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.pActionPricesLabel.BackgroundImageEnabled = false;
            this.pActionPricesLabel.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.pActionPricesLabel.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.pActionPricesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.pActionPricesLabel.DoubleBufferedEnabled = true;
            this.pActionPricesLabel.DrawBottomLine = false;
            this.pActionPricesLabel.DrawGradient = true;
            this.pActionPricesLabel.DrawLeftLine = false;
            this.pActionPricesLabel.DrawRightLine = false;
            this.pActionPricesLabel.DrawTopLine = false;
            this.pActionPricesLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.pActionPricesLabel.FrameBottomColor = System.Drawing.Color.Gray;
            this.pActionPricesLabel.FrameLeftColor = System.Drawing.Color.Gray;
            this.pActionPricesLabel.FrameRightColor = System.Drawing.Color.Gray;
            this.pActionPricesLabel.FrameTopColor = System.Drawing.Color.Gray;
            this.pActionPricesLabel.GradientAngle = 0F;
            this.pActionPricesLabel.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.pActionPricesLabel.Image = null;
            this.pActionPricesLabel.ImageXPos = 1;
            this.pActionPricesLabel.ImageYPos = 0;
            this.pActionPricesLabel.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pActionPricesLabel.Location = new System.Drawing.Point(0, 0);
            this.pActionPricesLabel.Name = "pActionPricesLabel";
            this.pActionPricesLabel.Resizable = false;
            this.pActionPricesLabel.Size = new System.Drawing.Size(2440, 18);
            this.pActionPricesLabel.TabIndex = 0;
            this.pActionPricesLabel.Text = "Akční ceny";
            this.pActionPricesLabel.TextMargin = new System.Windows.Forms.Padding(0);
            this.pActionPricesLabel.ThemesEnabled = true;
            this.pActionPricesLabel.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pnlInternational
            // 
            this.pnlInternational.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlInternational.BackColor = System.Drawing.Color.Transparent;
            this.pnlInternational.Controls.Add(this.lblVATRegistrationVerificationLevel);
            this.pnlInternational.Controls.Add(this.chkCheckCountryByIP);
            this.pnlInternational.Controls.Add(this.chkNoOnlinePaymentWithoutVATLocal);
            this.pnlInternational.Controls.Add(this.chkNoOnlinePaymentWithoutVATInEU);
            this.pnlInternational.Controls.Add(this.chkUseDefCountryVATForPrice);
            this.pnlInternational.Controls.Add(this.chkAllowNoVatToRegisteredInEU);
            this.pnlInternational.Controls.Add(this.chkNoVATOutsideEU);
            this.pnlInternational.Controls.Add(this.lblRecalcPricesRemark);
            this.pnlInternational.Controls.Add(this.pInternationalLabel);
            this.pnlInternational.Controls.Add(this.lblInternationalVATMode);
            this.pnlInternational.Controls.Add(this.cbRecalcPriceWithDefCountry);
            this.pnlInternational.Controls.Add(this.cbVATRegistrationVerificationLevel);
            this.pnlInternational.Controls.Add(this.cbInternationalVATMode);
            this.pnlInternational.Location = new System.Drawing.Point(6, 745);
            this.pnlInternational.Name = "pnlInternational";
            this.pnlInternational.Size = new System.Drawing.Size(2440, 265);
            this.pnlInternational.TabIndex = 21;
            // 
            // lblVATRegistrationVerificationLevel
            // 
            this.lblVATRegistrationVerificationLevel.AutoSize = true;
            this.lblVATRegistrationVerificationLevel.Location = new System.Drawing.Point(49, 104);
            this.lblVATRegistrationVerificationLevel.Name = "lblVATRegistrationVerificationLevel";
            this.lblVATRegistrationVerificationLevel.Size = new System.Drawing.Size(174, 13);
            this.lblVATRegistrationVerificationLevel.TabIndex = 20;
            this.lblVATRegistrationVerificationLevel.Text = "Požadovaný způsob ověření plátce";
            // 
            // chkCheckCountryByIP
            // 
            this.chkCheckCountryByIP.AutoSize = true;
            this.chkCheckCountryByIP.Location = new System.Drawing.Point(24, 241);
            this.chkCheckCountryByIP.Name = "chkCheckCountryByIP";
            this.chkCheckCountryByIP.Size = new System.Drawing.Size(245, 17);
            this.chkCheckCountryByIP.TabIndex = 19;
            this.chkCheckCountryByIP.Text = "Vždy zjišťovat zemi zákazníka podle IP adresy";
            this.chkCheckCountryByIP.UseVisualStyleBackColor = true;
            this.chkCheckCountryByIP.CheckedChanged += new System.EventHandler(this.chkNoOnlinePaymentWithoutVATLocal_CheckedChanged);
            // 
            // chkNoOnlinePaymentWithoutVATLocal
            // 
            this.chkNoOnlinePaymentWithoutVATLocal.AutoSize = true;
            this.chkNoOnlinePaymentWithoutVATLocal.Location = new System.Drawing.Point(24, 212);
            this.chkNoOnlinePaymentWithoutVATLocal.Name = "chkNoOnlinePaymentWithoutVATLocal";
            this.chkNoOnlinePaymentWithoutVATLocal.Size = new System.Drawing.Size(343, 17);
            this.chkNoOnlinePaymentWithoutVATLocal.TabIndex = 19;
            this.chkNoOnlinePaymentWithoutVATLocal.Text = "Neumožnit vnitrostátní objednávky bez DPH platit online metodami";
            this.chkNoOnlinePaymentWithoutVATLocal.UseVisualStyleBackColor = true;
            this.chkNoOnlinePaymentWithoutVATLocal.CheckedChanged += new System.EventHandler(this.chkNoOnlinePaymentWithoutVATLocal_CheckedChanged);
            // 
            // chkNoOnlinePaymentWithoutVATInEU
            // 
            this.chkNoOnlinePaymentWithoutVATInEU.AutoSize = true;
            this.chkNoOnlinePaymentWithoutVATInEU.Location = new System.Drawing.Point(24, 189);
            this.chkNoOnlinePaymentWithoutVATInEU.Name = "chkNoOnlinePaymentWithoutVATInEU";
            this.chkNoOnlinePaymentWithoutVATInEU.Size = new System.Drawing.Size(338, 17);
            this.chkNoOnlinePaymentWithoutVATInEU.TabIndex = 18;
            this.chkNoOnlinePaymentWithoutVATInEU.Text = "Neumožnit objednávky bez DPH v rámci EU platit online metodami";
            this.chkNoOnlinePaymentWithoutVATInEU.UseVisualStyleBackColor = true;
            this.chkNoOnlinePaymentWithoutVATInEU.CheckedChanged += new System.EventHandler(this.chkNoOnlinePaymentWithoutVATInEU_CheckedChanged);
            // 
            // chkUseDefCountryVATForPrice
            // 
            this.chkUseDefCountryVATForPrice.AutoSize = true;
            this.chkUseDefCountryVATForPrice.Location = new System.Drawing.Point(24, 127);
            this.chkUseDefCountryVATForPrice.Name = "chkUseDefCountryVATForPrice";
            this.chkUseDefCountryVATForPrice.Size = new System.Drawing.Size(116, 17);
            this.chkUseDefCountryVATForPrice.TabIndex = 14;
            this.chkUseDefCountryVATForPrice.Text = "Sjednocovat ceny:";
            this.chkUseDefCountryVATForPrice.UseVisualStyleBackColor = true;
            this.chkUseDefCountryVATForPrice.CheckedChanged += new System.EventHandler(this.chkUseDefCountryVATForPrice_CheckedChanged);
            // 
            // chkAllowNoVatToRegisteredInEU
            // 
            this.chkAllowNoVatToRegisteredInEU.AutoSize = true;
            this.chkAllowNoVatToRegisteredInEU.Location = new System.Drawing.Point(24, 82);
            this.chkAllowNoVatToRegisteredInEU.Name = "chkAllowNoVatToRegisteredInEU";
            this.chkAllowNoVatToRegisteredInEU.Size = new System.Drawing.Size(235, 17);
            this.chkAllowNoVatToRegisteredInEU.TabIndex = 13;
            this.chkAllowNoVatToRegisteredInEU.Text = "V EU registrovaným plátcům neúčtovat DPH";
            this.chkAllowNoVatToRegisteredInEU.UseVisualStyleBackColor = true;
            this.chkAllowNoVatToRegisteredInEU.CheckedChanged += new System.EventHandler(this.chkAllowNoVatToRegistered_CheckedChanged);
            // 
            // chkNoVATOutsideEU
            // 
            this.chkNoVATOutsideEU.AutoSize = true;
            this.chkNoVATOutsideEU.Location = new System.Drawing.Point(24, 60);
            this.chkNoVATOutsideEU.Name = "chkNoVATOutsideEU";
            this.chkNoVATOutsideEU.Size = new System.Drawing.Size(141, 17);
            this.chkNoVATOutsideEU.TabIndex = 12;
            this.chkNoVATOutsideEU.Text = "Mimo EU neúčtovat DPH";
            this.chkNoVATOutsideEU.UseVisualStyleBackColor = true;
            this.chkNoVATOutsideEU.CheckedChanged += new System.EventHandler(this.chkNoVATOutsideEU_CheckedChanged);
            // 
            // lblRecalcPricesRemark
            // 
            this.lblRecalcPricesRemark.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRecalcPricesRemark.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblRecalcPricesRemark.Location = new System.Drawing.Point(44, 152);
            this.lblRecalcPricesRemark.Name = "lblRecalcPricesRemark";
            this.lblRecalcPricesRemark.Size = new System.Drawing.Size(1857, 34);
            this.lblRecalcPricesRemark.TabIndex = 17;
            this.lblRecalcPricesRemark.Text = "Ceny bez DPH budou vypočítány podle ceny s DPH se sazbou výchozí země";
            // 
            // pInternationalLabel
            // 
            this.pInternationalLabel.BackColor = System.Drawing.Color.Transparent;
            this.pInternationalLabel.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.pInternationalLabel.BackgroundImageEnabled = false;
            this.pInternationalLabel.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.pInternationalLabel.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.pInternationalLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.pInternationalLabel.DoubleBufferedEnabled = true;
            this.pInternationalLabel.DrawBottomLine = false;
            this.pInternationalLabel.DrawGradient = true;
            this.pInternationalLabel.DrawLeftLine = false;
            this.pInternationalLabel.DrawRightLine = false;
            this.pInternationalLabel.DrawTopLine = false;
            this.pInternationalLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.pInternationalLabel.FrameBottomColor = System.Drawing.Color.Gray;
            this.pInternationalLabel.FrameLeftColor = System.Drawing.Color.Gray;
            this.pInternationalLabel.FrameRightColor = System.Drawing.Color.Gray;
            this.pInternationalLabel.FrameTopColor = System.Drawing.Color.Gray;
            this.pInternationalLabel.GradientAngle = 0F;
            this.pInternationalLabel.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.pInternationalLabel.Image = null;
            this.pInternationalLabel.ImageXPos = 1;
            this.pInternationalLabel.ImageYPos = 0;
            this.pInternationalLabel.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pInternationalLabel.Location = new System.Drawing.Point(0, 0);
            this.pInternationalLabel.Name = "pInternationalLabel";
            this.pInternationalLabel.Resizable = false;
            this.pInternationalLabel.Size = new System.Drawing.Size(2440, 18);
            this.pInternationalLabel.TabIndex = 0;
            this.pInternationalLabel.Text = "Mezinárodní prodej a DPH";
            this.pInternationalLabel.TextMargin = new System.Windows.Forms.Padding(0);
            this.pInternationalLabel.ThemesEnabled = true;
            this.pInternationalLabel.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lblInternationalVATMode
            // 
            this.lblInternationalVATMode.AutoSize = true;
            this.lblInternationalVATMode.Location = new System.Drawing.Point(21, 34);
            this.lblInternationalVATMode.Name = "lblInternationalVATMode";
            this.lblInternationalVATMode.Size = new System.Drawing.Size(140, 13);
            this.lblInternationalVATMode.TabIndex = 10;
            this.lblInternationalVATMode.Text = "Zpusob určování sazby DPH";
            // 
            // cbRecalcPriceWithDefCountry
            // 
            this.cbRecalcPriceWithDefCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRecalcPriceWithDefCountry.FormattingEnabled = true;
            this.cbRecalcPriceWithDefCountry.Items.AddRange(new object[] {
            "WITHOUTVAT",
            "WITHVAT"});
            this.cbRecalcPriceWithDefCountry.Location = new System.Drawing.Point(268, 126);
            this.cbRecalcPriceWithDefCountry.Name = "cbRecalcPriceWithDefCountry";
            this.cbRecalcPriceWithDefCountry.Size = new System.Drawing.Size(256, 21);
            this.cbRecalcPriceWithDefCountry.TabIndex = 9;
            this.cbRecalcPriceWithDefCountry.SelectedIndexChanged += new System.EventHandler(this.cbRecalcPriceWithDefCountry_SelectedIndexChanged);
            // 
            // cbVATRegistrationVerificationLevel
            // 
            this.cbVATRegistrationVerificationLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVATRegistrationVerificationLevel.FormattingEnabled = true;
            this.cbVATRegistrationVerificationLevel.Items.AddRange(new object[] {
            "AUTO_PARTIAL",
            "AUTO_FULL",
            "MANUAL"});
            this.cbVATRegistrationVerificationLevel.Location = new System.Drawing.Point(268, 99);
            this.cbVATRegistrationVerificationLevel.Name = "cbVATRegistrationVerificationLevel";
            this.cbVATRegistrationVerificationLevel.Size = new System.Drawing.Size(256, 21);
            this.cbVATRegistrationVerificationLevel.TabIndex = 9;
            this.cbVATRegistrationVerificationLevel.SelectedIndexChanged += new System.EventHandler(this.cbVATRegistrationVerificationLevel_SelectedIndexChanged);
            // 
            // cbInternationalVATMode
            // 
            this.cbInternationalVATMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInternationalVATMode.FormattingEnabled = true;
            this.cbInternationalVATMode.Items.AddRange(new object[] {
            "BYEURULES",
            "BYTARGETCOUNTRY",
            "BYDEFAULTCOUNTRY",
            "WITHOUTVAT"});
            this.cbInternationalVATMode.Location = new System.Drawing.Point(269, 31);
            this.cbInternationalVATMode.Name = "cbInternationalVATMode";
            this.cbInternationalVATMode.Size = new System.Drawing.Size(255, 21);
            this.cbInternationalVATMode.TabIndex = 9;
            this.cbInternationalVATMode.SelectedIndexChanged += new System.EventHandler(this.cbInternationalVATMode_SelectedIndexChanged);
            // 
            // pAmountPrices
            // 
            this.pAmountPrices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pAmountPrices.BackColor = System.Drawing.Color.Transparent;
            this.pAmountPrices.Controls.Add(this.cbAmountLimit);
            this.pAmountPrices.Controls.Add(this.lAmountLimit);
            this.pAmountPrices.Controls.Add(this.chbAmountPricesEnabled);
            this.pAmountPrices.Controls.Add(this.label3);
            this.pAmountPrices.Controls.Add(this.cbAplyDiscountOnAmountPrices);
            this.pAmountPrices.Controls.Add(this.lAplyDiscountOnAmountPrices);
            this.pAmountPrices.Controls.Add(this.pAmountPricesLabel);
            this.pAmountPrices.Location = new System.Drawing.Point(6, 468);
            this.pAmountPrices.Name = "pAmountPrices";
            this.pAmountPrices.Size = new System.Drawing.Size(2440, 122);
            this.pAmountPrices.TabIndex = 20;
            // 
            // cbAmountLimit
            // 
            this.cbAmountLimit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAmountLimit.FormattingEnabled = true;
            this.cbAmountLimit.Items.AddRange(new object[] {
            "Žádné",
            "Jen osobní a skupinové",
            "Všechny"});
            this.cbAmountLimit.Location = new System.Drawing.Point(258, 79);
            this.cbAmountLimit.Name = "cbAmountLimit";
            this.cbAmountLimit.Size = new System.Drawing.Size(266, 21);
            this.cbAmountLimit.TabIndex = 19;
            this.cbAmountLimit.SelectedIndexChanged += new System.EventHandler(this.cbAmountLimit_SelectedIndexChanged);
            // 
            // lAmountLimit
            // 
            this.lAmountLimit.AutoSize = true;
            this.lAmountLimit.Location = new System.Drawing.Point(45, 82);
            this.lAmountLimit.Name = "lAmountLimit";
            this.lAmountLimit.Size = new System.Drawing.Size(174, 13);
            this.lAmountLimit.TabIndex = 20;
            this.lAmountLimit.Text = "Množstevní cena platí pro množství";
            // 
            // chbAmountPricesEnabled
            // 
            this.chbAmountPricesEnabled.AutoSize = true;
            this.chbAmountPricesEnabled.Location = new System.Drawing.Point(24, 24);
            this.chbAmountPricesEnabled.Name = "chbAmountPricesEnabled";
            this.chbAmountPricesEnabled.Size = new System.Drawing.Size(141, 17);
            this.chbAmountPricesEnabled.TabIndex = 18;
            this.chbAmountPricesEnabled.Text = "Povolit množstevní ceny";
            this.chbAmountPricesEnabled.UseVisualStyleBackColor = true;
            this.chbAmountPricesEnabled.CheckedChanged += new System.EventHandler(this.chbAmountPricesEnabled_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(239, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 13);
            this.label3.TabIndex = 17;
            // 
            // cbAplyDiscountOnAmountPrices
            // 
            this.cbAplyDiscountOnAmountPrices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAplyDiscountOnAmountPrices.FormattingEnabled = true;
            this.cbAplyDiscountOnAmountPrices.Items.AddRange(new object[] {
            "Žádné",
            "Jen osobní a skupinové",
            "Všechny"});
            this.cbAplyDiscountOnAmountPrices.Location = new System.Drawing.Point(258, 52);
            this.cbAplyDiscountOnAmountPrices.Name = "cbAplyDiscountOnAmountPrices";
            this.cbAplyDiscountOnAmountPrices.Size = new System.Drawing.Size(183, 21);
            this.cbAplyDiscountOnAmountPrices.TabIndex = 10;
            this.cbAplyDiscountOnAmountPrices.SelectedIndexChanged += new System.EventHandler(this.cbAplyDiscountOnAmountPrices_SelectedIndexChanged);
            // 
            // lAplyDiscountOnAmountPrices
            // 
            this.lAplyDiscountOnAmountPrices.AutoSize = true;
            this.lAplyDiscountOnAmountPrices.Location = new System.Drawing.Point(45, 55);
            this.lAplyDiscountOnAmountPrices.Name = "lAplyDiscountOnAmountPrices";
            this.lAplyDiscountOnAmountPrices.Size = new System.Drawing.Size(177, 13);
            this.lAplyDiscountOnAmountPrices.TabIndex = 15;
            this.lAplyDiscountOnAmountPrices.Text = "Aplikovat slevy na množstevní ceny";
            // 
            // pAmountPricesLabel
            // 
            this.pAmountPricesLabel.BackColor = System.Drawing.Color.Transparent;
            this.pAmountPricesLabel.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.pAmountPricesLabel.BackgroundImageEnabled = false;
            this.pAmountPricesLabel.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.pAmountPricesLabel.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.pAmountPricesLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.pAmountPricesLabel.DoubleBufferedEnabled = true;
            this.pAmountPricesLabel.DrawBottomLine = false;
            this.pAmountPricesLabel.DrawGradient = true;
            this.pAmountPricesLabel.DrawLeftLine = false;
            this.pAmountPricesLabel.DrawRightLine = false;
            this.pAmountPricesLabel.DrawTopLine = false;
            this.pAmountPricesLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.pAmountPricesLabel.FrameBottomColor = System.Drawing.Color.Gray;
            this.pAmountPricesLabel.FrameLeftColor = System.Drawing.Color.Gray;
            this.pAmountPricesLabel.FrameRightColor = System.Drawing.Color.Gray;
            this.pAmountPricesLabel.FrameTopColor = System.Drawing.Color.Gray;
            this.pAmountPricesLabel.GradientAngle = 0F;
            this.pAmountPricesLabel.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.pAmountPricesLabel.Image = null;
            this.pAmountPricesLabel.ImageXPos = 1;
            this.pAmountPricesLabel.ImageYPos = 0;
            this.pAmountPricesLabel.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pAmountPricesLabel.Location = new System.Drawing.Point(0, 0);
            this.pAmountPricesLabel.Name = "pAmountPricesLabel";
            this.pAmountPricesLabel.Resizable = false;
            this.pAmountPricesLabel.Size = new System.Drawing.Size(2440, 18);
            this.pAmountPricesLabel.TabIndex = 0;
            this.pAmountPricesLabel.Text = "Množstevní ceny";
            this.pAmountPricesLabel.TextMargin = new System.Windows.Forms.Padding(0);
            this.pAmountPricesLabel.ThemesEnabled = true;
            this.pAmountPricesLabel.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pMargins
            // 
            this.pMargins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pMargins.BackColor = System.Drawing.Color.Transparent;
            this.pMargins.Controls.Add(this.pnlAdjustPriceCurrencies);
            this.pMargins.Controls.Add(this.cbDiscountWay);
            this.pMargins.Controls.Add(this.cbSpDiscountWay);
            this.pMargins.Controls.Add(this.leSpDiscountWay);
            this.pMargins.Controls.Add(this.leDiscountWay);
            this.pMargins.Controls.Add(this.chbPriceGroup);
            this.pMargins.Controls.Add(this.chbIndividualPrice);
            this.pMargins.Controls.Add(this.cbCheckPriceVersusBuying);
            this.pMargins.Controls.Add(this.leMinBuyingPriceMargin);
            this.pMargins.Controls.Add(this.gpMargins);
            this.pMargins.Controls.Add(this.cbUsingBuyingPrice);
            this.pMargins.Controls.Add(this.leBuingPriceMargin);
            this.pMargins.Controls.Add(this.cmbComponentDiscountApplyWay);
            this.pMargins.Controls.Add(this.cbUsingRecommendedPrice);
            this.pMargins.Controls.Add(this.leRecommendedPriceMargin);
            this.pMargins.Controls.Add(this.lComponentDiscountApplyWay);
            this.pMargins.Location = new System.Drawing.Point(6, 75);
            this.pMargins.Name = "pMargins";
            this.pMargins.Size = new System.Drawing.Size(2440, 257);
            this.pMargins.TabIndex = 18;
            // 
            // pnlAdjustPriceCurrencies
            // 
            this.pnlAdjustPriceCurrencies.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.pnlAdjustPriceCurrencies.BackgroundImageEnabled = false;
            this.pnlAdjustPriceCurrencies.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.pnlAdjustPriceCurrencies.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.pnlAdjustPriceCurrencies.Controls.Add(this.btnEditPriceAdjustSetting);
            this.pnlAdjustPriceCurrencies.Controls.Add(this.cblAdjustPriceCurrencies);
            this.pnlAdjustPriceCurrencies.DoubleBufferedEnabled = true;
            this.pnlAdjustPriceCurrencies.DrawBottomLine = true;
            this.pnlAdjustPriceCurrencies.DrawGradient = true;
            this.pnlAdjustPriceCurrencies.DrawLeftLine = true;
            this.pnlAdjustPriceCurrencies.DrawRightLine = true;
            this.pnlAdjustPriceCurrencies.DrawTopLine = true;
            this.pnlAdjustPriceCurrencies.FrameBottomColor = System.Drawing.Color.Gray;
            this.pnlAdjustPriceCurrencies.FrameLeftColor = System.Drawing.Color.Gray;
            this.pnlAdjustPriceCurrencies.FrameRightColor = System.Drawing.Color.Gray;
            this.pnlAdjustPriceCurrencies.FrameTopColor = System.Drawing.Color.Gray;
            this.pnlAdjustPriceCurrencies.GradientAngle = 90F;
            this.pnlAdjustPriceCurrencies.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.pnlAdjustPriceCurrencies.Image = null;
            this.pnlAdjustPriceCurrencies.ImageXPos = 4;
            this.pnlAdjustPriceCurrencies.ImageYPos = 3;
            this.pnlAdjustPriceCurrencies.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pnlAdjustPriceCurrencies.Location = new System.Drawing.Point(486, 140);
            this.pnlAdjustPriceCurrencies.Name = "pnlAdjustPriceCurrencies";
            this.pnlAdjustPriceCurrencies.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.pnlAdjustPriceCurrencies.Resizable = true;
            this.pnlAdjustPriceCurrencies.Size = new System.Drawing.Size(466, 203);
            this.pnlAdjustPriceCurrencies.TabIndex = 19;
            this.pnlAdjustPriceCurrencies.TextMargin = new System.Windows.Forms.Padding(0);
            this.pnlAdjustPriceCurrencies.ThemesEnabled = true;
            this.pnlAdjustPriceCurrencies.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            this.pnlAdjustPriceCurrencies.Visible = false;
            // 
            // btnEditPriceAdjustSetting
            // 
            this.btnEditPriceAdjustSetting.Location = new System.Drawing.Point(110, 2);
            this.btnEditPriceAdjustSetting.Name = "btnEditPriceAdjustSetting";
            this.btnEditPriceAdjustSetting.Size = new System.Drawing.Size(28, 23);
            this.btnEditPriceAdjustSetting.TabIndex = 2;
            this.btnEditPriceAdjustSetting.Text = "...";
            this.btnEditPriceAdjustSetting.UseVisualStyleBackColor = true;
            this.btnEditPriceAdjustSetting.Visible = false;
            this.btnEditPriceAdjustSetting.Click += new System.EventHandler(this.btnEditPriceAdjustSetting_Click);
            // 
            // cblAdjustPriceCurrencies
            // 
            this.cblAdjustPriceCurrencies.CheckOnCheckBoxOnly = false;
            this.cblAdjustPriceCurrencies.CheckOnDoubleClick = false;
            this.cblAdjustPriceCurrencies.ColumnWidth = 200;
            this.cblAdjustPriceCurrencies.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cblAdjustPriceCurrencies.FormattingEnabled = true;
            this.cblAdjustPriceCurrencies.HighlightedItem = -1;
            this.cblAdjustPriceCurrencies.HighlightType = Quaretix.InShop.Designer.GUI.Components.ColorElement.MAXCHARCOUNT;
            this.cblAdjustPriceCurrencies.HightlightEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cblAdjustPriceCurrencies.HightlightFontStyle = System.Drawing.FontStyle.Bold;
            this.cblAdjustPriceCurrencies.HightlightStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cblAdjustPriceCurrencies.IntegralHeight = false;
            this.cblAdjustPriceCurrencies.Location = new System.Drawing.Point(0, 0);
            this.cblAdjustPriceCurrencies.MultiColumn = true;
            this.cblAdjustPriceCurrencies.Name = "cblAdjustPriceCurrencies";
            this.cblAdjustPriceCurrencies.SetCheckOnClickDisabled = true;
            this.cblAdjustPriceCurrencies.Size = new System.Drawing.Size(466, 199);
            this.cblAdjustPriceCurrencies.TabIndex = 1;
            this.cblAdjustPriceCurrencies.CustomDrawItem += new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox.OnCustomDrawItem(this.cblAdjustPriceCurrencies_CustomDrawItem);
            this.cblAdjustPriceCurrencies.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.cblAdjustPriceCurrencies_ItemCheck);
            this.cblAdjustPriceCurrencies.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cblAdjustPriceCurrencies_Format);
            this.cblAdjustPriceCurrencies.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cblAdjustPriceCurrencies_MouseClick);
            this.cblAdjustPriceCurrencies.DoubleClick += new System.EventHandler(this.cblAdjustPriceCurrencies_DoubleClick);
            this.cblAdjustPriceCurrencies.SelectedIndexChanged += new System.EventHandler(this.cblAdjustPriceCurrencies_SelectedIndexChanged);
            this.cblAdjustPriceCurrencies.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.cblAdjustPriceCurrencies_MouseDoubleClick);
            // 
            // cbDiscountWay
            // 
            this.cbDiscountWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDiscountWay.FormattingEnabled = true;
            this.cbDiscountWay.Location = new System.Drawing.Point(99, 215);
            this.cbDiscountWay.Name = "cbDiscountWay";
            this.cbDiscountWay.Size = new System.Drawing.Size(189, 21);
            this.cbDiscountWay.TabIndex = 21;
            this.cbDiscountWay.SelectedIndexChanged += new System.EventHandler(this.cbDiscountWay_SelectedIndexChanged);
            this.cbDiscountWay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // cbSpDiscountWay
            // 
            this.cbSpDiscountWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSpDiscountWay.FormattingEnabled = true;
            this.cbSpDiscountWay.Location = new System.Drawing.Point(427, 210);
            this.cbSpDiscountWay.Name = "cbSpDiscountWay";
            this.cbSpDiscountWay.Size = new System.Drawing.Size(155, 21);
            this.cbSpDiscountWay.TabIndex = 20;
            this.cbSpDiscountWay.SelectedIndexChanged += new System.EventHandler(this.cbSpDiscountWay_SelectedIndexChanged);
            this.cbSpDiscountWay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // leSpDiscountWay
            // 
            this.leSpDiscountWay.AutoSize = true;
            this.leSpDiscountWay.Location = new System.Drawing.Point(308, 215);
            this.leSpDiscountWay.Name = "leSpDiscountWay";
            this.leSpDiscountWay.Size = new System.Drawing.Size(113, 13);
            this.leSpDiscountWay.TabIndex = 19;
            this.leSpDiscountWay.Text = "Priorita zvláštních slev";
            // 
            // leDiscountWay
            // 
            this.leDiscountWay.AutoSize = true;
            this.leDiscountWay.Location = new System.Drawing.Point(18, 218);
            this.leDiscountWay.Name = "leDiscountWay";
            this.leDiscountWay.Size = new System.Drawing.Size(68, 13);
            this.leDiscountWay.TabIndex = 17;
            this.leDiscountWay.Text = "Aplikace slev";
            // 
            // chbPriceGroup
            // 
            this.chbPriceGroup.AutoSize = true;
            this.chbPriceGroup.Location = new System.Drawing.Point(24, 195);
            this.chbPriceGroup.Name = "chbPriceGroup";
            this.chbPriceGroup.Size = new System.Drawing.Size(305, 17);
            this.chbPriceGroup.TabIndex = 12;
            this.chbPriceGroup.Text = "V případě individuálních ceníků zákazníků neaplikovat slevy";
            this.chbPriceGroup.UseVisualStyleBackColor = true;
            this.chbPriceGroup.CheckedChanged += new System.EventHandler(this.chbPriceGroup_CheckedChanged);
            this.chbPriceGroup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // chbIndividualPrice
            // 
            this.chbIndividualPrice.AutoSize = true;
            this.chbIndividualPrice.Location = new System.Drawing.Point(24, 167);
            this.chbIndividualPrice.Name = "chbIndividualPrice";
            this.chbIndividualPrice.Size = new System.Drawing.Size(305, 17);
            this.chbIndividualPrice.TabIndex = 11;
            this.chbIndividualPrice.Text = "V případě individuálních ceníků zákazníků neaplikovat slevy";
            this.chbIndividualPrice.UseVisualStyleBackColor = true;
            this.chbIndividualPrice.CheckedChanged += new System.EventHandler(this.chbIndividualPrice_CheckedChanged);
            this.chbIndividualPrice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // cbCheckPriceVersusBuying
            // 
            this.cbCheckPriceVersusBuying.AutoSize = true;
            this.cbCheckPriceVersusBuying.Location = new System.Drawing.Point(24, 108);
            this.cbCheckPriceVersusBuying.Name = "cbCheckPriceVersusBuying";
            this.cbCheckPriceVersusBuying.Size = new System.Drawing.Size(199, 17);
            this.cbCheckPriceVersusBuying.TabIndex = 6;
            this.cbCheckPriceVersusBuying.Text = "Kontrolovat cenu proti nakupni cene";
            this.cbCheckPriceVersusBuying.UseVisualStyleBackColor = true;
            this.cbCheckPriceVersusBuying.CheckedChanged += new System.EventHandler(this.cbCheckPriceVersusBuying_CheckedChanged);
            this.cbCheckPriceVersusBuying.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // leMinBuyingPriceMargin
            // 
            this.leMinBuyingPriceMargin.AcceptsReturn = true;
            this.leMinBuyingPriceMargin.AcceptsTab = true;
            this.leMinBuyingPriceMargin.ClearButtonVisible = false;
            this.leMinBuyingPriceMargin.ClearOnBack = false;
            this.leMinBuyingPriceMargin.EmptyText = "";
            this.leMinBuyingPriceMargin.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leMinBuyingPriceMargin.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leMinBuyingPriceMargin.LabelSpacing = 8;
            this.leMinBuyingPriceMargin.LabelText = "Minimalni marze, jestlize cena klesne pod nakupni";
            this.leMinBuyingPriceMargin.Location = new System.Drawing.Point(554, 105);
            this.leMinBuyingPriceMargin.Name = "leMinBuyingPriceMargin";
            this.leMinBuyingPriceMargin.Size = new System.Drawing.Size(28, 21);
            this.leMinBuyingPriceMargin.TabIndex = 7;
            this.leMinBuyingPriceMargin.TextChanged += new System.EventHandler(this.OptionsChanged);
            this.leMinBuyingPriceMargin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            this.leMinBuyingPriceMargin.Leave += new System.EventHandler(this.TextBoxesLeave);
            // 
            // gpMargins
            // 
            this.gpMargins.BackColor = System.Drawing.Color.Transparent;
            this.gpMargins.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.gpMargins.BackgroundImageEnabled = false;
            this.gpMargins.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.gpMargins.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.gpMargins.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpMargins.DoubleBufferedEnabled = true;
            this.gpMargins.DrawBottomLine = false;
            this.gpMargins.DrawGradient = true;
            this.gpMargins.DrawLeftLine = false;
            this.gpMargins.DrawRightLine = false;
            this.gpMargins.DrawTopLine = false;
            this.gpMargins.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gpMargins.FrameBottomColor = System.Drawing.Color.Gray;
            this.gpMargins.FrameLeftColor = System.Drawing.Color.Gray;
            this.gpMargins.FrameRightColor = System.Drawing.Color.Gray;
            this.gpMargins.FrameTopColor = System.Drawing.Color.Gray;
            this.gpMargins.GradientAngle = 0F;
            this.gpMargins.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.gpMargins.Image = null;
            this.gpMargins.ImageXPos = 1;
            this.gpMargins.ImageYPos = 0;
            this.gpMargins.InnerMargin = new System.Windows.Forms.Padding(0);
            this.gpMargins.Location = new System.Drawing.Point(0, 0);
            this.gpMargins.Name = "gpMargins";
            this.gpMargins.Resizable = false;
            this.gpMargins.Size = new System.Drawing.Size(2440, 18);
            this.gpMargins.TabIndex = 0;
            this.gpMargins.Text = "Priplatky a slevy";
            this.gpMargins.TextMargin = new System.Windows.Forms.Padding(0);
            this.gpMargins.ThemesEnabled = true;
            this.gpMargins.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // cbUsingBuyingPrice
            // 
            this.cbUsingBuyingPrice.AutoSize = true;
            this.cbUsingBuyingPrice.Location = new System.Drawing.Point(24, 33);
            this.cbUsingBuyingPrice.Name = "cbUsingBuyingPrice";
            this.cbUsingBuyingPrice.Size = new System.Drawing.Size(133, 17);
            this.cbUsingBuyingPrice.TabIndex = 2;
            this.cbUsingBuyingPrice.Text = "Pocitat z nakupni ceny";
            this.cbUsingBuyingPrice.UseVisualStyleBackColor = true;
            this.cbUsingBuyingPrice.CheckedChanged += new System.EventHandler(this.cbUsingBuyingPrice_CheckedChanged);
            this.cbUsingBuyingPrice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // leBuingPriceMargin
            // 
            this.leBuingPriceMargin.AcceptsReturn = true;
            this.leBuingPriceMargin.AcceptsTab = true;
            this.leBuingPriceMargin.ClearButtonVisible = false;
            this.leBuingPriceMargin.ClearOnBack = false;
            this.leBuingPriceMargin.EmptyText = "";
            this.leBuingPriceMargin.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leBuingPriceMargin.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leBuingPriceMargin.LabelSpacing = 8;
            this.leBuingPriceMargin.LabelText = "Zakladni marze (+ priplatek / - sleva v %)";
            this.leBuingPriceMargin.Location = new System.Drawing.Point(554, 31);
            this.leBuingPriceMargin.Name = "leBuingPriceMargin";
            this.leBuingPriceMargin.Size = new System.Drawing.Size(28, 21);
            this.leBuingPriceMargin.TabIndex = 3;
            this.leBuingPriceMargin.TextChanged += new System.EventHandler(this.OptionsChanged);
            this.leBuingPriceMargin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            this.leBuingPriceMargin.Leave += new System.EventHandler(this.TextBoxesLeave);
            // 
            // cmbComponentDiscountApplyWay
            // 
            this.cmbComponentDiscountApplyWay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbComponentDiscountApplyWay.FormattingEnabled = true;
            this.cmbComponentDiscountApplyWay.Location = new System.Drawing.Point(213, 140);
            this.cmbComponentDiscountApplyWay.Name = "cmbComponentDiscountApplyWay";
            this.cmbComponentDiscountApplyWay.Size = new System.Drawing.Size(179, 21);
            this.cmbComponentDiscountApplyWay.TabIndex = 8;
            this.cmbComponentDiscountApplyWay.SelectedIndexChanged += new System.EventHandler(this.OptionsChanged);
            this.cmbComponentDiscountApplyWay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // cbUsingRecommendedPrice
            // 
            this.cbUsingRecommendedPrice.AutoSize = true;
            this.cbUsingRecommendedPrice.Location = new System.Drawing.Point(24, 70);
            this.cbUsingRecommendedPrice.Name = "cbUsingRecommendedPrice";
            this.cbUsingRecommendedPrice.Size = new System.Drawing.Size(196, 17);
            this.cbUsingRecommendedPrice.TabIndex = 4;
            this.cbUsingRecommendedPrice.Text = "Pocitat z doporucene koncove ceny";
            this.cbUsingRecommendedPrice.UseVisualStyleBackColor = true;
            this.cbUsingRecommendedPrice.CheckedChanged += new System.EventHandler(this.cbUsingRecommendedPrice_CheckedChanged);
            this.cbUsingRecommendedPrice.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // leRecommendedPriceMargin
            // 
            this.leRecommendedPriceMargin.AcceptsReturn = true;
            this.leRecommendedPriceMargin.AcceptsTab = true;
            this.leRecommendedPriceMargin.ClearButtonVisible = false;
            this.leRecommendedPriceMargin.ClearOnBack = false;
            this.leRecommendedPriceMargin.EmptyText = "";
            this.leRecommendedPriceMargin.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leRecommendedPriceMargin.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leRecommendedPriceMargin.LabelSpacing = 8;
            this.leRecommendedPriceMargin.LabelText = "Zakladni marze (+ priplatek / - sleva v %)";
            this.leRecommendedPriceMargin.Location = new System.Drawing.Point(554, 67);
            this.leRecommendedPriceMargin.Name = "leRecommendedPriceMargin";
            this.leRecommendedPriceMargin.Size = new System.Drawing.Size(28, 21);
            this.leRecommendedPriceMargin.TabIndex = 5;
            this.leRecommendedPriceMargin.TextChanged += new System.EventHandler(this.OptionsChanged);
            this.leRecommendedPriceMargin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            this.leRecommendedPriceMargin.Leave += new System.EventHandler(this.TextBoxesLeave);
            // 
            // lComponentDiscountApplyWay
            // 
            this.lComponentDiscountApplyWay.AutoSize = true;
            this.lComponentDiscountApplyWay.Location = new System.Drawing.Point(18, 143);
            this.lComponentDiscountApplyWay.Name = "lComponentDiscountApplyWay";
            this.lComponentDiscountApplyWay.Size = new System.Drawing.Size(182, 13);
            this.lComponentDiscountApplyWay.TabIndex = 9;
            this.lComponentDiscountApplyWay.Text = "Zpusob aplikace slev na komponenty";
            // 
            // pRounding
            // 
            this.pRounding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pRounding.BackColor = System.Drawing.Color.Transparent;
            this.pRounding.Controls.Add(this.btnShowPriceAdjustCurrencies);
            this.pRounding.Controls.Add(this.lPriceRoundingPreview);
            this.pRounding.Controls.Add(this.cmbPriceRoundingMask);
            this.pRounding.Controls.Add(this.lblPriceAdjustSetting);
            this.pRounding.Controls.Add(this.lblPriceAdjustLabel);
            this.pRounding.Controls.Add(this.lPriceRoundingMask);
            this.pRounding.Controls.Add(this.gpRounding);
            this.pRounding.Controls.Add(this.lPriceRoundingType);
            this.pRounding.Controls.Add(this.cmbPriceRoundingType);
            this.pRounding.Location = new System.Drawing.Point(6, 345);
            this.pRounding.Name = "pRounding";
            this.pRounding.Size = new System.Drawing.Size(2440, 108);
            this.pRounding.TabIndex = 18;
            // 
            // btnShowPriceAdjustCurrencies
            // 
            this.btnShowPriceAdjustCurrencies.BackgroundImage = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.arrow_down_8x8;
            this.btnShowPriceAdjustCurrencies.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnShowPriceAdjustCurrencies.Location = new System.Drawing.Point(455, 57);
            this.btnShowPriceAdjustCurrencies.Name = "btnShowPriceAdjustCurrencies";
            this.btnShowPriceAdjustCurrencies.Size = new System.Drawing.Size(18, 18);
            this.btnShowPriceAdjustCurrencies.TabIndex = 18;
            this.btnShowPriceAdjustCurrencies.UseVisualStyleBackColor = true;
            this.btnShowPriceAdjustCurrencies.Click += new System.EventHandler(this.btnShowPriceAdjustCurrencies_Click);
            this.btnShowPriceAdjustCurrencies.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnShowPriceAdjustCurrencies_MouseDown);
            // 
            // lPriceRoundingPreview
            // 
            this.lPriceRoundingPreview.AutoSize = true;
            this.lPriceRoundingPreview.Location = new System.Drawing.Point(478, 34);
            this.lPriceRoundingPreview.Name = "lPriceRoundingPreview";
            this.lPriceRoundingPreview.Size = new System.Drawing.Size(104, 13);
            this.lPriceRoundingPreview.TabIndex = 17;
            this.lPriceRoundingPreview.Text = "Ukázka zaokrouhlení";
            // 
            // cmbPriceRoundingMask
            // 
            this.cmbPriceRoundingMask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPriceRoundingMask.FormattingEnabled = true;
            this.cmbPriceRoundingMask.Items.AddRange(new object[] {
            "0.01",
            "0.05",
            "0.10",
            "0.50",
            "1.00"});
            this.cmbPriceRoundingMask.Location = new System.Drawing.Point(158, 80);
            this.cmbPriceRoundingMask.Name = "cmbPriceRoundingMask";
            this.cmbPriceRoundingMask.Size = new System.Drawing.Size(50, 21);
            this.cmbPriceRoundingMask.TabIndex = 10;
            this.cmbPriceRoundingMask.Visible = false;
            this.cmbPriceRoundingMask.SelectedIndexChanged += new System.EventHandler(this.ChangePriceRoundingPreview);
            this.cmbPriceRoundingMask.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // lblPriceAdjustSetting
            // 
            this.lblPriceAdjustSetting.AutoEllipsis = true;
            this.lblPriceAdjustSetting.BackColor = System.Drawing.SystemColors.Control;
            this.lblPriceAdjustSetting.Location = new System.Drawing.Point(214, 57);
            this.lblPriceAdjustSetting.Name = "lblPriceAdjustSetting";
            this.lblPriceAdjustSetting.Size = new System.Drawing.Size(240, 18);
            this.lblPriceAdjustSetting.TabIndex = 15;
            this.lblPriceAdjustSetting.Text = "– Není povoleno pro žádnou měnu –";
            this.lblPriceAdjustSetting.Click += new System.EventHandler(this.lblPriceAdjustSetting_Click);
            this.lblPriceAdjustSetting.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblPriceAdjustSetting_MouseDown);
            // 
            // lblPriceAdjustLabel
            // 
            this.lblPriceAdjustLabel.AutoSize = true;
            this.lblPriceAdjustLabel.Location = new System.Drawing.Point(21, 57);
            this.lblPriceAdjustLabel.Name = "lblPriceAdjustLabel";
            this.lblPriceAdjustLabel.Size = new System.Drawing.Size(125, 13);
            this.lblPriceAdjustLabel.TabIndex = 15;
            this.lblPriceAdjustLabel.Text = "Finální úprava cen zboží:";
            // 
            // lPriceRoundingMask
            // 
            this.lPriceRoundingMask.AutoSize = true;
            this.lPriceRoundingMask.Location = new System.Drawing.Point(21, 83);
            this.lPriceRoundingMask.Name = "lPriceRoundingMask";
            this.lPriceRoundingMask.Size = new System.Drawing.Size(131, 13);
            this.lPriceRoundingMask.TabIndex = 15;
            this.lPriceRoundingMask.Text = "Maska pro zaokrouhlovani";
            this.lPriceRoundingMask.Visible = false;
            // 
            // gpRounding
            // 
            this.gpRounding.BackColor = System.Drawing.Color.Transparent;
            this.gpRounding.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.gpRounding.BackgroundImageEnabled = false;
            this.gpRounding.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.gpRounding.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.gpRounding.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpRounding.DoubleBufferedEnabled = true;
            this.gpRounding.DrawBottomLine = false;
            this.gpRounding.DrawGradient = true;
            this.gpRounding.DrawLeftLine = false;
            this.gpRounding.DrawRightLine = false;
            this.gpRounding.DrawTopLine = false;
            this.gpRounding.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gpRounding.FrameBottomColor = System.Drawing.Color.Gray;
            this.gpRounding.FrameLeftColor = System.Drawing.Color.Gray;
            this.gpRounding.FrameRightColor = System.Drawing.Color.Gray;
            this.gpRounding.FrameTopColor = System.Drawing.Color.Gray;
            this.gpRounding.GradientAngle = 0F;
            this.gpRounding.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.gpRounding.Image = null;
            this.gpRounding.ImageXPos = 1;
            this.gpRounding.ImageYPos = 0;
            this.gpRounding.InnerMargin = new System.Windows.Forms.Padding(0);
            this.gpRounding.Location = new System.Drawing.Point(0, 0);
            this.gpRounding.Name = "gpRounding";
            this.gpRounding.Resizable = false;
            this.gpRounding.Size = new System.Drawing.Size(2440, 18);
            this.gpRounding.TabIndex = 0;
            this.gpRounding.Text = "Zaokrouhlovani";
            this.gpRounding.TextMargin = new System.Windows.Forms.Padding(0);
            this.gpRounding.ThemesEnabled = true;
            this.gpRounding.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // lPriceRoundingType
            // 
            this.lPriceRoundingType.AutoSize = true;
            this.lPriceRoundingType.Location = new System.Drawing.Point(21, 34);
            this.lPriceRoundingType.Name = "lPriceRoundingType";
            this.lPriceRoundingType.Size = new System.Drawing.Size(184, 13);
            this.lPriceRoundingType.TabIndex = 10;
            this.lPriceRoundingType.Text = "Zakladni zpusob zaokrouhlovani ceny";
            // 
            // cmbPriceRoundingType
            // 
            this.cmbPriceRoundingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPriceRoundingType.FormattingEnabled = true;
            this.cmbPriceRoundingType.Location = new System.Drawing.Point(213, 31);
            this.cmbPriceRoundingType.Name = "cmbPriceRoundingType";
            this.cmbPriceRoundingType.Size = new System.Drawing.Size(259, 21);
            this.cmbPriceRoundingType.TabIndex = 9;
            this.cmbPriceRoundingType.SelectedIndexChanged += new System.EventHandler(this.ChangePriceRoundingPreview);
            this.cmbPriceRoundingType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // pDefaultDPHCountry
            // 
            this.pDefaultDPHCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pDefaultDPHCountry.BackColor = System.Drawing.Color.Transparent;
            this.pDefaultDPHCountry.Controls.Add(this.chkIAmTaxPayer);
            this.pDefaultDPHCountry.Controls.Add(this.gpDefaultDPHCountry);
            this.pDefaultDPHCountry.Controls.Add(this.tbDefaultCountry);
            this.pDefaultDPHCountry.Controls.Add(this.lDefaultCountry);
            this.pDefaultDPHCountry.Controls.Add(this.bDefaultCountry);
            this.pDefaultDPHCountry.Location = new System.Drawing.Point(6, 6);
            this.pDefaultDPHCountry.Name = "pDefaultDPHCountry";
            this.pDefaultDPHCountry.Size = new System.Drawing.Size(2440, 64);
            this.pDefaultDPHCountry.TabIndex = 18;
            // 
            // chkIAmTaxPayer
            // 
            this.chkIAmTaxPayer.AutoSize = true;
            this.chkIAmTaxPayer.Location = new System.Drawing.Point(415, 32);
            this.chkIAmTaxPayer.Name = "chkIAmTaxPayer";
            this.chkIAmTaxPayer.Size = new System.Drawing.Size(105, 17);
            this.chkIAmTaxPayer.TabIndex = 8;
            this.chkIAmTaxPayer.Text = "Jsem plátce DPH";
            this.chkIAmTaxPayer.UseVisualStyleBackColor = true;
            this.chkIAmTaxPayer.CheckedChanged += new System.EventHandler(this.chkAIamTaxPayer_CheckedChanged);
            // 
            // gpDefaultDPHCountry
            // 
            this.gpDefaultDPHCountry.BackColor = System.Drawing.Color.Transparent;
            this.gpDefaultDPHCountry.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.gpDefaultDPHCountry.BackgroundImageEnabled = false;
            this.gpDefaultDPHCountry.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.gpDefaultDPHCountry.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.gpDefaultDPHCountry.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpDefaultDPHCountry.DoubleBufferedEnabled = true;
            this.gpDefaultDPHCountry.DrawBottomLine = false;
            this.gpDefaultDPHCountry.DrawGradient = true;
            this.gpDefaultDPHCountry.DrawLeftLine = false;
            this.gpDefaultDPHCountry.DrawRightLine = false;
            this.gpDefaultDPHCountry.DrawTopLine = false;
            this.gpDefaultDPHCountry.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gpDefaultDPHCountry.FrameBottomColor = System.Drawing.Color.Gray;
            this.gpDefaultDPHCountry.FrameLeftColor = System.Drawing.Color.Gray;
            this.gpDefaultDPHCountry.FrameRightColor = System.Drawing.Color.Gray;
            this.gpDefaultDPHCountry.FrameTopColor = System.Drawing.Color.Gray;
            this.gpDefaultDPHCountry.GradientAngle = 0F;
            this.gpDefaultDPHCountry.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.gpDefaultDPHCountry.Image = null;
            this.gpDefaultDPHCountry.ImageXPos = 1;
            this.gpDefaultDPHCountry.ImageYPos = 0;
            this.gpDefaultDPHCountry.InnerMargin = new System.Windows.Forms.Padding(0);
            this.gpDefaultDPHCountry.Location = new System.Drawing.Point(0, 0);
            this.gpDefaultDPHCountry.Name = "gpDefaultDPHCountry";
            this.gpDefaultDPHCountry.Resizable = false;
            this.gpDefaultDPHCountry.Size = new System.Drawing.Size(2440, 18);
            this.gpDefaultDPHCountry.TabIndex = 0;
            this.gpDefaultDPHCountry.Text = "DPH";
            this.gpDefaultDPHCountry.TextMargin = new System.Windows.Forms.Padding(0);
            this.gpDefaultDPHCountry.ThemesEnabled = true;
            this.gpDefaultDPHCountry.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // tbDefaultCountry
            // 
            this.tbDefaultCountry.Location = new System.Drawing.Point(195, 29);
            this.tbDefaultCountry.Name = "tbDefaultCountry";
            this.tbDefaultCountry.ReadOnly = true;
            this.tbDefaultCountry.Size = new System.Drawing.Size(162, 21);
            this.tbDefaultCountry.TabIndex = 7;
            this.tbDefaultCountry.TextChanged += new System.EventHandler(this.tbDefaultCountry_TextChanged);
            this.tbDefaultCountry.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // lDefaultCountry
            // 
            this.lDefaultCountry.AutoSize = true;
            this.lDefaultCountry.Location = new System.Drawing.Point(21, 32);
            this.lDefaultCountry.Name = "lDefaultCountry";
            this.lDefaultCountry.Size = new System.Drawing.Size(155, 13);
            this.lDefaultCountry.TabIndex = 0;
            this.lDefaultCountry.Text = "Vychozi zeme pro vypocet DPH";
            // 
            // bDefaultCountry
            // 
            this.bDefaultCountry.Location = new System.Drawing.Point(363, 27);
            this.bDefaultCountry.Name = "bDefaultCountry";
            this.bDefaultCountry.Size = new System.Drawing.Size(26, 23);
            this.bDefaultCountry.TabIndex = 1;
            this.bDefaultCountry.Text = "…";
            this.bDefaultCountry.UseVisualStyleBackColor = true;
            this.bDefaultCountry.Click += new System.EventHandler(this.bDefaultCountry_Click);
            // 
            // tOrderSettings
            // 
            this.tOrderSettings.AutoScroll = true;
            this.tOrderSettings.BackColor = System.Drawing.SystemColors.Window;
            this.tOrderSettings.Controls.Add(this.pnlCustomFields);
            this.tOrderSettings.Controls.Add(this.pnlPreorders);
            this.tOrderSettings.Controls.Add(this.pnlOrderStates);
            this.tOrderSettings.Controls.Add(this.pGeneralSettings);
            this.tOrderSettings.Controls.Add(this.pDocumentNumber);
            this.tOrderSettings.Location = new System.Drawing.Point(4, 22);
            this.tOrderSettings.Name = "tOrderSettings";
            this.tOrderSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tOrderSettings.Size = new System.Drawing.Size(657, 876);
            this.tOrderSettings.TabIndex = 1;
            this.tOrderSettings.Text = "Nastaveni objednavky";
            // 
            // pnlCustomFields
            // 
            this.pnlCustomFields.BackColor = System.Drawing.Color.Transparent;
            this.pnlCustomFields.Controls.Add(this.ownField3);
            this.pnlCustomFields.Controls.Add(this.ownField2);
            this.pnlCustomFields.Controls.Add(this.ownField1);
            this.pnlCustomFields.Controls.Add(this.label1);
            this.pnlCustomFields.Controls.Add(this.avGradientPanel1);
            this.pnlCustomFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCustomFields.Location = new System.Drawing.Point(3, 636);
            this.pnlCustomFields.Name = "pnlCustomFields";
            this.pnlCustomFields.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.pnlCustomFields.Size = new System.Drawing.Size(651, 108);
            this.pnlCustomFields.TabIndex = 21;
            // 
            // ownField3
            // 
            this.ownField3.Dock = System.Windows.Forms.DockStyle.Top;
            this.ownField3.Location = new System.Drawing.Point(0, 81);
            this.ownField3.Name = "ownField3";
            this.ownField3.Size = new System.Drawing.Size(651, 29);
            this.ownField3.TabIndex = 19;
            // 
            // ownField2
            // 
            this.ownField2.Dock = System.Windows.Forms.DockStyle.Top;
            this.ownField2.Location = new System.Drawing.Point(0, 52);
            this.ownField2.Name = "ownField2";
            this.ownField2.Size = new System.Drawing.Size(651, 29);
            this.ownField2.TabIndex = 18;
            // 
            // ownField1
            // 
            this.ownField1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ownField1.Location = new System.Drawing.Point(0, 23);
            this.ownField1.Name = "ownField1";
            this.ownField1.Size = new System.Drawing.Size(651, 29);
            this.ownField1.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(311, 112);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 16;
            // 
            // avGradientPanel1
            // 
            this.avGradientPanel1.BackColor = System.Drawing.Color.Transparent;
            this.avGradientPanel1.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.avGradientPanel1.BackgroundImageEnabled = false;
            this.avGradientPanel1.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.avGradientPanel1.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.avGradientPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.avGradientPanel1.DoubleBufferedEnabled = true;
            this.avGradientPanel1.DrawBottomLine = false;
            this.avGradientPanel1.DrawGradient = true;
            this.avGradientPanel1.DrawLeftLine = false;
            this.avGradientPanel1.DrawRightLine = false;
            this.avGradientPanel1.DrawTopLine = false;
            this.avGradientPanel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.avGradientPanel1.FrameBottomColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameLeftColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameRightColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.FrameTopColor = System.Drawing.Color.Gray;
            this.avGradientPanel1.GradientAngle = 0F;
            this.avGradientPanel1.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.avGradientPanel1.Image = null;
            this.avGradientPanel1.ImageXPos = 1;
            this.avGradientPanel1.ImageYPos = 0;
            this.avGradientPanel1.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.Location = new System.Drawing.Point(0, 5);
            this.avGradientPanel1.Name = "avGradientPanel1";
            this.avGradientPanel1.Resizable = false;
            this.avGradientPanel1.Size = new System.Drawing.Size(651, 18);
            this.avGradientPanel1.TabIndex = 0;
            this.avGradientPanel1.Text = "Vlastní pole objednaných výrobků";
            this.avGradientPanel1.TextMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel1.ThemesEnabled = true;
            this.avGradientPanel1.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pnlPreorders
            // 
            this.pnlPreorders.BackColor = System.Drawing.Color.Transparent;
            this.pnlPreorders.Controls.Add(this.chbPreOrderPreparing);
            this.pnlPreorders.Controls.Add(this.chbPreOrderNotInStore);
            this.pnlPreorders.Controls.Add(this.label2);
            this.pnlPreorders.Controls.Add(this.pcPreOrder);
            this.pnlPreorders.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPreorders.Location = new System.Drawing.Point(3, 542);
            this.pnlPreorders.Name = "pnlPreorders";
            this.pnlPreorders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.pnlPreorders.Size = new System.Drawing.Size(651, 94);
            this.pnlPreorders.TabIndex = 20;
            // 
            // chbPreOrderPreparing
            // 
            this.chbPreOrderPreparing.AutoSize = true;
            this.chbPreOrderPreparing.Location = new System.Drawing.Point(15, 65);
            this.chbPreOrderPreparing.Name = "chbPreOrderPreparing";
            this.chbPreOrderPreparing.Size = new System.Drawing.Size(448, 17);
            this.chbPreOrderPreparing.TabIndex = 18;
            this.chbPreOrderPreparing.Text = "Uložit objednávku jako poptávku, pokud obsahuje zboží, které má příznak \'Připravuj" +
                "e se\'";
            this.chbPreOrderPreparing.UseVisualStyleBackColor = true;
            this.chbPreOrderPreparing.CheckedChanged += new System.EventHandler(this.chbPreOrderPreparing_CheckedChanged);
            this.chbPreOrderPreparing.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // chbPreOrderNotInStore
            // 
            this.chbPreOrderNotInStore.AutoSize = true;
            this.chbPreOrderNotInStore.Location = new System.Drawing.Point(15, 43);
            this.chbPreOrderNotInStore.Name = "chbPreOrderNotInStore";
            this.chbPreOrderNotInStore.Size = new System.Drawing.Size(395, 17);
            this.chbPreOrderNotInStore.TabIndex = 17;
            this.chbPreOrderNotInStore.Text = "Uložit objednávku jako poptávku, pokud obsahuje zboží, které není na skladě";
            this.chbPreOrderNotInStore.UseVisualStyleBackColor = true;
            this.chbPreOrderNotInStore.CheckedChanged += new System.EventHandler(this.chbPreOrderNotInStore_CheckedChanged);
            this.chbPreOrderNotInStore.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(311, 112);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 16;
            // 
            // pcPreOrder
            // 
            this.pcPreOrder.BackColor = System.Drawing.Color.Transparent;
            this.pcPreOrder.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.pcPreOrder.BackgroundImageEnabled = false;
            this.pcPreOrder.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.pcPreOrder.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.pcPreOrder.Dock = System.Windows.Forms.DockStyle.Top;
            this.pcPreOrder.DoubleBufferedEnabled = true;
            this.pcPreOrder.DrawBottomLine = false;
            this.pcPreOrder.DrawGradient = true;
            this.pcPreOrder.DrawLeftLine = false;
            this.pcPreOrder.DrawRightLine = false;
            this.pcPreOrder.DrawTopLine = false;
            this.pcPreOrder.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.pcPreOrder.FrameBottomColor = System.Drawing.Color.Gray;
            this.pcPreOrder.FrameLeftColor = System.Drawing.Color.Gray;
            this.pcPreOrder.FrameRightColor = System.Drawing.Color.Gray;
            this.pcPreOrder.FrameTopColor = System.Drawing.Color.Gray;
            this.pcPreOrder.GradientAngle = 0F;
            this.pcPreOrder.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.pcPreOrder.Image = null;
            this.pcPreOrder.ImageXPos = 1;
            this.pcPreOrder.ImageYPos = 0;
            this.pcPreOrder.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pcPreOrder.Location = new System.Drawing.Point(0, 5);
            this.pcPreOrder.Name = "pcPreOrder";
            this.pcPreOrder.Resizable = false;
            this.pcPreOrder.Size = new System.Drawing.Size(651, 18);
            this.pcPreOrder.TabIndex = 0;
            this.pcPreOrder.Text = "Předobjednávky (poptávky)";
            this.pcPreOrder.TextMargin = new System.Windows.Forms.Padding(0);
            this.pcPreOrder.ThemesEnabled = true;
            this.pcPreOrder.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pnlOrderStates
            // 
            this.pnlOrderStates.BackColor = System.Drawing.Color.Transparent;
            this.pnlOrderStates.Controls.Add(this.dgOrderStates);
            this.pnlOrderStates.Controls.Add(this.toolStrip2);
            this.pnlOrderStates.Controls.Add(this.avGradientPanel2);
            this.pnlOrderStates.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOrderStates.Location = new System.Drawing.Point(3, 388);
            this.pnlOrderStates.Name = "pnlOrderStates";
            this.pnlOrderStates.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.pnlOrderStates.Size = new System.Drawing.Size(651, 154);
            this.pnlOrderStates.TabIndex = 22;
            // 
            // dgOrderStates
            // 
            this.dgOrderStates.AllowUserToAddRows = false;
            this.dgOrderStates.AllowUserToDeleteRows = false;
            this.dgOrderStates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgOrderStates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colOrderState,
            this.colSendInfo,
            this.colEditOrderState});
            this.dgOrderStates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgOrderStates.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgOrderStates.Location = new System.Drawing.Point(0, 23);
            this.dgOrderStates.Name = "dgOrderStates";
            this.dgOrderStates.ReadOnly = true;
            this.dgOrderStates.Size = new System.Drawing.Size(618, 131);
            this.dgOrderStates.TabIndex = 1;
            this.dgOrderStates.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgOrderStates_CellContentClick);
            this.dgOrderStates.CurrentCellChanged += new System.EventHandler(this.dgOrderStates_CurrentCellChanged);
            // 
            // colOrderState
            // 
            this.colOrderState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colOrderState.HeaderText = "Název stavu";
            this.colOrderState.Name = "colOrderState";
            this.colOrderState.ReadOnly = true;
            // 
            // colSendInfo
            // 
            this.colSendInfo.HeaderText = "Info zákazníkovi";
            this.colSendInfo.Name = "colSendInfo";
            this.colSendInfo.ReadOnly = true;
            // 
            // colEditOrderState
            // 
            this.colEditOrderState.HeaderText = "*";
            this.colEditOrderState.Name = "colEditOrderState";
            this.colEditOrderState.ReadOnly = true;
            this.colEditOrderState.Text = "...";
            this.colEditOrderState.Width = 28;
            // 
            // toolStrip2
            // 
            this.toolStrip2.AutoSize = false;
            this.toolStrip2.CanOverflow = false;
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnAddOrderState,
            this.tsBtnDeleteOrderState});
            this.toolStrip2.Location = new System.Drawing.Point(618, 23);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip2.Size = new System.Drawing.Size(33, 131);
            this.toolStrip2.TabIndex = 2;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // tsBtnAddOrderState
            // 
            this.tsBtnAddOrderState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnAddOrderState.Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.add_orderstate;
            this.tsBtnAddOrderState.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnAddOrderState.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnAddOrderState.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnAddOrderState.Name = "tsBtnAddOrderState";
            this.tsBtnAddOrderState.Size = new System.Drawing.Size(32, 28);
            this.tsBtnAddOrderState.Text = "toolStripButton1";
            this.tsBtnAddOrderState.ToolTipText = "Nový stav";
            this.tsBtnAddOrderState.Click += new System.EventHandler(this.tsBtnAddOrderState_Click);
            // 
            // tsBtnDeleteOrderState
            // 
            this.tsBtnDeleteOrderState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnDeleteOrderState.Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.delete_orderstate;
            this.tsBtnDeleteOrderState.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBtnDeleteOrderState.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnDeleteOrderState.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnDeleteOrderState.Name = "tsBtnDeleteOrderState";
            this.tsBtnDeleteOrderState.Size = new System.Drawing.Size(32, 28);
            this.tsBtnDeleteOrderState.Text = "toolStripButton1";
            this.tsBtnDeleteOrderState.Click += new System.EventHandler(this.tsBtnDeleteOrderState_Click);
            // 
            // avGradientPanel2
            // 
            this.avGradientPanel2.BackColor = System.Drawing.Color.Transparent;
            this.avGradientPanel2.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.avGradientPanel2.BackgroundImageEnabled = false;
            this.avGradientPanel2.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.avGradientPanel2.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.avGradientPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.avGradientPanel2.DoubleBufferedEnabled = true;
            this.avGradientPanel2.DrawBottomLine = false;
            this.avGradientPanel2.DrawGradient = true;
            this.avGradientPanel2.DrawLeftLine = false;
            this.avGradientPanel2.DrawRightLine = false;
            this.avGradientPanel2.DrawTopLine = false;
            this.avGradientPanel2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.avGradientPanel2.FrameBottomColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.FrameLeftColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.FrameRightColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.FrameTopColor = System.Drawing.Color.Gray;
            this.avGradientPanel2.GradientAngle = 0F;
            this.avGradientPanel2.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.avGradientPanel2.Image = null;
            this.avGradientPanel2.ImageXPos = 1;
            this.avGradientPanel2.ImageYPos = 0;
            this.avGradientPanel2.InnerMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel2.Location = new System.Drawing.Point(0, 5);
            this.avGradientPanel2.Name = "avGradientPanel2";
            this.avGradientPanel2.Resizable = false;
            this.avGradientPanel2.Size = new System.Drawing.Size(651, 18);
            this.avGradientPanel2.TabIndex = 0;
            this.avGradientPanel2.Text = "Stavy objednávek";
            this.avGradientPanel2.TextMargin = new System.Windows.Forms.Padding(0);
            this.avGradientPanel2.ThemesEnabled = true;
            this.avGradientPanel2.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pGeneralSettings
            // 
            this.pGeneralSettings.BackColor = System.Drawing.Color.Transparent;
            this.pGeneralSettings.Controls.Add(this.chbPaymentFreeByDelivery);
            this.pGeneralSettings.Controls.Add(this.cmbOrderRoundingType);
            this.pGeneralSettings.Controls.Add(this.lOrderRoundingType);
            this.pGeneralSettings.Controls.Add(this.lOrderRoundingPreview);
            this.pGeneralSettings.Controls.Add(this.cmbOrderRoundingMask);
            this.pGeneralSettings.Controls.Add(this.lOrderRoundingMask);
            this.pGeneralSettings.Controls.Add(this.leExpirationTime);
            this.pGeneralSettings.Controls.Add(this.gpGeneralSettings);
            this.pGeneralSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.pGeneralSettings.Location = new System.Drawing.Point(3, 225);
            this.pGeneralSettings.Name = "pGeneralSettings";
            this.pGeneralSettings.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.pGeneralSettings.Size = new System.Drawing.Size(651, 163);
            this.pGeneralSettings.TabIndex = 19;
            // 
            // chbPaymentFreeByDelivery
            // 
            this.chbPaymentFreeByDelivery.AutoSize = true;
            this.chbPaymentFreeByDelivery.Location = new System.Drawing.Point(14, 140);
            this.chbPaymentFreeByDelivery.Name = "chbPaymentFreeByDelivery";
            this.chbPaymentFreeByDelivery.Size = new System.Drawing.Size(150, 17);
            this.chbPaymentFreeByDelivery.TabIndex = 21;
            this.chbPaymentFreeByDelivery.Text = "Payment Free By Delivery";
            this.chbPaymentFreeByDelivery.UseVisualStyleBackColor = true;
            this.chbPaymentFreeByDelivery.CheckedChanged += new System.EventHandler(this.chbPaymentFreeByDelivery_CheckedChanged);
            // 
            // cmbOrderRoundingType
            // 
            this.cmbOrderRoundingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOrderRoundingType.FormattingEnabled = true;
            this.cmbOrderRoundingType.Location = new System.Drawing.Point(204, 74);
            this.cmbOrderRoundingType.Name = "cmbOrderRoundingType";
            this.cmbOrderRoundingType.Size = new System.Drawing.Size(175, 21);
            this.cmbOrderRoundingType.TabIndex = 18;
            this.cmbOrderRoundingType.SelectedIndexChanged += new System.EventHandler(this.ChangeOrderRoundingPreview);
            this.cmbOrderRoundingType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // lOrderRoundingType
            // 
            this.lOrderRoundingType.AutoSize = true;
            this.lOrderRoundingType.Location = new System.Drawing.Point(12, 79);
            this.lOrderRoundingType.Name = "lOrderRoundingType";
            this.lOrderRoundingType.Size = new System.Drawing.Size(184, 13);
            this.lOrderRoundingType.TabIndex = 18;
            this.lOrderRoundingType.Text = "Zakladni zpusob zaokrouhlovani ceny";
            // 
            // lOrderRoundingPreview
            // 
            this.lOrderRoundingPreview.AutoSize = true;
            this.lOrderRoundingPreview.Location = new System.Drawing.Point(311, 112);
            this.lOrderRoundingPreview.Name = "lOrderRoundingPreview";
            this.lOrderRoundingPreview.Size = new System.Drawing.Size(0, 13);
            this.lOrderRoundingPreview.TabIndex = 16;
            // 
            // cmbOrderRoundingMask
            // 
            this.cmbOrderRoundingMask.FormattingEnabled = true;
            this.cmbOrderRoundingMask.Items.AddRange(new object[] {
            "0.01",
            "0.05",
            "0.10",
            "0.50",
            "1.00"});
            this.cmbOrderRoundingMask.Location = new System.Drawing.Point(234, 108);
            this.cmbOrderRoundingMask.Name = "cmbOrderRoundingMask";
            this.cmbOrderRoundingMask.Size = new System.Drawing.Size(50, 21);
            this.cmbOrderRoundingMask.TabIndex = 19;
            this.cmbOrderRoundingMask.SelectedIndexChanged += new System.EventHandler(this.ChangeOrderRoundingPreview);
            this.cmbOrderRoundingMask.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // lOrderRoundingMask
            // 
            this.lOrderRoundingMask.AutoSize = true;
            this.lOrderRoundingMask.Location = new System.Drawing.Point(12, 112);
            this.lOrderRoundingMask.Name = "lOrderRoundingMask";
            this.lOrderRoundingMask.Size = new System.Drawing.Size(216, 13);
            this.lOrderRoundingMask.TabIndex = 13;
            this.lOrderRoundingMask.Text = "Maska pro zaokrouhlovani ceny objednavky";
            // 
            // leExpirationTime
            // 
            this.leExpirationTime.AcceptsReturn = true;
            this.leExpirationTime.AcceptsTab = true;
            this.leExpirationTime.ClearButtonVisible = false;
            this.leExpirationTime.ClearOnBack = false;
            this.leExpirationTime.EmptyText = "";
            this.leExpirationTime.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.leExpirationTime.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leExpirationTime.LabelSpacing = 20;
            this.leExpirationTime.LabelText = "Doba,  behem ktere lze stornovat objednavku (ve dnech)";
            this.leExpirationTime.Location = new System.Drawing.Point(309, 39);
            this.leExpirationTime.Name = "leExpirationTime";
            this.leExpirationTime.Size = new System.Drawing.Size(38, 21);
            this.leExpirationTime.TabIndex = 17;
            this.leExpirationTime.TextChanged += new System.EventHandler(this.OptionsChanged);
            this.leExpirationTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            this.leExpirationTime.Leave += new System.EventHandler(this.TextBoxesLeave);
            // 
            // gpGeneralSettings
            // 
            this.gpGeneralSettings.BackColor = System.Drawing.Color.Transparent;
            this.gpGeneralSettings.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.gpGeneralSettings.BackgroundImageEnabled = false;
            this.gpGeneralSettings.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.gpGeneralSettings.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.gpGeneralSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpGeneralSettings.DoubleBufferedEnabled = true;
            this.gpGeneralSettings.DrawBottomLine = false;
            this.gpGeneralSettings.DrawGradient = true;
            this.gpGeneralSettings.DrawLeftLine = false;
            this.gpGeneralSettings.DrawRightLine = false;
            this.gpGeneralSettings.DrawTopLine = false;
            this.gpGeneralSettings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gpGeneralSettings.FrameBottomColor = System.Drawing.Color.Gray;
            this.gpGeneralSettings.FrameLeftColor = System.Drawing.Color.Gray;
            this.gpGeneralSettings.FrameRightColor = System.Drawing.Color.Gray;
            this.gpGeneralSettings.FrameTopColor = System.Drawing.Color.Gray;
            this.gpGeneralSettings.GradientAngle = 0F;
            this.gpGeneralSettings.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.gpGeneralSettings.Image = null;
            this.gpGeneralSettings.ImageXPos = 1;
            this.gpGeneralSettings.ImageYPos = 0;
            this.gpGeneralSettings.InnerMargin = new System.Windows.Forms.Padding(0);
            this.gpGeneralSettings.Location = new System.Drawing.Point(0, 5);
            this.gpGeneralSettings.Name = "gpGeneralSettings";
            this.gpGeneralSettings.Resizable = false;
            this.gpGeneralSettings.Size = new System.Drawing.Size(651, 18);
            this.gpGeneralSettings.TabIndex = 0;
            this.gpGeneralSettings.Text = "Zakladni nastaveni";
            this.gpGeneralSettings.TextMargin = new System.Windows.Forms.Padding(0);
            this.gpGeneralSettings.ThemesEnabled = true;
            this.gpGeneralSettings.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // pDocumentNumber
            // 
            this.pDocumentNumber.BackColor = System.Drawing.Color.Transparent;
            this.pDocumentNumber.Controls.Add(this.toolStrip1);
            this.pDocumentNumber.Controls.Add(this.pnlSettings);
            this.pDocumentNumber.Controls.Add(this.tbPreview);
            this.pDocumentNumber.Controls.Add(this.lbOrderNumber);
            this.pDocumentNumber.Controls.Add(this.lblSettings);
            this.pDocumentNumber.Controls.Add(this.lblPreview);
            this.pDocumentNumber.Controls.Add(this.lblMask);
            this.pDocumentNumber.Controls.Add(this.gpDocumentNumber);
            this.pDocumentNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.pDocumentNumber.Location = new System.Drawing.Point(3, 3);
            this.pDocumentNumber.Name = "pDocumentNumber";
            this.pDocumentNumber.Size = new System.Drawing.Size(651, 222);
            this.pDocumentNumber.TabIndex = 19;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAdd,
            this.lblIntoOrder,
            this.toolStripSeparator1,
            this.btnDelete});
            this.toolStrip1.Location = new System.Drawing.Point(15, 28);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(499, 25);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnAdd
            // 
            this.btnAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnUserText,
            this.btnDateTime,
            this.btnCustomerNumber,
            this.btnOrderNumber});
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(65, 22);
            this.btnAdd.Text = "Vlozit";
            // 
            // btnUserText
            // 
            this.btnUserText.Image = ((System.Drawing.Image)(resources.GetObject("btnUserText.Image")));
            this.btnUserText.Name = "btnUserText";
            this.btnUserText.Size = new System.Drawing.Size(170, 22);
            this.btnUserText.Text = "UserText";
            this.btnUserText.Click += new System.EventHandler(this.btnUserText_Click);
            // 
            // btnDateTime
            // 
            this.btnDateTime.Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.kostka;
            this.btnDateTime.Name = "btnDateTime";
            this.btnDateTime.Size = new System.Drawing.Size(170, 22);
            this.btnDateTime.Text = "DateTime";
            this.btnDateTime.Click += new System.EventHandler(this.btnDateTime_Click);
            // 
            // btnCustomerNumber
            // 
            this.btnCustomerNumber.Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.kostka;
            this.btnCustomerNumber.Name = "btnCustomerNumber";
            this.btnCustomerNumber.Size = new System.Drawing.Size(170, 22);
            this.btnCustomerNumber.Text = "CustomerNumber";
            this.btnCustomerNumber.Click += new System.EventHandler(this.btnCustomerNumber_Click);
            // 
            // btnOrderNumber
            // 
            this.btnOrderNumber.Image = global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.kostka;
            this.btnOrderNumber.Name = "btnOrderNumber";
            this.btnOrderNumber.Size = new System.Drawing.Size(170, 22);
            this.btnOrderNumber.Text = "OrderNumber";
            this.btnOrderNumber.Click += new System.EventHandler(this.btnOrderNumber_Click);
            // 
            // lblIntoOrder
            // 
            this.lblIntoOrder.Name = "lblIntoOrder";
            this.lblIntoOrder.Size = new System.Drawing.Size(111, 22);
            this.lblIntoOrder.Text = "do cisla objednavky";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(175, 22);
            this.btnDelete.Text = "Odstranit oznaceny element";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // pnlSettings
            // 
            this.pnlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSettings.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlSettings.Controls.Add(this.pnlSettingsInnerPanel);
            this.pnlSettings.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlSettings.Location = new System.Drawing.Point(400, 78);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Padding = new System.Windows.Forms.Padding(1);
            this.pnlSettings.Size = new System.Drawing.Size(235, 138);
            this.pnlSettings.TabIndex = 6;
            // 
            // pnlSettingsInnerPanel
            // 
            this.pnlSettingsInnerPanel.BackColor = System.Drawing.SystemColors.Window;
            this.pnlSettingsInnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSettingsInnerPanel.Location = new System.Drawing.Point(1, 1);
            this.pnlSettingsInnerPanel.Name = "pnlSettingsInnerPanel";
            this.pnlSettingsInnerPanel.Padding = new System.Windows.Forms.Padding(5);
            this.pnlSettingsInnerPanel.Size = new System.Drawing.Size(233, 136);
            this.pnlSettingsInnerPanel.TabIndex = 0;
            // 
            // tbPreview
            // 
            this.tbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPreview.BackColor = System.Drawing.SystemColors.Window;
            this.tbPreview.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbPreview.Location = new System.Drawing.Point(15, 179);
            this.tbPreview.Name = "tbPreview";
            this.tbPreview.ReadOnly = true;
            this.tbPreview.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.tbPreview.Size = new System.Drawing.Size(482, 22);
            this.tbPreview.TabIndex = 3;
            this.tbPreview.Text = "";
            this.tbPreview.TextChanged += new System.EventHandler(this.tbPreview_TextChanged);
            this.tbPreview.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            // 
            // lbOrderNumber
            // 
            this.lbOrderNumber.AllowDrop = true;
            this.lbOrderNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbOrderNumber.ColumnWidth = 100;
            this.lbOrderNumber.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbOrderNumber.FormattingEnabled = true;
            this.lbOrderNumber.IntegralHeight = false;
            this.lbOrderNumber.ItemHeight = 48;
            this.lbOrderNumber.Location = new System.Drawing.Point(14, 78);
            this.lbOrderNumber.MultiColumn = true;
            this.lbOrderNumber.Name = "lbOrderNumber";
            this.lbOrderNumber.ScrollAlwaysVisible = true;
            this.lbOrderNumber.Size = new System.Drawing.Size(482, 78);
            this.lbOrderNumber.TabIndex = 1;
            this.lbOrderNumber.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbOrderNumber_DrawItem);
            this.lbOrderNumber.SelectedIndexChanged += new System.EventHandler(this.lbOrderNumber_SelectedIndexChanged);
            this.lbOrderNumber.DragDrop += new System.Windows.Forms.DragEventHandler(this.lbOrderNumber_DragDrop);
            this.lbOrderNumber.DragOver += new System.Windows.Forms.DragEventHandler(this.lbOrderNumber_DragOver);
            this.lbOrderNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GloSeSettings_KeyDown);
            this.lbOrderNumber.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lbOrderNumber_MouseMove);
            // 
            // lblSettings
            // 
            this.lblSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSettings.AutoSize = true;
            this.lblSettings.Location = new System.Drawing.Point(397, 62);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new System.Drawing.Size(102, 13);
            this.lblSettings.TabIndex = 7;
            this.lblSettings.Text = "Nastaveni elementu";
            // 
            // lblPreview
            // 
            this.lblPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblPreview.AutoSize = true;
            this.lblPreview.Location = new System.Drawing.Point(14, 163);
            this.lblPreview.Name = "lblPreview";
            this.lblPreview.Size = new System.Drawing.Size(40, 13);
            this.lblPreview.TabIndex = 4;
            this.lblPreview.Text = "Nahled";
            // 
            // lblMask
            // 
            this.lblMask.AutoSize = true;
            this.lblMask.Location = new System.Drawing.Point(14, 61);
            this.lblMask.Name = "lblMask";
            this.lblMask.Size = new System.Drawing.Size(37, 13);
            this.lblMask.TabIndex = 2;
            this.lblMask.Text = "Maska";
            // 
            // gpDocumentNumber
            // 
            this.gpDocumentNumber.BackColor = System.Drawing.Color.Transparent;
            this.gpDocumentNumber.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.gpDocumentNumber.BackgroundImageEnabled = false;
            this.gpDocumentNumber.ColorGradientEnd = System.Drawing.Color.Transparent;
            this.gpDocumentNumber.ColorGradientStart = System.Drawing.SystemColors.ControlLight;
            this.gpDocumentNumber.Dock = System.Windows.Forms.DockStyle.Top;
            this.gpDocumentNumber.DoubleBufferedEnabled = true;
            this.gpDocumentNumber.DrawBottomLine = false;
            this.gpDocumentNumber.DrawGradient = true;
            this.gpDocumentNumber.DrawLeftLine = false;
            this.gpDocumentNumber.DrawRightLine = false;
            this.gpDocumentNumber.DrawTopLine = false;
            this.gpDocumentNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gpDocumentNumber.FrameBottomColor = System.Drawing.Color.Gray;
            this.gpDocumentNumber.FrameLeftColor = System.Drawing.Color.Gray;
            this.gpDocumentNumber.FrameRightColor = System.Drawing.Color.Gray;
            this.gpDocumentNumber.FrameTopColor = System.Drawing.Color.Gray;
            this.gpDocumentNumber.GradientAngle = 0F;
            this.gpDocumentNumber.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.gpDocumentNumber.Image = null;
            this.gpDocumentNumber.ImageXPos = 1;
            this.gpDocumentNumber.ImageYPos = 0;
            this.gpDocumentNumber.InnerMargin = new System.Windows.Forms.Padding(0);
            this.gpDocumentNumber.Location = new System.Drawing.Point(0, 0);
            this.gpDocumentNumber.Name = "gpDocumentNumber";
            this.gpDocumentNumber.Resizable = false;
            this.gpDocumentNumber.Size = new System.Drawing.Size(651, 18);
            this.gpDocumentNumber.TabIndex = 0;
            this.gpDocumentNumber.Text = "Vytvoreni cisla objednavky";
            this.gpDocumentNumber.TextMargin = new System.Windows.Forms.Padding(0);
            this.gpDocumentNumber.ThemesEnabled = true;
            this.gpDocumentNumber.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // ilImages
            // 
            this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
            this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilImages.Images.SetKeyName(0, "kostka.png");
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Název stavu";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // GlobalSetSectionSettings
            // 
            this.Controls.Add(this.tGlobalSetSectionSettings);
            this.Name = "GlobalSetSectionSettings";
            this.Padding = new System.Windows.Forms.Padding(15, 0, 15, 15);
            this.Size = new System.Drawing.Size(695, 917);
            this.tGlobalSetSectionSettings.ResumeLayout(false);
            this.tPriceSettings.ResumeLayout(false);
            this.pActionPrices.ResumeLayout(false);
            this.pActionPrices.PerformLayout();
            this.pnlInternational.ResumeLayout(false);
            this.pnlInternational.PerformLayout();
            this.pAmountPrices.ResumeLayout(false);
            this.pAmountPrices.PerformLayout();
            this.pMargins.ResumeLayout(false);
            this.pMargins.PerformLayout();
            this.pnlAdjustPriceCurrencies.ResumeLayout(false);
            this.pRounding.ResumeLayout(false);
            this.pRounding.PerformLayout();
            this.pDefaultDPHCountry.ResumeLayout(false);
            this.pDefaultDPHCountry.PerformLayout();
            this.tOrderSettings.ResumeLayout(false);
            this.pnlCustomFields.ResumeLayout(false);
            this.pnlCustomFields.PerformLayout();
            this.pnlPreorders.ResumeLayout(false);
            this.pnlPreorders.PerformLayout();
            this.pnlOrderStates.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgOrderStates)).EndInit();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.pGeneralSettings.ResumeLayout(false);
            this.pGeneralSettings.PerformLayout();
            this.pDocumentNumber.ResumeLayout(false);
            this.pDocumentNumber.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.pnlSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
