using System.Collections.Generic;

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
	}
}
