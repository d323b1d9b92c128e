/*
 * Builds a resizable modal dialog: a question label at the top, a top-down scrolling panel that
 * takes the caller's choice controls through AddControl, and a bottom strip with the "same for
 * all" check box and OK / Cancel. The caller adds its controls, shows the dialog, then reads
 * Result, DoTheSameForAll and the state of the controls kept in ListOfControls. OK and Cancel
 * write the outcome into result before closing, and Result reports that field rather than the
 * form's DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Dialog with a question, a list of choice controls added by the caller (e.g. radio buttons),
    /// a "do the same for all" box and OK / Cancel.
    /// </summary>
    public class MSMultiChoice : Form
    {
        private Label lblQuestion;
        private FlowLayoutPanel pnlControls;
        private CheckBox chkSameForAll;
        private Button btnOK, btnCancel;
        private readonly List<Control> listOfControls = new List<Control>();
        /// <summary>
        /// Written only by the two button handlers.
        /// </summary>
        private DialogResult result = DialogResult.Cancel;

        public MSMultiChoice(DesignerInfrastructure infrastructure, string question)
        {
            ClientSize = new Size(420, 200);
            FormBorderStyle = FormBorderStyle.Sizable;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            lblQuestion = new Label();
            lblQuestion.Text = question;
            lblQuestion.Dock = DockStyle.Top;
            lblQuestion.Padding = new Padding(8);
            lblQuestion.Height = 48;

            pnlControls = new FlowLayoutPanel();
            pnlControls.FlowDirection = FlowDirection.TopDown;
            // Without wrapping, controls stay in one column and AutoScroll adds a scroll bar once
            // they outgrow the panel.
            pnlControls.WrapContents = false;
            pnlControls.AutoScroll = true;
            pnlControls.Dock = DockStyle.Fill;
            pnlControls.Padding = new Padding(8, 0, 8, 0);

            Panel pnlBottom = new Panel();
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.Height = 40;
            chkSameForAll = new CheckBox();
            chkSameForAll.AutoSize = true;
            chkSameForAll.Location = new Point(10, 12);
            chkSameForAll.Text = "Provést stejně pro všechny";
            btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            // With the initial client width of 420, OK is placed at x = 250 and Cancel at x = 332.
            btnOK.Location = new Point(ClientSize.Width - 170, 8);
            // result is set before closing, so Result reads OK once ShowDialog returns.
            btnOK.Click += delegate { result = DialogResult.OK; DialogResult = DialogResult.OK; Close(); };
            btnCancel = new Button();
            btnCancel.Text = "Storno";
            btnCancel.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            btnCancel.Location = new Point(ClientSize.Width - 88, 8);
            btnCancel.Click += delegate { result = DialogResult.Cancel; DialogResult = DialogResult.Cancel; Close(); };
            pnlBottom.Controls.AddRange(new Control[] { chkSameForAll, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            // A docked control added later is laid out first, so the bottom strip and the label
            // take their edges and the Fill panel gets the space left between them.
            Controls.Add(pnlControls);
            Controls.Add(lblQuestion);
            Controls.Add(pnlBottom);
            if (infrastructure != null)
                infrastructure.LanguageManager.LocalizeControl(this);
        }

        public void AddControl(Control control)
        {
            // A control not docked Fill sizes itself to its content; a Fill one gets the panel's
            // inner width, e.g. a client width of 400 minus 16 of padding gives 384.
            if (control.Dock != DockStyle.Fill)
                control.AutoSize = true;
            else
                control.Width = pnlControls.ClientSize.Width - pnlControls.Padding.Horizontal;
            // Kept in its own list so the caller can read the choices after closing, in the order
            // they were added.
            listOfControls.Add(control);
            pnlControls.Controls.Add(control);
        }

        public List<Control> ListOfControls { get { return listOfControls; } }

        /// <summary>
        /// How the dialog was left: OK or Cancel (also when closed by the window's close box).
        /// </summary>
        public DialogResult Result { get { return result; } }

        /// <summary>
        /// Reflects the check box whichever button closed the dialog.
        /// </summary>
        public bool DoTheSameForAll { get { return chkSameForAll.Checked; } }

        public bool DoTheSameForAllVisibility
        {
            get { return chkSameForAll.Visible; }
            // Hiding the box leaves DoTheSameForAll at whatever state the box has.
            set { chkSameForAll.Visible = value; }
        }
    }
}
