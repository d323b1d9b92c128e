/*
 * A WinForms control that shows a result label above a browser filling the rest; callers store a
 * protocol path with SetProtocol, then ShowProtocol navigates the browser there and shows it.
 */
namespace Quaretix.InShop.Designer.Modules.Exchange {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ExportFinished : UserControl {
        private Panel panel1;
        private Label lbResult;
        private WebBrowser browser;
        private IContainer components = null;

        /// <summary>
        /// Frees the designer container only when disposing is true.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            panel1 = new Panel();
            lbResult = new Label();
            browser = new WebBrowser();
            panel1.SuspendLayout();
            this.SuspendLayout();
            panel1.Controls.Add( lbResult );
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point( 0, 0 );
            panel1.Name = "panel1";
            panel1.Size = new Size( 360, 50 );
            panel1.TabIndex = 0;
            lbResult.AutoSize = true;
            lbResult.Location = new Point( 13, 11 );
            lbResult.Name = "lbResult";
            lbResult.Size = new Size( 42, 13 );
            lbResult.TabIndex = 1;
            lbResult.Text = "Hotovo";
            browser.Dock = DockStyle.Fill;
            browser.Location = new Point( 0, 50 );
            browser.MinimumSize = new Size( 20, 20 );
            browser.Name = "browser";
            browser.Size = new Size( 360, 130 );
            browser.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF( 6F, 13F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add( browser );
            this.Controls.Add( panel1 );
            this.Name = "ExportFinished";
            this.Size = new Size( 360, 180 );
            panel1.ResumeLayout( false );
            panel1.PerformLayout();
            this.ResumeLayout( false );
        }

        public ExportFinished() {
            InitializeComponent();
        }

        /// <summary>
        /// Passes straight through to the label, so it returns the designer's default text until
        /// set.
        /// </summary>
        public string Result {
            get { return lbResult.Text; }
            set { lbResult.Text = value; }
        }

        private WebBrowser WebBrowser {
            get { return browser; }
        }

        private string _protocol;

        /// <summary>
        /// Only stores the path; navigation waits for ShowProtocol.
        /// </summary>
        public void SetProtocol( string protocolPath ) {
            _protocol = protocolPath;
        }

        public void ShowProtocol() {
            browser.Navigate(_protocol);
            browser.Visible = true;
        }
    }
}
