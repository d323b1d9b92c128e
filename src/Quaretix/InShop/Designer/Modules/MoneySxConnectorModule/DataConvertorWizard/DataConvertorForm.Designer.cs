namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.DataConvertorWizard
{
    partial class DataConvertorForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadLineIco)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWizardPages
            // 
            this.pnlWizardPages.Size = new System.Drawing.Size(566, 315);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(606, 8);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(423, 8);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(504, 8);
            // 
            // pbHeadLineIco
            // 
            this.pbHeadLineIco.Image = global::Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.Properties.Resources.Convert32x32;
            // 
            // panel2
            // 
            this.panel2.Size = new System.Drawing.Size(706, 56);
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(763, 69);
            // 
            // DataConvertorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(694, 444);
            this.Name = "DataConvertorForm";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.DataConvertorForm_HelpButtonClicked);
            this.Load += new System.EventHandler(this.DataConvertorForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DataConvertorForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadLineIco)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
