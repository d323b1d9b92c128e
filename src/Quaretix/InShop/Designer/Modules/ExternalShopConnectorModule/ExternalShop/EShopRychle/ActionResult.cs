/*
 * Reports how one exchange step ended. A bold label shows the step name and its finish state, a
 * read-only text box shows the error message, and two links stay hidden until a path is set.
 * UpdateGuiData fills the label and the text box, and it also pops up the error unless SilentMode
 * is on. Each link opens its path with the shell, but only if that path exists as a file or a
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.ExternalShopConnectorModule.ExternalShop.EShopRychle
{
    /// <summary>
    /// Result panel of an exchange step: the finish state, the step and its error, with links to
    /// the exchange protocol and to the connector's log folder.
    /// </summary>
    public class ActionResult : UserControl
    {
        private Label lblResult;
        private TextBox txtError;
        private LinkLabel lnkProtocol;
        private LinkLabel lnkLog;
        private string _logFolder;
        private string _protocolPath;

        public ActionResult(DesignerInfrastructure infrastructure)
        {
            lblResult = new Label();
            lblResult.Dock = DockStyle.Top;
            lblResult.Height = 30;
            lblResult.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);

            lnkProtocol = new LinkLabel();
            lnkProtocol.Dock = DockStyle.Bottom;
            lnkProtocol.Visible = false;
            // The handlers read the fields when clicked, so a path set later is the one that
            // opens.
            lnkProtocol.LinkClicked += delegate { open(_protocolPath); };

            lnkLog = new LinkLabel();
            lnkLog.Dock = DockStyle.Bottom;
            lnkLog.Visible = false;
            lnkLog.LinkClicked += delegate { open(_logFolder); };

            txtError = new TextBox();
            txtError.Dock = DockStyle.Fill;
            txtError.Multiline = true;
            txtError.ReadOnly = true;
            txtError.ScrollBars = ScrollBars.Vertical;

            // Docking runs in reverse order of addition, so the text box, added first, is docked
            // last and fills the space the label and the links leave.
            Controls.Add(txtError);
            Controls.Add(lnkLog);
            Controls.Add(lnkProtocol);
            Controls.Add(lblResult);
        }

        /// <summary>In silent mode (a run nobody watches) errors are not shown in a message box.</summary>
        public bool SilentMode { get; set; }

        public string ProtocolPath
        {
            get { return _protocolPath; }
            set
            {
                _protocolPath = value;
                lnkProtocol.Text = value;
                // The link shows the path itself as its text and is hidden for a null or empty
                // path.
                lnkProtocol.Visible = !String.IsNullOrEmpty(value);
            }
        }

        public string LogFolder
        {
            get { return _logFolder; }
            set
            {
                _logFolder = value;
                lnkLog.Text = value;
                lnkLog.Visible = !String.IsNullOrEmpty(value);
            }
        }

        /// <param name="result">the step's <see cref="Quaretix.InShop.DataExchange.EnumFinishState"/></param>
        /// <param name="phase">step that ended (DOWNLOAD, ES, UPLOAD)</param>
        public void UpdateGuiData(int result, Exception error, string phase)
        {
            // The int is cast to the enum, so for phase "UPLOAD" the label reads "UPLOAD: " plus
            // the state name; a value with no named member prints as its number.
            lblResult.Text = phase + ": " + ((Quaretix.InShop.DataExchange.EnumFinishState)result).ToString();
            // A step without an error clears the text left by an earlier step.
            txtError.Text = error != null ? error.Message : String.Empty;
            if (error != null && !SilentMode)
                MessageBox.Show(this, error.Message, phase, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void open(string path)
        {
            // A missing or empty path does nothing, so Process.Start is only given an existing
            // file or folder.
            if (!String.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path)))
                Process.Start(path);
        }
    }
}
