using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Two-column list of captioned values (text, check box, number, combo box or any control),
    /// rows in alternating colours, with optional header rows.
    /// </summary>
    public class AVPropertyGrid : Panel
    {
        /// <summary>
        /// One row: its key and current value (the check state, number, selected combo index,
        /// text, or the object given with a custom control).
        /// </summary>
        public interface IPropertyItem
        {
            string ID { get; }
            object Value { get; }
            Control Component { get; }
        }

        public delegate void OnComboBoxFormat(object sender, int rowIndex, ListControlConvertEventArgs e);
        public event OnComboBoxFormat ComboBoxFormat;

        private class PropertyItem : IPropertyItem
        {
            public string ID { get; set; }
            public Control Editor;
            public object CustomValue;

            public Control Component { get { return Editor; } }

            public object Value
            {
                get
                {
                    if (Editor is CheckBox) return ((CheckBox)Editor).Checked;
                    if (Editor is NumericUpDown) return (int)((NumericUpDown)Editor).Value;
                    if (Editor is ComboBox) return ((ComboBox)Editor).SelectedIndex;
                    if (Editor is Label) return Editor.Text;
                    return CustomValue;
                }
            }
        }

        private TableLayoutPanel table;
        private readonly List<IPropertyItem> items = new List<IPropertyItem>();
        private SizeType labelColumnSizeType = SizeType.Percent;
        private float labelColumnWidth = 50F;
        private SizeType valueColumnSizeType = SizeType.Percent;
        private int updateCount;

        public AVPropertyGrid()
        {
            table = new TableLayoutPanel();
            table.ColumnCount = 2;
            table.AutoSize = true;
            table.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            table.Dock = DockStyle.Top;
            table.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            table.CellPaint += new TableLayoutCellPaintEventHandler(table_CellPaint);
            Controls.Add(table);
            setColumnStyles();
        }

        public Color EvenBackColor { get; set; } = Color.FromArgb(241, 241, 241);
        public Color OddBackColor { get; set; } = SystemColors.Window;
        public Color FocusedColor { get; set; } = SystemColors.Info;
        public Color GridColor { get; set; } = SystemColors.ControlLight;
        public int ItemHeight { get; set; } = 24;
        public List<IPropertyItem> Items { get { return items; } }

        public SizeType LabelColumnSizeType { get { return labelColumnSizeType; } set { labelColumnSizeType = value; setColumnStyles(); } }
        public float LabelColumnWidth { get { return labelColumnWidth; } set { labelColumnWidth = value; setColumnStyles(); } }
        public SizeType ValueColumnSizeType { get { return valueColumnSizeType; } set { valueColumnSizeType = value; setColumnStyles(); } }

        private void setColumnStyles()
        {
            table.ColumnStyles.Clear();
            table.ColumnStyles.Add(new ColumnStyle(labelColumnSizeType, labelColumnWidth));
            float valueWidth = valueColumnSizeType == SizeType.Percent ? (labelColumnSizeType == SizeType.Percent ? 100F - labelColumnWidth : 100F) : 0F;
            table.ColumnStyles.Add(new ColumnStyle(valueColumnSizeType, valueWidth));
        }

        private void table_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            Color color = e.Row % 2 == 0 ? EvenBackColor : OddBackColor;
            Control editor = table.GetControlFromPosition(1, e.Row);
            if (editor != null && editor.ContainsFocus)
                color = FocusedColor;
            using (Brush brush = new SolidBrush(color))
                e.Graphics.FillRectangle(brush, e.CellBounds);
            using (Pen pen = new Pen(GridColor))
                e.Graphics.DrawRectangle(pen, e.CellBounds);
        }

        public void BeginUpdate()
        {
            if (updateCount++ == 0)
                table.SuspendLayout();
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
            {
                table.ResumeLayout(true);
                table.Invalidate();
            }
        }

        public void DeleteItems()
        {
            BeginUpdate();
            foreach (Control control in table.Controls)
                control.Dispose();
            table.Controls.Clear();
            table.RowStyles.Clear();
            table.RowCount = 0;
            items.Clear();
            EndUpdate();
        }

        private Label caption(string text, bool bold, int leftMargin)
        {
            Label label = new Label();
            label.Text = text;
            label.AutoEllipsis = true;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.BackColor = Color.Transparent;
            label.Margin = new Padding(3 + leftMargin, 0, 3, 0);
            if (bold)
                label.Font = new Font(Font, FontStyle.Bold);
            return label;
        }

        private void addRow(string key, Control label, Control editor, object customValue)
        {
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, ItemHeight));
            if (editor == null)
            {
                table.Controls.Add(label, 0, row);
                table.SetColumnSpan(label, 2);
            }
            else
            {
                table.Controls.Add(label, 0, row);
                editor.Margin = new Padding(2);
                editor.Enter += delegate { table.Invalidate(); };
                editor.Leave += delegate { table.Invalidate(); };
                table.Controls.Add(editor, 1, row);
            }
            PropertyItem item = new PropertyItem();
            item.ID = key;
            item.Editor = editor;
            item.CustomValue = customValue;
            items.Add(item);
        }

        public void AddHeader(string key, string header, bool bold, int leftMargin)
        {
            addRow(key, caption(header, bold, leftMargin), null, null);
        }

        public void AddStringPropertyItemReadOnly(string key, string caption, string value, bool disabled, bool bold, int leftMargin)
        {
            Label text = new Label();
            text.Text = value;
            text.AutoEllipsis = true;
            text.Dock = DockStyle.Fill;
            text.TextAlign = ContentAlignment.MiddleLeft;
            text.BackColor = Color.Transparent;
            text.Enabled = !disabled;
            if (bold)
                text.Font = new Font(Font, FontStyle.Bold);
            addRow(key, this.caption(caption, bold, leftMargin), text, null);
        }

        public void AddBooleanPropertyItem(string key, string caption, bool value, bool disabled)
        {
            CheckBox check = new CheckBox();
            check.Checked = value;
            check.Enabled = !disabled;
            check.BackColor = Color.Transparent;
            addRow(key, this.caption(caption, false, 0), check, null);
        }

        public void AddIntegerPropertyItem(string key, string caption, int value, bool disabled, int leftMargin)
        {
            NumericUpDown number = new NumericUpDown();
            number.Minimum = int.MinValue;
            number.Maximum = int.MaxValue;
            number.Value = value;
            number.Enabled = !disabled;
            number.Dock = DockStyle.Fill;
            addRow(key, this.caption(caption, false, leftMargin), number, null);
        }

        public void AddComboBoxPropertyItem(string key, string caption, int selectedIndex, object[] values, bool disabled, bool bold)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.FormattingEnabled = true;
            combo.Dock = DockStyle.Fill;
            int row = table.RowCount;
            combo.Format += delegate(object sender, ListControlConvertEventArgs e)
            {
                if (ComboBoxFormat != null)
                    ComboBoxFormat(this, row, e);
            };
            combo.Items.AddRange(values);
            if (selectedIndex >= 0 && selectedIndex < combo.Items.Count)
                combo.SelectedIndex = selectedIndex;
            combo.Enabled = !disabled;
            addRow(key, this.caption(caption, bold, 0), combo, null);
        }

        /// <summary>
        /// The control edits value; the item's Value returns that object.
        /// </summary>
        public void AddCustomPropertyItem(string key, string caption, Control control, object value, bool disabled, bool bold)
        {
            control.Enabled = !disabled;
            addRow(key, this.caption(caption, bold, 0), control, value);
        }
    }
}
