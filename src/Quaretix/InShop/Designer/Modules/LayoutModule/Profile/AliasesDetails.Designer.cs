namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    partial class AliasesDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AliasesControlDetail aliasesControlDetail1;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.aliasesControlDetail1 = new Quaretix.InShop.Designer.Modules.LayoutModule.Profile.AliasesControlDetail();
            this.SuspendLayout();
            // 
            // aliasesControlDetail1
            // 
            this.aliasesControlDetail1.BackColor = System.Drawing.Color.White;
            this.aliasesControlDetail1.Location = new System.Drawing.Point(0, 0);
            this.aliasesControlDetail1.Name = "aliasesControlDetail1";
            this.aliasesControlDetail1.SettingChanged = false;
            this.aliasesControlDetail1.Size = new System.Drawing.Size(446, 410);
            this.aliasesControlDetail1.TabIndex = 0;
            this.aliasesControlDetail1.SaveFinish += new System.EventHandler<System.EventArgs>(this.aliasesControlDetail1_SaveFinish);
            // 
            // AliasesDetails
            // 
            this.ClientSize = new System.Drawing.Size(444, 412);
            this.Controls.Add(this.aliasesControlDetail1);
            this.Name = "AliasesDetails";
            this.Text = "Detail aliasů";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AliasesDetails_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
