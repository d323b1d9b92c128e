using System;
using System.Collections.Generic;

namespace Quaretix.InShop.Misc.Configuration
{
    /// <summary>
    /// Identifies one shop database (warehouse) of the configuration; passed between the
    /// scheduler service and the Designer, so it is serializable and compared by value.
    /// </summary>
    [Serializable]
    public class WarehouseInfo
    {
        private int _warehouseIndex;
        private string _dbServerName;
        private string _dbName;
        private string _shopName;

        public WarehouseInfo(int warehouseIndex, string dbServerName, string dbName, string shopName)
        {
            _warehouseIndex = warehouseIndex;
            _dbServerName = dbServerName;
            _dbName = dbName;
            _shopName = shopName;
        }

        public int WarehouseIndex { get { return _warehouseIndex; } }
        public string DBServerName { get { return _dbServerName; } }
        public string DBName { get { return _dbName; } }
        public string ShopName { get { return _shopName; } }

        public override bool Equals(object obj)
        {
            WarehouseInfo other = obj as WarehouseInfo;
            return other != null && other._warehouseIndex == _warehouseIndex && other._dbServerName == _dbServerName
                && other._dbName == _dbName && other._shopName == _shopName;
        }

        public override int GetHashCode()
        {
            return _warehouseIndex.GetHashCode() ^ (_dbName ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// A warehouse with its connection settings, as the section "Shop.DatabaseLayer.ConnectionString.N"
    /// of config.xml holds them (CS, SQLSERVER, DATABASENAME, UID, PWD, ShopName, UserPassword,
    /// PersonalDataKeyPassword).
    /// </summary>
    public class FullWarehouseInfo
    {
        public const string SECTION_PREFIX = "Shop.DatabaseLayer.ConnectionString.";

        public int SectionID;
        public string DBServerName;
        public string DatabaseName;
        public string WarehouseName;
        public string ConnectionString;
        public string ServerLogin;
        public string ServerPassword;
        public string UserPassword;
        public string PersonalDataKeyPassword;

        /// <summary>
        /// Adds every warehouse section 0..CSCount-1 (CSCount in "Shop.DatabaseLayer.Config").
        /// The warehouse name is read under nameKey, or under "ShopName" where that key is missing.
        /// </summary>
        public static void ReadWareHouses(List<FullWarehouseInfo> infos, ConfigManager configManager, string nameKey)
        {
            int count;
            int.TryParse(configManager.ReadValue("Shop.DatabaseLayer.Config", "CSCount"), out count);
            for (int i = 0; i < count; i++)
            {
                string section = SECTION_PREFIX + i.ToString();
                FullWarehouseInfo info = new FullWarehouseInfo();
                info.SectionID = i;
                info.DBServerName = configManager.ReadValue(section, "SQLSERVER");
                info.DatabaseName = configManager.ReadValue(section, "DATABASENAME");
                info.WarehouseName = configManager.ValueExists(section, nameKey) ? configManager.ReadValue(section, nameKey) : configManager.ReadValue(section, "ShopName");
                info.ConnectionString = configManager.ReadValue(section, "CS");
                info.ServerLogin = configManager.ReadValue(section, "UID");
                info.ServerPassword = configManager.ReadValue(section, "PWD");
                info.UserPassword = configManager.ReadValue(section, "UserPassword");
                info.PersonalDataKeyPassword = configManager.ReadValue(section, "PersonalDataKeyPassword");
                infos.Add(info);
            }
        }
    }
}
