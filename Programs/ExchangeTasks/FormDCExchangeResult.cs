/*
 * Dialog that lists every file under a run's log folder, including subfolders, and shows the
 * selected file's text. Setting ProtocolPath reloads the list and selects the first file, and the
 * selection handler then reads its content. List items are stored as paths relative to
 * _protocolPath and are combined with it again when read, so both depend on that field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.Scheduler.ExchangeTasks
{
    /// <summary>
    /// Výsledek výměny s ES: ukáže soubory logovací složky běhu datového konektoru (ProtocolPath)
    /// a obsah vybraného souboru.
    /// </summary>
    public class FormDCExchangeResult : Form
    {
        private LanguageManager _languageManager;
        private string _protocolPath;
        private ListBox listFiles;
        private TextBox textContent;
        private Button btnClose;

        public FormDCExchangeResult(LanguageManager languageManager)
        {
            _languageManager = languageManager;
            InitializeComponent();
            Text = getText("MainCaption", "Výsledek výměny s ES");
            btnClose.Text = getText("btnClose", "Zavřít");
        }

        private void InitializeComponent()
        {
            listFiles = new ListBox();
            textContent = new TextBox();
            btnClose = new Button();
            SuspendLayout();
            listFiles.Dock = DockStyle.Left;
            listFiles.Width = 220;
            listFiles.IntegralHeight = false;
            listFiles.SelectedIndexChanged += listFiles_SelectedIndexChanged;
            textContent.Dock = DockStyle.Fill;
            textContent.Multiline = true;
            textContent.ReadOnly = true;
            textContent.ScrollBars = ScrollBars.Both;
            textContent.WordWrap = false;
            textContent.Font = new Font(FontFamily.GenericMonospace, 9F);
            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 40;
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Size = new Size(90, 25);
            btnClose.Location = new Point(bottom.Width - 100, 8);
            btnClose.DialogResult = DialogResult.OK;
            bottom.Controls.Add(btnClose);
            Controls.Add(textContent);
            Controls.Add(listFiles);
            Controls.Add(bottom);
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ClientSize = new Size(800, 500);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }

        /// <summary>
        /// Looks up "FormDCExchangeResult." + key in the "ScheduledTasks" table and falls back to
        /// def when there is no manager or the result is null or empty.
        /// </summary>
        private string getText(string key, string def)
        {
            if (_languageManager == null) return def;
            string retVal = _languageManager.GetString("ScheduledTasks", "FormDCExchangeResult." + key);
            if (string.IsNullOrEmpty(retVal)) return def;
            return retVal;
        }

        /// <summary>
        /// Logovací složka běhu; soubory se načtou hned při nastavení.
        /// </summary>
        public string ProtocolPath
        {
            get { return _protocolPath; }
            // The list is rebuilt immediately, which is possible because the constructor has
            // already created the controls.
            set
            {
                _protocolPath = value;
                loadFiles();
            }
        }

        private void loadFiles()
        {
            listFiles.Items.Clear();
            textContent.Text = String.Empty;
            // A null, empty or nonexistent folder leaves both the list and the content empty.
            if (String.IsNullOrEmpty(_protocolPath) || !Directory.Exists(_protocolPath))
                return;
            foreach (string file in Directory.GetFiles(_protocolPath, "*", SearchOption.AllDirectories))
                listFiles.Items.Add(file.Substring(_protocolPath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            if (listFiles.Items.Count > 0)
                listFiles.SelectedIndex = 0;
        }

        private void listFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listFiles.SelectedItem == null)
                return;
            string file = Path.Combine(_protocolPath, (string)listFiles.SelectedItem);
            try
            {
                textContent.Text = File.ReadAllText(file);
            }
            catch (Exception exc)
            {
                // Read errors, such as a file removed or locked since listing, are shown as text
                // in the viewer instead of propagating.
                textContent.Text = exc.Message;
            }
        }
    }
}
