namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
    partial class TagValueEditControlFile
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbValue = new System.Windows.Forms.TextBox();
            this.btnOpenDlg = new System.Windows.Forms.Button();
            this.oFD = new System.Windows.Forms.OpenFileDialog();
            this.btnCreate = new System.Windows.Forms.Button();
            this.lblLink = new System.Windows.Forms.Label();
            this.chkInLayout = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // tbValue
            // 
            this.tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbValue.Location = new System.Drawing.Point(3, 31);
            this.tbValue.Name = "tbValue";
            this.tbValue.Size = new System.Drawing.Size(283, 21);
            this.tbValue.TabIndex = 0;
            this.tbValue.TextChanged += new System.EventHandler(this.tbValue_TextChanged);
            this.tbValue.Leave += new System.EventHandler(this.tbValue_Leave);
            // 
            // btnOpenDlg
            // 
            this.btnOpenDlg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenDlg.Location = new System.Drawing.Point(288, 31);
            this.btnOpenDlg.Name = "btnOpenDlg";
            this.btnOpenDlg.Size = new System.Drawing.Size(66, 23);
            this.btnOpenDlg.TabIndex = 7;
            this.btnOpenDlg.Text = "Vybrat...";
            this.btnOpenDlg.UseVisualStyleBackColor = true;
            this.btnOpenDlg.Click += new System.EventHandler(this.btnOpenDlg_Click);
            // 
            // oFD
            // 
            this.oFD.Filter = "WWW stránky|*.html;*.htm|Všechny soubory|*.*";
            // 
            // btnCreate
            // 
            this.btnCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCreate.Location = new System.Drawing.Point(355, 31);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(65, 23);
            this.btnCreate.TabIndex = 8;
            this.btnCreate.Text = "Vytvořit...";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // lblLink
            // 
            this.lblLink.AutoSize = true;
            this.lblLink.Location = new System.Drawing.Point(8, 83);
            this.lblLink.Name = "lblLink";
            this.lblLink.Size = new System.Drawing.Size(13, 13);
            this.lblLink.TabIndex = 9;
            this.lblLink.Text = "–";
            // 
            // chkInLayout
            // 
            this.chkInLayout.AutoSize = true;
            this.chkInLayout.Location = new System.Drawing.Point(7, 61);
            this.chkInLayout.Name = "chkInLayout";
            this.chkInLayout.Size = new System.Drawing.Size(159, 17);
            this.chkInLayout.TabIndex = 10;
            this.chkInLayout.Text = "Zobrazit v layoutu prodejny";
            this.chkInLayout.UseVisualStyleBackColor = true;
            // 
            // TagValueEditControlFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkInLayout);
            this.Controls.Add(this.lblLink);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnOpenDlg);
            this.Controls.Add(this.tbValue);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "TagValueEditControlFile";
            this.Size = new System.Drawing.Size(423, 110);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        private System.Windows.Forms.TextBox tbValue;
        private System.Windows.Forms.Button btnOpenDlg;
        private System.Windows.Forms.OpenFileDialog oFD;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Label lblLink;
        private System.Windows.Forms.CheckBox chkInLayout;
    }
}
