/*
 * Holds static state for the backup and restore module and decides, from two application settings,
 * whether creating and restoring backups are allowed. Each flag is read from AppSettings on first
 * access, turned into a bool and cached in a nullable field, so later calls return the cached
 * value without reading the configuration again.
 */
using System;
using System.Configuration;
namespace Quaretix.InShop.Designer.Modules.BackupRestore
{
    class InstanceInfo
    {
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
        public static bool CreateBackupEnabled
        {
            get
            {
                return getCreateBackupEnabled();
            }
        }

        public static bool RestoreBackupEnabled
        {
            get
            {
                return getRestoreBackupEnabled();
            }
        }

        private static bool getCreateBackupEnabled()
        {
            if (_CreateBackupEnabled != null) return _CreateBackupEnabled.Value;
            bool result = true;
            object isEnabled;
            isEnabled = System.Configuration.ConfigurationManager.AppSettings["Backup.Save"];
            if (isEnabled != null)
            {
                string text = isEnabled.ToString().ToLower();
                // A missing key leaves the flag true; only "disabled", "0" or "false", compared
                // after lower-casing, turn it off, so "FALSE" gives false but "no" or "off" give
                // true.
                if (text == "disabled" || text == "0" || text == "false")
                    result = false;
            }
            _CreateBackupEnabled = result;
            return result;
        }

        private static bool getRestoreBackupEnabled()
        {
            if (_RestoreBackupEnabled != null) return _RestoreBackupEnabled.Value;
            bool result = true;
            object isEnabled;
            isEnabled = System.Configuration.ConfigurationManager.AppSettings["Backup.Restore"];
            if (isEnabled != null)
            {
                string text = isEnabled.ToString().ToLower();
                // Same rule as for Backup.Save.
                if (text == "disabled" || text == "0" || text == "false")
                    result = false;
            }
            _RestoreBackupEnabled = result;
            return result;
        }

        /// <summary>
        /// Null means not read yet; nothing in this class resets them, so later changes to the
        /// configuration are not seen by these properties.
        /// </summary>
        private static bool? _CreateBackupEnabled = null;
        private static bool? _RestoreBackupEnabled = null;
    }
}
