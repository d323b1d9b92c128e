using System;
using Quaretix.InShop.Designer.Codebooks;
using System.Windows.Forms;
namespace Quaretix.InShop.Designer.Modules.Orders
{
	public partial class ModuleControl : System.Windows.Forms.UserControl
	{
		private OrdersCodebook ordersCodebook;		

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ModuleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.Name = "ModuleControl";
			this.Size = new System.Drawing.Size(773, 473);
			this.ResumeLayout(false);
		}

		public OrdersCodebook OrdersCodebook
		{
			get 
			{ 
				return ordersCodebook; 
			}
		}

		public void LoadSettings()
		{
			EnsureLastOrdersDownloadDateLoaded();
		}

		private void EnsureLastOrdersDownloadDateLoaded()
		{
			if (InstanceInfo.Infrastructure.LastOrdersDownloadDate == DateTime.MinValue)
				LoadLastOrdersDownloadDate();					
		}

		private void LoadLastOrdersDownloadDate()
		{
			string sql = "select * from svr_garbage where strKey=@key";
			
			object exeRes = InstanceInfo.Infrastructure.DbEngine.ExecuteScalar(System.Data.CommandType.Text, sql, new System.Data.SqlClient.SqlParameter("@key", "LastOrdersDownloadDate"));

			if (exeRes != null && exeRes != System.DBNull.Value && !string.IsNullOrEmpty(exeRes.ToString()))
			{
				string strValue = exeRes.ToString();

				DateTime dtLastOrdersDate;

				if (DateTime.TryParse(strValue, out dtLastOrdersDate))
				{
					InstanceInfo.Infrastructure.LastOrdersDownloadDate = dtLastOrdersDate;
					InstanceInfo.Infrastructure.BusinessCore.DateLastOrdersDownloaded = dtLastOrdersDate;
				}
			}
			if (InstanceInfo.Infrastructure.LastOrdersDownloadDate == DateTime.MinValue)
				MethodInvoker.BeginGetLastOrdersDownloadDate();
			exeRes = InstanceInfo.Infrastructure.DbEngine.ExecuteScalar(System.Data.CommandType.Text, sql, new System.Data.SqlClient.SqlParameter("@key", "PrevOrdersDownloadDate"));
			if (exeRes != null && exeRes != System.DBNull.Value && !string.IsNullOrEmpty(exeRes.ToString()))
			{
				string strValue = exeRes.ToString();

				DateTime dtPrevOrdersDate;

				if (DateTime.TryParse(strValue, out dtPrevOrdersDate))
				{
					InstanceInfo.Infrastructure.PrevOrdersDownloadDate = dtPrevOrdersDate;
				}
			}
		}
		public void ShowInfoOrdersDownloaded()
		{
			if (InstanceInfo.LastOrdersDownloadStart > DateTime.MinValue && InstanceInfo.LastOrdersDownloadStart > DateTime.Today.AddHours(-2))
			{
				int count = getLastNewDownloadedOrders();
				if (count >= 0)
					ShowInfoOrdersDownloaded(count);
			}
		}
		public void ShowInfoOrdersDownloaded(int count)
		{
			this.OrdersCodebook.ShowInfoOrdersDownloaded(count);			
		}
		public void SaveSettings()
		{
			if (ordersCodebook != null && ordersCodebook.DataGrid != null && ordersCodebook.DataGrid.GridDefinition != null)
			{
				ordersCodebook.DataGrid.GridDefinition.SaveDefinition();
			}
			if (ordersCodebook != null)
				ordersCodebook.SaveSettings();
		}
	}
}
