/*
 * Predicts future values of a statistics column by fitting linear, exponential and saturation
 * curves to a historical DataTable and keeping the best fit. Predictions.scanData first summarizes
 * the history into a DataStatus (per-day scaling, first positive row, min and max), which is
 * handed to each Trend before retrieveTrendParams. Each trend then tries a few anchor-day sets and
 * a grid of start and end values, scoring every candidate by summed squared relative error against
 * the history. getBestTrend keeps the lowest score and records a PredictionStatus per field, and
 * the chosen trend then fills or updates time tables or integrates over a period. Values inside
 * the trends are per day and are multiplied back by the period length when written out.
 */
namespace Quaretix.InShop.Modules.Statistics {
    using System;
    using System.Data;
    using System.Collections;
    using Quaretix.InShop.ShopManager;

    /// <summary>
    /// Thrown by SaturationTrend.findSaturationValue when bisection cannot bracket or converge; the
    /// saturation parameter methods catch it and return null.
    /// </summary>
    public class SolvingException : Exception
    {
        public SolvingException()
        {
        }
    }

    /// <summary>
    /// Thrown by Trend.getFirstDay and selectDaysForTry when the history has too few rows;
    /// retrieveTrendParams turns it into the fail reason TooFewDaysInHistoricPeriod.
    /// </summary>
    public class TooFewDaysException : Exception
    {
        public TooFewDaysException()
        {
        }
    }

    /// <summary>
    /// Result record of Predictions.getBestTrend, kept per value field and read back with
    /// getStatus.
    /// </summary>
    public class PredictionStatus
    {
        public string TrendName;
        public double AvgRelDifference;
        public int UsedValuesCount;
        public double PrevAvg;
        public TrendParams Params;
        public string FailReason;

        /// <summary>
        /// Scales the error up when few values were used, then maps it to 100 minus the error,
        /// floored at 0. For example, AvgRelDifference 10 with 3 values gives n = 30 and precision
        /// 70, while 6 or more values keep n at 10 for precision 90. Any n above 100 gives 0.
        /// </summary>
        private double getPrecision()
        {
            double n = 0;
            if (UsedValuesCount > 5)
                n = AvgRelDifference;
            else n = AvgRelDifference * (6 - UsedValuesCount);
            if (n > 100)
                return 0;
            else return (100 - n);
        }

        public bool isValid
        {
            get
            {
                // Needs more than two used values and an average relative difference under 50.
                return (UsedValuesCount > 2 && AvgRelDifference < 50);
            }
        }

        public double Precision
        {
            get
            {
                return getPrecision();
            }
        }
    } //PredictionStatus

    /// <summary>
    /// Curve coefficients plus the day that counts as x = 0. sigma stays -1 until
    /// Trend.retrieveTrendParams stores the winning score.
    /// </summary>
    public class TrendParams
    {
        /// <summary>
        /// The meaning of the two coefficients depends on the trend: slope and intercept for
        /// linear, base and factor for exponential, alpha and saturation value for saturation.
        /// </summary>
        public double[] arr;
        public int count;
        public DateTime firstDay;
        public double sigma = -1;

        public TrendParams(int aCount)
        {
            arr = new double[aCount];
            count = aCount;
        }
    } //TrendParams


    /// <summary>
    /// Summary of one history column, built by Predictions.scanData and shared by all three trends
    /// fitted to that column.
    /// </summary>
    class DataStatus 
    {
        public DateTime firstValidDay;
        public int usedValuesCount = 0;
        public int nonZeroValuesCount = 0;
        public double sum = 0;
        public double avg = 0;
        /// <summary>
        /// Row index of the first positive value, or -1 when there is none. Only rows with a valid
        /// date are counted.
        /// </summary>
        public int firstDayIndex = -1;
        public double minValue = 0;
        public double maxValue = 0;
        /// <summary>
        /// Number of days one history row covers, used to turn row values into per-day values.
        /// </summary>
        public int daysInResPeriod = 1;
    }

    /// <summary>
    /// One candidate set of anchor days for fitting a trend.
    /// </summary>
    class TryingDays
    {
        public DateTime[] days;

        public TryingDays(int count)
        {
            days = new DateTime[count];
        }
    }

    /// <summary>
    /// Base for curve fits over the history. Subclasses supply how parameters come from days or
    /// points and how a value is predicted; this class picks candidate days, scores fits and writes
    /// results. HistDataStatus must be set before retrieveTrendParams, and _params only holds a fit
    /// after that call succeeds.
    /// </summary>
    abstract class Trend
    {
        protected string _name;
		private Period _histPeriod;
		private DataTable _histData;
		private string _field;
		protected TrendParams _params;
        private DataStatus _histDataStatus;
        private string _dateField = "Date1";
        protected bool _negativesEnabled = false;
        protected string _failReason = "";

        public Trend(Period histPeriod, DataTable histData, string field)
        {
            _histData = histData;
			_histPeriod = histPeriod;
            _field = field;
            // Throws when the table has neither a Date1 nor a DateFrom column, so construction
            // fails on such data.
            _dateField = findDateFieldName();
        } //ctor

        abstract protected TrendParams getTrendParamsForDays(DateTime[] days);
		abstract protected TrendParams getTrendParamsForPoints(TimePoint point1, TimePoint point2);
        abstract public double getPredictedValue(TrendParams aParams, DateTime day);

