using System;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// Dialog editing the price adjustment of one currency: the general options and one grid row
    /// per price band (a column per field of BandPriceAdjustSetting). The setting given is edited
    /// on a copy; Setting returns the edited copy after OK.
    /// </summary>
    public class PriceAdjustForm : Form
    {
        /// <summary>
        /// Each name must be a public bool field of PriceAdjustSetting. Setting and btnOK_Click
        /// read and write these fields by reflection and cast them to bool. The same string is the
        /// check box Name, which Controls[name] looks up, and it is also the text key.
        /// </summary>
        private static readonly string[] options = { "AdjustEnabled", "OnlyOnEndPrice", "OnlyForCalculatedPrice", "OnlyForAction",
            "ApplyOnPriceWithoutVAT", "ApplyOnPriceWithVAT", "RecalculatePriceWithoutVat" };
        private FlowLayoutPanel pnlOptions;
        private DataGridView dgBands;
        private Button btnOK;
        private Button btnCancel;
        private PriceAdjustSetting _setting;
        private Currency _currency;

        public PriceAdjustForm()
        {
            pnlOptions = new FlowLayoutPanel();
            dgBands = new DataGridView();
            btnOK = new Button();
            btnCancel = new Button();
            pnlOptions.Dock = DockStyle.Top;
            pnlOptions.Height = 80;
            foreach (string name in options)
                pnlOptions.Controls.Add(new CheckBox() { Name = name, Text = getText(name), AutoSize = true });
            // There is one column per public field, and the column's Name is the field name.
            // Setting and btnOK_Click find the field again through col.Name. Column order is
            // whatever GetFields returns.
            foreach (FieldInfo fi in typeof(BandPriceAdjustSetting).GetFields())
            {
                DataGridViewColumn col;
                if (fi.FieldType == typeof(bool))
                    col = new DataGridViewCheckBoxColumn();
                else if (fi.FieldType.IsEnum)
                {
                    DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn();
                    // The combo cells hold the enum values themselves, so the value written in
                    // Setting matches an item, and SetValue in btnOK_Click gets the field's own
                    // type.
                    combo.ValueType = fi.FieldType;
                    foreach (object value in Enum.GetValues(fi.FieldType))
                        combo.Items.Add(value);
                    col = combo;
                }
                else
                    col = new DataGridViewTextBoxColumn() { ValueType = fi.FieldType };
                col.Name = fi.Name;
                col.HeaderText = getText(fi.Name);
                dgBands.Columns.Add(col);
            }
            dgBands.SetBounds(8, 88, 760, 260);
            dgBands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3125);
            btnOK.SetBounds(612, 356, 75, 23);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Text = getText("btnCancel");
            btnCancel.SetBounds(693, 356, 75, 23);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ClientSize = new System.Drawing.Size(776, 387);
            Controls.AddRange(new Control[] { dgBands, pnlOptions, btnOK, btnCancel });
            // Enter and Esc go through the buttons, so btnOK_Click runs before the dialog closes
            // with OK.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
        }

        private static string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString("Settings", "PriceAdjustForm." + key);
        }

        public Currency ForCurrency
        {
            get { return _currency; }
            set
            {
                _currency = value;
                // A null currency leaves only the caption text followed by a space.
                Text = getText("Caption") + " " + (value == null ? String.Empty : value.Name);
            }
        }

        public PriceAdjustSetting Setting
        {
            get { return _setting; }
            set
            {
                // The form edits a copy, so after Cancel the object the caller passed is
                // unchanged.
                _setting = new PriceAdjustSetting(value);
                foreach (string name in options)
                    ((CheckBox)pnlOptions.Controls[name]).Checked = (bool)typeof(PriceAdjustSetting).GetField(name).GetValue(_setting);
                dgBands.Rows.Clear();
                foreach (BandPriceAdjustSetting band in _setting.Bands)
                {
                    // Rows.Add() returns the index of the new row.
                    DataGridViewRow row = dgBands.Rows[dgBands.Rows.Add()];
                    foreach (DataGridViewColumn col in dgBands.Columns)
                        row.Cells[col.Index].Value = typeof(BandPriceAdjustSetting).GetField(col.Name).GetValue(band);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (string name in options)
                typeof(PriceAdjustSetting).GetField(name).SetValue(_setting, ((CheckBox)pnlOptions.Controls[name]).Checked);
            // The bands are rebuilt from the grid. The grid's placeholder row for new entries is
            // skipped below.
            _setting.Bands.Clear();
            foreach (DataGridViewRow row in dgBands.Rows)
            {
                if (row.IsNewRow)
                    continue;
                BandPriceAdjustSetting band = new BandPriceAdjustSetting();
                foreach (DataGridViewColumn col in dgBands.Columns)
                    if (row.Cells[col.Index].Value != null)
                        typeof(BandPriceAdjustSetting).GetField(col.Name).SetValue(band, row.Cells[col.Index].Value);
                _setting.Bands.Add(band);
            }
            _setting.EnsureBand();
            // The copy sorts the bands and takes MinPrice from the lowest band.
            _setting = new PriceAdjustSetting(_setting);
        }
    }
}
