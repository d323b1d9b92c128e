namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    partial class SettingForExport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.cbSynchronizeBeforeExport = new System.Windows.Forms.CheckBox();
            this.rbExportOrdersAll = new System.Windows.Forms.RadioButton();
            this.rbExportOrdersChanges = new System.Windows.Forms.RadioButton();
            this.cbExportOrders = new System.Windows.Forms.CheckBox();
            this.rbExportAccountsAll = new System.Windows.Forms.RadioButton();
            this.rbExportAccountsChanges = new System.Windows.Forms.RadioButton();
            this.cbExportAccounts = new System.Windows.Forms.CheckBox();
            this.grbExportOrders = new System.Windows.Forms.GroupBox();
            this.cbWithExportedObj = new System.Windows.Forms.CheckBox();
            this.lblLastDate = new System.Windows.Forms.Label();
            this.lblLastChangeDate = new System.Windows.Forms.Label();
            this.grbExportAccounts = new System.Windows.Forms.GroupBox();
            this.grbExportOrders.SuspendLayout();
            this.grbExportAccounts.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbSynchronizeBeforeExport
            // 
            this.cbSynchronizeBeforeExport.AutoSize = true;
            this.cbSynchronizeBeforeExport.Checked = true;
            this.cbSynchronizeBeforeExport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSynchronizeBeforeExport.Location = new System.Drawing.Point(3, 298);
            this.cbSynchronizeBeforeExport.Name = "cbSynchronizeBeforeExport";
            this.cbSynchronizeBeforeExport.Size = new System.Drawing.Size(234, 17);
            this.cbSynchronizeBeforeExport.TabIndex = 4;
            this.cbSynchronizeBeforeExport.Text = "synchronizace dat ze serveru pred exportem";
            this.cbSynchronizeBeforeExport.UseVisualStyleBackColor = true;
            this.cbSynchronizeBeforeExport.CheckedChanged += new System.EventHandler(this.cbSynchronizeBeforeExport_CheckedChanged);
            // 
            // rbExportOrdersAll
            // 
            this.rbExportOrdersAll.AutoSize = true;
            this.rbExportOrdersAll.Location = new System.Drawing.Point(24, 59);
            this.rbExportOrdersAll.Name = "rbExportOrdersAll";
            this.rbExportOrdersAll.Size = new System.Drawing.Size(42, 17);
            this.rbExportOrdersAll.TabIndex = 1;
            this.rbExportOrdersAll.Text = "vse";
            this.rbExportOrdersAll.UseVisualStyleBackColor = true;
            this.rbExportOrdersAll.CheckedChanged += new System.EventHandler(this.rbExportOrdersAll_CheckedChanged);
            // 
            // rbExportOrdersChanges
            // 
            this.rbExportOrdersChanges.AutoSize = true;
            this.rbExportOrdersChanges.Checked = true;
            this.rbExportOrdersChanges.Location = new System.Drawing.Point(24, 23);
            this.rbExportOrdersChanges.Name = "rbExportOrdersChanges";
            this.rbExportOrdersChanges.Size = new System.Drawing.Size(72, 17);
            this.rbExportOrdersChanges.TabIndex = 0;
            this.rbExportOrdersChanges.TabStop = true;
            this.rbExportOrdersChanges.Text = "jen zmeny";
            this.rbExportOrdersChanges.UseVisualStyleBackColor = true;
            this.rbExportOrdersChanges.CheckedChanged += new System.EventHandler(this.rbExportOrdersChanges_CheckedChanged);
            // 
            // cbExportOrders
            // 
            this.cbExportOrders.AutoSize = true;
            this.cbExportOrders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbExportOrders.Location = new System.Drawing.Point(10, 83);
            this.cbExportOrders.Name = "cbExportOrders";
            this.cbExportOrders.Size = new System.Drawing.Size(131, 17);
            this.cbExportOrders.TabIndex = 2;
            this.cbExportOrders.Text = "export objednavek";
            this.cbExportOrders.UseVisualStyleBackColor = true;
            this.cbExportOrders.CheckedChanged += new System.EventHandler(this.cbExportProducts_CheckedChanged);
            // 
            // rbExportAccountsAll
            // 
            this.rbExportAccountsAll.AutoSize = true;
            this.rbExportAccountsAll.Location = new System.Drawing.Point(24, 45);
            this.rbExportAccountsAll.Name = "rbExportAccountsAll";
            this.rbExportAccountsAll.Size = new System.Drawing.Size(42, 17);
            this.rbExportAccountsAll.TabIndex = 1;
            this.rbExportAccountsAll.Text = "vse";
            this.rbExportAccountsAll.UseVisualStyleBackColor = true;
            this.rbExportAccountsAll.CheckedChanged += new System.EventHandler(this.rbExportAccountsAll_CheckedChanged);
            // 
            // rbExportAccountsChanges
            // 
            this.rbExportAccountsChanges.AutoSize = true;
            this.rbExportAccountsChanges.Checked = true;
            this.rbExportAccountsChanges.Location = new System.Drawing.Point(24, 22);
            this.rbExportAccountsChanges.Name = "rbExportAccountsChanges";
            this.rbExportAccountsChanges.Size = new System.Drawing.Size(72, 17);
            this.rbExportAccountsChanges.TabIndex = 0;
            this.rbExportAccountsChanges.TabStop = true;
            this.rbExportAccountsChanges.Text = "jen zmeny";
            this.rbExportAccountsChanges.UseVisualStyleBackColor = true;
            this.rbExportAccountsChanges.CheckedChanged += new System.EventHandler(this.rbExportAccountsChanges_CheckedChanged);
            // 
            // cbExportAccounts
            // 
            this.cbExportAccounts.AutoSize = true;
            this.cbExportAccounts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbExportAccounts.Location = new System.Drawing.Point(10, 3);
            this.cbExportAccounts.Name = "cbExportAccounts";
            this.cbExportAccounts.Size = new System.Drawing.Size(122, 17);
            this.cbExportAccounts.TabIndex = 0;
            this.cbExportAccounts.Text = "export zakazniku";
            this.cbExportAccounts.UseVisualStyleBackColor = true;
            this.cbExportAccounts.CheckedChanged += new System.EventHandler(this.cbExportAccounts_CheckedChanged);
            // 
            // grbExportOrders
            // 
            this.grbExportOrders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.grbExportOrders.Controls.Add(this.cbWithExportedObj);
            this.grbExportOrders.Controls.Add(this.lblLastDate);
            this.grbExportOrders.Controls.Add(this.lblLastChangeDate);
            this.grbExportOrders.Controls.Add(this.rbExportOrdersAll);
            this.grbExportOrders.Controls.Add(this.rbExportOrdersChanges);
            this.grbExportOrders.Location = new System.Drawing.Point(3, 83);
            this.grbExportOrders.Name = "grbExportOrders";
            this.grbExportOrders.Size = new System.Drawing.Size(607, 136);
            this.grbExportOrders.TabIndex = 5;
            this.grbExportOrders.TabStop = false;
            this.grbExportOrders.Text = "groupBox1";
            // 
            // cbWithExportedObj
            // 
            this.cbWithExportedObj.AutoSize = true;
            this.cbWithExportedObj.Location = new System.Drawing.Point(24, 109);
            this.cbWithExportedObj.Name = "cbWithExportedObj";
            this.cbWithExportedObj.Size = new System.Drawing.Size(478, 17);
            this.cbWithExportedObj.TabIndex = 44;
            this.cbWithExportedObj.Text = "přenést již přenesené objednávky (Pokud v MoneySx již existují, akce nebude mít ž" +
                "ádný efekt!)";
            this.cbWithExportedObj.UseVisualStyleBackColor = true;
            this.cbWithExportedObj.CheckedChanged += new System.EventHandler(this.cbWithExportedObj_CheckedChanged);
            // 
            // lblLastDate
            // 
            this.lblLastDate.AutoSize = true;
            this.lblLastDate.Location = new System.Drawing.Point(42, 79);
            this.lblLastDate.Name = "lblLastDate";
            this.lblLastDate.Size = new System.Drawing.Size(52, 13);
            this.lblLastDate.TabIndex = 43;
            this.lblLastDate.Text = "- od data:";
            // 
            // lblLastChangeDate
            // 
            this.lblLastChangeDate.AutoSize = true;
            this.lblLastChangeDate.Location = new System.Drawing.Point(42, 43);
            this.lblLastChangeDate.Name = "lblLastChangeDate";
            this.lblLastChangeDate.Size = new System.Drawing.Size(181, 13);
            this.lblLastChangeDate.TabIndex = 3;
            this.lblLastChangeDate.Text = "- od posledního úspěšného přenosu:";
            // 
            // grbExportAccounts
            // 
            this.grbExportAccounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.grbExportAccounts.Controls.Add(this.rbExportAccountsAll);
            this.grbExportAccounts.Controls.Add(this.rbExportAccountsChanges);
            this.grbExportAccounts.Location = new System.Drawing.Point(3, 4);
            this.grbExportAccounts.Name = "grbExportAccounts";
            this.grbExportAccounts.Size = new System.Drawing.Size(607, 73);
            this.grbExportAccounts.TabIndex = 6;
            this.grbExportAccounts.TabStop = false;
            this.grbExportAccounts.Text = "groupBox1";
            // 
            // SettingForExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbExportOrders);
            this.Controls.Add(this.cbExportAccounts);
            this.Controls.Add(this.grbExportOrders);
            this.Controls.Add(this.grbExportAccounts);
            this.Controls.Add(this.cbSynchronizeBeforeExport);
            this.Name = "SettingForExport";
            this.Size = new System.Drawing.Size(613, 325);
            this.grbExportOrders.ResumeLayout(false);
            this.grbExportOrders.PerformLayout();
            this.grbExportAccounts.ResumeLayout(false);
            this.grbExportAccounts.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.RadioButton rbExportOrdersAll;
        public System.Windows.Forms.RadioButton rbExportOrdersChanges;
        public System.Windows.Forms.CheckBox cbExportOrders;
        public System.Windows.Forms.RadioButton rbExportAccountsAll;
        public System.Windows.Forms.RadioButton rbExportAccountsChanges;
        public System.Windows.Forms.CheckBox cbExportAccounts;
        public System.Windows.Forms.CheckBox cbSynchronizeBeforeExport;
        private System.Windows.Forms.GroupBox grbExportOrders;
        private System.Windows.Forms.GroupBox grbExportAccounts;
        private System.Windows.Forms.Label lblLastChangeDate;
        private System.Windows.Forms.Label lblLastDate;
        private System.Windows.Forms.CheckBox cbWithExportedObj;
    }
}
