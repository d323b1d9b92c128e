using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks.Payments
{
    /// <summary>
    /// Window showing a payment gateway's page of the shop (for example its registration form) in
    /// a web browser.
    /// </summary>
    public class PaymentForm : Form
    {
        private WebBrowser webBrowser;

        public PaymentForm()
        {
            webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            Controls.Add(webBrowser);
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Opens the page of the shop at the domain (by the protocol, "http" or "https"); false when
        /// the shop's domain is not known.
        /// </summary>
        public bool InitPage(string page, string protocol, string domain, DesignerInfrastructure infrastructure)
        {
            if (String.IsNullOrEmpty(domain))
                return false;
            // The domain may be stored with its scheme; the protocol given decides.
            int scheme = domain.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
                domain = domain.Substring(scheme + 3);
            webBrowser.Navigate(protocol + "://" + domain.TrimEnd('/') + "/" + page);
            return true;
        }
    }
}
