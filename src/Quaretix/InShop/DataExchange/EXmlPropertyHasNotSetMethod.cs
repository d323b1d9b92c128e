/*
 * Exception whose single constructor takes just a message string.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EXmlPropertyHasNotSetMethod : Exception {

        public EXmlPropertyHasNotSetMethod(string message)
            : base(message) { }
    }
}
