namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard
{
    partial class GroupingValuePage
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
            Quaretix.InShop.Modules.Custom.AutoGrouping.FieldValueSetting fieldValueSetting1 = new Quaretix.InShop.Modules.Custom.AutoGrouping.FieldValueSetting();
            this.lblGroupingValueField = new System.Windows.Forms.Label();
            this.fieldValueControl1 = new Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard.FieldValueControl();
            this.lblCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblGroupingValueField
            // 
            this.lblGroupingValueField.AutoSize = true;
            this.lblGroupingValueField.Location = new System.Drawing.Point(46, 56);
            this.lblGroupingValueField.Name = "lblGroupingValueField";
            this.lblGroupingValueField.Size = new System.Drawing.Size(230, 13);
            this.lblGroupingValueField.TabIndex = 1;
            this.lblGroupingValueField.Text = "Zvolte pole, které obsahuje společnou hodnotu";
            // 
            // fieldValueControl1
            // 
            fieldValueSetting1.ValueField = "";
            this.fieldValueControl1.Location = new System.Drawing.Point(49, 76);
            this.fieldValueControl1.Name = "fieldValueControl1";
            this.fieldValueControl1.Setting = fieldValueSetting1;
            this.fieldValueControl1.Size = new System.Drawing.Size(393, 101);
            this.fieldValueControl1.TabIndex = 2;
            this.fieldValueControl1.DataChanged += new System.EventHandler(this.fieldValueControl1_DataChanged);
            // 
            // lblCaption
            // 
            this.lblCaption.AutoSize = true;
            this.lblCaption.Location = new System.Drawing.Point(46, 18);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(186, 13);
            this.lblCaption.TabIndex = 3;
            this.lblCaption.Text = "Příbuzné položky se musí shodovat...";
            // 
            // GroupingValuePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.fieldValueControl1);
            this.Controls.Add(this.lblGroupingValueField);
            this.Name = "GroupingValuePage";
            this.Size = new System.Drawing.Size(497, 233);
            this.Load += new System.EventHandler(this.GroupingValuePage_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblGroupingValueField;
        private FieldValueControl fieldValueControl1;
        private System.Windows.Forms.Label lblCaption;
    }
}
