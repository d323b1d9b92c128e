/*
 * Defines Account's nested types: the points-state and provider enums, the options object that
 * sizes generated passwords, and the two order summaries behind OrderSummary and
 * MerchantOrderSummary. AccountOrdersSummary runs one grouped SQL query and keeps only its first
 * row. MerchantAccountOrdersSummary keeps every per-currency row in a list that CalculateSummary
 * folds into its own totals, converting other currencies with their root exchange rate.
 * LoadOrdersSummary must run before CalculateSummary, as Account.MerchantOrderSummary does.
 */
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class Account  
	{
		/// <summary>
		/// Stored as a short in PointsAccountAccess. 0 is not a member here and means the loyalty
		/// default applies.
		/// </summary>
		public enum EnumPointsAccountState : int { ACTIVE = 1, SUSPENDED = 2, DISABLED = 3 };
		/// <summary>
		/// The second member takes the implicit value 1.
		/// </summary>
		public enum EnumProviderID : int { NONE = 0, MOJEID}

		/// <summary>
		/// Nastaveni pro generovani nahodneho retezce zadane delky tvoreneho pismeny, cislicemi a znaky.
		/// </summary>
		public class PasswordGeneratorOptions
		{
			/// <summary>
			/// The Length attribute indicates whole length of generated password, the NumbersCount and SpCharsCount store number of numbers and special chars.
			/// The rest of the length is filled up by letters.
			/// </summary>
			/// <returns></returns>
			public int GetLettersCount()
			{
				// Counts for disabled kinds are not subtracted. Example with the length
				// constructor and length 10: NumbersCount is 4 and SpCharsCount stays 2, so 10 - 4
				// - 2 gives 4 letters.
				int Result = this.Length;
				if (this.UseNumbers) Result = Result - this.NumbersCount;
				if (this.UseSpChars || this.UseVerySpChars) Result = Result - SpCharsCount;
				return Result;
			}

			public bool UseCapitals = true;
			public bool UseLowercase = true;
			public bool UseNumbers = true;
			public bool UseSpChars = true;
			public bool UseVerySpChars = false;
			public int Length = 8;
			public int NumbersCount = 4;
			public int SpCharsCount = 2;
	
			public PasswordGeneratorOptions ()
			{
			}
	
			public PasswordGeneratorOptions(int len)
			{
				this.Length = len;
				// Integer division splits what is left after the special characters: length 9
				// gives (9 - 2) / 2 = 3 digits, with 4 letters remaining.
				NumbersCount = (Length-SpCharsCount)/2;
			}
		}

		public class AccountOrdersSummary
		{
			/// <summary>
			/// Read from SQL as an int but kept as a double, so merchant totals can be summed in
			/// CalculateSummary.
			/// </summary>
			private double _Count = 0;
			protected int _IDAccount = 0;
			private double _TotalPrice = 0;
			private double _TotalPriceWithVAT = 0;
			private int _IDCurrency = 0;
			private double _OrderedItemsPrice = 0;
			private double _OrderedItemsPriceWithVat = 0;

			internal virtual void LoadOrdersSummary(DBEngine dbengine, int IDAccount)
			{
				System.Text.StringBuilder SqlStatement = new System.Text.StringBuilder();
                // The account's orders are grouped by currency and sorted by total, highest first.
                // Only the first row is read, so the result covers the currency with the largest
                // total rather than all orders.
                SqlStatement.Append("SELECT Count(*),Sum(numMerchantPrice) as OrderItemsPrice, Sum(numMerchantPriceWithVAt) as OrderItemsPriceWithVat ,Sum(numMerchantPriceAndPayment) as TotalPrice, Sum(numMerchantPriceAndPaymentWithVAT) as TotalPriceWithVat,intIDCurrency ");
						
				SqlStatement.Append(" FROM [Order] INNER JOIN ISOBJECT ON ISObject.intIDISObject = [Order].intIDISObject ");
				SqlStatement.Append(string.Format(" WHERE intIDOrderingAccount ={0}  and intInnerOrderState<>3 and  intInnerOrderState<>4 ",IDAccount)); //return order = 3, finished =4
				// Orders whose ISObject is marked deleted are excluded, with a null flag counted
				// as not deleted.
				SqlStatement.Append(" AND IsNull(ISObject.bitIsDeleted,0)=0 ");
				SqlStatement.Append(" GROUP BY intIDCurrency ");
				SqlStatement.Append(" ORDER BY TotalPrice desc");
				SqlDataReader dr = dbengine.ExecuteReader("AccountOrdersSummary", CommandType.Text, SqlStatement.ToString());
				//single logic
				try
				{
					if (dr.Read())
					{
						// A null column leaves its field at 0, so an account without matching
						// orders reports zero counts and totals.
						if (!dr.IsDBNull(0)) this.Count = dr.GetInt32(0);
						if (!dr.IsDBNull(1)) this.OrderedItemsPrice = dr.GetDouble(1);
						if (!dr.IsDBNull(2)) this.OrderedItemsPriceWithVat = dr.GetDouble(2);
						if (!dr.IsDBNull(3)) this.TotalPrice = dr.GetDouble(3);
						if (!dr.IsDBNull(4)) this.TotalPriceWithVAT = dr.GetDouble(4);
						if (!dr.IsDBNull(5)) this.IDCurrency = dr.GetInt32(5);
					}
				}
				finally
				{
					dr.Close(); //Enforce closuyre
				}
				_IDAccount = IDAccount;
			}

			public int IDAccount { get { return _IDAccount; } }

			public double Count
			{
				get { return _Count; }
				set { _Count = value; }
			}

			public double TotalPrice
			{
				get { return _TotalPrice; }
				set { _TotalPrice = value; }
			}

			public double TotalPriceWithVAT
			{
				get { return _TotalPriceWithVAT; }
				set { _TotalPriceWithVAT = value; }
			}

			public int IDCurrency
			{
				get { return _IDCurrency; }
				set { _IDCurrency = value; }
			}

			public double OrderedItemsPrice
			{
				get { return _OrderedItemsPrice; }
				set { _OrderedItemsPrice = value; }
			}

			public double OrderedItemsPriceWithVat
			{
				get { return _OrderedItemsPriceWithVat; }
				set { _OrderedItemsPriceWithVat = value; }
			}

		}

		public class MerchantAccountOrdersSummary: AccountOrdersSummary
		{
			/// <summary>
			/// Amounts are multiplied by each order's stored conversion rate (1.0 when null) and
			/// grouped by root currency. Each row becomes one entry in list, and this object's own
			/// totals stay 0 until CalculateSummary runs.
			/// </summary>
			internal override void LoadOrdersSummary(DBEngine dbengine, int IDAccount)
			{
				_IDAccount = IDAccount;
				System.Text.StringBuilder SqlStatement = new System.Text.StringBuilder();
				SqlStatement.Append("SELECT Count(*),Sum(numMerchantPrice * IsNull(numExchangeRateUsedForConversion, 1.0)) as OrderItemsPrice, Sum(numMerchantPriceWithVAt * IsNull(numExchangeRateUsedForConversion, 1.0)) as OrderItemsPriceWithVat ,Sum(numMerchantPriceAndPayment * IsNull(numExchangeRateUsedForConversion, 1.0)) as TotalPrice, Sum(numMerchantPriceAndPaymentWithVAT * IsNull(numExchangeRateUsedForConversion, 1.0)) as TotalPriceWithVat,intIDRootCurrency ");
						
				SqlStatement.Append(" FROM [Order] INNER JOIN ISOBJECT ON ISObject.intIDISObject = [Order].intIDISObject ");
				SqlStatement.Append(string.Format(" WHERE intIDOrderingAccount ={0}  and intInnerOrderState<>3 and  intInnerOrderState<>4 ",IDAccount)); //return order = 3, finished =4
				SqlStatement.Append(" AND IsNull(ISObject.bitIsDeleted,0)=0 ");
				SqlStatement.Append(" GROUP BY intIDRootCurrency ");
				SqlDataReader dr = dbengine.ExecuteReader("Account.LoadOrdersSummary", CommandType.Text, SqlStatement.ToString());
				try
				{
					while (dr.Read())
					{
						AccountOrdersSummary sum = new AccountOrdersSummary();
						if (!dr.IsDBNull(0)) sum.Count = dr.GetInt32(0);
						if (!dr.IsDBNull(1)) sum.OrderedItemsPrice = dr.GetDouble(1);
						if (!dr.IsDBNull(2)) sum.OrderedItemsPriceWithVat = dr.GetDouble(2);
						if (!dr.IsDBNull(3)) sum.TotalPrice = dr.GetDouble(3);
						if (!dr.IsDBNull(4)) sum.TotalPriceWithVAT = dr.GetDouble(4);
						if (!dr.IsDBNull(5)) sum.IDCurrency = dr.GetInt32(5);
						list.Add(sum);
					}
				}
				finally
				{
					dr.Close(); //Enforce closuyre
				}
			}

			internal void CalculateSummary(BusinessCore Core)
			{
				// Adds every row onto the current totals, so it is meant to run once after
				// loading. Counts are summed for all rows. Rows in the default currency are added
				// as they are; others are converted with that currency's RootCurrencyExchangeRate,
				// using 1 when the currency is not found.
				int DefCurrency = Core.PriceModule.DefaultCurrency.IDCurrency;
				for (int i = 0; i < list.Count; i++)
				{
					this.Count = this.Count + list[i].Count;
					if (list[i].IDCurrency == DefCurrency)
					{ 
						this.OrderedItemsPrice = this.OrderedItemsPrice + list[i].OrderedItemsPrice;
						this.OrderedItemsPriceWithVat = this.OrderedItemsPriceWithVat + list[i].OrderedItemsPriceWithVat;
						this.TotalPrice = this.TotalPrice + list[i].TotalPrice;
						this.TotalPriceWithVAT = this.TotalPriceWithVAT + list[i].TotalPriceWithVAT;
					}
					else 
					{
						double rate = 1;
						Currency ordercurrency = Core.GetCurrency(list[i].IDCurrency);
						if (ordercurrency != null)
							rate = ordercurrency.RootCurrencyExchangeRate;
						this.OrderedItemsPrice       = this.OrderedItemsPrice       + CalcPrice.ExchangeCurrency(list[i].OrderedItemsPrice, rate);
						this.OrderedItemsPriceWithVat       = this.OrderedItemsPriceWithVat       + CalcPrice.ExchangeCurrency(list[i].OrderedItemsPriceWithVat, rate);
						this.TotalPrice       = this.TotalPrice       + CalcPrice.ExchangeCurrency(list[i].TotalPrice, rate);
						this.TotalPriceWithVAT  = this.TotalPriceWithVAT  + CalcPrice.ExchangeCurrency(list[i].TotalPriceWithVAT, rate);
					}
				}
			}

			/// <summary>
			/// Filled only by this class's LoadOrdersSummary and read only by CalculateSummary.
			/// </summary>
			private System.Collections.Generic.List<AccountOrdersSummary> list = new System.Collections.Generic.List<AccountOrdersSummary>();
		}
	}
}
