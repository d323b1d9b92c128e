using System;
using System.IO;
using System.Management;
using Microsoft.Win32;

namespace Quaretix.Utils
{
    /// <summary>
    /// Facts about the computer the program runs on (WMI, registry, drives).
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// Version of the installed Internet Explorer, e.g. "8.0.6001.18702"; empty when none.
        /// </summary>
        public static string IEVersion
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer"))
                {
                    if (key == null)
                        return String.Empty;
                    object version = key.GetValue("svcVersion") ?? key.GetValue("Version");
                    return version == null ? String.Empty : version.ToString();
                }
            }
        }

        /// <summary>
        /// Installed memory in kB.
        /// </summary>
        public static ulong PhysicalMemory
        {
            get { return Convert.ToUInt64(wmiValue("Win32_ComputerSystem", "TotalPhysicalMemory")) / 1024; }
        }

        /// <summary>
        /// Name of the (first) processor.
        /// </summary>
        public static string CPU
        {
            get { return Convert.ToString(wmiValue("Win32_Processor", "Name")).Trim(); }
        }

        /// <summary>
        /// Clock speed of the (first) processor in MHz.
        /// </summary>
        public static uint CPUSpeed
        {
            get { return Convert.ToUInt32(wmiValue("Win32_Processor", "MaxClockSpeed")); }
        }

        /// <summary>
        /// Free bytes on the drive with the letter.
        /// </summary>
        public static long FreeSpace(char drive)
        {
            return new DriveInfo(drive.ToString()).AvailableFreeSpace;
        }

        private static object wmiValue(string wmiClass, string property)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
            {
                foreach (ManagementObject item in searcher.Get())
                    return item[property];
            }
            return null;
        }
    }
}
