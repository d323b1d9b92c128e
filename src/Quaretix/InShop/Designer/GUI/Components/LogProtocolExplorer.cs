/*
 * Gathers every file under the two log folders and their subfolders into one list sorted by last
 * write time, newest first, and shows each file's name and time in a list view. Selecting a row
 * reads that file's whole text into the read-only box in the lower half of the split. The label
 * above shows the server and database names. Nothing is read until DataRefresh is called, and the
 * list is only updated by calling it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Lists the protocol (log) files of a connector, newest first, from LogFolderRoot and
    /// AlternativeLogFolderRoot, and shows the selected one.
    /// </summary>
    public class LogProtocolExplorer : UserControl
    {
        private Label lblSource;
        private ListView lvFiles;
        private TextBox tbContent;
        private SplitContainer split;

        public LogProtocolExplorer()
        {
            lblSource = new Label();
            lblSource.Dock = DockStyle.Top;
            lblSource.Height = 18;
            lvFiles = new ListView();
            lvFiles.View = View.Details;
            lvFiles.FullRowSelect = true;
            lvFiles.HideSelection = false;
            lvFiles.MultiSelect = false;
            lvFiles.Dock = DockStyle.Fill;
            lvFiles.Columns.Add("Soubor", 220);
            lvFiles.Columns.Add("Datum", 130);
            lvFiles.SelectedIndexChanged += new EventHandler(lvFiles_SelectedIndexChanged);
            tbContent = new TextBox();
            tbContent.Multiline = true;
            tbContent.ReadOnly = true;
            tbContent.ScrollBars = ScrollBars.Both;
            tbContent.WordWrap = false;
            tbContent.Dock = DockStyle.Fill;
            split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.Orientation = Orientation.Horizontal;
            split.Panel1.Controls.Add(lvFiles);
            split.Panel2.Controls.Add(tbContent);
            Controls.Add(split);
            Controls.Add(lblSource);
        }

        public string LogFolderRoot { get; set; }
        public string AlternativeLogFolderRoot { get; set; }
        public LanguageManager LanguageManager { get; set; }
        public string DBName { get; set; }
        public string SqlServer { get; set; }

        /// <summary>
        /// Reads the file lists again.
        /// </summary>
        public void DataRefresh()
        {
            // The "server / database" text appears only when DBName is set; SqlServer alone shows
            // nothing.
            lblSource.Text = string.IsNullOrEmpty(DBName) ? string.Empty : SqlServer + " / " + DBName;
            List<FileInfo> files = new List<FileInfo>();
            foreach (string folder in new string[] { LogFolderRoot, AlternativeLogFolderRoot })
            {
                // Either root may be null, empty or missing and is then skipped; with both skipped
                // the list ends up empty.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) continue;
                foreach (string file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                    files.Add(new FileInfo(file));
            }
            // Comparing b with a sorts descending, so a file written today comes before one
            // written yesterday.
            files.Sort(delegate(FileInfo a, FileInfo b) { return b.LastWriteTime.CompareTo(a.LastWriteTime); });
            // Redrawing is suspended while the rows are replaced; finally makes sure it resumes
            // even if adding rows throws.
            lvFiles.BeginUpdate();
            try
            {
                lvFiles.Items.Clear();
                // Cleared so no earlier file's text stays visible while no row is selected.
                tbContent.Clear();
                foreach (FileInfo file in files)
                {
                    ListViewItem item = new ListViewItem(file.Name);
                    // "g" gives the short date and time in the current culture.
                    item.SubItems.Add(file.LastWriteTime.ToString("g"));
                    // The row shows only the file name, so the full path kept in Tag is what tells
                    // apart files of the same name in different folders.
                    item.Tag = file.FullName;
                    lvFiles.Items.Add(item);
                }
            }
            finally
            {
                lvFiles.EndUpdate();
            }
        }

        private void lvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared; the shown text is then left as
            // it is.
            if (lvFiles.SelectedItems.Count == 0) return;
            string path = (string)lvFiles.SelectedItems[0].Tag;
            try
            {
                // FileShare.ReadWrite allows opening a log that another process still has open for
                // writing.
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true))
                    tbContent.Text = reader.ReadToEnd();
            }
            catch (IOException ex)
            {
                // Only IOException and its subclasses are caught; their message is shown in place
                // of the file content.
                tbContent.Text = ex.Message;
            }
        }
    }
}
