/*
 * Describes when a scheduled task runs: timing type, period and unit, base time, a restricted
 * window, days of the week, an enabled flag and a time to live. All of these are stored in
 * TaskTimingAttributes and exposed through properties that call CheckAttributes before reading and
 * SetAttrribute when writing. Weekdays are kept as a seven-bit integer and converted to and from a
 * BitArray on every access. FromString builds a new TaskTiming from a text of named settings, and
 * the human-string methods turn the type and unit into Czech labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Definuje čas provádění a periodu opakování akce.
    /// </summary>
    /// <remarks>
    /// Pokud je perioda 1, akce je prováděna pouze jednou v daný den.
    /// Jednou za X minut/hodin/dní, kde X je perioda.
    /// </remarks>
    [Serializable]
    public class TaskTiming : BaseBusinessObject
    {
        #region Atributty definice
        private TaskTimingAttributes _Attributes = new TaskTimingAttributes();

        /// <summary>
        /// Atributty objektu -> hodnoty z DB.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Vytvoří objekt pro atributty.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new TaskTimingAttributes();
        }
        #endregion

        public int IDTaskTiming
        {
            get { CheckAttributes("IDTaskTiming"); return _Attributes.IDTaskTiming; }
            set { _Attributes.IDTaskTiming = SetAttrribute(ref _Attributes.IDTaskTiming, value); }
        }
        public TimeInterval RestrictedTime
        {
            // Copies RestrictedFrom and RestrictedTo into the one shared _RestrictedTime instance
            // and returns it, so changing the returned object stores nothing; assign a
            // TimeInterval through the setter instead.
            get {
                CheckAttributes("RestrictedFrom");
                _RestrictedTime.From = _Attributes.RestrictedFrom;
                CheckAttributes("Restrictedto");
                _RestrictedTime.To = _Attributes.RestrictedTo;
                return _RestrictedTime; 
            }
            set {
                // A null interval clears both ends to DateTime.MinValue.
                _Attributes.RestrictedFrom = SetAttrribute(ref _Attributes.RestrictedFrom, value != null ? value.From : DateTime.MinValue);
                _Attributes.RestrictedTo = SetAttrribute(ref _Attributes.RestrictedTo, value != null ? value.To : DateTime.MinValue);
            }
        }
        public DateTime BaseDateTime
        {
            get { CheckAttributes("BaseDateTime"); return _Attributes.BaseDateTime; }
            set { _Attributes.BaseDateTime = SetAttrribute(ref _Attributes.BaseDateTime, value); }
        }
        public int Period
        {
            get { CheckAttributes("Period"); return _Attributes.Period; }
            set { _Attributes.Period = SetAttrribute(ref _Attributes.Period, value); }
        }
        public TimingTypeEnum TimingType
        {
            get { CheckAttributes("TimingType"); return (TimingTypeEnum)_Attributes.TimingType; }
            set { _Attributes.TimingType = SetAttrribute(ref _Attributes.TimingType, (int)value); }
        }
        public PeriodUnitEnum PeriodUnit
        {
            get { CheckAttributes("PeriodUnit"); return (PeriodUnitEnum)_Attributes.PeriodUnit; }
            set { _Attributes.PeriodUnit = SetAttrribute(ref _Attributes.PeriodUnit, (int)value); }
        }
        public bool Enabled
        {
            get { CheckAttributes("Enabled"); return _Attributes.Enabled; }
            set { _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value); }
        }

        public DateTime RestrictedFrom
        {
            get { CheckAttributes("RestrictedFrom"); return _Attributes.RestrictedFrom; }
            set { _Attributes.RestrictedFrom = SetAttrribute(ref _Attributes.RestrictedFrom, value); }
        }
        public DateTime RestrictedTo
        {
            get { CheckAttributes("RestrictedTo"); return _Attributes.RestrictedTo; }
            set { _Attributes.RestrictedTo = SetAttrribute(ref _Attributes.RestrictedTo, value); }
        }

        /// <summary>
        /// Shared instance handed out by RestrictedTime; every read overwrites its From and To.
        /// </summary>
        private TimeInterval _RestrictedTime = new TimeInterval();
        /// <summary>
        /// Cache reused by the DaysInWeek getter, which refills and returns this same instance on
        /// each read, so all callers of getDays share it.
        /// </summary>
        private BitArray _DaysInWeek = new BitArray(7);
        private BitArray DaysInWeek {
            get {
                CheckAttributes("DaysInWeek");
                // Decodes the stored bitmap one bit at a time. With i doubling from 2, bitmap % i
                // is nonzero exactly when bit j is set, and subtracting that remainder clears the
                // bit before the next step. For bitmap 5: j=0 gives 5%2=1 (set), leaving 4; j=1
                // gives 4%4=0 (clear); j=2 gives 4%8=4 (set), leaving 0. Bits above the seventh
                // are ignored.
                int bitmap = _Attributes.DaysInWeek;
                int i = 2;
                int value;
                for (int j = 0; j < 7; j++)
                {
                    value = bitmap % i;
                    _DaysInWeek.Set(j, value > 0);
                    bitmap -= bitmap % i;
                    i = i * 2;
                }
                return _DaysInWeek;
            }
            set {
                // Encodes bit j as 2 to the power j, so days 0 and 2 give 1 + 4 = 5, which the
                // getter decodes back to the same days. The BitArray must have at least seven
                // entries, because value[j] is read for j from 0 to 6.
                int bitmap = 0;
                int i = 1;
                for (int j = 0; j < 7; j++)
                {
                    if (value[j])
                    {
                        bitmap += i;
                    }
                    i = i * 2;
                }
                _Attributes.DaysInWeek = SetAttrribute(ref _Attributes.DaysInWeek, bitmap);
            }
        }

        // nastaveni dnu
        public void setDays(BitArray values)
        {
            DaysInWeek = values;
        }

        // nastaveni dnu
        public void setDay(int index, bool value)
        {
            // Reads the stored days, changes one and then writes the whole bitmap back, so the
            // other days keep their stored values.
            BitArray days = DaysInWeek;
            // An index outside 0 to 6 throws here, before anything is written back.
            days[index] = value;
            DaysInWeek = days;
        }

        // vraci seznam dnu
        public BitArray getDays()
        {
            // Returns the shared cached BitArray; changes made to it are stored only when it is
            // passed back through setDays.
            return DaysInWeek;
        }

        // vraci seznam dnu
        public bool getDay(int index)
        {
            // The index must be 0 to 6; the seven-entry BitArray throws
            // ArgumentOutOfRangeException for any other value.
            return DaysInWeek[index];
        }

        /// <summary>
        /// Vrací periodu jako text.
        /// </summary>
        /// <remarks>
        /// Lze použít pro lidsky čitelný výpis.
        /// </remarks>
        public string periodToHumanString()
        {
            return periodToHumanString(false);
        }

        /// <summary>
        /// Vrací periodu jako text.
        /// </summary>
        /// <remarks>
        /// Lze použít pro lidsky čitelný výpis.
        /// </remarks>
        /// <param name="plural">Vrací text v množném čísle.</param>
        public string periodToHumanString(Boolean plural)
        {
            // A unit value outside the five named members falls to default and yields an empty
            // string.
            switch (PeriodUnit)
            {
                case PeriodUnitEnum.Day:
                    return plural ? "Den" : "Dny";
                case PeriodUnitEnum.Hour:
                    return plural ? "Hodina" : "Hodiny";
                case PeriodUnitEnum.Minute:
                    return plural ? "Minuta" : "Minuty";
                case PeriodUnitEnum.Month:
                    return plural ? "Měsíc" : "Měsíce";
                case PeriodUnitEnum.Week:
                    return plural ? "Týden" : "Týdny";
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Vrací typ plánu jako text.
        /// </summary>
        /// <remarks>
        /// Lze použít pro lidsky čitelný výpis.
        /// </remarks>
        public string typeToHumanString()
        {
            // Any stored type other than the three named members returns an empty string.
            switch (TimingType)
            {
                case TimingTypeEnum.OnceInDays:
                    return "Jednou denně";
                case TimingTypeEnum.OnceOnly:
                    return "Pouze jednou";
                case TimingTypeEnum.Repeat:
                    return "V intervalu";
                default: return String.Empty;
            }
        }

        public int TimeToLive
        {
            get { CheckAttributes("TimeToLive"); return _Attributes.TimeToLive; }
            set { _Attributes.TimeToLive = SetAttrribute(ref _Attributes.TimeToLive, value); }
        }

        #region Konstruktory

        public TaskTiming(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public TaskTiming(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public TaskTiming(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        #endregion

        private static TimingTypeEnum strToTimingType(string value)
        {
            // Matching ignores case, and any unrecognised text, such as an empty value, falls
            // through the shared default label and becomes Repeat. A null value throws at ToLower.
            switch (value.ToLower())
            {
                case "onceindays":
                    return TimingTypeEnum.OnceInDays;
                case "onceonly":
                    return TimingTypeEnum.OnceOnly;
                default:
                case "repeat":
                    return TimingTypeEnum.Repeat;
            }
        }

        private static PeriodUnit strToPeriodUnit(string value)
        {
            // Maps to the three-member PeriodUnit; anything unrecognised becomes Minute.
            switch (value.ToLower())
            {
                default:
                case "minute": return Modules.Scheduler.PeriodUnit.Minute;
                case "hour": return Modules.Scheduler.PeriodUnit.Hour;
                case "day": return Modules.Scheduler.PeriodUnit.Day;
            }
        }

        private static PeriodUnitEnum strToPeriodUnitEnum(string value)
        {
            // Accepts day and days, hour and hours, but only the singular forms of minute, week
            // and month. Everything else, such as weeks or minutes, becomes Day through the
            // default label.
            switch (value.ToLower())
            {
                case "month": return PeriodUnitEnum.Month;
                case "week": return PeriodUnitEnum.Week;
                default:
                case "days":
                case "day": return PeriodUnitEnum.Day;
                case "minute":  return PeriodUnitEnum.Minute;
                case "hours":
                case "hour": return PeriodUnitEnum.Hour;
            }
        }

        /// <summary>
        /// Vytvoří objekt na základě retěze definující timing.
        /// </summary>
        /// <param name="core">Jádro, pod kterým proběhne načítání</param>
        /// <param name="timing">Řetěz s timingem</param>
        /// <returns>Vytvořený objekt (pokud není zadán retěz pak null).</returns>
        public static TaskTiming FromString(BusinessCore core, string timing)
        {
            // Null or empty input returns null instead of an object.
            if (String.IsNullOrEmpty(timing))
                return null;
            else
            {
                // The object is created on the given core and is not saved here.
                TaskTiming tt = new TaskTiming(core);

                // Both & and ; separate settings, so the two can be mixed in one string; empty
                // parts from doubled separators are still passed on.
                string[] parts = timing.Split(new char[]{'&', ';'});
                // Set before parsing, so a string without a type setting yields Repeat.
                tt.TimingType = TimingTypeEnum.Repeat; // default value

                foreach (string part in parts)
                {
                    KeyValuePair<string, string> setting = TaskBase.SplitNameValue(part);
                    string name = setting.Key;
                    string value = setting.Value;
                    // Names are compared without case, and unknown names are ignored. Settings
                    // apply in order, so a later one overrides an earlier one; base and time both
                    // write BaseDateTime, so whichever comes last wins.
                    switch (name.ToLower())
                    {
                        case "timingtype": case "type":
                            tt.TimingType = strToTimingType(value);
                            break;
                        case "periodunit": case "unit":
                            // This writes the five-member PeriodUnitEnum, not the three-member
                            // PeriodUnit.
                            tt.PeriodUnit = strToPeriodUnitEnum(value);
                            break;
                        case "periods":
                            int periods;
                            // A value that does not parse as an integer leaves Period unchanged.
                            if(Int32.TryParse(value, out periods))
                                tt.Period = periods;
                            break;
                        case "base":
                            DateTime basetime;
                            // DateTime.TryParse uses the current culture, so the accepted date
                            // format depends on the thread; a failed parse leaves BaseDateTime
                            // unchanged.
                            if(DateTime.TryParse(value, out basetime))
                                tt.BaseDateTime = basetime;
                            break;
                        case "time":
                            TimeSpan basetimespan;
                            if(TimeSpan.TryParse(value, out basetimespan))
                                tt.BaseDateTime = DateTime.Today.Add(basetimespan);
                            break;
                        default:
                            break;
                    }
                }
                return tt;
            }

        }

    }
}
