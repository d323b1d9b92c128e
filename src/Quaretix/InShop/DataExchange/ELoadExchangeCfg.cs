/*
 * Exception built empty, from a message, or by wrapping an inner exception and copying that
 * exception's Message.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class ELoadExchangeCfg : Exception {

        public ELoadExchangeCfg()
            : base() {
        }

        public ELoadExchangeCfg(System.Exception e)
            : base(e.Message, e) {
        }

        public ELoadExchangeCfg(String message)
            : base(message) {
        }
    }
}
