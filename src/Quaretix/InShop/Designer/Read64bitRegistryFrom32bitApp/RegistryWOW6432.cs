using System;
using Microsoft.Win32;

namespace Quaretix.InShop.Designer.Read64bitRegistryFrom32bitApp
{
    public enum RegHive
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS
    }

    /// <summary>
    /// Reads the 64-bit view of the registry also from a 32-bit process.
    /// </summary>
    public static class RegistryWOW6432
    {
        /// <summary>
        /// The value as text; the strings of a multi-string value are joined by NUL characters.
        /// Null when the key or value does not exist.
        /// </summary>
        public static string GetRegKey64(RegHive hive, string keyName, string valueName)
        {
            RegistryHive registryHive;
            switch (hive)
            {
                case RegHive.HKEY_CLASSES_ROOT: registryHive = RegistryHive.ClassesRoot; break;
                case RegHive.HKEY_CURRENT_USER: registryHive = RegistryHive.CurrentUser; break;
                case RegHive.HKEY_USERS: registryHive = RegistryHive.Users; break;
                default: registryHive = RegistryHive.LocalMachine; break;
            }
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64))
            using (RegistryKey key = baseKey.OpenSubKey(keyName))
            {
                if (key == null)
                    return null;
                object value = key.GetValue(valueName);
                if (value is string[])
                    return String.Join("\0", (string[])value);
                return value == null ? null : value.ToString();
            }
        }
    }
}
