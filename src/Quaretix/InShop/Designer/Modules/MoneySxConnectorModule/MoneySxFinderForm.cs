/*
 * Dialog that builds a SQL Server connection for Money S5 and lets the user pick a database. The
 * caller fills the Settings_ properties before showing it, and loadSettings copies them into the
 * fields on Load. Find servers fills the server list from the network. Find databases connects to
 * master with the entered login and lists the user databases. OK writes the fields back into the
 * Settings_ properties, but only when a database is selected, and then closes the dialog.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.MoneySxConnectorModule
{
    /// <summary>
    /// Finds the SQL Server of Money S5 and its database: lists the servers seen on the network
    /// and the databases of the chosen server; OK hands the values back in the Settings_ properties.
    /// </summary>
    public class MoneySxFinderForm : Form
    {
        private TableLayoutPanel tlpFields;
        private CheckBox chbLocal;
        private ComboBox cmbServer;
        private TextBox tbInstance;
        private Button btnFindServers;
        private RadioButton rbWA;
        private RadioButton rbSQL;
        private TextBox tbUID;
        private TextBox tbPassword;
        private Button btnFindDatabases;
        private ListBox lbDatabases;
        private Panel pnlButtons;
        private Button btnOK;
        private Button btnCancel;

        public MoneySxFinderForm()
        {
            Text = getText("Caption", "Money S5");
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Width = 460;
            Height = 480;

            tlpFields = new TableLayoutPanel();
            tlpFields.Dock = DockStyle.Top;
            tlpFields.ColumnCount = 2;
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tlpFields.AutoSize = true;

            chbLocal = new CheckBox();
            chbLocal.Text = getText("Local", "Server na tomto počítači");
            chbLocal.AutoSize = true;
            // Checking the box puts this machine's name into the server box and locks it;
            // unchecking it unlocks the box but leaves the name in it.
            chbLocal.CheckedChanged += delegate { if (chbLocal.Checked) cmbServer.Text = Environment.MachineName; cmbServer.Enabled = !chbLocal.Checked; };
            cmbServer = new ComboBox();
            cmbServer.Dock = DockStyle.Fill;
            tbInstance = new TextBox();
            tbInstance.Dock = DockStyle.Fill;
            btnFindServers = new Button();
            btnFindServers.Text = getText("FindServers", "Hledat servery");
            btnFindServers.AutoSize = true;
            btnFindServers.Click += btnFindServers_Click;
            rbWA = new RadioButton();
            rbWA.Text = getText("WAuthorization", "Ověřování Windows");
            rbWA.AutoSize = true;
            rbSQL = new RadioButton();
            rbSQL.Text = getText("SQLAuthorization", "Ověřování SQL Serveru");
            rbSQL.AutoSize = true;
            // The user name and password boxes are editable only while SQL Server authentication
            // is chosen.
            rbSQL.CheckedChanged += delegate { tbUID.Enabled = tbPassword.Enabled = rbSQL.Checked; };
            tbUID = new TextBox();
            tbUID.Dock = DockStyle.Fill;
            tbPassword = new TextBox();
            tbPassword.Dock = DockStyle.Fill;
            tbPassword.UseSystemPasswordChar = true;
            btnFindDatabases = new Button();
            btnFindDatabases.Text = getText("FindDatabases", "Hledat databáze");
            btnFindDatabases.AutoSize = true;
            btnFindDatabases.Click += btnFindDatabases_Click;

            // The table has two columns, so each addRow call fills one row with a label and a
            // control; the order of these calls is the order of the rows.
            addRow(null, chbLocal);
            addRow(getText("Server", "Server"), cmbServer);
            addRow(getText("Instance", "Instance"), tbInstance);
            addRow(null, btnFindServers);
            addRow(null, rbWA);
            addRow(null, rbSQL);
            addRow(getText("SQLID", "Uživatel"), tbUID);
            addRow(getText("SQLPassword", "Heslo"), tbPassword);
            addRow(null, btnFindDatabases);

            lbDatabases = new ListBox();
            lbDatabases.Dock = DockStyle.Fill;
            // Double-clicking a database works as OK, but only when an entry is selected.
            lbDatabases.DoubleClick += delegate { if (lbDatabases.SelectedItem != null) btnOK.PerformClick(); };

            pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            btnOK = new Button();
            // The positions come from the form width of 460 set above (270 and 360). The right
            // anchor keeps both buttons at the right edge when the form is resized.
            btnOK.SetBounds(Width - 190, 8, 80, 24);
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // InstanceInfo.Infrastructure must already be set (the module manager's constructor
            // sets it) before this form is built.
            btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MasterModalDialog.btnOK");
            btnOK.Click += btnOK_Click;
            btnCancel = new Button();
            btnCancel.SetBounds(Width - 100, 8, 80, 24);
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Text = InstanceInfo.Infrastructure.LanguageManager.GetString("MasterModalDialog.btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            CancelButton = btnCancel;

            // Docking is laid out from the last added control back to the first. So the button
            // panel takes the bottom, the field table takes the top, and the database list fills
            // the space that is left.
            Controls.Add(lbDatabases);
            Controls.Add(tlpFields);
            Controls.Add(pnlButtons);
            // Deferred to Load so that Settings_ properties set after construction but before the
            // dialog is shown are the ones displayed.
            Load += delegate { loadSettings(); };
        }

        /// <summary>
        /// Text of the "Exchanges" table under the module prefix, else the given text.
        /// </summary>
        private static string getText(string key, string def)
        {
            // A missing text (null or empty) falls back to the built-in default passed in.
            string res = InstanceInfo.Infrastructure.LanguageManager.GetString("Exchanges", "MoneySxConnectorModule.Finder." + key);
            return string.IsNullOrEmpty(res) ? def : res;
        }

        private void addRow(string label, Control control)
        {
            Label lbl = new Label();
            // A row without a label still gets an empty label, which keeps the control in the
            // second column.
            lbl.Text = label ?? string.Empty;
            lbl.Dock = DockStyle.Fill;
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            tlpFields.Controls.Add(lbl);
            tlpFields.Controls.Add(control);
        }

        public string Settings_SQLServerName { get; set; }
        public string Settings_SQLInstanceName { get; set; }
        public bool Settings_SQLLocalAtribute { get; set; }
        public bool Settings_SQLAuthorization { get; set; }
        public string Settings_SQLID { get; set; }
        public string Settings_SQLPassword { get; set; }
        public string Settings_SQLDB { get; set; }

        private void loadSettings()
        {
            cmbServer.Text = Settings_SQLServerName;
            tbInstance.Text = Settings_SQLInstanceName;
            // Set after the server text, so a saved local flag replaces that text with the machine
            // name through the checkbox handler.
            chbLocal.Checked = Settings_SQLLocalAtribute;
            rbSQL.Checked = Settings_SQLAuthorization;
            rbWA.Checked = !Settings_SQLAuthorization;
            // Set directly because rbSQL's handler runs only when its value changes; if SQL
            // authentication stays off, the handler would not run and the boxes would stay
            // enabled.
            tbUID.Enabled = tbPassword.Enabled = Settings_SQLAuthorization;
            tbUID.Text = Settings_SQLID;
            tbPassword.Text = Settings_SQLPassword;
            // A saved database is shown as the only entry and selected, so OK works without
            // searching again.
            if (!string.IsNullOrEmpty(Settings_SQLDB))
            {
                lbDatabases.Items.Add(Settings_SQLDB);
                lbDatabases.SelectedIndex = 0;
            }
        }

        private string serverFullName
        {
            // For example, server SRV with instance S5 gives SRV\S5; with an empty instance it
            // gives just SRV.
            get { return string.IsNullOrEmpty(tbInstance.Text) ? cmbServer.Text : cmbServer.Text + "\\" + tbInstance.Text; }
        }

        private void btnFindServers_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // Each row of the enumerator's table names a server and an optional instance; both
                // are joined into one list entry in the same server\instance form.
                DataTable servers = SqlDataSourceEnumerator.Instance.GetDataSources();
                cmbServer.Items.Clear();
                foreach (DataRow row in servers.Rows)
                {
                    string server = Convert.ToString(row["ServerName"]);
                    string instance = Convert.ToString(row["InstanceName"]);
                    cmbServer.Items.Add(string.IsNullOrEmpty(instance) ? server : server + "\\" + instance);
                }
                // The list drops open only when something was found.
                cmbServer.DroppedDown = cmbServer.Items.Count > 0;
            }
            catch (Exception ex)
            {
                // If the enumeration throws, the error is shown as a warning and the earlier list
                // stays, since it is cleared only after a result comes back.
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Lists the databases of the server with the login entered.
        /// </summary>
        private void btnFindDatabases_Click(object sender, EventArgs e)
        {
            // A server chosen from the list may carry its instance after '\'.
            int i = cmbServer.Text.IndexOf('\\');
            // Example: SRV\S5 becomes server SRV and instance S5, which replaces any instance
            // typed before.
            if (i >= 0)
            {
                tbInstance.Text = cmbServer.Text.Substring(i + 1);
                cmbServer.Text = cmbServer.Text.Substring(0, i);
            }
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = serverFullName;
            // Connects to master so that the list can be read from sys.databases; database_id
            // above 4 leaves out the SQL Server system databases.
            builder.InitialCatalog = "master";
            builder.IntegratedSecurity = rbWA.Checked;
            if (rbSQL.Checked)
            {
                builder.UserID = tbUID.Text;
                builder.Password = tbPassword.Text;
            }
            builder.ConnectTimeout = 15;
            Cursor = Cursors.WaitCursor;
            try
            {
                // The list is cleared before connecting, so a failed connection or query leaves it
                // empty.
                lbDatabases.Items.Clear();
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                using (SqlCommand command = new SqlCommand("SELECT name FROM sys.databases WHERE database_id > 4 ORDER BY name", connection))
                {
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            lbDatabases.Items.Add(reader.GetString(0));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK does nothing until a database is selected, and the dialog stays open.
            if (lbDatabases.SelectedItem == null)
                return;
            // The server text is split again, because the user may have typed server\instance
            // without searching for databases.
            int i = cmbServer.Text.IndexOf('\\');
            Settings_SQLServerName = i >= 0 ? cmbServer.Text.Substring(0, i) : cmbServer.Text;
            Settings_SQLInstanceName = i >= 0 ? cmbServer.Text.Substring(i + 1) : tbInstance.Text;
            Settings_SQLLocalAtribute = chbLocal.Checked;
            Settings_SQLAuthorization = rbSQL.Checked;
            Settings_SQLID = tbUID.Text;
            Settings_SQLPassword = tbPassword.Text;
            Settings_SQLDB = (string)lbDatabases.SelectedItem;
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
