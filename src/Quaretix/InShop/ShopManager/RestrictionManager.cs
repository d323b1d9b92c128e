using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// Loads the licence restrictions of the shop (installed from GlobalRestrictions.xml by
    /// spInstallGlobalRestrictions) into Restrictions.Table and answers from there. A
    /// restriction that is not stored is neither enabled nor has a value.
    /// </summary>
    public class RestrictionManager
    {
        private static RestrictionManager _instance = null;
        private static object _locker = new object();

        public static RestrictionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null) _instance = new RestrictionManager();
                    }
                }
                return _instance;
            }
        }

        private RestrictionManager()
        {
        }

        /// <summary>
        /// Replaces Restrictions.Table with the rows of dbo.GlobalRestrictions (strName,
        /// strValue; strVersion, bitBuyEnabled and intRank where present). Values are typed:
        /// whole numbers as Int32, true/false as Boolean, anything else as text.
        /// </summary>
        public void LoadRestrictions(DBEngine dbEngine)
        {
            Dictionary<string, RestrictionValue> loaded = new Dictionary<string, RestrictionValue>();
            using (SqlDataReader reader = dbEngine.ExecuteReader(CommandType.Text, "select * from dbo.GlobalRestrictions"))
            {
                List<string> columns = new List<string>();
                for (int i = 0; i < reader.FieldCount; i++) columns.Add(reader.GetName(i).ToLower());
                while (reader.Read())
                {
                    if (reader["strName"] == DBNull.Value) continue;
                    RestrictionValue value = new RestrictionValue();
                    value.Value = toValue(reader["strValue"]);
                    if (columns.Contains("strversion") && reader["strVersion"] != DBNull.Value) value.Version = reader["strVersion"].ToString();
                    if (columns.Contains("bitbuyenabled") && reader["bitBuyEnabled"] != DBNull.Value) value.BuyEnabled = Convert.ToBoolean(reader["bitBuyEnabled"]);
                    if (columns.Contains("intrank") && reader["intRank"] != DBNull.Value) value.Rank = Convert.ToInt32(reader["intRank"]);
                    loaded[reader["strName"].ToString()] = value;
                }
            }
            lock (_locker)
            {
                Restrictions.Table.Clear();
                foreach (KeyValuePair<string, RestrictionValue> pair in loaded)
                    Restrictions.Table[pair.Key] = pair.Value;
            }
        }

        private static object toValue(object stored)
        {
            if (stored == null || stored == DBNull.Value) return null;
            string s = stored.ToString().Trim();
            int number;
            if (int.TryParse(s, out number)) return number;
            bool flag;
            if (bool.TryParse(s, out flag)) return flag;
            return s;
        }

        /// <summary>
        /// Stored value of the restriction (name compared without case), null when it is not
        /// stored.
        /// </summary>
        public object GetRestriction(string restrictionName)
        {
            RestrictionValue value = find(restrictionName, true);
            return value == null ? null : value.Value;
        }

        /// <summary>
        /// True only when the restriction is stored with the value true or 1.
        /// </summary>
        public bool IsEnabled(string restrictionName, bool ignoreCase)
        {
            RestrictionValue value = find(restrictionName, ignoreCase);
            if (value == null || value.Value == null) return false;
            if (value.Value is bool) return (bool)value.Value;
            if (value.Value is int) return (int)value.Value == 1;
            return value.Value.ToString().Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private RestrictionValue find(string restrictionName, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(restrictionName)) return null;
            lock (_locker)
            {
                RestrictionValue value;
                if (Restrictions.Table.TryGetValue(restrictionName, out value)) return value;
                if (ignoreCase)
                {
                    foreach (KeyValuePair<string, RestrictionValue> pair in Restrictions.Table)
                        if (string.Equals(pair.Key, restrictionName, StringComparison.OrdinalIgnoreCase)) return pair.Value;
                }
            }
            return null;
        }
    }
}
