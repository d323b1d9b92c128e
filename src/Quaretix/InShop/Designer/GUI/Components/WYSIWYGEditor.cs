/*
 * Provides an HTML source editor control: a docked multiline TextBox under a toolbar with
 * insert-image and full-screen buttons. Code comes in through HtmlBodyCode or XhtmlBodyCode, which
 * both go to setCode; setCode raises the settingCode flag so the TextChanged handler neither marks
 * the code changed nor raises CodeChanged. Typing, image insertion and full-screen edits all pass
 * through the TextBox, so they do set IsCodeChanged and raise CodeChanged. Reading XhtmlBodyCode
 * runs a regex pass over the text, while HtmlBodyCode returns it unchanged. WYSIWYGEditorForm
 * hosts the control in an OK/Cancel dialog and forwards two of its properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Editor of an HTML body. The code is edited as source; XhtmlBodyCode gives it with lower-case
    /// tags and closed empty elements. Images from LocalImagesRoot can be inserted.
    /// </summary>
    public class WYSIWYGEditor : UserControl
    {
        /// <summary>
        /// Carries the path of an inserted image that lies outside LocalImagesRoot and is not
        /// listed in LocalImages.
        /// </summary>
        public class WarningEventArgs : EventArgs
        {
            public WarningEventArgs(string message)
            {
                Message = message;
            }

            public string Message { get; private set; }
        }

        private ToolStrip toolStrip;
        private ToolStripButton btnInsertImage;
        private ToolStripButton btnFullScreen;
        private TextBox tbSource;
        /// <summary>
        /// True only inside setCode, where it stops change tracking for text assigned by code.
        /// </summary>
        private bool settingCode;

        public event EventHandler<WarningEventArgs> OnWarning;
        /// <summary>
        /// Raised for every text change not made through setCode, including those copied back from
        /// the full-screen editor.
        /// </summary>
        public event EventHandler CodeChanged;

        public WYSIWYGEditor()
        {
            tbSource = new TextBox();
            tbSource.Multiline = true;
            tbSource.AcceptsReturn = true;
            tbSource.AcceptsTab = true;
            tbSource.ScrollBars = ScrollBars.Both;
            tbSource.WordWrap = true;
            tbSource.Dock = DockStyle.Fill;
            tbSource.Font = new Font("Courier New", 9F);
            tbSource.TextChanged += new EventHandler(tbSource_TextChanged);
            toolStrip = new ToolStrip();
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            btnInsertImage = new ToolStripButton("Vložit obrázek");
            btnInsertImage.Click += new EventHandler(btnInsertImage_Click);
            btnFullScreen = new ToolStripButton("Celá obrazovka");
            btnFullScreen.Click += new EventHandler(btnFullScreen_Click);
            // The full-screen button stays hidden until IsFullScreenEnabled is set, while insert
            // image starts visible.
            btnFullScreen.Visible = false;
            toolStrip.Items.Add(btnInsertImage);
            toolStrip.Items.Add(btnFullScreen);
            // The TextBox is added before the toolbar; WinForms docks the last added control
            // first, so the toolbar takes the top and the Fill TextBox gets the remaining space.
            Controls.Add(tbSource);
            Controls.Add(toolStrip);
        }

        /// <summary>
        /// True while the design view is wanted (and WysiwygModeDisabled is not set).
        /// </summary>
        public new bool DesignMode { get; set; }
        public bool WysiwygModeDisabled { get; set; }
        public bool KeepSourceInTextMode { get; set; }
        public bool WarnOnDataLost { get; set; }
        public bool AllowAllRelativeImages { get; set; }
        public bool WasImageInserted { get; set; }
        public bool IsCodeChanged { get; private set; }
        public string Domain { get; set; }
        public FormPlacementManager FormPlacementManager { get; set; }
        public List<string> LocalImages { get; set; }
        public string LocalImagesRoot { get; set; }

        /// <summary>
        /// Backed directly by the button's visibility, with no separate field.
        /// </summary>
        public bool InsertImageEnabled
        {
            get { return btnInsertImage.Visible; }
            set { btnInsertImage.Visible = value; }
        }

        public bool IsFullScreenEnabled
        {
            get { return btnFullScreen.Visible; }
            set { btnFullScreen.Visible = value; }
        }

        /// <summary>
        /// Returns the raw text as typed; setting it resets IsCodeChanged.
        /// </summary>
        public string HtmlBodyCode
        {
            get { return tbSource.Text; }
            set { setCode(value); }
        }

        public string XhtmlBodyCode
        {
            // The conversion runs over the whole text on every read, while the setter stores the
            // value as given without converting it.
            get { return toXhtml(tbSource.Text); }
            set { setCode(value); }
        }

        private void setCode(string code)
        {
            settingCode = true;
            try
            {
                // Null becomes empty text; IsCodeChanged is reset after the assignment, so newly
                // loaded code counts as unchanged.
                tbSource.Text = code ?? string.Empty;
                IsCodeChanged = false;
            }
            finally
            {
                // The finally block clears the flag even if assigning the text throws, so later
                // user edits are still tracked.
                settingCode = false;
            }
        }

        /// <summary>
        /// Group 1 is the slash of a closing tag, group 2 a name starting with a letter, group 3
        /// the attributes taken lazily, and group 4 a trailing self-closing slash; comments and
        /// doctypes start with '!' and are not matched.
        /// </summary>
        private static readonly Regex tagRegex = new Regex(@"<(/?)([A-Za-z][A-Za-z0-9]*)([^>]*?)(/?)>", RegexOptions.Compiled);

        /// <summary>
        /// Lower-cases tag names and closes the empty elements br, hr, img, input, meta and link.
        /// </summary>
        private static string toXhtml(string html)
        {
            return tagRegex.Replace(html, delegate(Match m)
            {
                string name = m.Groups[2].Value.ToLowerInvariant();
                // Only opening tags count as empty elements, so '</BR>' becomes '</br>' rather
                // than a self-closed tag.
                bool empty = m.Groups[1].Value.Length == 0 && (name == "br" || name == "hr" || name == "img" || name == "input" || name == "meta" || name == "link");
                // TrimEnd drops the space before a trailing slash, so '<img src="a" />' gives
                // attrs ' src="a"' and comes out unchanged instead of with a doubled space.
                string attrs = m.Groups[3].Value.TrimEnd();
                // A tag already written with a trailing slash keeps it whatever its name, so
                // '<Div/>' becomes '<div />'.
                if (empty || m.Groups[4].Value.Length > 0)
                    return "<" + name + attrs + " />";
                // Other tags keep their attributes as written and only the name is lower-cased, so
                // '</P>' becomes '</p>'.
                return "<" + m.Groups[1].Value + name + attrs + ">";
            });
        }

        private void tbSource_TextChanged(object sender, EventArgs e)
        {
            if (settingCode) return;
            IsCodeChanged = true;
            if (CodeChanged != null)
                CodeChanged(this, EventArgs.Empty);
        }

        private void btnInsertImage_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Two filter entries: the image extensions and all files.
                dialog.Filter = "Obrázky|*.jpg;*.jpeg;*.gif;*.png|*.*|*.*";
                // A missing root folder is not an error; the dialog just opens at its default
                // place.
                if (!string.IsNullOrEmpty(LocalImagesRoot) && Directory.Exists(LocalImagesRoot))
                    dialog.InitialDirectory = LocalImagesRoot;
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                string src = dialog.FileName;
                // Files under the root become root-relative paths with forward slashes: root
                // 'C:\img' and file 'C:\img\a\b.png' give 'a/b.png'.
                if (!string.IsNullOrEmpty(LocalImagesRoot) && src.StartsWith(LocalImagesRoot, StringComparison.OrdinalIgnoreCase))
                    src = src.Substring(LocalImagesRoot.Length).TrimStart('\\', '/').Replace('\\', '/');
                else if (!AllowAllRelativeImages && (LocalImages == null || !LocalImages.Contains(src)))
                {
                    // The warning does not stop the insertion; the absolute path still goes into
                    // the markup below.
                    if (OnWarning != null)
                        OnWarning(this, new WarningEventArgs(src));
                }
                // SelectedText replaces the selection or inserts at the caret, which raises
                // TextChanged and so marks the code as changed.
                tbSource.SelectedText = "<img src=\"" + src + "\" alt=\"\" />";
                // This flag stays set until the caller resets it, because setCode does not clear
                // it.
                WasImageInserted = true;
            }
        }

        private void btnFullScreen_Click(object sender, EventArgs e)
        {
            // Edits happen in a separate TextBox in a maximised modal form and are copied back
            // only when the text differs, so an untouched session raises no CodeChanged.
            using (Form form = new Form())
            {
                form.Text = Text;
                form.WindowState = FormWindowState.Maximized;
                TextBox tb = new TextBox();
                tb.Multiline = true;
                tb.ScrollBars = ScrollBars.Both;
                tb.Dock = DockStyle.Fill;
                tb.Font = tbSource.Font;
                tb.Text = tbSource.Text;
                form.Controls.Add(tb);
                // The copy-back runs however the form was closed, so closing it always keeps the
                // edits.
                form.ShowDialog(FindForm());
                if (tb.Text != tbSource.Text)
                    tbSource.Text = tb.Text;
            }
        }
    }

    /// <summary>
    /// Dialog around a WYSIWYGEditor with OK and Cancel; its size and place are kept by the form
    /// placement manager.
    /// </summary>
    public class WYSIWYGEditorForm : Form
    {
        private WYSIWYGEditor editor;

        /// <summary>
        /// The buttons are placed from the initial 760-wide client area, OK at x 590 and Cancel at
        /// x 672, and anchored right so they follow later resizing.
        /// </summary>
        public WYSIWYGEditorForm(LanguageManager languageManager, FormPlacementManager formPlacementManager)
        {
            ClientSize = new Size(760, 520);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            editor = new WYSIWYGEditor();
            editor.Dock = DockStyle.Fill;
            editor.FormPlacementManager = formPlacementManager;
            Panel pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            Button btnOK = new Button();
            btnOK.Text = "OK";
            // A DialogResult set on a button closes the modal dialog with that result, with no
            // click handler needed.
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.Location = new Point(ClientSize.Width - 170, 6);
            Button btnCancel = new Button();
            btnCancel.Text = "Storno";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Location = new Point(ClientSize.Width - 88, 6);
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            AcceptButton = null;
            // Escape closes the dialog with Cancel.
            CancelButton = btnCancel;
            // The editor is added before the button panel, so the bottom panel docks first and the
            // Fill editor takes the rest.
            Controls.Add(editor);
            Controls.Add(pnlButtons);
            // Localisation and placement registration are each skipped when their manager is null.
            if (languageManager != null)
                languageManager.LocalizeControl(this);
            if (formPlacementManager != null)
                formPlacementManager.RegisterForm(this, "WYSIWYGEditorForm");
        }

        public WYSIWYGEditor Editor { get { return editor; } }

        public bool InsertImageEnabled
        {
            get { return editor.InsertImageEnabled; }
            set { editor.InsertImageEnabled = value; }
        }

        public string XhtmlBodyCode
        {
            // Reads pass through the editor's XHTML conversion.
            get { return editor.XhtmlBodyCode; }
            set { editor.XhtmlBodyCode = value; }
        }
    }
}
