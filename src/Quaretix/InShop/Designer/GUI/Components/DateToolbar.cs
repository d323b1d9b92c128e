/*
 * Tool strip that holds a date filter. period is a half-open range, shorthandPeriod names how it
 * was chosen (Custom for anything set by hand or by the arrows), and isFilterActive switches the
 * filter on or off. Every period change goes through setPeriod, which refreshes the controls in
 * updateGUI and raises DateChanged; switching the filter on or off raises DateChanged too. Changes
 * made in the controls set WasUserChange and, with AutoActivateOnChange, switch the filter on. The
 * updating flag keeps updateGUI's own writes to the controls from counting as user changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Date range [from, to) of a date filter.
    /// </summary>
    public class Period
    {
        /// <summary>
        /// Periods built by ParsePeriod and the pickers start at midnight; the arrows move both
        /// ends together.
        /// </summary>
        public DateTime from;
        public DateTime to;

        public Period(DateTime from, DateTime to)
        {
            this.from = from;
            this.to = to;
        }
    }

    /// <summary>
    /// Step by which the arrows of the date toolbar move the period.
    /// </summary>
    public enum PeriodSelectionTypeEnum
    {
        Day,
        Week,
        Month,
        Year
    }

    /// <summary>
    /// Named periods relative to today; their names (any case) are also the texts ParsePeriod reads.
    /// </summary>
    public enum ShorthandPeriodEnum
    {
        Custom,
        Today,
        ThisWeek,
        ThisMonth,
        Last3Months,
        ThisYear
    }

    /// <summary>
    /// Tool strip that sets a date filter: on/off, a named period or a custom from-to range, and
    /// arrows that move it by a day, week, month or year.
    /// </summary>
    public class DateToolbar : ToolStrip
    {
        private ToolStripButton tsActive;
        private ToolStripComboBox tsShorthand;
        private ToolStripButton tsPrev, tsNext;
        private DateTimePicker dtpFrom, dtpTo;
        private Period period;
        /// <summary>
        /// By default the strip starts on this week, the arrows step by a week, and the filter is
        /// off.
        /// </summary>
        private ShorthandPeriodEnum shorthandPeriod = ShorthandPeriodEnum.ThisWeek;
        private PeriodSelectionTypeEnum periodSelectionType = PeriodSelectionTypeEnum.Week;
        private bool isFilterActive;
        private bool isAllYear;
        private Color activeFilterColor = Color.Red;
        /// <summary>
        /// Set while updateGUI writes to the controls, so their change handlers return without
        /// acting.
        /// </summary>
        private bool updating;

        public event EventHandler DateChanged;

        public DateToolbar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            tsActive = new ToolStripButton("Datum");
            tsActive.CheckOnClick = true;
            // The toggle button drives IsFilterActive, which raises DateChanged.
            tsActive.CheckedChanged += delegate { if (!updating) { WasUserChange = true; IsFilterActive = tsActive.Checked; } };
            tsShorthand = new ToolStripComboBox();
            tsShorthand.DropDownStyle = ComboBoxStyle.DropDownList;
            // The combo holds every shorthand value, Custom included, so SelectedItem casts
            // straight back to the enum.
            foreach (ShorthandPeriodEnum value in Enum.GetValues(typeof(ShorthandPeriodEnum)))
                tsShorthand.Items.Add(value);
            tsShorthand.SelectedIndexChanged += delegate
            {
                if (updating || tsShorthand.SelectedItem == null) return;
                WasUserChange = true;
                // A shorthand other than Custom recomputes the period from today and raises
                // DateChanged, while Custom keeps the current period.
                ShorthandPeriod = (ShorthandPeriodEnum)tsShorthand.SelectedItem;
                userChanged();
            };
            tsPrev = new ToolStripButton("<");
            tsPrev.Click += delegate { move(-1); };
            tsNext = new ToolStripButton(">");
            tsNext.Click += delegate { move(1); };
            dtpFrom = new DateTimePicker();
            dtpFrom.Format = DateTimePickerFormat.Short;
            dtpFrom.Width = 100;
            dtpTo = new DateTimePicker();
            dtpTo.Format = DateTimePickerFormat.Short;
            dtpTo.Width = 100;
            dtpFrom.ValueChanged += new EventHandler(dtp_ValueChanged);
            dtpTo.ValueChanged += new EventHandler(dtp_ValueChanged);
            Items.AddRange(new ToolStripItem[] { tsActive, tsShorthand, tsPrev, new ToolStripControlHost(dtpFrom), new ToolStripLabel("-"), new ToolStripControlHost(dtpTo), tsNext });
            // The initial period is stored directly and raises no DateChanged; a handler cannot be
            // attached before the constructor ends anyway.
            period = ParsePeriod(shorthandPeriod.ToString());
            updateGUI();
        }

        public LanguageManager LanguageManager { get; set; }
        /// <summary>
        /// When set, a change of the period by the user switches the filter on.
        /// </summary>
        public bool AutoActivateOnChange { get; set; }
        /// <summary>
        /// True once the user has changed the filter, so stored defaults no longer apply.
        /// </summary>
        public bool WasUserChange { get; set; }

        public Color ActiveFilterColor
        {
            get { return activeFilterColor; }
            set { activeFilterColor = value; updateGUI(); }
        }

        public bool IsFilterActive
        {
            get { return isFilterActive; }
            set
            {
                // The same value redraws nothing and raises no event, so userChanged can set it
                // again and again.
                if (isFilterActive == value) return;
                isFilterActive = value;
                updateGUI();
                onDateChanged();
            }
        }

        public PeriodSelectionTypeEnum PeriodSelectionType
        {
            get { return periodSelectionType; }
            // Only sets the step of the arrows; the current period stays as it is.
            set { periodSelectionType = value; }
        }

        public ShorthandPeriodEnum ShorthandPeriod
        {
            get { return shorthandPeriod; }
            set
            {
                shorthandPeriod = value;
                if (value != ShorthandPeriodEnum.Custom)
                    setPeriod(ParsePeriod(value.ToString()));
                else
                    updateGUI();
            }
        }

        /// <summary>
        /// When set, the period covers the whole year of its start.
        /// </summary>
        public bool IsAllYear
        {
            get { return isAllYear; }
            set
            {
                isAllYear = value;
                if (value)
                {
                    // The period becomes its start's whole year, from 1 January to 1 January of
                    // the next year. Clearing the flag leaves the period as it is.
                    shorthandPeriod = ShorthandPeriodEnum.Custom;
                    DateTime start = new DateTime(period.from.Year, 1, 1);
                    setPeriod(new Period(start, start.AddYears(1)));
                }
            }
        }

        public Period Period
        {
            get { return period; }
            set
            {
                // Null is ignored; any other period counts as custom.
                if (value == null) return;
                shorthandPeriod = ShorthandPeriodEnum.Custom;
                setPeriod(value);
            }
        }

        /// <summary>
        /// Period of a shorthand name (e.g. "thismonth", "last3months") or of "yyyy-MM-dd;yyyy-MM-dd";
        /// null when the text is neither.
        /// </summary>
        public Period ParsePeriod(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DateTime today = DateTime.Today;
            ShorthandPeriodEnum shorthand;
            // Names match ignoring case and surrounding spaces. Enum.TryParse also accepts
            // numbers, and "Custom" or an undefined number match no case below, so they fall
            // through to the date-pair check and return null.
            if (Enum.TryParse(text.Trim(), true, out shorthand))
            {
                switch (shorthand)
                {
                    case ShorthandPeriodEnum.Today: return new Period(today, today.AddDays(1));
                    case ShorthandPeriodEnum.ThisWeek:
                        // DayOfWeek counts from Sunday = 0, so adding 6 modulo 7 gives the days
                        // since Monday: Wednesday (3) steps back 2 days and Sunday (0) steps back
                        // 6. The week therefore runs from Monday up to the next Monday.
                        DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
                        return new Period(monday, monday.AddDays(7));
                    case ShorthandPeriodEnum.ThisMonth:
                        DateTime first = new DateTime(today.Year, today.Month, 1);
                        return new Period(first, first.AddMonths(1));
                    // Unlike the others, this period is not aligned to the calendar: it starts
                    // three months before today and ends after today.
                    case ShorthandPeriodEnum.Last3Months: return new Period(today.AddMonths(-3), today.AddDays(1));
                    case ShorthandPeriodEnum.ThisYear:
                        DateTime january = new DateTime(today.Year, 1, 1);
                        return new Period(january, january.AddYears(1));
                }
            }
            // Otherwise the text must be exactly two dates separated by ';', read with the
            // invariant culture; anything else returns null.
            string[] parts = text.Split(';');
            DateTime from, to;
            if (parts.Length == 2 && DateTime.TryParse(parts[0], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out from)
                && DateTime.TryParse(parts[1], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out to))
                return new Period(from, to);
            return null;
        }

        /// <summary>
        /// Sets and switches on the filter given as text (see ParsePeriod).
        /// </summary>
        public void SetFilterFromString(string text)
        {
            // Text that does not parse leaves the filter untouched.
            Period parsed = ParsePeriod(text);
            if (parsed == null) return;
            ShorthandPeriodEnum shorthand;
            // A shorthand name is stored as a shorthand so it stays relative to today, while a
            // date pair becomes a custom period. Both raise DateChanged, and switching the filter
            // on may raise it a second time.
            if (Enum.TryParse(text.Trim(), true, out shorthand))
                ShorthandPeriod = shorthand;
            else
                Period = parsed;
            IsFilterActive = true;
        }

        private void setPeriod(Period value)
        {
            period = value;
            updateGUI();
            onDateChanged();
        }

        private void move(int direction)
        {
            // Both ends move by one step, so day and week steps keep the period's length, while
            // month and year steps follow the calendar. For example, a month period moved by Month
            // becomes the next month, but moved by Week it shifts seven days.
            DateTime from = period.from, to = period.to;
            switch (periodSelectionType)
            {
                case PeriodSelectionTypeEnum.Day: from = from.AddDays(direction); to = to.AddDays(direction); break;
                case PeriodSelectionTypeEnum.Week: from = from.AddDays(7 * direction); to = to.AddDays(7 * direction); break;
                case PeriodSelectionTypeEnum.Month: from = from.AddMonths(direction); to = to.AddMonths(direction); break;
                case PeriodSelectionTypeEnum.Year: from = from.AddYears(direction); to = to.AddYears(direction); break;
            }
            WasUserChange = true;
            // Set on the field rather than the property, so the moved period is not replaced by a
            // period recomputed from a shorthand.
            shorthandPeriod = ShorthandPeriodEnum.Custom;
            setPeriod(new Period(from, to));
            userChanged();
        }

        private void dtp_ValueChanged(object sender, EventArgs e)
        {
            if (updating) return;
            WasUserChange = true;
            // The field is set rather than the property so the period taken from the pickers is
            // kept as set.
            shorthandPeriod = ShorthandPeriodEnum.Custom;
            // The picker shows the last day of the period; the period itself ends the day after.
            setPeriod(new Period(dtpFrom.Value.Date, dtpTo.Value.Date.AddDays(1)));
            userChanged();
        }

        private void userChanged()
        {
            // Turning the filter on when it is already on does nothing, see IsFilterActive.
            if (AutoActivateOnChange)
                IsFilterActive = true;
        }

        private void updateGUI()
        {
            // Returns while the controls are not yet built.
            if (tsActive == null) return;
            updating = true;
            try
            {
                tsActive.Checked = isFilterActive;
                tsActive.ForeColor = isFilterActive ? activeFilterColor : SystemColors.ControlText;
                tsShorthand.SelectedItem = shorthandPeriod;
                if (period != null)
                {
                    dtpFrom.Value = period.from;
                    // The 'to' picker shows the last day included, one day before to, but never
                    // earlier than from; a month period, for example, shows its first and last
                    // day.
                    dtpTo.Value = period.to.AddDays(-1) < period.from ? period.from : period.to.AddDays(-1);
                }
            }
            finally
            {
                updating = false;
            }
        }

        private void onDateChanged()
        {
            if (DateChanged != null)
                DateChanged(this, EventArgs.Empty);
        }
    }
}
