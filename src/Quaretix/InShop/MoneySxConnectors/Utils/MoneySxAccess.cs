using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;
using Quaretix.InShop.DataExchange.DataConnectors;

namespace Quaretix.InShop.MoneySxConnectors.Utils
{
	/// <summary>
	/// E-shop of the Money Sx database the exchange belongs to.
	/// </summary>
	public class MoneySxeShopGUID
	{
		public MoneySxeShopGUID(string guid, string name)
		{
			GUID = guid;
			Name = name;
		}

		public string GUID { get; private set; }
		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// Direct read of the Money Sx database for the Designer's mapping: every list comes from the
	/// connector's named SQL command of the same name (SQLAccess parameters of the binding), run for
	/// the selected e-shop; a record gives its first column as the ID and its second (if any) as the
	/// code.
	/// </summary>
	public class MoneySxAccess : ExternalDataSourceAccess
	{
		private string _connectionString;

		public MoneySxAccess(string database, string serverFullName, bool windowsAuth, string password, string userID)
			: this(SQLDataProvider.GetConnectionString(database, serverFullName, windowsAuth, password, userID))
		{
		}

		public MoneySxAccess(string connectionString)
		{
			_connectionString = connectionString;
		}

		public MoneySxSQLAccessCommands SQLAccesCommands { get; set; }
		public string SelectedEShop { get; set; }

		/// <summary>The database can be opened; exceptionText tells why not.</summary>
		public static bool DBIsMoneySx(string database, string serverFullName, bool windowsAuth, string password, string userID, out string exceptionText)
		{
			exceptionText = string.Empty;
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
				exceptionText = e.Message;
				return false;
			}
		}

		/// <summary>E-shops of the database (command GetEShopGUIDs of the deployed connector configuration: GUID, name).</summary>
		public static List<MoneySxeShopGUID> GetEShopGUIDs(string database, string serverFullName, bool windowsAuth, string password, string userID)
		{
			Quaretix.InShop.DataConnectors.Configurations.Configuration configuration = ConfigurationManager.Load(DataConnectorDeployer.GetConfigPath(typeof(MoneySxConnector)));
			MoneySxAccess access = new MoneySxAccess(database, serverFullName, windowsAuth, password, userID);
			access.SQLAccesCommands = new MoneySxSQLAccessCommands(configuration.Channels.Export.Binding.GetParameterByType<SQLAccess>());
			List<MoneySxeShopGUID> result = new List<MoneySxeShopGUID>();
			foreach (DatabaseRow row in access.GetRows("GetEShopGUIDs", access.SQLAccesCommands.GetCommandByName("GetEShopGUIDs")))
				result.Add(new MoneySxeShopGUID(row.ID, row.Code));
			return result;
		}

		private List<DatabaseRow> GetRows(string name, string command)
		{
			if (string.IsNullOrEmpty(command))
				throw new InvalidOperationException(string.Format("Příkaz {0} pro DB Money Sx není v konfiguraci.", name));
			return ReadRows(_connectionString, command);
		}

		private List<DatabaseRow> GetList(string name)
		{
			return GetRows(name, SQLAccesCommands.GetCommandByNameAndApplyEshopGUI(name, SelectedEShop));
		}

		public override List<DatabaseRow> GetPrices() { return GetList("GetPrices"); }
		public override List<DatabaseRow> GetCurrencies() { return GetList("GetCurrencies"); }
		public override List<DatabaseRow> GetVatRates() { return GetList("GetVatRates"); }
		public override List<DatabaseRow> GetPaymentTypes() { return GetList("GetPaymentTypes"); }
		public List<DatabaseRow> GetDeliveryMethods() { return GetList("GetDeliveryMethods"); }
		public List<DatabaseRow> GetLanguages() { return GetList("GetLanguages"); }
		public List<DatabaseRow> GetXMLUserData() { return GetList("GetXMLUserData"); }
		public List<DatabaseRow> GetAdrKeys() { return GetList("GetAdrKeys"); }
		public List<DatabaseRow> GetProductKeys() { return GetList("GetProductKeys"); }
		public List<DatabaseRow> GetKatKeys() { return GetList("GetKatKeys"); }

		/// <summary>Copies of the rows with the prefix before ID and code (as the flag mapping stores them).</summary>
		public List<DatabaseRow> GetPrefixedList(List<DatabaseRow> rows, string prefix)
		{
			List<DatabaseRow> result = new List<DatabaseRow>();
			if (rows != null)
				foreach (DatabaseRow row in rows)
					result.Add(new DatabaseRow(prefix + row.ID, prefix + row.Code));
			return result;
		}

		public List<DatabaseRow> GetMergedList(List<DatabaseRow> first, List<DatabaseRow> second)
		{
			List<DatabaseRow> result = new List<DatabaseRow>(first ?? new List<DatabaseRow>());
			if (second != null) result.AddRange(second);
			return result;
		}

		/// <summary>Records of the named command with the mapped values put in (column name, text value).</summary>
		public List<MoneySxSQLAccessCommands.CommandResultRow> GetResultFromSQLAccessByQueryName(string name, List<MoneySxSQLAccessCommands.CommandParamMapping> mapping)
		{
			string command = SQLAccesCommands.GetCommandByNameAndApplyMapping(name, mapping);
			if (string.IsNullOrEmpty(command))
				throw new InvalidOperationException(string.Format("Příkaz {0} pro DB Money Sx není v konfiguraci.", name));
			List<MoneySxSQLAccessCommands.CommandResultRow> result = new List<MoneySxSQLAccessCommands.CommandResultRow>();
			using (SqlConnection connection = new SqlConnection(_connectionString))
			using (SqlCommand sqlCommand = new SqlCommand(command, connection))
			{
				connection.Open();
				using (SqlDataReader reader = sqlCommand.ExecuteReader())
				{
					while (reader.Read())
					{
						MoneySxSQLAccessCommands.CommandResultRow row = new MoneySxSQLAccessCommands.CommandResultRow();
						for (int i = 0; i < reader.FieldCount; i++)
							row.Row.Add(new MoneySxSQLAccessCommands.CommandResultRowItem(reader.GetName(i), reader.IsDBNull(i) ? string.Empty : Convert.ToString(reader.GetValue(i))));
						result.Add(row);
					}
				}
			}
			return result;
		}
	}
}
