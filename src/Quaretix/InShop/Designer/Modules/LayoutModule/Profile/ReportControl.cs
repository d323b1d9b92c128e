/*
 * Lists alias check messages in a two-column details view. Load clears the list and refills it
 * from the AliasStatuses of the module's shared instance, keeping only domains that match the
 * prefix and making one row per message line.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.Profile
{
    /// <summary>
    /// List of the errors and warnings of the last domain check of the profile panel (each alias
    /// message "address;;text").
    /// </summary>
    public class ReportControl : UserControl
    {
        private ListView lvReport;

        public ReportControl()
        {
            lvReport = new ListView();
            lvReport.Dock = DockStyle.Fill;
            lvReport.View = View.Details;
            lvReport.FullRowSelect = true;
            lvReport.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            // Both columns have empty header text: the first (180 px) holds the address and the
            // second (300 px) the message text.
            lvReport.Columns.Add("", 180);
            lvReport.Columns.Add("", 300);
            Controls.Add(lvReport);
        }

        /// <summary>
        /// Shows the messages of the domains starting with the prefix (all with an empty one).
        /// </summary>
        public new void Load(string prefix)
        {
            // BeginUpdate stops repainting while rows are rebuilt, and the finally block ends it
            // even on the early return below or on an exception.
            lvReport.BeginUpdate();
            try
            {
                lvReport.Items.Clear();
                if (InstanceInfo.Instance == null)
                    return;
                foreach (ListAliases.AliasStatus alias in InstanceInfo.Instance.AliasStatuses)
                {
                    // The prefix match ignores case, and with a prefix set an alias with no domain
                    // name is skipped.
                    if (!string.IsNullOrEmpty(prefix) && (alias.BareDomainName == null || !alias.BareDomainName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    if (string.IsNullOrEmpty(alias.Message))
                        continue;
                    foreach (string line in alias.Message.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int i = line.IndexOf(";;");
                        // The line "a.example;;No record" gives the row "a.example" / "No record".
                        // A line without ";;" gets the alias's domain name in the first column and
                        // the whole line as its text.
                        ListViewItem item = new ListViewItem(i >= 0 ? line.Substring(0, i) : alias.BareDomainName);
                        item.SubItems.Add(i >= 0 ? line.Substring(i + 2) : line);
                        lvReport.Items.Add(item);
                    }
                }
            }
            finally
            {
                lvReport.EndUpdate();
            }
        }
    }
}
