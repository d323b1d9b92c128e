/*
 * Helpers for Windows rights handling: checking whether the current user is in the Administrators
 * role, relaunching the running executable either normally or through the shell's runas verb,
 * marking a button with the elevation shield, and reading the RightsElevation setting.
 * RestartElevated first consults RightsElevationAllowed, which parses the app setting once and
 * caches it in a static nullable field. Both restart methods pass /DisableMutex to the new process
 * and report only whether the start succeeded; neither stops the current process.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Quaretix.InShop.Designer.Exceptions;
using System.Configuration;

namespace Quaretix.InShop.Designer.Warehouses
{
    /// <summary>
    /// Pomocne metody pro praci s opratnenimi, casto se jedna o pouziti WinApi 
    /// </summary>
    public static class OSSecurity
    {
        internal const int BCM_FIRST         = 0x1600;    // Normal Button
        /// <summary>
        /// 0x1600 + 0x000C = 0x160C, the button message that toggles the shield icon.
        /// </summary>
        internal const int BCM_SETSHIELD     = (BCM_FIRST + 0x000C);   // Elevated Button

        [DllImport("user32", EntryPoint = "SendMessage")]
        public static extern UInt32 SendMessage(IntPtr hWnd, UInt32 msg, UInt32 wParam, UInt32 lParam);
   
        //kontrola identity aktualniho uzivatele
        public static bool IsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static bool RestartElevated()
        {
            // These defaults give the argument line "/DisableMutex showsqlinstaler".
            return RestartElevated(true, false);
        }

        //restartovani aplikace s pravy administratora
        public static bool RestartElevated(bool sqlInstaller, bool upgradeAllowed)
        {
            // This is checked before the process is built, so a disabled setting surfaces as an
            // exception rather than as a false return.
            if (!RightsElevationAllowed) 
                throw new ERightsElevationException("Není dovoleno spouštět s právy administrátora");
            
            ProcessStartInfo starter = new ProcessStartInfo();
            // The runas verb only takes effect through the shell, so this must stay true.
            starter.UseShellExecute = true;
            starter.WorkingDirectory = Environment.CurrentDirectory;
            starter.FileName = Application.ExecutablePath;
            starter.Verb = "runas";
            starter.Arguments = "/DisableMutex";
            // Switches are appended with leading spaces; with both flags set the line is
            // "/DisableMutex showsqlinstaler upgradeallowed".
            if (sqlInstaller)
                starter.Arguments += " showsqlinstaler";
            if (upgradeAllowed)
                starter.Arguments += " upgradeallowed";

            try
            {
                Process.Start(starter);     
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Declining the elevation prompt or failing to start lands here; other exception
                // types still propagate to the caller.
                return false;
            }
            return true;
        }

        //Jednoduchy restart aplikace
        public static bool Restart()
        {
            ProcessStartInfo starter = new ProcessStartInfo();
            starter.UseShellExecute = true;
            starter.WorkingDirectory = Environment.CurrentDirectory;
            starter.FileName = Application.ExecutablePath;
            starter.Arguments = "/DisableMutex";

            try
            {
                Process.Start(starter);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return false;
            }
            return true;
        }

        //Prida ikonu escaletovani operatoru ke tlacitku
        internal static void AddShieldToButton(Button b)
        {
            // The shield is drawn only by the system-rendered button style, so FlatStyle must be
            // System before the message is sent.
            b.FlatStyle = FlatStyle.System;
            // A nonzero lParam turns the shield on.
            SendMessage(b.Handle, (UInt32)BCM_SETSHIELD, 0, 0xFFFFFFFF);
        }

        /// <summary>
        /// Null until the first read; after that it holds the parsed setting for the rest of the
        /// process.
        /// </summary>
        static bool? _rightsElevationAllowed;

        /// <summary>
        /// On/Off konfigurační parametr RightsElevation
        /// </summary>
        public static bool RightsElevationAllowed
        {
            get
            {
                return getRightsElevationAllowed();
            }
        }

        private static bool getRightsElevationAllowed()
        {
            if (_rightsElevationAllowed.HasValue)
            {
                return _rightsElevationAllowed.Value;
            }
            else
            {
                //defaultni hodnota
                bool value = true;

                object config = ConfigurationManager.AppSettings["RightsElevation"];
                if (config != null)
                {
                    // The value is lower-cased before matching, so "Disabled" yields false; a
                    // value in neither list, such as "no", keeps the default true.
                    string sKey = config.ToString().ToLower();
                    if ((sKey == "enabled") ||
                       (sKey == "1") ||
                       (sKey == "true") ||
                       (sKey == "allowed") ||
                       (sKey == "allow") ||
                       (sKey == "enable")
                       )
                        value = true;
                    else if ((sKey == "disabled") ||
                       (sKey == "0") ||
                       (sKey == "false") ||
                       (sKey == "disable") ||
                       (sKey == "disallow") ||
                       (sKey == "disallowed")
                       )
                        value = false;
                }

                // The default is cached as well, so a missing setting is not looked up again.
                _rightsElevationAllowed = value;

                return value;
            }
        }

    }
}
