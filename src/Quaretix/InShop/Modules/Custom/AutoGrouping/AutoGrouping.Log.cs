/*
 * Logging and SQL helpers for the AutoGrouping run. The logging methods wrap each _Logger.Write
 * call in try/catch, so a failure inside the logger does not stop the run. The query helpers log
 * each command when _logEachQuery is set, then run it through _core.DBEngineMod, passing
 * "AutoGrouping." plus the phase name as the first argument. writeTableToLog and writeSelectToLog
 * dump query results to the log as tab-separated text. getCountsAsString renders the total and
 * affected counters by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using Quaretix.InShop.Misc.FileLog;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
    internal partial class AutoGrouping
    {
        /// <summary>
        /// When this is true, DebugMessage writes through LogMessage at the logger's default
        /// priority instead of VERBOSE.
        /// </summary>
        private bool _debugEnabled = false;

        private void LogMessage(string message)
        {
            try
            {
                _Logger.Write(message);
            }
            catch { }
        }

        /// <summary>
        /// The message is a composite format string, so literal braces in it must be doubled. The
        /// formatting runs outside the try block.
        /// </summary>
        private void LogMessage(string message, params object[] values)
        {
            LogMessage(string.Format(message, values));
        }

        private void DebugMessage(string message, params object[] values)
        {
            DebugMessage(string.Format(message, values));
        }

        private void DebugMessage(string message)
        {
            if (_debugEnabled)
                LogMessage(message);
            else
            {
                try
                {
                    _Logger.Write(message, LoggingPriority.VERBOSE);
                }
                catch { }
            }
        }

        private void DetailDebugMessage(string message)
        {
            try
            {
                _Logger.Write(message, LoggingPriority.DETAILED_DEBUG);
            }
            catch { }
        }

        /// <summary>
        /// Writes two entries: a short line with the phase and message, then the exception object
        /// itself.
        /// </summary>
        private void LogException(string phase, Exception ex)
        {
            try
            {
                _Logger.Write("ERROR in " + phase + ": " + ex.Message, LoggingPriority.ERROR);
                _Logger.Write(ex, LoggingPriority.ERROR);
            }
            catch { }
        }

        private void logQuery(string command, string phase)
        {
            // For example, phase "count" gives ">> COMMAND (count) <<:", then a newline, a tab and
            // the query text.
            LogMessage(">> COMMAND (" + phase + ") <<: \n\t" + command + "\n");
        }

        /// <summary>
        /// Joins two parts of a SQL text with the separator; an empty part adds nothing.
        /// </summary>
        private string append(string text, string add, string separator)
        {
            // For example, append("a", "b", ", ") gives "a, b", append("", "b", ", ") gives "b",
            // and append("a", null, ", ") gives "a".
            if (string.IsNullOrEmpty(add)) return text;
            if (string.IsNullOrEmpty(text)) return add;
            return text + separator + add;
        }

        private int execQuery(string query, List<SqlParameter> parameters, string phase)
        {
            if (_logEachQuery) logQuery(query, phase);
            // A null list becomes an empty array, so callers may pass null when there are no
            // parameters.
            SqlParameter[] pars = parameters == null ? new SqlParameter[0] : parameters.ToArray();
            return _core.DBEngineMod.ExecuteNonQuery("AutoGrouping." + phase, CommandType.Text, query, pars);
        }

        /// <summary>
        /// Runs a query of one grouping rule, whose ID is passed as @IDGroupingRule.
        /// </summary>
        private int execQuery(string query, int idGroupingRule, string phase)
        {
            // The name here carries the @ prefix and must match the placeholder in the query.
            return execQuery(query, new List<SqlParameter> { new SqlParameter("@IDGroupingRule", idGroupingRule) }, phase);
        }

        /// <summary>
        /// Returns the first column of the first row as a number; 0 when there is none.
        /// </summary>
        private int execCountQuery(string query, List<SqlParameter> parameters, string phase)
        {
            if (_logEachQuery) logQuery(query, phase);
            SqlParameter[] pars = parameters == null ? new SqlParameter[0] : parameters.ToArray();
            object value = _core.DBEngineMod.ExecuteScalar("AutoGrouping." + phase, CommandType.Text, query, pars);
            // A null or DBNull scalar counts as 0. Convert.ToInt32 also accepts wider numeric
            // types, so a long of 5 gives 5.
            if (value == null || value == DBNull.Value) return 0;
            return Convert.ToInt32(value);
        }

        private int execCountQuery(string query)
        {
            // Every query run through this overload is logged and tagged under the phase name
            // "count".
            return execCountQuery(query, (List<SqlParameter>)null, "count");
        }

        private int execCountQuery(string query, int idGroupingRule, string phase)
        {
            return execCountQuery(query, new List<SqlParameter> { new SqlParameter("@IDGroupingRule", idGroupingRule) }, phase);
        }

        private void execProcedure(string procedure, List<SqlParameter> parameters, string phase)
        {
            // Only "EXEC" and the procedure name are logged, without parameter values.
            if (_logEachQuery) logQuery("EXEC " + procedure, phase);
            SqlParameter[] pars = parameters == null ? new SqlParameter[0] : parameters.ToArray();
            _core.DBEngineMod.ExecuteNonQuery("AutoGrouping." + phase, CommandType.StoredProcedure, procedure, pars);
        }

        /// <summary>
        /// Writes at most maxRows rows of the table, optionally filtered by a where condition, to the log.
        /// </summary>
        private void writeTableToLog(string tableName, int maxRows, string condition)
        {
            // The condition is appended as raw SQL text. For example, maxRows 10 gives "SELECT TOP
            // 10 * FROM t WHERE x". TOP without ORDER BY returns no defined set of rows.
            string query = "SELECT TOP " + maxRows + " * FROM " + tableName;
            if (!string.IsNullOrEmpty(condition)) query += " WHERE " + condition;
            writeSelectToLog("Table " + tableName, query, maxRows);
        }

        private void writeTableToLog(string tableName, int maxRows)
        {
            writeTableToLog(tableName, maxRows, string.Empty);
        }

        private void writeSelectToLog(string title, string query)
        {
            writeSelectToLog(title, query, 50);
        }

        /// <summary>
        /// For each result table this writes a header of column names, at most maxRows rows and
        /// then the table's full row count. For example, 120 rows with maxRows 50 log 50 lines
        /// followed by "(120 rows)".
        /// </summary>
        private void writeSelectToLog(string title, string query, int maxRows, params SqlParameter[] parameters)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(">> ").Append(title).Append(" <<\n");
                using (DataSet ds = _core.DBEngineMod.ExecuteDataset("AutoGrouping.writeSelectToLog", CommandType.Text, query, parameters))
                {
                    foreach (DataTable table in ds.Tables)
                    {
                        for (int c = 0; c < table.Columns.Count; c++)
                            sb.Append(c > 0 ? "\t" : "").Append(table.Columns[c].ColumnName);
                        sb.Append("\n");
                        for (int r = 0; r < table.Rows.Count && r < maxRows; r++)
                        {
                            for (int c = 0; c < table.Columns.Count; c++)
                                sb.Append(c > 0 ? "\t" : "").Append(Convert.ToString(table.Rows[r][c]));
                            sb.Append("\n");
                        }
                        sb.Append("(").Append(table.Rows.Count).Append(" rows)\n");
                    }
                }
                LogMessage(sb.ToString());
            }
            catch (Exception ex)
            {
                // A failing query or format is logged under the title and is not passed on to the
                // caller.
                LogException("writeSelectToLog " + title, ex);
            }
        }
        /// <summary>
        /// All counters of the run as "name=value" lines: totals, then the changes made.
        /// </summary>
        private string getCountsAsString(AutoGroupingResult res)
        {
            StringBuilder sb = new StringBuilder();
            // Totals come before the affected counts, and a null set is skipped.
            foreach (object counts in new object[] { res.TotalCounts, res.AffectedCounts })
            {
                if (counts == null) continue;
                // The label is chosen by reference comparison with res.TotalCounts.
                sb.Append(counts == res.TotalCounts ? "Total counts: " : "Affected counts: ");
                // Only public instance fields are listed, so properties are left out. Each value,
                // including the last, is followed by ", ".
                foreach (FieldInfo field in counts.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    sb.Append(field.Name).Append("=").Append(field.GetValue(counts)).Append(", ");
                sb.Append("\n");
            }
            return sb.ToString();
        }

        private string getDefLanguageCode()
        {
            return _core.GetDefaultLanguage().Code;
        }
    }
}