        /// <summary>
        /// Same mapping as Predictions.getDaysInResPeriod: 0 is a day, 1 a week, 2 ten days, and
        /// anything else 30.
        /// </summary>
        private int getDaysInResPeriod(int IDPeriod)
        {
            switch (IDPeriod)
            {
                case 0: return 1;
                case 1: return 7;
                case 2: return 10;
                default: return 30;
            }
        } //getDaysInResPeriod

        /// <summary>
        /// Matching ignores case, but the canonical spelling is returned. The first column matching
        /// either name wins.
        /// </summary>
        private string findDateFieldName()
        {
            foreach (DataColumn col in _histData.Columns)
            {
                if (col.ColumnName.ToLower() == "date1")
                    return "Date1";
                if (col.ColumnName.ToLower() == "datefrom")
                    return "DateFrom";
            }
            throw new Exception("Date field not found");
        } //findDateFieldName

        /// <summary>
        /// Returns the date and index of the first row with a non-zero value, or DateTime.MinValue
        /// and -1 when every row is zero.
        /// </summary>
        private DateTime getFirstValidDay(out int index)
        {
            int fdi = 0;
            double v;
            foreach (DataRow row in _histData.Rows)
            {
                v = Func.asFloat(row[_field]);
                if (v != 0)
                {
                    index = fdi;
                    return Func.asDate(row[_dateField]);
                }
                fdi++;
            }
            index = -1;
            return DateTime.MinValue;
        } //getFirstValidDay

        /// <summary>
        /// Steps shift rows forward from the first positive row that scanData found; running past
        /// the end throws TooFewDaysException.
        /// </summary>
        protected virtual DateTime getFirstDay(int shift)
        {
            int fi = _histDataStatus.firstDayIndex + shift;
            if (fi >= _histData.Rows.Count)
                throw new TooFewDaysException();
            return Func.asDate(_histData.Rows[fi][_dateField]);
        } //getFirstDay

        /// <summary>
        /// Steps shift rows back from the last row.
        /// </summary>
        protected virtual DateTime getLastDay(int shift)
        {
            int di = _histData.Rows.Count - 1 - shift;
            if (di < 0) di = 1;
            return Func.asDate(_histData.Rows[di][_dateField]);
        } //getLastDay

        /// <summary>
        /// Calendar midpoint between the first valid row and the last row, in whole days with
        /// halves rounded down. For example, dates 9 days apart give a day 4 days after the first.
        /// </summary>
        protected virtual DateTime getMiddleDay(int shift)
        {
            TimeSpan ts = getLastDay(0) - getFirstDay(0);
            return getFirstDay(0).AddDays(ts.Days / 2);
        } //getMiddleDay

        /// <summary>
        /// Builds four triples of first, middle and last day: the outer ends, both ends moved one
        /// row inward, only the last end moved, and only the first end moved. Fewer than three rows
        /// throws TooFewDaysException.
        /// </summary>
        protected virtual TryingDays[] selectDaysForTry()
        {
            TryingDays[] res = new TryingDays[4];
            DateTime middleDay = getMiddleDay(0);

            if (_histData.Rows.Count < 3)
                throw new TooFewDaysException();
            //First three days
            res[0] = new TryingDays(3);
            res[0].days[0] = getFirstDay(0);
            res[0].days[1] = middleDay;
            res[0].days[2] = getLastDay(0);
            //Seconds three days
            res[1] = new TryingDays(3);
            res[1].days[0] = getFirstDay(1);
            res[1].days[1] = middleDay;
            res[1].days[2] = getLastDay(1);
            //Last day is shifted
            res[2] = new TryingDays(3);
            res[2].days[0] = res[0].days[0];
            res[2].days[1] = middleDay;
            res[2].days[2] = res[1].days[2];
            //First day is shifted
            res[3] = new TryingDays(3);
            res[3].days[0] = res[1].days[0];
            res[3].days[1] = middleDay;
            res[3].days[2] = res[0].days[2];

            return res;
        } //selectDaysForTry

        /// <summary>
        /// Works in whole days. For example, 10 on day 0 and 40 on day 30 give 25 on day 15.
        /// </summary>
        protected virtual double getLinearApproximatedValue(TimePoint prevPoint, TimePoint nextPoint, DateTime forDay)
        {
            TimeSpan dayDiff = nextPoint.Day - prevPoint.Day;
            TimeSpan daySel = forDay - prevPoint.Day;
            // Straight-line interpolation between prevPoint and nextPoint.
            return prevPoint.Value + (nextPoint.Value - prevPoint.Value) / dayDiff.Days * daySel.Days;
        } //getLinearApproximatedValue

        /// <summary>
        /// Per-day history value on forDay: the exact row's value, or a straight line between
        /// neighbouring rows when forDay falls between them. Before the first row the line starts
        /// at 0 on the day before the history period, and after the last row the result is 0.
        /// </summary>
        protected virtual double getHistValue(DateTime forDay)
        {
            double prevVal = 0;
            DateTime prevDay = _histPeriod.StartDate.AddDays(-1);
            DateTime currDay;
            double currVal;
            TimePoint p1, p2;

            foreach (DataRow row in _histData.Rows)
            {
                currDay = Func.asDate(row[_dateField]);
                // Divides row values by the row's day span so all trends work per day. For
                // example, a weekly row of 70 counts as 10.
                currVal = Func.asFloat(row[_field]) / _histDataStatus.daysInResPeriod;
                
                if (currDay.CompareTo(forDay) == 0)
                {
                    return currVal;
                }
                if (currDay.CompareTo(forDay) > 0)
                {
                    p1.Day = prevDay;
                    p1.Value = prevVal;
                    p2.Day = currDay;
                    p2.Value = currVal;
                    return getLinearApproximatedValue(p1, p2, forDay);
                }
                prevVal = currVal;
                prevDay = currDay;
            }
            return 0;
        } //getHistValue

