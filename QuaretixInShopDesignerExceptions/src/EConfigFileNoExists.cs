using System;

namespace Quaretix.InShop.Designer.Exceptions
{
    /// <summary>
    /// Konfigurační soubor (config.xml) na uvedené cestě neexistuje.
    /// </summary>
    public class EConfigFileNoExists : Exception
    {
        public EConfigFileNoExists(string fileName)
            : base("Configuration file " + fileName + " does not exist.")
        {
        }
    }
}
