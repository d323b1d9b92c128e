/*
 * A modal dialog that offers two modes, chosen by radio buttons: a local HTML file, or a web
 * address with an optional icon file. The constructor builds every control in code at fixed
 * positions and wires the handlers. updateEnabled keeps only the active mode's inputs enabled.
 * UpdateGui has to run after Infrastructure is set, because text reads the language manager
 * through it. After an OK close, callers read IsLocal, Url and IconFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.UrlReferences
{
    /// <summary>
    /// Dialog choosing the page of a URL reference: a local HTML file or a web address (with an
    /// optional icon file).
    /// </summary>
    public class UrlReferenceSelect : Form
    {
        private RadioButton rbLocal;
        private RadioButton rbWeb;
        private TextBox tbFile;
        private Button btnFile;
        private TextBox tbUrl;
        private Label lblIcon;
        private TextBox tbIcon;
        private Button btnIcon;
        private Button btnOK;
        private Button btnCancel;

        public DesignerInfrastructure Infrastructure { get; set; }

        public UrlReferenceSelect()
        {
            // rbLocal starts checked, so the dialog opens in local-file mode. Both radio buttons
            // share one parent, so checking one unchecks the other.
            rbLocal = new RadioButton { Left = 12, Top = 12, Width = 360, Checked = true };
            tbFile = new TextBox { Left = 30, Top = 36, Width = 300 };
            btnFile = new Button { Left = 336, Top = 35, Width = 36, Text = "..." };
            rbWeb = new RadioButton { Left = 12, Top = 68, Width = 360 };
            tbUrl = new TextBox { Left = 30, Top = 92, Width = 342, Text = "http://" };
            lblIcon = new Label { Left = 30, Top = 122, Width = 342 };
            tbIcon = new TextBox { Left = 30, Top = 140, Width = 300 };
            btnIcon = new Button { Left = 336, Top = 139, Width = 36, Text = "..." };
            // Clicking btnOK sets the form's DialogResult to OK before Click is raised, so
            // btnOK_Click can still cancel the close.
            btnOK = new Button { Left = 216, Top = 180, Width = 75, DialogResult = DialogResult.OK };
            btnCancel = new Button { Left = 297, Top = 180, Width = 75, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { rbLocal, tbFile, btnFile, rbWeb, tbUrl, lblIcon, tbIcon, btnIcon, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(384, 215);

            // Only rbLocal is hooked up, because checking rbWeb also changes rbLocal.Checked and
            // fires this handler.
            rbLocal.CheckedChanged += delegate { updateEnabled(); };
            btnFile.Click += delegate { browse(tbFile, "HTML (*.htm;*.html)|*.htm;*.html|*.*|*.*"); };
            btnIcon.Click += delegate { browse(tbIcon, "*.ico;*.gif;*.png;*.jpg|*.ico;*.gif;*.png;*.jpg|*.*|*.*"); };
            btnOK.Click += btnOK_Click;
            // This first call disables the web inputs for the initial local mode.
            updateEnabled();
        }

        /// <summary>
        /// Puts the texts of the designer's language on the dialog; Infrastructure must be set.
        /// </summary>
        public void UpdateGui()
        {
            Text = text("Caption", "URL");
            rbLocal.Text = text("rbLocal", "File");
            rbWeb.Text = text("rbWeb", "URL");
            lblIcon.Text = text("lblIcon", "Icon");
            btnOK.Text = text("btnOK", "OK");
            btnCancel.Text = text("btnCancel", "Cancel");
        }

        public bool IsLocal
        {
            get { return rbLocal.Checked; }
        }

        /// <summary>
        /// The full path of the chosen file, or the web address.
        /// </summary>
        public string Url
        {
            // Because of Trim, an entry of only spaces counts as empty.
            get { return IsLocal ? tbFile.Text.Trim() : tbUrl.Text.Trim(); }
        }

        /// <summary>
        /// Icon file of a web address; empty when none.
        /// </summary>
        public string IconFile
        {
            get { return IsLocal ? string.Empty : tbIcon.Text.Trim(); }
        }

        private string text(string key, string defaultText)
        {
            // Falls back to the default text when the language manager returns null or empty for
            // the key.
            string value = Infrastructure.LanguageManager.GetString(this, key);
            return string.IsNullOrEmpty(value) ? defaultText : value;
        }

        private void updateEnabled()
        {
            tbFile.Enabled = btnFile.Enabled = rbLocal.Checked;
            tbUrl.Enabled = tbIcon.Enabled = btnIcon.Enabled = !rbLocal.Checked;
        }

        private void browse(TextBox target, string filter)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = filter;
                // Cancelling the file dialog leaves the target text box unchanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    target.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// A local file must exist and a web address must not be empty; otherwise the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool valid = IsLocal ? File.Exists(Url) : Url != string.Empty && Url != "http://";
            // Setting None undoes the close that btnOK's DialogResult started, so the user can
            // correct the entry.
            if (!valid)
                DialogResult = DialogResult.None;
        }
    }
}
