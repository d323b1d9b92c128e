namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    partial class TagText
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
            this.chbDefault = new System.Windows.Forms.CheckBox();
            this.lTagText = new Quaretix.InShop.Designer.GUI.Components.MKHtmlTextBox();
            this.SuspendLayout();
            // 
            // chbDefault
            // 
            this.chbDefault.AutoSize = true;
            this.chbDefault.Location = new System.Drawing.Point(3, 3);
            this.chbDefault.Name = "chbDefault";
            this.chbDefault.Size = new System.Drawing.Size(80, 17);
            this.chbDefault.TabIndex = 2;
            this.chbDefault.Text = "checkBox1";
            this.chbDefault.UseVisualStyleBackColor = true;
            this.chbDefault.CheckedChanged += new System.EventHandler(this.chbDefault_CheckedChanged);
            // 
            // lTagText
            // 
            this.lTagText.AcceptsReturn = true;
            this.lTagText.AcceptsTab = true;
            this.lTagText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lTagText.HtmlText = "";
            this.lTagText.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lTagText.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.lTagText.LabelSpacing = 3;
            this.lTagText.LabelText = "AVLabeledEdit";
            this.lTagText.Location = new System.Drawing.Point(3, 51);
            this.lTagText.Multiline = true;
            this.lTagText.Name = "lTagText";
            this.lTagText.Size = new System.Drawing.Size(281, 54);
            this.lTagText.TabIndex = 0;
            this.lTagText.TextChanged += new System.EventHandler(this.lTagText_TextChanged);
            // 
            // TagText
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.chbDefault);
            this.Controls.Add(this.lTagText);
            this.Name = "TagText";
            this.Size = new System.Drawing.Size(287, 108);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Quaretix.InShop.Designer.GUI.Components.MKHtmlTextBox lTagText;
        private System.Windows.Forms.CheckBox chbDefault;

    }
}
