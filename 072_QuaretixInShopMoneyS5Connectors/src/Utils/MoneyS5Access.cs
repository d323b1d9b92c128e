using System;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;

namespace Quaretix.InShop.MoneyS5Connectors
{
	/// <summary>
	/// Direct access to the SQL database of Money S5 (reached through its connection string).
	/// </summary>
	public class MoneyS5Access : ExternalDataSourceAccess
	{
		private string _connectionString;

		public MoneyS5Access(string database, string serverFullName, bool windowsAuth, string password, string userID)
		{
			_connectionString = SQLDataProvider.GetConnectionString(database, serverFullName, windowsAuth, password, userID);
		}

		/// <summary>The database of Money S5 can be opened; error tells why not.</summary>
		public static bool DBIsJetSoft(string database, string serverFullName, bool windowsAuth, string password, string userID, out string error)
		{
			error = string.Empty;
			try
			{
				using (SqlConnection connection = new SqlConnection(SQLDataProvider.GetConnectionString(database, serverFullName, windowsAuth, password, userID)))
				{
					connection.Open();
					return string.Compare(connection.Database, database, true) == 0;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				return false;
			}
		}
	}
}
