/*
 * Loads a named view from STAT_Views: six report names, one per ReportInViewPositionEnum position,
 * plus a description ID and the levels-tree visibility. Debug records how far the last load got,
 * and IsLevelsReport tests the view name for the "topcategories" suffix.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Modules.Statistics
{
    public class ViewLayout
    {
        private string _name;
        private string _debug;

        public string[] reports;
        public string IDDescription;
        public LevelsTreeVisibilityEnum LevelsTreeVisible = LevelsTreeVisibilityEnum.None;

        private bool getIsLevelsReport()
        {
            // _name is set only by a successful loadFromDb, so call this after one.
            return _name.ToLower().EndsWith("topcategories");
        }

        public bool IsLevelsReport
        {
            get
            {
                return getIsLevelsReport();
            }
        }

        public string Debug
        {
            get
            {
                return _debug;
            }
        }

        public ViewLayout()
        {
            // Six slots for positions 0 to 5; they stay null when no row is found.
            reports = new string[6];
        }

        public bool loadFromDb(DBEngine DBEngine, string View)
        {
            string sql = "Select * from STAT_Views where ViewName='" + Func.StrToSql(View)+ "'";

            System.Data.SqlClient.SqlDataReader reader = DBEngine.ExecuteReader(System.Data.CommandType.Text, sql);
            using (reader)
            if (reader!=null)
            {
                _debug = "reader is not null, sql="+sql;
                if (reader.Read())
                {
                    _debug="reader.Read succeeded";
                    //get view
                    _name = View;
                    for (int r = 0; r <= 5; r++)
                    {
                        // Each column name is the enum member name for r, so the enum names must
                        // match the STAT_Views columns.
                        reports[r] = reader[((ReportInViewPositionEnum)r).ToString()].ToString();
                    }
                    IDDescription = Func.asString(reader["IDDescription"]);
                    LevelsTreeVisible = (LevelsTreeVisibilityEnum)Func.asInteger(reader["LevelsTreeVisible"]);
                    return true;
                }
            }
            else
            {
                _debug = "reader is empty";
            }
            return false;
        }

    }
}
