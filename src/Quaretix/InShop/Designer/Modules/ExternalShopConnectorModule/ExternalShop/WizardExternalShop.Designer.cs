namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop
{
    partial class WizardExternalShop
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardExternalShop";
            this.Load += new System.EventHandler(this.WizardExternalShop_Load);
            this.ResumeLayout(false);
        }
    }
}
