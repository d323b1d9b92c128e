using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
	/// <summary>
	/// Direct read of the code lists of the external system, offered by a setuper for mapping them
	/// in the Designer. A list the system does not have is empty.
	/// </summary>
	public abstract class ExternalDataSourceAccess
	{
		public virtual List<DatabaseRow> GetPrices()
		{
			return new List<DatabaseRow>();
		}

		public virtual List<DatabaseRow> GetCurrencies()
		{
			return new List<DatabaseRow>();
		}

		public virtual List<DatabaseRow> GetCountries()
		{
			return new List<DatabaseRow>();
		}

		public virtual List<DatabaseRow> GetVatRates()
		{
			return new List<DatabaseRow>();
		}

		public virtual List<DatabaseRow> GetPaymentTypes()
		{
			return new List<DatabaseRow>();
		}

		/// <summary>
		/// Runs a select on the system's database: each row gives its first column as the ID and its
		/// second, where there is one, as the code (else the ID again).
		/// </summary>
		protected static List<DatabaseRow> ReadRows(string connectionString, string command)
		{
			List<DatabaseRow> rows = new List<DatabaseRow>();
			using (SqlConnection connection = new SqlConnection(connectionString))
			using (SqlCommand sqlCommand = new SqlCommand(command, connection))
			{
				connection.Open();
				using (SqlDataReader reader = sqlCommand.ExecuteReader())
				{
					while (reader.Read())
					{
						string id = reader.IsDBNull(0) ? string.Empty : Convert.ToString(reader.GetValue(0));
						string code = reader.FieldCount > 1 && !reader.IsDBNull(1) ? Convert.ToString(reader.GetValue(1)) : id;
						rows.Add(new DatabaseRow(id, code));
					}
				}
			}
			return rows;
		}
	}
}
