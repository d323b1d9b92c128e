/*
 * Edits an item's own fields in an eleven-row, two-column grid, reading and writing them by
 * reflection on public properties named Text1-Text5, Number1-Number3 and Date1-Date3, so any
 * object with such properties can be shown. Item values move through LoadData and UpdateObject,
 * texts through RefreshLangData and UpdateLanguageAttributeValues. Each load sets disableEvents so
 * its own writes to the editors raise neither OnDataChanged nor OnLangAttrsChanged. Captions need
 * Infrastructure set before UpdateLabels or LoadData runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The own fields of an item: the language texts Text1-Text5 of its language attributes and
    /// the numbers Number1-Number3 and dates Date1-Date3 of the item, each shown only when the item
    /// has it. Their captions are the names the user gave them (SQL config section OWNFIELD, keys
    /// n&lt;type&gt;texts_N, numbers_N, dates_N), else "own text/number/date N".
    /// </summary>
    public class OwnFields : UserControl
    {
        private const string CONFIG_SECTION = "OWNFIELD";
        private const int TEXT_COUNT = 5;
        private const int NUMBER_COUNT = 3;
        private const int DATE_COUNT = 3;

        private TableLayoutPanel table;
        /// <summary>
        /// Parallel arrays: index i of each label array and of its editor array belong to the same
        /// field number i + 1.
        /// </summary>
        private Label[] textLabels = new Label[TEXT_COUNT];
        private TextBox[] texts = new TextBox[TEXT_COUNT];
        private Label[] numberLabels = new Label[NUMBER_COUNT];
        private TextBox[] numbers = new TextBox[NUMBER_COUNT];
        private Label[] dateLabels = new Label[DATE_COUNT];
        private DateTimePicker[] dates = new DateTimePicker[DATE_COUNT];
        private ISObjectBase item;
        private BaseBusinessObject langAttrs;
        /// <summary>
        /// True while a load writes into the editors, so those writes are not reported as user
        /// edits.
        /// </summary>
        private bool disableEvents;

        public event EventHandler OnDataChanged;
        public event EventHandler OnLangAttrsChanged;

        public OwnFields()
        {
            table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.AutoScroll = true;
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Rows are added texts first, then numbers, then dates, giving rows 0-4, 5-7 and 8-10.
            for (int i = 0; i < TEXT_COUNT; i++)
            {
                textLabels[i] = addLabel();
                texts[i] = new TextBox();
                texts[i].Dock = DockStyle.Fill;
                texts[i].TextChanged += text_Changed;
                addRow(textLabels[i], texts[i]);
            }
            for (int i = 0; i < NUMBER_COUNT; i++)
            {
                numberLabels[i] = addLabel();
                numbers[i] = new TextBox();
                numbers[i].Width = 150;
                numbers[i].TextChanged += value_Changed;
                addRow(numberLabels[i], numbers[i]);
            }
            for (int i = 0; i < DATE_COUNT; i++)
            {
                dateLabels[i] = addLabel();
                dates[i] = new DateTimePicker();
                // The check box stands for a set date; unchecked means the field holds
                // DBEngine.DATETIME_NULL_VALUE.
                dates[i].ShowCheckBox = true;
                dates[i].Checked = false;
                dates[i].Width = 150;
                dates[i].ValueChanged += value_Changed;
                addRow(dateLabels[i], dates[i]);
            }
            Controls.Add(table);
        }

        private static Label addLabel()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            return label;
        }

        private void addRow(Label label, Control editor)
        {
            // RowCount++ yields the old count, so the first call places its pair in row 0 and
            // raises RowCount to 1.
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
            table.Controls.Add(label, 0, row);
            table.Controls.Add(editor, 1, row);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// Shows the item's numbers and dates (and which own fields it has).
        /// </summary>
        public void LoadData(ISObjectBase item)
        {
            this.item = item;
            disableEvents = true;
            try
            {
                for (int i = 0; i < NUMBER_COUNT; i++)
                {
                    // The property must be a double, or the cast below throws; a missing property
                    // hides the row and clears its box.
                    PropertyInfo property = findProperty(item, "Number" + (i + 1));
                    setVisible(numberLabels[i], numbers[i], property != null);
                    numbers[i].Text = property != null ? formatNumber((double)property.GetValue(item, null)) : String.Empty;
                }
                for (int i = 0; i < DATE_COUNT; i++)
                {
                    PropertyInfo property = findProperty(item, "Date" + (i + 1));
                    setVisible(dateLabels[i], dates[i], property != null);
                    DateTime value = property != null ? (DateTime)property.GetValue(item, null) : DBEngine.DATETIME_NULL_VALUE;
                    // Only a date later than the null value ticks the box; otherwise the picker
                    // keeps its previous Value.
                    dates[i].Checked = value > DBEngine.DATETIME_NULL_VALUE;
                    if (dates[i].Checked)
                        dates[i].Value = value;
                }
            }
            finally
            {
                // Reached even when a cast or getter throws, so events are never left switched
                // off.
                disableEvents = false;
            }
            // Captions are read after the values because their config keys depend on the item's
            // type.
            UpdateLabels();
        }

        /// <summary>
        /// Writes the numbers and dates into the item.
        /// </summary>
        public void UpdateObject(ISObjectBase item)
        {
            if (item == null)
                return;
            for (int i = 0; i < NUMBER_COUNT; i++)
            {
                PropertyInfo property = findProperty(item, "Number" + (i + 1));
                double value;
                // Missing or read-only properties are skipped; text that does not parse as a
                // number in the current culture, an empty box included, is written as 0.
                if (property != null && property.CanWrite)
                    property.SetValue(item, double.TryParse(numbers[i].Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : 0, null);
            }
            for (int i = 0; i < DATE_COUNT; i++)
            {
                PropertyInfo property = findProperty(item, "Date" + (i + 1));
                // An unchecked picker writes DBEngine.DATETIME_NULL_VALUE, the same value LoadData
                // treats as unset.
                if (property != null && property.CanWrite)
                    property.SetValue(item, dates[i].Checked ? dates[i].Value : DBEngine.DATETIME_NULL_VALUE, null);
            }
        }

        /// <summary>
        /// Shows the texts of the given language attributes.
        /// </summary>
        public void RefreshLangData(BaseBusinessObject langAttrs)
        {
            this.langAttrs = langAttrs;
            disableEvents = true;
            try
            {
                for (int i = 0; i < TEXT_COUNT; i++)
                {
                    PropertyInfo property = findProperty(langAttrs, "Text" + (i + 1));
                    setVisible(textLabels[i], texts[i], property != null);
                    // Text properties are cast to string; a null value leaves the box empty.
                    texts[i].Text = property != null ? (string)property.GetValue(langAttrs, null) : String.Empty;
                }
            }
            finally
            {
                disableEvents = false;
            }
        }

        /// <summary>
        /// Writes the texts into the given language attributes.
        /// </summary>
        public void UpdateLanguageAttributeValues(BaseBusinessObject langAttrs)
        {
            if (langAttrs == null)
                return;
            for (int i = 0; i < TEXT_COUNT; i++)
            {
                PropertyInfo property = findProperty(langAttrs, "Text" + (i + 1));
                if (property != null && property.CanWrite)
                    property.SetValue(langAttrs, texts[i].Text, null);
            }
        }

        /// <summary>
        /// Keeps the texts in the language attributes shown last (before another language is shown).
        /// </summary>
        public void UpdateLangAttrs()
        {
            // Writes to the object passed to the latest RefreshLangData, and does nothing before
            // the first one; call it before showing another language, because RefreshLangData
            // overwrites the boxes and the edits would be lost.
            UpdateLanguageAttributeValues(langAttrs);
        }

        /// <summary>
        /// Reads the captions again (after the user renamed the own fields).
        /// </summary>
        public void UpdateLabels()
        {
            if (Infrastructure == null)
                return;
            // The key prefix is n plus the lower-case type name: an item of a class Product gives
            // nproduct and keys like nproducttexts_1; with no item the prefix is also nproduct.
            string prefix = "n" + (item != null ? item.GetType().Name.ToLower() : "product");
            for (int i = 0; i < TEXT_COUNT; i++)
                textLabels[i].Text = caption(prefix + "texts_" + (i + 1), 2244, i + 1);
            for (int i = 0; i < NUMBER_COUNT; i++)
                numberLabels[i].Text = caption(prefix + "numbers_" + (i + 1), 2245, i + 1);
            for (int i = 0; i < DATE_COUNT; i++)
                dateLabels[i].Text = caption(prefix + "dates_" + (i + 1), 2246, i + 1);
        }

        private string caption(string key, int defaultTextID, int number)
        {
            // A name stored in the OWNFIELD section wins; otherwise the language text with the
            // given ID is formatted with the field number as its first argument.
            if (Infrastructure.SQLConfig.ValueExists(CONFIG_SECTION, key))
                return Infrastructure.SQLConfig.ReadString(CONFIG_SECTION, key);
            return String.Format(Infrastructure.LanguageManager.GetString(defaultTextID), number);
        }

        private static PropertyInfo findProperty(object target, string name)
        {
            return target == null ? null : target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        }

        private static void setVisible(Label label, Control editor, bool visible)
        {
            label.Visible = visible;
            editor.Visible = visible;
        }

        private static string formatNumber(double value)
        {
            // A stored value equal to int.MinValue shows as an empty box.
            return value == int.MinValue ? String.Empty : value.ToString(CultureInfo.CurrentCulture);
        }

        private void text_Changed(object sender, EventArgs e)
        {
            // Text edits raise OnLangAttrsChanged and number and date edits raise OnDataChanged,
            // so callers can save each to its own object.
            if (!disableEvents && OnLangAttrsChanged != null)
                OnLangAttrsChanged(this, EventArgs.Empty);
        }

        private void value_Changed(object sender, EventArgs e)
        {
            if (!disableEvents && OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);
        }
    }
}
