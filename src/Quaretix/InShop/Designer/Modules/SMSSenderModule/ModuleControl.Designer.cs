namespace Quaretix.InShop.Designer.Modules.SMSSenderModule
{
    partial class ModuleControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>        
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleControl));
            this.lblTabDesc = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tcSMSSender = new System.Windows.Forms.TabControl();
            this.tpSMSSenderSetting = new System.Windows.Forms.TabPage();
            this.gbSMSSenderSettings = new System.Windows.Forms.GroupBox();
            this.cbGateList = new System.Windows.Forms.ComboBox();
            this.avlePassword = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.avleLogin = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.lblSelectGate = new System.Windows.Forms.Label();
            this.gbSMSSending = new System.Windows.Forms.GroupBox();
            this.lbStates = new Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox();
            this.cbDeliveries = new System.Windows.Forms.CheckBox();
            this.cbImpossibleExecute = new System.Windows.Forms.CheckBox();
            this.cbCanceled = new System.Windows.Forms.CheckBox();
            this.cbOnTheWay = new System.Windows.Forms.CheckBox();
            this.cbExecuting = new System.Windows.Forms.CheckBox();
            this.cbAdmittedByDealer = new System.Windows.Forms.CheckBox();
            this.rbOwnSetting = new System.Windows.Forms.RadioButton();
            this.rbSendWithMail = new System.Windows.Forms.RadioButton();
            this.tpSMSSenderTexts = new System.Windows.Forms.TabPage();
            this.cbEnableSMSSender = new System.Windows.Forms.CheckBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnSaveChanges = new System.Windows.Forms.ToolStripButton();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.tpMain = new Quaretix.InShop.Designer.GUI.Components.AVThickPanel();
            this.panel3.SuspendLayout();
            this.tcSMSSender.SuspendLayout();
            this.tpSMSSenderSetting.SuspendLayout();
            this.gbSMSSenderSettings.SuspendLayout();
            this.gbSMSSending.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTabDesc
            // 
            this.lblTabDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTabDesc.BackColor = System.Drawing.Color.Transparent;
            this.lblTabDesc.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTabDesc.Location = new System.Drawing.Point(41, 50);
            this.lblTabDesc.Name = "lblTabDesc";
            this.lblTabDesc.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.lblTabDesc.Size = new System.Drawing.Size(785, 32);
            this.lblTabDesc.TabIndex = 17;
            this.lblTabDesc.Text = "lblTabDesc";
            this.lblTabDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.tcSMSSender);
            this.panel3.Controls.Add(this.cbEnableSMSSender);
            this.panel3.Location = new System.Drawing.Point(3, 121);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(823, 498);
            this.panel3.TabIndex = 18;
            // 
            // tcSMSSender
            // 
            this.tcSMSSender.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcSMSSender.Controls.Add(this.tpSMSSenderSetting);
            this.tcSMSSender.Controls.Add(this.tpSMSSenderTexts);
            this.tcSMSSender.Location = new System.Drawing.Point(3, 37);
            this.tcSMSSender.Name = "tcSMSSender";
            this.tcSMSSender.SelectedIndex = 0;
            this.tcSMSSender.Size = new System.Drawing.Size(815, 456);
            this.tcSMSSender.TabIndex = 9;
            // 
            // tpSMSSenderSetting
            // 
            this.tpSMSSenderSetting.Controls.Add(this.gbSMSSenderSettings);
            this.tpSMSSenderSetting.Controls.Add(this.gbSMSSending);
            this.tpSMSSenderSetting.Location = new System.Drawing.Point(4, 22);
            this.tpSMSSenderSetting.Name = "tpSMSSenderSetting";
            this.tpSMSSenderSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tpSMSSenderSetting.Size = new System.Drawing.Size(807, 430);
            this.tpSMSSenderSetting.TabIndex = 0;
            this.tpSMSSenderSetting.Text = "tpSMSSenderSetting";
            this.tpSMSSenderSetting.UseVisualStyleBackColor = true;
            // 
            // gbSMSSenderSettings
            // 
            this.gbSMSSenderSettings.Controls.Add(this.cbGateList);
            this.gbSMSSenderSettings.Controls.Add(this.avlePassword);
            this.gbSMSSenderSettings.Controls.Add(this.avleLogin);
            this.gbSMSSenderSettings.Controls.Add(this.lblSelectGate);
            this.gbSMSSenderSettings.Location = new System.Drawing.Point(6, 6);
            this.gbSMSSenderSettings.Name = "gbSMSSenderSettings";
            this.gbSMSSenderSettings.Size = new System.Drawing.Size(334, 241);
            this.gbSMSSenderSettings.TabIndex = 7;
            this.gbSMSSenderSettings.TabStop = false;
            this.gbSMSSenderSettings.Text = "Nastaveni SMS zprav";
            // 
            // cbGateList
            // 
            this.cbGateList.FormattingEnabled = true;
            this.cbGateList.Location = new System.Drawing.Point(165, 20);
            this.cbGateList.Name = "cbGateList";
            this.cbGateList.Size = new System.Drawing.Size(163, 21);
            this.cbGateList.TabIndex = 13;
            this.cbGateList.SelectedIndexChanged += new System.EventHandler(this.cbGateList_SelectedIndexChanged);
            this.cbGateList.EnabledChanged += new System.EventHandler(this.cbGateList_EnabledChanged);
            this.cbGateList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            this.cbGateList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cbGateList_KeyPress);
            // 
            // avlePassword
            // 
            this.avlePassword.AcceptsReturn = true;
            this.avlePassword.AcceptsTab = true;
            this.avlePassword.EmptyText = "";
            this.avlePassword.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.avlePassword.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.avlePassword.LabelSpacing = 8;
            this.avlePassword.LabelText = "avlePassword";
            this.avlePassword.Location = new System.Drawing.Point(165, 73);
            this.avlePassword.MaxLength = 20;
            this.avlePassword.Name = "avlePassword";
            this.avlePassword.Size = new System.Drawing.Size(163, 20);
            this.avlePassword.TabIndex = 10;
            this.avlePassword.UseSystemPasswordChar = true;
            this.avlePassword.TextChanged += new System.EventHandler(this.avlePassword_TextChanged);
            this.avlePassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // avleLogin
            // 
            this.avleLogin.AcceptsReturn = true;
            this.avleLogin.AcceptsTab = true;
            this.avleLogin.EmptyText = "";
            this.avleLogin.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.avleLogin.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Left;
            this.avleLogin.LabelSpacing = 8;
            this.avleLogin.LabelText = "avleLogin";
            this.avleLogin.Location = new System.Drawing.Point(165, 47);
            this.avleLogin.MaxLength = 20;
            this.avleLogin.Name = "avleLogin";
            this.avleLogin.Size = new System.Drawing.Size(163, 20);
            this.avleLogin.TabIndex = 7;
            this.avleLogin.TextChanged += new System.EventHandler(this.avleLogin_TextChanged);
            this.avleLogin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // lblSelectGate
            // 
            this.lblSelectGate.AutoSize = true;
            this.lblSelectGate.Location = new System.Drawing.Point(67, 23);
            this.lblSelectGate.Name = "lblSelectGate";
            this.lblSelectGate.Size = new System.Drawing.Size(92, 13);
            this.lblSelectGate.TabIndex = 0;
            this.lblSelectGate.Text = "Vyber SMS brany:";
            // 
            // gbSMSSending
            // 
            this.gbSMSSending.Controls.Add(this.lbStates);
            this.gbSMSSending.Controls.Add(this.cbDeliveries);
            this.gbSMSSending.Controls.Add(this.cbImpossibleExecute);
            this.gbSMSSending.Controls.Add(this.cbCanceled);
            this.gbSMSSending.Controls.Add(this.cbOnTheWay);
            this.gbSMSSending.Controls.Add(this.cbExecuting);
            this.gbSMSSending.Controls.Add(this.cbAdmittedByDealer);
            this.gbSMSSending.Controls.Add(this.rbOwnSetting);
            this.gbSMSSending.Controls.Add(this.rbSendWithMail);
            this.gbSMSSending.Location = new System.Drawing.Point(346, 6);
            this.gbSMSSending.Name = "gbSMSSending";
            this.gbSMSSending.Size = new System.Drawing.Size(311, 241);
            this.gbSMSSending.TabIndex = 8;
            this.gbSMSSending.TabStop = false;
            this.gbSMSSending.Text = "SMS Sending";
            // 
            // lbStates
            // 
            this.lbStates.FormattingEnabled = true;
            this.lbStates.HighlightedItem = -1;
            this.lbStates.HightlightEndColor = System.Drawing.Color.FromArgb(10, 255, 0, 0);
            this.lbStates.HightlightFontStyle = System.Drawing.FontStyle.Bold;
            this.lbStates.HightlightStartColor = System.Drawing.Color.FromArgb(70, 255, 0, 0);
            this.lbStates.Location = new System.Drawing.Point(31, 65);
            this.lbStates.Name = "lbStates";
            this.lbStates.Size = new System.Drawing.Size(261, 169);
            this.lbStates.TabIndex = 8;
            this.lbStates.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbStates_ItemCheck);
            this.lbStates.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.lbStates_Format);
            // 
            // cbDeliveries
            // 
            this.cbDeliveries.AutoSize = true;
            this.cbDeliveries.Location = new System.Drawing.Point(31, 157);
            this.cbDeliveries.Name = "cbDeliveries";
            this.cbDeliveries.Size = new System.Drawing.Size(86, 17);
            this.cbDeliveries.TabIndex = 7;
            this.cbDeliveries.Text = "Expedovano";
            this.cbDeliveries.UseVisualStyleBackColor = true;
            this.cbDeliveries.CheckedChanged += new System.EventHandler(this.cbDeliveries_CheckedChanged);
            this.cbDeliveries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // cbImpossibleExecute
            // 
            this.cbImpossibleExecute.AutoSize = true;
            this.cbImpossibleExecute.Location = new System.Drawing.Point(31, 88);
            this.cbImpossibleExecute.Name = "cbImpossibleExecute";
            this.cbImpossibleExecute.Size = new System.Drawing.Size(83, 17);
            this.cbImpossibleExecute.TabIndex = 6;
            this.cbImpossibleExecute.Text = "Nelze vyridit";
            this.cbImpossibleExecute.UseVisualStyleBackColor = true;
            this.cbImpossibleExecute.CheckedChanged += new System.EventHandler(this.cbImpossibleExecute_CheckedChanged);
            this.cbImpossibleExecute.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // cbCanceled
            // 
            this.cbCanceled.AutoSize = true;
            this.cbCanceled.Location = new System.Drawing.Point(31, 134);
            this.cbCanceled.Name = "cbCanceled";
            this.cbCanceled.Size = new System.Drawing.Size(81, 17);
            this.cbCanceled.TabIndex = 5;
            this.cbCanceled.Text = "Stornovano";
            this.cbCanceled.UseVisualStyleBackColor = true;
            this.cbCanceled.CheckedChanged += new System.EventHandler(this.cbCanceled_CheckedChanged);
            this.cbCanceled.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // cbOnTheWay
            // 
            this.cbOnTheWay.AutoSize = true;
            this.cbOnTheWay.Location = new System.Drawing.Point(31, 180);
            this.cbOnTheWay.Name = "cbOnTheWay";
            this.cbOnTheWay.Size = new System.Drawing.Size(69, 17);
            this.cbOnTheWay.TabIndex = 4;
            this.cbOnTheWay.Text = "Na ceste";
            this.cbOnTheWay.UseVisualStyleBackColor = true;
            this.cbOnTheWay.CheckedChanged += new System.EventHandler(this.cbOnTheWay_CheckedChanged);
            this.cbOnTheWay.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // cbExecuting
            // 
            this.cbExecuting.AutoSize = true;
            this.cbExecuting.Location = new System.Drawing.Point(31, 111);
            this.cbExecuting.Name = "cbExecuting";
            this.cbExecuting.Size = new System.Drawing.Size(76, 17);
            this.cbExecuting.TabIndex = 3;
            this.cbExecuting.Text = "Vyrizuje se";
            this.cbExecuting.UseVisualStyleBackColor = true;
            this.cbExecuting.CheckedChanged += new System.EventHandler(this.cbExecuting_CheckedChanged);
            this.cbExecuting.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // cbAdmittedByDealer
            // 
            this.cbAdmittedByDealer.AutoSize = true;
            this.cbAdmittedByDealer.Location = new System.Drawing.Point(31, 65);
            this.cbAdmittedByDealer.Name = "cbAdmittedByDealer";
            this.cbAdmittedByDealer.Size = new System.Drawing.Size(122, 17);
            this.cbAdmittedByDealer.TabIndex = 2;
            this.cbAdmittedByDealer.Text = "Prijata obchodnikem";
            this.cbAdmittedByDealer.UseVisualStyleBackColor = true;
            this.cbAdmittedByDealer.CheckedChanged += new System.EventHandler(this.cbAdmittedByDealer_CheckedChanged);
            this.cbAdmittedByDealer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // rbOwnSetting
            // 
            this.rbOwnSetting.AutoSize = true;
            this.rbOwnSetting.Location = new System.Drawing.Point(6, 42);
            this.rbOwnSetting.Name = "rbOwnSetting";
            this.rbOwnSetting.Size = new System.Drawing.Size(240, 17);
            this.rbOwnSetting.TabIndex = 1;
            this.rbOwnSetting.TabStop = true;
            this.rbOwnSetting.Text = "Odeslat SMS pri zmene stavu objednavky na:";
            this.rbOwnSetting.UseVisualStyleBackColor = true;
            this.rbOwnSetting.CheckedChanged += new System.EventHandler(this.rbOwnSetting_CheckedChanged);
            this.rbOwnSetting.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // rbSendWithMail
            // 
            this.rbSendWithMail.AutoSize = true;
            this.rbSendWithMail.Location = new System.Drawing.Point(6, 19);
            this.rbSendWithMail.Name = "rbSendWithMail";
            this.rbSendWithMail.Size = new System.Drawing.Size(135, 17);
            this.rbSendWithMail.TabIndex = 0;
            this.rbSendWithMail.TabStop = true;
            this.rbSendWithMail.Text = "Odeslat spolu s mailem.";
            this.rbSendWithMail.UseVisualStyleBackColor = true;
            this.rbSendWithMail.CheckedChanged += new System.EventHandler(this.rbSendWithMail_CheckedChanged);
            this.rbSendWithMail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // tpSMSSenderTexts
            // 
            this.tpSMSSenderTexts.Location = new System.Drawing.Point(4, 22);
            this.tpSMSSenderTexts.Name = "tpSMSSenderTexts";
            this.tpSMSSenderTexts.Padding = new System.Windows.Forms.Padding(3);
            this.tpSMSSenderTexts.Size = new System.Drawing.Size(807, 430);
            this.tpSMSSenderTexts.TabIndex = 1;
            this.tpSMSSenderTexts.Text = "tpSMSSenderTexts";
            this.tpSMSSenderTexts.UseVisualStyleBackColor = true;
            // 
            // cbEnableSMSSender
            // 
            this.cbEnableSMSSender.AutoSize = true;
            this.cbEnableSMSSender.Checked = true;
            this.cbEnableSMSSender.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEnableSMSSender.Location = new System.Drawing.Point(3, 14);
            this.cbEnableSMSSender.Name = "cbEnableSMSSender";
            this.cbEnableSMSSender.Size = new System.Drawing.Size(121, 17);
            this.cbEnableSMSSender.TabIndex = 6;
            this.cbEnableSMSSender.Text = "Povolit SMS Sender";
            this.cbEnableSMSSender.UseVisualStyleBackColor = true;
            this.cbEnableSMSSender.CheckedChanged += new System.EventHandler(this.cbEnableSMSSender_CheckedChanged);
            this.cbEnableSMSSender.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SMSSender_KeyDown);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSaveChanges});
            this.toolStrip1.Location = new System.Drawing.Point(0, 25);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(829, 25);
            this.toolStrip1.TabIndex = 19;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnSaveChanges
            // 
            this.btnSaveChanges.Enabled = false;
            this.btnSaveChanges.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveChanges.Image")));
            this.btnSaveChanges.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSaveChanges.Name = "btnSaveChanges";
            this.btnSaveChanges.Size = new System.Drawing.Size(51, 22);
            this.btnSaveChanges.Text = "&Save";
            this.btnSaveChanges.Click += new System.EventHandler(this.btnSaveChanges_Click);
            // 
            // pbImage
            // 
            this.pbImage.BackColor = System.Drawing.Color.Transparent;
            this.pbImage.Image = global::SMSSenderModule.Properties.Resources.sms_sender_nadpis;
            this.pbImage.Location = new System.Drawing.Point(3, 50);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(32, 32);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbImage.TabIndex = 15;
            this.pbImage.TabStop = false;
            // 
            // tpMain
            // 
            this.tpMain.BackColor = System.Drawing.SystemColors.ControlDark;
            this.tpMain.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.tpMain.BackgroundImageEnabled = false;
            this.tpMain.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.tpMain.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.tpMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpMain.DoubleBufferedEnabled = true;
            this.tpMain.DrawBottomLine = true;
            this.tpMain.DrawGradient = false;
            this.tpMain.DrawLeftLine = false;
            this.tpMain.DrawRightLine = false;
            this.tpMain.DrawTopLine = false;
            this.tpMain.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.tpMain.ForeColor = System.Drawing.Color.White;
            this.tpMain.FrameBottomColor = System.Drawing.Color.Gray;
            this.tpMain.FrameLeftColor = System.Drawing.Color.Gray;
            this.tpMain.FrameRightColor = System.Drawing.Color.Gray;
            this.tpMain.FrameTopColor = System.Drawing.Color.Gray;
            this.tpMain.GradientAngle = 90F;
            this.tpMain.HorizontalStringAlignment = System.Drawing.StringAlignment.Near;
            this.tpMain.Image = null;
            this.tpMain.ImageXPos = 4;
            this.tpMain.ImageYPos = 3;
            this.tpMain.InnerMargin = new System.Windows.Forms.Padding(0);
            this.tpMain.Location = new System.Drawing.Point(0, 0);
            this.tpMain.Name = "tpMain";
            this.tpMain.Size = new System.Drawing.Size(829, 25);
            this.tpMain.TabIndex = 14;
            this.tpMain.Text = "avThickPanel1";
            this.tpMain.TextMargin = new System.Windows.Forms.Padding(0);
            this.tpMain.ThemesEnabled = true;
            this.tpMain.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // ModuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.lblTabDesc);
            this.Controls.Add(this.tpMain);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.pbImage);
            this.Name = "ModuleControl";
            this.Size = new System.Drawing.Size(829, 622);
            this.VisibleChanged += new System.EventHandler(this.ModuleControl_VisibleChanged);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tcSMSSender.ResumeLayout(false);
            this.tpSMSSenderSetting.ResumeLayout(false);
            this.gbSMSSenderSettings.ResumeLayout(false);
            this.gbSMSSenderSettings.PerformLayout();
            this.gbSMSSending.ResumeLayout(false);
            this.gbSMSSending.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        private System.Windows.Forms.Label lblTabDesc;
        private GUI.Components.AVThickPanel tpMain;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.CheckBox cbEnableSMSSender;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnSaveChanges;
        private System.Windows.Forms.GroupBox gbSMSSenderSettings;
        private System.Windows.Forms.Label lblSelectGate;
        private GUI.Components.AVLabeledEdit avlePassword;
        private GUI.Components.AVLabeledEdit avleLogin;
        private System.Windows.Forms.GroupBox gbSMSSending;
        private System.Windows.Forms.RadioButton rbOwnSetting;
        private System.Windows.Forms.RadioButton rbSendWithMail;
        private System.Windows.Forms.CheckBox cbDeliveries;
        private System.Windows.Forms.CheckBox cbImpossibleExecute;
        private System.Windows.Forms.CheckBox cbCanceled;
        private System.Windows.Forms.CheckBox cbOnTheWay;
        private System.Windows.Forms.CheckBox cbExecuting;
        private System.Windows.Forms.CheckBox cbAdmittedByDealer;
        private System.Windows.Forms.ComboBox cbGateList;
        private System.Windows.Forms.TabControl tcSMSSender;
        private System.Windows.Forms.TabPage tpSMSSenderSetting;
        private System.Windows.Forms.TabPage tpSMSSenderTexts;
        private GUI.Components.AVCheckedListBox lbStates;
        #region OrderStates
        public class OrderStateComparer : System.Collections.Generic.IComparer<OrderStateInfo>
        {
            #region IComparer<OrderStateInfo> Members

            public int Compare(OrderStateInfo x, OrderStateInfo y)
            {
                if (x.state == y.state) return 0;
                if (x.IsBuiltIn && y.IsBuiltIn)
                {
                    return x.builtInState.CompareTo(y.builtInState);                    
                }

                if (x.builtInState < y.builtInState || (x.builtInState == y.builtInState && x.state < y.state))
                    return -1;
                return 1;
            }

            #endregion
        }
        #endregion

        private Quaretix.InShop.BusinessLayer.OrderStateMappings _orderStates;
    }
}
