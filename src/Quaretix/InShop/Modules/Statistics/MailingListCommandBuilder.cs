/*
 * Builds SQL fragments for mailing-campaign statistics, where each mailing's results cover a
 * window from one day before its send date to 28 days after. Results rows are tied to a mailing
 * when their text value matches a campaign name, and shop totals are summed over the same window.
 * In detail mode the window is anchored on @MailingStart, which getPreCommand declares and fills
 * from the selected campaign, so that prefix must run ahead of any fragment naming the variable.
 * Otherwise each row uses its own mailing's datDateTime.
 */
using System;
using Quaretix.InShop.ShopManager;

namespace Quaretix.InShop.Modules.Statistics
{
	public class MailingListCommandBuilder : CommandBuilder
	{
		public MailingListCommandBuilder(DBResultSetting dbResultSetting, ReportSetting setting, Period forPeriod)
			: base(dbResultSetting, setting, forPeriod)
		{ }

		/// <summary>
		/// Ignores period and previous, because the window is relative to M.datDateTime and so
		/// depends on the M alias added by getJoinsForSummarizedResTable. For example, a mailing
		/// sent on day 10 admits results dated from day 9 through day 38.
		/// </summary>
		override protected string getDateConditionForSummarizedResTable(Period period, bool previous)
		{
			return "Res.DateFrom >= DateAdd(day, -1, M.datDateTime) and Res.DateTo<= DateAdd(day, 28, M.datDateTime)";
		}

		/// <summary>
		/// Chains each result to its text value, then to the campaign of that name, then to its
		/// mailing. Results whose text matches no campaign name drop out of the inner joins.
		/// </summary>
		override protected string getJoinsForSummarizedResTable(DBResultSetting res, string tabAlias)
		{
			String ret = "\r\n\t INNER JOIN VLOG_Texts as T ON Res.IDText = T.intIDText \r\n";
			ret += "\t INNER JOIN MailingCampaign as C ON C.strCampaign = T.strValue \r\n";
			ret += "\t INNER JOIN EXCH_Mailing as M ON M.intIDMailing = C.intIDMailing \r\n";
			return ret;
		}

		override protected string getDateConditionForSummarizedShopTotals(Period period, bool previous)
		{
            if (isDetail)
                return "Totals.IDPeriod = 0 and Totals.DateFrom >= DateAdd(day, -1, @MailingStart) and Totals.DateTo <= DateAdd(day, 28, @MailingStart)";
            else return "Totals.IDPeriod = 0 and Totals.DateFrom >= DateAdd(day, -1, M.datDateTime) and Totals.DateTo <= DateAdd(day, 28, M.datDateTime)";
		}

		/// <summary>
		/// In summary mode the subquery adds EXCH_Mailing and groups by mailing, so each outer row
		/// is matched to its own mailing's totals through Mailing.intIDMailing. In detail mode one
		/// grouped row per report is joined.
		/// </summary>
		override protected string getShopTotalsJoinSummarized(string dateCondition)
		{
			string mySelect = string.Empty;
			if (!isDetail)
				mySelect = "M.intIDMailing, ";
			string q = " \tLEFT JOIN (Select IDReport, " + mySelect + "Sum(VisitsCount) as TotalsVisitsCount, Sum(OrdersCount) as TotalsOrdersCount, Sum(OrdersPrice) as TotalsOrdersPrice, Sum(OrdersPriceWithVat) as TotalsOrdersPriceWithVat \n";
			q += " from STAT_Results_ShopTotals as Totals \n";
			if (!isDetail)
			{
				q += "\t , EXCH_Mailing as M   \n";
			}
			q += "WHERE Totals.IDReport = " + _shopTotalsIDReport + "  and " + dateCondition + "\n";
			q += "GROUP BY IDReport " + mySelect + ") as Totals ON Totals.IDReport=" + _shopTotalsIDReport + "\n";
			if (!isDetail)
				q += "   AND Totals.intIDMailing=Mailing.intIDMailing \n";
			return q;
		}

		override protected string getResultsPeriodFields()
		{
			String ret = string.Empty;
			if (isDetail)
			{
				ret = "@MailingStart as StartResultsDate, DateAdd(day, 28, @MailingStart) as EndResultsDate";
			}
			else
			{
				ret = "Mailing.datDateTime as StartResultsDate, DateAdd(day, 28, Mailing.datDateTime) as EndResultsDate";
			}
			return ret;
		}

		protected override string getPreCommand()
		{
			if (isDetail && DetailParams.ContainsKey("selected"))
			{
				string value = getSelectedValue();
				string q = "Declare @MailingStart datetime; \n";
				q += "Select @MailingStart = Mailing.datDateTime \n";
				q += "FROM Exch_Mailing as Mailing \n";
				q += "   INNER JOIN MailingCampaign ON Mailing.intIDMailing = MailingCampaign.intIDMailing \n";
				// Single quotes are doubled so the campaign name stays inside the SQL string
				// literal, and a null selection becomes an empty name.
				q += "WHERE MailingCampaign.strCampaign='" + (value ?? string.Empty).Replace("'", "''") + "'; \n";
				return q;
			}
			else return string.Empty;
		}

		/// <summary>
		/// Shop totals are joined only in detail mode.
		/// </summary>
		override protected bool getJoinToShopTotalsRequired()
		{
			return isDetail;
		}

		override protected bool getIsFixedResultsPeriod()
		{
			return true;
		}

		/// <summary>
		/// An explicit FixedResultsPeriod option wins. Otherwise the period is 28 day-units from
		/// the report start date, matching the 28-day window in the SQL.
		/// </summary>
		override protected Period getFixedResultsPeriod()
		{
            if (_setting.Options.FixedResultsPeriod.HasValue)
                return base.getFixedResultsPeriod();
            Period ret = new Period(_setting.StartDate, SelPeriodTypeEnum.Day, true);
			ret.Multiply(28);
			return ret;
		}

		override protected bool getIsParInt1Needed()
		{
			return true;
		}

		override protected bool getIsParInt2Needed()
		{
			return true;
		}
	}
}
