/*
 * Shows an account as lines of text in a label that fills the control, with an orders summary in a
 * 20-pixel strip along the bottom. The person variant passes an empty builder to ShowLines, and
 * the firm variant first adds company name, ID and tax ID. ShowLines appends the contact address
 * lines and the username. Showing an account clears any earlier summary, which ShowOrdersSummary
 * fills in separately.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Accounts
{
    /// <summary>
    /// The read-only detail under the accounts grid: the chosen account's contact values and,
    /// once read, its orders summary.
    /// </summary>
    public abstract class AccountDetail : UserControl
    {
        private Label lblInfo;
        private Label lblOrdersSummary;

        protected AccountDetail()
        {
            lblInfo = new Label();
            lblInfo.Dock = DockStyle.Fill;
            lblOrdersSummary = new Label();
            lblOrdersSummary.Dock = DockStyle.Bottom;
            lblOrdersSummary.Height = 20;
            // The bottom label is added last, so docking lays it out first and the fill label
            // takes only the space left above it.
            Controls.Add(lblInfo);
            Controls.Add(lblOrdersSummary);
        }

        protected void ShowLines(Account account, StringBuilder lines)
        {
            // Clearing here keeps an earlier account's totals from staying under a newly shown
            // account.
            lblOrdersSummary.Text = String.Empty;
            if (account.Subject != null && account.Subject.ContactAddress != null)
            {
                Address address = account.Subject.ContactAddress;
                // Trim drops the joining space when one part is empty: an empty first name with
                // surname "Novak" gives "Novak", and two empty parts give "", which addLine skips.
                addLine(lines, (address.FirstName + " " + address.Surname).Trim());
                addLine(lines, (address.Street + " " + address.StreetNo).Trim());
                addLine(lines, (address.ZipCode + " " + address.City).Trim());
                addLine(lines, address.Email);
                addLine(lines, address.Phone);
            }
            addLine(lines, account.Username);
            lblInfo.Text = lines.ToString();
        }

        protected static void addLine(StringBuilder lines, string text)
        {
            if (!String.IsNullOrEmpty(text))
                lines.AppendLine(text);
        }

        public void ShowOrdersSummary(Account.AccountOrdersSummary summary)
        {
            // An empty language string falls back to the built-in format. In an English culture, 3
            // orders, 1234.5 and 1493.7 show as "Orders: 3, total 1,234.50 (1,493.70 with VAT)".
            string format = InstanceInfo.Infrastructure.LanguageManager.GetString("Normal", "AccountDetail.OrdersSummary");
            if (String.IsNullOrEmpty(format))
                format = "Orders: {0}, total {1:N2} ({2:N2} with VAT)";
            lblOrdersSummary.Text = String.Format(format, summary.Count, summary.TotalPrice, summary.TotalPriceWithVAT);
        }
    }

    public class PersonDetail : AccountDetail
    {
        public void ShowAccountInfo(Account account)
        {
            ShowLines(account, new StringBuilder());
        }
    }

    public class FirmDetail : AccountDetail
    {
        public void ShowFirmInfo(Account account)
        {
            StringBuilder lines = new StringBuilder();
            if (account.Subject != null && account.Subject.Firm != null)
            {
                Firm firm = account.Subject.Firm;
                addLine(lines, firm.CompanyName);
                addLine(lines, firm.CompanyID);
                addLine(lines, firm.TaxID);
            }
            ShowLines(account, lines);
        }
    }
}
