using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule
{
    partial class UniBinding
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gbBind = new System.Windows.Forms.GroupBox();
            this.lblParams = new System.Windows.Forms.Label();
            this.dgvParameters = new System.Windows.Forms.DataGridView();
            this.identifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.avleMethod = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.avleAddress = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.avleTimeout = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.cmbConfigFile = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.avleName = new Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit();
            this.gbBind.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // gbBind
            // 
            this.gbBind.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbBind.Controls.Add(this.lblParams);
            this.gbBind.Controls.Add(this.dgvParameters);
            this.gbBind.Controls.Add(this.avleMethod);
            this.gbBind.Controls.Add(this.avleAddress);
            this.gbBind.Controls.Add(this.avleTimeout);
            this.gbBind.Controls.Add(this.cmbConfigFile);
            this.gbBind.Controls.Add(this.lblType);
            this.gbBind.Controls.Add(this.avleName);
            this.gbBind.Location = new System.Drawing.Point(13, 14);
            this.gbBind.Name = "gbBind";
            this.gbBind.Size = new System.Drawing.Size(531, 214);
            this.gbBind.TabIndex = 114;
            this.gbBind.TabStop = false;
            this.gbBind.Text = "Binding";
            // 
            // lblParams
            // 
            this.lblParams.AutoSize = true;
            this.lblParams.Location = new System.Drawing.Point(7, 113);
            this.lblParams.Name = "lblParams";
            this.lblParams.Size = new System.Drawing.Size(54, 13);
            this.lblParams.TabIndex = 137;
            this.lblParams.Text = "Parametry";
            // 
            // dgvParameters
            // 
            this.dgvParameters.AllowUserToAddRows = false;
            this.dgvParameters.AllowUserToDeleteRows = false;
            this.dgvParameters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvParameters.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvParameters.BackgroundColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvParameters.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.identifier,
            this.value});
            this.dgvParameters.Location = new System.Drawing.Point(67, 110);
            this.dgvParameters.MultiSelect = false;
            this.dgvParameters.Name = "dgvParameters";
            this.dgvParameters.Size = new System.Drawing.Size(446, 88);
            this.dgvParameters.TabIndex = 136;
            this.dgvParameters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParameters_CellValueChanged);
            // 
            // identifier
            // 
            this.identifier.HeaderText = "Název";
            this.identifier.MinimumWidth = 50;
            this.identifier.Name = "identifier";
            this.identifier.Width = 68;
            // 
            // value
            // 
            this.value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.value.HeaderText = "Hodnota";
            this.value.Name = "value";
            // 
            // avleMethod
            // 
            this.avleMethod.AcceptsReturn = true;
            this.avleMethod.AcceptsTab = true;
            this.avleMethod.ClearButtonVisible = false;
            this.avleMethod.ClearOnBack = false;
            this.avleMethod.EmptyText = "";
            this.avleMethod.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.avleMethod.LabelPosition = LabelPosition.Left;
            this.avleMethod.LabelSpacing = 8;
            this.avleMethod.LabelText = "Metoda";
            this.avleMethod.Location = new System.Drawing.Point(64, 81);
            this.avleMethod.MaxLength = 200;
            this.avleMethod.Name = "avleMethod";
            this.avleMethod.Size = new System.Drawing.Size(449, 20);
            this.avleMethod.TabIndex = 135;
            this.avleMethod.TextChanged += new System.EventHandler(this.avleMethod_TextChanged);
            // 
            // avleAddress
            // 
            this.avleAddress.AcceptsReturn = true;
            this.avleAddress.AcceptsTab = true;
            this.avleAddress.ClearButtonVisible = false;
            this.avleAddress.ClearOnBack = false;
            this.avleAddress.EmptyText = "";
            this.avleAddress.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.avleAddress.LabelPosition = LabelPosition.Left;
            this.avleAddress.LabelSpacing = 8;
            this.avleAddress.LabelText = "Adresa";
            this.avleAddress.Location = new System.Drawing.Point(64, 55);
            this.avleAddress.MaxLength = 200;
            this.avleAddress.Name = "avleAddress";
            this.avleAddress.Size = new System.Drawing.Size(449, 20);
            this.avleAddress.TabIndex = 133;
            this.avleAddress.TextChanged += new System.EventHandler(this.avleAddress_TextChanged);
            // 
            // avleTimeout
            // 
            this.avleTimeout.AcceptsReturn = true;
            this.avleTimeout.AcceptsTab = true;
            this.avleTimeout.ClearButtonVisible = false;
            this.avleTimeout.ClearOnBack = false;
            this.avleTimeout.EmptyText = "";
            this.avleTimeout.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.avleTimeout.LabelPosition = LabelPosition.Left;
            this.avleTimeout.LabelSpacing = 8;
            this.avleTimeout.LabelText = "Timeout";
            this.avleTimeout.Location = new System.Drawing.Point(413, 28);
            this.avleTimeout.MaxLength = 20;
            this.avleTimeout.Name = "avleTimeout";
            this.avleTimeout.Size = new System.Drawing.Size(100, 20);
            this.avleTimeout.TabIndex = 131;
            this.avleTimeout.TextChanged += new System.EventHandler(this.avleTimeout_TextChanged);
            // 
            // cmbConfigFile
            // 
            this.cmbConfigFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConfigFile.FormattingEnabled = true;
            this.cmbConfigFile.Location = new System.Drawing.Point(226, 28);
            this.cmbConfigFile.Name = "cmbConfigFile";
            this.cmbConfigFile.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cmbConfigFile.Size = new System.Drawing.Size(100, 21);
            this.cmbConfigFile.TabIndex = 129;
            this.cmbConfigFile.SelectedIndexChanged += new System.EventHandler(this.cmbConfigFile_SelectedIndexChanged);
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(195, 31);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(25, 13);
            this.lblType.TabIndex = 115;
            this.lblType.Text = "Typ";
            // 
            // avleName
            // 
            this.avleName.AcceptsReturn = true;
            this.avleName.AcceptsTab = true;
            this.avleName.ClearButtonVisible = false;
            this.avleName.ClearOnBack = false;
            this.avleName.EmptyText = "";
            this.avleName.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.avleName.LabelPosition = LabelPosition.Left;
            this.avleName.LabelSpacing = 8;
            this.avleName.LabelText = "Jméno";
            this.avleName.Location = new System.Drawing.Point(64, 28);
            this.avleName.MaxLength = 50;
            this.avleName.Name = "avleName";
            this.avleName.Size = new System.Drawing.Size(100, 20);
            this.avleName.TabIndex = 42;
            this.avleName.TextChanged += new System.EventHandler(this.avleName_TextChanged);
            // 
            // UniBinding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbBind);
            this.Name = "UniBinding";
            this.Size = new System.Drawing.Size(559, 231);
            this.gbBind.ResumeLayout(false);
            this.gbBind.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParameters)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbBind;
        private System.Windows.Forms.Label lblType;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleName;
        private System.Windows.Forms.ComboBox cmbConfigFile;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleTimeout;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleAddress;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit avleMethod;
        private System.Windows.Forms.Label lblParams;
        private System.Windows.Forms.DataGridView dgvParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn identifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn value;
    }
}
