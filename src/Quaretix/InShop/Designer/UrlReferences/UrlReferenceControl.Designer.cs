namespace Quaretix.InShop.Designer.UrlReferences
{
    partial class UrlReferenceControl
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
            this.rbNoPage = new System.Windows.Forms.RadioButton();
            this.rbStandardPage = new System.Windows.Forms.RadioButton();
            this.rbOwnPage = new System.Windows.Forms.RadioButton();
            this.tbPageAddress = new System.Windows.Forms.TextBox();
            this.chbLangInDependent = new System.Windows.Forms.CheckBox();
            this.lblPagePosition = new System.Windows.Forms.Label();
            this.cbPagePosition = new System.Windows.Forms.ComboBox();
            this.btnOwnPageSetting = new System.Windows.Forms.Button();
            this.btnSettingWelcomePage = new System.Windows.Forms.Button();
            this.lbFiles = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // rbNoPage
            // 
            this.rbNoPage.Location = new System.Drawing.Point(10, 10);
            this.rbNoPage.Name = "rbNoPage";
            this.rbNoPage.Size = new System.Drawing.Size(250, 20);
            this.rbNoPage.TabIndex = 0;
            this.rbNoPage.CheckedChanged += new System.EventHandler(this.rbPageMode_CheckedChanged);
            // 
            // rbStandardPage
            // 
            this.rbStandardPage.Location = new System.Drawing.Point(10, 35);
            this.rbStandardPage.Name = "rbStandardPage";
            this.rbStandardPage.Size = new System.Drawing.Size(250, 20);
            this.rbStandardPage.TabIndex = 1;
            this.rbStandardPage.CheckedChanged += new System.EventHandler(this.rbPageMode_CheckedChanged);
            // 
            // rbOwnPage
            // 
            this.rbOwnPage.Location = new System.Drawing.Point(10, 60);
            this.rbOwnPage.Name = "rbOwnPage";
            this.rbOwnPage.Size = new System.Drawing.Size(150, 20);
            this.rbOwnPage.TabIndex = 2;
            this.rbOwnPage.CheckedChanged += new System.EventHandler(this.rbPageMode_CheckedChanged);
            // 
            // tbPageAddress
            // 
            this.tbPageAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPageAddress.Enabled = false;
            this.tbPageAddress.Location = new System.Drawing.Point(170, 60);
            this.tbPageAddress.Name = "tbPageAddress";
            this.tbPageAddress.Size = new System.Drawing.Size(220, 20);
            this.tbPageAddress.TabIndex = 3;
            this.tbPageAddress.TextChanged += new System.EventHandler(this.tbPageAddress_TextChanged);
            // 
            // chbLangInDependent
            // 
            this.chbLangInDependent.Location = new System.Drawing.Point(10, 90);
            this.chbLangInDependent.Name = "chbLangInDependent";
            this.chbLangInDependent.Size = new System.Drawing.Size(250, 20);
            this.chbLangInDependent.TabIndex = 4;
            this.chbLangInDependent.CheckedChanged += new System.EventHandler(this.chbLangInDependent_CheckedChanged);
            // 
            // lblPagePosition
            // 
            this.lblPagePosition.Location = new System.Drawing.Point(10, 123);
            this.lblPagePosition.Name = "lblPagePosition";
            this.lblPagePosition.Size = new System.Drawing.Size(150, 20);
            this.lblPagePosition.TabIndex = 5;
            // 
            // cbPagePosition
            // 
            this.cbPagePosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPagePosition.Location = new System.Drawing.Point(170, 120);
            this.cbPagePosition.Name = "cbPagePosition";
            this.cbPagePosition.Size = new System.Drawing.Size(150, 21);
            this.cbPagePosition.TabIndex = 6;
            this.cbPagePosition.SelectedIndexChanged += new System.EventHandler(this.cbPagePosition_SelectedIndexChanged);
            // 
            // btnOwnPageSetting
            // 
            this.btnOwnPageSetting.Location = new System.Drawing.Point(10, 150);
            this.btnOwnPageSetting.Name = "btnOwnPageSetting";
            this.btnOwnPageSetting.Size = new System.Drawing.Size(180, 23);
            this.btnOwnPageSetting.TabIndex = 7;
            this.btnOwnPageSetting.Visible = false;
            this.btnOwnPageSetting.Click += new System.EventHandler(this.btnOwnPageSetting_Click);
            // 
            // btnSettingWelcomePage
            // 
            this.btnSettingWelcomePage.Location = new System.Drawing.Point(200, 150);
            this.btnSettingWelcomePage.Name = "btnSettingWelcomePage";
            this.btnSettingWelcomePage.Size = new System.Drawing.Size(180, 23);
            this.btnSettingWelcomePage.TabIndex = 8;
            this.btnSettingWelcomePage.Click += new System.EventHandler(this.btnSettingWelcomePage_Click);
            // 
            // lbFiles
            // 
            this.lbFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lbFiles.Location = new System.Drawing.Point(10, 185);
            this.lbFiles.Name = "lbFiles";
            this.lbFiles.Size = new System.Drawing.Size(380, 95);
            this.lbFiles.TabIndex = 9;
            // 
            // UrlReferenceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbFiles);
            this.Controls.Add(this.btnSettingWelcomePage);
            this.Controls.Add(this.btnOwnPageSetting);
            this.Controls.Add(this.cbPagePosition);
            this.Controls.Add(this.lblPagePosition);
            this.Controls.Add(this.chbLangInDependent);
            this.Controls.Add(this.tbPageAddress);
            this.Controls.Add(this.rbOwnPage);
            this.Controls.Add(this.rbStandardPage);
            this.Controls.Add(this.rbNoPage);
            this.Name = "UrlReferenceControl";
            this.Size = new System.Drawing.Size(400, 290);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton rbNoPage;
        private System.Windows.Forms.RadioButton rbStandardPage;
        private System.Windows.Forms.RadioButton rbOwnPage;
        private System.Windows.Forms.TextBox tbPageAddress;
        private System.Windows.Forms.CheckBox chbLangInDependent;
        private System.Windows.Forms.Label lblPagePosition;
        private System.Windows.Forms.ComboBox cbPagePosition;
        private System.Windows.Forms.Button btnOwnPageSetting;
        private System.Windows.Forms.Button btnSettingWelcomePage;
        private System.Windows.Forms.ListBox lbFiles;
    }
}
