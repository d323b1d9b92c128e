/*
 * Wraps an ExchangeProtocolControl in a window; setting ProtocolFile loads the file into the
 * control and puts the file name in the caption.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Window showing one exchange protocol file in the ExchangeProtocolControl.
    /// </summary>
    public class ProtocolForm : Form
    {
        private ExchangeProtocolControl _protocol;

        public ProtocolForm(LanguageManager languageManager)
        {
            _protocol = new ExchangeProtocolControl();
            // The language manager is set before any file, since the control loads and translates
            // as soon as its FileName is set.
            _protocol.LanguageManager = languageManager;
            _protocol.Dock = DockStyle.Fill;
            Controls.Add(_protocol);
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
        }

        public string ProtocolFile
        {
            get { return _protocol.FileName; }
            set
            {
                _protocol.FileName = value;
                Text = System.IO.Path.GetFileName(value);
            }
        }
    }
}
