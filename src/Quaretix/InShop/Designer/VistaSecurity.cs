using System;

namespace Quaretix.InShop.Designer
{
    /// <summary>
    /// Tells the Windows versions apart that have the Vista user interface and security.
    /// </summary>
    public static class VistaSecurity
    {
        public static bool IsVistaOrHigher()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
        }
    }
}