        /// <summary>
        /// Only LinearTrend returns true here. For the other trends Predictions sums a day-stepped
        /// table instead of integrating.
        /// </summary>
        protected virtual bool getHasIntegral()
        {
            return false;
        }

        public virtual double getIntegral(DateTime day1, DateTime day2) {
            return 0;
        }

        #region Scanning the historic data

        /// <summary>
        /// Returns false with _failReason set when there is no data status, no positive history
        /// value, or too few rows. Otherwise it keeps the lowest-scoring candidate in _params, with
        /// the score in sigma.
        /// </summary>
        virtual public bool retrieveTrendParams()
        {
            if (_histDataStatus == null)
            {
                _failReason = "NoInfoAboutHistoricalData";
                return false;
            }
            // firstValidDay keeps its default MinValue when scanData found no positive value.
            if (_histDataStatus.firstValidDay.CompareTo(DateTime.MinValue) == 0)
            {
                _failReason = "NoHistoricalData";
                return false;
            }

            TryingDays[] tryingDays;
            try
            {
                tryingDays = selectDaysForTry();
            }
            catch (TooFewDaysException)
            {
                _failReason = "TooFewDaysInHistoricPeriod";
                return false;
            }
            // The value -100 means no candidate has been scored yet. Null candidates are skipped,
            // and because of <= a tie goes to the later candidate.
            double minSigma = -100;
            TrendParams minSigmaParams = null;
            foreach (TryingDays days in tryingDays)
            {
                TrendParams params1 = getTrendParamsForDays(days.days);
                if (params1 != null)
                {
                    double val1 = getSumRelDiff(params1);
                    if (val1 <= minSigma || minSigma == -100)
                    {
                        minSigma = val1;
                        minSigmaParams = params1;
                        if (val1 == 0)
                            break;
                    }
                }
            } //try all days combinations
            // The grid is skipped when every anchor set returned null (score still -100) or one
            // fitted exactly. A valid first day implies a positive maxValue, so the step is
            // positive. For example, min 5 and max 50 give start and end values 4, 14, ..., 94,
            // ten each, for 100 pairs.
            if (true && minSigma > 0)
            {
                //second try of all available values
                for (double v1 = 0.8 * _histDataStatus.minValue; v1 < 2 * _histDataStatus.maxValue; v1 += _histDataStatus.maxValue / 5)
                {
                    for (double v2 = 0.8 * _histDataStatus.minValue; v2 < 2 * _histDataStatus.maxValue; v2 += _histDataStatus.maxValue / 5)
                    {
                        TimePoint p1, p2;

                        p1.Day = getFirstDay(0);
                        p1.Value = v1;
                        p2.Day = getLastDay(0);
                        p2.Value = v2;

                        TrendParams params1 = getTrendParamsForPoints(p1, p2);
                        if (params1 != null)
                        {
                            double val1 = getSumRelDiff(params1);
                            if (val1 <= minSigma || minSigma == -100)
                            {
                                minSigma = val1;
                                minSigmaParams = params1;
                                if (val1 == 0)
                                    break;
                            }
                        }
                    }
                }
            } //try all possibilities
            if (minSigmaParams != null)
            {
                _params = minSigmaParams;
                _params.sigma = minSigma;
            }

            return (minSigmaParams != null);
        } //retrieveTrendParams

        #endregion

        /// <summary>
        /// Uses the parameters stored by retrieveTrendParams.
        /// </summary>
        virtual public double getPredictedValue(DateTime day)
        {
            return getPredictedValue(_params, day);
        } // getPredictedValue

        #region Fill new data

        /// <summary>
        /// Sums squared relative errors over rows dated on or after the first valid day. Each error
        /// is divided by the actual value, or by the prediction when the actual is 0; when both are
        /// 0 the error is 0. For example, actual 10 and predicted 12 adds 0.04.
        /// </summary>
        virtual public double getSumRelDiff(TrendParams aParams)
        {
            double sum = 0;
            double datVal = 0;
            double predVal = 0;
            DateTime d;
            double diff, absDatVal;
            foreach (DataRow row in _histData.Rows)
            {
                datVal = Func.asFloat(row[_field]) / _histDataStatus.daysInResPeriod;
                d = Func.asDate(row[_dateField]);
                if (d.CompareTo(DateTime.MinValue) > 0 && d.CompareTo(_histDataStatus.firstValidDay) >= 0)
                {
                    predVal = getPredictedValue(aParams, d);
                    diff = Math.Abs(datVal - predVal);
                    absDatVal = Math.Abs(datVal);
                    if (absDatVal == 0) absDatVal = Math.Abs(predVal);
                    if (absDatVal != 0) diff /= absDatVal;
                    sum += diff * diff;
                }
            }
            return sum;
        } //getSumRelDiff

        /// <summary>
        /// Adds one row per step of daysInPeriod, from StartDate up to but not including EndDate.
        /// Each value is the per-day prediction at the step start times the step length, so 3 per
        /// day with 7-day steps writes 21. Rows are accepted so they don't show as added.
        /// </summary>
        virtual public void fillNewTimeTable(ref DataTable table, string dateField, string valueField, int daysInPeriod, Period forPeriod)
        {
            for (DateTime dt = forPeriod.StartDate; dt < forPeriod.EndDate; dt = dt.AddDays(daysInPeriod))
            {
                double val = getPredictedValue(dt) * daysInPeriod;
                DataRow row = table.NewRow();
                row[dateField] = dt;
                row[valueField] = val;
                table.Rows.Add(row);
                row.AcceptChanges();
            }
        } //fillNewTimeTable

