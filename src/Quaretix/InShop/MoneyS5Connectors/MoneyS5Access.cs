using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.MoneyS5Connectors.Utils;

namespace Quaretix.InShop.MoneyS5Connectors
{
	/// <summary>
	/// Direct access to the SQL database of Money S5 (reached through its connection string) for the
	/// Designer's mapping: every code list comes from the connector's named SQL command of the same
	/// name (SQLAccess parameters of the deployed configuration's binding), run for its e-shop; a
	/// record gives its first column as the ID and its second (if any) as the code.
	/// </summary>
	public class MoneyS5Access : ExternalDataSourceAccess
	{
		private string _connectionString;

		public MoneyS5Access(string database, string serverFullName, bool windowsAuth, string password, string userID)
		{
			_connectionString = SQLDataProvider.GetConnectionString(database, serverFullName, windowsAuth, password, userID);
		}

		/// <summary>Named commands; by default those of the deployed connector configuration.</summary>
		public MoneyS5SQLAccessCommands SQLAccesCommands { get; set; }
		public string SelectedEShop { get; set; }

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

		private List<DatabaseRow> GetList(string name)
		{
			if (SQLAccesCommands == null)
			{
				Quaretix.InShop.DataConnectors.DataExchangeLayer.Binding binding = ConfigurationManager.Load(DataConnectorDeployer.GetConfigPath(typeof(MoneyS5Connector))).Channels.Export.Binding;
				SQLAccesCommands = new MoneyS5SQLAccessCommands(binding.GetParameterByType<SQLAccess>());
				if (SelectedEShop == null)
					SelectedEShop = binding.GetParameterByName("eShopGUID").Value;
			}
			string command = SQLAccesCommands.GetCommandByNameAndApplyEshopGUI(name, SelectedEShop);
			if (string.IsNullOrEmpty(command))
				throw new InvalidOperationException(string.Format("Příkaz {0} pro DB Money S5 není v konfiguraci.", name));
			return ReadRows(_connectionString, command);
		}

		public override List<DatabaseRow> GetPrices() { return GetList("GetPrices"); }
		public override List<DatabaseRow> GetCurrencies() { return GetList("GetCurrencies"); }
		public override List<DatabaseRow> GetCountries() { return GetList("GetCountries"); }
		public override List<DatabaseRow> GetVatRates() { return GetList("GetVatRates"); }
		public override List<DatabaseRow> GetPaymentTypes() { return GetList("GetPaymentTypes"); }
	}
}
