using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// Licence restrictions of the shop (installed from GlobalRestrictions.xml by
    /// spInstallGlobalRestrictions), read from the database once per application. A restriction
    /// that is not stored is neither enabled nor has a value.
    /// </summary>
    public class RestrictionManager
    {
        private static RestrictionManager _instance = null;
        private static object _locker = new object();
        private Dictionary<string, object> _restrictions = new Dictionary<string, object>();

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
        /// Replaces the loaded restrictions with the rows of dbo.GlobalRestrictions.
        /// </summary>
        public void LoadRestrictions(DBEngine dbEngine)
        {
            Dictionary<string, object> restrictions = new Dictionary<string, object>();
            using (SqlDataReader reader = dbEngine.ExecuteReader(CommandType.Text,
                "select strName, strValue from dbo.GlobalRestrictions"))
            {
                while (reader.Read())
                {
                    if (reader.IsDBNull(0)) continue;
                    restrictions[reader.GetString(0)] = reader.IsDBNull(1) ? null : reader.GetValue(1);
                }
            }
            lock (_locker)
            {
                _restrictions = restrictions;
            }
        }

        /// <summary>
        /// Stored value of the restriction, null when it is not stored.
        /// </summary>
        public object GetRestriction(string restrictionName)
        {
            return find(restrictionName, true);
        }

        /// <summary>
        /// True only when the restriction is stored with the value true or 1.
        /// </summary>
        public bool IsEnabled(string restrictionName, bool ignoreCase)
        {
            object value = find(restrictionName, ignoreCase);
            if (value == null) return false;
            if (value is bool) return (bool)value;
            string s = value.ToString().Trim();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private object find(string restrictionName, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(restrictionName)) return null;
            Dictionary<string, object> restrictions = _restrictions;
            object value;
            if (restrictions.TryGetValue(restrictionName, out value)) return value;
            if (ignoreCase)
            {
                foreach (KeyValuePair<string, object> pair in restrictions)
                    if (string.Equals(pair.Key, restrictionName, StringComparison.OrdinalIgnoreCase)) return pair.Value;
            }
            return null;
        }
    }
}
