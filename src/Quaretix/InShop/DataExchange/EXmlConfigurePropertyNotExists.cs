/*
 * Exception whose single constructor takes just a message string.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EXmlConfigurePropertyNotExists : Exception {

        public EXmlConfigurePropertyNotExists(string message)
            : base(message) { }
    }
}
