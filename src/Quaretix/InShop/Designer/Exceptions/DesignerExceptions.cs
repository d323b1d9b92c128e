using System;

namespace Quaretix.InShop.Designer.Exceptions
{
    /// <summary>
    /// Running with administrator rights is not allowed (RightsElevation setting).
    /// </summary>
    public class ERightsElevationException : Exception
    {
        public ERightsElevationException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The configuration file the application starts from does not exist.
    /// </summary>
    public class EConfigFileNoExists : Exception
    {
        public EConfigFileNoExists(string fileName)
            : base(String.Format("Konfigurační soubor {0} neexistuje.", fileName))
        {
        }
    }
}
