/*
 * Exception created from a message, or around another exception whose message it reuses.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EISObjectTypeNotExists : Exception {
        public EISObjectTypeNotExists(Exception e)
            : base(e.Message, e) { }

        public EISObjectTypeNotExists(string message)
            : base(message) { }
    }

}
