/*
 * Keeps the DSG_Config rows of one account, plus the shared rows of GlobalSettingSection, in a
 * case-insensitive dictionary keyed by section and key. Every read goes through Values, which
 * loads the rows the first time they are needed. WriteValue updates that dictionary and records
 * the change, and ApplyChanges turns each recorded change into an update-or-insert statement.
 * Setting a different AccountID drops the dictionary. LoadConfig lays the pending changes over the
 * freshly read rows, so unsaved writes outlive a reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// Settings stored in the database table DSG_Config (intIDAccount, strSection, strKey, strValue),
    /// grouped in sections. Values of the account AccountID are loaded at once; values of
    /// GlobalSettingSection are shared by all accounts (intIDAccount NULL). WriteValue changes the
    /// loaded values only, ApplyChanges stores the changed ones.
    /// </summary>
    public class SQLConfig
    {
        /// <summary>
        /// Rows of this section are read and written with a NULL intIDAccount, whatever AccountID
        /// is.
        /// </summary>
        public const string GlobalSettingSection = "Global.Settings";
        public const string UseLastAgendaKey = "UseLastAgenda";

        private DBEngine dbEngine;
        /// <summary>
        /// AccountParameter turns int.MinValue into DBNull, so the queries' IS NULL branches select
        /// the account-less rows.
        /// </summary>
        private int accountID = int.MinValue;
        private Dictionary<string, string> values;
        /// <summary>
        /// Pending writes, keyed like values. The array holds section, key and text, because
        /// ApplyChanges needs the separate parts and Key only joins them.
        /// </summary>
        private Dictionary<string, string[]> changed = new Dictionary<string, string[]>();

        public SQLConfig(DBEngine dbEngine)
        {
            this.dbEngine = dbEngine;
        }

        /// <summary>The account whose values are read and written; int.MinValue for none.</summary>
        public int AccountID
        {
            get { return accountID; }
            set
            {
                if (accountID == value) return;
                accountID = value;
                // Setting the same account keeps the loaded values. A new account drops them, so
                // the next access through Values reloads.
                values = null;
            }
        }

        /// <summary>(Re)reads all values of the account from the database.</summary>
        public void LoadConfig()
        {
            // The rows are read into a new dictionary and swapped in only at the end, so a failing
            // read leaves the previous values in place.
            Dictionary<string, string> loaded = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // With no account, the query matches rows whose intIDAccount is NULL. With account 5,
            // it matches rows of account 5 and the NULL rows of the global section. The query
            // fixes no order, so a duplicate section and key keep whichever row comes last.
            using (SqlDataReader reader = dbEngine.ExecuteReader(CommandType.Text,
                "SELECT strSection, strKey, strValue FROM DSG_Config WHERE (@intIDAccount IS NULL AND intIDAccount IS NULL) OR intIDAccount = @intIDAccount OR (intIDAccount IS NULL AND strSection = @strGlobalSection)",
                AccountParameter(accountID), new SqlParameter("@strGlobalSection", GlobalSettingSection)))
            {
                // A NULL strValue becomes an empty string, so ValueExists reports such a key while
                // ReadString returns "".
                while (reader.Read())
                    loaded[Key(reader.GetString(0), reader.GetString(1))] = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
            }
            // Writes not yet stored by ApplyChanges win over the database rows.
            foreach (KeyValuePair<string, string[]> change in changed)
                loaded[change.Key] = change.Value[2];
            values = loaded;
        }

        public bool ValueExists(string section, string key)
        {
            // A key counts as present even when its value is empty.
            return Values.ContainsKey(Key(section, key));
        }

        /// <summary>The stored value, or null when there is none.</summary>
        public object ReadValue(string section, string key)
        {
            string value;
            return Values.TryGetValue(Key(section, key), out value) ? value : null;
        }

        /// <summary>The stored value, or an empty string when there is none.</summary>
        public string ReadString(string section, string key)
        {
            return (string)ReadValue(section, key) ?? string.Empty;
        }

        public int ReadInteger(string section, string key)
        {
            string value = ReadString(section, key);
            // An empty or missing value gives 0. "42" gives 42, while a non-numeric text throws
            // FormatException and a too large number throws OverflowException.
            return value.Length == 0 ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public long ReadInt64(string section, string key)
        {
            string value = ReadString(section, key);
            return value.Length == 0 ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
        }

        public bool ReadBoolean(string section, string key)
        {
            string value = ReadString(section, key);
            // Only "1" or "true" in any case give true, so "0", "yes" and a missing value give
            // false. This matches the "1"/"0" that WriteValue stores for bools.
            return value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        public void WriteValue(string section, string key, object value)
        {
            // A bool is stored as "1"/"0". Other values use the invariant culture, so 1.5 becomes
            // "1.5" on any machine, and null becomes an empty string.
            string text = (value is bool) ? ((bool)value ? "1" : "0") : Convert.ToString(value, CultureInfo.InvariantCulture);
            string k = Key(section, key);
            // Going through Values loads the rows first if needed, so this write is not lost to a
            // later load.
            Values[k] = text;
            // Writing the same key again replaces the pending entry, so only the last value is
            // stored.
            changed[k] = new string[] { section, key, text };
        }

        /// <summary>Stores the values written since the last ApplyChanges.</summary>
        public void ApplyChanges()
        {
            // The keys are copied because the loop removes entries from changed.
            foreach (string k in new List<string>(changed.Keys))
            {
                string[] change = changed[k];
                // The UPDATE is tried first, and only when it touched no row (@@ROWCOUNT 0) is a
                // new row inserted. The global section is stored with a NULL account, the form in
                // which LoadConfig reads it back.
                dbEngine.ExecuteNonQuery(CommandType.Text,
                    "UPDATE DSG_Config SET strValue = @strValue WHERE ((@intIDAccount IS NULL AND intIDAccount IS NULL) OR intIDAccount = @intIDAccount) AND strSection = @strSection AND strKey = @strKey " +
                    "IF @@ROWCOUNT = 0 INSERT INTO DSG_Config (intIDAccount, strSection, strKey, strValue) VALUES (@intIDAccount, @strSection, @strKey, @strValue)",
                    AccountParameter(change[0] == GlobalSettingSection ? int.MinValue : accountID),
                    new SqlParameter("@strSection", change[0]),
                    new SqlParameter("@strKey", change[1]),
                    new SqlParameter("@strValue", change[2]));
                // An entry is removed only after its statement returned. If a statement throws,
                // that entry and the ones not reached stay pending for the next call.
                changed.Remove(k);
            }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                // Lazy load: the first access after construction or an account change reads the
                // database.
                if (values == null) LoadConfig();
                return values;
            }
        }

        private static SqlParameter AccountParameter(int id)
        {
            SqlParameter p = new SqlParameter("@intIDAccount", SqlDbType.Int);
            p.Value = (id == int.MinValue) ? (object)DBNull.Value : id;
            return p;
        }

        private static string Key(string section, string key)
        {
            // For example, ("Global.Settings", "UseLastAgenda") gives
            // "Global.Settings\nUseLastAgenda". The separator keeps "a"+"bc" apart from "ab"+"c".
            return section + "\n" + key;
        }
    }
}
