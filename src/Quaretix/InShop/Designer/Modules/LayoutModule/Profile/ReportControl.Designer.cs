namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    partial class Report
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Report));
            this.pnlReportTitle = new System.Windows.Forms.Panel();
            this.lblReportTitle = new System.Windows.Forms.Label();
            this.reportControl1 = new Quaretix.InShop.Designer.Modules.LayoutModule.Profile.ReportControl();
            this.pbReport = new System.Windows.Forms.PictureBox();
            this.pnlReportTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbReport)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlReportTitle
            // 
            this.pnlReportTitle.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlReportTitle.Controls.Add(this.lblReportTitle);
            this.pnlReportTitle.Controls.Add(this.pbReport);
            this.pnlReportTitle.Location = new System.Drawing.Point(10, 5);
            this.pnlReportTitle.Name = "pnlReportTitle";
            this.pnlReportTitle.Size = new System.Drawing.Size(505, 40);
            this.pnlReportTitle.TabIndex = 1;
            // 
            // lblReportTitle
            // 
            this.lblReportTitle.AutoSize = true;
            this.lblReportTitle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblReportTitle.Location = new System.Drawing.Point(39, 11);
            this.lblReportTitle.Name = "lblReportTitle";
            this.lblReportTitle.Size = new System.Drawing.Size(181, 18);
            this.lblReportTitle.TabIndex = 1;
            this.lblReportTitle.Text = "Report chyb a varování";
            // 
            // reportControl1
            // 
            this.reportControl1.Location = new System.Drawing.Point(10, 54);
            this.reportControl1.Name = "reportControl1";
            this.reportControl1.Size = new System.Drawing.Size(505, 215);
            this.reportControl1.TabIndex = 0;
            // 
            // pbReport
            // 
            this.pbReport.Image = global::Quaretix.InShop.Designer.Modules.LayoutModule.Profile.Properties.Resources.notes_warning;
            this.pbReport.Location = new System.Drawing.Point(4, 5);
            this.pbReport.Name = "pbReport";
            this.pbReport.Size = new System.Drawing.Size(29, 30);
            this.pbReport.TabIndex = 0;
            this.pbReport.TabStop = false;
            // 
            // Report
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(528, 281);
            this.Controls.Add(this.pnlReportTitle);
            this.Controls.Add(this.reportControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Report";
            this.Text = "Chyby a varování";
            this.pnlReportTitle.ResumeLayout(false);
            this.pnlReportTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbReport)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ReportControl reportControl1;
        private System.Windows.Forms.Panel pnlReportTitle;
        private System.Windows.Forms.PictureBox pbReport;
        private System.Windows.Forms.Label lblReportTitle;

    }
}
