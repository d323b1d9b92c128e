/*
 * Exception taking a message and, optionally, an inner exception kept apart from the message text.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.DataExchange {
    public class ETransformDataFailed : Exception {

        public ETransformDataFailed(string message)
            : base(message) { }
        public ETransformDataFailed(string message, Exception InnerException)
            : base(message, InnerException) { }
    }
}
