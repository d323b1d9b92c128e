/*
 * Shows a setup warning in the system tooltip colours, with a bold caption line above a message
 * that fills the rest of the strip; Caption and Message read and write the two labels' text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary
{
    /// <summary>
    /// Strip over a connector's setup telling what is missing: a bold caption over the message.
    /// </summary>
    public class SetupWarning : UserControl
    {
        private Label lblCaption;
        private Label lblMessage;

        public SetupWarning()
        {
            lblMessage = new Label();
            lblMessage.Dock = DockStyle.Fill;
            lblCaption = new Label();
            lblCaption.Dock = DockStyle.Top;
            lblCaption.Height = 20;
            // Bold copy of the control's font at the moment of construction; later changes to the
            // control's Font do not reach it.
            lblCaption.Font = new Font(Font, FontStyle.Bold);
            // The Fill label is added first so that docking places the top caption first and the
            // message takes the space left below it.
            Controls.Add(lblMessage);
            Controls.Add(lblCaption);
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            Padding = new Padding(6);
            Height = 60;
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public string Message
        {
            get { return lblMessage.Text; }
            set { lblMessage.Text = value; }
        }
    }
}
