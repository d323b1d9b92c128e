/*
 * Exception built empty, from a message, or by wrapping another exception, whose message it copies
 * and keeps as InnerException.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EEXchangeModeNotSupported : Exception {

        public EEXchangeModeNotSupported()
            : base() {
        }

        public EEXchangeModeNotSupported(System.Exception e)
            : base(e.Message, e) {
        }

        public EEXchangeModeNotSupported(String message)
            : base(message) {
        }
    }
}