        /// <summary>
        /// Overwrites valueField in every row with the prediction for that row's date. The value is
        /// scaled by the period length of the first row's IDPeriod and rounded to one decimal. The
        /// table needs at least one row and an IDPeriod column.
        /// </summary>
        virtual public void updateTimeTable(ref DataTable table, string valueField, string dateField)
        {
            int idPeriod = Func.asInteger(table.Rows[0]["IDPeriod"]);
            int daysInPeriod = getDaysInResPeriod(idPeriod);
            DateTime day;
            double val;
            foreach (DataRow row in table.Rows)
            {
                day = Func.asDate(row[dateField]);
                val = getPredictedValue(day) * daysInPeriod;
                val = Math.Round(val * 10) / 10;
                row[valueField] = val;
                row.AcceptChanges();
            }
        } //updateTimeTable

        #endregion

        #region Properties

        /// <summary>
        /// Reads the params object, so it only holds a score after a successful
        /// retrieveTrendParams.
        /// </summary>
        public double Sigma { get { return _params.sigma; } }
        public bool NegativesEnabled
        {
            get { return _negativesEnabled; }
            set { _negativesEnabled = value; }
        }

        public bool HasIntegral { get { return getHasIntegral(); } }


        public string Name 
        { 
            get { return _name; } 
        }

        public int UsedValuesCount
        {
            get { return (_histDataStatus == null) ? 0 : _histDataStatus.usedValuesCount; }
        }

        /// <summary>
        /// Takes the root of the summed squared relative error as a percentage and divides it by
        /// the number of used values. It is 1000 without a data status and 100 with at most one
        /// value. For example, Sigma 0.04 over 10 values gives 100*0.2/10 = 2.
        /// </summary>
        public double AvgRelDifference
        {
            get
            {
                if (_histDataStatus == null) return 1000;
                if (_histDataStatus.usedValuesCount > 1)
                {
                    return 100 * Math.Sqrt(Sigma) / _histDataStatus.usedValuesCount;
                }
                else
                {
                    return 100;
                }
            }
        }

        public TrendParams Params
        {
            get { return _params; }
        }

        public string FailReason
        {
            get { return _failReason; }
        }

        /// <summary>
        /// Must be set before retrieveTrendParams. Predictions.getBestTrend shares one instance
        /// among all three trends.
        /// </summary>
        public DataStatus HistDataStatus
        {
            get{return _histDataStatus;}
            set{_histDataStatus = value;}
        }

        #endregion

    }

    /// <summary>
    /// Fits y = a*x + b, with x counting days from the params' firstDay.
    /// </summary>
    class LinearTrend : Trend
    {
        public LinearTrend(Period histPeriod, DataTable histData, string field)
            : base(histPeriod, histData, field)
        {
            _params = new TrendParams(2);
            _name = "linear";
        }

        /// <summary>
        /// Uses only the first and last of the days, taking the slope as the change in per-day
        /// value per day. For example, 10 on the first day and 40 thirty days later give a = 1 and
        /// b = 10. Fewer than two days throws.
        /// </summary>
        protected override TrendParams getTrendParamsForDays(DateTime[] days)
        {
            if (days == null || days.Length < 2)
                throw new Exception("At least two days required for trend calculation");

            int di = days.Length - 1;
            DateTime firstDay = days[0];
            DateTime lastDay = days[di];

            double directiveCoefficient, freeMember;
            double xA, xB, yA, yB;

            TimeSpan ts = lastDay - firstDay;
            xA = 0;
            xB = ts.Days;
            yA = getHistValue(firstDay);
            yB = getHistValue(lastDay);
             
            directiveCoefficient = (yB - yA) / (xB - xA);
            freeMember = yA - directiveCoefficient * xA;
            TrendParams tp = new TrendParams( _params.count);
            tp.firstDay = firstDay;
            tp.arr[0] = directiveCoefficient;
            tp.arr[1] = freeMember;
            return tp;
        } //getTrendParamsForDays

        /// <summary>
        /// Same fit from explicit values, anchored at point1's day.
        /// </summary>
        protected override TrendParams getTrendParamsForPoints(TimePoint point1, TimePoint point2)
        {
            double directiveCoefficient, freeMember;
            double xA, xB, yA, yB;

            TimeSpan ts = point2.Day - point1.Day;
            xA = 0;
            xB = ts.Days;
            yA = point1.Value;
            yB = point2.Value;

            directiveCoefficient = (yB - yA) / (xB - xA);
            freeMember = yA - directiveCoefficient * xA;
            TrendParams tp = new TrendParams(_params.count);
            tp.firstDay = point1.Day;
            tp.arr[0] = directiveCoefficient;
            tp.arr[1] = freeMember;
            return tp;
        } //getTrendParamsForPoints

        protected override bool getHasIntegral()
        {
            return true;
        } //getHasIntegral

