namespace Quaretix.InShop.Designer.Modules.BackupRestore.Tasks
{
    partial class BackupTaskEdit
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
            this.lblTaskTitle = new System.Windows.Forms.Label();
            this.tbDesc = new System.Windows.Forms.TextBox();
            this.lblDesc = new System.Windows.Forms.Label();
            this.tbBrowse = new System.Windows.Forms.Button();
            this.tbDirectoryName = new System.Windows.Forms.TextBox();
            this.lblDirectoryName = new System.Windows.Forms.Label();
            this.tbFileName = new System.Windows.Forms.TextBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.chbDeleteOld = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nUDDays = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.nUDDays)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTaskTitle
            // 
            this.lblTaskTitle.AutoSize = true;
            this.lblTaskTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTaskTitle.Location = new System.Drawing.Point(13, 13);
            this.lblTaskTitle.Name = "lblTaskTitle";
            this.lblTaskTitle.Size = new System.Drawing.Size(140, 13);
            this.lblTaskTitle.TabIndex = 6;
            this.lblTaskTitle.Text = "Zálohovat datový sklad";
            // 
            // tbDesc
            // 
            this.tbDesc.Location = new System.Drawing.Point(26, 142);
            this.tbDesc.Multiline = true;
            this.tbDesc.Name = "tbDesc";
            this.tbDesc.ReadOnly = true;
            this.tbDesc.Size = new System.Drawing.Size(340, 21);
            this.tbDesc.TabIndex = 11;
            // 
            // lblDesc
            // 
            this.lblDesc.AutoSize = true;
            this.lblDesc.Location = new System.Drawing.Point(26, 126);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(106, 13);
            this.lblDesc.TabIndex = 10;
            this.lblDesc.Text = "Priklad popisu zalohy";
            // 
            // tbBrowse
            // 
            this.tbBrowse.Location = new System.Drawing.Point(342, 52);
            this.tbBrowse.Name = "tbBrowse";
            this.tbBrowse.Size = new System.Drawing.Size(24, 21);
            this.tbBrowse.TabIndex = 9;
            this.tbBrowse.Text = "…";
            this.tbBrowse.UseVisualStyleBackColor = true;
            this.tbBrowse.Click += new System.EventHandler(this.tbBrowse_Click);
            // 
            // tbDirectoryName
            // 
            this.tbDirectoryName.Location = new System.Drawing.Point(26, 52);
            this.tbDirectoryName.Name = "tbDirectoryName";
            this.tbDirectoryName.Size = new System.Drawing.Size(310, 20);
            this.tbDirectoryName.TabIndex = 8;
            this.tbDirectoryName.Text = "xxxxx";
            this.tbDirectoryName.TextChanged += new System.EventHandler(this.tbDirectoryName_TextChanged);
            // 
            // lblDirectoryName
            // 
            this.lblDirectoryName.AutoSize = true;
            this.lblDirectoryName.Location = new System.Drawing.Point(23, 36);
            this.lblDirectoryName.Name = "lblDirectoryName";
            this.lblDirectoryName.Size = new System.Drawing.Size(126, 13);
            this.lblDirectoryName.TabIndex = 7;
            this.lblDirectoryName.Text = "Cesta do adresare zalohy";
            // 
            // tbFileName
            // 
            this.tbFileName.Location = new System.Drawing.Point(26, 97);
            this.tbFileName.Name = "tbFileName";
            this.tbFileName.ReadOnly = true;
            this.tbFileName.Size = new System.Drawing.Size(340, 20);
            this.tbFileName.TabIndex = 13;
            this.tbFileName.Text = "xxxxx";
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(23, 81);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(145, 13);
            this.lblFileName.TabIndex = 12;
            this.lblFileName.Text = "Priklad nazvu souboru zalohy";
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(194, 13);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(172, 13);
            this.lblError.TabIndex = 14;
            this.lblError.Text = "Chyba! Zvoleny adresar neexistuje!";
            // 
            // chbDeleteOld
            // 
            this.chbDeleteOld.AutoSize = true;
            this.chbDeleteOld.Checked = true;
            this.chbDeleteOld.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbDeleteOld.Location = new System.Drawing.Point(30, 177);
            this.chbDeleteOld.Name = "chbDeleteOld";
            this.chbDeleteOld.Size = new System.Drawing.Size(191, 17);
            this.chbDeleteOld.TabIndex = 18;
            this.chbDeleteOld.Text = "Odstranit soubory v adresáři zálohy";
            this.chbDeleteOld.UseVisualStyleBackColor = true;
            this.chbDeleteOld.CheckedChanged += new System.EventHandler(this.chbDeleteOld_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(175, 201);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "dnů";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(58, 201);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "starší než";
            // 
            // nUDDays
            // 
            this.nUDDays.Location = new System.Drawing.Point(116, 199);
            this.nUDDays.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.nUDDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nUDDays.Name = "nUDDays";
            this.nUDDays.Size = new System.Drawing.Size(52, 20);
            this.nUDDays.TabIndex = 15;
            this.nUDDays.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            this.nUDDays.ValueChanged += new System.EventHandler(this.nUDDays_ValueChanged);
            // 
            // BackupTaskEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.chbDeleteOld);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.nUDDays);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.lblTaskTitle);
            this.Controls.Add(this.tbFileName);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.tbDesc);
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.tbBrowse);
            this.Controls.Add(this.tbDirectoryName);
            this.Controls.Add(this.lblDirectoryName);
            this.DoubleBuffered = true;
            this.Name = "BackupTaskEdit";
            this.Size = new System.Drawing.Size(392, 243);
            ((System.ComponentModel.ISupportInitialize)(this.nUDDays)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        private System.Windows.Forms.Label lblTaskTitle;
        private System.Windows.Forms.TextBox tbDesc;
        private System.Windows.Forms.Label lblDesc;
        private System.Windows.Forms.Button tbBrowse;
        private System.Windows.Forms.TextBox tbDirectoryName;
        private System.Windows.Forms.Label lblDirectoryName;
        private System.Windows.Forms.TextBox tbFileName;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.CheckBox chbDeleteOld;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown nUDDays;
    }
}
