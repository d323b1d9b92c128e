/*
 * Shows the whole News_Email table in a read-only grid that fills the control. UpdateGuiData runs
 * the query through the shared database engine and binds the first result table, replacing earlier
 * data. UpdateGui only sets the columns to size to all cells.
 */
using System.Data;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Mailing
{
    /// <summary>
    /// List of the e-mail addresses registered for the newsletter without an account (table
    /// News_Email), read-only.
    /// </summary>
    public class emailNews : UserControl
    {
        private DataGridView dgvEmails;

        public emailNews()
        {
            dgvEmails = new DataGridView();
            dgvEmails.Dock = DockStyle.Fill;
            dgvEmails.ReadOnly = true;
            dgvEmails.AllowUserToAddRows = false;
            dgvEmails.AllowUserToDeleteRows = false;
            dgvEmails.RowHeadersVisible = false;
            this.Controls.Add(dgvEmails);
        }

        public void UpdateGui()
        {
            dgvEmails.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
        }

        public void UpdateGuiData()
        {
            DataSet ds = InstanceInfo.Infrastructure.DbEngine.ExecuteDataset(CommandType.Text, "SELECT * FROM News_Email");
            dgvEmails.DataSource = ds.Tables[0];
        }
    }
}
