#pragma warning disable 1591

namespace Quaretix.InShop.DataExchange {
    public partial class ProtocolControl {
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // ProtocolControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ProtocolControl";
            this.Size = new System.Drawing.Size(372, 263);
            this.ResumeLayout(false);

        }
    }
}
#pragma warning restore 1591
