/*
 * Holds the current state of one report: selection, sorting, period, date range, paging and view
 * type, seeded from a DefReportSetting. loadFromDb copies the stored definition, then setDefValues
 * applies overrides chosen by the Selection suffix (bydays, byweeks, byweekdays). ByTime,
 * MinDaysCount, IDLevelEnabled, IDItemEnabled and ResIDPeriod re-test Selection's prefix or suffix
 * on every read. SelIDPeriod classifies the StartDate to EndDate range, and Options forwards to
 * the definition's options.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Statistics
{
    public class ReportSetting
    {        
        /// <summary>
        /// These defaults hold until loadFromDb succeeds and replaces them.
        /// </summary>
        public string Sorting = "VisitsCount";
        public PeriodTypeEnum IDPeriod = PeriodTypeEnum.Week;
        public bool SortDescending = true;
        public string Selection = "levelvisits";
        public string Grouping = "";
        public bool CompareWithPrevious = false;
        public bool ShowPrediction = true;
        public bool NonZeroItemsOnly = false;

        public DateTime StartDate;
        public DateTime EndDate;

        public PreviousPeriodEnum PreviousPeriod = PreviousPeriodEnum.Nearest;

        public PeriodTypeEnum SelIDPeriod
        {
            get
            {
                return getSelPeriodType();
            }
        
        }

        public DefReportSetting DefSetting; 

        public ReportOptions Options
        {
            get
            {
                return DefSetting.Options;
            }
        }

        public int PageLen=20;
        public int CurrentPage=1;
        public int CurrentLevel = 0;


        public string[] Fields;

        public int SelectedItemID=0;
        
        public string DefGrouping="";
        public PeriodTypeEnum ResIDPeriod
        {
            get
            {
                return getResIDPeriod();
            }
        }

        public ReportViewEnum CurrentViewType = ReportViewEnum.table;
        public NorteMex.ChartStyle ChartType;

        public bool ByTime
        {
            get
            {
                return getIsByTime();
            }
        }
        

        public int MinDaysCount
        {
            get
            {
                return getMinDaysCount();
            }
        }

        public bool IDLevelEnabled
        {
            get
            {
                return getIDLevelEnabled();
            }
        }

        public bool IDItemEnabled
        {
            get
            {
                return getIDItemEnabled();
            }
        }

        public bool LabelsVisible = true;

        public string Domain = "";

        public ReportSetting()
        {
            DefSetting = new DefReportSetting();
        }

        /// <summary>
        /// A period suffix on Selection decides first, e.g. "levelvisitsbyweeks" gives Week
        /// whatever the dates; without one, the date-based SelIDPeriod is used.
        /// </summary>
        private PeriodTypeEnum getResIDPeriod()
        {
 

            //hotfix - pri zobrazeni backlinks se z nejakeho duvodu zobrazuje result timeperiod v Sel timeperiodu
            if (Selection.ToLower().EndsWith("byweeks"))
            {
                return PeriodTypeEnum.Week;
            }
            else
            if (Selection.ToLower().EndsWith("bydays"))
            {
                return PeriodTypeEnum.Day;
            }
            else
            if (Selection.ToLower().EndsWith("bymonths"))
            {
                return PeriodTypeEnum.Month;
            }
            else return SelIDPeriod;
        }

        /// <summary>
        /// "levelvisits" gives true, but "levelvisitsbydays" gives false because it is a by-time
        /// selection.
        /// </summary>
        private bool getIDLevelEnabled()
        {
            return ((Selection.ToLower().StartsWith("level")||Selection.ToLower().StartsWith("department")) && (!ByTime));
        }

        private bool getIDItemEnabled()
        {
            return (Selection.ToLower().StartsWith("product"));
        }

        /// <summary>
        /// Weekly suffixes give 7 and daily ones give 1. Monthly selections count as by-time but
        /// still give -1, as do all other selections.
        /// </summary>
        private int getMinDaysCount()
        {
            if (ByTime)
            {
                if (Selection.ToLower().EndsWith("byweek")) return 7;
                if (Selection.ToLower().EndsWith("byweeks")) return 7;
                if (Selection.ToLower().EndsWith("bydays")) return 1;
                if (Selection.ToLower().EndsWith("byday")) return 1;
            }
            return -1;
        }

        /// <summary>
        /// "byweekdays" matches none of these suffixes, so grouping by weekday is not treated as
        /// by-time.
        /// </summary>
        private bool getIsByTime()
        {
            if (Selection.ToLower().EndsWith("byweek")) return true;
            if (Selection.ToLower().EndsWith("byweeks")) return true;
            if (Selection.ToLower().EndsWith("bydays")) return true;
            if (Selection.ToLower().EndsWith("byday")) return true;
            if (Selection.ToLower().EndsWith("bymonths")) return true;
            return false;
        }
        
        /// <summary>
        /// Tests run in order, and DateTime equality includes the time of day. For example, 1 Mar
        /// to 31 Mar gives Month, while 1 Jan to 31 Dec passes the Day==1 test but fails the month
        /// end, so it falls through to Year. A seven-day range counts as Week only if
        /// MyCal.isWeekStart accepts its start.
        /// </summary>
        private PeriodTypeEnum getSelPeriodType()
        {
            if (StartDate==EndDate)
            {
                return PeriodTypeEnum.Day;
            }
            else
            if ((MyCal.isWeekStart(StartDate)) && (StartDate.AddDays(6)==EndDate))
            {
                return PeriodTypeEnum.Week;
            }
            else
            if ((StartDate.Day==1) && (StartDate.AddMonths(1).AddDays(-1)==EndDate))
            {
                return PeriodTypeEnum.Month;
            }
            else
            if ((StartDate.DayOfYear==1) && (StartDate.AddYears(1).AddDays(-1)==EndDate))
            {
                return PeriodTypeEnum.Year;
            }

            
            
            return PeriodTypeEnum.Custom;
        }

        /// <summary>
        /// Returns, with its casing kept, the first entry of Fields that is one of five known
        /// measure columns, or "" if none is; Fields must be non-null.
        /// </summary>
        private string getDefChartField()
        {
            foreach (string s in Fields)
            { 
                switch (s.ToLower())
                {
                    case "visitscount":
                        return s;
                    case "orderscount":
                        return s;
                    case "ordersprice":
                        return s;
                    case "regvisitscount":
                        return s;
                    case "emailscount":
                        return s;

                }
            }
            return "";
        }

        /// <summary>
        /// Sorting by one of these five columns charts the default measure from getDefChartField
        /// instead; any other sort column is charted directly.
        /// </summary>
        public string getChartColName()
        {
            string sortStr = Sorting.ToLower();
            if ((sortStr == "date1") || (sortStr == "name") || (sortStr == "iditem") || (sortStr == "intidproduct") || (sortStr == "mailingname"))
            {
                return getDefChartField();
            }
            else return Sorting;
        }

        /// <summary>
        /// Runs after loadFromDb has copied Sorting and SortDescending, so the bydays and byweeks
        /// suffixes override the stored sort order.
        /// </summary>
        private void setDefValues()
        {
            if (Selection.ToLower().EndsWith("bydays"))
            {
                Sorting = "Date1";
                IDPeriod = PeriodTypeEnum.Day;
                SortDescending = false;
                PageLen = 31;


            }
            if (Selection.ToLower().EndsWith("byweekdays"))
            {
                DefGrouping = "DatePart(weekday, DateStart)";
            }
            if (Selection.ToLower().EndsWith("byweeks"))
            {
                IDPeriod = PeriodTypeEnum.Week;
                Sorting = "Date1";                
                SortDescending = false;
            }

            CurrentViewType = DefSetting.viewType;
            // DefChartType reads PossibleCharts, so the options must already be loaded, which
            // DefSetting.loadFromDb does.
            ChartType = DefSetting.Options.DefChartType;   
            
            // Arrays are reference types, so this shares one array with DefSetting rather than
            // copying it.
            Fields = DefSetting.Fields;
        }

        /// <summary>
        /// On failure nothing is copied and the current values stay as they were.
        /// </summary>
        public bool loadFromDb(DBEngine DBEngine, string View, string ReportName)
        {
            if (DefSetting.loadFromDb(DBEngine, View, ReportName))
            {
                Selection = DefSetting.Selection;
                Sorting = DefSetting.Sorting;
                SortDescending = DefSetting.SortDescending;
                CompareWithPrevious = DefSetting.CompareWithPrevious;
                ShowPrediction = DefSetting.ShowPrediction;
                NonZeroItemsOnly=Func.asBool(Options.get("NonZeroItemsOnly"));
                setDefValues();
                return true;
            }
            else
            {
                return false;
            }

        }

        private string getDefDetailReportName()
        {
            string relation = Selection.ToLower();
            switch (relation)
            {
                case "departmentvisitsbylevels": return "levelvisitsbydays";
                case "levelvisitsbylevels": return "levelvisitsbydays";
                case "itemvisitsbyitems": return "itemvisitsbydays";
                case "referersbydomains": return "refsearchexpressionsfordomain";
                default:
                    return "";
            }
        }

        public string getDetailReportName()
        {

            string report = Options.getValue("DetailReport");
            if (string.IsNullOrEmpty(report))
            {
                //if selknow report name is unknown, it is necessary to set custom detail report
                //using OPTIONS table

                return string.Empty;
            }
            else
            {
                return report;
            }
        }

        public bool FieldExist(string fieldName)
        {
            // Case-insensitive test against this object's Fields, which setDefValues sets; it must
            // be non-null.
            foreach (string s in Fields)
            {
                if (s.ToLower()==fieldName.ToLower()) return true;
            }
            return false;
        }

        public bool ShowPeriodByResults
        {
            get
            {
                // A missing or empty option gives false; otherwise Functions.AsBool decides, so
                // "yes", "ano" or "1" enable it.
                if (Options != null)
                {
                    string value = Options.getValue("showperiodbyresults");
                    if (!string.IsNullOrEmpty(value))
                    {
                        return Functions.AsBool(value);
                    }
                }
                return false;
            }
        }
    }
}
