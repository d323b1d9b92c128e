using System;

namespace Quaretix.InShop
{
    /// <summary>
    /// One warehouse (shop database) of the configuration: its index in the
    /// "Shop.DatabaseLayer.ConnectionString.&lt;n&gt;" sections and where its database is.
    /// </summary>
    [Serializable]
    public class WarehouseInfo
    {
        private int warehouseIndex;
        private string dbServerName;
        private string dbName;
        private string shopName;

        public WarehouseInfo(int warehouseIndex, string dbServerName, string dbName, string shopName)
        {
            this.warehouseIndex = warehouseIndex;
            this.dbServerName = dbServerName;
            this.dbName = dbName;
            this.shopName = shopName;
        }

        public int WarehouseIndex { get { return warehouseIndex; } }
        public string DBServerName { get { return dbServerName; } }
        public string DBName { get { return dbName; } }
        public string ShopName { get { return shopName; } }

        public override bool Equals(object obj)
        {
            WarehouseInfo other = obj as WarehouseInfo;
            return other != null && other.warehouseIndex == warehouseIndex
                && String.Equals(other.dbServerName, dbServerName, StringComparison.OrdinalIgnoreCase)
                && String.Equals(other.dbName, dbName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return warehouseIndex.GetHashCode() ^ (dbName ?? String.Empty).ToLowerInvariant().GetHashCode();
        }
    }
}