        /// <summary>
        /// Integrates a*x + b between the two days using a/2*x^2 + b*x, with x counted from
        /// firstDay. With negatives disabled, a range entirely below zero gives 0 and a range
        /// crossing zero is cut at the root. For example, a = 1 and b = 10 from x 0 to 10 give 50 +
        /// 100 = 150.
        /// </summary>
        public override double getIntegral(DateTime day1, DateTime day2)
        {
            double directiveCoefficient = _params.arr[0];
            double freeMember = _params.arr[1];
            TimeSpan ts = day1 - _params.firstDay;
            double x1 = ts.Days;
            ts = day2 - _params.firstDay;
            double x2 = ts.Days;
            double res1, res2;


            double predVal1, predVal2;
            double xNeg;
            if (!_negativesEnabled)
            {
                predVal1 = directiveCoefficient * x1 + freeMember;
                predVal2 = directiveCoefficient * x2 + freeMember;
                if (predVal1 < 0 && predVal2 < 0) return 0;
                if ((predVal1 < 0 && predVal2 > 0)
                    || (predVal1 > 0 && predVal2 < 0))//find x for y = 0
                {
                    xNeg = -freeMember / directiveCoefficient;
                    if (predVal1 < 0) x1 = xNeg;
                    else x2 = xNeg;
                }
            }
            res1 = directiveCoefficient / 2 * x1 * x1 + freeMember * x1;
            res2 = directiveCoefficient / 2 * x2 * x2 + freeMember * x2;
            return res2 - res1;
        } //getIntegral

        /// <summary>
        /// Linear value at whole days from firstDay, clipped at 0 unless negatives are enabled. A
        /// MinValue date gives 0.
        /// </summary>
        override public double getPredictedValue(TrendParams aParams, DateTime day)
        {
            if (day.CompareTo(DateTime.MinValue) == 0) return 0;
            TimeSpan ts = day - aParams.firstDay;
            int x = ts.Days;
            double directiveCoefficient = aParams.arr[0];
            double freeMember = aParams.arr[1];

            double res = directiveCoefficient * x + freeMember;
            if (!_negativesEnabled && res < 0) res = 0;

            return res;
        } //getPredictedValue
    } //LinearTrend

    /// <summary>
    /// Fits y = b*c^x, with arr[0] the base c and arr[1] the factor b.
    /// </summary>
    class ExpTrend : Trend
    {
        public ExpTrend(Period histPeriod, DataTable histData, string field)
            : base(histPeriod, histData, field)
        {
            _params = new TrendParams(2);
            _name = "exponencial";
        }

        /// <summary>
        /// Walks the last day back up to five days while its value is 0, and returns null if it
        /// stays 0. The start value is read one day after the first day, so it sits at x = 1. With
        /// yA at x = 1 and yB at x = xB, c = (yB/yA)^(1/(xB-1)) and b = yA/c. For example, yA 10,
        /// yB 40 and xB 3 give c = 2 and b = 5.
        /// </summary>
        protected override TrendParams getTrendParamsForDays(DateTime[] days)
        {
            if (days == null || days.Length < 2)
                throw new Exception("At least two days required for trend calculation");

            int di = days.Length - 1;
            DateTime firstDay = days[0];
            DateTime lastDay = days[di];

            double directiveCoefficient, freeMember;
            double xA, xB, yA, yB;

            yB = getHistValue(lastDay);
            int shiftDay = 0;
            while (yB == 0 && shiftDay < 5)
            {
                lastDay = lastDay.AddDays(-1);
                yB = getHistValue(lastDay);
                shiftDay++;
            }
            if (yB == 0) return null;
            TimeSpan ts = lastDay - firstDay;
            xA = 1;
            xB = ts.Days;
            yA = getHistValue(firstDay.AddDays(1));

            double A, B;
            A = Math.Pow(yA, (xB / (xB - 1)));
            B = Math.Pow(yB, (1 / (xB - 1)));
            freeMember = A / B;
            directiveCoefficient = yA / freeMember;
            TrendParams tp = new TrendParams(_params.count);
            tp.firstDay = firstDay;
            tp.arr[0] = directiveCoefficient;
            tp.arr[1] = freeMember;
            return tp;
        } //getTrendParamsForDays

        /// <summary>
        /// Same closed-form solution as getTrendParamsForDays, using the given values. A zero end
        /// value sets LastValueIsZero and returns null.
        /// </summary>
        protected override TrendParams getTrendParamsForPoints(TimePoint point1, TimePoint point2)
        {
            double yB = point2.Value;
            if (yB == 0)
            {
                _failReason = "LastValueIsZero";
                return null;
            }

            double directiveCoefficient, freeMember;
            double xA, xB, yA;

            TimeSpan ts = point2.Day - point1.Day;
            xA = 0;
            xB = ts.Days;
            yA = point1.Value;

            double A, B;
            A = Math.Pow(yA, (xB / (xB - 1)));
            B = Math.Pow(yB, (1 / (xB - 1)));
            freeMember = A / B;
            directiveCoefficient = yA / freeMember;
            TrendParams tp = new TrendParams(_params.count);
            tp.firstDay = point1.Day;
            tp.arr[0] = directiveCoefficient;
            tp.arr[1] = freeMember;
            return tp;
        } //getTrendParamsForPoints

        /// <summary>
        /// Computes b * c^x with x in whole days from firstDay, clipped at 0 unless negatives are
        /// enabled.
        /// </summary>
        override public double getPredictedValue(TrendParams aParams, DateTime day)
        {
            if (day.CompareTo(DateTime.MinValue) == 0) return 0;
            TimeSpan ts = day - aParams.firstDay;
            int x = ts.Days;
            double res;
            double xd = x;
            double directiveCoefficient = aParams.arr[0];
            double freeMember = aParams.arr[1];
            res = freeMember * Math.Pow(directiveCoefficient, xd);
            if (!_negativesEnabled && res < 0) res = 0;
            return res;
        } //getPredictedValue
    } //ExpTrend

