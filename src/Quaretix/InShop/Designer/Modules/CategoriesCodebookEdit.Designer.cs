namespace Quaretix.InShop.Designer.Modules
{
    partial class CategoriesCodebookEdit
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tbLangAttrs = new Quaretix.InShop.Designer.GUI.Components.LangAttributesToolbar();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.tpDescription = new System.Windows.Forms.TabPage();
            this.tpEnhancedDescription = new System.Windows.Forms.TabPage();
            this.tpKeyWords = new System.Windows.Forms.TabPage();
            this.tpPictures = new System.Windows.Forms.TabPage();
            this.tpSEO = new System.Windows.Forms.TabPage();
            this.tpPropertyKinds = new System.Windows.Forms.TabPage();
            this.tpDiscounts = new System.Windows.Forms.TabPage();
            this.tpOwnFields = new System.Windows.Forms.TabPage();
            this.tpUrlReference = new System.Windows.Forms.TabPage();
            this.leCategoryName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.cbHidden = new System.Windows.Forms.CheckBox();
            this.cbSaleForbidden = new System.Windows.Forms.CheckBox();
            this.lblDiscount = new System.Windows.Forms.Label();
            this.ceDiscount = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.lblGuestDiscount = new System.Windows.Forms.Label();
            this.ceGuestDiscount = new Quaretix.InShop.Designer.GUI.Components.CurrencyEdit();
            this.wysiwygEditorDescription = new Quaretix.InShop.Designer.GUI.Components.WYSIWYGEditor();
            this.wysiwygEditorEnhancedDescription = new Quaretix.InShop.Designer.GUI.Components.WYSIWYGEditor();
            this.tbKeyWord = new System.Windows.Forms.TextBox();
            this.btnAddKeyWord = new System.Windows.Forms.Button();
            this.lbKeyWords = new System.Windows.Forms.ListBox();
            this.btnDeleteKeyWord = new System.Windows.Forms.Button();
            this.tsPictures = new System.Windows.Forms.ToolStrip();
            this.btnDeleteThumbnail = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteBigPicture = new System.Windows.Forms.ToolStripButton();
            this.btnDeletePicture = new System.Windows.Forms.ToolStripButton();
            this.imageListBox = new Quaretix.InShop.Designer.GUI.Components.ImageListBox();
            this.pBanner = new System.Windows.Forms.Panel();
            this.tsBanner = new System.Windows.Forms.ToolStrip();
            this.btnDeleteBanner = new System.Windows.Forms.ToolStripButton();
            this.pbBanner = new System.Windows.Forms.PictureBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.chbFriendlyNameEnabled = new System.Windows.Forms.CheckBox();
            this.tbFriendlyName = new System.Windows.Forms.TextBox();
            this.chbTitleEnabled = new System.Windows.Forms.CheckBox();
            this.tbTitle = new System.Windows.Forms.TextBox();
            this.lblOldUrl = new System.Windows.Forms.Label();
            this.tbOldUrl = new System.Windows.Forms.TextBox();
            this.lblPageDescription = new System.Windows.Forms.Label();
            this.tbPageDescription = new System.Windows.Forms.TextBox();
            this.lblGoogleCategory = new System.Windows.Forms.Label();
            this.tbGoogleCategory = new System.Windows.Forms.TextBox();
            this.btnSelectGoogleCategory = new System.Windows.Forms.Button();
            this.lblHeurekaCategory = new System.Windows.Forms.Label();
            this.tbHeurekaCategory = new System.Windows.Forms.TextBox();
            this.btnSelectHeurekaCategory = new System.Windows.Forms.Button();
            this.lblZboziCZCategory = new System.Windows.Forms.Label();
            this.tbZboziCZCategory = new System.Windows.Forms.TextBox();
            this.btnSelectZboziCZCategory = new System.Windows.Forms.Button();
            this.tsPropertyKinds = new System.Windows.Forms.ToolStrip();
            this.tsParamKindUp = new System.Windows.Forms.ToolStripButton();
            this.tsParamKindDown = new System.Windows.Forms.ToolStripButton();
            this.clPropertyKinds = new System.Windows.Forms.CheckedListBox();
            this.dgAccountDiscount = new System.Windows.Forms.DataGridView();
            this.dgAccountDiscountName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgAccountDiscountValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgAccountGroupDiscount = new System.Windows.Forms.DataGridView();
            this.dgAccountGroupDiscountName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgAccountGroupDiscountValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ownfields = new Quaretix.InShop.Designer.GUI.Components.OwnFields();
            this.tcMain.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.tpDescription.SuspendLayout();
            this.tpEnhancedDescription.SuspendLayout();
            this.tpKeyWords.SuspendLayout();
            this.tpPictures.SuspendLayout();
            this.tpSEO.SuspendLayout();
            this.tpPropertyKinds.SuspendLayout();
            this.tpDiscounts.SuspendLayout();
            this.tpOwnFields.SuspendLayout();
            this.tpUrlReference.SuspendLayout();
            this.tsPictures.SuspendLayout();
            this.pBanner.SuspendLayout();
            this.tsBanner.SuspendLayout();
            this.tsPropertyKinds.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgAccountDiscount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAccountGroupDiscount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // tbLangAttrs
            // 
            this.tbLangAttrs.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbLangAttrs.Name = "tbLangAttrs";
            this.tbLangAttrs.OnLanguageChanged += new System.EventHandler(this.tbLangAttrs_OnLanguageChanged);
            this.tbLangAttrs.OnAddLanguageClicked += new System.EventHandler(this.tbLangAttrs_OnAddLanguageClicked);
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tpGeneral);
            this.tcMain.Controls.Add(this.tpDescription);
            this.tcMain.Controls.Add(this.tpEnhancedDescription);
            this.tcMain.Controls.Add(this.tpKeyWords);
            this.tcMain.Controls.Add(this.tpPictures);
            this.tcMain.Controls.Add(this.tpSEO);
            this.tcMain.Controls.Add(this.tpPropertyKinds);
            this.tcMain.Controls.Add(this.tpDiscounts);
            this.tcMain.Controls.Add(this.tpOwnFields);
            this.tcMain.Controls.Add(this.tpUrlReference);
            this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcMain.Name = "tcMain";
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.ceGuestDiscount);
            this.tpGeneral.Controls.Add(this.lblGuestDiscount);
            this.tpGeneral.Controls.Add(this.ceDiscount);
            this.tpGeneral.Controls.Add(this.lblDiscount);
            this.tpGeneral.Controls.Add(this.cbSaleForbidden);
            this.tpGeneral.Controls.Add(this.cbHidden);
            this.tpGeneral.Controls.Add(this.leCategoryName);
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.UseVisualStyleBackColor = true;
            this.tpGeneral.Name = "tpGeneral";
            // 
            // tpDescription
            // 
            this.tpDescription.Controls.Add(this.wysiwygEditorDescription);
            this.tpDescription.Padding = new System.Windows.Forms.Padding(3);
            this.tpDescription.UseVisualStyleBackColor = true;
            this.tpDescription.Name = "tpDescription";
            // 
            // tpEnhancedDescription
            // 
            this.tpEnhancedDescription.Controls.Add(this.wysiwygEditorEnhancedDescription);
            this.tpEnhancedDescription.Padding = new System.Windows.Forms.Padding(3);
            this.tpEnhancedDescription.UseVisualStyleBackColor = true;
            this.tpEnhancedDescription.Name = "tpEnhancedDescription";
            // 
            // tpKeyWords
            // 
            this.tpKeyWords.Controls.Add(this.btnDeleteKeyWord);
            this.tpKeyWords.Controls.Add(this.lbKeyWords);
            this.tpKeyWords.Controls.Add(this.btnAddKeyWord);
            this.tpKeyWords.Controls.Add(this.tbKeyWord);
            this.tpKeyWords.Padding = new System.Windows.Forms.Padding(3);
            this.tpKeyWords.UseVisualStyleBackColor = true;
            this.tpKeyWords.Name = "tpKeyWords";
            // 
            // tpPictures
            // 
            this.tpPictures.Controls.Add(this.pBanner);
            this.tpPictures.Controls.Add(this.imageListBox);
            this.tpPictures.Controls.Add(this.tsPictures);
            this.tpPictures.Padding = new System.Windows.Forms.Padding(3);
            this.tpPictures.UseVisualStyleBackColor = true;
            this.tpPictures.Name = "tpPictures";
            // 
            // tpSEO
            // 
            this.tpSEO.Controls.Add(this.btnSelectZboziCZCategory);
            this.tpSEO.Controls.Add(this.tbZboziCZCategory);
            this.tpSEO.Controls.Add(this.lblZboziCZCategory);
            this.tpSEO.Controls.Add(this.btnSelectHeurekaCategory);
            this.tpSEO.Controls.Add(this.tbHeurekaCategory);
            this.tpSEO.Controls.Add(this.lblHeurekaCategory);
            this.tpSEO.Controls.Add(this.btnSelectGoogleCategory);
            this.tpSEO.Controls.Add(this.tbGoogleCategory);
            this.tpSEO.Controls.Add(this.lblGoogleCategory);
            this.tpSEO.Controls.Add(this.tbPageDescription);
            this.tpSEO.Controls.Add(this.lblPageDescription);
            this.tpSEO.Controls.Add(this.tbOldUrl);
            this.tpSEO.Controls.Add(this.lblOldUrl);
            this.tpSEO.Controls.Add(this.tbTitle);
            this.tpSEO.Controls.Add(this.chbTitleEnabled);
            this.tpSEO.Controls.Add(this.tbFriendlyName);
            this.tpSEO.Controls.Add(this.chbFriendlyNameEnabled);
            this.tpSEO.Padding = new System.Windows.Forms.Padding(3);
            this.tpSEO.UseVisualStyleBackColor = true;
            this.tpSEO.Name = "tpSEO";
            // 
            // tpPropertyKinds
            // 
            this.tpPropertyKinds.Controls.Add(this.clPropertyKinds);
            this.tpPropertyKinds.Controls.Add(this.tsPropertyKinds);
            this.tpPropertyKinds.Padding = new System.Windows.Forms.Padding(3);
            this.tpPropertyKinds.UseVisualStyleBackColor = true;
            this.tpPropertyKinds.Name = "tpPropertyKinds";
            // 
            // tpDiscounts
            // 
            this.tpDiscounts.Controls.Add(this.dgAccountGroupDiscount);
            this.tpDiscounts.Controls.Add(this.dgAccountDiscount);
            this.tpDiscounts.Padding = new System.Windows.Forms.Padding(3);
            this.tpDiscounts.UseVisualStyleBackColor = true;
            this.tpDiscounts.Name = "tpDiscounts";
            // 
            // tpOwnFields
            // 
            this.tpOwnFields.Controls.Add(this.ownfields);
            this.tpOwnFields.Padding = new System.Windows.Forms.Padding(3);
            this.tpOwnFields.UseVisualStyleBackColor = true;
            this.tpOwnFields.Name = "tpOwnFields";
            // 
            // tpUrlReference
            // 
            this.tpUrlReference.Padding = new System.Windows.Forms.Padding(3);
            this.tpUrlReference.UseVisualStyleBackColor = true;
            this.tpUrlReference.Name = "tpUrlReference";
            // 
            // leCategoryName
            // 
            this.leCategoryName.Location = new System.Drawing.Point(10, 25);
            this.leCategoryName.Size = new System.Drawing.Size(400, 20);
            this.leCategoryName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.leCategoryName.Name = "leCategoryName";
            this.leCategoryName.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.leCategoryName.Leave += new System.EventHandler(this.LangAttrTextBoxLeave);
            // 
            // cbHidden
            // 
            this.cbHidden.Location = new System.Drawing.Point(10, 60);
            this.cbHidden.Size = new System.Drawing.Size(200, 20);
            this.cbHidden.Name = "cbHidden";
            this.cbHidden.CheckedChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // cbSaleForbidden
            // 
            this.cbSaleForbidden.Location = new System.Drawing.Point(10, 85);
            this.cbSaleForbidden.Size = new System.Drawing.Size(200, 20);
            this.cbSaleForbidden.Name = "cbSaleForbidden";
            this.cbSaleForbidden.CheckedChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // lblDiscount
            // 
            this.lblDiscount.Location = new System.Drawing.Point(10, 123);
            this.lblDiscount.Size = new System.Drawing.Size(150, 20);
            this.lblDiscount.Name = "lblDiscount";
            // 
            // ceDiscount
            // 
            this.ceDiscount.Location = new System.Drawing.Point(170, 120);
            this.ceDiscount.Size = new System.Drawing.Size(100, 20);
            this.ceDiscount.Name = "ceDiscount";
            this.ceDiscount.OnValueChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // lblGuestDiscount
            // 
            this.lblGuestDiscount.Location = new System.Drawing.Point(10, 153);
            this.lblGuestDiscount.Size = new System.Drawing.Size(150, 20);
            this.lblGuestDiscount.Name = "lblGuestDiscount";
            // 
            // ceGuestDiscount
            // 
            this.ceGuestDiscount.Location = new System.Drawing.Point(170, 150);
            this.ceGuestDiscount.Size = new System.Drawing.Size(100, 20);
            this.ceGuestDiscount.Name = "ceGuestDiscount";
            this.ceGuestDiscount.OnValueChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // wysiwygEditorDescription
            // 
            this.wysiwygEditorDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wysiwygEditorDescription.Name = "wysiwygEditorDescription";
            this.wysiwygEditorDescription.CodeChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // wysiwygEditorEnhancedDescription
            // 
            this.wysiwygEditorEnhancedDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wysiwygEditorEnhancedDescription.Name = "wysiwygEditorEnhancedDescription";
            this.wysiwygEditorEnhancedDescription.CodeChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // tbKeyWord
            // 
            this.tbKeyWord.Location = new System.Drawing.Point(10, 10);
            this.tbKeyWord.Size = new System.Drawing.Size(300, 20);
            this.tbKeyWord.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbKeyWord.Name = "tbKeyWord";
            this.tbKeyWord.TextChanged += new System.EventHandler(this.tbKeyWord_TextChanged);
            // 
            // btnAddKeyWord
            // 
            this.btnAddKeyWord.Location = new System.Drawing.Point(320, 8);
            this.btnAddKeyWord.Size = new System.Drawing.Size(90, 23);
            this.btnAddKeyWord.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnAddKeyWord.Name = "btnAddKeyWord";
            this.btnAddKeyWord.Click += new System.EventHandler(this.btnAddKeyWord_Click);
            // 
            // lbKeyWords
            // 
            this.lbKeyWords.Location = new System.Drawing.Point(10, 40);
            this.lbKeyWords.Size = new System.Drawing.Size(300, 250);
            this.lbKeyWords.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbKeyWords.Name = "lbKeyWords";
            this.lbKeyWords.SelectedIndexChanged += new System.EventHandler(this.lbKeyWords_SelectedIndexChanged);
            // 
            // btnDeleteKeyWord
            // 
            this.btnDeleteKeyWord.Location = new System.Drawing.Point(320, 40);
            this.btnDeleteKeyWord.Size = new System.Drawing.Size(90, 23);
            this.btnDeleteKeyWord.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnDeleteKeyWord.Name = "btnDeleteKeyWord";
            this.btnDeleteKeyWord.Click += new System.EventHandler(this.btnDeleteKeyWord_Click);
            // 
            // tsPictures
            // 
            this.tsPictures.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnDeleteThumbnail,
            this.btnDeleteBigPicture,
            this.btnDeletePicture});
            this.tsPictures.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsPictures.Name = "tsPictures";
            // 
            // btnDeleteThumbnail
            // 
            this.btnDeleteThumbnail.Name = "btnDeleteThumbnail";
            this.btnDeleteThumbnail.Click += new System.EventHandler(this.btnDeleteThumbnail_Click);
            // 
            // btnDeleteBigPicture
            // 
            this.btnDeleteBigPicture.Name = "btnDeleteBigPicture";
            this.btnDeleteBigPicture.Click += new System.EventHandler(this.btnDeleteBigPicture_Click);
            // 
            // btnDeletePicture
            // 
            this.btnDeletePicture.Name = "btnDeletePicture";
            this.btnDeletePicture.Click += new System.EventHandler(this.btnDeletePicture_Click);
            // 
            // imageListBox
            // 
            this.imageListBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.imageListBox.Size = new System.Drawing.Size(400, 120);
            this.imageListBox.Name = "imageListBox";
            // 
            // pBanner
            // 
            this.pBanner.Controls.Add(this.linkLabel1);
            this.pBanner.Controls.Add(this.pbBanner);
            this.pBanner.Controls.Add(this.tsBanner);
            this.pBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pBanner.AutoScroll = true;
            this.pBanner.Name = "pBanner";
            // 
            // tsBanner
            // 
            this.tsBanner.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnDeleteBanner});
            this.tsBanner.Dock = System.Windows.Forms.DockStyle.Left;
            this.tsBanner.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsBanner.Name = "tsBanner";
            // 
            // btnDeleteBanner
            // 
            this.btnDeleteBanner.Name = "btnDeleteBanner";
            this.btnDeleteBanner.Click += new System.EventHandler(this.btnDeleteBanner_Click);
            // 
            // pbBanner
            // 
            this.pbBanner.Location = new System.Drawing.Point(30, 0);
            this.pbBanner.Size = new System.Drawing.Size(370, 200);
            this.pbBanner.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbBanner.Name = "pbBanner";
            this.pbBanner.Click += new System.EventHandler(this.pbBanner_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(30, 205);
            this.linkLabel1.Size = new System.Drawing.Size(370, 20);
            this.linkLabel1.Visible = false;
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // chbFriendlyNameEnabled
            // 
            this.chbFriendlyNameEnabled.Location = new System.Drawing.Point(10, 10);
            this.chbFriendlyNameEnabled.Size = new System.Drawing.Size(150, 20);
            this.chbFriendlyNameEnabled.Name = "chbFriendlyNameEnabled";
            this.chbFriendlyNameEnabled.CheckedChanged += new System.EventHandler(this.SEOCheckBoxChanged);
            // 
            // tbFriendlyName
            // 
            this.tbFriendlyName.Location = new System.Drawing.Point(170, 10);
            this.tbFriendlyName.Size = new System.Drawing.Size(240, 20);
            this.tbFriendlyName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbFriendlyName.Name = "tbFriendlyName";
            this.tbFriendlyName.TextChanged += new System.EventHandler(this.SEOTextChanged);
            // 
            // chbTitleEnabled
            // 
            this.chbTitleEnabled.Location = new System.Drawing.Point(10, 40);
            this.chbTitleEnabled.Size = new System.Drawing.Size(150, 20);
            this.chbTitleEnabled.Name = "chbTitleEnabled";
            this.chbTitleEnabled.CheckedChanged += new System.EventHandler(this.SEOCheckBoxChanged);
            // 
            // tbTitle
            // 
            this.tbTitle.Location = new System.Drawing.Point(170, 40);
            this.tbTitle.Size = new System.Drawing.Size(240, 20);
            this.tbTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbTitle.Name = "tbTitle";
            this.tbTitle.TextChanged += new System.EventHandler(this.SEOTextChanged);
            // 
            // lblOldUrl
            // 
            this.lblOldUrl.Location = new System.Drawing.Point(10, 73);
            this.lblOldUrl.Size = new System.Drawing.Size(150, 20);
            this.lblOldUrl.Name = "lblOldUrl";
            // 
            // tbOldUrl
            // 
            this.tbOldUrl.Location = new System.Drawing.Point(170, 70);
            this.tbOldUrl.Size = new System.Drawing.Size(240, 20);
            this.tbOldUrl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbOldUrl.Name = "tbOldUrl";
            this.tbOldUrl.TextChanged += new System.EventHandler(this.SEOTextChanged);
            // 
            // lblPageDescription
            // 
            this.lblPageDescription.Location = new System.Drawing.Point(10, 103);
            this.lblPageDescription.Size = new System.Drawing.Size(150, 20);
            this.lblPageDescription.Name = "lblPageDescription";
            // 
            // tbPageDescription
            // 
            this.tbPageDescription.Location = new System.Drawing.Point(170, 100);
            this.tbPageDescription.Size = new System.Drawing.Size(240, 20);
            this.tbPageDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbPageDescription.Name = "tbPageDescription";
            this.tbPageDescription.TextChanged += new System.EventHandler(this.SEOTextChanged);
            // 
            // lblGoogleCategory
            // 
            this.lblGoogleCategory.Location = new System.Drawing.Point(10, 133);
            this.lblGoogleCategory.Size = new System.Drawing.Size(150, 20);
            this.lblGoogleCategory.Name = "lblGoogleCategory";
            // 
            // tbGoogleCategory
            // 
            this.tbGoogleCategory.Location = new System.Drawing.Point(170, 130);
            this.tbGoogleCategory.Size = new System.Drawing.Size(210, 20);
            this.tbGoogleCategory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbGoogleCategory.Name = "tbGoogleCategory";
            this.tbGoogleCategory.TextChanged += new System.EventHandler(this.tbGoogleCategory_TextChanged);
            // 
            // btnSelectGoogleCategory
            // 
            this.btnSelectGoogleCategory.Location = new System.Drawing.Point(385, 129);
            this.btnSelectGoogleCategory.Size = new System.Drawing.Size(25, 22);
            this.btnSelectGoogleCategory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectGoogleCategory.Text = "...";
            this.btnSelectGoogleCategory.Name = "btnSelectGoogleCategory";
            this.btnSelectGoogleCategory.Click += new System.EventHandler(this.btnSelectExternal_Click_1);
            // 
            // lblHeurekaCategory
            // 
            this.lblHeurekaCategory.Location = new System.Drawing.Point(10, 163);
            this.lblHeurekaCategory.Size = new System.Drawing.Size(150, 20);
            this.lblHeurekaCategory.Name = "lblHeurekaCategory";
            // 
            // tbHeurekaCategory
            // 
            this.tbHeurekaCategory.Location = new System.Drawing.Point(170, 160);
            this.tbHeurekaCategory.Size = new System.Drawing.Size(210, 20);
            this.tbHeurekaCategory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbHeurekaCategory.Name = "tbHeurekaCategory";
            this.tbHeurekaCategory.TextChanged += new System.EventHandler(this.tbHeurekaCategory_TextChanged);
            // 
            // btnSelectHeurekaCategory
            // 
            this.btnSelectHeurekaCategory.Location = new System.Drawing.Point(385, 159);
            this.btnSelectHeurekaCategory.Size = new System.Drawing.Size(25, 22);
            this.btnSelectHeurekaCategory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectHeurekaCategory.Text = "...";
            this.btnSelectHeurekaCategory.Name = "btnSelectHeurekaCategory";
            this.btnSelectHeurekaCategory.Click += new System.EventHandler(this.btnSelectExternal_Click_1);
            // 
            // lblZboziCZCategory
            // 
            this.lblZboziCZCategory.Location = new System.Drawing.Point(10, 193);
            this.lblZboziCZCategory.Size = new System.Drawing.Size(150, 20);
            this.lblZboziCZCategory.Name = "lblZboziCZCategory";
            // 
            // tbZboziCZCategory
            // 
            this.tbZboziCZCategory.Location = new System.Drawing.Point(170, 190);
            this.tbZboziCZCategory.Size = new System.Drawing.Size(210, 20);
            this.tbZboziCZCategory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbZboziCZCategory.Name = "tbZboziCZCategory";
            this.tbZboziCZCategory.TextChanged += new System.EventHandler(this.tbZboziCZCategory_TextChanged);
            // 
            // btnSelectZboziCZCategory
            // 
            this.btnSelectZboziCZCategory.Location = new System.Drawing.Point(385, 189);
            this.btnSelectZboziCZCategory.Size = new System.Drawing.Size(25, 22);
            this.btnSelectZboziCZCategory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectZboziCZCategory.Text = "...";
            this.btnSelectZboziCZCategory.Name = "btnSelectZboziCZCategory";
            this.btnSelectZboziCZCategory.Click += new System.EventHandler(this.btnSelectExternal_Click_1);
            // 
            // tsPropertyKinds
            // 
            this.tsPropertyKinds.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsParamKindUp,
            this.tsParamKindDown});
            this.tsPropertyKinds.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsPropertyKinds.Name = "tsPropertyKinds";
            // 
            // tsParamKindUp
            // 
            this.tsParamKindUp.Enabled = false;
            this.tsParamKindUp.Name = "tsParamKindUp";
            this.tsParamKindUp.Click += new System.EventHandler(this.tsParamKindUp_Click);
            // 
            // tsParamKindDown
            // 
            this.tsParamKindDown.Enabled = false;
            this.tsParamKindDown.Name = "tsParamKindDown";
            this.tsParamKindDown.Click += new System.EventHandler(this.tsParamKindDown_Click);
            // 
            // clPropertyKinds
            // 
            this.clPropertyKinds.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clPropertyKinds.FormattingEnabled = true;
            this.clPropertyKinds.Name = "clPropertyKinds";
            this.clPropertyKinds.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.clPropertyKinds_Format);
            this.clPropertyKinds.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clPropertyKinds_ItemCheck);
            this.clPropertyKinds.SelectedIndexChanged += new System.EventHandler(this.clPropertyKinds_SelectedIndexChanged);
            this.clPropertyKinds.Enter += new System.EventHandler(this.clPropertyKinds_Enter);
            // 
            // dgAccountDiscount
            // 
            this.dgAccountDiscount.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgAccountDiscountName,
            this.dgAccountDiscountValue});
            this.dgAccountDiscount.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgAccountDiscount.Size = new System.Drawing.Size(400, 150);
            this.dgAccountDiscount.VirtualMode = true;
            this.dgAccountDiscount.ReadOnly = true;
            this.dgAccountDiscount.AllowUserToAddRows = false;
            this.dgAccountDiscount.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgAccountDiscount.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgAccountDiscount.RowHeadersVisible = false;
            this.dgAccountDiscount.Name = "dgAccountDiscount";
            this.dgAccountDiscount.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgAccountDiscount_CellValueNeeded);
            this.dgAccountDiscount.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgAccountDiscount_UserDeletingRow);
            // 
            // dgAccountDiscountName
            // 
            this.dgAccountDiscountName.Name = "dgAccountDiscountName";
            // 
            // dgAccountDiscountValue
            // 
            this.dgAccountDiscountValue.Name = "dgAccountDiscountValue";
            // 
            // dgAccountGroupDiscount
            // 
            this.dgAccountGroupDiscount.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgAccountGroupDiscountName,
            this.dgAccountGroupDiscountValue});
            this.dgAccountGroupDiscount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgAccountGroupDiscount.Size = new System.Drawing.Size(400, 150);
            this.dgAccountGroupDiscount.VirtualMode = true;
            this.dgAccountGroupDiscount.ReadOnly = true;
            this.dgAccountGroupDiscount.AllowUserToAddRows = false;
            this.dgAccountGroupDiscount.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgAccountGroupDiscount.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgAccountGroupDiscount.RowHeadersVisible = false;
            this.dgAccountGroupDiscount.Name = "dgAccountGroupDiscount";
            this.dgAccountGroupDiscount.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgAccountGroupDiscount_CellValueNeeded);
            this.dgAccountGroupDiscount.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgAccountGroupDiscount_UserDeletingRow);
            // 
            // dgAccountGroupDiscountName
            // 
            this.dgAccountGroupDiscountName.Name = "dgAccountGroupDiscountName";
            // 
            // dgAccountGroupDiscountValue
            // 
            this.dgAccountGroupDiscountValue.Name = "dgAccountGroupDiscountValue";
            // 
            // ownfields
            // 
            this.ownfields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ownfields.Name = "ownfields";
            this.ownfields.OnDataChanged += new System.EventHandler(this.ownfields_datachanged);
            this.ownfields.OnLangAttrsChanged += new System.EventHandler(this.ownfields_OnLangAttrsChanged);
            // 
            // CategoriesCodebookEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.tbLangAttrs);
            this.Name = "CategoriesCodebookEdit";
            this.Size = new System.Drawing.Size(440, 420);
            this.tsPropertyKinds.ResumeLayout(false);
            this.tsPropertyKinds.PerformLayout();
            this.tsBanner.ResumeLayout(false);
            this.tsBanner.PerformLayout();
            this.pBanner.ResumeLayout(false);
            this.pBanner.PerformLayout();
            this.tsPictures.ResumeLayout(false);
            this.tsPictures.PerformLayout();
            this.tpUrlReference.ResumeLayout(false);
            this.tpUrlReference.PerformLayout();
            this.tpOwnFields.ResumeLayout(false);
            this.tpOwnFields.PerformLayout();
            this.tpDiscounts.ResumeLayout(false);
            this.tpDiscounts.PerformLayout();
            this.tpPropertyKinds.ResumeLayout(false);
            this.tpPropertyKinds.PerformLayout();
            this.tpSEO.ResumeLayout(false);
            this.tpSEO.PerformLayout();
            this.tpPictures.ResumeLayout(false);
            this.tpPictures.PerformLayout();
            this.tpKeyWords.ResumeLayout(false);
            this.tpKeyWords.PerformLayout();
            this.tpEnhancedDescription.ResumeLayout(false);
            this.tpEnhancedDescription.PerformLayout();
            this.tpDescription.ResumeLayout(false);
            this.tpDescription.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.tpGeneral.PerformLayout();
            this.tcMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgAccountDiscount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgAccountGroupDiscount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBanner)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Quaretix.InShop.Designer.GUI.Components.LangAttributesToolbar tbLangAttrs;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.TabPage tpDescription;
        private System.Windows.Forms.TabPage tpEnhancedDescription;
        private System.Windows.Forms.TabPage tpKeyWords;
        private System.Windows.Forms.TabPage tpPictures;
        private System.Windows.Forms.TabPage tpSEO;
        private System.Windows.Forms.TabPage tpPropertyKinds;
        private System.Windows.Forms.TabPage tpDiscounts;
        private System.Windows.Forms.TabPage tpOwnFields;
        private System.Windows.Forms.TabPage tpUrlReference;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leCategoryName;
        private System.Windows.Forms.CheckBox cbHidden;
        private System.Windows.Forms.CheckBox cbSaleForbidden;
        private System.Windows.Forms.Label lblDiscount;
        private Quaretix.InShop.Designer.GUI.Components.CurrencyEdit ceDiscount;
        private System.Windows.Forms.Label lblGuestDiscount;
        private Quaretix.InShop.Designer.GUI.Components.CurrencyEdit ceGuestDiscount;
        private Quaretix.InShop.Designer.GUI.Components.WYSIWYGEditor wysiwygEditorDescription;
        private Quaretix.InShop.Designer.GUI.Components.WYSIWYGEditor wysiwygEditorEnhancedDescription;
        private System.Windows.Forms.TextBox tbKeyWord;
        private System.Windows.Forms.Button btnAddKeyWord;
        private System.Windows.Forms.ListBox lbKeyWords;
        private System.Windows.Forms.Button btnDeleteKeyWord;
        private System.Windows.Forms.ToolStrip tsPictures;
        private System.Windows.Forms.ToolStripButton btnDeleteThumbnail;
        private System.Windows.Forms.ToolStripButton btnDeleteBigPicture;
        private System.Windows.Forms.ToolStripButton btnDeletePicture;
        private Quaretix.InShop.Designer.GUI.Components.ImageListBox imageListBox;
        private System.Windows.Forms.Panel pBanner;
        private System.Windows.Forms.ToolStrip tsBanner;
        private System.Windows.Forms.ToolStripButton btnDeleteBanner;
        private System.Windows.Forms.PictureBox pbBanner;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.CheckBox chbFriendlyNameEnabled;
        private System.Windows.Forms.TextBox tbFriendlyName;
        private System.Windows.Forms.CheckBox chbTitleEnabled;
        private System.Windows.Forms.TextBox tbTitle;
        private System.Windows.Forms.Label lblOldUrl;
        private System.Windows.Forms.TextBox tbOldUrl;
        private System.Windows.Forms.Label lblPageDescription;
        private System.Windows.Forms.TextBox tbPageDescription;
        private System.Windows.Forms.Label lblGoogleCategory;
        private System.Windows.Forms.TextBox tbGoogleCategory;
        private System.Windows.Forms.Button btnSelectGoogleCategory;
        private System.Windows.Forms.Label lblHeurekaCategory;
        private System.Windows.Forms.TextBox tbHeurekaCategory;
        private System.Windows.Forms.Button btnSelectHeurekaCategory;
        private System.Windows.Forms.Label lblZboziCZCategory;
        private System.Windows.Forms.TextBox tbZboziCZCategory;
        private System.Windows.Forms.Button btnSelectZboziCZCategory;
        private System.Windows.Forms.ToolStrip tsPropertyKinds;
        private System.Windows.Forms.ToolStripButton tsParamKindUp;
        private System.Windows.Forms.ToolStripButton tsParamKindDown;
        private System.Windows.Forms.CheckedListBox clPropertyKinds;
        private System.Windows.Forms.DataGridView dgAccountDiscount;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgAccountDiscountName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgAccountDiscountValue;
        private System.Windows.Forms.DataGridView dgAccountGroupDiscount;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgAccountGroupDiscountName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgAccountGroupDiscountValue;
        private Quaretix.InShop.Designer.GUI.Components.OwnFields ownfields;
    }
}
