using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer.SQLObjects;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.SQLDataAccessProvider
{
	/// <summary>
	/// Data provider of a connector whose external system is an SQL database (parameters SQLServerName,
	/// SQLInstanceName, SQLAuthorization, SQLID, SQLPassword, SQLDB of the export binding). Its data
	/// are read and written record by record by the document reader and writer, so Select and Update
	/// only report completion.
	/// </summary>
	public class SQLDataProvider : DataProvider
	{
		private DBEngine _dbEngine;

		public SQLDataProvider(Configuration configuration, IRelationDatabase relationDatabase)
			: base(configuration, relationDatabase)
		{
		}

		/// <summary>Connection string of the database; windowsAuth = integrated security.</summary>
		public static string GetConnectionString(string database, string serverFullName, bool windowsAuth, string password, string userID)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = serverFullName.TrimEnd('\\');
			builder.InitialCatalog = database;
			builder.IntegratedSecurity = windowsAuth;
			if (!windowsAuth)
			{
				builder.UserID = userID;
				builder.Password = password;
			}
			return builder.ConnectionString;
		}

		private string GetParameter(Binding binding, string name)
		{
			Parameter parameter = binding.GetParameterByName(name);
			return parameter == null ? null : parameter.Value;
		}

		/// <summary>Engine of the external database.</summary>
		public DBEngine DBEngine
		{
			get
			{
				if (_dbEngine == null)
				{
					Binding binding = Configuration.Channels.Export.Binding;
					string server = GetParameter(binding, "SQLServerName");
					string instance = GetParameter(binding, "SQLInstanceName");
					if (!string.IsNullOrEmpty(instance)) server += "\\" + instance;
					_dbEngine = new DBEngine(GetConnectionString(GetParameter(binding, "SQLDB"), server,
						!Convert.ToBoolean(GetParameter(binding, "SQLAuthorization")), GetParameter(binding, "SQLPassword"), GetParameter(binding, "SQLID")));
				}
				return _dbEngine;
			}
		}

		private static SqlParameter[] CloneParameters(IEnumerable<SqlParameter> parameters)
		{
			List<SqlParameter> result = new List<SqlParameter>();
			if (parameters != null)
				foreach (SqlParameter parameter in parameters)
					result.Add((SqlParameter)((ICloneable)parameter).Clone());
			return result.ToArray();
		}

		/// <summary>List of the first values of the query's records (one column a record).</summary>
		public SQLObjectTable CreateObjTableAsArrayOfOneArgument(string query, SqlParameter[] parameters)
		{
			SQLObjectTable table = new SQLObjectTable();
			if (string.IsNullOrEmpty(query)) return table;
			using (SqlDataReader reader = DBEngine.ExecuteReader(CommandType.Text, query, CloneParameters(parameters)))
			{
				while (reader.Read())
					table.Columns.Add(new SQLObjectColumn(reader.GetName(0), reader.IsDBNull(0) ? null : reader.GetValue(0)));
			}
			return table;
		}

		/// <summary>
		/// Next record of the command's reader (opened on the first call) as a table; an empty table
		/// when the records have run out.
		/// </summary>
		public SQLObjectTable CreateObjTableOverOneRow(string command, SqlParameter[] parameters, ref SqlDataReader reader)
		{
			SQLObjectTable table = new SQLObjectTable();
			if (string.IsNullOrEmpty(command)) return table;
			if (reader == null)
				reader = DBEngine.ExecuteReader(CommandType.Text, command, CloneParameters(parameters));
			if (!reader.IsClosed && reader.Read())
				table.Columns.AddRange(SQLObjectTable.ReadColumns(reader));
			return table;
		}

		/// <summary>Adds the records of an item query as rows named by the subquery.</summary>
		public void CreateItemRowsObjTable(string query, SqlParameter[] parameters, string name, string type, ref SQLObjectTable table)
		{
			if (table == null) table = new SQLObjectTable();
			using (SqlDataReader reader = DBEngine.ExecuteReader(CommandType.Text, query, CloneParameters(parameters)))
			{
				while (reader.Read())
				{
					SQLObjectRow row = new SQLObjectRow(name, type);
					row.Columns.AddRange(SQLObjectTable.ReadColumns(reader));
					table.Rows.Add(row);
				}
			}
		}

		private static SqlParameter[] GetParameters(List<SQLObjectColumn> columns, List<SqlParameter> optionParams)
		{
			List<SqlParameter> result = new List<SqlParameter>();
			foreach (SQLObjectColumn column in columns)
				result.Add(new SqlParameter(column.Name.StartsWith("@") ? column.Name : "@" + column.Name, column.Value ?? DBNull.Value));
			result.AddRange(CloneParameters(optionParams));
			return result.ToArray();
		}

		/// <summary>
		/// Runs the table's command with its columns as parameters, then the command of each row with
		/// the row's columns (the option parameters go with every command).
		/// </summary>
		public void SaveObjTable(SQLObjectTable table, List<SqlParameter> optionParams)
		{
			if (!string.IsNullOrEmpty(table.CommandText))
				DBEngine.ExecuteNonQuery(CommandType.Text, table.CommandText, GetParameters(table.Columns, optionParams));
			foreach (SQLObjectRow row in table.Rows)
				if (!string.IsNullOrEmpty(row.CommandText))
					DBEngine.ExecuteNonQuery(CommandType.Text, row.CommandText, GetParameters(row.Columns, optionParams));
		}

		public void ReleaseReader(SqlDataReader reader)
		{
			if (reader != null && !reader.IsClosed) reader.Close();
		}

		public override void Select(Channel channel)
		{
			OnSelectCompleted(new EventArgs<States>(States.Success));
		}

		public override void Update(Channel channel)
		{
			OnUpdateCompleted(new EventArgs<States>(States.Success));
		}
	}
}
