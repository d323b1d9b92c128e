/*
 * Exception built only by wrapping another exception and reusing its message.
 */
using System;

namespace Quaretix.InShop.DataExchange {
    public class EXmlReadDocumentHeader : Exception {
        public EXmlReadDocumentHeader(Exception e)
            : base(e.Message, e) { }
    }
}
