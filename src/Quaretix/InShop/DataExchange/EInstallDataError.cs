using System;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Vyjimka reprezentujici chybu pri instalaci dat DB
    /// </summary>
    public class EInstallDataError:Exception
    {
        public EInstallDataError() : base() { }
        /// <summary>
        /// The inner exception comes first here, the reverse of the order in the base Exception
        /// constructor.
        /// </summary>
        public EInstallDataError(Exception exception, string message) : base(message, exception) { }
        public EInstallDataError(string message) : base(message) { }
    }
}
