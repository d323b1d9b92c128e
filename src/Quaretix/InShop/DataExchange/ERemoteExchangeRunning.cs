/*
 * Exception constructed only from a message string; it adds no members.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class ERemoteExchangeRunning : Exception {

        public ERemoteExchangeRunning(string message)
            : base(message) { }
    }
}
