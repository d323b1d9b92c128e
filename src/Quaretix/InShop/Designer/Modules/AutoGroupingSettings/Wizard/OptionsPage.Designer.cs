namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    partial class OptionsPage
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
            this.lblCaption = new System.Windows.Forms.Label();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cbLanguageCode = new Quaretix.InShop.Designer.GUI.Components.PKNullComboBox();
            this.chkUseDefLanguage = new System.Windows.Forms.CheckBox();
            this.chkSetFlagToCoupled = new System.Windows.Forms.CheckBox();
            this.cbField = new Quaretix.InShop.Designer.GUI.Components.PKNullComboBox();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Location = new System.Drawing.Point(46, 13);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(438, 33);
            this.lblCaption.TabIndex = 3;
            this.lblCaption.Text = "Je-li pro seskupení použita hodnota textu, který může být zadán v různých jazycích, použije se jen hodnota ze zvoleného jazyka.";
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(52, 70);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(37, 13);
            this.lblLanguage.TabIndex = 5;
            this.lblLanguage.Text = "Jazyk:";
            // 
            // cbLanguageCode
            // 
            this.cbLanguageCode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbLanguageCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguageCode.EmptyFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbLanguageCode.EmptyForeColor = System.Drawing.SystemColors.GrayText;
            this.cbLanguageCode.EmptyText = "Základní jazyk";
            this.cbLanguageCode.FormattingEnabled = true;
            this.cbLanguageCode.Location = new System.Drawing.Point(177, 66);
            this.cbLanguageCode.Name = "cbLanguageCode";
            this.cbLanguageCode.Size = new System.Drawing.Size(257, 21);
            this.cbLanguageCode.TabIndex = 6;
            this.cbLanguageCode.SelectedIndexChanged += new System.EventHandler(this.cbLanguageCode_SelectedIndexChanged);
            this.cbLanguageCode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbLanguageCode_Format);
            // 
            // chkUseDefLanguage
            // 
            this.chkUseDefLanguage.AutoSize = true;
            this.chkUseDefLanguage.Location = new System.Drawing.Point(58, 111);
            this.chkUseDefLanguage.Name = "chkUseDefLanguage";
            this.chkUseDefLanguage.Size = new System.Drawing.Size(325, 17);
            this.chkUseDefLanguage.TabIndex = 7;
            this.chkUseDefLanguage.Text = "Použít text výchozího jazyka, pokud ve zvoleném jazyce chybí";
            this.chkUseDefLanguage.UseVisualStyleBackColor = true;
            // 
            // chkSetFlagToCoupled
            // 
            this.chkSetFlagToCoupled.AutoSize = true;
            this.chkSetFlagToCoupled.Location = new System.Drawing.Point(58, 175);
            this.chkSetFlagToCoupled.Name = "chkSetFlagToCoupled";
            this.chkSetFlagToCoupled.Size = new System.Drawing.Size(218, 17);
            this.chkSetFlagToCoupled.TabIndex = 7;
            this.chkSetFlagToCoupled.Text = "Seskupeným položkám nastavit příznak:";
            this.chkSetFlagToCoupled.UseVisualStyleBackColor = true;
            // 
            // cbField
            // 
            this.cbField.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbField.EmptyFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.cbField.EmptyForeColor = System.Drawing.SystemColors.GrayText;
            this.cbField.EmptyText = "(Vyberte pole...)";
            this.cbField.FormattingEnabled = true;
            this.cbField.Items.AddRange(new object[] {
            "Příznak Tip",
            "Příznak Akce",
            "Příznak Novinka",
            "Příznak Výprodej",
            "Příznak Připravuje se",
            "Vlastní příznak 1",
            "Vlastní příznak 2",
            "Vlastní příznak 3",
            "Vlastní příznak 4",
            "Vlastní příznak 5",
            "Vlastní příznak 6",
            "Vlastní příznak 7",
            "Vlastní příznak 8",
            "Vlastní příznak 9",
            "Vlastní příznak 10"});
            this.cbField.Location = new System.Drawing.Point(304, 171);
            this.cbField.Margin = new System.Windows.Forms.Padding(0);
            this.cbField.Name = "cbField";
            this.cbField.Size = new System.Drawing.Size(130, 21);
            this.cbField.TabIndex = 8;
            this.cbField.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbField_Format);
            // 
            // OptionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbField);
            this.Controls.Add(this.chkSetFlagToCoupled);
            this.Controls.Add(this.chkUseDefLanguage);
            this.Controls.Add(this.cbLanguageCode);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.lblCaption);
            this.Name = "OptionsPage";
            this.Size = new System.Drawing.Size(520, 266);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OptionsPage_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Label lblLanguage;
        private Quaretix.InShop.Designer.GUI.Components.PKNullComboBox cbLanguageCode;
        private System.Windows.Forms.CheckBox chkUseDefLanguage;
        private System.Windows.Forms.CheckBox chkSetFlagToCoupled;
        private Quaretix.InShop.Designer.GUI.Components.PKNullComboBox cbField;
    }
}
