namespace Quaretix.InShop.DataConnectors.Log.File
{
	/// <summary>
	/// Store (warehouse) an exchange runs for, written at the head of logs.
	/// </summary>
	public class DataStoreInfo
	{
		private string _dbServerName;
		private string _dbName;
		private string _shopName;

		public DataStoreInfo(string dbServerName, string dbName, string shopName)
		{
			_dbServerName = dbServerName;
			_dbName = dbName;
			_shopName = shopName;
		}

		public string DBServerName
		{
			get { return _dbServerName; }
		}
		public string DBName
		{
			get { return _dbName; }
		}
		public string ShopName
		{
			get { return _shopName; }
		}
	}
}
