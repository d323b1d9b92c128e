namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle
{
    partial class GetFiles
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblProductPath = new System.Windows.Forms.Label();
            this.txbOrderPath = new System.Windows.Forms.TextBox();
            this.txbProductPath = new System.Windows.Forms.TextBox();
            this.cbImportProducts = new System.Windows.Forms.CheckBox();
            this.btnBrowseProductFile = new System.Windows.Forms.Button();
            this.grbImportProducts = new System.Windows.Forms.GroupBox();
            this.lblOrderPath = new System.Windows.Forms.Label();
            this.grbImportAccounts = new System.Windows.Forms.GroupBox();
            this.lblCustomerPath = new System.Windows.Forms.Label();
            this.txbCustomerPath = new System.Windows.Forms.TextBox();
            this.btnBrowseCustomerFile = new System.Windows.Forms.Button();
            this.btnBrowseOrderFile = new System.Windows.Forms.Button();
            this.cbImportAccounts = new System.Windows.Forms.CheckBox();
            this.cbImportOrders = new System.Windows.Forms.CheckBox();
            this.cbAfterImportSendToServer = new System.Windows.Forms.CheckBox();
            this.grbImportOrders = new System.Windows.Forms.GroupBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.ulImp = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.rbWeb = new System.Windows.Forms.RadioButton();
            this.rbLocal = new System.Windows.Forms.RadioButton();
            this.grbImportProducts.SuspendLayout();
            this.grbImportAccounts.SuspendLayout();
            this.grbImportOrders.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblProductPath
            // 
            this.lblProductPath.AutoSize = true;
            this.lblProductPath.Location = new System.Drawing.Point(26, 36);
            this.lblProductPath.Name = "lblProductPath";
            this.lblProductPath.Size = new System.Drawing.Size(79, 13);
            this.lblProductPath.TabIndex = 11;
            this.lblProductPath.Text = "Datový soubor:";
            // 
            // txbOrderPath
            // 
            this.txbOrderPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txbOrderPath.Location = new System.Drawing.Point(108, 34);
            this.txbOrderPath.Name = "txbOrderPath";
            this.txbOrderPath.Size = new System.Drawing.Size(377, 20);
            this.txbOrderPath.TabIndex = 8;
            this.txbOrderPath.TextChanged += new System.EventHandler(this.txbCustomerPath_TextChanged);
            // 
            // txbProductPath
            // 
            this.txbProductPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txbProductPath.Location = new System.Drawing.Point(108, 33);
            this.txbProductPath.Name = "txbProductPath";
            this.txbProductPath.Size = new System.Drawing.Size(377, 20);
            this.txbProductPath.TabIndex = 9;
            this.txbProductPath.TextChanged += new System.EventHandler(this.txbCustomerPath_TextChanged);
            // 
            // cbImportProducts
            // 
            this.cbImportProducts.AutoSize = true;
            this.cbImportProducts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbImportProducts.Location = new System.Drawing.Point(33, 151);
            this.cbImportProducts.Name = "cbImportProducts";
            this.cbImportProducts.Size = new System.Drawing.Size(75, 17);
            this.cbImportProducts.TabIndex = 12;
            this.cbImportProducts.Text = "produkty";
            this.cbImportProducts.UseVisualStyleBackColor = true;
            this.cbImportProducts.CheckedChanged += new System.EventHandler(this.cbImportProducts_CheckedChanged);
            // 
            // btnBrowseProductFile
            // 
            this.btnBrowseProductFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseProductFile.Image = global::Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.Properties.Resources.folder_gray;
            this.btnBrowseProductFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBrowseProductFile.Location = new System.Drawing.Point(530, 31);
            this.btnBrowseProductFile.Name = "btnBrowseProductFile";
            this.btnBrowseProductFile.Size = new System.Drawing.Size(42, 23);
            this.btnBrowseProductFile.TabIndex = 10;
            this.btnBrowseProductFile.Text = "...";
            this.btnBrowseProductFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBrowseProductFile.UseVisualStyleBackColor = true;
            this.btnBrowseProductFile.Click += new System.EventHandler(this.btnBrowseProductFile_Click);
            // 
            // grbImportProducts
            // 
            this.grbImportProducts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grbImportProducts.Controls.Add(this.lblProductPath);
            this.grbImportProducts.Controls.Add(this.txbProductPath);
            this.grbImportProducts.Controls.Add(this.btnBrowseProductFile);
            this.grbImportProducts.Location = new System.Drawing.Point(24, 151);
            this.grbImportProducts.Name = "grbImportProducts";
            this.grbImportProducts.Size = new System.Drawing.Size(597, 60);
            this.grbImportProducts.TabIndex = 16;
            this.grbImportProducts.TabStop = false;
            this.grbImportProducts.Text = "groupBox3";
            // 
            // lblOrderPath
            // 
            this.lblOrderPath.AutoSize = true;
            this.lblOrderPath.Location = new System.Drawing.Point(26, 37);
            this.lblOrderPath.Name = "lblOrderPath";
            this.lblOrderPath.Size = new System.Drawing.Size(79, 13);
            this.lblOrderPath.TabIndex = 10;
            this.lblOrderPath.Text = "Datový soubor:";
            // 
            // grbImportAccounts
            // 
            this.grbImportAccounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grbImportAccounts.Controls.Add(this.lblCustomerPath);
            this.grbImportAccounts.Controls.Add(this.txbCustomerPath);
            this.grbImportAccounts.Controls.Add(this.btnBrowseCustomerFile);
            this.grbImportAccounts.Location = new System.Drawing.Point(24, 83);
            this.grbImportAccounts.Name = "grbImportAccounts";
            this.grbImportAccounts.Size = new System.Drawing.Size(597, 62);
            this.grbImportAccounts.TabIndex = 14;
            this.grbImportAccounts.TabStop = false;
            this.grbImportAccounts.Text = "groupBox1";
            // 
            // lblCustomerPath
            // 
            this.lblCustomerPath.AutoSize = true;
            this.lblCustomerPath.Location = new System.Drawing.Point(26, 38);
            this.lblCustomerPath.Name = "lblCustomerPath";
            this.lblCustomerPath.Size = new System.Drawing.Size(79, 13);
            this.lblCustomerPath.TabIndex = 7;
            this.lblCustomerPath.Text = "Datový soubor:";
            // 
            // txbCustomerPath
            // 
            this.txbCustomerPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txbCustomerPath.Location = new System.Drawing.Point(108, 35);
            this.txbCustomerPath.Name = "txbCustomerPath";
            this.txbCustomerPath.Size = new System.Drawing.Size(377, 20);
            this.txbCustomerPath.TabIndex = 5;
            this.txbCustomerPath.TextChanged += new System.EventHandler(this.txbCustomerPath_TextChanged);
            // 
            // btnBrowseCustomerFile
            // 
            this.btnBrowseCustomerFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseCustomerFile.Image = global::Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.Properties.Resources.folder_gray;
            this.btnBrowseCustomerFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBrowseCustomerFile.Location = new System.Drawing.Point(530, 33);
            this.btnBrowseCustomerFile.Name = "btnBrowseCustomerFile";
            this.btnBrowseCustomerFile.Size = new System.Drawing.Size(42, 23);
            this.btnBrowseCustomerFile.TabIndex = 6;
            this.btnBrowseCustomerFile.Text = "...";
            this.btnBrowseCustomerFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBrowseCustomerFile.UseVisualStyleBackColor = true;
            this.btnBrowseCustomerFile.Click += new System.EventHandler(this.btnBrowseCustomerFile_Click);
            // 
            // btnBrowseOrderFile
            // 
            this.btnBrowseOrderFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseOrderFile.Image = global::Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.Properties.Resources.folder_gray;
            this.btnBrowseOrderFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBrowseOrderFile.Location = new System.Drawing.Point(530, 32);
            this.btnBrowseOrderFile.Name = "btnBrowseOrderFile";
            this.btnBrowseOrderFile.Size = new System.Drawing.Size(42, 23);
            this.btnBrowseOrderFile.TabIndex = 9;
            this.btnBrowseOrderFile.Text = "...";
            this.btnBrowseOrderFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBrowseOrderFile.UseVisualStyleBackColor = true;
            this.btnBrowseOrderFile.Click += new System.EventHandler(this.btnBrowseOrderFile_Click);
            // 
            // cbImportAccounts
            // 
            this.cbImportAccounts.AutoSize = true;
            this.cbImportAccounts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbImportAccounts.Location = new System.Drawing.Point(33, 82);
            this.cbImportAccounts.Name = "cbImportAccounts";
            this.cbImportAccounts.Size = new System.Drawing.Size(82, 17);
            this.cbImportAccounts.TabIndex = 10;
            this.cbImportAccounts.Text = "zakazniky";
            this.cbImportAccounts.UseVisualStyleBackColor = true;
            this.cbImportAccounts.CheckedChanged += new System.EventHandler(this.cbImportAccounts_CheckedChanged);
            // 
            // cbImportOrders
            // 
            this.cbImportOrders.AutoSize = true;
            this.cbImportOrders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbImportOrders.Location = new System.Drawing.Point(33, 215);
            this.cbImportOrders.Name = "cbImportOrders";
            this.cbImportOrders.Size = new System.Drawing.Size(91, 17);
            this.cbImportOrders.TabIndex = 11;
            this.cbImportOrders.Text = "objednavky";
            this.cbImportOrders.UseVisualStyleBackColor = true;
            this.cbImportOrders.CheckedChanged += new System.EventHandler(this.cbImportOrders_CheckedChanged);
            // 
            // cbAfterImportSendToServer
            // 
            this.cbAfterImportSendToServer.AutoSize = true;
            this.cbAfterImportSendToServer.Location = new System.Drawing.Point(31, 294);
            this.cbAfterImportSendToServer.Name = "cbAfterImportSendToServer";
            this.cbAfterImportSendToServer.Size = new System.Drawing.Size(225, 17);
            this.cbAfterImportSendToServer.TabIndex = 13;
            this.cbAfterImportSendToServer.Text = "Po importu do managera odeslat na server";
            this.cbAfterImportSendToServer.UseVisualStyleBackColor = true;
            // 
            // grbImportOrders
            // 
            this.grbImportOrders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grbImportOrders.Controls.Add(this.lblOrderPath);
            this.grbImportOrders.Controls.Add(this.txbOrderPath);
            this.grbImportOrders.Controls.Add(this.btnBrowseOrderFile);
            this.grbImportOrders.Location = new System.Drawing.Point(24, 217);
            this.grbImportOrders.Name = "grbImportOrders";
            this.grbImportOrders.Size = new System.Drawing.Size(597, 61);
            this.grbImportOrders.TabIndex = 15;
            this.grbImportOrders.TabStop = false;
            this.grbImportOrders.Text = "groupBox2";
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(237, 69);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(359, 13);
            this.lblInfo.TabIndex = 27;
            this.lblInfo.Text = "(pole \"Datový soubor\" může obsahovat i webové umístění souboru s daty)";
            this.lblInfo.Visible = false;
            // 
            // ulImp
            // 
            this.ulImp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ulImp.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulImp.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulImp.GradientHeight = 1;
            this.ulImp.GradientLength = 80;
            this.ulImp.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulImp.LineStartLeft = 0;
            this.ulImp.LineStartTop = 14;
            this.ulImp.Location = new System.Drawing.Point(30, 11);
            this.ulImp.Name = "ulImp";
            this.ulImp.Size = new System.Drawing.Size(600, 15);
            this.ulImp.TabIndex = 26;
            this.ulImp.Text = "Vyberte agendy k importu a zadejte jejich umístění";
            // 
            // timer1
            // 
            this.timer1.Interval = 1500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // rbWeb
            // 
            this.rbWeb.AutoSize = true;
            this.rbWeb.Location = new System.Drawing.Point(33, 48);
            this.rbWeb.Name = "rbWeb";
            this.rbWeb.Size = new System.Drawing.Size(171, 17);
            this.rbWeb.TabIndex = 28;
            this.rbWeb.TabStop = true;
            this.rbWeb.Text = "Data se nacházejí na internetu";
            this.rbWeb.UseVisualStyleBackColor = true;
            this.rbWeb.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // rbLocal
            // 
            this.rbLocal.AutoSize = true;
            this.rbLocal.Location = new System.Drawing.Point(254, 48);
            this.rbLocal.Name = "rbLocal";
            this.rbLocal.Size = new System.Drawing.Size(181, 17);
            this.rbLocal.TabIndex = 29;
            this.rbLocal.TabStop = true;
            this.rbLocal.Text = "Data mám již stažena do souborů";
            this.rbLocal.UseVisualStyleBackColor = true;
            this.rbLocal.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
            // 
            // GetFiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbLocal);
            this.Controls.Add(this.rbWeb);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.cbImportAccounts);
            this.Controls.Add(this.ulImp);
            this.Controls.Add(this.cbImportProducts);
            this.Controls.Add(this.grbImportProducts);
            this.Controls.Add(this.grbImportAccounts);
            this.Controls.Add(this.cbImportOrders);
            this.Controls.Add(this.cbAfterImportSendToServer);
            this.Controls.Add(this.grbImportOrders);
            this.Name = "GetFiles";
            this.Size = new System.Drawing.Size(658, 397);
            this.grbImportProducts.ResumeLayout(false);
            this.grbImportProducts.PerformLayout();
            this.grbImportAccounts.ResumeLayout(false);
            this.grbImportAccounts.PerformLayout();
            this.grbImportOrders.ResumeLayout(false);
            this.grbImportOrders.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblProductPath;
        private System.Windows.Forms.TextBox txbOrderPath;
        private System.Windows.Forms.TextBox txbProductPath;
        public System.Windows.Forms.CheckBox cbImportProducts;
        private System.Windows.Forms.Button btnBrowseProductFile;
        private System.Windows.Forms.GroupBox grbImportProducts;
        private System.Windows.Forms.Label lblOrderPath;
        private System.Windows.Forms.GroupBox grbImportAccounts;
        private System.Windows.Forms.Label lblCustomerPath;
        private System.Windows.Forms.TextBox txbCustomerPath;
        private System.Windows.Forms.Button btnBrowseCustomerFile;
        private System.Windows.Forms.Button btnBrowseOrderFile;
        public System.Windows.Forms.CheckBox cbImportAccounts;
        public System.Windows.Forms.CheckBox cbImportOrders;
        public System.Windows.Forms.CheckBox cbAfterImportSendToServer;
        private System.Windows.Forms.GroupBox grbImportOrders;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulImp;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.RadioButton rbWeb;
        private System.Windows.Forms.RadioButton rbLocal;
    }
}