    /// <summary>
    /// Fits y = S*(1 - e^(-alpha*x)), which rises toward the saturation value S; arr[0] is alpha
    /// and arr[1] is S.
    /// </summary>
    class SaturationTrend : Trend
    {
        public SaturationTrend(Period histPeriod, DataTable histData, string field)
            : base(histPeriod, histData, field)
        {
            _params = new TrendParams(2);
            _name = "saturation";
        }

        /// <summary>
        /// Zero when S passes through y1 at x1 and y2 at x2. From y1 = S*(1 - e^(-alpha*x1)) it
        /// follows that S - S*(1 - y1/S)^(x2/x1) equals y2.
        /// </summary>
        private double getEquationRes(double value, double x1, double x2, double y1, double y2)
        {
            double x = value;
            return x - x * Math.Pow(1 - y1 / x, x2 / x1) - y2;
        } //getEquationRes

        /// <summary>
        /// Bisection for S, starting from the bracket y2 to 20*y2 and widening the upper end once
        /// to 200*y2. If the signs still don't differ, it throws SolvingException. It stops at an
        /// exact zero or a residual below 0.1, and throws after more than 100 halvings.
        /// </summary>
        private double findSaturationValue(double x1, double x2, double y1, double y2)
        {
            double epsilon = 100;
            double eps2 = 0.1;

            double p1 = y2;
            double p2 = 20 * y2;
             
            double val1 = 0;
            double val2 = 0;
            val1 = getEquationRes(p1, x1, x2, y1, y2);
            val2 = getEquationRes(p2, x1, x2, y1, y2);
            if ((val1 > 0 && val2 > 0) || (val1 < 0 && val2 < 0))
            {
                p2 *= 10;
                val1 = getEquationRes(p1, x1, x2, y1, y2);
                val2 = getEquationRes(p2, x1, x2, y1, y2);
            }
            if ((val1>0 && val2>0) || (val1<0 && val2<0)) 
                throw new SolvingException();
            int iCount = 0;
            while (true)
            {
                val1 = getEquationRes(p1, x1, x2, y1, y2);
                val2 = getEquationRes(p2, x1, x2, y1, y2);
                if (val1 == 0) return p1;
                if (val2 == 0) return p2;
                double pp = (p1 + p2) / 2;
                double valpp = getEquationRes(pp, x1, x2, y1, y2);
                if (valpp == 0) return pp;
                if (Math.Abs(valpp) < eps2) return pp;

                // Keeps the half whose ends have opposite signs.
                if (val1 * valpp > 0) p1 = pp;
                else p2 = pp;

                iCount++;
                if (iCount > 100) throw new SolvingException();
            }
        } //findSaturationValue

        /// <summary>
        /// Treats the first day as x = 1 and the last as the day count between them. A zero end
        /// value or a failed solve returns null with a fail reason. alpha then follows from the
        /// first point as -ln(1 - y1/S) / x1.
        /// </summary>
        protected override TrendParams getTrendParamsForDays(DateTime[] days)
        {
            if (days == null || days.Length < 2)
                throw new Exception("At least two days required for trend calculation");

            int di;
            DateTime firstDay, lastDay;
            double alpha, saturationValue;
            double x1, x2, y1, y2;

            try
            {
                di = days.Length - 1;
                firstDay = days[0];
                lastDay = days[di];

                TimeSpan ts = lastDay - firstDay;
                x1 = 1;
                x2 = ts.Days;
                y1 = getHistValue(firstDay);
                y2 = getHistValue(lastDay);
                if (y2 == 0)
                {
                    _failReason = "LastValueIsZero";
                    return null;
                }
                saturationValue = findSaturationValue(x1, x2, y1, y2);
                alpha = -Math.Log(1 - y1 / saturationValue) / x1;
                TrendParams tp = new TrendParams(_params.count);
                tp.firstDay = firstDay;
                tp.arr[0] = alpha;
                tp.arr[1] = saturationValue;
                return tp;
            }
            catch (SolvingException)
            {
                _failReason = "ErrorFindingParameters";
                return null;
            }
        } //getTrendParamsForDays

        /// <summary>
        /// Same as getTrendParamsForDays with explicit values, except that a zero end value returns
        /// null without setting a fail reason.
        /// </summary>
        protected override TrendParams getTrendParamsForPoints(TimePoint point1, TimePoint point2)
        {
            double alpha, saturationValue;
            double x1, x2, y1, y2;
            try
            {

                TimeSpan ts = point2.Day - point1.Day;
                x1 = 1;
                x2 = ts.Days;
                y1 = point1.Value;
                y2 = point2.Value;
                if (y2 == 0) return null;
                saturationValue = findSaturationValue(x1, x2, y1, y2);
                alpha = -Math.Log(1 - y1 / saturationValue) / x1;
                TrendParams tp = new TrendParams(_params.count);
                tp.firstDay = point1.Day;
                tp.arr[0] = alpha;
                tp.arr[1] = saturationValue;
                return tp;
            }
            catch (SolvingException)
            {
                _failReason = "ErrorSolvingParameters";
                return null;
            }
        } //getTrendParamsForPoints

