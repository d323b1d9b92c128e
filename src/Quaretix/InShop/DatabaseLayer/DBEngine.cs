/*
 * Runs SQL commands against the shop database and gathers timing statistics. Every public Execute
 * overload goes through Execute, which builds the command on the shared connection and the current
 * transaction, times it, logs a failure and records the query in the page statistics. PageFinished
 * writes those statistics to the performance counters and starts a new page. Overloads that take
 * plain values for a stored procedure get their parameters from GetSpParameters, which asks the
 * server for the parameter list once and caches it for all engines. The engine built last on a
 * thread is returned by GetInstance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.Misc.Monitoring;

namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// Access to the shop database over System.Data.SqlClient. All commands run on one connection,
    /// opened at the first command and kept until DisposeConnection, so session state (open
    /// symmetric keys, #temp tables) lasts from one command to the next. While a transaction is
    /// active BeginTransaction starts no other one; CommitTransaction and RollbackTransaction
    /// without one do nothing.
    /// </summary>
    public partial class DBEngine : IDisposable
    {
        /// <summary>Value of a DateTime field that holds NULL in the database.</summary>
        public static readonly DateTime DATETIME_NULL_VALUE = SqlDateTime.MinValue.Value;
        /// <summary>Value of a double field that holds NULL in the database (same marker as int.MinValue).</summary>
        public const double DOUBLE_NULL_VALUE = int.MinValue;

        /// <summary>
        /// Largest number of entries LongQueryCollection keeps.
        /// </summary>
        private const int LONG_QUERIES_KEPT = 10;

        /// <summary>
        /// ThreadStatic gives each thread its own copy. The constructor overwrites it, so
        /// GetInstance returns the engine built last on the calling thread.
        /// </summary>
        [ThreadStatic]
        private static DBEngine currentInstance;
        /// <summary>
        /// Static and wrapped by Hashtable.Synchronized, so all engines on all threads share one
        /// cache. Two threads missing the same key both derive the parameters, and the later store
        /// stays.
        /// </summary>
        private static Hashtable parameterCache = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Totals over all engines, changed only through Interlocked in PageFinished. They feed the
        /// average queries per page.
        /// </summary>
        private static long pagesFinished;
        private static long queriesOnFinishedPages;

        private string connectionString;
        private SqlConnection connection;
        private SqlTransaction transaction;
        private string personalDataKeyPassword;
        private LogObject logObject;
        private PerformanceCounterProvider counterProvider;
        private LongQueryCollection longQueries = new LongQueryCollection();
        /// <summary>
        /// Per-engine page statistics, raised in QueryFinished and zeroed in PageFinished.
        /// </summary>
        private int queriesOnPage;
        private long maxDurationOnPage;

        public DBEngine(string conn) : this(conn, null, null, null) { }

        public DBEngine(string conn, string personalDataKeyPassword, LogObject logObject, PerformanceCounterProvider counterProvider)
        {
            this.connectionString = conn;
            // The connection is only created here; OpenOwnConnection opens it before the first
            // command.
            this.connection = new SqlConnection(conn);
            this.personalDataKeyPassword = personalDataKeyPassword;
            this.logObject = logObject;
            this.counterProvider = counterProvider;
            // Registers this engine as the current one for the thread that builds it.
            currentInstance = this;
        }

        /// <summary>The engine created last on this thread and not yet disposed, or null.</summary>
        public static DBEngine GetInstance()
        {
            return currentInstance;
        }

        #region Properties
        public string ConnectionString
        {
            get { return connectionString; }
        }

        /// <summary>The connection the commands run on; it may be closed.</summary>
        public SqlConnection SqlConnection
        {
            get
            {
                // After DisposeConnection sets the field to null, a new connection is built from
                // the same string, so the engine stays usable.
                if (connection == null) connection = new SqlConnection(connectionString);
                return connection;
            }
        }

        public string PersonalDataKeyPassword
        {
            get { return personalDataKeyPassword; }
            set { personalDataKeyPassword = value; }
        }

        public LogObject LogObjectInstance
        {
            set { logObject = value; }
        }

        public bool IsTransactionActive
        {
            get { return transaction != null; }
        }

        /// <summary>The longest queries since the last PageFinished, longest first.</summary>
        public LongQueryCollection LongQueries
        {
            get { return longQueries; }
        }
        #endregion

        #region Transactions
        /// <summary>Starts a transaction unless one is active. Returns true when a new one was started.</summary>
        public bool BeginTransaction()
        {
            return BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public bool BeginTransaction(IsolationLevel isolationLevel)
        {
            // Returns false while a transaction is active, so a nested caller shares the outer
            // one. CommitTransaction and RollbackTransaction end it no matter which caller started
            // it.
            if (transaction != null) return false;
            // SqlConnection.BeginTransaction needs an open connection.
            OpenOwnConnection();
            transaction = connection.BeginTransaction(isolationLevel);
            return true;
        }

        public void CommitTransaction()
        {
            if (transaction == null) return;
            try
            {
                transaction.Commit();
            }
            finally
            {
                // Runs in finally, so the field is cleared even when Commit throws.
                // IsTransactionActive then reads false and a new transaction can begin.
                EndTransaction();
            }
        }

        public void RollbackTransaction()
        {
            if (transaction == null) return;
            try
            {
                // SqlTransaction.Connection is null once the transaction is no longer usable, for
                // example after the server rolled it back. Rollback is then skipped, but the
                // transaction is still cleared.
                if (transaction.Connection != null) transaction.Rollback();
            }
            finally
            {
                EndTransaction();
            }
        }

        private void EndTransaction()
        {
            // Disposed before the field is cleared, so no reference to the finished transaction
            // remains.
            transaction.Dispose();
            transaction = null;
        }
        #endregion

        #region ExecuteReader
        public SqlDataReader ExecuteReader(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteReader(null, commandType, commandText, commandParameters);
        }

        public SqlDataReader ExecuteReader(CommandType commandType, string commandText, CommandBehavior behavior)
        {
            return ExecuteReader(null, commandType, commandText, behavior);
        }

        public SqlDataReader ExecuteReader(string label, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // A timeout of -1 leaves the command's default timeout in place, because
            // PrepareCommand sets it only when it is 0 or more.
            return Reader(label, commandType, commandText, -1, CommandBehavior.Default, commandParameters);
        }

        public SqlDataReader ExecuteReader(string label, CommandType commandType, string commandText, CommandBehavior behavior)
        {
            return Reader(label, commandType, commandText, -1, behavior, null);
        }

        public SqlDataReader ExecuteReader(string spName, params SqlParameter[] commandParameters)
        {
            return Reader(null, CommandType.StoredProcedure, spName, -1, CommandBehavior.Default, commandParameters);
        }

        /// <summary>Runs a stored procedure; the values are assigned to its parameters in declaration order.</summary>
        public SqlDataReader ExecuteReader(string spName, params object[] parameterValues)
        {
            // Values may themselves be SqlParameter objects; GetSpParameters then takes only their
            // Value.
            return Reader(null, CommandType.StoredProcedure, spName, -1, CommandBehavior.Default, GetSpParameters(spName, parameterValues));
        }

        /// <summary>Values of a stored procedure go to its parameters in order; a text command takes SqlParameters.</summary>
        public SqlDataReader ExecuteReaderWithTimeout(CommandType commandType, string commandText, int timeout, params object[] parameterValues)
        {
            // For a text command, every value must be a SqlParameter, or the cast throws
            // InvalidCastException. A null array passes no parameters.
            SqlParameter[] parameters = (commandType == CommandType.StoredProcedure) ? GetSpParameters(commandText, parameterValues)
                : (parameterValues == null ? null : Array.ConvertAll(parameterValues, delegate(object v) { return (SqlParameter)v; }));
            return Reader(null, commandType, commandText, timeout, CommandBehavior.Default, parameters);
        }
        #endregion

        #region ExecuteNonQuery / ExecuteScalar / ExecuteDataset
        public int ExecuteNonQuery(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteNonQuery(null, commandType, commandText, commandParameters);
        }

        public int ExecuteNonQuery(string label, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // The delegate boxes the affected-row count from ExecuteNonQuery, and the cast unboxes
            // it.
            return (int)Execute(label, commandType, commandText, -1, commandParameters, delegate(SqlCommand cmd) { return cmd.ExecuteNonQuery(); });
        }

        public object ExecuteScalar(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteScalar(null, commandType, commandText, commandParameters);
        }

        public object ExecuteScalar(string label, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Execute(label, commandType, commandText, -1, commandParameters, delegate(SqlCommand cmd) { return cmd.ExecuteScalar(); });
        }

        public object ExecuteScalar(string spName)
        {
            return ExecuteScalar(null, CommandType.StoredProcedure, spName);
        }

        public object ExecuteScalar(string spName, params SqlParameter[] commandParameters)
        {
            return ExecuteScalar(null, CommandType.StoredProcedure, spName, commandParameters);
        }

        public object ExecuteScalar(string spName, params object[] parameterValues)
        {
            return ExecuteScalar(null, CommandType.StoredProcedure, spName, GetSpParameters(spName, parameterValues));
        }

        public object ExecuteScalarWithTimeout(string label, CommandType commandType, string commandText, int timeout, params SqlParameter[] commandParameters)
        {
            return Execute(label, commandType, commandText, timeout, commandParameters, delegate(SqlCommand cmd) { return cmd.ExecuteScalar(); });
        }

        /// <summary>Runs a stored procedure and returns its RETURN value.</summary>
        public object ExecuteProcedureNonQuery(string spName, params SqlParameter[] commandParameters)
        {
            // RETURN_VALUE is appended after the caller's parameters and read back after
            // execution. SqlClient fills it only once the command has run.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.Int);
            returnValue.Direction = ParameterDirection.ReturnValue;
            List<SqlParameter> parameters = new List<SqlParameter>();
            if (commandParameters != null) parameters.AddRange(commandParameters);
            parameters.Add(returnValue);
            Execute(null, CommandType.StoredProcedure, spName, -1, parameters.ToArray(), delegate(SqlCommand cmd) { return cmd.ExecuteNonQuery(); });
            // The value is boxed as object and may be DBNull when the procedure returned none.
            return returnValue.Value;
        }

        /// <summary>Runs a stored procedure with values in parameter order; returns the number of rows affected.</summary>
        public int ExecuteSP(string spName, params object[] parameterValues)
        {
            return ExecuteSPWithTimeout(spName, -1, parameterValues);
        }

        public int ExecuteSPWithTimeout(string spName, int timeout, params object[] parameterValues)
        {
            return (int)Execute(null, CommandType.StoredProcedure, spName, timeout, GetSpParameters(spName, parameterValues),
                delegate(SqlCommand cmd) { return cmd.ExecuteNonQuery(); });
        }

        public DataSet ExecuteDataset(CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return ExecuteDataset(null, commandType, commandText, commandParameters);
        }

        public DataSet ExecuteDataset(string label, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // SqlDataAdapter.Fill adds one DataTable per result set of the command.
            return (DataSet)Execute(label, commandType, commandText, -1, commandParameters, delegate(SqlCommand cmd)
            {
                DataSet ds = new DataSet();
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(ds);
                return ds;
            });
        }
        #endregion

        #region Command execution
        /// <summary>
        /// Lets Execute share command setup, timing, logging and cleanup across reader, scalar,
        /// non-query and dataset calls.
        /// </summary>
        private delegate object CommandAction(SqlCommand cmd);

        private object Execute(string label, CommandType commandType, string commandText, int timeout, SqlParameter[] commandParameters, CommandAction action)
        {
            // The command is disposed when Execute returns. A reader is returned still open, and
            // because every command shares this one connection, it has to be closed before the
            // next command runs unless the connection allows multiple active result sets.
            using (SqlCommand cmd = PrepareCommand(commandType, commandText, timeout, commandParameters))
            {
                // For a reader, the timing covers only ExecuteReader, not the reading of its rows.
                Stopwatch watch = Stopwatch.StartNew();
                try
                {
                    return action(cmd);
                }
                catch (Exception e)
                {
                    // Logs and then rethrows with a bare throw, so the caller gets the original
                    // exception and stack trace.
                    LogError(e, commandText, commandParameters);
                    throw;
                }
                finally
                {
                    watch.Stop();
                    // Runs in finally, so failed queries are counted and timed too.
                    QueryFinished(label, commandText, commandParameters, watch.Elapsed);
                    // SqlClient lets a SqlParameter belong to only one command's collection.
                    // Clearing it here lets the caller pass the same parameter objects to another
                    // command.
                    cmd.Parameters.Clear();
                }
            }
        }

        private SqlDataReader Reader(string label, CommandType commandType, string commandText, int timeout, CommandBehavior behavior, SqlParameter[] commandParameters)
        {
            return (SqlDataReader)Execute(label, commandType, commandText, timeout, commandParameters,
                delegate(SqlCommand cmd) { return cmd.ExecuteReader(behavior); });
        }

        private SqlCommand PrepareCommand(CommandType commandType, string commandText, int timeout, SqlParameter[] commandParameters)
        {
            OpenOwnConnection();
            // SqlClient requires a command on a connection with a pending transaction to name that
            // transaction. Passing the field, null when none is active, keeps this consistent.
            SqlCommand cmd = new SqlCommand(commandText, connection, transaction);
            cmd.CommandType = commandType;
            // SqlClient treats 0 as no time limit; negative values keep the default.
            if (timeout >= 0) cmd.CommandTimeout = timeout;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    // Null entries are skipped. A null Value on an input parameter becomes DBNull
                    // so it is sent as SQL NULL instead of being left out. This changes the
                    // caller's parameter object.
                    if (p == null) continue;
                    if (p.Value == null && (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput))
                        p.Value = DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }

        private void OpenOwnConnection()
        {
            // The property rebuilds the connection when the field is null, so connection.Open
            // below always has an object to open.
            if (SqlConnection.State != ConnectionState.Open) connection.Open();
        }

        private void LogError(Exception e, string commandText, SqlParameter[] commandParameters)
        {
            // With no log object, errors are only rethrown.
            if (logObject == null) return;
            try
            {
                logObject.DebugToDB("DBEngine: " + e.Message, commandText + " " + GetParametersString(commandParameters));
            }
            catch
            {
            }	// a failing log must not hide the SQL error
        }

        private void QueryFinished(string label, string commandText, SqlParameter[] commandParameters, TimeSpan duration)
        {
            // Truncated to whole milliseconds, so a query of 0.8 ms counts as 0.
            long ms = (long)duration.TotalMilliseconds;
            queriesOnPage++;
            if (ms > maxDurationOnPage) maxDurationOnPage = ms;
            // The label, when given, names the entry instead of the command text.
            longQueries.Add(label ?? commandText, duration, commandText, commandParameters);
            if (counterProvider != null)
            {
                // The duration sum and its base are each raised once per query, so the average
                // duration is the sum divided by the query count.
                counterProvider.IncrementCounter(PerformanceCounterProvider.PC_DBENGINE_QUERIES_PER_SEC_NAME);
                counterProvider.IncrementCounter(PerformanceCounterProvider.PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME, ms);
                counterProvider.IncrementCounter(PerformanceCounterProvider.PC_DBENGINE_AVERAGE_QUERY_DURATION_NAME_BASE);
            }
        }

        /// <summary>Ends the statistics of one page: writes the per-page counters and clears LongQueries.</summary>
        public void PageFinished()
        {
            // Example: after pages with 10, 20 and 30 queries, pages is 3 and queries is 60, so
            // the average written is 20. Integer division drops any remainder.
            long pages = Interlocked.Increment(ref pagesFinished);
            long queries = Interlocked.Add(ref queriesOnFinishedPages, queriesOnPage);
            if (counterProvider != null)
            {
                counterProvider.SetCounterValue(PerformanceCounterProvider.PC_DBENGINE_QUERIES_PER_PAGE_NAME, queriesOnPage);
                counterProvider.SetCounterValue(PerformanceCounterProvider.PC_DBENGINE_AVERAGE_QUERIES_PER_PAGE_NAME, queries / pages);
                counterProvider.SetCounterValue(PerformanceCounterProvider.PC_DBENGINE_MAX_QUERY_DURATION_ON_PAGE_NAME, maxDurationOnPage);
                counterProvider.IncrementCounter(PerformanceCounterProvider.PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME, maxDurationOnPage);
                counterProvider.IncrementCounter(PerformanceCounterProvider.PC_DBENGINE_AVG_MAX_QUERY_DURATION_ON_PAGE_NAME_BASE);
            }
            // Zeroes the page statistics; longQueries.Clear also resets its total count and
            // duration.
            queriesOnPage = 0;
            maxDurationOnPage = 0;
            longQueries.Clear();
        }
        #endregion

        #region Parameters
        /// <summary>Parameters of a stored procedure (without its RETURN_VALUE) filled with the values in order.</summary>
        private SqlParameter[] GetSpParameters(string spName, object[] parameterValues)
        {
            // The connection string is part of the key, so two databases with a procedure of the
            // same name keep separate entries.
            string key = connectionString + ":" + spName;
            SqlParameter[] cached = (SqlParameter[])parameterCache[key];
            if (cached == null)
            {
                // Uses a separate connection, so deriving parameters runs outside the engine's
                // transaction and does not wait on a reader that is still open.
                using (SqlConnection conn = new SqlConnection(connectionString))
                using (SqlCommand cmd = new SqlCommand(spName, conn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    conn.Open();
                    // SqlCommandBuilder.DeriveParameters asks the server for the procedure's
                    // parameters, RETURN_VALUE included, which is filtered out below.
                    SqlCommandBuilder.DeriveParameters(cmd);
                    List<SqlParameter> derived = new List<SqlParameter>();
                    foreach (SqlParameter p in cmd.Parameters)
                        if (p.Direction != ParameterDirection.ReturnValue) derived.Add(p);
                    // Detaches the derived parameters from the command so the cached objects
                    // belong to no collection.
                    cmd.Parameters.Clear();
                    cached = derived.ToArray();
                }
                parameterCache[key] = cached;
            }
            if (parameterValues == null) parameterValues = new object[0];
            // Fewer values than parameters are allowed: the trailing parameters are not sent, and
            // the procedure's defaults apply. With 3 parameters and 2 values, the result has 2
            // entries; with 4 values, ArgumentException is thrown.
            if (parameterValues.Length > cached.Length)
                throw new ArgumentException(string.Format("Procedure {0} has {1} parameters, {2} values given.", spName, cached.Length, parameterValues.Length));
            SqlParameter[] result = new SqlParameter[parameterValues.Length];
            for (int i = 0; i < parameterValues.Length; i++)
            {
                // Each call works on clones, so the cached parameters never join a command and
                // keep no values.
                result[i] = (SqlParameter)((ICloneable)cached[i]).Clone();
                // Name, type and direction come from the derived parameter. A SqlParameter value
                // gives only its Value, and null becomes DBNull.
                result[i].Value = (parameterValues[i] is SqlParameter) ? ((SqlParameter)parameterValues[i]).Value : parameterValues[i] ?? DBNull.Value;
            }
            return result;
        }

        /// <summary>The parameters as they would be written after "exec procedure", e.g. "@a=1, @b='x', @c=NULL".</summary>
        public static string GetParametersString(SqlParameter[] parameters)
        {
            // A null array gives an empty string, and null entries are skipped.
            if (parameters == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (SqlParameter p in parameters)
            {
                if (p == null) continue;
                if (sb.Length > 0) sb.Append(", ");
                sb.Append(p.ParameterName).Append('=');
                object v = p.Value;
                // Example: @a = 1 and @b = "O'Neil" give "@a=1, @b='O''Neil'". Quotes are doubled
                // inside text. DateTime values are written with milliseconds, bool as 1 or 0, and
                // numbers in the invariant culture, so the decimal separator is always a dot.
                if (v == null || v == DBNull.Value) sb.Append("NULL");
                else if (v is string || v is DateTime || v is Guid || v is char)
                    sb.Append('\'').Append(Convert.ToString(v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff") : v).Replace("'", "''")).Append('\'');
                else if (v is bool) sb.Append((bool)v ? "1" : "0");
                else if (v is IFormattable) sb.Append(((IFormattable)v).ToString(null, System.Globalization.CultureInfo.InvariantCulture));
                else sb.Append(v.ToString());
            }
            return sb.ToString();
        }
        #endregion

        #region Connection
        /// <summary>Rolls back an unfinished transaction and closes the engine's connection; the engine stays usable.</summary>
        public void DisposeConnection()
        {
            // An unfinished transaction is rolled back, not committed.
            if (transaction != null) RollbackTransaction();
            if (connection != null)
            {
                connection.Dispose();
                // Cleared so the SqlConnection property builds a new connection on the next
                // command.
                connection = null;
            }
        }

        public void Dispose()
        {
            DisposeConnection();
            // Clears the slot only if this engine is the current one, so disposing an older engine
            // leaves a newer one in place. The check reads the calling thread's slot.
            if (currentInstance == this) currentInstance = null;
        }
        #endregion

        /// <summary>One executed query: its label (or text), duration and the command with its parameters.</summary>
        public class LongQuery
        {
            public readonly string Name;
            public readonly TimeSpan Duration;
            /// <summary>
            /// Command text followed by its formatted parameters, as built in
            /// LongQueryCollection.Add.
            /// </summary>
            public readonly string Cmd;

            public LongQuery(string name, TimeSpan duration, string cmd)
            {
                Name = name;
                Duration = duration;
                Cmd = cmd;
            }
        }

        /// <summary>Keeps the longest queries (longest first); TotalCount and TotalDuration cover all queries.</summary>
        public class LongQueryCollection
        {
            private List<LongQuery> items = new List<LongQuery>();
            private int totalCount;
            private TimeSpan totalDuration;

            public int Count { get { return items.Count; } }
            public int TotalCount { get { return totalCount; } }
            public TimeSpan TotalDuration { get { return totalDuration; } }
            public LongQuery this[int index] { get { return items[index]; } }

            internal void Add(string name, TimeSpan duration, string commandText, SqlParameter[] parameters)
            {
                // Totals include every query, even those not kept in the list.
                totalCount++;
                totalDuration += duration;
                int i = 0;
                while (i < items.Count && items[i].Duration >= duration) i++;
                // Position 10 or beyond means the query is shorter than all ten kept entries.
                // Example: with ten entries down to 50 ms, a 40 ms query is counted but not
                // stored.
                if (i >= LONG_QUERIES_KEPT) return;
                items.Insert(i, new LongQuery(name, duration, commandText + " " + GetParametersString(parameters)));
                // After an insert into a full list, the shortest entry falls off the end. A 60 ms
                // query goes ahead of the 50 ms entries and the last of them is removed.
                if (items.Count > LONG_QUERIES_KEPT) items.RemoveAt(LONG_QUERIES_KEPT);
            }

            internal void Clear()
            {
                items.Clear();
                totalCount = 0;
                totalDuration = TimeSpan.Zero;
            }
        }
    }
}
