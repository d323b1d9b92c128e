/*
 * Holds the stored definition of one statistics report and loads it from STAT_View_Report for a
 * view and report name. If that lookup finds nothing, it falls back to the view named 'Default',
 * and then to rows with intIDView 1. After the main row is read and its reader closed, the
 * report's name/value options are loaded into Options by the report ID. ShowPrediction and
 * LevelType are then derived from those options. ReportSetting wraps one instance and copies its
 * values after a successful load.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;


namespace Quaretix.InShop.Modules.Statistics
{
    public class DefReportSetting
    {

        public string TitleID="";
        public string DescriptionID="";
        public string Grouping = "";
        public string ReportName;
        public string Selection;
        private int IDReport;
        public string Sorting;
        /// <summary>
        /// Stays 30 unless loadFromDb runs; a NULL or non-numeric MaxCount column also gives 30
        /// through the asInteger default.
        /// </summary>
        public int MaxCount = 30;
        public bool SortDescending;
        /// <summary>
        /// Filled from the integer asChart column by a plain cast, with no range check on the
        /// stored number.
        /// </summary>
        public ReportViewEnum viewType;
        public string[] Fields;
        public string[] TransFields;
        public ReportOptions Options;
        public bool ResetPeriod = true;
        public bool ResetLevel = true;
        public EnumLevelType LevelType = EnumLevelType.ROOT;
        public bool CompareWithPrevious = false; //compared with previous period
        public bool ShowPrediction = false;
        public bool ChangeViewEnabled = true;
        public bool Transpone = false;
        public bool DescriptionEnabled = true;

        public DefReportSetting()
        {
            // Created here so loadFromDb can fill it and ReportSetting.Options can return it even
            // before any load.
            Options = new ReportOptions();
        }

        /// <summary>
        /// Case-insensitive match, so "VisitsCount" finds "visitscount". Fields is null until
        /// loadFromDb succeeds, so call this only after a successful load.
        /// </summary>
        public bool ContainsField(string fieldName)
        {
            string cmpValue = fieldName.ToLower();
            foreach (string s in Fields)
            {
                if (s.ToLower() == cmpValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the DefaultLevel option case-insensitively; null, "root" and any unknown text all
        /// give ROOT.
        /// </summary>
        private EnumLevelType strToLevelType(string value)
        {
            if (value == null) return EnumLevelType.ROOT;
            else
            {
                switch (value.ToLower())
                {
                        case "category": 
                        return EnumLevelType.CATEGORY;
                    case "categorization":
                        return EnumLevelType.CATEGORIZATION;
                    case "root": 
                        return EnumLevelType.ROOT;
                    case "department": 
                        return EnumLevelType.DEPARTMENT;
                    default: 
                        return EnumLevelType.ROOT;
                }
            }
        }

        /// <summary>
        /// Returns true only when one of up to three queries yields a row; if several rows match,
        /// only the first is read.
        /// </summary>
        public bool loadFromDb(DBEngine DBEngine, string ViewName, string ReportName)
        {

            string sql = "Select STAT_View_Report.* from STAT_Views INNER JOIN " +
                        "STAT_View_Report ON STAT_View_Report.intIDView = STAT_Views.intIDView " +
                        "where (STAT_Views.ViewName='" + Func.StrToSql(ViewName) + "') and STAT_View_Report.ReportName='" + Func.StrToSql(ReportName) + "'"; ;
            SqlDataReader reader = DBEngine.ExecuteReader(System.Data.CommandType.Text, sql);
            // A null or empty reader moves on to the same report under the view named 'Default';
            // the empty reader is closed before being replaced.
            if ((reader == null) || (!reader.HasRows))
            {
                sql = "Select STAT_View_Report.* from STAT_Views INNER JOIN " +
                        "STAT_View_Report ON STAT_View_Report.intIDView = STAT_Views.intIDView " +
                        "where (STAT_Views.ViewName='Default') and STAT_View_Report.ReportName='" + Func.StrToSql(ReportName) + "'";
                if (reader != null) reader.Close();
                reader = DBEngine.ExecuteReader(System.Data.CommandType.Text, sql);
            }
            if ((reader == null) || (!reader.HasRows))
            {
                // Last fallback ignores view names and takes the report straight from intIDView 1.
                sql = "Select STAT_View_Report.* from STAT_View_Report where "+ 
                    "(intIDView = 1) and STAT_View_Report.ReportName='" + Func.StrToSql(ReportName) + "'";
                if (reader != null) reader.Close();
                reader = DBEngine.ExecuteReader(System.Data.CommandType.Text, sql);
            }

            // Reset first so a failed load leaves IDReport at 0.
            IDReport = 0;
            if (reader != null)
            {
                if (reader.HasRows)
                {
                    if (reader.Read())
                    {
                        //get report query
                        this.ReportName = ReportName;
                        IDReport = Func.asInteger(reader["intIDReport"]);

                        Selection = reader["Selection"].ToString();
                        TitleID = reader["TitleID"].ToString();
                        viewType = (ReportViewEnum)Func.asInteger(reader["asChart"]);
                        Sorting = reader["sorting"].ToString();
                        Grouping = reader["Grouping"].ToString();
                        MaxCount = Func.asInteger(reader["MaxCount"], 30);
                        SortDescending = Func.asBool(reader["descending"]);
                        CompareWithPrevious = Func.asBool(reader["compareWithPrev"]);
                        // Split on ';' without trimming, so "a;b;" gives three entries, the last
                        // empty, and an empty column gives one empty entry.
                        Fields = reader["fields"].ToString().Split(';');
                        ResetPeriod = Func.asBool(reader["ResetPeriod"]);
                        Transpone = Func.asBool(reader["Transpone"]);
                        // Unlike Fields, an empty or NULL TransFields column gives an empty array.
                        string strTransFields=Func.asString(reader["TransFields"]);
                        if (!string.IsNullOrEmpty(strTransFields))
                        {
                            TransFields = strTransFields.Split(';');
                        }
                        else TransFields = new string[0];
                        DescriptionEnabled = Func.asBool(reader["DescriptionEnabled"]);
                        // Closed before Options.loadFromDb runs its own query on the same
                        // DBEngine.
                        reader.Close();

                        Options.loadFromDb(DBEngine, IDReport);
                        // Option names are stored upper-cased and get upper-cases its argument, so
                        // the casing of the name here does not matter.
                        ShowPrediction = Func.asBool(Options.get("ShowPrediction"));
                        string defLevel = Options.getValue("DefaultLevel");
                        LevelType = strToLevelType(defLevel);
                        
                        return true;
                    }
                }
            }
            if (reader != null) reader.Close();
            return false;

        }
    }
}
