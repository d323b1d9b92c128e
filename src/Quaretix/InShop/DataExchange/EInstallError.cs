/*
 * Exception type for general installation failures, built with no details, with a message, or with
 * a message wrapping an inner exception.
 */
using System;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Vyjimka reprezentujici obecnou chybu instalace
    /// </summary>
    public class EInstallError:Exception
    {
        public EInstallError() : base() { }
        public EInstallError(Exception exception, string message) : base(message, exception) { }
        public EInstallError(string message) : base(message) { }
    }
}
