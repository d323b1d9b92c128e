/*
 * Case-insensitive store of one report's options, loaded from STAT_View_Report_Options by report
 * ID. Keys are stored upper-cased, and get, getValue and Contains upper-case the name they are
 * given. Typed properties re-parse their option on every read: missing flags count as true,
 * PossibleCharts gives the allowed chart styles and, from its first entry, the default style, and
 * FixedResultsPeriod and its count give an optional period type and a count. Before loadFromDb
 * runs, all of them return their defaults.
 */
using System;
using System.Collections;
using Quaretix.InShop.DatabaseLayer;
using System.Data.SqlClient;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.Modules.Statistics
{
    public class ReportOptions: Hashtable 
    {
        private bool _loaded = false;

        /// <summary>
        /// A missing name gives null, which the Func converters turn into their defaults.
        /// </summary>
        public object get(string Name)
        {
            return this[Name.ToUpper()];
        }

        /// <summary>
        /// vrat seznam zpusobu zobrazeni ChartStyle oddelenych strednIki
        /// </summary>
        /// <param name="value"></param>
        private NorteMex.ChartStyle strToChartStyles(string value)
        {
            // An empty option allows both Bars and Pie. Unknown names count as Bars, so
            // "bars;lines;bars" and "bars;lines;xyz" both give Bars|Lines.
            if (value == "") return NorteMex.ChartStyle.Bars | NorteMex.ChartStyle.Pie;

            string _value = value;
            string[] values = _value.Split(';');
            NorteMex.ChartStyle R = (NorteMex.ChartStyle)0;
            foreach (string s in values)
            {
                if (s != "")
                {
                    //only add style if has not been added yet
                    if ((R & strToChartStyle(s)) == 0)
                        R += (int)strToChartStyle(s);
                }
            }
            return R;
        }

        /// <summary>
        /// Matches case-insensitively, with unknown names falling back to Bars; value must be
        /// non-null.
        /// </summary>
        private NorteMex.ChartStyle strToChartStyle(string value)
        {
            switch (value.ToLower())
            {
                case "":
                    return NorteMex.ChartStyle.Bars;
                case "bars":
                    return NorteMex.ChartStyle.Bars;
                case "pie":
                    return NorteMex.ChartStyle.Pie;
                case "lines":
                    return NorteMex.ChartStyle.Lines;
                case "stalks":
                    return NorteMex.ChartStyle.Stalks;                
            }
            return NorteMex.ChartStyle.Bars;
        }

        /// <summary>
        /// Takes the first listed style, e.g. "pie;bars" gives Pie; a missing option gives Bars.
        /// </summary>
        private NorteMex.ChartStyle getDefChartType()
        {
            string possibleCharts = Func.asString(get("PossibleCharts"));
            if (possibleCharts != "")
            {
                return strToChartStyle(possibleCharts.Split(';')[0]);
            }
            else
            {
                return NorteMex.ChartStyle.Bars;
            }
        }

        /// <summary>
        /// Enum.TryParse is tried first; it is case-sensitive and also accepts numeric text such as
        /// "3". If it fails, a case-insensitive name match follows. Text matching neither gives
        /// null, as does a missing option.
        /// </summary>
        private PeriodTypeEnum? getFixedResultsPeriod()
        {
            string enumString = Func.asString(get("FixedResultsPeriod"));
            
            if (enumString != "")
            {
                PeriodTypeEnum enumValue = PeriodTypeEnum.Week;

                //0. Default case
                if (Enum.TryParse(enumString, out enumValue))
                {
                    return enumValue;
                }

                //Use correct casesensitive enum value instead
                foreach (PeriodTypeEnum pt in Enum.GetValues(typeof(PeriodTypeEnum))) 
                {
                    string pstring = pt.ToString();
                    if (enumString.ToLower() == pstring.ToLower())
                        return pt;
                }

                //enum string not found as enum value -> return null
                return null;

            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A missing or non-integer option gives 1; any parsed value, including 0 or a negative
        /// one, is returned as is.
        /// </summary>
        private int getFixedResultsPeriodCount()
        {
            string strVal = Func.asString(get("FixedResultsPeriodCount"));
            if (strVal != "")
            {
                int value = 1;
                if (int.TryParse(strVal, out value))
                {
                    return value;
                }
                else return 1;
            }
            else
            {
                return 1;
            }
        }

        public bool ChangeViewEnabled
        {
            get
            {
                // A missing option means enabled and "0" disables it; other text follows
                // Func.asBool.
                return Func.asBool(get("ChangeViewEnabled"), true);
            }
        }

        public bool ChangeSortEnabled
        {
            get
            {
                return Func.asBool(get("ChangeSortEnabled"), true);
            }
        }

        public bool LevelsBrowsingEnabled
        {
            get
            {
                return Func.asBool(get("LevelsBrowsingEnabled"), true);
            }
        }

        public NorteMex.ChartStyle ChartStyles
        {
            get
            {
                return strToChartStyles(Func.asString(get("PossibleCharts")));
            }
        }

        public NorteMex.ChartStyle DefChartType
        {
            get
            {
                return getDefChartType();
            }
        }

        public PeriodTypeEnum? FixedResultsPeriod
        {
            get
            {
                return getFixedResultsPeriod();
            }
        }
        public int FixedResultsPeriodCount 
        { 
            get 
            { 
                return getFixedResultsPeriodCount(); 
            } 
        }

        public bool Contains(string Name)
        {
            return base.Contains(Name.ToUpper());
        }

        public string getValue(string Name)
        {
            return Func.asString(this[Name.ToUpper()]);
        }

        /// <summary>
        /// Only a positive IDReport runs a query, and the result is true only when at least one row
        /// came back. Rows with an empty name are skipped. If a name repeats, the first row wins,
        /// and keys already in the table from an earlier load are kept.
        /// </summary>
        public bool loadFromDb(DBEngine DBEngine, int IDReport)
        {
            if (IDReport > 0)
            {
                string sql = "Select STAT_View_Report_Options.* from STAT_View_Report_Options where intIDReport=" + IDReport.ToString();
                System.Data.SqlClient.SqlDataReader reader = DBEngine.ExecuteReader(System.Data.CommandType.Text, sql);

                // The using block disposes the reader on every path, including the early return; a
                // null reader is allowed in a using statement.
                using (reader)
                if (reader != null)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            string name = Func.asString(reader["strParamName"]).ToUpper();
                            string value = Func.asString(reader["strParamValue"]);
                            if (name != "") 
                                if (!ContainsKey(name))
                                    Add(name, value);
                        }
                        _loaded = true;
                        return true;
                    }
                }  
            }
            return false;
        }
    }
}
