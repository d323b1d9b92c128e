using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Chybí souhlas vyžadovaný modulem GDPR
    /// </summary>
    public class EConsentMissingException : Exception
    {
        /// <summary>
        /// The message is passed unchanged to Exception.
        /// </summary>
        public EConsentMissingException(string message) : base(message)
        {

        }
    }
}