        override public double getPredictedValue(TrendParams aParams, DateTime day)
        {
            if (day.CompareTo(DateTime.MinValue) == 0) return 0;
            TimeSpan ts = day - aParams.firstDay;
            int x = ts.Days;
            double res;
            double xd = x;
            double alpha = aParams.arr[0];
            double saturationValue = aParams.arr[1];
            res = saturationValue * (1 - Math.Pow(Math.E, -(alpha * xd)));
            if (!_negativesEnabled && res < 0) res = 0;
            return res;
        } //getPredictedValue
    } //SaturationTrend

    /// <summary>
    /// Wraps a DataSet holding a main table and a history table, and answers prediction requests
    /// per value field, optionally filtered to one IDItem.
    /// </summary>
    public class Predictions
    {
        private DataSet _ds;
        private DataTable _mainTable;
        private DataTable _histTable;
        private Period _histPeriod;
        private Period _period;
        private string _dateField;
        /// <summary>
        /// Holds a PredictionStatus per value field, filled by getBestTrend.
        /// </summary>
        private Hashtable _status;
        private bool _negativesEnabled = false;
        /// <summary>
        /// Stays true once any field gets a valid status.
        /// </summary>
        private bool _hasPrediction = false;

        public Predictions(DataSet ds, int mainTableIndex, int histTableIndex, Period histPeriod, Period forPeriod, string dateField)
        {
            _ds = ds;
            _mainTable = _ds.Tables[mainTableIndex];
            _histTable = _ds.Tables[histTableIndex];
            _histPeriod = histPeriod;
            _period = forPeriod;
            _dateField = dateField;
            _status = new Hashtable();
        } //ctor

        /// <summary>
        /// Returns the first non-null IDPeriod in the history, or -1, which getDaysInResPeriod maps
        /// to 30 days.
        /// </summary>
        private int getResIDPeriod()
        {
            for (int i = 0; i < _histTable.Rows.Count; i++)
            {
                Object val = _histTable.Rows[i]["IDPeriod"];
                if (val.GetType() != typeof(DBNull) && val != null)
                {
                    return Func.asInteger(val);
                }
            }
            return -1;
        } //getResIDPeriod

        private int getDaysInResPeriod(int IDPeriod)
        {
            switch (IDPeriod)
            {
                case 0: return 1;
                case 1: return 7;
                case 2: return 10;
                default: return 30;
            }
        } //getDaysInResPeriod


        #region Scanning the historic data

        /// <summary>
        /// Makes one pass over rows with a valid date, finding the first positive per-day value and
        /// from there on counting used and non-zero values, sum, min and max. Leading zero rows are
        /// not counted. For example, per-day values 0, 0, 4, 0, 6 give firstDayIndex 2,
        /// usedValuesCount 3, two non-zero values, sum 10, min 0 and max 6.
        /// </summary>
        internal DataStatus scanData(string valueField)
        {
            DataStatus res = new DataStatus();
            int idPeriod = getResIDPeriod();
            res.daysInResPeriod = getDaysInResPeriod(idPeriod);
            res.firstDayIndex = -1;
            res.sum = 0;
            int dayIndex = 0;
            double val;
            DateTime day;
            foreach (DataRow row in _histTable.Rows)
            {
                val = Func.asFloat(row[valueField]) / res.daysInResPeriod;
                day = Func.asDate(row[_dateField]);
                if (day.CompareTo(DateTime.MinValue) > 0)
                {
                    if (res.firstDayIndex == -1 && val > 0)
                    {
                        res.firstDayIndex = dayIndex;
                        res.firstValidDay = day;
                        res.minValue = val;
                        res.maxValue = val;
                    }
                    // Only rows from the first positive value onward add to sum and count.
                    if (res.firstDayIndex != -1 && dayIndex >= res.firstDayIndex)
                    {
                        res.sum += val;
                        res.usedValuesCount++;
                        if (val > 0)
                        {
                            res.nonZeroValuesCount++;
                        }
                        if (val < res.minValue) res.minValue = val;
                        if (val > res.maxValue) res.maxValue = val;
                    }
                    dayIndex++;
                }
            }

            return res;
        } //scanData

        /// <summary>
        /// Fits all three trends on the same data status and keeps the one with the lowest Sigma.
        /// Ties keep the earlier trend, so linear wins over exponential, and exponential over
        /// saturation. When none fit, the status carries the reason from the last trend that
        /// failed.
        /// </summary>
        internal Trend getBestTrend(string valueField)
        {
            PredictionStatus status = new PredictionStatus();
            string failReason = "";
            double minSigma = -100;
            Trend bestTrend = null;
            Trend[] trends = new Trend[3];
            DataStatus histDataStatus;
            histDataStatus = scanData(valueField);

            trends[0] = new LinearTrend(_histPeriod, _histTable, valueField);
            trends[1] = new ExpTrend(_histPeriod, _histTable, valueField);
            trends[2] = new SaturationTrend(_histPeriod, _histTable, valueField);


            for (int i = 0; i < 3; i++)
            {
                Trend trend = trends[i];
                trend.NegativesEnabled = _negativesEnabled;
                trend.HistDataStatus = histDataStatus;
                if (trend.retrieveTrendParams())
                {
                    if ((trend.Sigma < minSigma) || (minSigma == -100))
                    {
                        bestTrend = trend;
                        minSigma = trend.Sigma;
                    }
                }
                else
                {
                    failReason = trend.FailReason;
                }
            }
            if (bestTrend != null)
            {
                status.TrendName = bestTrend.Name;
                status.AvgRelDifference = bestTrend.AvgRelDifference;
                status.UsedValuesCount = bestTrend.UsedValuesCount;
                status.Params = bestTrend.Params;
                status.PrevAvg = histDataStatus.avg;

                // The best trend is returned even when its status is not valid; only HasPrediction
                // and the status record reflect validity.
                if (status.isValid) {
                    _hasPrediction = true;
                }
                else {
                    if (status.AvgRelDifference > 50) {
                        status.FailReason = "TooBigDifference";
                    }
                }
            }
            else
            {
                status.FailReason = failReason;
            }
            // A field evaluated again replaces its earlier status.
            _status[valueField] = status;
            return bestTrend;
        } //getBestTrend

