/*
 * Exception whose single constructor takes just a message string.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EXmlConfigMissing : Exception {

        public EXmlConfigMissing(string message)
            : base(message) { }
    }
}
