namespace Quaretix.InShop.Designer.Modules.Orders
{
    partial class OrdersCodebookEdit
    {
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpOrder = new System.Windows.Forms.TabPage();
            this.gbRemark = new System.Windows.Forms.GroupBox();
            this.btnMaximizeComment = new Quaretix.InShop.Designer.GUI.Components.PKHoverButton();
            this.tbComment2 = new System.Windows.Forms.TextBox();
            this.gbContactAddress = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.oaecContactAddress = new OrderAddressEditControl();
            this.lbGoToAccount = new System.Windows.Forms.LinkLabel();
            this.gbDeliveryAddress = new System.Windows.Forms.GroupBox();
            this.oaecDeliveryAddress = new OrderAddressEditControl();
            this.gbInvoiceAddress = new System.Windows.Forms.GroupBox();
            this.oaecInvoiceAddress = new OrderAddressEditControl();
            this.gbPostage = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.leDeliveryPoint = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lShippingCode = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.btnResetDelivery = new System.Windows.Forms.Button();
            this.cbDeliveryMethodStatus = new System.Windows.Forms.ComboBox();
            this.lblDeliveryMethodStatus = new System.Windows.Forms.Label();
            this.ulPostage = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.leDeliveryMethod = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePostageVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePostagePriceVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePostagePrice = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.panel5 = new System.Windows.Forms.Panel();
            this.ulPacking = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.lePackingVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePackingPriceVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leDeliveryMethodPrice = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leDeliveryMethodPriceVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePackingPrice = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.gbPayment = new System.Windows.Forms.GroupBox();
            this.lblEETIsPostponed = new System.Windows.Forms.Label();
            this.pnlEETDoc = new System.Windows.Forms.Panel();
            this.lblEETFIKMissing = new System.Windows.Forms.Label();
            this.leEETBKP = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leEETFIK = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.leEETDocNum = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.btnResetPayment = new System.Windows.Forms.Button();
            this.cbPaymentState = new System.Windows.Forms.ComboBox();
            this.leVarSymbol = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.dtpPaymentAccepted = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.dtpPaymentIssued = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.lePaymentVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePaymentPriceVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePaymentPrice = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lePayment = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lblPaymentState = new System.Windows.Forms.Label();
            this.pnlEETMessages = new System.Windows.Forms.Panel();
            this.lblEETMessage = new System.Windows.Forms.Label();
            this.lblCaptionEET = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.gbPrices = new System.Windows.Forms.GroupBox();
            this.ceTotalPriceVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.ceTotalPrice = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.cePriceVAT = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.cePrice = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.gbParams = new System.Windows.Forms.GroupBox();
            this.pbVATInfo = new System.Windows.Forms.PictureBox();
            this.cbVATFree = new System.Windows.Forms.CheckBox();
            this.leVATCountry = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.pbAuctionProvider = new System.Windows.Forms.PictureBox();
            this.lbAuctionTransaction = new System.Windows.Forms.LinkLabel();
            this.btnResetOrderState = new System.Windows.Forms.Button();
            this.cbPreorder = new System.Windows.Forms.CheckBox();
            this.leOrderNumber = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.cbAccounted = new System.Windows.Forms.CheckBox();
            this.cbCancelRequested = new System.Windows.Forms.CheckBox();
            this.cbStatus = new System.Windows.Forms.ComboBox();
            this.dtpCreatedOn = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.lblStatus = new System.Windows.Forms.Label();
            this.dtpAccepted = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.dtpExecuted = new Quaretix.InShop.Designer.GUI.Components.AVLabeledDateTimePicker();
            this.tpProducts = new System.Windows.Forms.TabPage();
            this.wbOrderedProducts = new System.Windows.Forms.WebBrowser();
            this.tpComment = new System.Windows.Forms.TabPage();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.tbExtraPay = new System.Windows.Forms.TabPage();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.dgwExtraPay = new System.Windows.Forms.DataGridView();
            this.colText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValueWithVat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.stripExtraPay = new System.Windows.Forms.ToolStrip();
            this.toolStripExtraPayLabel = new System.Windows.Forms.ToolStripLabel();
            this.tpOptionalFields = new System.Windows.Forms.TabPage();
            this.tpPersonalData = new System.Windows.Forms.TabPage();
            this.processingReasonsControl = new Quaretix.InShop.Designer.Codebooks.GDPR.AssignedProcessingReasonsControl();
            this.mkToolTip1 = new Quaretix.InShop.Designer.GUI.Components.MKToolTip();
            this.tabControl1.SuspendLayout();
            this.tpOrder.SuspendLayout();
            this.gbRemark.SuspendLayout();
            this.gbContactAddress.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.gbDeliveryAddress.SuspendLayout();
            this.gbInvoiceAddress.SuspendLayout();
            this.gbPostage.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.gbPayment.SuspendLayout();
            this.pnlEETDoc.SuspendLayout();
            this.pnlEETMessages.SuspendLayout();
            this.gbPrices.SuspendLayout();
            this.gbParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbVATInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAuctionProvider)).BeginInit();
            this.tpProducts.SuspendLayout();
            this.tpComment.SuspendLayout();
            this.tbExtraPay.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgwExtraPay)).BeginInit();
            this.stripExtraPay.SuspendLayout();
            this.tpPersonalData.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpOrder);
            this.tabControl1.Controls.Add(this.tpProducts);
            this.tabControl1.Controls.Add(this.tpComment);
            this.tabControl1.Controls.Add(this.tbExtraPay);
            this.tabControl1.Controls.Add(this.tpOptionalFields);
            this.tabControl1.Controls.Add(this.tpPersonalData);
            this.tabControl1.Location = new System.Drawing.Point(18, 14);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1110, 708);
            this.tabControl1.TabIndex = 0;
            // 
            // tpOrder
            // 
            this.tpOrder.AutoScroll = true;
            this.tpOrder.Controls.Add(this.gbRemark);
            this.tpOrder.Controls.Add(this.gbContactAddress);
            this.tpOrder.Controls.Add(this.gbDeliveryAddress);
            this.tpOrder.Controls.Add(this.gbInvoiceAddress);
            this.tpOrder.Controls.Add(this.gbPostage);
            this.tpOrder.Controls.Add(this.gbPayment);
            this.tpOrder.Controls.Add(this.gbPrices);
            this.tpOrder.Controls.Add(this.gbParams);
            this.tpOrder.Location = new System.Drawing.Point(4, 22);
            this.tpOrder.Name = "tpOrder";
            this.tpOrder.Padding = new System.Windows.Forms.Padding(3);
            this.tpOrder.Size = new System.Drawing.Size(1102, 682);
            this.tpOrder.TabIndex = 0;
            this.tpOrder.Text = "tpBacis";
            this.tpOrder.UseVisualStyleBackColor = true;
            // 
            // gbRemark
            // 
            this.gbRemark.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.gbRemark.Controls.Add(this.btnMaximizeComment);
            this.gbRemark.Controls.Add(this.tbComment2);
            this.gbRemark.Location = new System.Drawing.Point(778, 381);
            this.gbRemark.Name = "gbRemark";
            this.gbRemark.Padding = new System.Windows.Forms.Padding(3, 15, 3, 3);
            this.gbRemark.Size = new System.Drawing.Size(251, 292);
            this.gbRemark.TabIndex = 138;
            this.gbRemark.TabStop = false;
            this.gbRemark.Text = "Poznámka";
            // 
            // btnMaximizeComment
            // 
            this.btnMaximizeComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMaximizeComment.FlatAppearance.BorderColor = System.Drawing.Color.Silver;
            this.btnMaximizeComment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMaximizeComment.Image = global::Quaretix.InShop.Designer.Modules.Orders.Properties.Resources.arrow_out;
            this.btnMaximizeComment.Location = new System.Drawing.Point(230, 8);
            this.btnMaximizeComment.Name = "btnMaximizeComment";
            this.btnMaximizeComment.Size = new System.Drawing.Size(21, 21);
            this.btnMaximizeComment.TabIndex = 19;
            this.btnMaximizeComment.UseVisualStyleBackColor = true;
            this.btnMaximizeComment.Click += new System.EventHandler(this.btnMaximizeComment_Click);
            // 
            // tbComment2
            // 
            this.tbComment2.BackColor = System.Drawing.SystemColors.Window;
            this.tbComment2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbComment2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbComment2.Location = new System.Drawing.Point(3, 29);
            this.tbComment2.Multiline = true;
            this.tbComment2.Name = "tbComment2";
            this.tbComment2.ReadOnly = true;
            this.tbComment2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbComment2.Size = new System.Drawing.Size(245, 260);
            this.tbComment2.TabIndex = 18;
            // 
            // gbContactAddress
            // 
            this.gbContactAddress.Controls.Add(this.tableLayoutPanel1);
            this.gbContactAddress.Location = new System.Drawing.Point(769, 6);
            this.gbContactAddress.Name = "gbContactAddress";
            this.gbContactAddress.Size = new System.Drawing.Size(260, 368);
            this.gbContactAddress.TabIndex = 137;
            this.gbContactAddress.TabStop = false;
            this.gbContactAddress.Text = "Kontaktni adresa";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.oaecContactAddress, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbGoToAccount, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 17);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(254, 348);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // oaecContactAddress
            // 
            this.oaecContactAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oaecContactAddress.Enabled = false;
            this.oaecContactAddress.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.oaecContactAddress.Location = new System.Drawing.Point(3, 3);
            this.oaecContactAddress.Name = "oaecContactAddress";
            this.oaecContactAddress.Size = new System.Drawing.Size(248, 322);
            this.oaecContactAddress.TabIndex = 0;
            // 
            // lbGoToAccount
            // 
            this.lbGoToAccount.AutoSize = true;
            this.lbGoToAccount.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lbGoToAccount.Location = new System.Drawing.Point(3, 328);
            this.lbGoToAccount.Name = "lbGoToAccount";
            this.lbGoToAccount.Size = new System.Drawing.Size(53, 13);
            this.lbGoToAccount.TabIndex = 1;
            this.lbGoToAccount.TabStop = true;
            this.lbGoToAccount.Text = "linkLabel1";
            this.lbGoToAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbGoToAccount_LinkClicked);
            // 
            // gbDeliveryAddress
            // 
            this.gbDeliveryAddress.Controls.Add(this.oaecDeliveryAddress);
            this.gbDeliveryAddress.Location = new System.Drawing.Point(503, 6);
            this.gbDeliveryAddress.Name = "gbDeliveryAddress";
            this.gbDeliveryAddress.Size = new System.Drawing.Size(260, 368);
            this.gbDeliveryAddress.TabIndex = 1;
            this.gbDeliveryAddress.TabStop = false;
            this.gbDeliveryAddress.Text = "Dorucovaci adresa";
            // 
            // oaecDeliveryAddress
            // 
            this.oaecDeliveryAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oaecDeliveryAddress.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.oaecDeliveryAddress.Location = new System.Drawing.Point(3, 17);
            this.oaecDeliveryAddress.Name = "oaecDeliveryAddress";
            this.oaecDeliveryAddress.Size = new System.Drawing.Size(254, 348);
            this.oaecDeliveryAddress.TabIndex = 117;
            this.oaecDeliveryAddress.DataChanged += new System.EventHandler<System.EventArgs>(this.oaecDeliveryAddress_DataChanged);
            // 
            // gbInvoiceAddress
            // 
            this.gbInvoiceAddress.Controls.Add(this.oaecInvoiceAddress);
            this.gbInvoiceAddress.Location = new System.Drawing.Point(237, 6);
            this.gbInvoiceAddress.Name = "gbInvoiceAddress";
            this.gbInvoiceAddress.Size = new System.Drawing.Size(260, 368);
            this.gbInvoiceAddress.TabIndex = 136;
            this.gbInvoiceAddress.TabStop = false;
            this.gbInvoiceAddress.Text = "Fakturacni adresa";
            // 
            // oaecInvoiceAddress
            // 
            this.oaecInvoiceAddress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oaecInvoiceAddress.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.oaecInvoiceAddress.Location = new System.Drawing.Point(3, 17);
            this.oaecInvoiceAddress.Name = "oaecInvoiceAddress";
            this.oaecInvoiceAddress.Size = new System.Drawing.Size(254, 348);
            this.oaecInvoiceAddress.TabIndex = 0;
            this.oaecInvoiceAddress.DataChanged += new System.EventHandler<System.EventArgs>(this.oaecInvoiceAddress_DataChanged);
            // 
            // gbPostage
            // 
            this.gbPostage.Controls.Add(this.tableLayoutPanel2);
            this.gbPostage.Location = new System.Drawing.Point(294, 455);
            this.gbPostage.Name = "gbPostage";
            this.gbPostage.Size = new System.Drawing.Size(474, 221);
            this.gbPostage.TabIndex = 16;
            this.gbPostage.TabStop = false;
            this.gbPostage.Text = "Dorucovaci metoda";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tableLayoutPanel2.Controls.Add(this.panel4, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel5, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 17);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(468, 201);
            this.tableLayoutPanel2.TabIndex = 16;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.leDeliveryPoint);
            this.panel4.Controls.Add(this.lShippingCode);
            this.panel4.Controls.Add(this.btnResetDelivery);
            this.panel4.Controls.Add(this.cbDeliveryMethodStatus);
            this.panel4.Controls.Add(this.lblDeliveryMethodStatus);
            this.panel4.Controls.Add(this.ulPostage);
            this.panel4.Controls.Add(this.leDeliveryMethod);
            this.panel4.Controls.Add(this.lePostageVAT);
            this.panel4.Controls.Add(this.lePostagePriceVAT);
            this.panel4.Controls.Add(this.lePostagePrice);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Margin = new System.Windows.Forms.Padding(0);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.panel4.Size = new System.Drawing.Size(257, 201);
            this.panel4.TabIndex = 0;
            // 
            // leDeliveryPoint
            // 
            this.leDeliveryPoint.AcceptsReturn = true;
            this.leDeliveryPoint.AcceptsTab = true;
            this.leDeliveryPoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leDeliveryPoint.BackColor = System.Drawing.SystemColors.Control;
            this.leDeliveryPoint.ClearButtonVisible = false;
            this.leDeliveryPoint.ClearOnBack = false;
            this.leDeliveryPoint.EmptyText = "";
            this.leDeliveryPoint.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryPoint.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryPoint.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leDeliveryPoint.LabelSpacing = 8;
            this.leDeliveryPoint.LabelText = "Výdejní místo";
            this.leDeliveryPoint.Location = new System.Drawing.Point(95, 25);
            this.leDeliveryPoint.Name = "leDeliveryPoint";
            this.leDeliveryPoint.ReadOnly = true;
            this.leDeliveryPoint.Size = new System.Drawing.Size(157, 21);
            this.leDeliveryPoint.TabIndex = 117;
            this.leDeliveryPoint.Text = "Dobirka";
            this.leDeliveryPoint.Visible = false;
            // 
            // lShippingCode
            // 
            this.lShippingCode.AcceptsReturn = true;
            this.lShippingCode.AcceptsTab = true;
            this.lShippingCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lShippingCode.BackColor = System.Drawing.SystemColors.Window;
            this.lShippingCode.ClearButtonVisible = false;
            this.lShippingCode.ClearOnBack = false;
            this.lShippingCode.EmptyText = "";
            this.lShippingCode.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lShippingCode.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lShippingCode.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lShippingCode.LabelSpacing = 8;
            this.lShippingCode.LabelText = "Expediční kód";
            this.lShippingCode.Location = new System.Drawing.Point(93, 78);
            this.lShippingCode.Name = "lShippingCode";
            this.lShippingCode.Size = new System.Drawing.Size(157, 21);
            this.lShippingCode.TabIndex = 110;
            this.lShippingCode.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.lShippingCode.Leave += new System.EventHandler(this.lShippingCode_Leave);
            // 
            // btnResetDelivery
            // 
            this.btnResetDelivery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResetDelivery.Location = new System.Drawing.Point(231, 50);
            this.btnResetDelivery.Name = "btnResetDelivery";
            this.btnResetDelivery.Size = new System.Drawing.Size(20, 22);
            this.btnResetDelivery.TabIndex = 104;
            this.btnResetDelivery.Text = "٭";
            this.btnResetDelivery.UseVisualStyleBackColor = true;
            this.btnResetDelivery.Click += new System.EventHandler(this.btnResetDelivery_Click);
            // 
            // cbDeliveryMethodStatus
            // 
            this.cbDeliveryMethodStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDeliveryMethodStatus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbDeliveryMethodStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeliveryMethodStatus.FormattingEnabled = true;
            this.cbDeliveryMethodStatus.Location = new System.Drawing.Point(93, 50);
            this.cbDeliveryMethodStatus.Name = "cbDeliveryMethodStatus";
            this.cbDeliveryMethodStatus.Size = new System.Drawing.Size(132, 22);
            this.cbDeliveryMethodStatus.TabIndex = 99;
            this.cbDeliveryMethodStatus.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbDeliveryMethodStatus_DrawItem);
            this.cbDeliveryMethodStatus.SelectedIndexChanged += new System.EventHandler(this.cbDeliveryMethodStatus_SelectedIndexChanged);
            // 
            // lblDeliveryMethodStatus
            // 
            this.lblDeliveryMethodStatus.Location = new System.Drawing.Point(6, 53);
            this.lblDeliveryMethodStatus.Name = "lblDeliveryMethodStatus";
            this.lblDeliveryMethodStatus.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.lblDeliveryMethodStatus.Size = new System.Drawing.Size(87, 13);
            this.lblDeliveryMethodStatus.TabIndex = 98;
            this.lblDeliveryMethodStatus.Text = "Stav dopravy";
            this.lblDeliveryMethodStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ulPostage
            // 
            this.ulPostage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ulPostage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulPostage.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulPostage.GradientHeight = 1;
            this.ulPostage.GradientLength = 80;
            this.ulPostage.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulPostage.LineStartLeft = 0;
            this.ulPostage.LineStartTop = 14;
            this.ulPostage.Location = new System.Drawing.Point(3, 102);
            this.ulPostage.Name = "ulPostage";
            this.ulPostage.Size = new System.Drawing.Size(242, 15);
            this.ulPostage.TabIndex = 93;
            this.ulPostage.Text = "Postovne";
            // 
            // leDeliveryMethod
            // 
            this.leDeliveryMethod.AcceptsReturn = true;
            this.leDeliveryMethod.AcceptsTab = true;
            this.leDeliveryMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leDeliveryMethod.BackColor = System.Drawing.SystemColors.Control;
            this.leDeliveryMethod.ClearButtonVisible = false;
            this.leDeliveryMethod.ClearOnBack = false;
            this.leDeliveryMethod.EmptyText = "";
            this.leDeliveryMethod.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryMethod.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryMethod.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leDeliveryMethod.LabelSpacing = 8;
            this.leDeliveryMethod.LabelText = "Zpusob dopravy";
            this.leDeliveryMethod.Location = new System.Drawing.Point(94, 3);
            this.leDeliveryMethod.Name = "leDeliveryMethod";
            this.leDeliveryMethod.ReadOnly = true;
            this.leDeliveryMethod.Size = new System.Drawing.Size(157, 21);
            this.leDeliveryMethod.TabIndex = 85;
            this.leDeliveryMethod.Text = "Dobirka";
            // 
            // lePostageVAT
            // 
            this.lePostageVAT.AcceptsReturn = true;
            this.lePostageVAT.AcceptsTab = true;
            this.lePostageVAT.BackColor = System.Drawing.SystemColors.Control;
            this.lePostageVAT.ClearButtonVisible = false;
            this.lePostageVAT.ClearOnBack = false;
            this.lePostageVAT.EmptyText = "";
            this.lePostageVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePostageVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePostageVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePostageVAT.LabelSpacing = 8;
            this.lePostageVAT.LabelText = "Sazba DPH";
            this.lePostageVAT.Location = new System.Drawing.Point(171, 174);
            this.lePostageVAT.Name = "lePostageVAT";
            this.lePostageVAT.ReadOnly = true;
            this.lePostageVAT.Size = new System.Drawing.Size(79, 21);
            this.lePostageVAT.TabIndex = 92;
            this.lePostageVAT.Text = "0%";
            this.lePostageVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePostagePriceVAT
            // 
            this.lePostagePriceVAT.AcceptsReturn = true;
            this.lePostagePriceVAT.AcceptsTab = true;
            this.lePostagePriceVAT.BackColor = System.Drawing.SystemColors.Control;
            this.lePostagePriceVAT.ClearButtonVisible = false;
            this.lePostagePriceVAT.ClearOnBack = false;
            this.lePostagePriceVAT.EmptyText = "";
            this.lePostagePriceVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePostagePriceVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePostagePriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePostagePriceVAT.LabelSpacing = 8;
            this.lePostagePriceVAT.LabelText = "Postovne s DPH";
            this.lePostagePriceVAT.Location = new System.Drawing.Point(171, 147);
            this.lePostagePriceVAT.Name = "lePostagePriceVAT";
            this.lePostagePriceVAT.ReadOnly = true;
            this.lePostagePriceVAT.Size = new System.Drawing.Size(79, 21);
            this.lePostagePriceVAT.TabIndex = 91;
            this.lePostagePriceVAT.Text = "0 kc";
            this.lePostagePriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePostagePrice
            // 
            this.lePostagePrice.AcceptsReturn = true;
            this.lePostagePrice.AcceptsTab = true;
            this.lePostagePrice.BackColor = System.Drawing.SystemColors.Control;
            this.lePostagePrice.ClearButtonVisible = false;
            this.lePostagePrice.ClearOnBack = false;
            this.lePostagePrice.EmptyText = "";
            this.lePostagePrice.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePostagePrice.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePostagePrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePostagePrice.LabelSpacing = 8;
            this.lePostagePrice.LabelText = "Postovne";
            this.lePostagePrice.Location = new System.Drawing.Point(171, 120);
            this.lePostagePrice.Name = "lePostagePrice";
            this.lePostagePrice.ReadOnly = true;
            this.lePostagePrice.Size = new System.Drawing.Size(79, 21);
            this.lePostagePrice.TabIndex = 90;
            this.lePostagePrice.Text = "9999 kc";
            this.lePostagePrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.ulPacking);
            this.panel5.Controls.Add(this.lePackingVAT);
            this.panel5.Controls.Add(this.lePackingPriceVAT);
            this.panel5.Controls.Add(this.leDeliveryMethodPrice);
            this.panel5.Controls.Add(this.leDeliveryMethodPriceVAT);
            this.panel5.Controls.Add(this.lePackingPrice);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(257, 0);
            this.panel5.Margin = new System.Windows.Forms.Padding(0);
            this.panel5.Name = "panel5";
            this.panel5.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panel5.Size = new System.Drawing.Size(211, 201);
            this.panel5.TabIndex = 1;
            // 
            // ulPacking
            // 
            this.ulPacking.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ulPacking.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulPacking.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulPacking.GradientHeight = 1;
            this.ulPacking.GradientLength = 80;
            this.ulPacking.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulPacking.LineStartLeft = 0;
            this.ulPacking.LineStartTop = 14;
            this.ulPacking.Location = new System.Drawing.Point(12, 102);
            this.ulPacking.Name = "ulPacking";
            this.ulPacking.Size = new System.Drawing.Size(196, 15);
            this.ulPacking.TabIndex = 96;
            this.ulPacking.Text = "Balne";
            // 
            // lePackingVAT
            // 
            this.lePackingVAT.AcceptsReturn = true;
            this.lePackingVAT.AcceptsTab = true;
            this.lePackingVAT.BackColor = System.Drawing.SystemColors.Control;
            this.lePackingVAT.ClearButtonVisible = false;
            this.lePackingVAT.ClearOnBack = false;
            this.lePackingVAT.EmptyText = "";
            this.lePackingVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackingVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackingVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePackingVAT.LabelSpacing = 8;
            this.lePackingVAT.LabelText = "Sazba DPH";
            this.lePackingVAT.Location = new System.Drawing.Point(123, 174);
            this.lePackingVAT.Name = "lePackingVAT";
            this.lePackingVAT.ReadOnly = true;
            this.lePackingVAT.Size = new System.Drawing.Size(83, 21);
            this.lePackingVAT.TabIndex = 95;
            this.lePackingVAT.Text = "0%";
            this.lePackingVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePackingPriceVAT
            // 
            this.lePackingPriceVAT.AcceptsReturn = true;
            this.lePackingPriceVAT.AcceptsTab = true;
            this.lePackingPriceVAT.BackColor = System.Drawing.SystemColors.Control;
            this.lePackingPriceVAT.ClearButtonVisible = false;
            this.lePackingPriceVAT.ClearOnBack = false;
            this.lePackingPriceVAT.EmptyText = "";
            this.lePackingPriceVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackingPriceVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackingPriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePackingPriceVAT.LabelSpacing = 8;
            this.lePackingPriceVAT.LabelText = "Balne s DPH";
            this.lePackingPriceVAT.Location = new System.Drawing.Point(123, 147);
            this.lePackingPriceVAT.Name = "lePackingPriceVAT";
            this.lePackingPriceVAT.ReadOnly = true;
            this.lePackingPriceVAT.Size = new System.Drawing.Size(83, 21);
            this.lePackingPriceVAT.TabIndex = 94;
            this.lePackingPriceVAT.Text = "0 kc";
            this.lePackingPriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // leDeliveryMethodPrice
            // 
            this.leDeliveryMethodPrice.AcceptsReturn = true;
            this.leDeliveryMethodPrice.AcceptsTab = true;
            this.leDeliveryMethodPrice.BackColor = System.Drawing.SystemColors.Control;
            this.leDeliveryMethodPrice.ClearButtonVisible = false;
            this.leDeliveryMethodPrice.ClearOnBack = false;
            this.leDeliveryMethodPrice.EmptyText = "";
            this.leDeliveryMethodPrice.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryMethodPrice.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryMethodPrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leDeliveryMethodPrice.LabelSpacing = 8;
            this.leDeliveryMethodPrice.LabelText = "Celkova cena";
            this.leDeliveryMethodPrice.Location = new System.Drawing.Point(123, 3);
            this.leDeliveryMethodPrice.Name = "leDeliveryMethodPrice";
            this.leDeliveryMethodPrice.ReadOnly = true;
            this.leDeliveryMethodPrice.Size = new System.Drawing.Size(83, 21);
            this.leDeliveryMethodPrice.TabIndex = 86;
            this.leDeliveryMethodPrice.Text = "0 kc";
            this.leDeliveryMethodPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // leDeliveryMethodPriceVAT
            // 
            this.leDeliveryMethodPriceVAT.AcceptsReturn = true;
            this.leDeliveryMethodPriceVAT.AcceptsTab = true;
            this.leDeliveryMethodPriceVAT.BackColor = System.Drawing.SystemColors.Control;
            this.leDeliveryMethodPriceVAT.ClearButtonVisible = false;
            this.leDeliveryMethodPriceVAT.ClearOnBack = false;
            this.leDeliveryMethodPriceVAT.EmptyText = "";
            this.leDeliveryMethodPriceVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryMethodPriceVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leDeliveryMethodPriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leDeliveryMethodPriceVAT.LabelSpacing = 8;
            this.leDeliveryMethodPriceVAT.LabelText = "Celkova cena s DPH";
            this.leDeliveryMethodPriceVAT.Location = new System.Drawing.Point(123, 30);
            this.leDeliveryMethodPriceVAT.Name = "leDeliveryMethodPriceVAT";
            this.leDeliveryMethodPriceVAT.ReadOnly = true;
            this.leDeliveryMethodPriceVAT.Size = new System.Drawing.Size(83, 21);
            this.leDeliveryMethodPriceVAT.TabIndex = 87;
            this.leDeliveryMethodPriceVAT.Text = "0 kc";
            this.leDeliveryMethodPriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePackingPrice
            // 
            this.lePackingPrice.AcceptsReturn = true;
            this.lePackingPrice.AcceptsTab = true;
            this.lePackingPrice.BackColor = System.Drawing.SystemColors.Control;
            this.lePackingPrice.ClearButtonVisible = false;
            this.lePackingPrice.ClearOnBack = false;
            this.lePackingPrice.EmptyText = "";
            this.lePackingPrice.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackingPrice.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePackingPrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePackingPrice.LabelSpacing = 8;
            this.lePackingPrice.LabelText = "Balne";
            this.lePackingPrice.Location = new System.Drawing.Point(123, 120);
            this.lePackingPrice.Name = "lePackingPrice";
            this.lePackingPrice.ReadOnly = true;
            this.lePackingPrice.Size = new System.Drawing.Size(83, 21);
            this.lePackingPrice.TabIndex = 93;
            this.lePackingPrice.Text = "0 kc";
            this.lePackingPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // gbPayment
            // 
            this.gbPayment.Controls.Add(this.lblEETIsPostponed);
            this.gbPayment.Controls.Add(this.pnlEETDoc);
            this.gbPayment.Controls.Add(this.btnResetPayment);
            this.gbPayment.Controls.Add(this.cbPaymentState);
            this.gbPayment.Controls.Add(this.leVarSymbol);
            this.gbPayment.Controls.Add(this.dtpPaymentAccepted);
            this.gbPayment.Controls.Add(this.dtpPaymentIssued);
            this.gbPayment.Controls.Add(this.lePaymentVAT);
            this.gbPayment.Controls.Add(this.lePaymentPriceVAT);
            this.gbPayment.Controls.Add(this.lePaymentPrice);
            this.gbPayment.Controls.Add(this.lePayment);
            this.gbPayment.Controls.Add(this.lblPaymentState);
            this.gbPayment.Controls.Add(this.pnlEETMessages);
            this.gbPayment.Controls.Add(this.lblCaptionEET);
            this.gbPayment.Location = new System.Drawing.Point(3, 380);
            this.gbPayment.Name = "gbPayment";
            this.gbPayment.Size = new System.Drawing.Size(282, 296);
            this.gbPayment.TabIndex = 15;
            this.gbPayment.TabStop = false;
            this.gbPayment.Text = "Platba";
            // 
            // lblEETIsPostponed
            // 
            this.lblEETIsPostponed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEETIsPostponed.Location = new System.Drawing.Point(170, 207);
            this.lblEETIsPostponed.Margin = new System.Windows.Forms.Padding(0);
            this.lblEETIsPostponed.Name = "lblEETIsPostponed";
            this.lblEETIsPostponed.Size = new System.Drawing.Size(111, 14);
            this.lblEETIsPostponed.TabIndex = 107;
            this.lblEETIsPostponed.Text = "Odesláno dodatečně";
            this.lblEETIsPostponed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlEETDoc
            // 
            this.pnlEETDoc.Controls.Add(this.lblEETFIKMissing);
            this.pnlEETDoc.Controls.Add(this.leEETBKP);
            this.pnlEETDoc.Controls.Add(this.leEETFIK);
            this.pnlEETDoc.Controls.Add(this.leEETDocNum);
            this.pnlEETDoc.Location = new System.Drawing.Point(3, 224);
            this.pnlEETDoc.Name = "pnlEETDoc";
            this.pnlEETDoc.Size = new System.Drawing.Size(279, 75);
            this.pnlEETDoc.TabIndex = 99;
            // 
            // lblEETFIKMissing
            // 
            this.lblEETFIKMissing.AutoSize = true;
            this.lblEETFIKMissing.Location = new System.Drawing.Point(8, 30);
            this.lblEETFIKMissing.Name = "lblEETFIKMissing";
            this.lblEETFIKMissing.Size = new System.Drawing.Size(51, 13);
            this.lblEETFIKMissing.TabIndex = 102;
            this.lblEETFIKMissing.Text = "FIK chybí";
            this.lblEETFIKMissing.Visible = false;
            // 
            // leEETBKP
            // 
            this.leEETBKP.AcceptsReturn = true;
            this.leEETBKP.AcceptsTab = true;
            this.leEETBKP.BackColor = System.Drawing.SystemColors.Control;
            this.leEETBKP.ClearButtonVisible = false;
            this.leEETBKP.ClearOnBack = false;
            this.leEETBKP.EmptyText = "";
            this.leEETBKP.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leEETBKP.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leEETBKP.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leEETBKP.LabelSpacing = 8;
            this.leEETBKP.LabelText = "BKP";
            this.leEETBKP.Location = new System.Drawing.Point(47, 48);
            this.leEETBKP.Name = "leEETBKP";
            this.leEETBKP.ReadOnly = true;
            this.leEETBKP.Size = new System.Drawing.Size(226, 21);
            this.leEETBKP.TabIndex = 98;
            this.leEETBKP.Text = "-";
            // 
            // leEETFIK
            // 
            this.leEETFIK.AcceptsReturn = true;
            this.leEETFIK.AcceptsTab = true;
            this.leEETFIK.BackColor = System.Drawing.SystemColors.Control;
            this.leEETFIK.ClearButtonVisible = false;
            this.leEETFIK.ClearOnBack = false;
            this.leEETFIK.EmptyText = "";
            this.leEETFIK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leEETFIK.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leEETFIK.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leEETFIK.LabelSpacing = 8;
            this.leEETFIK.LabelText = "FIK";
            this.leEETFIK.Location = new System.Drawing.Point(47, 25);
            this.leEETFIK.Name = "leEETFIK";
            this.leEETFIK.ReadOnly = true;
            this.leEETFIK.Size = new System.Drawing.Size(226, 21);
            this.leEETFIK.TabIndex = 98;
            this.leEETFIK.Text = "-";
            // 
            // leEETDocNum
            // 
            this.leEETDocNum.AcceptsReturn = true;
            this.leEETDocNum.AcceptsTab = true;
            this.leEETDocNum.BackColor = System.Drawing.SystemColors.Control;
            this.leEETDocNum.ClearButtonVisible = false;
            this.leEETDocNum.ClearOnBack = false;
            this.leEETDocNum.EmptyText = "";
            this.leEETDocNum.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leEETDocNum.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leEETDocNum.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leEETDocNum.LabelSpacing = 8;
            this.leEETDocNum.LabelText = "Č. ú.:";
            this.leEETDocNum.Location = new System.Drawing.Point(47, 2);
            this.leEETDocNum.Name = "leEETDocNum";
            this.leEETDocNum.ReadOnly = true;
            this.leEETDocNum.Size = new System.Drawing.Size(226, 21);
            this.leEETDocNum.TabIndex = 95;
            this.leEETDocNum.Text = "-";
            // 
            // btnResetPayment
            // 
            this.btnResetPayment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResetPayment.Location = new System.Drawing.Point(253, 115);
            this.btnResetPayment.Name = "btnResetPayment";
            this.btnResetPayment.Size = new System.Drawing.Size(20, 22);
            this.btnResetPayment.TabIndex = 72;
            this.btnResetPayment.Text = "٭";
            this.btnResetPayment.UseVisualStyleBackColor = true;
            this.btnResetPayment.Click += new System.EventHandler(this.btnResetPayment_Click);
            // 
            // cbPaymentState
            // 
            this.cbPaymentState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPaymentState.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbPaymentState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPaymentState.FormattingEnabled = true;
            this.cbPaymentState.Location = new System.Drawing.Point(115, 115);
            this.cbPaymentState.Name = "cbPaymentState";
            this.cbPaymentState.Size = new System.Drawing.Size(132, 22);
            this.cbPaymentState.TabIndex = 64;
            this.cbPaymentState.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbPaymentState_DrawItem);
            this.cbPaymentState.SelectedIndexChanged += new System.EventHandler(this.cbPaymentState_SelectedIndexChanged);
            // 
            // leVarSymbol
            // 
            this.leVarSymbol.AcceptsReturn = true;
            this.leVarSymbol.AcceptsTab = true;
            this.leVarSymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leVarSymbol.BackColor = System.Drawing.SystemColors.Window;
            this.leVarSymbol.ClearButtonVisible = false;
            this.leVarSymbol.ClearOnBack = false;
            this.leVarSymbol.EmptyText = "";
            this.leVarSymbol.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leVarSymbol.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leVarSymbol.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.leVarSymbol.LabelSpacing = 8;
            this.leVarSymbol.LabelText = "var symb";
            this.leVarSymbol.Location = new System.Drawing.Point(115, 138);
            this.leVarSymbol.Name = "leVarSymbol";
            this.leVarSymbol.ReadOnly = true;
            this.leVarSymbol.Size = new System.Drawing.Size(158, 21);
            this.leVarSymbol.TabIndex = 62;
            this.leVarSymbol.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leVarSymbol.Leave += new System.EventHandler(this.leVarSymbol_Leave);
            // 
            // dtpPaymentAccepted
            // 
            this.dtpPaymentAccepted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpPaymentAccepted.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpPaymentAccepted.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpPaymentAccepted.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.dtpPaymentAccepted.LabelSpacing = 8;
            this.dtpPaymentAccepted.LabelText = "Prijata dne";
            this.dtpPaymentAccepted.Location = new System.Drawing.Point(115, 182);
            this.dtpPaymentAccepted.Name = "dtpPaymentAccepted";
            this.dtpPaymentAccepted.Size = new System.Drawing.Size(158, 21);
            this.dtpPaymentAccepted.TabIndex = 60;
            this.dtpPaymentAccepted.Value = new System.DateTime(2007, 7, 30, 10, 44, 58, 541);
            this.dtpPaymentAccepted.ValueChanged += new System.EventHandler(this.dtpPaymentAccepted_ValueChanged);
            // 
            // dtpPaymentIssued
            // 
            this.dtpPaymentIssued.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpPaymentIssued.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpPaymentIssued.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpPaymentIssued.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.dtpPaymentIssued.LabelSpacing = 8;
            this.dtpPaymentIssued.LabelText = "Zadana dne";
            this.dtpPaymentIssued.Location = new System.Drawing.Point(115, 160);
            this.dtpPaymentIssued.Name = "dtpPaymentIssued";
            this.dtpPaymentIssued.Size = new System.Drawing.Size(158, 21);
            this.dtpPaymentIssued.TabIndex = 58;
            this.dtpPaymentIssued.Value = new System.DateTime(2007, 7, 30, 10, 44, 58, 557);
            this.dtpPaymentIssued.ValueChanged += new System.EventHandler(this.dtpPaymentIssued_ValueChanged);
            // 
            // lePaymentVAT
            // 
            this.lePaymentVAT.AcceptsReturn = true;
            this.lePaymentVAT.AcceptsTab = true;
            this.lePaymentVAT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lePaymentVAT.BackColor = System.Drawing.SystemColors.Control;
            this.lePaymentVAT.ClearButtonVisible = false;
            this.lePaymentVAT.ClearOnBack = false;
            this.lePaymentVAT.EmptyText = "";
            this.lePaymentVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePaymentVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePaymentVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePaymentVAT.LabelSpacing = 8;
            this.lePaymentVAT.LabelText = "Sazba DPH";
            this.lePaymentVAT.Location = new System.Drawing.Point(115, 89);
            this.lePaymentVAT.Name = "lePaymentVAT";
            this.lePaymentVAT.ReadOnly = true;
            this.lePaymentVAT.Size = new System.Drawing.Size(61, 21);
            this.lePaymentVAT.TabIndex = 56;
            this.lePaymentVAT.Text = "0 kc";
            this.lePaymentVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePaymentPriceVAT
            // 
            this.lePaymentPriceVAT.AcceptsReturn = true;
            this.lePaymentPriceVAT.AcceptsTab = true;
            this.lePaymentPriceVAT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lePaymentPriceVAT.BackColor = System.Drawing.SystemColors.Control;
            this.lePaymentPriceVAT.ClearButtonVisible = false;
            this.lePaymentPriceVAT.ClearOnBack = false;
            this.lePaymentPriceVAT.EmptyText = "";
            this.lePaymentPriceVAT.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePaymentPriceVAT.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePaymentPriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePaymentPriceVAT.LabelSpacing = 8;
            this.lePaymentPriceVAT.LabelText = "Poplatek s DPH";
            this.lePaymentPriceVAT.Location = new System.Drawing.Point(115, 65);
            this.lePaymentPriceVAT.Name = "lePaymentPriceVAT";
            this.lePaymentPriceVAT.ReadOnly = true;
            this.lePaymentPriceVAT.Size = new System.Drawing.Size(61, 21);
            this.lePaymentPriceVAT.TabIndex = 55;
            this.lePaymentPriceVAT.Text = "0 kc";
            this.lePaymentPriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePaymentPrice
            // 
            this.lePaymentPrice.AcceptsReturn = true;
            this.lePaymentPrice.AcceptsTab = true;
            this.lePaymentPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lePaymentPrice.BackColor = System.Drawing.SystemColors.Control;
            this.lePaymentPrice.ClearButtonVisible = false;
            this.lePaymentPrice.ClearOnBack = false;
            this.lePaymentPrice.EmptyText = "";
            this.lePaymentPrice.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePaymentPrice.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePaymentPrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePaymentPrice.LabelSpacing = 8;
            this.lePaymentPrice.LabelText = "Poplatek";
            this.lePaymentPrice.Location = new System.Drawing.Point(115, 41);
            this.lePaymentPrice.Name = "lePaymentPrice";
            this.lePaymentPrice.ReadOnly = true;
            this.lePaymentPrice.Size = new System.Drawing.Size(61, 21);
            this.lePaymentPrice.TabIndex = 54;
            this.lePaymentPrice.Text = "1000 kc";
            this.lePaymentPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lePayment
            // 
            this.lePayment.AcceptsReturn = true;
            this.lePayment.AcceptsTab = true;
            this.lePayment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lePayment.BackColor = System.Drawing.SystemColors.Control;
            this.lePayment.ClearButtonVisible = false;
            this.lePayment.ClearOnBack = false;
            this.lePayment.EmptyText = "";
            this.lePayment.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePayment.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lePayment.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.lePayment.LabelSpacing = 8;
            this.lePayment.LabelText = "Zpusob platby";
            this.lePayment.Location = new System.Drawing.Point(115, 17);
            this.lePayment.Name = "lePayment";
            this.lePayment.ReadOnly = true;
            this.lePayment.Size = new System.Drawing.Size(156, 21);
            this.lePayment.TabIndex = 53;
            this.lePayment.Text = "Posta";
            // 
            // lblPaymentState
            // 
            this.lblPaymentState.Location = new System.Drawing.Point(6, 121);
            this.lblPaymentState.Name = "lblPaymentState";
            this.lblPaymentState.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.lblPaymentState.Size = new System.Drawing.Size(102, 13);
            this.lblPaymentState.TabIndex = 63;
            this.lblPaymentState.Text = "Stav platby";
            this.lblPaymentState.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlEETMessages
            // 
            this.pnlEETMessages.Controls.Add(this.lblEETMessage);
            this.pnlEETMessages.Location = new System.Drawing.Point(3, 243);
            this.pnlEETMessages.Name = "pnlEETMessages";
            this.pnlEETMessages.Size = new System.Drawing.Size(274, 49);
            this.pnlEETMessages.TabIndex = 100;
            // 
            // lblEETMessage
            // 
            this.lblEETMessage.AutoSize = true;
            this.lblEETMessage.Location = new System.Drawing.Point(17, 14);
            this.lblEETMessage.Name = "lblEETMessage";
            this.lblEETMessage.Size = new System.Drawing.Size(79, 13);
            this.lblEETMessage.TabIndex = 0;
            this.lblEETMessage.Text = "Nepodléhá EET";
            // 
            // lblCaptionEET
            // 
            this.lblCaptionEET.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaptionEET.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblCaptionEET.GradientEndColor = System.Drawing.Color.Transparent;
            this.lblCaptionEET.GradientHeight = 1;
            this.lblCaptionEET.GradientLength = 80;
            this.lblCaptionEET.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.lblCaptionEET.LineStartLeft = 0;
            this.lblCaptionEET.LineStartTop = 14;
            this.lblCaptionEET.Location = new System.Drawing.Point(6, 207);
            this.lblCaptionEET.Name = "lblCaptionEET";
            this.lblCaptionEET.Size = new System.Drawing.Size(267, 15);
            this.lblCaptionEET.TabIndex = 96;
            this.lblCaptionEET.Text = "Účtenka EET - běžný režim";
            // 
            // gbPrices
            // 
            this.gbPrices.Controls.Add(this.ceTotalPriceVAT);
            this.gbPrices.Controls.Add(this.ceTotalPrice);
            this.gbPrices.Controls.Add(this.cePriceVAT);
            this.gbPrices.Controls.Add(this.cePrice);
            this.gbPrices.Location = new System.Drawing.Point(294, 380);
            this.gbPrices.Name = "gbPrices";
            this.gbPrices.Size = new System.Drawing.Size(474, 69);
            this.gbPrices.TabIndex = 14;
            this.gbPrices.TabStop = false;
            this.gbPrices.Text = "Ceny";
            // 
            // ceTotalPriceVAT
            // 
            this.ceTotalPriceVAT.AcceptsReturn = true;
            this.ceTotalPriceVAT.AcceptsTab = true;
            this.ceTotalPriceVAT.ClearButtonVisible = false;
            this.ceTotalPriceVAT.ClearOnBack = false;
            this.ceTotalPriceVAT.EmptyText = "";
            this.ceTotalPriceVAT.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ceTotalPriceVAT.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ceTotalPriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.ceTotalPriceVAT.LabelSpacing = 8;
            this.ceTotalPriceVAT.LabelText = "Celkova cena s DPH";
            this.ceTotalPriceVAT.Location = new System.Drawing.Point(379, 39);
            this.ceTotalPriceVAT.MaxLength = 20;
            this.ceTotalPriceVAT.Name = "ceTotalPriceVAT";
            this.ceTotalPriceVAT.ReadOnly = true;
            this.ceTotalPriceVAT.Size = new System.Drawing.Size(87, 21);
            this.ceTotalPriceVAT.TabIndex = 7;
            this.ceTotalPriceVAT.Text = "(nezadáno)   ";
            this.ceTotalPriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // ceTotalPrice
            // 
            this.ceTotalPrice.AcceptsReturn = true;
            this.ceTotalPrice.AcceptsTab = true;
            this.ceTotalPrice.ClearButtonVisible = false;
            this.ceTotalPrice.ClearOnBack = false;
            this.ceTotalPrice.EmptyText = "";
            this.ceTotalPrice.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ceTotalPrice.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ceTotalPrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.ceTotalPrice.LabelSpacing = 8;
            this.ceTotalPrice.LabelText = "Celkova cena";
            this.ceTotalPrice.Location = new System.Drawing.Point(379, 15);
            this.ceTotalPrice.MaxLength = 20;
            this.ceTotalPrice.Name = "ceTotalPrice";
            this.ceTotalPrice.ReadOnly = true;
            this.ceTotalPrice.Size = new System.Drawing.Size(87, 21);
            this.ceTotalPrice.TabIndex = 6;
            this.ceTotalPrice.Text = "(nezadáno)   ";
            this.ceTotalPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cePriceVAT
            // 
            this.cePriceVAT.AcceptsReturn = true;
            this.cePriceVAT.AcceptsTab = true;
            this.cePriceVAT.ClearButtonVisible = false;
            this.cePriceVAT.ClearOnBack = false;
            this.cePriceVAT.EmptyText = "";
            this.cePriceVAT.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cePriceVAT.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cePriceVAT.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.cePriceVAT.LabelSpacing = 8;
            this.cePriceVAT.LabelText = "Cena obsahu objednavky s DPH";
            this.cePriceVAT.Location = new System.Drawing.Point(174, 39);
            this.cePriceVAT.MaxLength = 20;
            this.cePriceVAT.Name = "cePriceVAT";
            this.cePriceVAT.ReadOnly = true;
            this.cePriceVAT.Size = new System.Drawing.Size(81, 21);
            this.cePriceVAT.TabIndex = 3;
            this.cePriceVAT.Text = "(nezadáno)   ";
            this.cePriceVAT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cePrice
            // 
            this.cePrice.AcceptsReturn = true;
            this.cePrice.AcceptsTab = true;
            this.cePrice.ClearButtonVisible = false;
            this.cePrice.ClearOnBack = false;
            this.cePrice.EmptyText = "";
            this.cePrice.ForeColor = System.Drawing.SystemColors.GrayText;
            this.cePrice.LabelFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cePrice.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.cePrice.LabelSpacing = 8;
            this.cePrice.LabelText = "Cena obsahu objednavky";
            this.cePrice.Location = new System.Drawing.Point(174, 15);
            this.cePrice.MaxLength = 20;
            this.cePrice.Name = "cePrice";
            this.cePrice.ReadOnly = true;
            this.cePrice.Size = new System.Drawing.Size(81, 21);
            this.cePrice.TabIndex = 0;
            this.cePrice.Text = "(nezadáno)   ";
            this.cePrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // gbParams
            // 
            this.gbParams.Controls.Add(this.pbVATInfo);
            this.gbParams.Controls.Add(this.cbVATFree);
            this.gbParams.Controls.Add(this.leVATCountry);
            this.gbParams.Controls.Add(this.pbAuctionProvider);
            this.gbParams.Controls.Add(this.lbAuctionTransaction);
            this.gbParams.Controls.Add(this.btnResetOrderState);
            this.gbParams.Controls.Add(this.cbPreorder);
            this.gbParams.Controls.Add(this.leOrderNumber);
            this.gbParams.Controls.Add(this.cbAccounted);
            this.gbParams.Controls.Add(this.cbCancelRequested);
            this.gbParams.Controls.Add(this.cbStatus);
            this.gbParams.Controls.Add(this.dtpCreatedOn);
            this.gbParams.Controls.Add(this.lblStatus);
            this.gbParams.Controls.Add(this.dtpAccepted);
            this.gbParams.Controls.Add(this.dtpExecuted);
            this.gbParams.Location = new System.Drawing.Point(6, 6);
            this.gbParams.Name = "gbParams";
            this.gbParams.Size = new System.Drawing.Size(225, 368);
            this.gbParams.TabIndex = 12;
            this.gbParams.TabStop = false;
            this.gbParams.Text = "Zakladni parametry";
            // 
            // pbVATInfo
            // 
            this.pbVATInfo.Image = global::Quaretix.InShop.Designer.Modules.Orders.Properties.Resources.QuestionMark_16x16;
            this.pbVATInfo.Location = new System.Drawing.Point(197, 340);
            this.pbVATInfo.Name = "pbVATInfo";
            this.pbVATInfo.Size = new System.Drawing.Size(22, 23);
            this.pbVATInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbVATInfo.TabIndex = 62;
            this.pbVATInfo.TabStop = false;
            this.pbVATInfo.Click += new System.EventHandler(this.pbVATInfo_Click);
            // 
            // cbVATFree
            // 
            this.cbVATFree.AutoSize = true;
            this.cbVATFree.Enabled = false;
            this.cbVATFree.Location = new System.Drawing.Point(118, 238);
            this.cbVATFree.Name = "cbVATFree";
            this.cbVATFree.Size = new System.Drawing.Size(99, 17);
            this.cbVATFree.TabIndex = 56;
            this.cbVATFree.Text = "Neúčtovat DPH";
            this.cbVATFree.UseVisualStyleBackColor = true;
            this.cbVATFree.CheckedChanged += new System.EventHandler(this.cbVATFree_CheckedChanged);
            // 
            // leVATCountry
            // 
            this.leVATCountry.AcceptsReturn = true;
            this.leVATCountry.AcceptsTab = true;
            this.leVATCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leVATCountry.BackColor = System.Drawing.SystemColors.Control;
            this.leVATCountry.ClearButtonVisible = false;
            this.leVATCountry.ClearOnBack = false;
            this.leVATCountry.EmptyText = "";
            this.leVATCountry.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leVATCountry.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leVATCountry.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.leVATCountry.LabelSpacing = 2;
            this.leVATCountry.LabelText = "Země určující sazby DPH";
            this.leVATCountry.Location = new System.Drawing.Point(9, 340);
            this.leVATCountry.Name = "leVATCountry";
            this.leVATCountry.ReadOnly = true;
            this.leVATCountry.Size = new System.Drawing.Size(184, 21);
            this.leVATCountry.TabIndex = 55;
            // 
            // pbAuctionProvider
            // 
            this.pbAuctionProvider.Image = global::Quaretix.InShop.Designer.Modules.Orders.Properties.Resources.aukro32x32;
            this.pbAuctionProvider.Location = new System.Drawing.Point(6, 276);
            this.pbAuctionProvider.Name = "pbAuctionProvider";
            this.pbAuctionProvider.Size = new System.Drawing.Size(32, 32);
            this.pbAuctionProvider.TabIndex = 27;
            this.pbAuctionProvider.TabStop = false;
            // 
            // lbAuctionTransaction
            // 
            this.lbAuctionTransaction.AutoSize = true;
            this.lbAuctionTransaction.Location = new System.Drawing.Point(44, 285);
            this.lbAuctionTransaction.Name = "lbAuctionTransaction";
            this.lbAuctionTransaction.Size = new System.Drawing.Size(53, 13);
            this.lbAuctionTransaction.TabIndex = 26;
            this.lbAuctionTransaction.TabStop = true;
            this.lbAuctionTransaction.Text = "linkLabel1";
            // 
            // btnResetOrderState
            // 
            this.btnResetOrderState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnResetOrderState.Location = new System.Drawing.Point(199, 192);
            this.btnResetOrderState.Name = "btnResetOrderState";
            this.btnResetOrderState.Size = new System.Drawing.Size(20, 22);
            this.btnResetOrderState.TabIndex = 20;
            this.btnResetOrderState.Text = "٭";
            this.btnResetOrderState.UseVisualStyleBackColor = true;
            this.btnResetOrderState.Click += new System.EventHandler(this.btnResetOrderState_Click);
            // 
            // cbPreorder
            // 
            this.cbPreorder.AutoSize = true;
            this.cbPreorder.Location = new System.Drawing.Point(6, 256);
            this.cbPreorder.Name = "cbPreorder";
            this.cbPreorder.Size = new System.Drawing.Size(68, 17);
            this.cbPreorder.TabIndex = 15;
            this.cbPreorder.Text = "Preorder";
            this.cbPreorder.UseVisualStyleBackColor = true;
            this.cbPreorder.CheckedChanged += new System.EventHandler(this.cbPreorder_CheckedChanged);
            // 
            // leOrderNumber
            // 
            this.leOrderNumber.AcceptsReturn = true;
            this.leOrderNumber.AcceptsTab = true;
            this.leOrderNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.leOrderNumber.ClearButtonVisible = false;
            this.leOrderNumber.ClearOnBack = false;
            this.leOrderNumber.EmptyText = "";
            this.leOrderNumber.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.leOrderNumber.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.leOrderNumber.LabelSpacing = 0;
            this.leOrderNumber.LabelText = "Cislo objednavky";
            this.leOrderNumber.Location = new System.Drawing.Point(6, 33);
            this.leOrderNumber.Name = "leOrderNumber";
            this.leOrderNumber.ReadOnly = true;
            this.leOrderNumber.Size = new System.Drawing.Size(213, 21);
            this.leOrderNumber.TabIndex = 0;
            // 
            // cbAccounted
            // 
            this.cbAccounted.AutoSize = true;
            this.cbAccounted.Location = new System.Drawing.Point(6, 238);
            this.cbAccounted.Name = "cbAccounted";
            this.cbAccounted.Size = new System.Drawing.Size(77, 17);
            this.cbAccounted.TabIndex = 11;
            this.cbAccounted.Text = "Zuctovano";
            this.cbAccounted.UseVisualStyleBackColor = true;
            this.cbAccounted.CheckedChanged += new System.EventHandler(this.cbAccounted_CheckedChanged);
            // 
            // cbCancelRequested
            // 
            this.cbCancelRequested.AutoSize = true;
            this.cbCancelRequested.Location = new System.Drawing.Point(6, 220);
            this.cbCancelRequested.Name = "cbCancelRequested";
            this.cbCancelRequested.Size = new System.Drawing.Size(102, 17);
            this.cbCancelRequested.TabIndex = 10;
            this.cbCancelRequested.Text = "Zadost o storno";
            this.cbCancelRequested.UseVisualStyleBackColor = true;
            this.cbCancelRequested.CheckedChanged += new System.EventHandler(this.cbCancelRequested_CheckedChanged);
            // 
            // cbStatus
            // 
            this.cbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbStatus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStatus.FormattingEnabled = true;
            this.cbStatus.ItemHeight = 16;
            this.cbStatus.Location = new System.Drawing.Point(6, 192);
            this.cbStatus.Name = "cbStatus";
            this.cbStatus.Size = new System.Drawing.Size(187, 22);
            this.cbStatus.TabIndex = 9;
            this.cbStatus.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbStatus_DrawItem);
            this.cbStatus.SelectedIndexChanged += new System.EventHandler(this.cbStatus_SelectedIndexChanged);
            // 
            // dtpCreatedOn
            // 
            this.dtpCreatedOn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpCreatedOn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCreatedOn.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpCreatedOn.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.dtpCreatedOn.LabelSpacing = 0;
            this.dtpCreatedOn.LabelText = "Vytvorena dne";
            this.dtpCreatedOn.Location = new System.Drawing.Point(6, 72);
            this.dtpCreatedOn.Name = "dtpCreatedOn";
            this.dtpCreatedOn.Size = new System.Drawing.Size(213, 21);
            this.dtpCreatedOn.TabIndex = 2;
            this.dtpCreatedOn.Value = new System.DateTime(2007, 7, 30, 10, 44, 59, 260);
            this.dtpCreatedOn.ValueChanged += new System.EventHandler(this.dtpCreatedOn_ValueChanged);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(8, 177);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(88, 13);
            this.lblStatus.TabIndex = 8;
            this.lblStatus.Text = "Stav objednavky";
            // 
            // dtpAccepted
            // 
            this.dtpAccepted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpAccepted.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpAccepted.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpAccepted.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.dtpAccepted.LabelSpacing = 0;
            this.dtpAccepted.LabelText = "Prijata dne";
            this.dtpAccepted.Location = new System.Drawing.Point(6, 111);
            this.dtpAccepted.Name = "dtpAccepted";
            this.dtpAccepted.Size = new System.Drawing.Size(213, 21);
            this.dtpAccepted.TabIndex = 5;
            this.dtpAccepted.Value = new System.DateTime(2007, 7, 30, 10, 44, 59, 275);
            this.dtpAccepted.ValueChanged += new System.EventHandler(this.dtpAccepted_ValueChanged);
            // 
            // dtpExecuted
            // 
            this.dtpExecuted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dtpExecuted.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpExecuted.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dtpExecuted.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.dtpExecuted.LabelSpacing = 0;
            this.dtpExecuted.LabelText = "Vyrizena dne";
            this.dtpExecuted.Location = new System.Drawing.Point(6, 150);
            this.dtpExecuted.Name = "dtpExecuted";
            this.dtpExecuted.Size = new System.Drawing.Size(213, 21);
            this.dtpExecuted.TabIndex = 7;
            this.dtpExecuted.Value = new System.DateTime(2007, 7, 30, 10, 44, 59, 291);
            this.dtpExecuted.ValueChanged += new System.EventHandler(this.dtpExecuted_ValueChanged);
            // 
            // tpProducts
            // 
            this.tpProducts.AutoScroll = true;
            this.tpProducts.Controls.Add(this.wbOrderedProducts);
            this.tpProducts.Location = new System.Drawing.Point(4, 22);
            this.tpProducts.Name = "tpProducts";
            this.tpProducts.Padding = new System.Windows.Forms.Padding(3);
            this.tpProducts.Size = new System.Drawing.Size(1102, 682);
            this.tpProducts.TabIndex = 1;
            this.tpProducts.Text = "tabPage2";
            this.tpProducts.UseVisualStyleBackColor = true;
            // 
            // wbOrderedProducts
            // 
            this.wbOrderedProducts.AllowWebBrowserDrop = false;
            this.wbOrderedProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbOrderedProducts.IsWebBrowserContextMenuEnabled = false;
            this.wbOrderedProducts.Location = new System.Drawing.Point(3, 3);
            this.wbOrderedProducts.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbOrderedProducts.Name = "wbOrderedProducts";
            this.wbOrderedProducts.Size = new System.Drawing.Size(1096, 676);
            this.wbOrderedProducts.TabIndex = 15;
            this.wbOrderedProducts.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.wbOrderedProducts_Navigating);
            this.wbOrderedProducts.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.wbOrderedProducts_PreviewKeyDown);
            // 
            // tpComment
            // 
            this.tpComment.AutoScroll = true;
            this.tpComment.Controls.Add(this.tbComment);
            this.tpComment.Location = new System.Drawing.Point(4, 22);
            this.tpComment.Name = "tpComment";
            this.tpComment.Padding = new System.Windows.Forms.Padding(3);
            this.tpComment.Size = new System.Drawing.Size(1102, 682);
            this.tpComment.TabIndex = 3;
            this.tpComment.Text = "poznamka";
            this.tpComment.UseVisualStyleBackColor = true;
            // 
            // tbComment
            // 
            this.tbComment.BackColor = System.Drawing.SystemColors.Window;
            this.tbComment.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbComment.Location = new System.Drawing.Point(3, 3);
            this.tbComment.Multiline = true;
            this.tbComment.Name = "tbComment";
            this.tbComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbComment.Size = new System.Drawing.Size(1096, 676);
            this.tbComment.TabIndex = 17;
            this.tbComment.TextChanged += new System.EventHandler(this.tbComment_TextChanged);
            this.tbComment.Leave += new System.EventHandler(this.tbComment_Leave);
            // 
            // tbExtraPay
            // 
            this.tbExtraPay.Controls.Add(this.panel6);
            this.tbExtraPay.Location = new System.Drawing.Point(4, 22);
            this.tbExtraPay.Margin = new System.Windows.Forms.Padding(6);
            this.tbExtraPay.Name = "tbExtraPay";
            this.tbExtraPay.Padding = new System.Windows.Forms.Padding(3);
            this.tbExtraPay.Size = new System.Drawing.Size(1102, 682);
            this.tbExtraPay.TabIndex = 4;
            this.tbExtraPay.Text = "Příplatky";
            this.tbExtraPay.UseVisualStyleBackColor = true;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel3);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(3, 3);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(1096, 676);
            this.panel6.TabIndex = 16;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panel3.Controls.Add(this.panel7);
            this.panel3.Controls.Add(this.stripExtraPay);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1096, 676);
            this.panel3.TabIndex = 16;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.dgwExtraPay);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel7.Location = new System.Drawing.Point(0, 25);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(1096, 651);
            this.panel7.TabIndex = 2;
            // 
            // dgwExtraPay
            // 
            this.dgwExtraPay.AllowUserToAddRows = false;
            this.dgwExtraPay.AllowUserToDeleteRows = false;
            this.dgwExtraPay.AllowUserToResizeColumns = false;
            this.dgwExtraPay.AllowUserToResizeRows = false;
            this.dgwExtraPay.BackgroundColor = System.Drawing.Color.White;
            this.dgwExtraPay.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgwExtraPay.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgwExtraPay.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgwExtraPay.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colText,
            this.colValue,
            this.colValueWithVat});
            this.dgwExtraPay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgwExtraPay.Location = new System.Drawing.Point(0, 0);
            this.dgwExtraPay.MultiSelect = false;
            this.dgwExtraPay.Name = "dgwExtraPay";
            this.dgwExtraPay.ReadOnly = true;
            this.dgwExtraPay.RowHeadersVisible = false;
            this.dgwExtraPay.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgwExtraPay.Size = new System.Drawing.Size(1096, 651);
            this.dgwExtraPay.TabIndex = 0;
            this.dgwExtraPay.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgwExtraPay_CellPainting);
            // 
            // colText
            // 
            this.colText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.colText.DefaultCellStyle = dataGridViewCellStyle1;
            this.colText.HeaderText = "colExtraPayLabel";
            this.colText.Name = "colText";
            this.colText.ReadOnly = true;
            // 
            // colValue
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colValue.DefaultCellStyle = dataGridViewCellStyle2;
            this.colValue.HeaderText = "bez DPH";
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            // 
            // colValueWithVat
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colValueWithVat.DefaultCellStyle = dataGridViewCellStyle3;
            this.colValueWithVat.HeaderText = "s DPH";
            this.colValueWithVat.Name = "colValueWithVat";
            this.colValueWithVat.ReadOnly = true;
            // 
            // stripExtraPay
            // 
            this.stripExtraPay.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.stripExtraPay.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripExtraPayLabel});
            this.stripExtraPay.Location = new System.Drawing.Point(0, 0);
            this.stripExtraPay.Name = "stripExtraPay";
            this.stripExtraPay.Size = new System.Drawing.Size(1096, 25);
            this.stripExtraPay.TabIndex = 1;
            this.stripExtraPay.Text = "toolStrip1";
            // 
            // toolStripExtraPayLabel
            // 
            this.toolStripExtraPayLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.toolStripExtraPayLabel.Name = "toolStripExtraPayLabel";
            this.toolStripExtraPayLabel.Size = new System.Drawing.Size(185, 22);
            this.toolStripExtraPayLabel.Text = "Zvláštní příplatky v objednávce";
            // 
            // tpOptionalFields
            // 
            this.tpOptionalFields.AutoScroll = true;
            this.tpOptionalFields.Location = new System.Drawing.Point(4, 22);
            this.tpOptionalFields.Name = "tpOptionalFields";
            this.tpOptionalFields.Padding = new System.Windows.Forms.Padding(3);
            this.tpOptionalFields.Size = new System.Drawing.Size(1102, 682);
            this.tpOptionalFields.TabIndex = 2;
            this.tpOptionalFields.Text = "Optional fields";
            this.tpOptionalFields.UseVisualStyleBackColor = true;
            // 
            // tpPersonalData
            // 
            this.tpPersonalData.Controls.Add(this.processingReasonsControl);
            this.tpPersonalData.Location = new System.Drawing.Point(4, 22);
            this.tpPersonalData.Name = "tpPersonalData";
            this.tpPersonalData.Padding = new System.Windows.Forms.Padding(3);
            this.tpPersonalData.Size = new System.Drawing.Size(1102, 682);
            this.tpPersonalData.TabIndex = 5;
            this.tpPersonalData.Text = "Osobní údaje";
            this.tpPersonalData.UseVisualStyleBackColor = true;
            // 
            // processingReasonsControl
            // 
            this.processingReasonsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.processingReasonsControl.AuxPersonalDataHolder = null;
            this.processingReasonsControl.Infrastructure = null;
            this.processingReasonsControl.Location = new System.Drawing.Point(6, 48);
            this.processingReasonsControl.MainPersonalDataHolder = null;
            this.processingReasonsControl.Name = "processingReasonsControl";
            this.processingReasonsControl.Size = new System.Drawing.Size(1090, 511);
            this.processingReasonsControl.TabIndex = 1;
            this.processingReasonsControl.DataChanged += new System.EventHandler(this.processingReasonsControl_DataChanged);
            // 
            // mkToolTip1
            // 
            this.mkToolTip1.AdjustSize = false;
            this.mkToolTip1.Image = null;
            this.mkToolTip1.OwnerDraw = true;
            this.mkToolTip1.TitleColor = System.Drawing.Color.Empty;
            this.mkToolTip1.TitleFontSize = 0F;
            // 
            // OrdersCodebookEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tabControl1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "OrdersCodebookEdit";
            this.Size = new System.Drawing.Size(1146, 722);
            this.tabControl1.ResumeLayout(false);
            this.tpOrder.ResumeLayout(false);
            this.gbRemark.ResumeLayout(false);
            this.gbRemark.PerformLayout();
            this.gbContactAddress.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.gbDeliveryAddress.ResumeLayout(false);
            this.gbInvoiceAddress.ResumeLayout(false);
            this.gbPostage.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.gbPayment.ResumeLayout(false);
            this.gbPayment.PerformLayout();
            this.pnlEETDoc.ResumeLayout(false);
            this.pnlEETDoc.PerformLayout();
            this.pnlEETMessages.ResumeLayout(false);
            this.pnlEETMessages.PerformLayout();
            this.gbPrices.ResumeLayout(false);
            this.gbPrices.PerformLayout();
            this.gbParams.ResumeLayout(false);
            this.gbParams.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbVATInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbAuctionProvider)).EndInit();
            this.tpProducts.ResumeLayout(false);
            this.tpComment.ResumeLayout(false);
            this.tpComment.PerformLayout();
            this.tbExtraPay.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgwExtraPay)).EndInit();
            this.stripExtraPay.ResumeLayout(false);
            this.stripExtraPay.PerformLayout();
            this.tpPersonalData.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
