/*
 * Puts three buttons beside a TextBox assigned later: one opens the HTML editor on its text, one
 * replaces the text with a UTF-8 file, one restores the text as it was before the last such
 * replacement. Both replacing actions go through setText, which keeps a single undo step; the
 * other properties are passed on to the editor form. Each button does nothing while TextBox is
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Buttons beside a text box holding HTML: edit the text in the HTML editor, load it from a
    /// file, undo the last such change.
    /// </summary>
    public class TextEditToolBar : ToolStrip
    {
        public ToolStripButton btnEdit;
        public ToolStripButton btnLoadFile;
        private ToolStripButton btnUndo;
        private string undoText;

        public TextEditToolBar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            // Captions are fixed here; the LanguageManager property only goes to the editor form.
            btnEdit = new ToolStripButton("Upravit");
            btnEdit.Click += new EventHandler(btnEdit_Click);
            btnLoadFile = new ToolStripButton("Načíst ze souboru");
            btnLoadFile.Click += new EventHandler(btnLoadFile_Click);
            btnUndo = new ToolStripButton("Zpět");
            btnUndo.Enabled = false;
            btnUndo.Click += new EventHandler(btnUndo_Click);
            Items.AddRange(new ToolStripItem[] { btnEdit, btnLoadFile, btnUndo });
        }

        public TextBox TextBox { get; set; }
        public LanguageManager LanguageManager { get; set; }
        public FormPlacementManager FormPlacementManager { get; set; }
        public bool InsertImageEnabled { get; set; }
        public List<string> LocalImages { get; set; }
        public string LocalImagesRoot { get; set; }

        public bool UndoVisible
        {
            get { return btnUndo.Visible; }
            set { btnUndo.Visible = value; }
        }

        private void setText(string text)
        {
            // Only the text before the latest replacement is kept, so a second replacement loses
            // the first one.
            undoText = TextBox.Text;
            btnUndo.Enabled = true;
            TextBox.Text = text;
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (TextBox == null) return;
            using (WYSIWYGEditorForm form = new WYSIWYGEditorForm(LanguageManager, FormPlacementManager))
            {
                form.InsertImageEnabled = InsertImageEnabled;
                form.Editor.LocalImages = LocalImages;
                form.Editor.LocalImagesRoot = LocalImagesRoot;
                form.Editor.HtmlBodyCode = TextBox.Text;
                // The text changes only when the dialog ends with OK and the editor reports a
                // change; the editor takes HtmlBodyCode and its result is read as XhtmlBodyCode.
                if (form.ShowDialog(FindForm()) == DialogResult.OK && form.Editor.IsCodeChanged)
                    setText(form.XhtmlBodyCode);
            }
        }

        private void btnLoadFile_Click(object sender, EventArgs e)
        {
            if (TextBox == null) return;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Filter pairs of caption and pattern: HTML files, text files and all files.
                dialog.Filter = "HTML|*.htm;*.html|Text|*.txt|*.*|*.*";
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                    setText(File.ReadAllText(dialog.FileName, Encoding.UTF8));
            }
        }

        private void btnUndo_Click(object sender, EventArgs e)
        {
            if (TextBox == null || undoText == null) return;
            // Undo works once: the stored text is cleared and the button disabled until the next
            // replacement.
            TextBox.Text = undoText;
            undoText = null;
            btnUndo.Enabled = false;
        }
    }
}
