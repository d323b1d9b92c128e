using System;
using System.Globalization;

namespace Quaretix.InShop.Modules.Statistics
{
    /// <summary>
    /// Vŷčet podporovaných typñ obdobŷ
    /// </summary>
    public enum PeriodTypeEnum
    {
        /// <summary>
        /// Volimé obdobé
        /// </summary>
        Custom = -1,
        /// <summary>
        /// Den
        /// </summary>
        Day = 0,
        /// <summary>
        /// Tỳden
        /// </summary>
        Week = 1,
        /// <summary>
        /// ½st mesšce
        /// </summary>
        MonthPart = 2,
        /// <summary>
        /// Mesšc
        /// </summary>
        Month = 3,
        /// <summary>
        /// Rok
        /// </summary>
        Year = 4
    }

    /// <summary>
    /// Vŷčet podporovaných typñ obdobŷ pro výbñr z formuláře
    /// </summary>
    public enum SelPeriodTypeEnum
    {
        /// <summary>
        /// Den
        /// </summary>
        Day = 0,
        /// <summary>
        /// Tỳden
        /// </summary>
        Week = 1,
        /// <summary>
        /// Mesšc
        /// </summary>
        Month = 2,
        /// <summary>
        /// Çtvrtletý
        /// </summary>
        Quorter = 3,
        /// <summary>
        /// Rok
        /// </summary>
        Year = 4,
        /// <summary>
        /// Volimé obdobé
        /// </summary>
        Custom = 5
    }

    /// <summary>
    /// Vŷčet podporŷch typŷ obdobŷ pro vçtváení grafñ zpráv
    /// </summary>
    public enum ViewPeriodTypeEnum
    {
        /// <summary>
        /// Mesšc
        /// </summary>
        Month = 0,
        /// <summary>
        /// Rok
        /// </summary>
        Year = 1,
        /// <summary>
        /// Free range chosen by the user rather than a fixed month or year.
        /// </summary>
        Custom = 2
    }

    /// <summary>
    /// Vŷčet podporovaných způsobŮ urçování pƒedchozího obdobé
    /// </summary>
    public enum PreviousPeriodEnum
    {
        /// <summary>
        /// Nejblišší pƒedchozí obdobé
        /// </summary>
        Nearest = 0,
        /// <summary>
        /// Pƒedchozí obdobé se zobrazí ve stejném dni pƒedchozího tỳdne
        /// </summary>
        InPreviousWeek = 1,
        /// <summary>
        /// Pƒedchozí obdobé se zobrazí ve stejném dni pƒedchozího mesšce
        /// </summary>
        InPreviousMonth = 2,
        /// <summary>
        /// Pƒedchozí obdobé se zobrazí ve stejném dni pƒedchozího roku
        /// </summary>
        InPreviousYear = 3,
        /// <summary>
        /// Hodnota v pƒedchozí obdobé pro urçování trendŹ se počíltá jako prñmćrná hodnota za mesšc ped akutálním
        /// </summary>
        AvgForLastMonth = 4,
        /// <summary>
        /// Hodnota v pƒedchozí obdobé pro urçování trendŹ se počíltá jako prñmćrná hodnota za poslední 3 mesšce
        /// </summary>
        AvgForLast3Months = 5,
        /// <summary>
        /// Hodnota v pƒedchozí obdobé pro urçování trendŹ se počíltá jako prñmćrná hodnota za poslední 6 mesšcŮ
        /// </summary>
        AvgForLast6Months = 6
    }

    /// <summary>
    /// Date range of a report. StartDate and EndDate are whole days; an outer period has EndDate
    /// moved to the start of the day after its last day (the bound for DateTo&lt;=@EndDate).
    /// </summary>
    public class Period
    {
        public DateTime StartDate;
        public DateTime EndDate;
        private bool _outer;

        public Period(DateTime startDate, DateTime endDate, bool outer)
        {
            StartDate = startDate.Date;
            EndDate = endDate.Date;
            _outer = outer;
        }

        public Period(DateTime startDate, SelPeriodTypeEnum type, bool outer)
            : this(startDate, MyCal.getPeriodEndEx(type, startDate.Date, startDate.Date), false)
        {
            if (outer) MakeOuter();
        }

        public Period(Period period)
        {
            StartDate = period.StartDate;
            EndDate = period.EndDate;
            _outer = period._outer;
        }

        private DateTime LastDay
        {
            get { return _outer ? EndDate.AddDays(-1) : EndDate; }
        }

        public void MakeOuter()
        {
            if (_outer) return;
            EndDate = EndDate.AddDays(1);
            _outer = true;
        }

