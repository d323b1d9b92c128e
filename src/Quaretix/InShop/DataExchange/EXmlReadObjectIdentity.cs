/*
 * Exception whose single constructor takes just a message string.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EXmlReadObjectIdentity : Exception {

        public EXmlReadObjectIdentity(string message)
            : base(message) { }
    }
}
