/*
 * Builds a fixed-size dialog in code: a 24-pixel header panel docked at the top, a description
 * label that appears only when it has text, a labelled edit and OK / Cancel buttons. Callers set
 * up the parts through the exposing properties before showing the form and read the edit
 * afterwards. When the form is shown, the edit gets focus with its text selected, so typing
 * replaces a proposed value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Small dialog that asks for one text: a header bar, a labelled edit and OK / Cancel.
    /// </summary>
    public class InputQueryForm : Form
    {
        private AVThinPanel thinPanel;
        private Label lblDescription;
        private AVLabeledEdit labeledEdit;
        private Button buttonOK;
        private Button buttonCancel;

        public InputQueryForm()
        {
            thinPanel = new AVThinPanel();
            thinPanel.Dock = DockStyle.Top;
            thinPanel.Height = 24;
            lblDescription = new Label();
            lblDescription.Location = new Point(12, 30);
            lblDescription.Size = new Size(340, 16);
            lblDescription.Visible = false;
            labeledEdit = new AVLabeledEdit();
            labeledEdit.Location = new Point(12, 72);
            labeledEdit.Size = new Size(340, 20);
            labeledEdit.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            buttonOK = new Button();
            buttonOK.Text = "OK";
            // Because each button carries a DialogResult, a click closes a form opened with
            // ShowDialog and returns that result without any handler; AcceptButton and
            // CancelButton below tie Enter and Esc to them.
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(196, 106);
            buttonOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            buttonCancel = new Button();
            buttonCancel.Text = "Cancel";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(277, 106);
            buttonCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;

            // The caption starts empty; callers set their own title through Text.
            Text = string.Empty;
            ClientSize = new Size(364, 140);
            // A fixed dialog border with no maximize or minimize box keeps the hand-placed layout
            // at its 364 x 140 client size.
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            Controls.Add(labeledEdit);
            Controls.Add(lblDescription);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Controls.Add(thinPanel);
        }

        public AVThinPanel ThinPanel { get { return thinPanel; } }
        public AVLabeledEdit LabeledEdit { get { return labeledEdit; } }
        public Button ButtonOK { get { return buttonOK; } }
        public Button ButtonCancel { get { return buttonCancel; } }

        /// <summary>
        /// Text shown between the header bar and the edit; hidden while empty.
        /// </summary>
        public string Description
        {
            get { return lblDescription.Text; }
            // The label is hidden while the text is null or empty, leaving its space blank.
            set { lblDescription.Text = value; lblDescription.Visible = !string.IsNullOrEmpty(value); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Done in OnShown because focus can only be set once the window is visible; selecting
            // afterwards lets the first key press replace the whole text.
            labeledEdit.Focus();
            labeledEdit.SelectAll();
        }
    }
}