        public PeriodTypeEnum Type
        {
            get
            {
                switch (SelType)
                {
                    case SelPeriodTypeEnum.Day: return PeriodTypeEnum.Day;
                    case SelPeriodTypeEnum.Week: return PeriodTypeEnum.Week;
                    case SelPeriodTypeEnum.Month: return PeriodTypeEnum.Month;
                    case SelPeriodTypeEnum.Year: return PeriodTypeEnum.Year;
                    default: return PeriodTypeEnum.Custom;
                }
            }
        }

        public SelPeriodTypeEnum SelType
        {
            get
            {
                DateTime last = LastDay;
                if (StartDate == last) return SelPeriodTypeEnum.Day;
                if (MyCal.isWeekStart(StartDate) && StartDate.AddDays(6) == last) return SelPeriodTypeEnum.Week;
                if (StartDate.Day == 1 && StartDate.AddMonths(1).AddDays(-1) == last) return SelPeriodTypeEnum.Month;
                if (StartDate.Day == 1 && (StartDate.Month - 1) % 3 == 0 && StartDate.AddMonths(3).AddDays(-1) == last) return SelPeriodTypeEnum.Quorter;
                if (StartDate.DayOfYear == 1 && StartDate.AddYears(1).AddDays(-1) == last) return SelPeriodTypeEnum.Year;
                return SelPeriodTypeEnum.Custom;
            }
        }

        public int getDaysCount()
        {
            return (LastDay - StartDate).Days + 1;
        }

        public static int getApproxDaysCount(PeriodTypeEnum type)
        {
            switch (type)
            {
                case PeriodTypeEnum.Week: return 7;
                case PeriodTypeEnum.MonthPart: return 10;
                case PeriodTypeEnum.Month: return 30;
                case PeriodTypeEnum.Year: return 365;
                default: return 1;
            }
        }

        public int getWeekOfYear()
        {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(StartDate, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        public bool IsAllInFuture
        {
            get { return StartDate > DateTime.Today; }
        }

        public bool isEqual(Period period)
        {
            return period != null && StartDate == period.StartDate && LastDay == period.LastDay;
        }

        /// <summary>
        /// Lengthens the period to count periods of its own type (days for a custom period).
        /// </summary>
        public void Multiply(int count)
        {
            EndDate = shift(StartDate, SelType, count).AddDays(_outer ? 0 : -1);
        }

        public Period getPrevPeriod()
        {
            return moved(-1);
        }

        public Period getNextPeriod()
        {
            return moved(1);
        }

        private Period moved(int direction)
        {
            Period result = new Period(this);
            SelPeriodTypeEnum type = SelType;
            result.StartDate = shift(StartDate, type, direction);
            result.EndDate = shift(EndDate, type, direction);
            if (type == SelPeriodTypeEnum.Month || type == SelPeriodTypeEnum.Quorter || type == SelPeriodTypeEnum.Year)
                result.EndDate = shift(result.StartDate, type, 1).AddDays(_outer ? 0 : -1);
            return result;
        }

        private DateTime shift(DateTime value, SelPeriodTypeEnum type, int count)
        {
            switch (type)
            {
                case SelPeriodTypeEnum.Day: return value.AddDays(count);
                case SelPeriodTypeEnum.Week: return value.AddDays(7 * count);
                case SelPeriodTypeEnum.Month: return value.AddMonths(count);
                case SelPeriodTypeEnum.Quorter: return value.AddMonths(3 * count);
                case SelPeriodTypeEnum.Year: return value.AddYears(count);
                default: return value.AddDays(getDaysCount() * count);
            }
        }

        /// <summary>
        /// Splits a period into the days before its first whole month, the whole months and the
        /// days after the last whole month; a part that is empty is null. Without a whole month
        /// all days are in period1.
        /// </summary>
        public void splitAbnormal(out Period period1, out Period period3, out Period period2)
        {
            DateTime last = LastDay;
            DateTime monthsStart = StartDate.Day == 1 ? StartDate : new DateTime(StartDate.Year, StartDate.Month, 1).AddMonths(1);
            DateTime monthsEnd = new DateTime(last.Year, last.Month, 1).AddMonths(1).AddDays(-1);
            if (monthsEnd != last) monthsEnd = new DateTime(last.Year, last.Month, 1).AddDays(-1);
            period1 = null;
            period3 = null;
            period2 = null;
            if (monthsStart > monthsEnd)
            {
                period1 = new Period(StartDate, last, false);
                return;
            }
            if (StartDate < monthsStart) period1 = new Period(StartDate, monthsStart.AddDays(-1), false);
            period3 = new Period(monthsStart, monthsEnd, false);
            if (monthsEnd < last) period2 = new Period(monthsEnd.AddDays(1), last, false);
        }
    }
}
