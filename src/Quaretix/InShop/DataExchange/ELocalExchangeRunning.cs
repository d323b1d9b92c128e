/*
 * Exception constructed only from a message string; it adds no members.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class ELocalExchangeRunning : Exception {

        public ELocalExchangeRunning(string message)
            : base(message) { }
    }
}