        /// <summary>
        /// The trends read _histTable.Rows, so with a DefaultView filter set they get a copy
        /// holding only the filtered rows.
        /// </summary>
        private Trend getBestTrendForView(string valueField)
        {
            if (string.IsNullOrEmpty(_histTable.DefaultView.RowFilter))
                return getBestTrend(valueField);
            DataTable histTable = _histTable;
            _histTable = histTable.DefaultView.ToTable();
            try
            {
                return getBestTrend(valueField);
            }
            finally
            {
                _histTable = histTable;
            }
        }

        #endregion

        #region buildPredictedTable and fill predicted values

        /// <summary>
        /// Filters the history by IDItem when forID is positive, fits the best trend, and returns a
        /// new table of predicted values per step, or null when no trend fits.
        /// </summary>
        public DataTable buildPredictedTable(int forID, string valueField, int daysInPeriod, Period forPeriod) {
            return buildPredictedTable(null, forID, valueField, daysInPeriod, forPeriod);
        }

        /// <summary>
        /// When forTrend is given, fitting is skipped and only the filter is set before the table
        /// is built.
        /// </summary>
        internal DataTable buildPredictedTable(Trend forTrend, int forID, string valueField, int daysInPeriod, Period forPeriod)
        {
            if (forID > 0)
            {
                // The filter stays set on the history's DefaultView after the call.
                _histTable.DefaultView.RowFilter = "IDItem=" + forID;
            }
            else
            {
                _histTable.DefaultView.RowFilter = "";
            }

            Trend bestTrend;
            if (forTrend == null)
            {
                bestTrend = getBestTrendForView(valueField);
            }
            else
            {
                bestTrend = forTrend;
            }

            if (bestTrend != null)
            {
                DataTable resTable = new DataTable("predicted-"+valueField);
                resTable.Columns.Add(_dateField, typeof(DateTime));
                resTable.Columns.Add(valueField, typeof(double));

                bestTrend.fillNewTimeTable(ref resTable, _dateField, valueField, daysInPeriod, forPeriod);

                return resTable;
            }
            else return null;
        } //buildPredictedTable

        public double getSumOfTimeTable(DataTable table, string valueField)
        {
            double sum = 0;
            double val;
            foreach (DataRow row in table.Rows)
            {
                val = Func.asFloat(row[valueField]);
                sum += val;
            }
            return sum;
        } //getSumOfTimeTable

        /// <summary>
        /// Integrates linear trends over the period. Other trends are summed from a day-stepped
        /// table, whose step is the period's approximate day count, divided by 6 when above 7 (so
        /// 30 becomes 5). Returns -1 when no trend fits.
        /// </summary>
        public double getSumPredictedValue(int ID, string valueField, Period forPeriod)
        {
            int daysInPeriod = Period.getApproxDaysCount(forPeriod.Type);
            if (daysInPeriod > 7) daysInPeriod /= 6;

            if (ID > 0)
            {
                _histTable.DefaultView.RowFilter = "IDItem=" + ID;
            }
            else
            {
                _histTable.DefaultView.RowFilter = "";
            }

            Trend bestTrend = getBestTrendForView(valueField);
            if (bestTrend != null && bestTrend.HasIntegral)
                return bestTrend.getIntegral(forPeriod.StartDate, forPeriod.EndDate);
            else
                if (bestTrend == null)
                {
                    //status is invalid
                    return -1;
                }
                else
                { //approx by day
                    DataTable table = buildPredictedTable(bestTrend, ID, valueField, daysInPeriod, forPeriod);
                    if (table != null)
                    {
                        return getSumOfTimeTable(table, valueField);
                    }
                    else
                    {
                        return -1;
                    }
                }
        } //getSumPredictedValue

        // returns true if somehow predicted
        public bool fillPredictedValuesToTable(string dateField, string valueField, string targetField, DataTable toTable)
        {
            // Fits on all of _histTable's rows rather than its DefaultView, then writes
            // predictions into targetField of toTable, adding that column as double when it is
            // absent.
            Trend bestTrend = getBestTrend(valueField);
            if (bestTrend != null)
            {
                int ci = toTable.Columns.IndexOf(targetField);
                if (ci == -1)
                {
                    toTable.Columns.Add(targetField, typeof(double));
                }
                bestTrend.updateTimeTable(ref toTable, targetField, dateField);
                return true;
            }
            return false;
        } // fillPredictedValuesToTable
        #endregion

        public bool NegativesEnabled
        {
            get { return _negativesEnabled; }
            set { _negativesEnabled = value; }
        }

        public bool HasPrediction
        {
            get{return _hasPrediction;}
        }

        /// <summary>
        /// Null when the field was never evaluated.
        /// </summary>
        public PredictionStatus getStatus(string valueField) {
            return (PredictionStatus)_status[valueField];
        }
    }

}
