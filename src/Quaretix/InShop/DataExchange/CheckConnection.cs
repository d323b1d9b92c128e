/*
 * Counts or lists the client machines that have open sessions on the configured SQL Server
 * database. Each query joins master..sysprocesses to master..sysdatabases and filters on the
 * database name from InitialCatalog, plus a program name. Both methods build the T-SQL text by
 * string concatenation and run it through the shared DBEngine. Neither method lets an exception
 * escape: each logs it through the supplied logger and returns an empty or zero result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.DataExchange
{
    public class CheckConnection
    {
        private DBEngine _dbEngine;

        public CheckConnection(DBEngine dbEngine)
        {
            _dbEngine = dbEngine;
        }

        /// <summary>
        /// Returns the number of distinct host names connected to this database under the
        /// connection string's ApplicationName, or 0 if the query yields null or anything throws.
        /// </summary>
        public int GetConnectStationCount(ILogger ProtocolSender)
        {
            string commandText = null;
            Object result = null;
			try
			{
                // The connection string is parsed so its catalog and application name can be
                // placed in the filter; doubling single quotes keeps each value inside its T-SQL
                // literal.
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(_dbEngine.ConnectionString);
                commandText = "select  count (distinct hostname) from master..sysprocesses " ;
                commandText += " inner join master..sysdatabases on sysdatabases.dbid= sysprocesses.dbid ";
                commandText = commandText + " where sysdatabases.[name] = '" + sb.InitialCatalog.Replace("'", "''") + "' and program_name = '" + sb.ApplicationName.Replace("'", "''") + "'";
                result = _dbEngine.ExecuteScalar(System.Data.CommandType.Text, commandText);
                return result == null ? 0 : Convert.ToInt32(result);
			}
			catch (Exception ex)
			{
				string info = string.Empty;
				// The log note holds the SQL text, plus the scalar when the conversion failed
				// after a value came back, so the failing input can be traced.
				info = string.IsNullOrEmpty(commandText) ? string.Empty : "sql: " + commandText;
				info += result == null ? string.Empty : " " + "object: " + result.ToString();
                if(String.IsNullOrEmpty(info)) ProtocolSender.LogException(ex);
                else ProtocolSender.LogException(ex, info);
                return 0;
			}
        }

        /// <summary>
        /// Returns host names, not a count, of sessions whose program_name is the fixed exchanger
        /// name rather than the connection string's ApplicationName.
        /// </summary>
        public List<string> GetExchangeCount(ILogger ProtocolSender)
        {
            List<string> clients = new List<string>();
            string commandText = null;
            try
            {
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder(_dbEngine.ConnectionString);
                commandText = "select distinct hostname from master..sysprocesses ";
                commandText += " inner join master..sysdatabases on sysdatabases.dbid= sysprocesses.dbid ";
                commandText = commandText + " where sysdatabases.[name] = '" + sb.InitialCatalog.Replace("'", "''") + "' and program_name = 'inShopDataEchanger'";
                using (var row = _dbEngine.ExecuteReader(System.Data.CommandType.Text, commandText))
                {
                    while (row.Read())
                    {
                        clients.Add(row.GetString(0));            
                    }
                }
            }
            catch (Exception ex)
            {
                string info = string.Empty;
                info = string.IsNullOrEmpty(commandText) ? string.Empty : "sql: " + commandText;
                if (string.IsNullOrEmpty(info)) ProtocolSender.LogException(ex);
                else ProtocolSender.LogException(ex, info);
            }
            // If reading fails partway, the hosts read before the failure are still returned.
            return clients;            
        }
    }
}
