/*
 * Exception created empty, from text, or around an inner exception whose Message becomes its own
 * message.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EExchangeTypeNotFound : Exception {

        public EExchangeTypeNotFound()
            : base() {
        }

        public EExchangeTypeNotFound(System.Exception e)
            : base(e.Message, e) {
        }

        public EExchangeTypeNotFound(String message)
            : base(message) {
        }
    }
}
