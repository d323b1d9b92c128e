/*
 * Three data holders for statistics queries. RelField turns a field name with a "rel" or "per"
 * prefix into a value field and the base field it is divided by. QueryJoin carries the SQL
 * fragments and flags of one join. Query carries the SQL text together with its period, a language
 * flag, and the ID and date field names.
 */
using System;

using Quaretix.InShop.BussinessLayer;

namespace Quaretix.InShop.Modules.Statistics
{
    public class RelField
    {
        public string ValueField;
        public string BaseField;
        public string FullField;
        public string RelFieldName;

        /// <summary>
        /// The prefix check ignores case, and field must not be null; any name without the prefix
        /// gives null. After the three-letter prefix is cut off, the first '-' or '/' splits the
        /// value from the base, so "relOrders/Items" gives Orders and Items.
        /// </summary>
        public static RelField Split(string field)
        {            
            RelField relField = new RelField();
            if (field.ToLower().StartsWith("rel")||field.ToLower().StartsWith("per"))
            {
               
                string str = field.Substring(3);
                int c = str.IndexOfAny(new char[] { '-', '/' });
                
                
                // With no separator, or one at index 0, the whole rest becomes the value field and
                // VisitsCount becomes the base, so "perOrders" gives Orders over VisitsCount.
                if (c > 0)
                {
                    relField.ValueField = str.Substring(0, c);
                    relField.BaseField = str.Substring(c + 1);
                }
                else
                {
                    relField.ValueField = str;
                    relField.BaseField = "VisitsCount";
                }
                relField.FullField = field;
                return relField;
            }
            return null;
            
        }
        
    }

    public class QueryJoin
    {
        public string whereConditions = String.Empty;
        public string table;
        public string fields;
        public string fullJoin;
        public string prevJoin;
        public string beforeSelect;
        public bool isLang;
        public string mainResField;
        public bool TextMeaningIncluded = false;
        private bool selConditionIncluded = false;
        public bool SelectedConditionIncluded { get { return selConditionIncluded; } set { selConditionIncluded = value; } }

        private bool fromItemsTable = false;
        public bool FromItemsTable { get { return fromItemsTable; } set { fromItemsTable = value; } }

        public QueryJoin(string aTable, string aFields, string aFullJoin, string aPrevJoin, string aBeforeSelect, bool aIsLang, string aMainResField)
        {
            fields = aFields;
            table = aTable;
            fullJoin = aFullJoin;
            prevJoin = aPrevJoin;
            beforeSelect = aBeforeSelect;
            isLang = aIsLang;
            mainResField = aMainResField;
        }

       

    }

    public class Query
    {
        public string sql;
        public Period period;
        public Period trendPeriod;
        public bool isLang;
        public bool isTrendPeriod = false;
        public string MainIDField;
        public string dateField;
        public bool SelPeriodParamsRequired = false;
        public Period SelPeriod;


        /// <summary>
        /// End is kept as an outer bound, so it should be the day after the last day: Start 1
        /// January with End 1 February covers January.
        /// </summary>
        public Query(string aSql, DateTime Start, DateTime End, bool aIsLang, string aMainIDField, string aDateField)
        {
            sql = aSql;
            period = new Period(Start, End, true);
            isLang = aIsLang;
            MainIDField = aMainIDField;
            dateField = aDateField;

        }
    }
}
