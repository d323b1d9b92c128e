/*
 * Modal dialog that edits a www page's file name and head properties. It holds six label and text
 * box rows in a two-column table and a grid of further meta tags, one row per tag. Setting
 * PageProperties copies an object into the controls, and reading it builds a new object from the
 * controls that keeps only the proposed title of the object last set. Setting LanguageManager
 * replaces the fixed captions with localized ones, and OK closes the dialog only when a file name
 * is filled in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagValueEditControls
{
    /// <summary>
    /// Dialog for the file name of a www page and the properties of its head (title, description,
    /// keywords, author, copyright and other meta tags).
    /// </summary>
    public class WWWPagePropertiesForm : Form
    {
        private LanguageManager _languageManager;
        /// <summary>
        /// Initialized so that ProposedTitle can be read even if PageProperties is never set.
        /// </summary>
        private TagValueEditControlWWWFile.PageProperties _pageProperties = new TagValueEditControlWWWFile.PageProperties();
        private TableLayoutPanel tlpFields;
        private Label lblFileName;
        private TextBox tbFileName;
        private Label lblTitle;
        private TextBox tbTitle;
        private Label lblDescription;
        private TextBox tbDescription;
        private Label lblKeywords;
        private TextBox tbKeywords;
        private Label lblAuthor;
        private TextBox tbAuthor;
        private Label lblCopyright;
        private TextBox tbCopyright;
        private DataGridView dgvMetaTags;
        private Panel pnlButtons;
        private Button btnOK;
        private Button btnCancel;

        public WWWPagePropertiesForm()
        {
            Text = "WWW";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Width = 560;
            Height = 480;

            tlpFields = new TableLayoutPanel();
            tlpFields.Dock = DockStyle.Top;
            tlpFields.ColumnCount = 2;
            // The first column is 120 px for labels and the second takes the rest for text boxes.
            // AutoSize lets the table's height follow its rows.
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tlpFields.AutoSize = true;
            // Each call appends a label and then its text box, which fill the two columns of one
            // row, so the order of these calls is the order of the rows on screen.
            lblFileName = addField(out tbFileName);
            lblTitle = addField(out tbTitle);
            lblDescription = addField(out tbDescription);
            lblKeywords = addField(out tbKeywords);
            lblAuthor = addField(out tbAuthor);
            lblCopyright = addField(out tbCopyright);

            dgvMetaTags = new DataGridView();
            dgvMetaTags.Dock = DockStyle.Fill;
            dgvMetaTags.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Columns by index: 0 is the name attribute, 1 the name, 2 the value attribute and 3
            // the value. The PageProperties getter and setter rely on this order.
            dgvMetaTags.Columns.Add("nameAttr", "nameAttr");
            dgvMetaTags.Columns.Add("name", "name");
            dgvMetaTags.Columns.Add("valueAttr", "valueAttr");
            dgvMetaTags.Columns.Add("value", "value");

            pnlButtons = new Panel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            btnOK = new Button();
            // With the initial 560-px width, OK sits at x 370 and Cancel at x 460, both anchored
            // right.
            btnOK.SetBounds(Width - 190, 8, 80, 24);
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel = new Button();
            btnCancel.SetBounds(Width - 100, 8, 80, 24);
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            // The grid is added first so it is docked last: the buttons claim the bottom and the
            // table the top before the grid fills what remains.
            Controls.Add(dgvMetaTags);
            Controls.Add(tlpFields);
            Controls.Add(pnlButtons);
        }

        /// <summary>
        /// Returns the new label and passes the text box back through the out parameter. The label
        /// text stays empty until LanguageManager is set.
        /// </summary>
        private Label addField(out TextBox textBox)
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            textBox = new TextBox();
            textBox.Dock = DockStyle.Fill;
            tlpFields.Controls.Add(label);
            tlpFields.Controls.Add(textBox);
            return label;
        }

        /// <summary>
        /// Texts of the dialog under the "WWWPagePropertiesForm." keys.
        /// </summary>
        public LanguageManager LanguageManager
        {
            get { return _languageManager; }
            set
            {
                _languageManager = value;
                // Null is stored but leaves the current texts as they are, so the fixed captions
                // remain and the field labels stay empty.
                if (_languageManager == null)
                    return;
                Text = _languageManager.GetString("WWWPagePropertiesForm.Caption");
                lblFileName.Text = _languageManager.GetString("WWWPagePropertiesForm.lblFileName");
                lblTitle.Text = _languageManager.GetString("WWWPagePropertiesForm.lblTitle");
                lblDescription.Text = _languageManager.GetString("WWWPagePropertiesForm.lblDescription");
                lblKeywords.Text = _languageManager.GetString("WWWPagePropertiesForm.lblKeywords");
                lblAuthor.Text = _languageManager.GetString("WWWPagePropertiesForm.lblAuthor");
                lblCopyright.Text = _languageManager.GetString("WWWPagePropertiesForm.lblCopyright");
                btnOK.Text = _languageManager.GetString("MasterModalDialog.btnOK");
                btnCancel.Text = _languageManager.GetString("MasterModalDialog.btnCancel");
            }
        }

        public string FileName
        {
            // Spaces at both ends are cut off, so a name of only spaces counts as empty in
            // btnOK_Click.
            get { return tbFileName.Text.Trim(); }
            set { tbFileName.Text = value; }
        }

        /// <summary>
        /// The properties as edited; setting them fills the dialog (the proposed title is kept).
        /// </summary>
        public TagValueEditControlWWWFile.PageProperties PageProperties
        {
            get
            {
                // A new object is built on each read, so changing it does not touch the dialog.
                TagValueEditControlWWWFile.PageProperties result = new TagValueEditControlWWWFile.PageProperties();
                result.ProposedTitle = _pageProperties.ProposedTitle;
                result.Title = tbTitle.Text;
                result.Description = tbDescription.Text;
                result.Keywords = tbKeywords.Text;
                result.Author = tbAuthor.Text;
                result.Copyright = tbCopyright.Text;
                List<TagValueEditControlWWWFile.MetaTagInfo> metaTags = new List<TagValueEditControlWWWFile.MetaTagInfo>();
                foreach (DataGridViewRow row in dgvMetaTags.Rows)
                {
                    // The grid's empty new-entry row and rows without a name are skipped, and
                    // missing attribute names default to "name" and "content". The row {"",
                    // "robots", "", "noindex"} gives MetaTagInfo("name", "robots", "content",
                    // "noindex").
                    if (row.IsNewRow || string.IsNullOrEmpty(Convert.ToString(row.Cells[1].Value)))
                        continue;
                    metaTags.Add(new TagValueEditControlWWWFile.MetaTagInfo(
                        string.IsNullOrEmpty(Convert.ToString(row.Cells[0].Value)) ? "name" : Convert.ToString(row.Cells[0].Value),
                        Convert.ToString(row.Cells[1].Value),
                        string.IsNullOrEmpty(Convert.ToString(row.Cells[2].Value)) ? "content" : Convert.ToString(row.Cells[2].Value),
                        Convert.ToString(row.Cells[3].Value)));
                }
                result.MetaTags = metaTags;
                return result;
            }
            set
            {
                // The object is kept so its ProposedTitle reaches the getter, and null is replaced
                // by an empty object. The grid is cleared before refilling so rows are not doubled
                // when this is set twice.
                _pageProperties = value ?? new TagValueEditControlWWWFile.PageProperties();
                tbTitle.Text = _pageProperties.Title;
                tbDescription.Text = _pageProperties.Description;
                tbKeywords.Text = _pageProperties.Keywords;
                tbAuthor.Text = _pageProperties.Author;
                tbCopyright.Text = _pageProperties.Copyright;
                dgvMetaTags.Rows.Clear();
                foreach (TagValueEditControlWWWFile.MetaTagInfo metaTag in _pageProperties.MetaTags)
                    dgvMetaTags.Rows.Add(metaTag.nameAttr, metaTag.name, metaTag.valueAttr, metaTag.value);
            }
        }

        /// <summary>
        /// A page needs a file name.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With an empty name, focus moves to the file name box and DialogResult stays unset,
            // so the dialog stays open.
            if (FileName.Length == 0)
            {
                tbFileName.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
