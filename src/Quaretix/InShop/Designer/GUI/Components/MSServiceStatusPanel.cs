/*
 * Shows a service tag and the shop's web address in a label, with a button that sends one HTTP
 * request to that address and puts the status code and description in the label, or the error
 * message in red. The button's caption comes from the language pack and follows language changes;
 * the server credentials are optional and used only when a user name is set.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Strip that shows whether a service of the shop (named by its tag) answers at the shop's web
    /// address; the check runs when the user asks for it.
    /// </summary>
    public class MSServiceStatusPanel : Panel
    {
        private readonly string wwwAddress;
        private readonly string serviceTag;
        private DesignerInfrastructure infrastructure;
        private Label lblStatus;
        private Button btnCheck;

        public MSServiceStatusPanel(string wwwAddress, string serviceTag, DesignerInfrastructure infrastructure)
        {
            this.wwwAddress = wwwAddress;
            this.serviceTag = serviceTag;
            this.infrastructure = infrastructure;
            Height = 28;
            Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            btnCheck = new Button();
            btnCheck.AutoSize = true;
            btnCheck.Dock = DockStyle.Right;
            btnCheck.Click += new EventHandler(btnCheck_Click);
            lblStatus = new Label();
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.Text = serviceTag + ": " + wwwAddress;
            // The label is added before the button: docking lays out the last-added control first,
            // so the right-docked button takes its edge and the filling label gets only the space
            // left.
            Controls.Add(lblStatus);
            Controls.Add(btnCheck);
            // Without infrastructure the button is never localized and keeps an empty caption.
            if (infrastructure != null)
            {
                infrastructure.LanguageManager.OnLanguageChanged += languageManager_OnLanguageChanged;
                localize();
            }
        }

        private void languageManager_OnLanguageChanged(object sender, Quaretix.InShop.Designer.Languages.LanguageChangedEventArgs e)
        {
            localize();
        }

        /// <summary>
        /// The button's text from the language pack, again when the user chooses another language.
        /// </summary>
        private void localize()
        {
            btnCheck.Text = infrastructure.LanguageManager.GetString("MSServiceStatusPanel.btnCheck");
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing keeps the language manager from calling localize on a disposed panel
            // and from holding it alive.
            if (disposing && infrastructure != null)
                infrastructure.LanguageManager.OnLanguageChanged -= languageManager_OnLanguageChanged;
            base.Dispose(disposing);
        }

        public string ServerUser { get; set; }
        public string ServerPassword { get; set; }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(wwwAddress)) return;
            try
            {
                string url = wwwAddress.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? wwwAddress : "http://" + wwwAddress;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // The request runs on the UI thread, so a silent server holds the panel for up to
                // 15 seconds.
                request.Timeout = 15000;
                if (!string.IsNullOrEmpty(ServerUser))
                    request.Credentials = new NetworkCredential(ServerUser, ServerPassword);
                // GetResponse throws for 4xx and 5xx statuses too, so those show in red through
                // the catch branch.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    lblStatus.ForeColor = SystemColors.ControlText;
                    lblStatus.Text = serviceTag + ": " + (int)response.StatusCode + " " + response.StatusDescription;
                }
            }
            catch (Exception ex)
            {
                lblStatus.ForeColor = Color.Red;
                lblStatus.Text = serviceTag + ": " + ex.Message;
                if (infrastructure != null)
                    infrastructure.WriteDebug("MSServiceStatusPanel " + serviceTag + ": " + ex.Message);
            }
        }
    }
}
