using System;

namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// Error reading the exchange configuration XML; wraps the original error.
    /// </summary>
    public class EXmlReadExchangeConfig : Exception
    {
        public EXmlReadExchangeConfig(Exception InnerException)
            : base("Error reading exchange configuration: " + InnerException.Message, InnerException)
        {
        }
    }
}
