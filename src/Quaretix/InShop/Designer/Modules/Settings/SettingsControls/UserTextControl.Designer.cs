#pragma warning disable 1591

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    partial class UserTextControl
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
            this.textEditToolBar1 = new Quaretix.InShop.Designer.GUI.Components.TextEditToolBar();
            this.tbText = new Quaretix.InShop.Designer.GUI.Components.MKHtmlTextBox();
            this.cbUseText = new System.Windows.Forms.CheckBox();
            this.tbOriginalText = new Quaretix.InShop.Designer.GUI.Components.MKHtmlTextBox();
            this.SuspendLayout();

            this.textEditToolBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditToolBar1.BackColor = System.Drawing.Color.Transparent;
            this.textEditToolBar1.Enabled = true;
            this.textEditToolBar1.FormPlacementManager = null;
            this.textEditToolBar1.InsertImageEnabled = false;
            this.textEditToolBar1.LanguageManager = null;
            this.textEditToolBar1.LocalImages = null;
            this.textEditToolBar1.LocalImagesRoot = null;
            this.textEditToolBar1.Location = new System.Drawing.Point(337, 3);
            this.textEditToolBar1.Name = "textEditToolBar1";
            this.textEditToolBar1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textEditToolBar1.Size = new System.Drawing.Size(84, 27);
            this.textEditToolBar1.TabIndex = 24;
            this.textEditToolBar1.TextBox = this.tbText;
            // 
            // tbText
            // 
            this.tbText.AcceptsReturn = true;
            this.tbText.AcceptsTab = true;
            this.tbText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbText.EmptyText = "";

            this.tbText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbText.HtmlText = "";
            this.tbText.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tbText.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.tbText.LabelSpacing = 3;
            this.tbText.LabelText = "";
            this.tbText.Location = new System.Drawing.Point(3, 34);
            this.tbText.MinimumSize = new System.Drawing.Size(150, 10);
            this.tbText.Multiline = true;
            this.tbText.Name = "tbText";
            this.tbText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbText.Size = new System.Drawing.Size(418, 110);
            this.tbText.TabIndex = 21;
            this.tbText.TextChanged += new System.EventHandler(this.tbText_TextChanged);
            // 
            // cbUseText
            // 
            this.cbUseText.AutoSize = true;
            this.cbUseText.Location = new System.Drawing.Point(3, 13);
            this.cbUseText.Name = "cbUseText";
            this.cbUseText.Size = new System.Drawing.Size(108, 17);
            this.cbUseText.TabIndex = 23;
            this.cbUseText.Text = "Pouzit vlastni text";
            this.cbUseText.UseVisualStyleBackColor = true;
            this.cbUseText.CheckedChanged += new System.EventHandler(this.cbUseText_CheckedChanged);
            // 
            // tbOriginalText
            // 
            this.tbOriginalText.AcceptsReturn = true;
            this.tbOriginalText.AcceptsTab = true;
            this.tbOriginalText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOriginalText.EmptyText = "";

            this.tbOriginalText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.tbOriginalText.HtmlText = "";
            this.tbOriginalText.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tbOriginalText.LabelPosition = Quaretix.InShop.Designer.GUI.Components.LabelPosition.Top;
            this.tbOriginalText.LabelSpacing = 3;
            this.tbOriginalText.LabelText = "";
            this.tbOriginalText.Location = new System.Drawing.Point(3, 34);
            this.tbOriginalText.Multiline = true;
            this.tbOriginalText.Name = "tbOriginalText";
            this.tbOriginalText.ReadOnly = true;
            this.tbOriginalText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbOriginalText.Size = new System.Drawing.Size(418, 110);
            this.tbOriginalText.TabIndex = 22;
            // 
            // UserTextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textEditToolBar1);
            this.Controls.Add(this.cbUseText);
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.tbOriginalText);
            this.Name = "UserTextControl";
            this.Size = new System.Drawing.Size(424, 148);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Designer.GUI.Components.TextEditToolBar textEditToolBar1;
        private Designer.GUI.Components.MKHtmlTextBox tbText;
        private System.Windows.Forms.CheckBox cbUseText;
        private Designer.GUI.Components.MKHtmlTextBox tbOriginalText;

    }
}
