/*
 * Text box for an amount, kept as a double in value, where int.MinValue means no value. showValue
 * writes the text from value: the plain number while focused, otherwise the formatted amount or
 * NullString. parseText reads the text back into value and raises OnValueChanged only when the
 * value differs. Entering shows the plain number, and leaving parses the text and then reformats
 * it. With AutoUpdateValue, a timer restarted on each typed change parses the text after a pause,
 * and the updating flag keeps showValue's own writes from restarting that timer.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Edit for an amount. Without focus it shows the value formatted (NumberFormat inside
    /// CurrencyFormat, TruncateNumberFormat for whole numbers) or NullString when the value is
    /// int.MinValue (no value); with focus it shows the plain number.
    /// </summary>
    public class CurrencyEdit : TextBox
    {
        /// <summary>
        /// int.MinValue is the no-value marker, so a new edit shows NullString until a value is set
        /// or typed.
        /// </summary>
        private double value = int.MinValue;
        private string currencyFormat = "{0}";
        private string numberFormat = "#,##0.00";
        private string truncateNumberFormat = string.Empty;
        private string nullString = string.Empty;
        /// <summary>
        /// True while showValue sets Text, so OnTextChanged can tell these writes apart from
        /// typing.
        /// </summary>
        private bool updating;
        private Timer autoUpdateTimer;

        public event EventHandler OnValueChanged;

        public CurrencyEdit()
        {
            TextAlign = HorizontalAlignment.Right;
            autoUpdateTimer = new Timer();
            autoUpdateTimer.Interval = 1000;
            // The timer fires once per pause: it stops itself and takes the text as the value
            // without rewriting Text, so the text being typed is left alone.
            autoUpdateTimer.Tick += delegate { autoUpdateTimer.Stop(); parseText(); };
            showValue();
        }

        public string CurrencyFormat { get { return currencyFormat; } set { currencyFormat = value; showValue(); } }
        public string NumberFormat { get { return numberFormat; } set { numberFormat = value; showValue(); } }
        public string TruncateNumberFormat { get { return truncateNumberFormat; } set { truncateNumberFormat = value; showValue(); } }
        public string NullString { get { return nullString; } set { nullString = value; showValue(); } }
        public bool MinusValueEnabled { get; set; }
        /// <summary>
        /// When set, the decimal separator cannot be typed (whole amounts only).
        /// </summary>
        public bool IgnoreDecimalSeparator { get; set; }
        /// <summary>
        /// When set, the value is taken over while the user types, AutoUpdateInterval ms after the
        /// last key.
        /// </summary>
        public bool AutoUpdateValue { get; set; }
        /// <summary>
        /// Timer rejects intervals below 1, so smaller or negative settings are raised to 1 ms.
        /// </summary>
        public int AutoUpdateInterval { get { return autoUpdateTimer.Interval; } set { autoUpdateTimer.Interval = Math.Max(1, value); } }

        public double Value
        {
            get { return value; }
            set
            {
                // An equal value only refreshes the text and raises no event.
                if (this.value == value) { showValue(); return; }
                this.value = value;
                showValue();
                if (OnValueChanged != null)
                    OnValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Takes the typed text as the value and shows the value formatted.
        /// </summary>
        public void UpdateValue()
        {
            parseText();
            showValue();
        }

        private bool isNull { get { return value == int.MinValue; } }

        private void showValue()
        {
            updating = true;
            try
            {
                // While focused, the number is shown without grouping or currency text, so what
                // the user edits parses straight back.
                if (Focused)
                    Text = isNull ? string.Empty : value.ToString(CultureInfo.CurrentCulture);
                else if (isNull)
                    Text = nullString;
                else
                {
                    // Whole numbers use TruncateNumberFormat when it is set. For example, with
                    // "#,##0", "#,##0.00" and "{0} EUR" in en-US, 1500 shows "1,500 EUR" and
                    // 1500.5 shows "1,500.50 EUR".
                    string format = !string.IsNullOrEmpty(truncateNumberFormat) && Math.Truncate(value) == value ? truncateNumberFormat : numberFormat;
                    string number = value.ToString(format, CultureInfo.CurrentCulture);
                    Text = string.IsNullOrEmpty(currencyFormat) ? number : string.Format(currencyFormat, number);
                }
            }
            finally
            {
                updating = false;
            }
        }

        private void parseText()
        {
            // Group separators and spaces are stripped before parsing; for example, "1,500.50" in
            // en-US becomes "1500.50".
            string text = Text.Trim().Replace(NumberFormatInfo.CurrentInfo.NumberGroupSeparator, string.Empty).Replace(" ", string.Empty);
            double parsed;
            // Empty text means no value. Text that does not parse leaves value unchanged, and the
            // next showValue puts the old text back.
            if (text.Length == 0)
                parsed = int.MinValue;
            else if (!double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out parsed))
                return;
            // Without MinusValueEnabled, a negative number is taken as its absolute value, so -12
            // becomes 12; the no-value marker is exempt.
            if (!MinusValueEnabled && parsed < 0 && parsed != int.MinValue)
                parsed = -parsed;
            if (parsed != value)
            {
                // value is set on the field, not through Value, so Text is not rewritten here; the
                // callers reformat when they need to.
                value = parsed;
                if (OnValueChanged != null)
                    OnValueChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            showValue();
            // Selecting the whole number lets the first key typed replace it.
            SelectAll();
        }

        protected override void OnLeave(EventArgs e)
        {
            // A pending auto update is cancelled and the text is parsed now, so leaving never
            // loses what was typed.
            autoUpdateTimer.Stop();
            parseText();
            base.OnLeave(e);
            showValue();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // Control keys and digits pass through; any other character is blocked unless it is a
            // decimal separator or a '-' allowed by MinusValueEnabled.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                // '.', ',' and the culture's separator all count as a decimal separator. A second
                // separator is dropped, and a key that differs from the culture's separator
                // inserts the culture's one instead, so '.' typed under a comma culture gives ','.
                // With IgnoreDecimalSeparator, separators are blocked.
                bool separator = decimalSeparator.IndexOf(e.KeyChar) >= 0 || e.KeyChar == '.' || e.KeyChar == ',';
                if (separator && !IgnoreDecimalSeparator)
                {
                    if (Text.Contains(decimalSeparator)) e.Handled = true;
                    else if (e.KeyChar.ToString() != decimalSeparator) { SelectedText = decimalSeparator; e.Handled = true; }
                }
                else if (!(e.KeyChar == '-' && MinusValueEnabled))
                    e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Only changes made while focused and outside showValue restart the timer, so the
            // value is taken AutoUpdateInterval ms after the last change.
            if (!updating && AutoUpdateValue && Focused)
            {
                autoUpdateTimer.Stop();
                autoUpdateTimer.Start();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                autoUpdateTimer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Currency edit used in captioned layouts (payment method settings).
    /// </summary>
    public class LabeledCurrencyEdit : CurrencyEdit
    {
    }
}
