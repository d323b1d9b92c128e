/*
 * Exception taking a message, plus an optional inner exception that the caller passes separately
 * from that message.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataExchange {
    public class EPreImportMethodFailed : Exception {
        
        public EPreImportMethodFailed(string message)
            : base(message) { }
        public EPreImportMethodFailed(string message, Exception InnerException)
            : base(message, InnerException) { }
    }
}
