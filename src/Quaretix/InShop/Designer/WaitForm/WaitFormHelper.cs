using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.WaitForm
{
    /// <summary>
    /// Small borderless window with a text and a progress bar shown over the active window while
    /// long work runs on the UI thread. Every update pumps the message queue so the window paints.
    /// </summary>
    public class WaitFormHelper : IDisposable
    {
        private DesignerInfrastructure infrastructure;
        private Form form;
        private Label lblInfo;
        private bool marquee;
        /// <summary>
        /// Progress bar shown in the window; it may be replaced before Show.
        /// </summary>
        public ProgressBar progressBar;

        /// <summary>
        /// marquee: the bar only runs, for work without a known length.
        /// </summary>
        public WaitFormHelper(DesignerInfrastructure infrastructure, bool marquee)
        {
            this.infrastructure = infrastructure;
            this.marquee = marquee;
            form = new Form();
            form.FormBorderStyle = FormBorderStyle.FixedSingle;
            form.ControlBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.TopMost = true;
            form.ClientSize = new Size(360, 64);
            form.Text = string.Empty;
            lblInfo = new Label();
            lblInfo.AutoEllipsis = true;
            lblInfo.Location = new Point(10, 8);
            lblInfo.Size = new Size(340, 20);
            form.Controls.Add(lblInfo);
            progressBar = new ProgressBar();
        }

        public void SetInfoLabel(string text)
        {
            lblInfo.Text = text;
            refresh();
        }

        public void SetProgressBarMaxValue(int maxValue)
        {
            progressBar.Style = ProgressBarStyle.Blocks;
            progressBar.Maximum = Math.Max(0, maxValue);
            refresh();
        }

        public void SetProgressBarValue(int value)
        {
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value));
            refresh();
        }

        public void Show()
        {
            if (!form.Controls.Contains(progressBar))
            {
                progressBar.Location = new Point(10, 34);
                progressBar.Size = new Size(340, 18);
                if (marquee)
                    progressBar.Style = ProgressBarStyle.Marquee;
                form.Controls.Add(progressBar);
            }
            if (!form.Visible)
                form.Show(Form.ActiveForm);
            refresh();
        }

        public void Hide()
        {
            form.Hide();
        }

        private void refresh()
        {
            if (form.Visible)
            {
                form.Refresh();
                Application.DoEvents();
            }
        }

        public void Dispose()
        {
            form.Dispose();
        }
    }
}
