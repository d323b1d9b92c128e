using System.Configuration;
using static Quaretix.InShop.DatabaseLayer.DBEngine;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
    /// <summary>
    /// Designer settings of the Pohoda connector, kept by SqlSettingsProvider under SettingsGroupName:
    /// the program of Pohoda and the user and password of its XML communication.
    /// </summary>
    [SettingsGroupName(SettingsGroupName)]
    [SettingsProvider(typeof(SqlSettingsProvider))]
    public class PohodaConnectorManagerSettings : DataConnectorSettings
    {
        public new const string SettingsGroupName = "Modules.EconomicsSystems.PohodaConnectorModule";

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string PohodaAppPath
        {
            get { return (string)this["PohodaAppPath"]; }
            set { this["PohodaAppPath"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
    }
}
