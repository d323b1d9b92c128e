using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataConnectors
{
	/// <summary>
	/// Time of the last transfer of an entity of a connector, kept in the InShop database
	/// (table DataConnectorLastTransfer, made when missing).
	/// </summary>
	public static class DBLastTransfer
	{
		private const string EnsureTable =
			"if not exists (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[DataConnectorLastTransfer]') AND type = N'U') " +
			"CREATE TABLE dbo.DataConnectorLastTransfer (ConnectorName nvarchar(100) NOT NULL, EntityName nvarchar(200) NOT NULL, LastTransfer datetime NOT NULL, " +
			"CONSTRAINT PK_DataConnectorLastTransfer PRIMARY KEY (ConnectorName, EntityName))";

		public static void setLastTransfer(DBEngine dbEngine, string connectorName, string entityName, SqlDateTime lastTransfer)
		{
			dbEngine.ExecuteNonQuery(CommandType.Text, EnsureTable);
			dbEngine.ExecuteNonQuery(CommandType.Text,
				"UPDATE DataConnectorLastTransfer SET LastTransfer = @LastTransfer WHERE ConnectorName = @ConnectorName AND EntityName = @EntityName; " +
				"IF @@ROWCOUNT = 0 INSERT INTO DataConnectorLastTransfer (ConnectorName, EntityName, LastTransfer) VALUES (@ConnectorName, @EntityName, @LastTransfer)",
				new SqlParameter("@ConnectorName", connectorName), new SqlParameter("@EntityName", entityName), new SqlParameter("@LastTransfer", lastTransfer));
		}

		public static void setLastTransfer(DBEngine dbEngine, string connectorName, string entityName, DateTime lastTransfer)
		{
			setLastTransfer(dbEngine, connectorName, entityName, (SqlDateTime)lastTransfer);
		}

		/// <summary>Last transfer of the entity; SqlDateTime.MinValue when there was none.</summary>
		public static SqlDateTime getLastTransfer(DBEngine dbEngine, string connectorName, string entityName)
		{
			dbEngine.ExecuteNonQuery(CommandType.Text, EnsureTable);
			object value = dbEngine.ExecuteScalar(CommandType.Text,
				"SELECT LastTransfer FROM DataConnectorLastTransfer WHERE ConnectorName = @ConnectorName AND EntityName = @EntityName",
				new SqlParameter("@ConnectorName", connectorName), new SqlParameter("@EntityName", entityName));
			return value == null || value == DBNull.Value ? SqlDateTime.MinValue : new SqlDateTime((DateTime)value);
		}

		/// <summary>
		/// Last export of the entity as the older connectors kept it, under any connector name;
		/// DateTime.MinValue when there was none.
		/// </summary>
		public static DateTime getLastExportTransfer_OldVersion(DBEngine dbEngine, string entityName)
		{
			dbEngine.ExecuteNonQuery(CommandType.Text, EnsureTable);
			object value = dbEngine.ExecuteScalar(CommandType.Text,
				"SELECT MAX(LastTransfer) FROM DataConnectorLastTransfer WHERE EntityName = @EntityName",
				new SqlParameter("@EntityName", entityName));
			return value == null || value == DBNull.Value ? DateTime.MinValue : (DateTime)value;
		}
	}
}
