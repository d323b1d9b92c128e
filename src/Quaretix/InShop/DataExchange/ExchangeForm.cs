using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Window showing an exchange run (ExchangeClientControl). It has no close box: the run is
    /// stopped with the control's cancel button, and the caller closes the window when the run
    /// has ended.
    /// </summary>
    public class ExchangeForm : Form
    {
        private ExchangeClientControl _ExchangeClientControl = new ExchangeClientControl();

        public ExchangeForm()
        {
            Text = "Výměna dat";
            ClientSize = new Size(420, 320);
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            _ExchangeClientControl.Dock = DockStyle.Fill;
            Controls.Add(_ExchangeClientControl);
        }

        public ExchangeClientControl ExchangeClientControl
        {
            get { return _ExchangeClientControl; }
        }
    }
}
