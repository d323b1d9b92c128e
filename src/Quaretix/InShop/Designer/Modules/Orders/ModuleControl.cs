/*
 * Hosts the orders codebook in this control and counts newly downloaded orders for the download
 * notice. The constructors create the codebook and register it through CodebookHelper with the
 * shared infrastructure and module ID. The count depends on download dates that LoadSettings reads
 * into InstanceInfo.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.Orders
{
	public partial class ModuleControl : UserControl
	{
		/// <summary>
		/// The parameterless constructor always requests that data be loaded.
		/// </summary>
		public ModuleControl()
			: this(true)
		{
		}

		public ModuleControl(bool dataNeeded)
		{
			ordersCodebook = new OrdersCodebook();
			CodebookHelper.InstantiateCodebook(this, true, ordersCodebook, dataNeeded
					, InstanceInfo.Infrastructure, InstanceInfo.Infrastructure.InterModuleMethodInvoker
					, new CodebookParameter("ShowDetailClientArea", true)
					, new CodebookParameter("ModuleID", InstanceInfo.ModuleInstance.ModuleUniqueID)
				);			
		}

		public void EnsureData()
		{
			ordersCodebook.EnsureData();
		}
		/// <summary>
		/// Returns -1 when no date window applies or the count is null, and
		/// ShowInfoOrdersDownloaded shows nothing for a negative result.
		/// </summary>
		private int getLastNewDownloadedOrders()
		{
			// Uses the previous download date only if it is set and earlier than the last one;
			// otherwise it falls back to the start and finish of the last download run.
			if (InstanceInfo.Infrastructure.PrevOrdersDownloadDate > DateTime.MinValue && InstanceInfo.Infrastructure.PrevOrdersDownloadDate < InstanceInfo.Infrastructure.LastOrdersDownloadDate)
			{
				string sql = "select count(*) from [Order] INNER JOIN ISObject ON ISObject.intIDISObject = [Order].intIDISObject and ISObject.bitIsDeleted=0 WHERE [Order].datCreatedOn > @datCreatedOn";
				using (SqlDataReader reader =
					  InstanceInfo.Infrastructure.DbEngine.ExecuteReader(System.Data.CommandType.Text, sql, new SqlParameter("@datCreatedOn", InstanceInfo.Infrastructure.PrevOrdersDownloadDate)))
				{
					if (reader.Read())
					{
						if (!reader.IsDBNull(0))
							return reader.GetInt32(0);
					}
				}
			}
			else
			{
				if (InstanceInfo.LastOrdersDownloadStart > DateTime.MinValue)
				{
					// This window filters on the ISObject creation time, and its end is inclusive.
					string sql = "select count(*) from [Order] INNER JOIN ISObject ON ISObject.intIDISObject = [Order].intIDISObject and ISObject.bitIsDeleted=0 WHERE [ISObject].datCreatedOn > @datFrom and [ISObject].datCreatedOn <= @datTo";
					var from = new SqlParameter("@datFrom", InstanceInfo.LastOrdersDownloadStart);
					var to = new SqlParameter("@datTo", InstanceInfo.LastOrdersDownloadFinished);
					using (SqlDataReader reader =
						  InstanceInfo.Infrastructure.DbEngine.ExecuteReader(System.Data.CommandType.Text, sql, from, to))
					{
						if (reader.Read())
						{
							if (!reader.IsDBNull(0))
								return reader.GetInt32(0);
						}
					}
				}
			}
			return -1;
		}
	}
}
