using System;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Editor of one own field of ordered products (order setting GENERAL/USERFIELDn): the text
    /// is written into the setting value shown, which is saved with the order settings.
    /// </summary>
    public class OrderedProductOwnFieldSetting : UserControl
    {
        private TextBox tbValue;
        private GlobalSettValue _value;
        private bool _updating = false;

        public event EventHandler OnChange;

        public OrderedProductOwnFieldSetting()
        {
            tbValue = new TextBox();
            tbValue.Dock = DockStyle.Top;
            tbValue.TextChanged += new EventHandler(tbValue_TextChanged);
            Controls.Add(tbValue);
            Height = tbValue.Height;
        }

        /// <summary>
        /// Shows the given setting value; with none the field is disabled.
        /// </summary>
        public void UpdateGuiData(GlobalSettValue value)
        {
            _value = value;
            _updating = true;
            try
            {
                tbValue.Text = value == null ? string.Empty : value.Value;
                tbValue.Enabled = value != null;
            }
            finally
            {
                _updating = false;
            }
        }

        private void tbValue_TextChanged(object sender, EventArgs e)
        {
            if (_updating || _value == null)
                return;
            _value.Value = tbValue.Text;
            if (OnChange != null)
                OnChange(this, EventArgs.Empty);
        }
    }
}
